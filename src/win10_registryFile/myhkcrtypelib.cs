/*
 * Repairs the TypeLib area of HKEY_CLASSES_ROOT by numbered item, once for each registry view.
 * regFunc1 chooses the views and calls regFunc10, which runs each item number in NSelectArr
 * through regTypeLibFunc and collects one report line for each failing item. regFuncScore runs the
 * same switch in score mode, where each case only sets itemScore. Most items fix named keys or
 * rows loaded from sqlman, while item 12 only queues itself in Loop3Arr, and loop3Step1 then walks
 * every TypeLib subkey through the valiHkcrTypelib validator objects. The hkcr handle, the regkey
 * fields and loop3Arr are shared by these methods, so each step reopens hkcr for the current view
 * through initHKCRkey.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.IO;
using antidll.valiHKCR;

namespace antidll.win10_registryFile
{
    public class myhkcrtypelib : regParent
    {
        private dllClass dllcls = dllClass.Instance();
        private deviceManage1 devicecls = deviceManage1.Instance();
        private Util_Class.RegUtilClass regUtilCls = Util_Class.RegUtilClass.Instance();
        private Util_Class.StringUtil strUtil = Util_Class.StringUtil.Instance();
        private Util_Class.regCopyCls regCopyCls = Util_Class.regCopyCls.Instance();
        private dcomClass dcomClass = antidll.dcomClass.Instance();
        private Util_Class.sqliteManage sqlman = antidll.Util_Class.sqliteManage.Instance();
        /// <summary>
        /// Text for the item last run; only item 12 sets it, and regFuncScore clears it first.
        /// </summary>
        public string desc1 = "";

        private ArrayList nSelectArr = new ArrayList();
        FileInfo fi;

        /// <summary>
        /// Item numbers that regFunc10 runs in list order. foreach casts each element to int
        /// outside the per-item try, so an element that is not an int throws out of regFunc10
        /// instead of adding a report line.
        /// </summary>
        public ArrayList NSelectArr
        {
            get
            {
                return nSelectArr;
            }

            set
            {
                nSelectArr = value;
            }
        }

        public string regFunc10()
        {
            // Score mode is switched off so every selected item edits the registry.
            ItemScoreMode = false;

            initHKCRkey();
            string result = "";

            // Each item runs in its own try. A failure adds a line naming the item number, plus
            // the exception message when it has one, and the next item still runs.
            foreach (int i in nSelectArr)
            {
                try
                {
                    regTypeLibFunc(i);
                }
                catch (Exception e)
                {
                    result += "hkcr typelib " + i + "행에서 건너뛰었습니다";
                    if (!e.Message.Equals(""))
                    {
                        result += "(" + e.Message + ")";
                    }
                    result += System.Environment.NewLine;
                }
            }

            // After all items, the queued TypeLib walk runs on the current view; loop3Step1
            // returns an empty string when nothing was queued. The read-only typelib handle is
            // only enumerated there and is closed here afterwards.
            RegistryKey typelibKey = hkcr.OpenSubKey("typelib");
            result += loop3Step1(hkcr, typelibKey);
            if (typelibKey != null) typelibKey.Close();

            return result;
        }

        /// <summary>
        /// A 32-bit process runs the 32-bit view only. A 64-bit process runs the 64-bit view and
        /// then the 32-bit view, because TypeLib entries are kept apart per view, and returns the
        /// reports of both.
        /// </summary>
        public string regFunc1()
        {
            string result = "";

            ItemScoreMode = false;
            cleanRegkeys();
            if (!System.Environment.Is64BitProcess)
            {
                is64operation = false;
                result = regFunc10();
            }
            else
            {
                is64operation = true;
                result = regFunc10();
                // The 32-bit pass queues item 12 again, so the queue of the 64-bit pass is emptied.
                Loop3Arr = new ArrayList();
                is64operation = false;
                result += regFunc10();
            }
            // Cleared after both passes so the next call starts with nothing queued.
            Loop3Arr = new ArrayList();

            return result;
        }

        /// <summary>
        /// Runs one item in score mode: each case sets itemScore and breaks before any registry
        /// change, so the return value is that item's weight. Example: item 1 returns 90 and item 5
        /// returns 0, while items 13 to 23 and unknown numbers leave the 0 set below.
        /// regTypeLibFunc still reopens hkcr, clsid and appid through initHKCRkey first.
        /// </summary>
        public int regFuncScore(int nSelect, int mode1)
        {
            ItemScoreMode = true;
            itemScore = 0;
            desc1 = "";
            optionalYn = false;

            regTypeLibFunc(nSelect);

            return itemScore;
        }

        private void initHKCRkey()
        {
            //최초에 건들지 않지만 64비트에서
            //32비트와 64비트를 동시에 건들여야 하기때문에 init hkcru코드를 넣어준다
            // The keys of the previous call are no longer used.
            if (clsid != null) clsid.Close();
            if (appid != null) appid.Close();
            // is64operation picks the view, false for the 32-bit view and true for the 64-bit one,
            // so the two regFunc10 passes in a 64-bit process edit the two views separately.
            if (!is64operation)
            {
                hkcr = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32);
            }
            else
            {
                hkcr = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
            }
            // Both are opened writable; OpenSubKey returns null when a key is absent, which the
            // null checks above allow for on the next call.
            clsid = hkcr.OpenSubKey("clsid", true);
            appid = hkcr.OpenSubKey("appid", true);
        }
        /// <summary>
        /// Queue of item numbers whose work happens in the TypeLib walk after the item loop. Only
        /// item 12 adds to it, and every queued number runs once for each TypeLib subkey, so a
        /// duplicate number runs twice.
        /// </summary>
        ArrayList loop3Arr = new ArrayList();
        public ArrayList Loop3Arr
        {
            get
            {
                return loop3Arr;
            }

            set
            {
                loop3Arr = value;
            }
        }

        /// <summary>
        /// Runs one item against the current view. Every case assigns itemScore before the
        /// ItemScoreMode check, so score mode gets the weight without any edit. Where a case takes
        /// ownership through regUtilCls, it reopens the key writable afterwards, because the handle
        /// it opened before the change was read-only.
        /// </summary>
        private void regTypeLibFunc(int nSelect)

        {
            initHKCRkey();
            regKeyLarge = "hkcrTypelib";

            switch (nSelect)
            {
                case 0:
                    itemScore = 10;
                    if (ItemScoreMode) break;
                    // Loads the rows stored for category hkcrTypelib and this item number; each
                    // row gives a key path and a default value.
                    sqlman.setInitSqlite(regKeyLarge, nSelect + "", "");
                    foreach (Util_Class.sqliteRegData data in sqlman.getRegistryTableData())
                    {
                        // Rows hold the full hive name, and removing the exact HKEY_CLASSES_ROOT\
                        // prefix makes the path relative to hkcr. Example:
                        // HKEY_CLASSES_ROOT\TypeLib\{x}\1.0 becomes TypeLib\{x}\1.0.
                        data.RegKey = data.RegKey.Replace("HKEY_CLASSES_ROOT\\", "");

                        // The read-only open only tests existence, so a row whose key is absent in
                        // this view creates nothing; an existing key has its default value
                        // overwritten with a plain string.
                        regkey = hkcr.OpenSubKey(data.RegKey);
                        if (regkey != null)
                        {
                            regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, data.RegKey);
                            regkey = hkcr.OpenSubKey(data.RegKey, true);
                            regkey.SetValue("", data.RegValue);
                        }
                    }

                    break;
                case 1:
                    itemScore = 90;
                    if (ItemScoreMode) break;

                    // Acts only when FLAGS sits under key 0. Ownership is taken of FLAGS through
                    // its parent and of 1.0 through the library key. FLAGS is then removed from 0,
                    // and FLAGS set to 0 and HELPDIR are created directly under 1.0.
                    regkey = hkcr.OpenSubKey("TypeLib\\{675ba678-c0a4-4ff6-b432-553eb46cf217}\\1.0\\0\\FLAGS");
                    if (regkey == null) break;

                    regkey = hkcr.OpenSubKey("TypeLib\\{675ba678-c0a4-4ff6-b432-553eb46cf217}\\1.0\\0");
                    regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "FLAGS");
                    regkey = hkcr.OpenSubKey("TypeLib\\{675ba678-c0a4-4ff6-b432-553eb46cf217}");
                    regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "1.0");
                    hkcr.DeleteSubKeyTree("TypeLib\\{675ba678-c0a4-4ff6-b432-553eb46cf217}\\1.0\\0\\FLAGS", false);

                    regkey = hkcr.OpenSubKey("TypeLib\\{675ba678-c0a4-4ff6-b432-553eb46cf217}\\1.0", true);
                    regkey2 = regkey.CreateSubKey("FLAGS");
                    regkey2.SetValue("", "0");
                    regkey2 = regkey.CreateSubKey("HELPDIR");
                    // ExpandString keeps %SystemRoot% unexpanded in storage, so readers that
                    // expand it get the system directory.
                    regkey2.SetValue("", "%SystemRoot%\\system32", RegistryValueKind.ExpandString);
                    break;

                case 2:
                    itemScore = 80;
                    if (ItemScoreMode) break;
                    sqlman.setInitSqlite(regKeyLarge, nSelect + "", "");

                    foreach (Util_Class.sqliteRegData data in sqlman.getRegistryTableData())
                    {
                        data.RegKey = data.RegKey.Replace("HKEY_CLASSES_ROOT\\", "");

                        regkey = hkcr.OpenSubKey(data.RegKey);

                        if (regkey != null)
                        {
                            // Unlike item 0, only a missing or empty default value is filled;
                            // GetValue returns the fallback "" when the value is missing.
                            objstr = regkey.GetValue("", "").ToString();
                            if (objstr.Equals(""))
                            {
                                regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, data.RegKey);
                                regkey = hkcr.OpenSubKey(data.RegKey, true);
                                regkey.SetValue("", data.RegValue);
                            }
                        }
                    }
                    break;

                case 3:
                    itemScore = 10;
                    if (ItemScoreMode) break;
                    sqlman.setInitSqlite(regKeyLarge, nSelect + "", "");
                    foreach (Util_Class.sqliteRegData data in sqlman.getRegistryTableData())
                    {
                        data.RegKey = data.RegKey.Replace("HKEY_CLASSES_ROOT\\", "");

                        regkey = hkcr.OpenSubKey(data.RegKey);
                        if (regkey != null)
                        {
                            regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, data.RegKey);
                            regkey = hkcr.OpenSubKey(data.RegKey, true);
                            // Same as item 0, except that the value is written as ExpandString, so
                            // environment variables in it stay unexpanded in storage.
                            regkey.SetValue("", data.RegValue, RegistryValueKind.ExpandString);
                        }
                    }
                    break;

                case 4:
                    itemScore = 10;
                    if (ItemScoreMode) break;
                    // HELPDIR is set to the folder of the file named in 0\win32, or in 0\win64
                    // when win32 is absent. A missing default value uses the fallback path, which
                    // gives C:\Program Files (x86)\Common Files\Designer. When neither subkey
                    // exists, regkey2 is null and the call throws, so the item is reported as
                    // skipped.
                    regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, "TypeLib\\{AC0714F2-3D04-11D1-AE7D-00A0C90F26F4}\\1.0\\HELPDIR");
                    regkey = hkcr.OpenSubKey("TypeLib\\{AC0714F2-3D04-11D1-AE7D-00A0C90F26F4}\\1.0\\HELPDIR", true);
                    regkey2 = hkcr.OpenSubKey("TypeLib\\{AC0714F2-3D04-11D1-AE7D-00A0C90F26F4}\\1.0\\0\\win32");
                    if (regkey2 == null)
                    {
                        regkey2 = hkcr.OpenSubKey("TypeLib\\{AC0714F2-3D04-11D1-AE7D-00A0C90F26F4}\\1.0\\0\\win64");
                    }
                    objstr = regkey2.GetValue("", "C:\\Program Files (x86)\\Common Files\\Designer\\MSADDNDR.dll").ToString();

                    fi = new FileInfo(objstr);
                    regkey.SetValue("", fi.DirectoryName);

                    break;

                case 5:
                    itemScore = 0;
                    if (ItemScoreMode) break;


                    break;

                case 6:
                    itemScore = 80;
                    if (ItemScoreMode) break;
                    // Fills win32 only when its default value is missing and the SysWOW64 file
                    // exists, and writes the file's full path; an existing value of any text is
                    // left alone.
                    regkey = hkcr.OpenSubKey("TypeLib\\{833E4000-AFF7-4AC3-AAC2-9F24C1457BCE}\\1.0\\0");
                    regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "win32");
                    regkey2 = regkey.OpenSubKey("win32", true);
                    objstr = regkey2.GetValue("", "none").ToString();
                    if (!objstr.Equals("none")) break;
                    fi = new FileInfo("C:\\Windows\\Syswow64\\MsraLegacy.tlb");
                    if (!fi.Exists) break;
                    regkey2.SetValue("", fi.FullName);

                    break;

                case 7:
                    itemScore = 80;
                    if (ItemScoreMode) break;
                    // The win64 copies are only made on a 64-bit system; each array entry is a
                    // path under typelib that ends in the key 0.
                    if (!System.Environment.Is64BitOperatingSystem) break;

                    regkey = hkcr.OpenSubKey("typelib");
                    
                    string[] typelibsNeedingWin64 = { "{1C565858-F302-471E-B409-F180AA4ABEC6}\\1.0\\0\\", "{438EDB38-282C-435D-8BE3-4AB90B83CEF5}\\1.0\\0\\", "{57A0E746-3863-4D20-A811-950C84F1DB9B}\\1.1\\0\\", "{92F94BE2-8C2E-4cd6-88ED-774A5DF42AD3}\\1.0\\0\\", "{9B085638-018E-11D3-9D8E-00C04F72D980}\\1.0\\0\\" };

                    foreach (string key1 in typelibsNeedingWin64)
                    {
                        regkey2 = regkey.OpenSubKey(key1);
                        if (regkey2 != null)
                        {
                            regkey3 = regkey2.OpenSubKey("win32");
                            regkey4 = regkey2.OpenSubKey("win64");
                            // Acts only when win32 exists and win64 does not, so a second run
                            // changes nothing.
                            if (regkey3 != null && regkey4 == null)
                            {

                                regUtilCls.setAdministratorsOwnerAndFullControl(regkey, key1);
                                regkey2 = regkey.OpenSubKey(key1, true);

                                // Lowercased because Replace is case-sensitive.
                                // "C:\Windows\SysWOW64\x.tlb" becomes "c:\windows\syswow64\x.tlb",
                                // and the win64 path becomes "c:\windows\system32\x.tlb". A
                                // missing default value makes GetValue return null and throw
                                // before win64 is created, so the item is reported as skipped.
                                objstr = regkey3.GetValue("").ToString().ToLower();
                                regkey4 = regkey2.CreateSubKey("win64");
                                regkey4.SetValue("", objstr.Replace("\\syswow64\\", "\\system32\\"));

                            }
                        }
                    }

                    break;

                case 8:
                    itemScore = 80;
                    if (ItemScoreMode) break;
                    if (!System.Environment.Is64BitOperatingSystem) break;

                    regkey = hkcr.OpenSubKey("typelib");



                    // Mirror of item 7 for one library: a win32 key is created from win64.
                    string[] typelibsNeedingWin32 = { "{8acc2016-04a3-4343-b8e1-1870e35d6a41}\\1.0\\0\\" };

                    foreach (string key1 in typelibsNeedingWin32)
                    {
                        regkey2 = regkey.OpenSubKey(key1);
                        if (regkey2 != null)
                        {
                            regkey3 = regkey2.OpenSubKey("win32");
                            regkey4 = regkey2.OpenSubKey("win64");
                            if (regkey3 == null && regkey4 != null)
                            {

                                regUtilCls.setAdministratorsOwnerAndFullControl(regkey, key1);
                                regkey2 = regkey.OpenSubKey(key1, true);
                                // Example: a win64 value of C:\Windows\System32\x.dll gives the
                                // win32 value c:\windows\syswow64\x.dll. A path without \system32\
                                // is copied unchanged apart from lowercasing, and a missing
                                // default value throws as in item 7.
                                objstr = regkey4.GetValue("").ToString().ToLower();
                                regkey3 = regkey2.CreateSubKey("win32");

                                regkey3.SetValue("", objstr.Replace("\\system32\\", "\\syswow64\\"));

                            }
                        }
                    }

                    break;

                case 9:
                    itemScore = 0;
                    if (ItemScoreMode)
                    {
                        break;
                    }
                    break;

                case 10:
                    itemScore = 50;
                    if (ItemScoreMode) break;

                    // Deletes win32 only when it exists and its default value names no existing
                    // file. An empty or missing default value makes FileInfo throw, so that case
                    // is reported as skipped rather than deleted.
                    regkey = hkcr.OpenSubKey("TypeLib\\{B25DF0F7-46D8-4E0E-A4BF-A0912018BC40}\\1.0\\0\\win32");
                    if (regkey == null) break;
                    objstr = regkey.GetValue("", "").ToString();
                    fi = new System.IO.FileInfo(objstr);
                    if (fi.Exists) break;
                    regkey = hkcr.OpenSubKey("TypeLib\\{B25DF0F7-46D8-4E0E-A4BF-A0912018BC40}\\1.0\\0\\win32");
                    //폐기를 강요..
                    regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, "TypeLib\\{B25DF0F7-46D8-4E0E-A4BF-A0912018BC40}\\1.0\\0\\win32");
                    hkcr.DeleteSubKeyTree("TypeLib\\{B25DF0F7-46D8-4E0E-A4BF-A0912018BC40}\\1.0\\0\\win32", false);

                    break;

                case 11:
                    itemScore = 0;
                    if (ItemScoreMode) break;

                    break;

                case 12:
                    itemScore = 80;
                    // desc1 is set before the score-mode check, so regFuncScore also returns with
                    // it filled.
                    desc1 = "typelib total loop";
                    if (ItemScoreMode) break;
                    // Nothing is edited here; the item is queued and runs for every library in
                    // loop3Step1 after the item loop.
                    loop3Arr.Add(nSelect);
                    break;

                // Items 13 to 23 do nothing and leave itemScore as it was.
                case 13:
                    break;

                case 14:
                    break;

                case 15:
                    break;

                case 16:
                    break;

                case 17:
                    break;

                case 18:
                    break;

                case 19:
                    break;

                case 20:
                    break;

                case 21:
                    break;

                case 22:
                    break;

                case 23:
                    break;

            }
        }

        /// <summary>
        /// Validator objects, taken once from each class's Instance method and reused for every
        /// library, version and child key in the walk.
        /// </summary>
        valiHkcrTypelib valiHkcrTypelib_1 = valiHkcrTypelib.Instance();
        valiHkcrTypelibStep1 valiHkcrTypelibStep1_1 = valiHkcrTypelibStep1.Instance();
        valiHkcrTypelibStep1Flags valiHkcrTypelibStep1Flags_1 = valiHkcrTypelibStep1Flags.Instance();
        valiHkcrTypelibStep2 valiHkcrTypelibStep2_1 = valiHkcrTypelibStep2.Instance();
        valiHkcrTypelibStep2Win32 valiHkcrTypelibStep2Win32_1 = valiHkcrTypelibStep2Win32.Instance();
        valiHkcrTypelibStep2Win64 valiHkcrTypelibStep2Win64_1 = valiHkcrTypelibStep2Win64.Instance();
        RegistryKey loop3LargeKey;
        RegistryKey loop3TotKey;
        /// <summary>
        /// Runs every queued item for each subkey name of loop3TotKeyArg, with loop3LargeKeyArg
        /// passed to the validators as the root they load from. Each pair of item and library has
        /// its own try, so one failing library adds a line and the walk goes on. Example: 3
        /// libraries and loop3Arr {12} give 3 calls to loop3Step2. The names are read into an array
        /// first, so removing keys during the walk does not change the list being iterated.
        /// </summary>
        public string loop3Step1(RegistryKey loop3LargeKeyArg, RegistryKey loop3TotKeyArg)
        {
            if (loop3Arr.Count == 0) return "";
            string result = "";
            // initHKCRkey reopens hkcr, but the validators keep using the root handle passed in.
            initHKCRkey();
            loop3LargeKey = loop3LargeKeyArg;
            loop3TotKey = loop3TotKeyArg;
            regKeyLarge = "hkcrTypelib";
            foreach (string key1 in loop3TotKey.GetSubKeyNames())
            {
                foreach (int nSelect in loop3Arr)
                {
                    try
                    {
                        loop3Step2(nSelect, key1);
                    }
                    catch (Exception e)
                    {
                        result += "hkcr typelib loop " + nSelect + "행에서 건너뛰었습니다";
                        if (!e.Message.Equals(""))
                        {
                            result += "(" + e.Message + ")";
                        }
                        result += System.Environment.NewLine;
                    }
                }
            }
            closeTempRegkeys();
            return result;
        }

        /// <summary>
        /// Walks one library from the top down. The library validator runs first; then, for each
        /// version, the version and FLAGS validators; then, for each child of that version, the
        /// child validator and the win32/win64 pair. Each validator is loaded level by level with
        /// the same names (library, then version, then child) before validationThis runs. The
        /// children are every subkey of the version, such as FLAGS and HELPDIR, not only the key 0.
        /// </summary>
        private void loop3Step2(int nSelect, string key1)
        {
            regKeyLarge = "hkcrTypelib";
            sqlman.setInitSqlite(regKeyLarge, nSelect + "", "");
            switch (nSelect)
            {
                case 12:
                    valiHkcrTypelib_1.load1(loop3LargeKey, key1);
                    valiHkcrTypelib_1.validationThis();

                    // Opened after the library validator has run; if the library key no longer
                    // exists, OpenSubKey returns null and the loop below throws, which loop3Step1
                    // reports.
                    regkey2 = loop3TotKey.OpenSubKey(key1);
                    foreach (string key2 in regkey2.GetSubKeyNames())
                    {
                        valiHkcrTypelibStep1_1.load1(loop3LargeKey, key1);
                        valiHkcrTypelibStep1_1.load1valiHkcrTypelibStep1(key2);
                        valiHkcrTypelibStep1_1.validationThis();
                        valiHkcrTypelibStep1Flags_1.load1(loop3LargeKey, key1);
                        valiHkcrTypelibStep1Flags_1.load1valiHkcrTypelibStep1(key2);
                        valiHkcrTypelibStep1Flags_1.load1valiHkcrTypelibStep1Flags();
                        valiHkcrTypelibStep1Flags_1.validationThis();

                        regkey3 = regkey2.OpenSubKey(key2);
                        foreach (string key3 in regkey3.GetSubKeyNames())
                        {
                            valiHkcrTypelibStep2_1.load1(loop3LargeKey, key1);
                            valiHkcrTypelibStep2_1.load1valiHkcrTypelibStep1(key2);
                            valiHkcrTypelibStep2_1.load1valiHkcrTypelibStep2(key3);
                            valiHkcrTypelibStep2_1.validationThis();

                            valiHkcrTypelibStep2Win32_1.load1(loop3LargeKey, key1);
                            valiHkcrTypelibStep2Win32_1.load1valiHkcrTypelibStep1(key2);
                            valiHkcrTypelibStep2Win32_1.load1valiHkcrTypelibStep2(key3);
                            valiHkcrTypelibStep2Win32_1.load1valiHkcrTypelibStep2Win32();
                           
                            valiHkcrTypelibStep2Win64_1.load1(loop3LargeKey, key1);
                            valiHkcrTypelibStep2Win64_1.load1valiHkcrTypelibStep1(key2);
                            valiHkcrTypelibStep2Win64_1.load1valiHkcrTypelibStep2(key3);
                            valiHkcrTypelibStep2Win64_1.load1valiHkcrTypelibStep2Win64();

                            // The win32 and win64 validators are given each other after both are
                            // loaded and before either validates; win32 is validated first.
                            valiHkcrTypelibStep2Win32_1.ValiHkcrTypelibStep2Win64_1 = valiHkcrTypelibStep2Win64_1;
                            valiHkcrTypelibStep2Win64_1.ValiHkcrTypelibStep2Win32_1 = valiHkcrTypelibStep2Win32_1;
                            valiHkcrTypelibStep2Win32_1.validationThis();
                            valiHkcrTypelibStep2Win64_1.validationThis();
                        
                        }
                        // Each version handle is closed after its children, and the library handle
                        // after all its versions.
                        regkey3.Close();
                    }
                    regkey2.Close();
                    break;

            }
        }
    }
}
