using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton that checks a ProgID's shell subkey. The default value of shell must name an
    /// existing subkey of shell.
    /// </summary>
    public class valiHkcrProgidShell : valiHkcrProgid
    {
        #region Singleton
        private static valiHkcrProgidShell _instance = null;

        protected valiHkcrProgidShell()
        {

        }

        /// <summary>
        /// Hides the base Instance; each class keeps its own shared instance.
        /// </summary>
        public static new valiHkcrProgidShell Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrProgidShell();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrProgidShell_R = null;
        #endregion

        #region Function
        /// <summary>
        /// An empty default, or a default that names no subkey of shell, is deleted. A missing
        /// default value is left alone.
        /// </summary>
        public new void validationThis()
        {
            if (this.valiHkcrProgidShell_R == null)
            {
                return;
            }

            tempval = valiHkcrProgidShell_R.GetValue("");
            if (tempval == null)
            {
                return;
            }

            tempvalStr = tempval.ToString();
            if (tempvalStr.Equals("") || valiHkcrProgidShell_R.OpenSubKey(tempvalStr) == null)
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, this.valiHkcr_key + @"\shell");
                valiHkcrProgidShell_R.Close();
                valiHkcrProgidShell_R = valiHkcrProgid_R.OpenSubKey("shell", true);
                valiHkcrProgidShell_R.DeleteValue("", false);
            }
        }

        /// <summary>
        /// For names that load1 skips, valiHkcrProgid_R is null, so the shell key also stays null.
        /// </summary>
        public void loadProgidShell(RegistryKey valiHkcr_R1, string key1)
        {
            if (valiHkcrProgidShell_R != null) valiHkcrProgidShell_R.Close();
            valiHkcrProgidShell_R = null;
            this.load1(valiHkcr_R1, key1);

            if (this.valiHkcrProgid_R == null)
            {
                return;
            }

            valiHkcrProgidShell_R = valiHkcrProgid_R.OpenSubKey("shell");
        }
        #endregion

    }
}
