using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton for a version key under a TypeLib entry. A version with no subkey is deleted.
    /// </summary>
    public class valiHkcrTypelibStep1 : valiHkcrTypelib
    {
        #region Singleton
        private static valiHkcrTypelibStep1 _instance = null;

        protected valiHkcrTypelibStep1()
        {

        }

        public static new valiHkcrTypelibStep1 Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrTypelibStep1();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrTypelibStep1_R = null;
        protected string valiHkcrTypelibStep1_key = "";
        #endregion

        #region Function
        /// <summary>
        /// Deletes the version key when it has no subkey.
        /// </summary>
        public new void validationThis()
        {
            if (valiHkcrTypelibStep1_R == null)
            {
                return;
            }

            if (valiHkcrTypelibStep1_R.GetSubKeyNames().Length == 0)
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrTypelib_R, valiHkcrTypelibStep1_key);
                valiHkcrTypelib_R = valiHkcr_R.OpenSubKey("typelib\\" + valiHkcrTypelib_key, true);
                valiHkcrTypelib_R.DeleteSubKeyTree(valiHkcrTypelibStep1_key, false);
            }
        }

        /// <summary>
        /// Opens the version key under the entry that load1 opened. It stays null when either is absent.
        /// </summary>
        public void load1valiHkcrTypelibStep1(string key1)
        {
            this.valiHkcrTypelibStep1_R = null;
            this.valiHkcrTypelibStep1_key = key1;
            if (valiHkcrTypelib_R == null) return;

            valiHkcrTypelibStep1_R = valiHkcrTypelib_R.OpenSubKey(key1);
        }
        #endregion
    }
}
