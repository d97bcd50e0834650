using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton that checks a ProgID's CurVer subkey. Its default value must name a key under the
    /// classes root.
    /// </summary>
    public class valiHkcrProgidCurver : valiHkcrProgid
    {
        #region Singleton
        private static valiHkcrProgidCurver _instance = null;

        protected valiHkcrProgidCurver()
        {

        }

        /// <summary>
        /// Hides the base Instance; each class keeps its own shared instance.
        /// </summary>
        public static new valiHkcrProgidCurver Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrProgidCurver();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrProgidCurver_R = null;
        #endregion

        #region Function
        /// <summary>
        /// Deletes the CurVer subkey when its default is missing or empty, or names no key under
        /// the classes root. A literal value of "none" counts as missing.
        /// </summary>
        public new void validationThis()
        {
            if (this.valiHkcrProgidCurver_R == null)
            {
                return;
            }

            deleteSubkeyNamingNoKey(valiHkcrProgidCurver_R, "curver", "");
        }

        /// <summary>
        /// For names that load1 skips, valiHkcrProgid_R is null, so the CurVer key also stays null.
        /// </summary>
        public void loadHkcrProgidCurver(RegistryKey valiHkcr_R1, string key1)
        {
            if (valiHkcrProgidCurver_R != null) valiHkcrProgidCurver_R.Close();
            valiHkcrProgidCurver_R = null;
            this.load1(valiHkcr_R1, key1);

            if (this.valiHkcrProgid_R == null)
            {
                return;
            }

            valiHkcrProgidCurver_R = valiHkcrProgid_R.OpenSubKey("curver");
        }
        #endregion

    }
}
