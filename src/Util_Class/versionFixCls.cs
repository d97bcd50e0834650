/*
 * Holds four strings, Clsid, OldVersion, NewVersion and Typelib, as a plain mutable record with no
 * checks or logic of its own.
 */
namespace antidll.Util_Class
{
    public class versionFixCls
    {
        /// <summary>
        /// Each backing field starts empty, so an unassigned property reads as an empty string
        /// rather than null; setters store any value unchanged, null included.
        /// </summary>
        private string clsid = "";
        public string Clsid
        {
            get { return clsid; }
            set { clsid = value; }
        }
        private string oldVersion = "";
        public string OldVersion
        {
            get { return oldVersion; }
            set { oldVersion = value; }
        }
        private string newVersion = "";
        public string NewVersion
        {
            get { return newVersion; }
            set { newVersion = value; }
        }
        private string typelib = "";
        public string Typelib
        {
            get { return typelib; }
            set { typelib = value; }
        }
    }
}
