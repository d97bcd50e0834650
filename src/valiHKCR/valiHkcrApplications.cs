/*
 * Checks one subkey of the Applications key under the root given to loadHkcrApplications, and
 * deletes it or some of its children when it fails the checks. loadHkcrApplications must run
 * before validationThis, because it opens the target key writable. validationThis then calls
 * validationKey, which deletes the whole key when its name is listed in HostApps, lacks an .exe
 * extension, or is found neither on PATH nor under App Paths. Only a key that survives goes on to
 * validationSubkey.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Linq;

namespace antidll.valiHKCR
{
    class valiHkcrApplications : valiHkcr
    {
        /// <summary>
        /// Single shared object, so every field below keeps its value from one key to the next.
        /// </summary>
        private static valiHkcrApplications _instance;

        public RegistryKey valiHkcrApplications_R;
        public RegistryKey valiHkcrApplications_Root;
        public String valiHkcrApplications_key;
        private System.IO.FileInfo fi;
        /// <summary>
        /// Read once, when the object is built, so later changes to the PATH variable are not seen.
        /// </summary>
        private     String path = Environment.GetEnvironmentVariable("path");
        private     String[] hostappsArr;
        private     String hostapps = "";
        /// <summary>
        /// Built on the first validationKey call and reused for every later key.
        /// </summary>
        private     ArrayList hostappsList;
        private     System.IO.DirectoryInfo di;
        private     Boolean isDeletePath;
        protected valiHkcrApplications() { }
        public static valiHkcrApplications Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrApplications();
            }
            return _instance;
        }

        /// <summary>
        /// Returns at once when the key was missing at load time, and also after validationKey has
        /// deleted it.
        /// </summary>
        public void validationThis()
        {
            if (valiHkcrApplications_R == null)
            {
                return;
            }
            if (  validationKey() )
            {
                return;
            }
            validationSubkey();
            foreach (String tempStr in valiHkcrApplications_R.GetValueNames())
            {
                tempval = valiHkcrApplications_R.GetValue(tempStr, "none");
                tempvalStr = tempval.ToString().ToLower();
            }
        }

        /// <summary>
        /// Closing the old handle first means the previous key's handle is released before a new
        /// one is taken.
        /// </summary>
        public void loadHkcrApplications(RegistryKey valiHkcr_R1, String valiHkcrApplications_key1)
        {
            if (valiHkcrApplications_R != null) valiHkcrApplications_R.Close();
            valiHkcrApplications_R = null;

            // valiHkcr_R is read after this call to open Applications.
            load1(valiHkcr_R1);

            valiHkcrApplications_key = valiHkcrApplications_key1;

            if (valiHkcrApplications_Root != null) valiHkcrApplications_Root.Close();
            valiHkcrApplications_Root = valiHkcr_R.OpenSubKey("Applications", true);

            // The names are matched exactly and case-sensitively. For OpenWith.exe the helper is
            // called on the key itself, for iexplore.exe on shell\open\command, and for
            // notepad.exe on both shell\edit\command and shell\open\command.
            if (valiHkcrApplications_key.Equals("OpenWith.exe"))
            {
                regUtilCls.setAdministratorsOwnerAndFullControl( valiHkcrApplications_Root, valiHkcrApplications_key );
            }
            else if ( valiHkcrApplications_key.Equals("iexplore.exe"))
            {
                regUtilCls.setAdministratorsOwnerAndFullControl( valiHkcrApplications_Root, valiHkcrApplications_key + "\\shell\\open\\command" );
            }
            else if ( valiHkcrApplications_key.Equals("notepad.exe"))
            {
                regUtilCls.setAdministratorsOwnerAndFullControl( valiHkcrApplications_Root, valiHkcrApplications_key + "\\shell\\edit\\command" );
                regUtilCls.setAdministratorsOwnerAndFullControl( valiHkcrApplications_Root, valiHkcrApplications_key + "\\shell\\open\\command" );
            }

            // Opened writable so that validationKey and validationSubkey can delete. It is null
            // when no such subkey exists, which validationThis checks.
            valiHkcrApplications_R = valiHkcrApplications_Root.OpenSubKey(valiHkcrApplications_key, true);
        }


        /// <summary>
        /// Returns true, after deleting the key's whole tree, when any of three tests hits. Each
        /// test only sets b, so all of them run even after one has hit.
        /// </summary>
        private Boolean validationKey()
        {
            b = false;
            // Example: HostApps "A.exe;b.EXE" gives the list a.exe, b.exe, and key B.exe then
            // matches because both sides are lower-cased.
            if (hostappsList == null)
            {   
                //체크리스트 만들기
                tempReg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\FileAssociation");
                // An absent key or HostApps value gives an empty list.
                hostappsArr = (tempReg == null ? "" : tempReg.GetValue("HostApps", "")).ToString().Split(';');
                if (tempReg != null) tempReg.Close();
                hostappsList = new ArrayList();
                foreach (String tempHostapps in hostappsArr)
                {
                    hostappsList.Add(tempHostapps.ToLower());
                }
            }

            if (hostappsList.Contains( valiHkcrApplications_key.ToLower() ))
            {
                b = true;
            }
            // Only the extension of this FileInfo is used, and it depends on the key name alone. A
            // key named tool gets an empty extension and is deleted, as is tool.com, while
            // tool.EXE passes.
            fi = new System.IO.FileInfo(System.Environment.SystemDirectory + "\\" + valiHkcrApplications_key);
            
            if (!fi.Extension.ToLower().Equals(".exe")) 
            {
                b = true;
            }

            if ( validationKey_path() )
            {
                b = true;
            }

            if (b)
            {
                valiHkcrApplications_Root.DeleteSubKeyTree(valiHkcrApplications_key, false);
            }

            return b;
        }

        /// <summary>
        /// GetSubKeyNames returns an array, so deleting subtrees inside the loop does not disturb
        /// the iteration. The name test is ordinal and case-sensitive, so a child spelled
        /// defaulticon is kept.
        /// </summary>
        private void validationSubkey()
        {
            foreach (String tempStr in valiHkcrApplications_R.GetSubKeyNames())
            {
                if (tempStr.Equals("SupportedTypes") || tempStr.Equals("TaskbarExceptionsIcons") || tempStr.Equals("DefaultIcon"))
                {
                    valiHkcrApplications_R.DeleteSubKeyTree(tempStr, false);
                }
            }
        }



        /// <summary>
        /// The flag starts as true and is cleared when a non-blank PATH entry holds a file with the
        /// key's name, or when App Paths has a subkey of that name. A true result makes
        /// validationKey delete the key.
        /// </summary>
        private Boolean validationKey_path()
        {
            isDeletePath = true;
            foreach (String str1 in path.Split(';'))
            {   
                if (!str1.Trim().Equals(""))
                {
                    di = new System.IO.DirectoryInfo(str1);
                    fi = new System.IO.FileInfo(di.FullName + "\\" + valiHkcrApplications_key);
                    if ( fi.Exists )
                    {
                        isDeletePath = false;
                    }
                }
            }

            tempReg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths");
            c = tempReg == null ? null : tempReg.OpenSubKey(valiHkcrApplications_key);
            if (c != null)
            {
                isDeletePath = false;
                c.Close();
            }
            if (tempReg != null) tempReg.Close();

            return isDeletePath;
        }
    }

}
