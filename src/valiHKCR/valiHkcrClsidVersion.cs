/*
 * Reports problems in a CLSID entry's Version subkey without changing anything.
 * loadHkcrClsidVersion opens the subkey read-only through the inherited load1, and validationThis
 * writes console lines for a missing default value and for an empty one.
 */
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    public class valiHkcrClsidVersion : valiHkcrClsid
    {
        #region Singleton
        private static valiHkcrClsidVersion _instance = null;

        protected valiHkcrClsidVersion()
        {

        }

        public static valiHkcrClsidVersion Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidVersion();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrClsidVersion_R = null;

        #endregion

        #region Function
        public void validationThis()
        {
            if (this.valiHkcrClsidVersion_R == null)
            {
                return;
            }

            // The one-argument GetValue returns null when no default value is set, which gives
            // error1.
            tempval = valiHkcrClsidVersion_R.GetValue("");
            if (tempval == null)
            {
                System.Console.WriteLine("valiHkcrClsidVersion error1:" + this.valiHkcrClsidVersion_R.Name);
            }
            string[] valuenames = valiHkcrClsidVersion_R.GetValueNames();
            foreach (string a in valuenames)
            {
                // The "none" fallback keeps a value that vanishes after listing from being
                // reported as empty; a stored default of "" reaches error2.
                tempval = valiHkcrClsidVersion_R.GetValue(a, "none");
                tempvalStr = tempval.ToString().ToLower();
                if (a.Equals(""))
                {
                    if (tempvalStr.Equals(""))
                    {
                        System.Console.WriteLine("valiHkcrClsidVersion error2:" + this.valiHkcrClsidVersion_R.Name + ":" + tempvalStr);
                    }                        
                }
            }

        }

        /// <summary>
        /// Closes and clears the previous handle so the singleton never checks a stale key after a
        /// failed load.
        /// </summary>
        public void loadHkcrClsidVersion(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, string valiHkcrClsid_key1)
        {
            if (valiHkcrClsidVersion_R != null) valiHkcrClsidVersion_R.Close();
            valiHkcrClsidVersion_R = null;
            this.load1(valiHkcr_R1, valiHkcrClsid_R1, valiHkcrClsid_key1);

            if (this.valiHkcrClsid_R == null)
            {
                return;
            }

            valiHkcrClsidVersion_R = valiHkcrClsid_R.OpenSubKey("Version");
        }

        #endregion
    }
}
