/*
 * Reports problems with the default value of a CLSID entry's Progid subkey. loadHkcrClsidProgid
 * closes the previous handle, runs the inherited valiHkcrClsid.load1, returns when the entry is
 * missing, and otherwise opens Progid read-only. validationThis prints the key name when the
 * default is absent or empty and makes no change.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid/Progid를 관리한다.
    /// </summary>
    public class valiHkcrClsidProgid : valiHkcrClsid
    {
        private static valiHkcrClsidProgid _instance;
        public RegistryKey valiHkcrClsidProgid_R;


        protected valiHkcrClsidProgid() { }
        public static new valiHkcrClsidProgid Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidProgid();
            }
            return _instance;
        }
        public void validationThis()
        {
            if (valiHkcrClsidProgid_R == null)
            {
                return;
            }
            // GetValue without a fallback returns null for a missing default, which is the first
            // reported case.
            tempval = valiHkcrClsidProgid_R.GetValue("");
            if ( tempval == null )
            {
                Console.WriteLine("valiHkcrClsidVersionProgid_R error1:" + valiHkcrClsidProgid_R.Name );
            }

            foreach (String tempStr in valiHkcrClsidProgid_R.GetValueNames())
            {
                tempval = valiHkcrClsidProgid_R.GetValue(tempStr , "none");
                tempvalStr = tempval.ToString().ToLower();
                // The default value has the empty name; an empty string there is the second
                // reported case.
                if ( tempStr.Equals("") )
                {
                    if ( tempvalStr.Equals("") )
                    {
                        Console.WriteLine("valiHkcrClsidVersionProgid_R error2:" + valiHkcrClsidProgid_R.Name + " , "+ tempvalStr );
                    }
                    else if ( !tempvalStr.Contains("clsid") && !tempvalStr.Contains("{") && !tempvalStr.Contains("}") && tempvalStr.Contains("\\") )
                    {
                    }
                }
            }
        }

        public void loadHkcrClsidProgid(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            if (valiHkcrClsidProgid_R != null) valiHkcrClsidProgid_R.Close();
            valiHkcrClsidProgid_R = null;

            // The base load1 runs, since this class does not hide it, so valiHkcrClsid_Root and
            // valiHkcrClsid_key are set too.
            load1(valiHkcr_R1 , valiHkcrClsid_R1, valiHkcrClsid_key1 );

            if (valiHkcrClsid_R == null) return;

            valiHkcrClsidProgid_R = valiHkcrClsid_R.OpenSubKey("Progid");
        }
    }
}
