/*
 * Base of the MIME checks. It adds only the singleton and the Mime key handle, which the
 * Database-level load1 methods close and reopen read-only under the root.
 */
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    class valiHkcrMime : valiHkcr
    {
        #region Singleton
        private static valiHkcrMime _instance = null;

        protected valiHkcrMime()
        {

        }

        public static valiHkcrMime Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrMime();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrMime_R = null;
        #endregion

        #region Function
        #endregion

    }
}
