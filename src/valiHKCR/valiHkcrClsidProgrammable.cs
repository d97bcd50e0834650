/*
 * Checks the Programmable subkey of one CLSID entry. load1 opens the entry and its Programmable
 * subkey read-only, and validationThis walks that subkey's value names without changing anything.
 */
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    public class valiHkcrClsidProgrammable : valiHkcrClsid
    {
        #region Singleton
        private static valiHkcrClsidProgrammable _instance = null;

        protected valiHkcrClsidProgrammable()
        {

        }

        public static valiHkcrClsidProgrammable Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidProgrammable();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrClsidProgrammable_R = null;

        #endregion

        #region Function
        public void validationThis()
        {
            if (this.valiHkcrClsidProgrammable_R == null)
            {
                return;
            }

            string[] valuenames = valiHkcrClsidProgrammable_R.GetValueNames();
            foreach (string a in valuenames)
            {
                
            }
        }

        /// <summary>
        /// Replaces three handles in order: the root, then the CLSID entry (closing the old one
        /// first), then Programmable. Closing first means repeated calls on the singleton do not
        /// keep earlier handles open. A missing Programmable subkey leaves the field null, because
        /// OpenSubKey returns null for an absent key.
        /// </summary>
        public void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, string valiHkcrClsid_key1)
        {
            this.valiHkcr_R = valiHkcr_R1;
            if (valiHkcrClsid_R != null) valiHkcrClsid_R.Close();
            this.valiHkcrClsid_R = valiHkcrClsid_R1.OpenSubKey(valiHkcrClsid_key1);
            if (valiHkcrClsidProgrammable_R != null) valiHkcrClsidProgrammable_R.Close();
            valiHkcrClsidProgrammable_R = valiHkcrClsid_R.OpenSubKey("Programmable");
        }

        #endregion
    }
}
