using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton for one ProgID key (a top-level HKCR name that does not start with "."). It moves
    /// a CLSID or CurVer value stored on the key into a subkey of that name.
    /// </summary>
    public class valiHkcrProgid : valiHkcr
    {
        #region Singleton
        private static valiHkcrProgid _instance = null;

        protected valiHkcrProgid()
        {

        }

        /// <summary>
        /// Hides the base Instance; each class keeps its own shared instance.
        /// </summary>
        public static new valiHkcrProgid Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrProgid();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrProgid_R = null;
        private RegistryKey tempReg1;
        #endregion

        #region Function
        /// <summary>
        /// A value named CLSID or CurVer becomes the default value of a subkey of that name, and the
        /// value is deleted.
        /// </summary>
        public new void validationThis()
        {
            if (this.valiHkcrProgid_R == null)
            {
                return;
            }

            // GetValueNames returns an array, so deleting values inside the loop does not disturb
            // the enumeration.
            foreach (string a in valiHkcrProgid_R.GetValueNames())
            {
                if (a.ToLower().Equals("clsid") || a.ToLower().Equals("curver"))
                {
                    tempval = valiHkcrProgid_R.GetValue(a, "none");
                    tempvalStr = tempval.ToString();
                    createSubkeyAndDeleteVal(a);
                }
            }
        }

        /// <summary>
        /// Names that start with "." belong to valiHkcrExtensions. For them valiHkcrProgid_R stays
        /// null and validationThis does nothing.
        /// </summary>
        public void load1(RegistryKey valiHkcr_R1, string key1)
        {
            if (this.valiHkcrProgid_R != null) this.valiHkcrProgid_R.Close();
            this.valiHkcrProgid_R = null;

            if (key1.StartsWith(".")) return;

            this.valiHkcr_R = valiHkcr_R1;
            this.valiHkcr_key = key1;

            valiHkcrProgid_R = valiHkcr_R.OpenSubKey(valiHkcr_key);
        }

        /// <summary>
        /// Deletes the ProgID's subkey subName when its default is missing or empty, or names no
        /// key at lookupPrefix + default under the classes root. A literal value of "none" counts as
        /// missing.
        /// </summary>
        protected void deleteSubkeyNamingNoKey(RegistryKey subkey_R, string subName, string lookupPrefix)
        {
            tempvalStr = subkey_R.GetValue("", "none").ToString();
            if (tempvalStr.Equals("") || tempvalStr.Equals("none") || valiHkcr_R.OpenSubKey(lookupPrefix + tempvalStr) == null)
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, this.valiHkcr_key + @"\" + subName);
                valiHkcr_R.DeleteSubKeyTree(this.valiHkcr_key + @"\" + subName, false);
            }
        }

        /// <summary>
        /// Writes tempvalStr as the default of subkey val1, creating it when absent, then deletes
        /// the value val1 from the ProgID key.
        /// </summary>
        private void createSubkeyAndDeleteVal(string val1)
        {
            regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, valiHkcr_key);
            valiHkcrProgid_R.Close();
            valiHkcrProgid_R = valiHkcr_R.OpenSubKey(valiHkcr_key, true);
            // Ownership is left alone when the subkey is missing; CreateSubKey then creates it.
            regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrProgid_R, val1);
            tempReg1 = valiHkcrProgid_R.CreateSubKey(val1);
            tempReg1.SetValue("", tempvalStr);
            tempReg1.Close();
            valiHkcrProgid_R.DeleteValue(val1, false);
        }
        #endregion

    }
}
