/*
 * Repairs an interface's TypeLib subkey. loadInterfaceTypelib opens interface\<key> through the
 * inherited load1, records the key name and opens TypeLib read-only. validationThis deletes the
 * whole TypeLib subtree when the default value is missing or blank. Otherwise it rewrites the
 * default so it is wrapped in one pair of braces, after a setAdministratorsOwnerAndFullControl
 * call on the interface key and a writable reopen.
 */
namespace antidll.valiHKCR
{
    class valiHkcrInterfaceTypelib : valiHkcrInterface
    {
        #region Singleton
        private static valiHkcrInterfaceTypelib _instance = null;

        protected valiHkcrInterfaceTypelib()
        {

        }

        public static valiHkcrInterfaceTypelib Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrInterfaceTypelib();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public Microsoft.Win32.RegistryKey valiHkcrInterfaceTypelib_R = null;
        protected string interfaceKey = "";

        #endregion

        #region Function
        public void validationThis()
        {
            if (valiHkcrInterfaceTypelib_R == null)
            {
                return;
            }

            tempval = valiHkcrInterfaceTypelib_R.GetValue("","none");
            tempvalStr = tempval.ToString().ToLower();
            // The "none" fallback marks a missing default. The subtree is then removed through the
            // root by its full path, which needs interfaceKey set by loadInterfaceTypelib.
            if (tempvalStr.Equals("none"))
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(this.valiHkcrInterface_R, "TypeLib");
                this.valiHkcrInterfaceTypelib_R.Close();
                this.valiHkcrInterfaceTypelib_R = valiHkcrInterface_R.OpenSubKey("TypeLib",true);
                valiHkcr_R.DeleteSubKeyTree("interface\\" + this.interfaceKey + "\\TypeLib");
                return;                
            }

                string[] valuenames = valiHkcrInterfaceTypelib_R.GetValueNames();
            foreach (string a in valuenames)
            {
                tempval = valiHkcrInterfaceTypelib_R.GetValue(a,"none");
                tempvalStr = tempval.ToString().ToLower();
                if (a.Equals(""))
                {
                    if (tempvalStr.Trim().Equals(""))
                    {
                        regUtilCls.setAdministratorsOwnerAndFullControl(this.valiHkcrInterface_R, "TypeLib");
                        this.valiHkcrInterfaceTypelib_R.Close();
                        this.valiHkcrInterfaceTypelib_R = valiHkcrInterface_R.OpenSubKey("TypeLib", true);
                        // After this deletion the loop goes on, but only the default name is acted
                        // on, so nothing more is written.
                        valiHkcr_R.DeleteSubKeyTree("interface\\" + this.interfaceKey + "\\TypeLib");
                    }
                    else
                    {
                        if (!(tempvalStr.StartsWith("{") && tempvalStr.EndsWith("}")))
                        {
                            // Braces anywhere are stripped before wrapping. Example: " ABC}"
                            // lowercases to " abc}", trims to "abc}", strips to "abc" and is
                            // written as "{abc}". A value like "{a{b}" passes the outer check and
                            // stays as it is.
                            tempvalStr = tempvalStr.Trim();
                            tempvalStr = tempvalStr.Replace("{", "").Replace("}", "");
                            tempvalStr = "{" + tempvalStr + "}";
                            regUtilCls.setAdministratorsOwnerAndFullControl(this.valiHkcrInterface_R, "TypeLib");
                            this.valiHkcrInterfaceTypelib_R.Close();
                            this.valiHkcrInterfaceTypelib_R = valiHkcrInterface_R.OpenSubKey("TypeLib", true);
                            this.valiHkcrInterfaceTypelib_R.SetValue(a, tempvalStr);
                        } 
                    }
                }
            }

        }

        public void loadInterfaceTypelib(Microsoft.Win32.RegistryKey valiHkcr_R1, string key1)
        {
            if (valiHkcrInterfaceTypelib_R != null) valiHkcrInterfaceTypelib_R.Close();
            valiHkcrInterfaceTypelib_R = null;
            this.load1(valiHkcr_R1, key1);
            // A separate field from valiHkcrInterface_key, which load1 sets; the deletion paths
            // above read this one.
            this.interfaceKey = key1;

            valiHkcrInterfaceTypelib_R = valiHkcrInterface_R.OpenSubKey("TypeLib");

        }

        #endregion
        

    }
}
