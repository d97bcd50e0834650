/*
 * Looks at the Control subkey of one CLSID entry. load1 closes the previous Control handle,
 * reopens the entry read-only into valiHkcrClsid_R and opens Control below it, leaving the handle
 * null when Control is absent. validationThis returns at once in that case and otherwise
 * enumerates the value names.
 */
using System;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid/Control를 관리한다.
    /// </summary>
    public class valiHkcrClsidControl : valiHkcrClsid
    {
        private static valiHkcrClsidControl _instance;
        public RegistryKey valiHkcrClsidControl_R;


        protected valiHkcrClsidControl() { }
        public static new valiHkcrClsidControl Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidControl();
            }
            return _instance;
        }
        public void validationThis()
        {
            if ( valiHkcrClsidControl_R == null )
            {
                return;
            }
            foreach (String tempStr in valiHkcrClsidControl_R.GetValueNames())
            {
            }
        }

        

        /// <summary>
        /// Declared with new, so a call through a valiHkcrClsid reference runs the base load1
        /// instead. Unlike that version, this one leaves valiHkcrClsid_Root and valiHkcrClsid_key
        /// unchanged.
        /// </summary>
        public new void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            if (valiHkcrClsidControl_R != null) valiHkcrClsidControl_R.Close();
            valiHkcrClsidControl_R = null;
            base.valiHkcr_R = valiHkcr_R1;
            if (valiHkcrClsid_R != null) valiHkcrClsid_R.Close();
            valiHkcrClsid_R = valiHkcrClsid_R1.OpenSubKey(valiHkcrClsid_key1);
            valiHkcrClsidControl_R = valiHkcrClsid_R.OpenSubKey("Control");
        }
    }
}
