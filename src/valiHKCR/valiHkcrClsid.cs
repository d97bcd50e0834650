/*
 * Repairs one CLSID entry by moving or removing its values and subkeys. load1 sets the root
 * valiHkcr_R and opens the entry read-only. validationThis then runs the Insertable, Clsid and
 * PersistentHandler checks in that order and scans the entry's values by lower-cased name. Before
 * a write, regUtilCls.setAdministratorsOwnerAndFullControl is called on the path and the entry or
 * subkey is reopened writable under valiHkcr_R, so that root must hold the clsid tree. The
 * subclasses reuse this shared state for individual CLSID subkeys.
 */
using System;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid를 관리한다.
    /// </summary>
    public class valiHkcrClsid : valiHkcr
    {
        private static valiHkcrClsid _instance;
        /// <summary>
        /// 자식으로 valiHkcrClsid_Root에 선언된 하위clsid의 subkey를 가리킨다.
        /// </summary>
        public RegistryKey valiHkcrClsid_R;
        /// <summary>
        /// Root 레지스트리 키
        /// </summary>
        protected RegistryKey valiHkcrClsid_Root;
        /// <summary>
        /// clsid의 하위 키로 보통 xxx{} 로 되어있다. 
        /// </summary>
        public String valiHkcrClsid_key;
        /// <summary>
        /// Opened by setValiPersistentHandler for the target CLSID and left open until the next
        /// load1.
        /// </summary>
        private RegistryKey tempReg2;
        /// <summary>
        /// Set by setValidationInsertable when either an insertable or a notinsertable subkey
        /// exists.
        /// </summary>
        private Boolean b_validationInsertable;


        protected valiHkcrClsid() { }
        public static valiHkcrClsid Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsid();
            }
            return _instance;
        }

        /// <summary>
        /// Requires load1 first. The three set* checks may replace valiHkcrClsid_R with a writable
        /// handle, which the value scan then keeps using.
        /// </summary>
        public void validationThis()
        {
            setValidationInsertable();
            setValidationClsid();
            setValiPersistentHandler();
            // GetValueNames returns an array, so deleting values below does not break the loop.
            // tempvalStr holds the lower-cased value that createSubkeyAndDeleteVal reads.
            foreach (String tempStr in valiHkcrClsid_R.GetValueNames())
            {
                tempval = valiHkcrClsid_R.GetValue(tempStr, "none");
                tempvalStr = tempval.ToString().ToLower();

                if (tempStr.ToLower().Equals("appid"))
                {
                    setValidationAppid(tempStr , tempvalStr );
                }
                else if ( tempStr.ToLower().Equals("localserver32") )
                {
                    // A value named LocalServer32 on the entry itself becomes the default of a
                    // LocalServer32 subkey. ProgID, Version and VersionIndependentProgID are
                    // handled the same way below.
                    Console.WriteLine("clsid error1:" + valiHkcrClsid_key );
                    createSubkeyAndDeleteVal(tempStr);
                }
                else if (tempStr.ToLower().Equals("progid"))
                {
                    Console.WriteLine("clsid error2:" + valiHkcrClsid_key );
                    createSubkeyAndDeleteVal(tempStr);
                }
                else if ( tempStr.ToLower().Equals("threadingmodel") )
                {   //thread model은 레이블 불일치 오류가 난다.
                    Console.WriteLine("clsid error3:" + valiHkcrClsid_key );
                    // ThreadingModel is copied into the InProcServer32 subkey only when that
                    // subkey exists, but it is deleted from the entry in either case.
                    regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, "clsid\\" + valiHkcrClsid_key);
                    valiHkcrClsid_R.Close();
                    valiHkcrClsid_R = valiHkcr_R.OpenSubKey("clsid\\" + valiHkcrClsid_key, true);
                    tempReg = valiHkcrClsid_R.OpenSubKey("InProcServer32");
                    if (tempReg != null) {
                        tempReg.Close();
                        regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsid_R, "InProcServer32" );
                        tempReg = valiHkcrClsid_R.OpenSubKey("InProcServer32", true);
                        // The lower-cased text is written, so Apartment is stored as apartment.
                        tempReg.SetValue(tempStr, tempvalStr);
                        tempReg.Close();
                    }
                    valiHkcrClsid_R.DeleteValue(tempStr, false);
                }
                else if (tempStr.ToLower().Equals("version"))
                {
                    Console.WriteLine("clsid error4:" + valiHkcrClsid_key );
                    createSubkeyAndDeleteVal(tempStr);
                }
                else if ( tempStr.ToLower().Equals("versionindependentprogid") )
                {
                    Console.WriteLine("clsid error5:" + valiHkcrClsid_key );
                    createSubkeyAndDeleteVal(tempStr);
                }
            }
        }


        /// <summary>
        /// Closes the previous entry's handles before taking new ones. The opened entry is null
        /// when valiHkcrClsid_key1 is not a subkey of valiHkcrClsid_R1.
        /// </summary>
        public void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            // tempReg2 can be this same CLSID key (a PersistentHandler naming its own entry), so it
            // is closed here, once that key is no longer read.
            if (tempReg2 != null) tempReg2.Close();
            if (valiHkcrClsid_R != null) valiHkcrClsid_R.Close();
            valiHkcrClsid_R = null;
            base.valiHkcr_R = valiHkcr_R1;
            valiHkcrClsid_Root = valiHkcrClsid_R1;
            valiHkcrClsid_R = valiHkcrClsid_R1.OpenSubKey(valiHkcrClsid_key1);
            valiHkcrClsid_key = valiHkcrClsid_key1;
        }

        /// <summary>
        /// Only an AppID whose value is empty or all whitespace is deleted; any other value is left
        /// as is.
        /// </summary>
        private void setValidationAppid(String val1 , String tempvalStr )
        {
            if ( tempvalStr.Trim().Equals("") )
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R , "clsid\\" + valiHkcrClsid_key );
                valiHkcrClsid_R.Close();
                valiHkcrClsid_R = valiHkcr_R.OpenSubKey("clsid\\" + valiHkcrClsid_key , true ) ;
                valiHkcrClsid_R.DeleteValue(val1, false);
            }
        }

        private void setValidationInsertable()
        {
            // GetValue with an empty fallback yields an empty string for both a missing and an
            // empty default, so both count as unnamed.
            tempval = valiHkcrClsid_R.GetValue("", "");
            b_validationInsertable = false;
            tempReg = valiHkcrClsid_R.OpenSubKey("insertable");
            if (tempReg != null)
            {
                b_validationInsertable = true;
                tempReg.Close();
            }
            tempReg = valiHkcrClsid_R.OpenSubKey("notinsertable");
            if (tempReg != null)
            {
                b_validationInsertable = true;
                tempReg.Close();
            }
            // Example: entry {X} with an insertable subkey and no default value gets the default
            // {X}_keyname.
            if ( tempval.Equals("") && b_validationInsertable )
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, "clsid\\" + valiHkcrClsid_key );
                valiHkcrClsid_R.Close();
                valiHkcrClsid_R = valiHkcr_R.OpenSubKey("clsid\\" + valiHkcrClsid_key , true ) ;
                valiHkcrClsid_R.SetValue("" , valiHkcrClsid_key + "_keyname" );
            }
        }

        /// <summary>
        /// Deletes a subkey named Clsid nested inside the entry, together with its whole tree.
        /// </summary>
        private void setValidationClsid()
        {
            tempval = valiHkcrClsid_R.GetValue("", "");
            b_validationInsertable = false;
            tempReg = valiHkcrClsid_R.OpenSubKey("Clsid");
            if (tempReg != null)
            {
                tempReg.Close();
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, "clsid\\" + valiHkcrClsid_key + "\\Clsid");
                valiHkcr_R.DeleteSubKeyTree("clsid\\" + valiHkcrClsid_key + "\\Clsid", false);
            }
        }
        /// <summary>
        /// Relies on the caller's loop having set tempvalStr for the same value. Example: value
        /// ProgID = My.Thing.1 ends up as subkey ProgID with default my.thing.1, and the value is
        /// removed. If the subkey already exists, its default is overwritten.
        /// </summary>
        private void createSubkeyAndDeleteVal(String val1)
        {
            regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, "clsid\\" + valiHkcrClsid_key);
            valiHkcrClsid_R.Close();
            valiHkcrClsid_R = valiHkcr_R.OpenSubKey("clsid\\" + valiHkcrClsid_key, true);
            tempReg = valiHkcrClsid_R.OpenSubKey(val1);
            if ( tempReg == null ) {
                tempReg = valiHkcrClsid_R.CreateSubKey(val1);
                tempReg.SetValue("", tempvalStr);
            }
            else {
                tempReg.Close();
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsid_R, val1 );
                tempReg = valiHkcrClsid_R.OpenSubKey(val1, true);
                tempReg.SetValue("", tempvalStr);
            }
            tempReg.Close();
            valiHkcrClsid_R.DeleteValue(val1, false);
        }


        /// <summary>
        /// The handler subkey is deleted when its default is missing, empty or literally none, or
        /// when no clsid\&lt;default&gt; entry exists under valiHkcr_R. Example: default {Y} with
        /// no clsid\{Y} key removes PersistentHandler.
        /// </summary>
        private void setValiPersistentHandler()
        {
            b = false;
            tempReg = valiHkcrClsid_R.OpenSubKey("PersistentHandler");
            if (tempReg == null)
            {
                return;
            }
            tempvalStr = tempReg.GetValue("", "none").ToString() ;
            tempReg.Close();
            if (tempvalStr.Equals("") || tempvalStr.Equals("none"))
            {
                b = true;
            }
            else
            {
                tempReg2 = valiHkcr_R.OpenSubKey(@"clsid\" + tempvalStr);
                if (tempReg2 == null)
                {
                    b = true;
                }
            }
            if (b)
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, @"clsid\" + valiHkcrClsid_key + @"\PersistentHandler");
                valiHkcr_R.DeleteSubKeyTree(@"clsid\" + valiHkcrClsid_key + @"\PersistentHandler", false);
            }
        }
    }
}
