/*
 * Cleans MIME content-type entries under Mime\Database\Content Type. load1 opens one entry
 * read-only and keeps its name and parent. validationThis first runs validationThisKey, which
 * deletes the entry when its name is not a well-formed "type/subtype". If the entry survives, its
 * Extension value is removed, as is any CLSID value naming no existing clsid subkey of the root.
 * Writes go through a writable reopen from the parent, after a
 * setAdministratorsOwnerAndFullControl call.
 */
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    class valiHkcrMimeDatabaseContentType : valiHkcrMimeDatabase
    {
        #region Singleton
        private static valiHkcrMimeDatabaseContentType _instance = null;

        protected valiHkcrMimeDatabaseContentType()
        {

        }

        public static valiHkcrMimeDatabaseContentType Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrMimeDatabaseContentType();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrMimeDatabaseContentType_R = null;
        public RegistryKey valiHkcrMimeDatabaseContentType_Root = null;
        private string[] objarr;
        /// <summary>
        /// Set by validationThisKey; true means the entry was removed and validationThis must stop.
        /// </summary>
        private bool isDelete;
        private string content1 = "";
        private string content2 = "";
        private string valiHkcrMimeDatabaseContentType_key;
        #endregion

        #region Function
        public void validationThis()
        {
            if (valiHkcrMimeDatabaseContentType_R == null)
            {
                return;
            }

            // The key-name check runs before the value checks, and a deleted entry has none left.
            validationThisKey();
            if (isDelete) return;
            string[] valuenames;
            valuenames = valiHkcrMimeDatabaseContentType_R.GetValueNames();
            foreach (string a in valuenames)
            {
                tempval = valiHkcrMimeDatabaseContentType_R.GetValue(a, "none");
                tempvalStr = tempval.ToString().ToLower();
                // The unnamed default value is skipped; only named values are examined.
                if (!a.ToLower().Equals(""))
                {
                    // Extension is removed whenever present, in any casing.
                    if (a.ToLower().Equals("Extension".ToLower()))
                    {
                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrMimeDatabaseContentType_Root,valiHkcrMimeDatabaseContentType_key);
                        valiHkcrMimeDatabaseContentType_R.Close();
                        valiHkcrMimeDatabaseContentType_R = valiHkcrMimeDatabaseContentType_Root.OpenSubKey(this.valiHkcrMimeDatabaseContentType_key,true);
                        valiHkcrMimeDatabaseContentType_R.DeleteValue(a, false);
                    }
                    else if (a.ToLower().Equals("clsid".ToLower()))
                    {
                        // The helper call and writable reopen happen before the existence test, so
                        // they run even when the CLSID value is kept.
                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrMimeDatabaseContentType_Root, valiHkcrMimeDatabaseContentType_key);
                        valiHkcrMimeDatabaseContentType_R.Close();
                        valiHkcrMimeDatabaseContentType_R = valiHkcrMimeDatabaseContentType_Root.OpenSubKey(this.valiHkcrMimeDatabaseContentType_key, true);

                        // The lowercased value is appended to "clsid\". Registry lookups ignore
                        // case, so "{ABC}" and "{abc}" find the same key.
                        c = valiHkcr_R.OpenSubKey("clsid\\"+tempvalStr);
                        if (c == null)
                        {
                            valiHkcrMimeDatabaseContentType_R.DeleteValue(a, false);
                        }
                        else
                        {
                            c.Close();
                        }
                    }
                }
            }
             
        }

        public void load1(Microsoft.Win32.RegistryKey valiHkcr_R1, Microsoft.Win32.RegistryKey valiHkcrMimeDatabaseContentType_R1, string valiHkcrMimeDatabaseContentType_key1)
        {
            if (this.valiHkcrMimeDatabaseContentType_R != null) this.valiHkcrMimeDatabaseContentType_R.Close();
            this.valiHkcrMimeDatabaseContentType_R = null;
            this.valiHkcr_R = valiHkcr_R1;

            if (this.valiHkcrMime_R != null) this.valiHkcrMime_R.Close();
            if (this.valiHkcrMimeDatabase_R != null) this.valiHkcrMimeDatabase_R.Close();
            this.valiHkcrMime_R = this.valiHkcr_R.OpenSubKey("Mime");
            this.valiHkcrMimeDatabase_R = this.valiHkcrMime_R.OpenSubKey("Database");

            // The parent handle is kept because the value fixes reopen the entry writable from it.
            this.valiHkcrMimeDatabaseContentType_Root = valiHkcrMimeDatabaseContentType_R1;      
                        
            this.valiHkcrMimeDatabaseContentType_key = valiHkcrMimeDatabaseContentType_key1;
            // Opened read-only; validationThis reopens it writable before any value delete.
            valiHkcrMimeDatabaseContentType_R = valiHkcrMimeDatabaseContentType_Root.OpenSubKey(valiHkcrMimeDatabaseContentType_key);
        }

        private void validationThisKey()
        {
            isDelete = false;
            // Example: "textplain" has no slash and is deleted at once, before the split.
            if (!this.valiHkcrMimeDatabaseContentType_key.Contains("/"))
            {
                isDelete = true;
                // The parent field is replaced by a writable Content Type handle reached from the
                // root and then closed. validationThis returns right after, and the next load1
                // sets the field again.
                valiHkcrMimeDatabaseContentType_Root = valiHkcr_R.OpenSubKey("MIME\\Database\\Content Type", true);
                valiHkcrMimeDatabaseContentType_Root.DeleteSubKeyTree(this.valiHkcrMimeDatabaseContentType_key,false);
                valiHkcrMimeDatabaseContentType_Root.Close();
                return;
            }

            // A name containing "/" splits into at least two parts, so both reads below are in
            // range. Example: "a/b/c" gives three parts and is marked for deletion.
            objarr = this.valiHkcrMimeDatabaseContentType_key.Split('/');
            if (objarr.Length != 2)
            {
                isDelete=true;                            
            }
            content1 = objarr[0];
            content2 = objarr[1];                        

            // Outer spaces on either part mark deletion, so "text/ plain" fails here. "text/"
            // trims to an empty second part and fails below, while "text/plain" passes all checks.
            if (content1.StartsWith(" ")
                || content1.EndsWith(" ")
                || content2.StartsWith(" ")
                || content2.EndsWith(" ")
                )
            {
                isDelete = true;
            }
            content1 = content1.Trim();
            content2 = content2.Trim();
            if (content1.Length == 0 || content2.Length == 0)
            {
                isDelete = true;
            }

            if (isDelete)
            {
                valiHkcrMimeDatabaseContentType_Root = valiHkcr_R.OpenSubKey("MIME\\Database\\Content Type", true);
                // The false flag ignores an entry that is already gone.
                valiHkcrMimeDatabaseContentType_Root.DeleteSubKeyTree(this.valiHkcrMimeDatabaseContentType_key,false);
                valiHkcrMimeDatabaseContentType_Root.Close();
            }
        }

        #endregion
    }
}
