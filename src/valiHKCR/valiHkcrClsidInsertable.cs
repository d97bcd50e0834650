/*
 * Looks at the Insertable subkey of one CLSID entry. load1 closes the previous handle, reopens the
 * entry read-only into valiHkcrClsid_R and opens Insertable below it, leaving the handle null when
 * it is absent. validationThis returns at once in that case and otherwise enumerates the value
 * names.
 */
using System;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid/Insertable를 관리한다.
    /// </summary>
    public class valiHkcrClsidInsertable : valiHkcrClsid
    {
        private static valiHkcrClsidInsertable _instance;
        public RegistryKey valiHkcrClsidInsertable_R;


        protected valiHkcrClsidInsertable() { }
        public static new valiHkcrClsidInsertable Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidInsertable();
            }
            return _instance;
        }
        public void validationThis()
        {
            if (valiHkcrClsidInsertable_R == null)
            {
                return;
            }
            foreach (String tempStr in valiHkcrClsidInsertable_R.GetValueNames())
            {
            }
        }

        /// <summary>
        /// Declared with new, so a call through a valiHkcrClsid reference runs the base load1. This
        /// version leaves valiHkcrClsid_Root and valiHkcrClsid_key as they were.
        /// </summary>
        public new void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            if (valiHkcrClsidInsertable_R != null) valiHkcrClsidInsertable_R.Close();
            valiHkcrClsidInsertable_R = null;
            base.valiHkcr_R = valiHkcr_R1;
            if (valiHkcrClsid_R != null) valiHkcrClsid_R.Close();
            valiHkcrClsid_R = valiHkcrClsid_R1.OpenSubKey(valiHkcrClsid_key1);
            valiHkcrClsidInsertable_R = valiHkcrClsid_R.OpenSubKey("Insertable");
        }
    }
}
