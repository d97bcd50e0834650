/*
 * Removes a CLSID entry's VersionIndependentProgID subkey when its default value repeats the
 * entry's ProgID default. loadHkcrClsidVerProgid opens the subkey read-only. validationThis logs a
 * missing or empty default and compares it, ignoring case, with the ProgID default. On a match it
 * deletes the whole subtree through the root handle.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace antidll.valiHKCR
{
    public class valiHkcrClsidVerProgid : valiHkcrClsid
    {
        #region Singleton
        private static valiHkcrClsidVerProgid _instance = null;

        protected valiHkcrClsidVerProgid()
        {

        }

        public static valiHkcrClsidVerProgid Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidVerProgid();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrClsidVersionProgid_R = null;
        /// <summary>
        /// Holds the ProgID default as read; it is only compared in lowercase.
        /// </summary>
        string progidVal;
        string deleteTmp = "";

        #endregion

        #region Function
        public void validationThis()
        {
            if (this.valiHkcrClsidVersionProgid_R == null)
            {
                return;
            }

            tempval = valiHkcrClsidVersionProgid_R.GetValue("");
            if (tempval == null)
            {
                System.Console.WriteLine("valiHkcrClsidVersionProgid_R error1:" + this.valiHkcrClsidVersionProgid_R.Name);
            }
            string[] valuenames = valiHkcrClsidVersionProgid_R.GetValueNames();
            foreach (string a in valuenames)
            {
                // Only the unnamed default value goes through the checks below, and a value
                // missing when read is treated as empty.
                tempval = valiHkcrClsidVersionProgid_R.GetValue(a, "");
                tempvalStr = tempval.ToString().ToLower();
                if (a.Equals(""))
                {
                    if (tempvalStr.Equals(""))
                    {
                        System.Console.WriteLine("valiHkcrClsidVersionProgid_R error2:" + this.valiHkcrClsidVersionProgid_R.Name + " , " + tempvalStr);
                    }
                    else
                    {
                        if (tempvalStr.Contains("clsid"))
                        {

                        }
                        else if (tempvalStr.Contains("{"))
                        {

                        }
                        else if (tempvalStr.Contains("}"))
                        {

                        }
                        else if (tempvalStr.Contains("\\"))
                        { 
                        
                        }
                    }

                    // Example: a ProgID default of "Foo.Bar.1" and a version-independent default
                    // of "foo.bar.1" match after lowercasing, so the subkey is removed. An empty
                    // default here also matches a ProgID key whose default is missing or empty.
                    this.c = valiHkcrClsid_R.OpenSubKey("ProgID");
                    if (c != null)
                    {
                        progidVal = this.c.GetValue("", "").ToString();
                        this.c.Close();
                        if (progidVal.ToLower().Equals(tempvalStr))
                        {
                            // The relative path comes from the full key names:
                            // "<root>\CLSID\{x}\VersionIndependentProgID" minus the root's name
                            // leaves "\CLSID\{x}\VersionIndependentProgID". The leading backslash
                            // is then dropped, so DeleteSubKeyTree gets a path relative to the
                            // root.
                            this.deleteTmp = valiHkcrClsidVersionProgid_R.Name;
                            deleteTmp = deleteTmp.Replace(valiHkcr_R.Name, "");
                            if (deleteTmp.StartsWith("\\"))
                            {
                                deleteTmp = deleteTmp.Substring(1);
                            }
                            regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, deleteTmp);
                            // The false flag ignores a subtree that is already gone. Returning
                            // right after stops the loop, since the open handle now refers to a
                            // deleted key.
                            this.valiHkcr_R.DeleteSubKeyTree(deleteTmp,false);

                            return;
                        }
                    }
                }
            }
            return;
        }

        public void loadHkcrClsidVerProgid(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, string valiHkcrClsid_key1)
        {
            if (valiHkcrClsidVersionProgid_R != null) valiHkcrClsidVersionProgid_R.Close();
            valiHkcrClsidVersionProgid_R = null;
            this.load1(valiHkcr_R1, valiHkcrClsid_R1, valiHkcrClsid_key1);

            if (this.valiHkcrClsid_R == null)
            {
                return;
            }

            valiHkcrClsidVersionProgid_R = valiHkcrClsid_R.OpenSubKey("VersionIndependentProgID");
        }

        #endregion
    }
}
