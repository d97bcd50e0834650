using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton for the FLAGS key under a TypeLib version. A default value that is missing, empty
    /// or not a number is set to "0".
    /// </summary>
    public class valiHkcrTypelibStep1Flags : valiHkcrTypelibStep1
    {
        #region Singleton
        private static valiHkcrTypelibStep1Flags _instance = null;

        protected valiHkcrTypelibStep1Flags()
        {

        }

        public static new valiHkcrTypelibStep1Flags Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrTypelibStep1Flags();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrTypelibStep1Flags_R = null;
        private int flags_1;
        #endregion

        #region Function
        /// <summary>
        /// Writes "0", the value myhkcrtypelib item 1 writes, over a bad default. A missing FLAGS
        /// key is left.
        /// </summary>
        public new void validationThis()
        {
            if (valiHkcrTypelibStep1Flags_R == null)
            {
                return;
            }

            // A missing value reads as "none", which is no number either.
            tempvalStr = valiHkcrTypelibStep1Flags_R.GetValue("", "none").ToString();
            if (!int.TryParse(tempvalStr, out flags_1))
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrTypelibStep1_R, "FLAGS");
                valiHkcrTypelibStep1Flags_R = valiHkcrTypelibStep1_R.OpenSubKey("FLAGS", true);
                valiHkcrTypelibStep1Flags_R.SetValue("", "0");
            }
        }

        /// <summary>
        /// Opens FLAGS under the version that load1valiHkcrTypelibStep1 opened, or leaves it null.
        /// </summary>
        public void load1valiHkcrTypelibStep1Flags()
        {
            this.valiHkcrTypelibStep1Flags_R = null;
            if (valiHkcrTypelibStep1_R == null) return;

            valiHkcrTypelibStep1Flags_R = valiHkcrTypelibStep1_R.OpenSubKey("FLAGS");
        }
        #endregion
    }
}
