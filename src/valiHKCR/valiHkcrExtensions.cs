/*
 * Cleans values on a file-extension key under the root. load1 opens the key read-only, but only
 * for names starting with ".". validationThis removes a default value that is empty, starts with
 * "." or names no existing root subkey, removes NoOpenWith, and renames ContentType to "Content
 * Type". Each change first reopens the extension key writable through the root.
 */
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    public class valiHkcrExtensions : valiHkcr
    {
        #region Singleton
        private static valiHkcrExtensions _instance = null;

        protected valiHkcrExtensions()
        {

        }

        public static valiHkcrExtensions Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrExtensions();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrExtensions_R = null;
        private RegistryKey tempReg1;

        #endregion

        #region Function
        public void validationThis()
        {
            if (this.valiHkcrExtensions_R == null)
            {
                return;
            }

            string[] valuenames;

            // The names are read once up front, so reopening the handle inside the loop does not
            // disturb the iteration.
            valuenames = valiHkcrExtensions_R.GetValueNames();
            foreach (string a in valuenames)
            {
                tempval = valiHkcrExtensions_R.GetValue(a, "none");
                tempvalStr = tempval.ToString().ToLower();
                if (a == null || a.Equals(""))
                {
                    // A missing default reads as "none" and is left alone. A stored default whose
                    // text is "none", in any casing, is skipped as well.
                    if (!tempvalStr.Equals("none"))
                    {
                        if (tempvalStr.StartsWith("."))
                        {
                            valiHkcrExtensions_R.Close();
                            valiHkcrExtensions_R = this.valiHkcr_R.OpenSubKey(valiHkcr_key, true);
                            valiHkcrExtensions_R.DeleteValue(a,false);
                            continue;
                        }
                        if (tempvalStr.Equals(""))
                        {
                            valiHkcrExtensions_R.Close();
                            valiHkcrExtensions_R = this.valiHkcr_R.OpenSubKey(valiHkcr_key, true);
                            valiHkcrExtensions_R.DeleteValue(a, false);
                            continue;
                        }
                        // Example: ".txt" with default "TXTFILE" is kept when a txtfile subkey
                        // exists, since registry names match without regard to case. With no such
                        // subkey, the default is deleted.
                        tempReg1 = valiHkcr_R.OpenSubKey(tempvalStr);
                        if (tempReg1 == null)
                        {
                            valiHkcrExtensions_R.Close();
                            valiHkcrExtensions_R = this.valiHkcr_R.OpenSubKey(valiHkcr_key, true);
                            valiHkcrExtensions_R.DeleteValue(a, false);
                            continue;
                        }
                        tempReg1.Close();
                    }                                     
                }
                else if (a.Equals("NoOpenWith"))
                {
                    // This name is matched with exact case, unlike ContentType below.
                    valiHkcrExtensions_R.Close();
                    valiHkcrExtensions_R = this.valiHkcr_R.OpenSubKey(valiHkcr_key, true);
                    valiHkcrExtensions_R.DeleteValue(a, false);
                    continue;
                }
                else if (a.ToLower().Equals("ContentType".ToLower()))
                {
                    valiHkcrExtensions_R.Close();
                    valiHkcrExtensions_R = this.valiHkcr_R.OpenSubKey(valiHkcr_key, true);
                    valiHkcrExtensions_R.DeleteValue(a, false);
                    // The value is rewritten from the original object, so its casing is kept; only
                    // the name changes.
                    valiHkcrExtensions_R.SetValue("Content Type", tempval.ToString());
                    continue;
                }
            }



        }

        public void load1(RegistryKey valiHkcr_R1,string key1)
        {
            if (this.valiHkcrExtensions_R != null) this.valiHkcrExtensions_R.Close();
            this.valiHkcrExtensions_R = null;

            // The previous handle is already closed and cleared, so a non-extension key leaves the
            // field null and validationThis does nothing.
            if (!key1.StartsWith(".")) return;

            this.valiHkcr_R = valiHkcr_R1;
            this.valiHkcr_key = key1;

           
            valiHkcrExtensions_R = valiHkcr_R.OpenSubKey(valiHkcr_key);

        }

        #endregion

    }
}
