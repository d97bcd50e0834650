/*
 * Checks the shell subkey of one CLSID entry. loadHkcrClsidShell opens it read-only through the
 * inherited load1, and validationThis hands it to validationShell. That step reads the default
 * value as the name of a verb subkey and removes it when it is empty or names no existing subkey.
 */
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    class valiHkcrClsidShell : valiHkcrClsid
    {
        #region Singleton
        private static valiHkcrClsidShell _instance = null;

        protected valiHkcrClsidShell()
        {

        }

        public static valiHkcrClsidShell Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidShell();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrClsidShell_R = null;

        #endregion

        #region Function
        public void validationThis()
        {
            if (this.valiHkcrClsidShell_R == null)
            {
                return;
            }

            validationShell();

            string[] valuenames = valiHkcrClsidShell_R.GetValueNames();
            foreach (string a in valuenames)
            {

            }
        }

        /// <summary>
        /// The previous shell handle is closed and cleared first, so when the CLSID entry cannot be
        /// opened the field stays null and validationThis returns at once.
        /// </summary>
        public void loadHkcrClsidShell(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, string valiHkcrClsid_key1)
        {
            if (valiHkcrClsidShell_R != null) valiHkcrClsidShell_R.Close();
            valiHkcrClsidShell_R = null;
            this.load1(valiHkcr_R1, valiHkcrClsid_R1, valiHkcrClsid_key1);

            if (this.valiHkcrClsid_R == null)
            {
                return;
            }

            valiHkcrClsidShell_R = valiHkcrClsid_R.OpenSubKey("shell");
        }

        private void validationShell()
        {
            b = false;

            tempval = valiHkcrClsidShell_R.GetValue("");
            if (tempval == null)
            {
                return;
            }

            tempvalStr = tempval.ToString();
            // Example: a default of "open" with an existing shell\open subkey is kept. A default
            // of "" is marked for removal, and so is "edit" when no shell\edit subkey exists.
            if (tempvalStr.Equals(""))
            {
            	b=true;
            }
            else
            {
                c = valiHkcrClsidShell_R.OpenSubKey(tempvalStr);
                if (c == null)
                {
                	b=true;
                    System.Console.WriteLine("HkcrExtensionsShell:" + this.valiHkcr_key);
                }
                else
                {
                    c.Close();
                }
            }

            if (b)
            {
                // Deletion needs a writable handle, so shell is reopened with write access after
                // the setAdministratorsOwnerAndFullControl call on the CLSID key; the false flag
                // ignores an absent value.
                regUtilCls.setAdministratorsOwnerAndFullControl(this.valiHkcrClsid_R, "shell");
                valiHkcrClsidShell_R.Close();
                valiHkcrClsidShell_R = valiHkcrClsid_R.OpenSubKey("shell",true);
                valiHkcrClsidShell_R.DeleteValue("", false);
            }
        }

        #endregion
    }
}
