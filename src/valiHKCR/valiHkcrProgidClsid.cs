using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton that checks a ProgID's CLSID subkey. Its default value must name a key under
    /// clsid.
    /// </summary>
    public class valiHkcrProgidClsid : valiHkcrProgid
    {
        #region Singleton
        private static valiHkcrProgidClsid _instance = null;

        protected valiHkcrProgidClsid()
        {

        }

        /// <summary>
        /// Hides the base Instance; each class keeps its own shared instance.
        /// </summary>
        public static new valiHkcrProgidClsid Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrProgidClsid();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrProgidClsid_R = null;
        #endregion

        #region Function
        /// <summary>
        /// Deletes the CLSID subkey when its default is missing or empty, or names a CLSID absent
        /// under clsid. A literal value of "none" counts as missing.
        /// </summary>
        public new void validationThis()
        {
            if (this.valiHkcrProgidClsid_R == null)
            {
                return;
            }

            deleteSubkeyNamingNoKey(valiHkcrProgidClsid_R, "clsid", @"clsid\");
        }

        /// <summary>
        /// For names that load1 skips, valiHkcrProgid_R is null, so the CLSID key also stays null.
        /// </summary>
        public void loadHkcrProgidClsid(RegistryKey valiHkcr_R1, string key1)
        {
            if (valiHkcrProgidClsid_R != null) valiHkcrProgidClsid_R.Close();
            valiHkcrProgidClsid_R = null;
            this.load1(valiHkcr_R1, key1);

            if (this.valiHkcrProgid_R == null)
            {
                return;
            }

            valiHkcrProgidClsid_R = valiHkcrProgid_R.OpenSubKey("clsid");
        }
        #endregion

    }
}
