/*
 * Base for the interface checks. load1 stores the root handle and interface key and opens
 * interface\<key> read-only under the root. This gives subclasses the parent handle they open
 * their own subkeys from.
 */
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    class valiHkcrInterface : valiHkcr
    {
        #region Singleton
        private static valiHkcrInterface _instance = null;

        protected valiHkcrInterface()
        {

        }

        public static valiHkcrInterface Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrInterface();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrInterface_R = null;
        /// <summary>
        /// Holds the key name given to load1, without the interface prefix.
        /// </summary>
        protected string valiHkcrInterface_key = "" ;
        #endregion

        #region Function
        public void validationThis()
        {
            if (this.valiHkcrInterface_R == null)
            {
                return;
            }

            string[] valuenames;

            valuenames = valiHkcrInterface_R.GetValueNames();
            foreach (string a in valuenames)
            {

            }
        }

        public void load1(RegistryKey valiHkcr_R1, string key1)
        {
            // The old handle is closed and cleared before opening, so a missing interface entry
            // leaves the field null.
            if (this.valiHkcrInterface_R != null) this.valiHkcrInterface_R.Close();
            this.valiHkcrInterface_R = null;

            this.valiHkcr_R = valiHkcr_R1;
            this.valiHkcrInterface_key = key1;

            valiHkcrInterface_R = valiHkcr_R.OpenSubKey("interface\\"+valiHkcrInterface_key);

        }

        #endregion
    }
}
