/*
 * Moves an InprocServer32 default path between system32Path and syswow64Path when only the other
 * location holds the file. load1 reopens the CLSID entry into valiHkcrClsid_R and opens
 * InprocServer32 below it read-only. validationThis takes the registry view of that handle as
 * is64, then checks the default value and the value type of ThreadingModel, printing the key name
 * for kinds it does not expect. A rewrite calls the helper on the entry, reopens InprocServer32
 * writable and stores the new path.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid/InprocServer32를 관리한다.
    /// </summary>
    public class valiHkcrClsidInprocServer32 : valiHkcrClsid
    {
        private static valiHkcrClsidInprocServer32 _instance;
        /// <summary>
        /// 자식으로 valiHkcrClsidInprocServer32_R에 선언된 하위 InprocServer32의 subkey를 가리킨다.
        /// </summary>
        public RegistryKey valiHkcrClsidInprocServer32_R;


        protected valiHkcrClsidInprocServer32() { }
        public static new valiHkcrClsidInprocServer32 Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidInprocServer32();
            }
            return _instance;
        }
        public void validationThis()
        {
            if (valiHkcrClsidInprocServer32_R == null)
            {
                return;
            }
            // is64 is inherited state, reset for every entry from the handle's view rather than
            // from the process.
            if (valiHkcrClsidInprocServer32_R.View.Equals( RegistryView.Registry64 ) )
            {
                is64 = true;
            }
            else
            {
                is64 = false;
            }
            foreach (String tempStr in valiHkcrClsidInprocServer32_R.GetValueNames())
            {
                tempval = valiHkcrClsidInprocServer32_R.GetValue(tempStr, "none");
                tempvalStr = tempval.ToString().ToLower();
                // The default value appears in GetValueNames under an empty name.
                if (tempStr == null || tempStr.Equals("")) {
                    tempRegValKind = valiHkcrClsidInprocServer32_R.GetValueKind("");
                    if (!tempRegValKind.Equals(RegistryValueKind.String) && !tempRegValKind.Equals(RegistryValueKind.ExpandString))
                    {
                        Console.WriteLine(" 1:" + valiHkcrClsidInprocServer32_R.Name);
                    }
                    if (!tempvalStr.Equals("none"))
                    {   
                        // Example on a 64-bit view: a default containing syswow64Path whose file
                        // is missing is rewritten if the system32Path version of the same path
                        // exists. If the original file exists, continue ends the check for this
                        // value.
                        if ( is64 ) {
                            if ( tempvalStr.Contains( syswow64Path ) )
                            {
                                // FileInfo may throw for text that is not a plain path, such as
                                // one with quotes or arguments. The empty catch skips such a
                                // value.
                                try
                                {
                                    tempFi = new System.IO.FileInfo(tempvalStr);
                                    if (tempFi.Exists)
                                    {
                                        continue;
                                    }
                                    tempvalStr = tempvalStr.Replace(syswow64Path , system32Path);
                                    tempFi = new System.IO.FileInfo(tempvalStr);
                                    if (tempFi.Exists)
                                    {
                                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsid_R, "InprocServer32");
                                        valiHkcrClsidInprocServer32_R.Close();
                                        valiHkcrClsidInprocServer32_R = valiHkcrClsid_R.OpenSubKey("InprocServer32", true);
                                        // SetValue with a string stores REG_SZ, so an ExpandString
                                        // default is written back as a plain string holding the
                                        // expanded, lower-cased path.
                                        valiHkcrClsidInprocServer32_R.SetValue(tempStr, tempvalStr);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else {   
                            // The 32-bit view mirrors the 64-bit case, moving from system32Path to
                            // syswow64Path. tempvalStr is lower-case, so the Contains tests match
                            // only lower-case path fields.
                            if ( tempvalStr.Contains( system32Path ) )
                            {
                                try
                                {
                                    tempFi = new System.IO.FileInfo(tempvalStr);
                                    if (tempFi.Exists)
                                    {
                                        continue;
                                    }
                                    tempvalStr = tempvalStr.Replace(system32Path, syswow64Path );
                                    tempFi = new System.IO.FileInfo(tempvalStr);
                                    if (tempFi.Exists)
                                    {
                                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsid_R, "InprocServer32");
                                        valiHkcrClsidInprocServer32_R.Close();
                                        valiHkcrClsidInprocServer32_R = valiHkcrClsid_R.OpenSubKey("InprocServer32", true);
                                        valiHkcrClsidInprocServer32_R.SetValue(tempStr, tempvalStr);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                else if ( tempStr.ToLower().Equals("ThreadingModel".ToLower()))
                {   //thread model은 레이블 불일치 오류가 난다.
                    // Only reports a ThreadingModel that is not REG_SZ; nothing is changed.
                    tempRegValKind = valiHkcrClsidInprocServer32_R.GetValueKind("ThreadingModel");
                    if ( !tempRegValKind.Equals( RegistryValueKind.String ))
                    {
                        Console.WriteLine("ThreadingModel 1:" + valiHkcrClsidInprocServer32_R.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Declared with new, so only a call through this type runs it. The InprocServer32 handle
        /// is null when the subkey is absent, and validationThis then returns.
        /// </summary>
        public new void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            if (valiHkcrClsidInprocServer32_R != null) valiHkcrClsidInprocServer32_R.Close();
            valiHkcrClsidInprocServer32_R = null;
            base.valiHkcr_R = valiHkcr_R1;
            if (valiHkcrClsid_R != null) valiHkcrClsid_R.Close();
            valiHkcrClsid_R = valiHkcrClsid_R1.OpenSubKey(valiHkcrClsid_key1);
            valiHkcrClsidInprocServer32_R = valiHkcrClsid_R.OpenSubKey("InprocServer32");
        }
    }
}
