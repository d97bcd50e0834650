/*
 * Adjusts values in Instance\InitPropertyBag of one CLSID entry. load1 reopens the entry, then its
 * Instance subkey, then InitPropertyBag only when Instance exists; each is opened read-only after
 * its previous handle is closed. validationThis passes Attributes and DescriptionID to
 * regUtilCls.transferSTRINGtoDWORD_hkcr, with the Instance key as parent. On a 32-bit view it also
 * rewrites a ResourceDLL path from system32Path to syswow64Path when the new file exists.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// 클래스는 HKCR의 Clsid/Instance/InitPropertyBag를 관리한다.
    /// </summary>
    public class valiHkcrClsidInstanceInitPropertyBag : valiHkcrClsidInstance
    {
        private static valiHkcrClsidInstanceInitPropertyBag _instance;
        public RegistryKey valiHkcrClsidInstanceInitPropertyBag_R;


        protected valiHkcrClsidInstanceInitPropertyBag() { }
        public static new valiHkcrClsidInstanceInitPropertyBag Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrClsidInstanceInitPropertyBag();
            }
            return _instance;
        }
        public void validationThis()
        {
            if (valiHkcrClsidInstanceInitPropertyBag_R == null)
            {
                return;
            }
            // is64 comes from the registry view of the handle and is recomputed for every entry.
            if (valiHkcrClsidInstanceInitPropertyBag_R.View.Equals( RegistryView.Registry64 ) )
            {
                is64 = true;
            }
            else
            {
                is64 = false;
            }
            // Names are lower-cased on both sides, so attributes and ATTRIBUTES both match.
            foreach (String tempStr in valiHkcrClsidInstanceInitPropertyBag_R.GetValueNames())
            {
                tempval = valiHkcrClsidInstanceInitPropertyBag_R.GetValue(tempStr, "none");
                tempvalStr = tempval.ToString().ToLower();
                if ( tempStr.ToLower().Equals("Attributes".ToLower()) || tempStr.ToLower().Equals("DescriptionID".ToLower()) )
                {
                    regUtilCls.transferSTRINGtoDWORD_hkcr(valiHkcrClsidInstance_R, "InitPropertyBag", tempStr );
                }
                else if ( tempStr.ToLower().Equals("ResourceDLL".ToLower()) )
                {
                    if ( !is64 )
                    { //32비트 pc
                        // Unlike the InprocServer32 check, the current ResourceDLL path is not
                        // tested first; the rewrite depends only on whether the syswow64Path
                        // version exists. Example: a path holding system32Path is replaced and
                        // stored, lower-cased, only if that file is found.
                        if (tempvalStr.Contains( system32Path ) )
                        {
                            tempvalStr = tempvalStr.Replace(system32Path , syswow64Path );
                            // FileInfo can throw on text that is not a plain path; the empty catch
                            // leaves such a value untouched.
                            try
                            {
                                tempFi = new System.IO.FileInfo(tempvalStr);
                                if (tempFi.Exists)
                                {
                                    regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrClsidInstance_R, "InitPropertyBag");
                                    valiHkcrClsidInstanceInitPropertyBag_R.Close();
                                    valiHkcrClsidInstanceInitPropertyBag_R = valiHkcrClsidInstance_R.OpenSubKey("InitPropertyBag", true);
                                    valiHkcrClsidInstanceInitPropertyBag_R.SetValue(tempStr, tempvalStr );
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the valiHkcrClsidInstance_R field that this object inherits, not the one held by
        /// the valiHkcrClsidInstance singleton.
        /// </summary>
        public new void load1(RegistryKey valiHkcr_R1, RegistryKey valiHkcrClsid_R1, String valiHkcrClsid_key1)
        {
            if (valiHkcrClsidInstanceInitPropertyBag_R != null) valiHkcrClsidInstanceInitPropertyBag_R.Close();
            valiHkcrClsidInstanceInitPropertyBag_R = null;
            base.valiHkcr_R = valiHkcr_R1;
            if (valiHkcrClsid_R != null) valiHkcrClsid_R.Close();
            valiHkcrClsid_R = valiHkcrClsid_R1.OpenSubKey(valiHkcrClsid_key1);
            if (valiHkcrClsidInstance_R != null) valiHkcrClsidInstance_R.Close();
            valiHkcrClsidInstance_R = valiHkcrClsid_R.OpenSubKey("Instance");
            if ( valiHkcrClsidInstance_R != null )
            {
                valiHkcrClsidInstanceInitPropertyBag_R = valiHkcrClsidInstance_R.OpenSubKey("InitPropertyBag");
            }
        }
    }
}
