/*
 * Fixes the casing of BodyCharset and WebCharset values in MIME codepage entries. load1 opens one
 * codepage entry writable under the given root. On the first call only, it fills charsetHT from
 * the subkey names of Mime\Database\charset. validationThis replaces either value when it names a
 * charset whose stored spelling differs.
 */
using System.Collections;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    class valiHkcrMimeDatabaseCodepage : valiHkcrMimeDatabase
    {
        #region Singleton
        private static valiHkcrMimeDatabaseCodepage _instance = null;

        protected valiHkcrMimeDatabaseCodepage()
        {

        }

        public static valiHkcrMimeDatabaseCodepage Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrMimeDatabaseCodepage();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrMimeDatabaseCodepage_R = null;
        private RegistryKey valiHkcrMimeDatabaseCodepage_Root = null;
        private string valiHkcrMimeDatabaseCodepage_key;
        /// <summary>
        /// Maps a lowercased charset name to its stored spelling. It is filled once per singleton
        /// from the charset key reached through the root, not from the codepage root passed to
        /// load1.
        /// </summary>
        private Hashtable charsetHT = new Hashtable();
        private string tempStr2 = "";
        #endregion

        #region Function
        public void validationThis()
        {
            if (valiHkcrMimeDatabaseCodepage_R == null)
            {
                return;
            }

            string[] valuenames;

            valuenames = valiHkcrMimeDatabaseCodepage_R.GetValueNames();
            foreach (string a in valuenames)
            {
                tempval = valiHkcrMimeDatabaseCodepage_R.GetValue(a, "none");
                tempvalStr = tempval.ToString().ToLower();
                // Both value names are matched without regard to case and share the same lookup.
                // Example: WebCharset "ISO-8859-1" with a charset entry "iso-8859-1" becomes
                // "iso-8859-1". A name with no entry is left unchanged because the indexer returns
                // null.
                if (a.ToLower().Equals("BodyCharset".ToLower()))
                {
                    tempStr2 = charsetHT[tempvalStr.ToLower()] as string;

                    if (tempStr2 != null && !tempval.ToString().Equals(tempStr2))
                    {
                        valiHkcrMimeDatabaseCodepage_R.SetValue(a, tempStr2);
                    }

                }
                else if (a.ToLower().Equals("WebCharset".ToLower()))
                {
                    tempStr2 = charsetHT[tempvalStr.ToLower()] as string;

                    if (tempStr2 != null && !tempval.ToString().Equals(tempStr2))
                    {
                        valiHkcrMimeDatabaseCodepage_R.SetValue(a, tempStr2);
                    }
                }

            }   
        }

        public void load1(Microsoft.Win32.RegistryKey valiHkcr_R1, Microsoft.Win32.RegistryKey valiHkcrMimeDatabaseCodepage_R1, string valiHkcrMimeDatabaseCodepage_key1)
        {
            if (this.valiHkcrMimeDatabaseCodepage_R != null) this.valiHkcrMimeDatabaseCodepage_R.Close();
            this.valiHkcrMimeDatabaseCodepage_R = null;
            this.valiHkcr_R = valiHkcr_R1;

            // Mime and Database are closed and reopened read-only on each call; Database must be
            // open before the table is built below.
            if (this.valiHkcrMime_R != null) this.valiHkcrMime_R.Close();
            if (this.valiHkcrMimeDatabase_R != null) this.valiHkcrMimeDatabase_R.Close();
            this.valiHkcrMime_R = this.valiHkcr_R.OpenSubKey("Mime");
            this.valiHkcrMimeDatabase_R = this.valiHkcrMime_R.OpenSubKey("Database");

            this.valiHkcrMimeDatabaseCodepage_Root = valiHkcrMimeDatabaseCodepage_R1;
            this.valiHkcrMimeDatabaseCodepage_key = valiHkcrMimeDatabaseCodepage_key1;
            // Opened writable, since validationThis calls SetValue on this handle directly.
            valiHkcrMimeDatabaseCodepage_R = valiHkcrMimeDatabaseCodepage_R1.OpenSubKey(valiHkcrMimeDatabaseCodepage_key, true);

            if (charsetHT.Count == 0)
            {
                c = valiHkcrMimeDatabase_R.OpenSubKey("charset");
                // The charset key handle is closed once its names are copied, so the table holds
                // only strings.
                string[] charsetTmp_arr = c.GetSubKeyNames();
                c.Close();
                foreach (string a in charsetTmp_arr)
                {
                    charsetHT.Add(a.ToLower(), a);
                }
            }
        }

        #endregion
    }
}
