/*
 * Fixes the casing of AliasForCharset values in MIME charset entries. load1 opens one entry
 * writable under the given charset root. On the first call only, it fills charsetHT with that
 * root's subkey names keyed by their lowercase form. validationThis replaces an alias whose text
 * differs from the stored spelling of a matching entry.
 */
using System.Collections;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    class valiHkcrMimeDatabaseCharset : valiHkcrMimeDatabase
    {
        #region Singleton
        private static valiHkcrMimeDatabaseCharset _instance = null;

        protected valiHkcrMimeDatabaseCharset()
        {

        }

        public static valiHkcrMimeDatabaseCharset Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrMimeDatabaseCharset();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrMimeDatabaseCharset_R = null;
        public RegistryKey valiHkcrMimeDatabaseCharset_Root = null;
        private string valiHkcrMimeDatabaseCharset_key = "";
        /// <summary>
        /// Maps a lowercased charset name to its spelling as stored. It is built once for the
        /// singleton's lifetime, so later roots are not reread.
        /// </summary>
        private Hashtable charsetHT = new Hashtable();
        private string tempStr2 = "";
        #endregion

        #region Function
        public void validationThis()
        {
            if (valiHkcrMimeDatabaseCharset_R == null)
            {
                return;
            }

            string[] valuenames;
            valuenames = valiHkcrMimeDatabaseCharset_R.GetValueNames();
            foreach (string a in valuenames)
            {
                tempval = valiHkcrMimeDatabaseCharset_R.GetValue(a, "none");
                tempvalStr = tempval.ToString().ToLower();
                if (a.ToLower().Equals("AliasForCharset".ToLower()))
                {
                    // The Hashtable indexer yields null for an unknown name, so an alias naming no
                    // charset entry is left as it is.
                    tempStr2 = charsetHT[tempvalStr.ToLower()] as string;

                    // Example: the alias "UTF-8" with an entry named "utf-8" is rewritten to
                    // "utf-8"; an alias already spelled like the entry is not written.
                    if (tempStr2 != null && !tempval.ToString().Equals(tempStr2))
                    {
                        valiHkcrMimeDatabaseCharset_R.SetValue(a, tempStr2);
                    }
                }
            }
        }

        

        public void load1(Microsoft.Win32.RegistryKey valiHkcr_R1, Microsoft.Win32.RegistryKey valiHkcrMimeDatabaseCharset_R1, string valiHkcrMimeDatabaseCharset_key1)
        {
            if (this.valiHkcrMimeDatabaseCharset_R != null) this.valiHkcrMimeDatabaseCharset_R.Close();
            this.valiHkcrMimeDatabaseCharset_R = null;
            this.valiHkcr_R = valiHkcr_R1;

            if (this.valiHkcrMime_R != null) this.valiHkcrMime_R.Close();
            if (this.valiHkcrMimeDatabase_R != null) this.valiHkcrMimeDatabase_R.Close();
            // Mime and Database are reopened read-only on each call; this class does not use them
            // afterwards.
            this.valiHkcrMime_R = this.valiHkcr_R.OpenSubKey("Mime");
            this.valiHkcrMimeDatabase_R = this.valiHkcrMime_R.OpenSubKey("Database");

            this.valiHkcrMimeDatabaseCharset_Root = valiHkcrMimeDatabaseCharset_R1;
            this.valiHkcrMimeDatabaseCharset_key = valiHkcrMimeDatabaseCharset_key1;
            // Opened writable because validationThis writes through this handle without reopening
            // it.
            valiHkcrMimeDatabaseCharset_R = valiHkcrMimeDatabaseCharset_Root.OpenSubKey(valiHkcrMimeDatabaseCharset_key,true);

            if (charsetHT.Count == 0)
            {
                string[] charsetTmp_arr = valiHkcrMimeDatabaseCharset_Root.GetSubKeyNames();
                foreach (string a in charsetTmp_arr)
                {
                    charsetHT.Add(a.ToLower(), a);                
                }
            }
        }

        #endregion
    }
}
