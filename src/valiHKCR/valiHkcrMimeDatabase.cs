/*
 * Adds the Mime\Database key handle to the MIME base. The Charset, Codepage and ContentType load1
 * methods close and reopen it, and the Codepage one reads its charset subkey names.
 */
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    class valiHkcrMimeDatabase : valiHkcrMime
    {
        #region Singleton
        private static valiHkcrMimeDatabase _instance = null;

        protected valiHkcrMimeDatabase()
        {

        }

        public static valiHkcrMimeDatabase Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrMimeDatabase();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrMimeDatabase_R = null;
        #endregion

        #region Function
        #endregion
    }
}
