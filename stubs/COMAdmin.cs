// Plain stand-in for the interop of the COM+ Admin type library (COMAdmin), which
// myhklmsystemControl item 26 uses. The COM+ catalog is a Windows service and is not rebuilt
// here: these are only the members item 26 calls, and nothing in this program implements them.
// On Windows the catalog object comes from Type.GetTypeFromProgID("ComAdmin.COMAdminCatalog");
// under Mono that call throws NotImplementedException, so item 26 reports itself skipped.
// Members whose results item 26 assigns to a string, an int or a collection return dynamic, as
// embedded interop types do.
using System.Collections;

namespace COMAdmin
{
    /// <summary>
    /// The COM+ catalog.
    /// </summary>
    public interface ICOMAdminCatalog2
    {
        /// <summary>
        /// A top-level collection of the catalog, such as "Applications".
        /// </summary>
        dynamic GetCollection(string bstrCollName);
    }

    /// <summary>
    /// One collection of catalog objects; enumerating it yields ICatalogObject items.
    /// </summary>
    public interface ICatalogCollection : IEnumerable
    {
        /// <summary>
        /// Reads the collection's objects from the catalog.
        /// </summary>
        void Populate();

        /// <summary>
        /// A related collection of the object whose key is given, such as "Roles" of an application.
        /// </summary>
        dynamic GetCollection(string bstrCollName, object varObjectKey);

        /// <summary>
        /// Adds a new object to the collection and returns it.
        /// </summary>
        dynamic Add();

        /// <summary>
        /// Writes the collection's changes to the catalog.
        /// </summary>
        dynamic SaveChanges();
    }

    /// <summary>
    /// One object of the catalog: an application, component, role or user.
    /// </summary>
    public interface ICatalogObject
    {
        dynamic Name { get; }

        dynamic Key { get; }

        /// <summary>
        /// A named property of the object, such as "Authentication" or "User".
        /// </summary>
        dynamic this[string bstrPropName] { get; set; }
    }
}
