/*
 * Cleans the AppID area of HKEY_CLASSES_ROOT one entry at a time. Each class keeps one shared
 * object through its Instance method. A caller loads an entry with load1 and then calls
 * validationThis on the same object, so the handles and key name stored by load1 are what
 * validationThis reads, and each load1 closes the previous entry's handle. valiHkcrAppidGuid
 * accepts only names in braces and strips their AppID value and subkeys. valiHkcrAppidNonGuid
 * takes the other names and keeps an entry only when its AppID value names an existing braced key.
 * Every edit first takes ownership through regUtilCls and reopens the entry writable.
 */
using Microsoft.Win32;
using System;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Holds the HKCR root handle and the scratch fields that the AppID classes inherit; tempval
    /// and tempvalStr are overwritten by each read, so they only carry a value within one
    /// validationThis call.
    /// </summary>
    public class valiHkcr
    {
        /// <summary>
        /// Each subclass declares its own _instance, so each Instance method returns a different
        /// object with its own copy of the inherited fields.
        /// </summary>
        private static valiHkcr _instance;
        protected bool isExtensions = false;
        public RegistryKey valiHkcr_R;
        protected object tempval;
        protected string tempvalStr;
        protected RegistryValueKind tempRegValKind;
        protected bool is64 = false;
        protected bool b = false;
        protected System.IO.FileInfo tempFi;
        protected string valiHkcr_key;
        protected RegistryKey c;
        protected RegistryKey tempReg;
        protected string syswow64Path = "\\syswow64\\";
        protected string system32Path = "\\system32\\";
        protected Util_Class.RegUtilClass regUtilCls = Util_Class.RegUtilClass.Instance();
        public void validationThis()
        {
            foreach (string key1 in valiHkcr_R.GetValueNames())
            {
            }
        }
        /// <summary>
        /// Stores the caller's HKCR handle without opening or closing anything; the caller keeps
        /// the handle.
        /// </summary>
        public void load1(RegistryKey valiHkcr_R1)
        {
            this.valiHkcr_R = null;
            this.valiHkcr_R = valiHkcr_R1;
        }

        protected valiHkcr()
        {

        }

        /// <summary>
        /// Creates the shared object on the first call and returns that same object afterwards.
        /// </summary>
        public static valiHkcr Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcr();
            }

            return _instance;
        }


    }

   
    /// <summary>
    /// Opens HKCR\appid under the stored root. The two subclasses get this handle from their caller
    /// instead, and use it as the parent when taking ownership of an entry and reopening it
    /// writable.
    /// </summary>
    public class valiHkcrAppid: valiHkcr
    {
        private static valiHkcrAppid _instance;
        private RegistryKey tempReg1;
        public RegistryKey valiHkcrAppid_R;
        public string valiHkcrAppid_key;
        protected valiHkcrAppid()
        {

        }

        public static valiHkcrAppid Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrAppid();
            }
            return _instance;
        }
        /// <summary>
        /// Declared with new, not override, so a call through a valiHkcr-typed reference runs the
        /// base method instead; this version only checks for a loaded key.
        /// </summary>
        new public void validationThis()
        {
            if (valiHkcrAppid_R == null) return;
        }
        new public void load1(RegistryKey valiHkcr_R1)
        {
            // The previous appid handle is closed before the new open; OpenSubKey returns null if
            // the root has no appid key.
            if (this.valiHkcrAppid_R != null) this.valiHkcrAppid_R.Close();
            this.valiHkcrAppid_R = null;
            this.valiHkcr_R = valiHkcr_R1;
            valiHkcrAppid_R = valiHkcr_R.OpenSubKey("appid");
        }
        

    }

    public class valiHkcrAppidGuid : valiHkcrAppid
    {
        private static valiHkcrAppidGuid _instance;
        public RegistryKey valiHkcrAppidGuid_R;
        public string valiHkcrAppidGuid_key;
        private RegistryKey tempReg1;
        protected valiHkcrAppidGuid()
        {

        }

        public static valiHkcrAppidGuid Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrAppidGuid();
            }
            return _instance;
        }
        /// <summary>
        /// Removes any value named AppID in any letter case, then every subkey tree. Before each
        /// removal it takes ownership of the entry through its appid parent, closes the read-only
        /// handle from load1 and reopens the entry writable. The name arrays are read before each
        /// loop, so swapping the handle inside a loop does not change what is iterated. Example: an
        /// entry with values AppID and RunAs and one subkey keeps RunAs and ends with no subkeys.
        /// </summary>
        new public void validationThis()
        {
            if (valiHkcrAppidGuid_R == null) return;
            foreach (string key1 in valiHkcrAppidGuid_R.GetValueNames())
            {
                tempval = valiHkcrAppidGuid_R.GetValue(key1, "none");
                tempvalStr = tempval.ToString().ToLower();
                if (key1.ToLower().Equals("appid"))
                {
                    regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrAppid_R, valiHkcrAppidGuid_key);
                    valiHkcrAppidGuid_R.Close();
                    valiHkcrAppidGuid_R = valiHkcrAppid_R.OpenSubKey(valiHkcrAppidGuid_key , true);
                    // With throwOnMissing false, a value that is already gone raises no exception.
                    valiHkcrAppidGuid_R.DeleteValue(key1, false);
                }
            }
            foreach (string key1 in valiHkcrAppidGuid_R.GetSubKeyNames())
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrAppid_R, valiHkcrAppidGuid_key);
                valiHkcrAppidGuid_R.Close();
                valiHkcrAppidGuid_R = valiHkcrAppid_R.OpenSubKey(valiHkcrAppidGuid_key , true);
                valiHkcrAppidGuid_R.DeleteSubKeyTree(key1, false);
            }

        }
        /// <summary>
        /// For a name that does not start with { and end with }, returns with the entry handle
        /// null, so validationThis does nothing; valiHkcrAppidNonGuid.load1 takes exactly those
        /// names. Both parent handles are stored but not closed here.
        /// </summary>
        public void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrAppid_R1, string valiHkcrAppidGuid_key1)
        {
            if (this.valiHkcrAppidGuid_R != null) this.valiHkcrAppidGuid_R.Close();
            this.valiHkcrAppidGuid_R = null;
            if(!(valiHkcrAppidGuid_key1.StartsWith("{") && valiHkcrAppidGuid_key1.EndsWith("}"))) return;

            this.valiHkcr_R = valiHkcr_R1;
            this.valiHkcrAppid_R = valiHkcrAppid_R1;
            valiHkcrAppidGuid_R = valiHkcrAppid_R.OpenSubKey(valiHkcrAppidGuid_key1);
            this.valiHkcrAppidGuid_key = valiHkcrAppidGuid_key1;
        }
        

    }

    public class valiHkcrAppidNonGuid : valiHkcrAppid
    {
        private static valiHkcrAppidNonGuid _instance;
        public RegistryKey valiHkcrAppidNonGuid_R;
        public string valiHkcrAppidNonGuid_key;
        private RegistryKey tempReg1;
        System.Guid guid_1;
        private string guidKey = "";
        protected valiHkcrAppidNonGuid()
        {

        }

        public static valiHkcrAppidNonGuid Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrAppidNonGuid();
            }
            return _instance;
        }
        /// <summary>
        /// Works in order: drop a default value, find the AppID value, then decide whether the
        /// whole entry goes. The entry is deleted when it has no AppID value, when appid has no key
        /// of that name, or when that name is not a GUID. Otherwise the entry stays and loses all
        /// its subkeys. Example: entry app.exe whose AppID {12345678-1234-1234-1234-123456789abc}
        /// exists under appid keeps its values and loses its subkeys.
        /// </summary>
        new public void validationThis()
        {
            if (valiHkcrAppidNonGuid_R == null) return;
            // GetValue returns the fallback "none" for a missing default value, so a default value
            // whose text is exactly none is treated as missing too.
            tempvalStr = valiHkcrAppidNonGuid_R.GetValue("", "none").ToString();
            if (!tempvalStr.Equals("none"))
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrAppid_R, valiHkcrAppidNonGuid_key);
                valiHkcrAppidNonGuid_R.Close();
                valiHkcrAppidNonGuid_R = valiHkcrAppid_R.OpenSubKey(valiHkcrAppidNonGuid_key , true);
                valiHkcrAppidNonGuid_R.DeleteValue("", false);
            }

            // Reset on each call so an AppID found on an earlier entry cannot carry over; the
            // lowercased value still works because registry key names and Guid.TryParse both
            // ignore case.
            guidKey = "";
            foreach (string key1 in valiHkcrAppidNonGuid_R.GetValueNames())
            {
                tempval = valiHkcrAppidNonGuid_R.GetValue(key1, "none");
                tempvalStr = tempval.ToString().ToLower();
                if (key1.ToLower().Equals("appid"))
                {
                    guidKey = tempvalStr;
                }
            }

            if (guidKey.Equals(""))
            {
                deleteThisKey(); return;
            }

            // Opened only to test that appid has a key of this name, then closed at once.
            tempReg1 = valiHkcrAppid_R.OpenSubKey(guidKey);
            if (tempReg1 == null)
            {
                deleteThisKey(); return;
            }
            tempReg1.Close();

            // The existence test runs before the format test, so a name that is not a GUID is
            // deleted even when a key of that name exists under appid.
            if (!System.Guid.TryParse(guidKey, out guid_1))
            {
                deleteThisKey(); return;
            }

            foreach (string key1 in valiHkcrAppidNonGuid_R.GetSubKeyNames())
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrAppid_R, valiHkcrAppidNonGuid_key);
                valiHkcrAppidNonGuid_R.Close();
                valiHkcrAppidNonGuid_R = valiHkcrAppid_R.OpenSubKey(valiHkcrAppidNonGuid_key , true);
                valiHkcrAppidNonGuid_R.DeleteSubKeyTree(key1, false);
            }

        }

        /// <summary>
        /// Deletes by the path appid\&lt;entry&gt; from the HKCR root. This overload throws when
        /// the key is already gone. The entry handle stays open until the next load1 closes it.
        /// </summary>
        private void deleteThisKey()
        {
            valiHkcr_R.DeleteSubKeyTree("appid\\" + valiHkcrAppidNonGuid_key);
        }

        /// <summary>
        /// Mirror of valiHkcrAppidGuid.load1, except that names in braces are the ones turned away
        /// here.
        /// </summary>
        public void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrAppid_R1, string valiHkcrAppidNonGuid_key1)
        {
            if (this.valiHkcrAppidNonGuid_R != null) this.valiHkcrAppidNonGuid_R.Close();
            this.valiHkcrAppidNonGuid_R = null;
            if (valiHkcrAppidNonGuid_key1.StartsWith("{") && valiHkcrAppidNonGuid_key1.EndsWith("}")) { return; }
            this.valiHkcr_R = valiHkcr_R1;
            this.valiHkcrAppid_R = valiHkcrAppid_R1;
            valiHkcrAppidNonGuid_R = valiHkcrAppid_R.OpenSubKey(valiHkcrAppidNonGuid_key1);
            this.valiHkcrAppidNonGuid_key = valiHkcrAppidNonGuid_key1;
        }
    }
}
