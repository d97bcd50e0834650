/*
 * Looks at the Instance subkey of one CLSID entry. load1 closes the previous handle, reopens the
 * entry read-only into valiHkcrClsid_R and opens Instance below it, leaving the handle null when
 * it is absent. validationThis returns at once in that case and otherwise enumerates the value
 * names.
 */
using System;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid/Instance를 관리한다.
    /// </summary>
    public class valiHkcrClsidInstance : valiHkcrClsid
    {
        private static valiHkcrClsidInstance _instance;
        public RegistryKey valiHkcrClsidInstance_R;


        protected valiHkcrClsidInstance() { }
        public static new valiHkcrClsidInstance Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidInstance();
            }
            return _instance;
        }
        public void validationThis()
        {
            if (valiHkcrClsidInstance_R == null)
            {
                return;
            }
            foreach (String tempStr in valiHkcrClsidInstance_R.GetValueNames())
            {
            }
        }

        /// <summary>
        /// Declared with new, so a call through a valiHkcrClsid reference runs the base load1. This
        /// version does not set valiHkcrClsid_Root or valiHkcrClsid_key.
        /// </summary>
        public new void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            if (valiHkcrClsidInstance_R != null) valiHkcrClsidInstance_R.Close();
            valiHkcrClsidInstance_R = null;
            base.valiHkcr_R = valiHkcr_R1;
            if (valiHkcrClsid_R != null) valiHkcrClsid_R.Close();
            valiHkcrClsid_R = valiHkcrClsid_R1.OpenSubKey(valiHkcrClsid_key1);
            valiHkcrClsidInstance_R = valiHkcrClsid_R.OpenSubKey("Instance");
        }
    }
}
