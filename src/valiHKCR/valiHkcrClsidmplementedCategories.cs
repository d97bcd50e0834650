using System;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid/Implemented Categories를 관리한다.
    /// </summary>
    public class valiHkcrClsidmplementedCategories : valiHkcrClsid
    {
        private static valiHkcrClsidmplementedCategories _instance;
        public RegistryKey valiHkcrClsidmplementedCategories_R;


        protected valiHkcrClsidmplementedCategories() { }
        /// <summary>
        /// Hides the base Instance; each class keeps its own shared instance.
        /// </summary>
        public static new valiHkcrClsidmplementedCategories Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidmplementedCategories();
            }
            return _instance;
        }
        /// <summary>
        /// For each category subkey, a default value that is empty or exactly "1" is deleted. A
        /// missing default, or any other text, is kept.
        /// </summary>
        public void validationThis()
        {
            if ( valiHkcrClsidmplementedCategories_R == null )
            {
                return;
            }
            foreach (String tempStr in valiHkcrClsidmplementedCategories_R.GetSubKeyNames())
            {
                tempReg = valiHkcrClsidmplementedCategories_R.OpenSubKey(tempStr);
                tempval = tempReg.GetValue("", "none" );
                tempReg.Close();
                tempvalStr = tempval.ToString().ToLower();
                // A literal "None" lowers to "none" and is kept, just like a missing default.
                if ( !tempvalStr.Equals("none") )
                {
                    if (tempvalStr.Equals(""))
                    {
                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsidmplementedCategories_R, tempStr);
                        // Reopened writable because the enumeration handle is read-only.
                        tempReg = valiHkcrClsidmplementedCategories_R.OpenSubKey(tempStr , true );
                        tempReg.DeleteValue("" , false );
                        tempReg.Close();
                    }
                    else if (tempvalStr.Equals("1"))
                    {
                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsidmplementedCategories_R, tempStr);
                        tempReg = valiHkcrClsidmplementedCategories_R.OpenSubKey(tempStr, true);
                        tempReg.DeleteValue("", false);
                        tempReg.Close();
                    }
                }
            }
        }

        /// <summary>
        /// This uses the base load1, which leaves valiHkcrClsid_R null for a missing CLSID key. In
        /// that case, the early return keeps the categories handle null.
        /// </summary>
        public void loadHkcrClsidmplementedCategories(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            if (valiHkcrClsidmplementedCategories_R != null) valiHkcrClsidmplementedCategories_R.Close();
            valiHkcrClsidmplementedCategories_R = null;

            load1(valiHkcr_R1, valiHkcrClsid_R1, valiHkcrClsid_key1 );

            if (valiHkcrClsid_R == null) return;

            valiHkcrClsidmplementedCategories_R = valiHkcrClsid_R.OpenSubKey("Implemented Categories");
        }
    }
}
