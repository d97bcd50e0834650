/*
 * Moves LocalServer32 paths between system32Path and syswow64Path when only the other location
 * holds the file. load1 reopens the CLSID entry into valiHkcrClsid_R and opens LocalServer32 below
 * it read-only. validationThis takes the view of that handle as is64, then checks the default
 * value in both directions and ServerExecutable on 32-bit views only. Each rewrite calls the
 * helper on the entry, reopens LocalServer32 writable and stores the lower-cased path.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    public class valiHkcrClsidLocalServer32 : valiHkcrClsid
    {
        private static valiHkcrClsidLocalServer32 _instance;
        public RegistryKey valiHkcrClsidLocalServer32_R;


        protected valiHkcrClsidLocalServer32() { }
        public static new valiHkcrClsidLocalServer32 Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidLocalServer32();
            }
            return _instance;
        }
        public void validationThis()
        {
            if (valiHkcrClsidLocalServer32_R == null)
            {
                return;
            }

            // is64 is inherited state, reset for every entry from the handle's registry view.
            if ( valiHkcrClsidLocalServer32_R.View.Equals( RegistryView.Registry64 ) )
            {
                is64 = true;
            }
            else
            {
                is64 = false;
            }

            foreach (String tempStr in valiHkcrClsidLocalServer32_R.GetValueNames())
            {
                tempval = valiHkcrClsidLocalServer32_R.GetValue(tempStr, "none");
                tempvalStr = tempval.ToString().ToLower();
                // The default value arrives with an empty name. A kind other than REG_SZ or
                // REG_EXPAND_SZ is only printed, and the path checks still run.
                if ( tempStr == null || tempStr.Equals("") )
                {
                    tempRegValKind = valiHkcrClsidLocalServer32_R.GetValueKind("");
                    if (!tempRegValKind.Equals(RegistryValueKind.String) && !tempRegValKind.Equals(RegistryValueKind.ExpandString))
                    {
                        Console.WriteLine(" 1:" + valiHkcrClsidLocalServer32_R.Name );
                    }
                    if (!tempvalStr.Equals("none"))
                    {
                        // Example on a 64-bit view: a default holding syswow64Path whose file is
                        // missing is replaced by its system32Path form if that file exists. An
                        // existing original ends the check through continue.
                        if (is64)
                        {
                            if (tempvalStr.Contains(syswow64Path))
                            {
                                // FileInfo may throw for text with quotes or arguments; the empty
                                // catch skips such a value.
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
                                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsid_R , "LocalServer32" );
                                        valiHkcrClsidLocalServer32_R.Close();
                                        valiHkcrClsidLocalServer32_R = valiHkcrClsid_R.OpenSubKey("LocalServer32", true);
                                        // SetValue with a string writes REG_SZ, so an ExpandString
                                        // default is stored back as a plain expanded path.
                                        valiHkcrClsidLocalServer32_R.SetValue(tempStr, tempvalStr);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else {
                            // The 32-bit view mirrors the 64-bit case. Because tempvalStr is
                            // lower-case, these Contains tests match only lower-case path fields.
                            if (tempvalStr.Contains(system32Path))
                            {
                                try
                                {
                                    tempFi = new System.IO.FileInfo(tempvalStr);
                                    if (tempFi.Exists)
                                    {
                                        continue;
                                    }
                                    tempvalStr = tempvalStr.Replace(system32Path , syswow64Path );
                                    tempFi = new System.IO.FileInfo(tempvalStr);
                                    if (tempFi.Exists)
                                    {
                                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsid_R, "LocalServer32");
                                        valiHkcrClsidLocalServer32_R.Close();
                                        valiHkcrClsidLocalServer32_R = valiHkcrClsid_R.OpenSubKey("LocalServer32", true);
                                        valiHkcrClsidLocalServer32_R.SetValue(tempStr, tempvalStr);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                else if (tempStr.ToLower().Equals("ServerExecutable".ToLower()))
                {   
                    // ServerExecutable is handled only on a 32-bit view, and unlike the default
                    // value its current path is not tested first. The rewrite happens only if the
                    // syswow64Path version exists.
                    if ( !is64  )
                    {
                        if ( tempvalStr.Contains( system32Path ) )
                        {
                            try
                            {
                                tempvalStr = tempvalStr.Replace(system32Path , syswow64Path );
                                tempFi = new System.IO.FileInfo(tempvalStr);
                                if ( tempFi.Exists )
                                {
                                    regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsid_R , "LocalServer32");
                                    valiHkcrClsidLocalServer32_R.Close();
                                    valiHkcrClsidLocalServer32_R = valiHkcrClsid_R.OpenSubKey("LocalServer32" , true );
                                    valiHkcrClsidLocalServer32_R.SetValue(tempStr, tempvalStr);
                                }

                            }
                            catch (Exception) { 
                            }
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Declared with new, so only a call through this type runs it. The LocalServer32 handle is
        /// null when the subkey is absent, and validationThis then returns.
        /// </summary>
        public new void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1 )
        {
            if (valiHkcrClsidLocalServer32_R != null) valiHkcrClsidLocalServer32_R.Close();
            valiHkcrClsidLocalServer32_R = null;
            base.valiHkcr_R = valiHkcr_R1;
            if (valiHkcrClsid_R != null) valiHkcrClsid_R.Close();
            valiHkcrClsid_R = valiHkcrClsid_R1.OpenSubKey(valiHkcrClsid_key1);
            valiHkcrClsidLocalServer32_R = valiHkcrClsid_R.OpenSubKey("LocalServer32");
        }
    }
}
