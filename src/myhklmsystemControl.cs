/*
 * Applies numbered changes to the machine's SYSTEM registry hive, machine environment variables
 * and the COM+ catalog, one step per value of nSelect in regFunc's switch. regFuncScore runs the
 * same switch as a scoring pass. It sets ItemScoreMode, so each case only records its itemScore,
 * its desc1 text and its optionalYn flag, and the score is returned without the system being
 * changed. When ItemScoreMode is false, a case also makes its changes, mostly through the
 * inherited regkey, regkey2, regkey3, objstr, obj and objarr fields, which are scratch state
 * shared by all steps. Several steps hand work to singleton helpers for permissions, backups, key
 * copies, external commands and a SQLite-backed table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using antidll.Util_Class;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace antidll {
    public class myhklmsystemControl :regParent{
        /// <summary>
        /// Helper singletons are fetched once, when the object is built, and are shared by every
        /// step. Each instance therefore uses the same helper objects for its whole life.
        /// </summary>
        dllClass dllcls = dllClass.Instance();
        deviceManage1 devicecls=deviceManage1.Instance();
        RegUtilClass regUtilCls = RegUtilClass.Instance();
        StringUtil strUtil=StringUtil.Instance();
        regCopyCls regCopyCls = regCopyCls.Instance();
        sqliteManage sqlman = sqliteManage.Instance();



        /// <summary>
        /// Short label for the selected step, such as "FAX" in case 36. Only regFuncScore resets it
        /// to an empty string. A direct call to regFunc for a case that sets no label leaves the
        /// previous label in place.
        /// </summary>
        public string desc1;



        /// <summary>
        /// Puts the object in scoring mode and clears the score, label and optional flag. It then
        /// runs regFunc, so the chosen case fills them in. For example, regFuncScore(4) returns 90,
        /// and any value from 67 to 100 returns 0 because those cases never set itemScore.
        /// ItemScoreMode stays true afterwards, so a later regFunc call makes changes only if the
        /// caller sets it back to false first.
        /// </summary>
        public int regFuncScore(int nSelect) {
            ItemScoreMode = true;
            itemScore = 0;
            desc1 = "";
            optionalYn = false;
            regFunc(nSelect);
            return itemScore;
        }

        /// <summary>
        /// Runs the one step chosen by nSelect. Changes are made only when the inherited
        /// ItemScoreMode is false. A value outside 0 to 100 matches no case and does nothing beyond
        /// the preparation below.
        /// </summary>
        public void regFunc(int nSelect) {
            // Temporary keys are closed and cleared before the switch and closed after it. If a case
            // throws, the keys it left open are closed here on the next call.
            closeTempRegkeys();
            cleanRegkeys();
            // regKeyLarge names this group of steps. It goes to the SQLite setup on the next line,
            // and case 13 passes it again to the backup helper, so both calls are tied to the same
            // group and step number. This setup also runs in scoring mode.
            regKeyLarge = "hklmSystemControl";
            sqlman.setInitSqlite(regKeyLarge, nSelect.ToString(),"");

            // Every case sets itemScore before its ItemScoreMode check. That way the scoring pass
            // and a real run report the same score for a step.
            switch (nSelect) {
                case 0:
                    itemScore = 40;
                    if (!ItemScoreMode) {
                        
                        // The parent key is opened read-only. Each child is opened writable on its
                        // own, which is enough for setting values on the child.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\MediaCategories");
                        // First pass: a Name value that is missing or empty is written as the
                        // literal "none". The second pass then sees a non-empty string for every
                        // subkey. A subkey whose Name really is "none" is treated the same way as
                        // one with no Name.
                        foreach (String strname1 in regkey.GetSubKeyNames()) {

                            regkey2 = regkey.OpenSubKey(strname1, true);
                            objstr = regkey2.GetValue("Name","none").ToString();
                            if (objstr.Equals("none") || objstr.Equals("")) {
                                regkey2.SetValue("Name","none");
                            }
                            regkey2.Close();
                        }

                        // Second pass: strUtil.getStringarr is checked against a1 for the current
                        // name. On a hit, suffixes 2 to 9 are tried in turn until one gets a miss.
                        // If all eight hit, the loop ends with the name plus "9", and that is
                        // written anyway.
                        ArrayList a1 = new ArrayList();
                        string newStr = "";
                        foreach (String strname1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(strname1, true);
                            objstr = regkey2.GetValue("Name","none").ToString();
                            if (strUtil.getStringarr(objstr, a1)) {
                                for (int i = 2; i < 10; i++) {
                                    newStr = objstr + i;
                                    if (!strUtil.getStringarr(newStr, a1)) {
                                        break;
                                    }
                                }
                                regkey2.SetValue("Name", newStr);
                            }
                            regkey2.Close();
                        }
                    }
                    break;

                case 1:
                    itemScore = 10;
                    if (!ItemScoreMode) {


                        // String.Replace is case-sensitive, so only the exact lowercase
                        // "webclient" is changed. For example, "RDPNP,LanmanWorkstation,webclient"
                        // becomes "RDPNP,LanmanWorkstation,WebClient". The value is written back
                        // as a plain string. Both the HwOrder and the Order copies get the same
                        // edit.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\NetworkProvider\\HwOrder", true);
                        objstr = regkey.GetValue("ProviderOrder").ToString();
                        objstr = objstr.Replace("webclient", "WebClient");
                        regkey.SetValue("ProviderOrder", objstr);

                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\NetworkProvider\\Order", true);
                        objstr = regkey.GetValue("ProviderOrder").ToString();
                        objstr = objstr.Replace("webclient", "WebClient");
                        regkey.SetValue("ProviderOrder", objstr);
                    }
                    break;

                case 2:
                    itemScore = 10;
                    if (!ItemScoreMode) {

                        // Each class subkey is read through a read-only handle. A second, writable
                        // handle is opened only when Default Service must be removed.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class", true);
                        foreach (String strname1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(strname1);
                            objstr = regkey2.GetValue("Default Service","none").ToString();
                            // The default "none" marks an absent value, which is left alone. A
                            // present value that is empty or only whitespace after Trim is
                            // deleted. Passing false to DeleteValue means no exception is thrown
                            // if the value has already gone.
                            if (!objstr.Equals("none")) {
                                if (objstr.Trim().Equals("")) {
                                   regkey3 = regkey.OpenSubKey(strname1, true);
                                    regkey3.DeleteValue("Default Service", false);
                                    regkey3.Close();
                                }
                            }
                            regkey2.Close();
                        }
                    }
                    break;

                case 3:
                    itemScore = 60;
                    if (!ItemScoreMode) {
                        
                        string srgbProfile = "sRGB Color Space Profile.icm";
                        // The monitor's key comes from devicecls.getMonitorDevice(). There are
                        // three outcomes. If ICMProfile is absent, it is created as a multi-string
                        // holding only the sRGB profile. If it is a single string, it is rewritten
                        // as a multi-string with sRGB first and the old profile second, for
                        // example {"sRGB Color Space Profile.icm", "vendor.icm"}. If it is already
                        // a string array, it is left unchanged.
                        regkey = devicecls.getMonitorDevice();
                        if (regkey.GetValue("ICMProfile") == null) {
                            regkey.SetValue("ICMProfile", new string[] { srgbProfile }, RegistryValueKind.MultiString);
                        } else {
                            obj = regkey.GetValue("ICMProfile");
                            if (obj.GetType().Equals(typeof(string))) {
                                regkey.SetValue("ICMProfile", new string[] { srgbProfile, obj.ToString() }, RegistryValueKind.MultiString);
                            }
                        }
                    }
                    break;

                case 4:
                    itemScore = 90;
                    if (!ItemScoreMode) {
                        // Reads the machine-level PATHEXT, so the step assumes that variable
                        // exists. A null would fail at Split. The duplicate test uses
                        // ArrayList.Contains, which is case-sensitive, so ".exe" and ".EXE" are
                        // both kept.
                        string[] strarr1 = Environment.GetEnvironmentVariable("PATHEXT", EnvironmentVariableTarget.Machine).Split(new char[] { ';' });
                        ArrayList a1 = new ArrayList();
                        foreach (var name1 in strarr1) {
                            if  (!name1.Equals("") && !a1.Contains(name1)) {
                                a1.Add(name1);
                            }
                        }
                        // The first occurrence keeps its place, so the lookup order stays. For
                        // example, ".EXE;.BAT;.EXE;" is written back as ".EXE;.BAT".
                        {
                        
                            string newStr = "";
                            for (int i = 0; i < a1.Count; i++) {
                                if (i == 0) {
                                    newStr = a1[i].ToString();
                                } else {
                                    newStr = newStr + ";" + a1[i];
                                }
                            }
                            // The joined list is written back at machine level. An input made only
                            // of empty entries produces an empty string.
                            Environment.SetEnvironmentVariable("PATHEXT",newStr , EnvironmentVariableTarget.Machine);
                        }

                    }
                    break;

                case 5:
                    itemScore = 70;
                    if (!ItemScoreMode) {

                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\FileSystem", true);
                        // Sets NtfsQuotaNotifyRate to 4000 as a DWORD. The plain int 0 on the next
                        // line is also stored as a DWORD, because SetValue infers that kind from
                        // an Int32.
                        regkey.SetValue("NtfsQuotaNotifyRate",4000, RegistryValueKind.DWord);
                        regkey.SetValue("Win95TruncatedExtensions", 0);
                    }
                    break;

                case 6:
                    itemScore = 10;
                    if (!ItemScoreMode) {



                        // Works like the second pass of case 0, but on each subkey's default value
                        // (the empty name). A missing default reads as "none" and goes through the
                        // same duplicate check.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\MediaInterfaces", true);

                        ArrayList a1 = new ArrayList();
                        string newStr = "";
                        foreach (String strname1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(strname1, true);
                            objstr = regkey2.GetValue("", "none").ToString();
                            if (strUtil.getStringarr(objstr, a1)) {
                                for (int i = 2; i < 10; i++) {
                                    newStr = objstr + i;
                                    if (!strUtil.getStringarr(newStr, a1)) {
                                        break;
                                    }
                                }
                                regkey2.SetValue("", newStr);
                            }
                            regkey2.Close();
                        }
                    }
                    break;

                case 7:
                    itemScore = 90;
                    if (!ItemScoreMode) {
                        

                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Session Manager\\SubSystems", true);
                        // Both Debug and Required must be present. GetValue returns null when a
                        // value is missing, so ToString or Contains would then throw. The edit
                        // happens only when Debug is an empty string and Required lists "Debug".
                        string debugValue = regkey.GetValue("Debug").ToString();
                        objarr = (regkey.GetValue("Required")as string[]);
                        int cnt1 = 0;
                        if (debugValue.Equals("") && objarr.Contains("Debug")) {
                            // Builds the new Required list in its original order without the
                            // "Debug" entries. For example, {"Debug", "Windows"} becomes
                            // {"Windows"}. The list is then copied into a string array, because a
                            // multi-string value needs string[].
                            ArrayList a1 = new ArrayList();

                            foreach (var name1 in objarr) {
                                if (!name1.Equals("Debug")) {
                                    a1.Add(name1);
                                }
                            }

                            string[] strarr1 = new string[a1.Count];

                            foreach (string name1 in a1) {
                                strarr1[cnt1] = name1;
                                cnt1++;
                            }

                            regkey.SetValue("Required", strarr1, RegistryValueKind.MultiString);
                        }

                    }
                    break;

                case 8:
                    itemScore = 10;
                    if (!ItemScoreMode) {
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Network\\NetworkLocationWizard", true);
                        // Creates ShowCount as DWORD 0 only when it is absent. An existing count
                        // of any value is kept.
                        objstr = regkey.GetValue("ShowCount","none").ToString();
                        if (objstr.Equals("none")) {
                            regkey.SetValue("ShowCount", 0, RegistryValueKind.DWord);
                        }
                    }
                    break;

                case 9:
                    itemScore = 40;
                    if (!ItemScoreMode) {
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\DeviceOverrides", true);
                        // With false, DeleteSubKeyTree does not throw when the override key is
                        // already gone, so repeating the step is harmless.
                        regkey.DeleteSubKeyTree("CIRCLASS#IrDeviceV2",false);
                    }
                    break;

                case 10:
                    itemScore = 90;
                    if (!ItemScoreMode) {
                        // The permissions helper gets the Control key and the child name
                        // SQMServiceList. The child is opened writable only after that call. The
                        // two Replace calls are case-sensitive and change only the exact lowercase
                        // service names.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control");
                        
                        regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "SQMServiceList");
                        
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\SQMServiceList", true);
                        objstr = regkey.GetValue("SQMServiceList").ToString();
                        objstr = objstr.Replace("netman", "Netman");
                        objstr = objstr.Replace("dcomlaunch", "DcomLaunch");
                        regkey.SetValue("SQMServiceList", objstr);
                    }
                    break;

                case 11:
                    itemScore = 40;
                    if (!ItemScoreMode) {

                        // The same order as case 10: permissions on the "0000" child are changed
                        // first, and then the whole GUID tree is deleted from the writable Video
                        // key. A missing tree is ignored because of the false argument.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Video\\{DEB039CC-B704-4F53-B43E-9DD4432FA2E9}");
                        regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "0000");
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Video", true);
                        regkey.DeleteSubKeyTree("{DEB039CC-B704-4F53-B43E-9DD4432FA2E9}", false);

                    }
                    break;

                case 12:
                    itemScore = 10;
                    if (!ItemScoreMode) {
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Keyboard Layouts", true);
                        // CreateSubKey opens the target if it already exists, so a repeat run
                        // copies into the existing 00010c0c and 00010c1a keys. Each new layout is
                        // filled from its 0000-prefixed source by regCopyCls.CopyRegkey.
                        regkey2 = regkey.CreateSubKey("00010c0c");
                        regkey3 = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Keyboard Layouts\\00000c0c", true);
                        regCopyCls.CopyRegkey(regkey3, regkey2);

                        regkey2 = regkey.CreateSubKey("00010c1a");
                        regkey3 = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Keyboard Layouts\\00000c1a", true);
                        regCopyCls.CopyRegkey(regkey3, regkey2);
                    }
                    break;

                case 13:
                    itemScore = 50;
                    if (!ItemScoreMode) {

                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\MediaProperties\\PrivateProperties\\Joystick\\OEM", true);
                        // The OEM key is backed up under this group name and step number before
                        // its subkeys are removed. The removal loop can change the array because
                        // GetSubKeyNames returns a snapshot, which deleting does not disturb.
                        regUtilCls.backupRegistryKeyByMyBackup(regkey, regKeyLarge, nSelect, false);

                        foreach (string name1 in regkey.GetSubKeyNames()) {
                            regkey.DeleteSubKeyTree(name1, false);
                        }

                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\MediaProperties\\PrivateProperties", true);
                        // The DirectInput subkey is created only when opening it returns null, so
                        // an existing key and its contents stay.
                        if (regkey.OpenSubKey("DirectInput") == null) {
                            regkey.CreateSubKey("DirectInput");
                        }
                    }
                    break;

                case 14:
                    itemScore = 10;
                    if (!ItemScoreMode) {

                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class\\{4d36e96c-e325-11ce-bfc1-08002be10318}");
                        foreach (string name1 in regkey.GetSubKeyNames()) {
                            // Skips the Configuration and Properties subkeys and removes
                            // AssociatedFilters from every other one. The parent handle is
                            // read-only, but each child is opened writable on its own.
                            if (!(name1.Equals("Configuration") || name1.Equals("Properties"))) {
                                regkey2 = regkey.OpenSubKey(name1, true);
                                regkey2.DeleteValue("AssociatedFilters", false);
                                regkey2.Close();
                            }

                        }
                    }
                    break;
                case 15:
                    itemScore = 90;
                    if (!ItemScoreMode) {
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\WMI\\Security", true);
                        string newKey="";
                        // Value names containing a brace are renamed by stripping every brace, so
                        // "{abc}" becomes "abc". The data is copied first and the old name deleted
                        // second. If the stripped name already exists, its data is overwritten.
                        // GetValueNames returns a snapshot, so these edits do not disturb the
                        // loop.
                        foreach (string name1 in regkey.GetValueNames()) {
                            if (name1.Contains("{")|| name1.Contains("}")) {
                                newKey = name1.Replace("{", "").Replace("}","");
                                obj = regkey.GetValue(name1);
                                regkey.SetValue(newKey, obj);
                                regkey.DeleteValue(name1, false);
                            }
                            
                        }

                        // After the renaming, the shared table routine is run with the HKLM root
                        // and its "HKEY_LOCAL_MACHINE\" prefix. Cases 28, 43, 45, 46 and 47 make
                        // the same call.
                        sqlman.setCommonSetRegistryTableData(hklm, "HKEY_LOCAL_MACHINE\\",null);
                    }


                    break;

                case 16:
                    itemScore = 60;
                    if (!ItemScoreMode) {
                        // One PowerShell run per namespace in nsarr, six in all. The script path
                        // is relative, so it is resolved against the current working directory.
                        // For Root/Cli the argument string is:
                        // Resources\Set-WmiNamespaceSecurity.ps1 Root/Cli add "SYSTEM"
                        // Enable,MethodExecute,ProviderWrite.
                        string[] nsarr = new string[] { "Root", "Root/CIMV2", "Root/CIMV2/Security/MicrosoftVolumeEncryption", "Root/Cli", "Root/DEFAULT", "Root/WMI" };
                        string quote = "\"";
                        string arguments="";
                        string myPowerStr = "powershell.exe";
                        string ccmd="-ExecutionPolicy Unrestricted";

                        foreach (string wmiNamespace in nsarr) {
                            arguments = "Resources\\Set-WmiNamespaceSecurity.ps1 " + wmiNamespace + " add " + quote + "SYSTEM" + quote + " Enable,MethodExecute,ProviderWrite";

                            dllcls.ExecuteCommand(arguments, myPowerStr, ccmd);
                        }
                    }
                    break;

                case 17:
                    itemScore = 10;
                    if (!ItemScoreMode) {
                        // Removes the Software tree under the current hardware profile root,
                        // HKEY_CURRENT_CONFIG. Cases 19 and 25 remove Software trees under SYSTEM
                        // and under CurrentControlSet. All three ignore a missing tree.
                        Registry.CurrentConfig.DeleteSubKeyTree("Software", false);
                    }
                    break;

                case 18:
                    // Cases with score 0 and an empty body, such as this one, make no change in
                    // either mode. They only report a score of 0.
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 19:
                    itemScore = 10;
                    if (!ItemScoreMode) {
                        
                        regkey = hklm.OpenSubKey("SYSTEM", true);
                        regkey.DeleteSubKeyTree("Software",false);
                    }
                    break;

                case 20:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 21:
                    itemScore = 10;
                    if (!ItemScoreMode) {

                        // Sets the machine-level resourcedir variable to the inherited win_dir
                        // plus "\resources".
                        Environment.SetEnvironmentVariable("resourcedir", win_dir + "\\resources", EnvironmentVariableTarget.Machine);
                    }
                    break;

                case 22:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 23:
                    itemScore = 10;
                    if (!ItemScoreMode) {
                        // Deletes every value in BusInformation and then in Pci\CardList. Subkeys
                        // are not touched, and DeleteValue with false ignores a name that has
                        // vanished.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\PnP\\BusInformation", true);
                        foreach (string name1 in regkey.GetValueNames()) {
                            regkey.DeleteValue(name1, false);
                        }

                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\PnP\\Pci\\CardList", true);
                        foreach (string name1 in regkey.GetValueNames()) {
                            regkey.DeleteValue(name1, false);
                        }

                    }
                    break;

                case 24:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 25:
                    itemScore = 10;
                    if (!ItemScoreMode) {
                        
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet", true);
                        regkey.DeleteSubKeyTree("Software", false);
                    }
                    break;

                case 26:
                    itemScore = 90;
                    if (!ItemScoreMode) {
                        string appKey;
                        int authentication = 0;
                        string roleKey, userKey;
                        var systemIsAdministrator = false;
                        string systemAccount = "NT AUTHORITY\\SYSTEM";


                        // Opens the COM+ catalog through its ProgID and walks every application.
                        // For the application with key {01885945-...}, an Authentication of 1 is
                        // lowered to 0. The change takes effect only when apps1.SaveChanges runs
                        // after the loop.
                        var cat1 = (COMAdmin.ICOMAdminCatalog2)Activator.CreateInstance(
                    Type.GetTypeFromProgID("ComAdmin.COMAdminCatalog"));
                        COMAdmin.ICatalogCollection apps1 = cat1.GetCollection("Applications");
                        apps1.Populate();
                        foreach (COMAdmin.ICatalogObject app in apps1) {

                            app.Name.ToString();
                            appKey = app.Key;
                            
                            
                            authentication = app["Authentication"];

                            if (appKey.Equals("{01885945-612C-4A53-A479-E97507453926}") && authentication==1) {
                                app["Authentication"] = 0;
                            }




                            // The component collection is read and each name and key is touched,
                            // but nothing is changed.
                            COMAdmin.ICatalogCollection comps = apps1.GetCollection("Components", app.Key);
                            comps.Populate();
                            foreach (COMAdmin.ICatalogObject comp in comps) {
                                comp.Name.ToString();
                                comp.Key.ToString();
                            }

                            // For the application {02D4B3F1-...}, the members of its Administrator
                            // role are scanned for NT AUTHORITY\SYSTEM. If that account is not
                            // found, a new UsersInRole entry is added with User set to it.
                            // SaveChanges is called on that role's user collection straight away.
                            COMAdmin.ICatalogCollection roles = apps1.GetCollection("Roles", app.Key);
                            roles.Populate();
                            foreach (COMAdmin.ICatalogObject role in roles) {
                                role.Name.ToString();
                                roleKey = role.Key;
                                COMAdmin.ICatalogCollection users = roles.GetCollection("UsersInRole", role.Key);
                                users.Populate();
                                foreach (COMAdmin.ICatalogObject user in users) {
                                    userKey = user.Key;
                                    user.Name.ToString();
                                    // systemIsAdministrator records whether NT AUTHORITY\SYSTEM is
                                    // already a member of the Administrator role of that
                                    // application, so it is not added twice.
                                    if (appKey.Equals("{02D4B3F1-FD88-11D1-960D-00805FC79235}") && roleKey.Equals("Administrator") && userKey.Equals(systemAccount)) {
                                        systemIsAdministrator = true;
                                    }

                                }

                                if ((appKey.Equals("{02D4B3F1-FD88-11D1-960D-00805FC79235}") && roleKey.Equals("Administrator") && systemIsAdministrator==false)) {
                                    ((COMAdmin.ICatalogObject)users.Add())["User"] = systemAccount;
                                    users.SaveChanges();
                                }

                            }



                        }


                        
                        apps1.SaveChanges();

                    

            
                    }    
                    break;

                case 27:
                    itemScore = 50;
                    if (!ItemScoreMode) {
                        
                        // For each VAN subkey, each of Active, NotInOOBE and PreLogon that is
                        // missing leads to three steps. The permissions helper runs on that
                        // subkey, the subkey is reopened writable, and the value is set to DWORD
                        // 0. Values that already exist keep their data.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\VAN");
                        objarr = new string[] { "Active", "NotInOOBE", "PreLogon" };

                        foreach (var name1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(name1);
                            foreach (var name2 in objarr) {
                                objstr = regkey2.GetValue(name2,"none").ToString();
                                if (objstr.Equals("none")) {
                                    regUtilCls.setAdministratorsOwnerAndFullControl(regkey, name1);
                                    regkey2.Close();
                                    regkey2 = regkey.OpenSubKey(name1,true);
                                    regkey2.SetValue(name2, 0, RegistryValueKind.DWord);
                                }
                            }
                            regkey2.Close();
                        }
                    }
                    break;

                case 28:
                    itemScore = 90;
                    // This step is flagged optional, and its label is set in both modes, so the
                    // scoring pass reports it too.
                    optionalYn = true;
                    desc1 = "DiagTrack:telemetry" + Environment.NewLine;
                    if (!ItemScoreMode) {
                        
                        sqlman.setCommonSetRegistryTableData(hklm, "HKEY_LOCAL_MACHINE\\",null);

                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\WMI\\Autologger");
                        // Each Autologger session gets Start and Status as DWORD 0 only where the
                        // value is missing. Existing settings are left as they are.
                        foreach (var name1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(name1, true);
                            objstr = regkey2.GetValue("Start","none").ToString();
                            if (objstr.Equals("none")) {
                                regkey2.SetValue("Start",0, RegistryValueKind.DWord);
                            }
                            objstr = regkey2.GetValue("Status", "none").ToString();
                            if (objstr.Equals("none")) {
                                regkey2.SetValue("Status", 0, RegistryValueKind.DWord);
                            }
                            regkey2.Close();
                        }
                        
                    }
                    break;

                case 29:
                    itemScore = 50;
                    optionalYn = true;
                    if (!ItemScoreMode) {
                        // The whole change is delegated to devicecls.setHardDiskZero. This step is
                        // also flagged optional.
                        devicecls.setHardDiskZero();
                    }
                    break;

                case 30:
                    itemScore = 90;
                    if (!ItemScoreMode) {
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class\\{4d36e972-e325-11ce-bfc1-08002be10318}");
                        // Removes NoDisplayClass from each subkey of this class that has it. The
                        // read-only handle is closed and replaced by a writable one only when a
                        // deletion is needed.
                        foreach (var name1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(name1);
                            objstr = regkey2.GetValue("NoDisplayClass","none").ToString();
                            if (!objstr.Equals("none")) {
                                regkey2.Close();
                                regkey2 = regkey.OpenSubKey(name1,true);
                                regkey2.DeleteValue("NoDisplayClass",false);
                            }
                            regkey2.Close();
                        }
                    }
                    break;

                case 31:
                    itemScore = 90;
                    if (!ItemScoreMode) {
                        RegistrySecurity regsec1 = null;
                        RegistryAccessRule accrule1 = null;
                        // For each row of the SQLite registry table, the "HKEY_LOCAL_MACHINE\"
                        // prefix is stripped in place, so "HKEY_LOCAL_MACHINE\SOFTWARE\X" becomes
                        // "SOFTWARE\X". A read-only open is used as an existence probe, and rows
                        // whose key is missing are skipped.
                        foreach (var row1 in sqlman.getRegistryTableData()) {
                            row1.RegKey = row1.RegKey.Replace("HKEY_LOCAL_MACHINE\\", "");
                            regkey = hklm.OpenSubKey(row1.RegKey);
                            if (regkey != null) {
                                regkey.Close();
                                regkey = hklm.OpenSubKey(row1.RegKey,true);
                                regsec1 = regkey.GetAccessControl();
                                // Grants FullControl to the identity in Memo1, with
                                // ContainerInherit so subkeys inherit the rule. SetAccessRule
                                // replaces any existing Allow rules for that identity instead of
                                // adding a second one.
                                accrule1 = new RegistryAccessRule(row1.Memo1, RegistryRights.FullControl, InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow);
                                regsec1.SetAccessRule(accrule1);
                                regkey.SetAccessControl(regsec1);
                                regkey.Close();
                            }

                        }
                        
                    }
                    break;

                case 32:
                    itemScore = 50;
                    if (!ItemScoreMode) {
                        
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\usbflags");
                        // Each usbflags subkey that lacks them gets NewInterfaceUsage as DWORD 0
                        // and osvc as two zero bytes of binary data. Values already present are
                        // kept.
                        foreach (var name1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(name1, true);
                            objstr = regkey2.GetValue("NewInterfaceUsage", "none").ToString();
                            if (objstr.Equals("none")) {
                                regkey2.SetValue("NewInterfaceUsage", 0, RegistryValueKind.DWord);
                            }
                            objstr = regkey2.GetValue("osvc", "none").ToString();
                            if (objstr.Equals("none")) {
                                regkey2.SetValue("osvc", new byte[2], RegistryValueKind.Binary);
                            }
                            regkey2.Close();
                        }
                    }
                    break;

                case 33:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 34:
                    itemScore = 10;
                    if (!ItemScoreMode) {
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\ScsiPort\\SpecialTargetList", true);
                        // Deletes every subkey under SpecialTargetList and keeps the values of the
                        // key itself.
                        foreach (var name1 in regkey.GetSubKeyNames()) {
                            regkey.DeleteSubKeyTree(name1, false);
                        }
                    }
                    break;

                case 35:
                    itemScore = 50;
                    if (!ItemScoreMode) {

                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class");
                        ArrayList a1 = new ArrayList();
                        string newStr = "";
                        foreach (String strname1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(strname1, true);
                            objstr = regkey2.GetValue("Class", "none").ToString();
                            // As in cases 0 and 6, every name is recorded in a1, including the
                            // renamed ones, so later duplicates skip suffixes already used. For
                            // example, three "Ports" entries become Ports, Ports2 and Ports3.
                            if (strUtil.getStringarr(objstr, a1)) {
                                // Unlike cases 0 and 6, SetValue here sits inside the suffix loop.
                                // So if suffixes 2 to 9 are all taken, the Class value is left
                                // unchanged instead of getting suffix 9.
                                for (int i = 2; i < 10; i++) {
                                    newStr = objstr + i;
                                    if (!strUtil.getStringarr(newStr, a1)) {
                                        a1.Add(newStr);
                                        regkey2.SetValue("Class", newStr);
                                        break;
                                    }
                                }
                            } else {
                                a1.Add(objstr);
                            }
                            regkey2.Close();
                        }
                    }
                    break;

                case 36:
                    itemScore = 90;
                    desc1 = "FAX" + Environment.NewLine;
                    if (!ItemScoreMode) {
                        
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Print\\Printers\\Fax");
                        // The read-only open checks that the Fax printer exists. Only then is it
                        // reopened writable. Port is set to "PORTPROMPT:", and the DsSpooler
                        // subkey's portName is set to a one-element multi-string with the same
                        // text.
                        if (regkey != null) {
                            objstr = "PORTPROMPT:";
                            regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Print\\Printers\\Fax", true);
                            regkey.SetValue("Port", objstr);

                            regkey2 = regkey.OpenSubKey("DsSpooler", true);
                            regkey2.SetValue("portName", new string[] { objstr }, RegistryValueKind.MultiString);
                        }
                    }
                    break;

                case 37:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 38:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 39:
                    itemScore = 90;
                    desc1 = "SmartScreen" + Environment.NewLine;
                    if (!ItemScoreMode) {
                        
                        objstr = "SYSTEM\\CurrentControlSet\\Control\\NetTrace";
                        // If the writable open throws, the permissions on the NetTrace path are
                        // changed and the open is tried once more. An exception from that second
                        // attempt is not caught. A Session subkey is created if missing, and then
                        // the same path is removed from HKCU.
                        try {
                            regkey = hklm.OpenSubKey(objstr, true);
                        } catch (Exception) {
                            regUtilCls.setAdministratorsOwnerAndFullControl(hklm, objstr);
                            regkey = hklm.OpenSubKey(objstr, true);
                        }

                        if (regkey.OpenSubKey("Session") == null) {
                            regkey.CreateSubKey("Session");
                        }

                        hkcu.DeleteSubKeyTree("System\\CurrentControlSet\\Control\\NetTrace", false);
                    }
                    break;

                case 40:
                    itemScore = 70;
                    if (!ItemScoreMode) {
                        objstr = "System\\CurrentControlSet\\Control\\NotifyDeviceReboot";
                        // Creates the NotifyDeviceReboot key only when a read-only open returns
                        // null. An existing key is left as it is.
                        regkey = hklm.OpenSubKey(objstr);
                        if (regkey == null) {
                            hklm.CreateSubKey(objstr);
                        }

                    }
                    break;

                case 41:
                    itemScore = 40;
                    if (!ItemScoreMode) {
                        
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Keyboard Layouts");
                        ArrayList a1 = new ArrayList();
                        string newStr = "";
                        foreach (var name1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(name1);
                            // Every layout is expected to have a Layout Text value, because
                            // ToString on a missing value throws. For example, the texts "US",
                            // "us" and "US" become "US", "us_2" and "US_3": a1 holds "us" and then
                            // "us_2", so the third entry skips to n1 = 3.
                            objstr = regkey2.GetValue("Layout Text").ToString();
                            
                            // Duplicates are found case-insensitively through the lowercased copy.
                            // Each later duplicate gets the first free suffix from "_2" on.
                            newStr = objstr.ToLower();
                            if (a1.Contains(newStr)) {
                                int n1 = 2;
                                while (a1.Contains(newStr + "_" + n1)) {
                                    n1++;
                                }
                                regkey2.Close();
                                regkey2 = regkey.OpenSubKey(name1, true);
                                regkey2.SetValue("Layout Text", objstr + "_" + n1);
                                a1.Add(newStr + "_" + n1);
                            } else {
                                a1.Add(newStr);
                            }
                            regkey2.Close();
                        }
                    }
                    break;

                case 42:
                    itemScore = 90;
                    if (!ItemScoreMode) {
                        //HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Session Manager-BootExecute
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Session Manager",true);
                        // Removes every entry that exactly equals "autocheck autochk *" and keeps
                        // the others in their order. For example, {"autocheck autochk *", "other"}
                        // becomes {"other"}. The value must exist as a multi-string for the loop
                        // to run.
                        objarr = (regkey.GetValue("BootExecute")as string[]);
                        ArrayList a1 = new ArrayList();
                        foreach (var name1 in objarr) {
                            if (!name1.Equals("autocheck autochk *")) {
                                a1.Add(name1);
                            }
                        }

                        string[] arr1 = new string[a1.Count];
                        for (int i = 0; i < a1.Count; i++) {
                            arr1[i] = a1[i] as string;
                        }

                        regkey.SetValue("BootExecute", arr1, RegistryValueKind.MultiString);
                    }
                    break;

                case 43:
                    itemScore = 90;
                    desc1 = "PopCleaner" + Environment.NewLine;
                    if (!ItemScoreMode) {
                        
                        sqlman.setCommonSetRegistryTableData(hklm,"HKEY_LOCAL_MACHINE\\", null);
                    }
                    break;

                case 44:
                    itemScore = 90;
                    desc1 = "SPECIAL-Country";
                    if (!ItemScoreMode) {
                        
                        ArrayList exStrarr = new ArrayList();
                        ArrayList beforeStrarr = new ArrayList();
                        ArrayList afterStrarr = new ArrayList();
                        ArrayList tmpStrarr = new ArrayList();
                        // Records the layout subkey names and the current DosKeybCodes value
                        // names, then deletes all of those values. The code table is rebuilt
                        // below.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Keyboard Layouts");
                        foreach (var name1 in regkey.GetSubKeyNames()) {
                            exStrarr.Add(name1);
                        }

                        regkey2 = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Keyboard Layout\\DosKeybCodes", true);
                        foreach (var name1 in regkey2.GetValueNames()) {
                            beforeStrarr.Add(name1);
                        }

                        // All DosKeybCodes values are cleared before the code table is rebuilt.
                        // DosKeybIDs is not rebuilt, so it is kept.
                        foreach (var name1 in regkey2.GetValueNames()) {
                            regkey2.DeleteValue(name1,false);
                        }

                        {
                            // Maps each LCID to a two-letter ISO language name, falling back to
                            // "en" when it is null. The first culture seen for an LCID wins, and
                            // later cultures with the same LCID are skipped.
                            var idtable = new Hashtable();
                            string code=null;
                            foreach (var ci in System.Globalization.CultureInfo.GetCultures(
                                                        System.Globalization.CultureTypes.AllCultures)) {
                                if (idtable[ci.LCID] == null) {
                                    code = ci.TwoLetterISOLanguageName;
                                    if (code == null) code = "en";
                                    idtable.Add(ci.LCID, code);
                                }
                            }

                            tmpStrarr = exStrarr.Clone() as ArrayList;
                            afterStrarr = beforeStrarr.Clone() as ArrayList;
                            foreach (var str1 in afterStrarr) {
                                tmpStrarr.Remove(str1);
                            }

                            foreach (DictionaryEntry idrow in idtable) {
                                // Each value name is strUtil.transfer10to16 of the LCID,
                                // left-padded with zeros to eight characters. For example, a
                                // result of "409" becomes "00000409". The value data is the
                                // language code from idtable.
                                objstr = strUtil.transfer10to16((int)idrow.Key);
                                objstr = objstr.PadLeft(8, '0');
                                regkey2.SetValue(objstr, idrow.Value);
                            }
                            tmpStrarr = exStrarr.Clone() as ArrayList;
                            afterStrarr = beforeStrarr.Clone() as ArrayList;
                            foreach (var str1 in tmpStrarr) {
                                afterStrarr.Remove(str1);
                            }
                        }
                    }
                    break;

                case 45:
                    itemScore = 50;
                    desc1 = Environment.NewLine;
                    if (!ItemScoreMode) {

                        sqlman.setCommonSetRegistryTableData(hklm, "HKEY_LOCAL_MACHINE\\", null);
                    }
                    break;

                case 46:
                    itemScore = 50;
                    desc1 = Environment.NewLine;
                    if (!ItemScoreMode) {
                        sqlman.setCommonSetRegistryTableData(hklm, "HKEY_LOCAL_MACHINE\\", null);

                        ArrayList exStrarr = new ArrayList();
                        int n1 = 0;
                        // Collects the subkey names of HKCR MIME\Database\Codepage that parse as a
                        // non-zero integer. Names that are not numbers, and "0", are dropped
                        // because n1 stays 0.
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Nls\\CodePage", true);
                        regkey3 = hkcr.OpenSubKey("MIME\\Database\\Codepage", true);
                        foreach (var name1 in regkey3.GetSubKeyNames()) {
                            n1 = 0;
                            Int32.TryParse(name1, out n1);
                            if (n1 != 0) {
                                exStrarr.Add(name1);
                            }
                        }

                        // Removes the code pages already present as values under Nls\CodePage.
                        // Each remaining page is then added with "c_437.nls" as its data. For
                        // example, subkeys 1252, 20127 and 65001 against existing values 1252 and
                        // 65001 add only 20127.
                        foreach (var name1 in regkey.GetValueNames()) {
                            exStrarr.Remove(name1);
                        }

                        foreach (string name1 in exStrarr) {
                            regkey.SetValue(name1, "c_437.nls");
                        }
                    }
                    break;

                case 47:
                    itemScore =80;
                    desc1 = "ProxyDNS" + Environment.NewLine;
                    if (!ItemScoreMode) {

                        sqlman.setCommonSetRegistryTableData(hklm, "HKEY_LOCAL_MACHINE\\", null);
                    }
                    break;

                case 48:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 49:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 50:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 51:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 52:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 53:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 54:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 55:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 56:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 57:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 58:
                    itemScore = 10;
                    if (!ItemScoreMode) {
                        regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\ContentIndex\\Language", true);
                        foreach (var name1 in regkey.GetSubKeyNames()) {
                            regkey2 = regkey.OpenSubKey(name1,true);
                            // NoiseFile is taken as a path relative to the inherited system_dir.
                            // If that file does not exist, the value is reset to "noise.dat". For
                            // example, "noise.deu" with no file system_dir\noise.deu is replaced.
                            // An absent NoiseFile is left absent.
                            obj = regkey2.GetValue("NoiseFile", "none");
                            objstr = obj.ToString();

                            if (!objstr.Equals("none")) {
                                if (!(new FileInfo(system_dir + "\\" + objstr).Exists)) {
                                    regkey2.SetValue("NoiseFile", "noise.dat");
                                }
                            }
                            regkey2.Close();
                        }
                    }
                    break;

                case 59:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 60:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 61:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 62:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 63:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 64:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 65:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                case 66:
                    itemScore = 0;
                    if (ItemScoreMode) {
                        break;
                    }
                    break;

                
                // Cases 67 to 100 do nothing and leave itemScore untouched. They score 0 through
                // regFuncScore's reset, but keep the previous score when regFunc is called on its
                // own.
                case 67:
                    break;
                case 68:
                    break;
                case 69:
                    break;
                case 70:
                    break;
                case 71:
                    break;
                case 72:
                    break;
                case 73:
                    break;
                case 74:
                    break;
                case 75:
                    break;
                case 76:
                    break;
                case 77:
                    break;
                case 78:
                    break;
                case 79:
                    break;
                case 80:
                    break;
                case 81:
                    break;
                case 82:
                    break;
                case 83:
                    break;
                case 84:
                    break;
                case 85:
                    break;
                case 86:
                    break;
                case 87:
                    break;
                case 88:
                    break;
                case 89:
                    break;
                case 90:
                    break;
                case 91:
                    break;
                case 92:
                    break;
                case 93:
                    break;
                case 94:
                    break;
                case 95:
                    break;
                case 96:
                    break;
                case 97:
                    break;
                case 98:
                    break;
                case 99:
                    break;
                case 100:
                    break;

            }
            closeTempRegkeys();
        }


        
    }
}
