/*
 * Clears the default value of category subkeys under Implemented Categories of one CLSID entry.
 * loadHkcrClsidImplementedCategories closes the previous handle and runs the inherited
 * valiHkcrClsid.load1. It returns when the entry itself is missing, and otherwise opens
 * Implemented Categories read-only. validationThis then checks each category subkey in turn.
 */
using System;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid/Implemented Categories를 관리한다.
    /// </summary>
    public class valiHkcrClsidImplementedCategories : valiHkcrClsid
    {
        private static valiHkcrClsidImplementedCategories _instance;
        public RegistryKey valiHkcrClsidImplementedCategories_R;


        protected valiHkcrClsidImplementedCategories() { }
        public static new valiHkcrClsidImplementedCategories Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidImplementedCategories();
            }
            return _instance;
        }
        public void validationThis()
        {
            if ( valiHkcrClsidImplementedCategories_R == null )
            {
                return;
            }
            // A missing default reads as none and is left alone. A default that is empty or reads
            // as 1 is deleted, after calling the helper on that subkey and reopening it writable.
            // Because the text comes from ToString, a DWORD value of 1 also matches.
            foreach (String tempStr in valiHkcrClsidImplementedCategories_R.GetSubKeyNames())
            {
                tempReg = valiHkcrClsidImplementedCategories_R.OpenSubKey(tempStr);
                tempval = tempReg.GetValue("", "none" );
                tempReg.Close();
                tempvalStr = tempval.ToString().ToLower();
                if ( !tempvalStr.Equals("none") )
                {
                    if (tempvalStr.Equals(""))
                    {
                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsidImplementedCategories_R, tempStr);
                        tempReg = valiHkcrClsidImplementedCategories_R.OpenSubKey(tempStr , true );
                        tempReg.DeleteValue("" , false );
                        tempReg.Close();
                    }
                    else if (tempvalStr.Equals("1"))
                    {
                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsidImplementedCategories_R, tempStr);
                        tempReg = valiHkcrClsidImplementedCategories_R.OpenSubKey(tempStr, true);
                        tempReg.DeleteValue("", false);
                        tempReg.Close();
                    }
                }
            }
        }

        public void loadHkcrClsidImplementedCategories(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            if (valiHkcrClsidImplementedCategories_R != null) valiHkcrClsidImplementedCategories_R.Close();
            valiHkcrClsidImplementedCategories_R = null;

            // This class does not hide load1, so the base version runs and also sets
            // valiHkcrClsid_Root and valiHkcrClsid_key.
            load1(valiHkcr_R1, valiHkcrClsid_R1, valiHkcrClsid_key1 );

            if (valiHkcrClsid_R == null) return;

            valiHkcrClsidImplementedCategories_R = valiHkcrClsid_R.OpenSubKey("Implemented Categories");
        }
    }
}
