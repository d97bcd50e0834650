/*
 * Converts three MergedFolder values of one CLSID entry through
 * regUtilCls.transferSTRINGtoDWORD_hkcr. load1 closes the previous handle, reopens the entry
 * read-only into valiHkcrClsid_R and opens MergedFolder below it. validationThis returns when that
 * subkey is absent.
 */
using System;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid/MergedFolder를 관리한다.
    /// </summary>
    public class valiHkcrClsidMergedFolder : valiHkcrClsid
    {
        private static valiHkcrClsidMergedFolder _instance;
        public RegistryKey valiHkcrClsidMergedFolder_R;


        protected valiHkcrClsidMergedFolder() { }
        public static new valiHkcrClsidMergedFolder Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidMergedFolder();
            }
            return _instance;
        }
        public void validationThis()
        {
            if (valiHkcrClsidMergedFolder_R == null)
            {
                return;
            }
            foreach (String tempStr in valiHkcrClsidMergedFolder_R.GetValueNames())
            {
                // Names are compared lower-cased on both sides. The call receives the CLSID entry
                // and the subkey name, not the open MergedFolder handle.
                if ( tempStr.ToLower().Equals("AttributeMask".ToLower()) || tempStr.ToLower().Equals("Attributes".ToLower())
                    || tempStr.ToLower().Equals("DropEffect".ToLower()) )
                {
                    regUtilCls.transferSTRINGtoDWORD_hkcr(valiHkcrClsid_R, "MergedFolder", tempStr);
                }
            }
        }

        public new void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            if (valiHkcrClsidMergedFolder_R != null) valiHkcrClsidMergedFolder_R.Close();
            valiHkcrClsidMergedFolder_R = null;
            base.valiHkcr_R = valiHkcr_R1;
            if (valiHkcrClsid_R != null) valiHkcrClsid_R.Close();
            valiHkcrClsid_R = valiHkcrClsid_R1.OpenSubKey(valiHkcrClsid_key1);
            valiHkcrClsidMergedFolder_R = valiHkcrClsid_R.OpenSubKey("MergedFolder");
        }
    }
}
