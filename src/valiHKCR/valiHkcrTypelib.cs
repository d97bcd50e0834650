using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton for one entry under "typelib". An entry with no version subkey is deleted.
    /// </summary>
    public class valiHkcrTypelib : valiHkcr
    {
        #region Singleton
        private static valiHkcrTypelib _instance = null;

        protected valiHkcrTypelib()
        {

        }

        public static new valiHkcrTypelib Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrTypelib();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrTypelib_R = null;
        protected string valiHkcrTypelib_key = "";
        #endregion

        #region Function
        /// <summary>
        /// Deletes the whole entry when it has no subkey.
        /// </summary>
        public new void validationThis()
        {
            if (valiHkcrTypelib_R == null)
            {
                return;
            }

            if (valiHkcrTypelib_R.GetSubKeyNames().Length == 0)
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, "typelib\\" + valiHkcrTypelib_key);
                valiHkcr_R.DeleteSubKeyTree("typelib\\" + valiHkcrTypelib_key, false);
            }
        }

        /// <summary>
        /// Opens "typelib\&lt;key1&gt;" under the root read-only. The result is null when it is absent.
        /// </summary>
        public void load1(RegistryKey valiHkcr_R1, string key1)
        {
            this.valiHkcrTypelib_R = null;
            this.valiHkcr_R = valiHkcr_R1;
            this.valiHkcrTypelib_key = key1;

            valiHkcrTypelib_R = valiHkcr_R.OpenSubKey("typelib\\" + key1);
        }
        #endregion
    }
}
