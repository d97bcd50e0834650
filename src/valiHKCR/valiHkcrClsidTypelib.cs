/*
 * Normalizes the default value of a CLSID entry's Typelib subkey. loadHkcrClsidTypelib opens the
 * subkey read-only. validationThis logs a missing or empty default and otherwise makes sure the
 * lowercased value is wrapped in braces. Each fix reopens Typelib writable through the CLSID entry
 * handle before writing.
 */
using Microsoft.Win32;
using System;

namespace antidll.valiHKCR
{
    public class valiHkcrClsidTypelib : valiHkcrClsid
    {
        #region Singleton
        private static valiHkcrClsidTypelib _instance = null;

        protected valiHkcrClsidTypelib()
        {

        }

        public static valiHkcrClsidTypelib Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidTypelib();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrClsidTypelib_R = null;
        private Guid guid_1;
        #endregion

        #region Function
        public void validationThis()
        {
            if (this.valiHkcrClsidTypelib_R == null)
            {
                return;
            }

            tempval = valiHkcrClsidTypelib_R.GetValue("");
            if (tempval == null)
            {
                System.Console.WriteLine("valiHkcrClsidTypelib error1:" + this.valiHkcrClsidTypelib_R.Name);
            }
            string[] valuenames = valiHkcrClsidTypelib_R.GetValueNames();
            foreach (string a in valuenames)
            {
                // A value that disappears between listing and reading yields "none". Only the
                // unnamed default value is acted on; other names are read and ignored.
                tempval = valiHkcrClsidTypelib_R.GetValue(a, "none");
                tempvalStr = tempval.ToString().ToLower();
                if (a.Equals(""))
                {
                    if (tempvalStr.Equals(""))
                    {
                        System.Console.WriteLine("valiHkcrClsidTypelib error2:" + this.valiHkcrClsidTypelib_R.Name + ":" + tempvalStr);
                    }
                    else
                    {
                        // The written text is the lowercased form, so casing changes too. Example:
                        // "ABC-1}" becomes "{abc-1}" here, and the end check below finds the
                        // closing brace already present.
                        if (!tempvalStr.StartsWith("{"))
                        {
                            tempvalStr = "{" + tempvalStr;
                            valiHkcrClsidTypelib_R.Close();
                            valiHkcrClsidTypelib_R = valiHkcrClsid_R.OpenSubKey("Typelib",true);
                            valiHkcrClsidTypelib_R.SetValue(a, tempvalStr);
                        }

                        // This check sees the string already prefixed above, so both braces can be
                        // added in one pass: "abc" becomes "{abc" and then "{abc}", written twice.
                        if (!tempvalStr.EndsWith("}"))
                        {
                            tempvalStr = tempvalStr + "}";
                            valiHkcrClsidTypelib_R.Close();
                            valiHkcrClsidTypelib_R = valiHkcrClsid_R.OpenSubKey("Typelib", true);
                            valiHkcrClsidTypelib_R.SetValue(a, tempvalStr);
                        }

                    }
                }
            }
            
        }

        /// <summary>
        /// The previous handle is closed and cleared before loading, so a CLSID entry that cannot
        /// be opened leaves the field null.
        /// </summary>
        public void loadHkcrClsidTypelib(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, string valiHkcrClsid_key1)
        {
            if (valiHkcrClsidTypelib_R != null) valiHkcrClsidTypelib_R.Close();
            valiHkcrClsidTypelib_R = null;
            this.load1(valiHkcr_R1, valiHkcrClsid_R1, valiHkcrClsid_key1);

            if (this.valiHkcrClsid_R == null)
            {
                return;
            }

            valiHkcrClsidTypelib_R = valiHkcrClsid_R.OpenSubKey("Typelib");
        }

        #endregion
    }
}
