using Microsoft.Win32;
using System;
using System.Collections;
using System.IO;
using System.Security.Principal;
using antidll.valiHKCR;
using antidll.Util_Class;

namespace antidll.win10_registryFile
{
    public class myhkcrappid : regParent
    {
        private dllClass dllcls = dllClass.Instance();
        private deviceManage1 devicecls = deviceManage1.Instance();
        private RegUtilClass regUtilCls = RegUtilClass.Instance();
        private StringUtil strUtil = StringUtil.Instance();
        private regCopyCls regCopyCls = regCopyCls.Instance();
        private dcomClass dcomClass = dcomClass.Instance();

        private sqliteManage sqlman = sqliteManage.Instance();

        public string desc1 = "";
        private ArrayList nSelectArr = new ArrayList();
        private ArrayList loop4Arr = new ArrayList();
        private FileInfo fi;

        private RegistryKey loop4LargeKey;
        private RegistryKey loop4TotKey;

        private valiHkcrAppid valiHkcrAppid_1 = valiHkcrAppid.Instance();
        private valiHkcrAppidGuid valiHkcrAppidGuid_1 = valiHkcrAppidGuid.Instance();
        private valiHkcrAppidNonGuid valiHkcrAppidNonGuid_1 = valiHkcrAppidNonGuid.Instance();
        private bool isDelete = false;

        public ArrayList NSelectArr
        {
            get { return this.nSelectArr; }
            set { this.nSelectArr = value; }
        }
        public ArrayList Loop4Arr
        {
            get { return this.loop4Arr; }
            set { this.loop4Arr = value; }
        }

        /// <summary>
        /// Runs every selected item against the current view (is64operation), then runs the queued
        /// per-key loop. The return value is the collected report text, which is empty when nothing
        /// failed.
        /// </summary>
        public string regFunc10()
        {
            this.ItemScoreMode = false;
            this.cleanRegkeys();
            string msg = "";

            foreach (int nSelect in this.nSelectArr)
            {
                try
                {
                    regAppidFunc(nSelect);
                }
                catch(Exception ex)
                {
                    // The Korean text says the item at this number was skipped. One failing item
                    // adds a line to the report and the loop goes on with the next selection.
                    msg += "hkcr appid " + nSelect.ToString() + "행에서 건너뛰었습니다";
                    if (!ex.Message.Equals(""))
                    {
                        msg += "(" + ex.Message + ")";
                    }
                    msg += Environment.NewLine;
                }
            }
            // Runs only the items that case 0 queued into loop4Arr, once for every subkey of
            // AppID. It returns an empty string when nothing was queued.
            RegistryKey appidKey = hkcr.OpenSubKey("appid");
            msg += loop4Step1(this.hkcr, appidKey);
            if (appidKey != null) appidKey.Close();
            return msg;
        }

        public string regFunc1()
        {
            this.ItemScoreMode = false;
            string msg = "";
            this.cleanRegkeys();
            // A 32-bit process sees only the 32-bit view. A 64-bit process repairs the 64-bit view
            // first and then the 32-bit one.
            if (!Environment.Is64BitProcess)
            {
                this.is64operation = false;
                msg = regFunc10();
            }
            else
            {
                this.is64operation = true;
                msg = regFunc10();
                // The 32-bit pass queues item 0 again, so the queue of the 64-bit pass is emptied.
                this.Loop4Arr = new ArrayList();
                this.is64operation = false;
                // The 32-bit pass's messages are added to those of the 64-bit pass.
                msg += regFunc10();
            }
            // Empties the queue after both passes, so a later run does not repeat this run's loop.
            this.Loop4Arr = new ArrayList();
            return msg;
        }

        /// <summary>
        /// Scoring mode only sets itemScore and desc1 for the item and makes no registry change.
        /// mode1 is not read.
        /// </summary>
        public int regFuncScore(int nSelect, int mode1)
        {
            this.ItemScoreMode = true;
            this.itemScore = 0;
            this.desc1 = "";
            this.optionalYn = false;
            regAppidFunc(nSelect);
            return itemScore;
        }
        /// <summary>
        /// Reopens HKCR in the view chosen by is64operation before each item, so clsid and appid
        /// always match that view.
        /// </summary>
        private void regAppidFunc(int nSelect)
        {
            this.initHKCRkey();
            this.regKeyLarge = "hkcrAppid";

            // Prepares the SQLite context for this item. Case 5 reads its rows through
            // getRegistryTableData afterwards.
            this.sqlman.setInitSqlite(regKeyLarge, nSelect.ToString(), "");
            switch (nSelect)
            {
                case 0:
                    {
                        this.itemScore = 90;
                        this.desc1 = "appid total loop";
                        if (!this.ItemScoreMode)
                        {
                            // Case 0 does no work here. It only queues itself, and loop4Step1 then
                            // runs it for every AppID subkey.
                            this.loop4Arr.Add(nSelect);
                        }
                        break;
                    }
                case 1:
                    this.itemScore = 0;
                    break;
                case 2:
                    {
                        this.itemScore = 50;
                        if (!this.ItemScoreMode)
                        {
                            // This AppID entry and its CLSID entry are removed only when the
                            // service named in its LocalService value has no key under HKLM
                            // Services. A missing value reads as "none", which is looked up as a
                            // service name.
                            regkey = appid.OpenSubKey("{730BFCEC-E4BF-4D3A-9FBB-01DD132467A4}");
                            if (regkey != null)
                            {
                                objstr = regkey.GetValue("LocalService", "none").ToString();
                                regkey2 = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + objstr);
                                if (regkey2 == null)
                                {
                                    // Ownership and full control go to Administrators first,
                                    // because DeleteSubKeyTree would otherwise fail on a protected
                                    // key.
                                    this.regUtilCls.setAdministratorsOwnerAndFullControl(appid, "{730BFCEC-E4BF-4D3A-9FBB-01DD132467A4}");
                                    appid.DeleteSubKeyTree("{730BFCEC-E4BF-4D3A-9FBB-01DD132467A4}", false);
                                    clsid.DeleteSubKeyTree("{E0F55444-C140-4EF4-BDA3-621554EDB573}", false);
                                }
                            }
                        }

                        break;
                    }
                case 3:
                    this.itemScore = 0;
                    break;
                case 4:
                    this.itemScore = 0;
                    break;
                case 5:
                    this.itemScore = 80;
                    if (!this.ItemScoreMode)
                    {
                        int localOnlyMask = 11;
                        int localAndRemoteMask = 31;
                        int accessMask = 0;
                        foreach (antidll.Util_Class.sqliteRegData sqliteItem in this.sqlman.getRegistryTableData())
                        {
                            // Database rows hold full paths. The prefix is stripped so the path
                            // opens relative to the AppID key.
                            sqliteItem.RegKey = sqliteItem.RegKey.Replace("HKEY_CLASSES_ROOT\\AppID\\", "");
                            regkey = appid.OpenSubKey(sqliteItem.RegKey);
                            if (regkey != null)
                            {
                                // A named value is rewritten only when it already exists. Rows for
                                // absent keys or absent values are skipped.
                                if(!regkey.GetValue(sqliteItem.RegName, "none").ToString().Equals("none"))
                                {
                                    regUtilCls.setAdministratorsOwnerAndFullControl(appid, sqliteItem.RegKey);
                                    // The access mask depends on the row's Memo1: 11 for LOCALONLY
                                    // rows and 31 for all others. Both are passed unchanged to
                                    // EditOrCreateACE2.
                                    if(sqliteItem.Memo1.Equals("LOCALONLY"))
                                    {
                                        accessMask = localOnlyMask;
                                    }
                                    else
                                    {
                                        accessMask = localAndRemoteMask;
                                    }
                                    this.dcomClass.EditOrCreateACE2(regkey.Name, sqliteItem.RegName, sqliteItem.RegValue, accessMask);
                                }
                                regkey.Close();
                            }
                        }
                    }
                    break;
                case 6:
                    this.itemScore = 0;
                    break;
                case 7:
                    this.itemScore = 0;
                    break;
                case 8:
                    this.itemScore = 0;
                    break;
                case 9:
                    this.itemScore = 0;
                    break;
                case 10:
                    this.itemScore = 0;
                    break;
                case 11:
                    this.itemScore = 0;
                    break;
                case 12:
                    this.itemScore = 0;
                    break;
                case 13:
                    {
                        this.itemScore = 50;
                        // This runs only during the 64-bit pass. A DllSurrogate path under
                        // syswow64 is rewritten to system32, but only if that file exists. A
                        // missing key or value throws here and is reported by the caller.
                        if (!this.ItemScoreMode && this.is64operation)
                        {
                            regUtilCls.setAdministratorsOwnerAndFullControl(appid, "{6d2b5079-2f0b-48dd-ab7f-97cec514d30b}");
                            regkey = appid.OpenSubKey("{6d2b5079-2f0b-48dd-ab7f-97cec514d30b}", true);
                            objstr = regkey.GetValue("DllSurrogate").ToString().ToLower();
                            // The value is lowercased first so the replace matches any casing. For
                            // example, C:\Windows\SysWOW64\dllhost.exe becomes
                            // c:\windows\system32\dllhost.exe.
                            string system32Path = objstr.Replace("\\syswow64\\", "\\system32\\");
                            fi = new FileInfo(system32Path);
                            if (fi.Exists)
                            {
                                regkey.SetValue("DllSurrogate", system32Path);
                            }
                        }

                        break;
                    }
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
        /// Uses OpenBaseKey with an explicit view so the chosen view is read whatever the bitness
        /// of the process.
        /// </summary>
        private void initHKCRkey()
        {
            // The keys of the previous item are no longer used.
            if (clsid != null) clsid.Close();
            if (appid != null) appid.Close();
            if (!this.is64operation)
            {
                hkcr = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32);
            }
            else
            {
                hkcr = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
            }
            clsid = hkcr.OpenSubKey("clsid", true);
            appid = hkcr.OpenSubKey("appid", true);
        }

        /// <summary>
        /// Returns early when no loop item is queued. Otherwise it pairs every subkey name with
        /// every queued item, and each failure adds one report line without stopping the loop.
        /// </summary>
        public string loop4Step1(RegistryKey loop4LargeKeyArg, RegistryKey loop4TotKeyArg)
        {
            
            if (this.loop4Arr.Count==0)
            {
                return "";
            }
            string msg = "";

            this.initHKCRkey();
            this.loop4LargeKey = loop4LargeKeyArg;
            this.loop4TotKey = loop4TotKeyArg;
            regKeyLarge = "hkcrAppid";
            foreach (string key1 in this.loop4TotKey.GetSubKeyNames())
            {
                foreach (int nSelect in this.loop4Arr)
                {
                    try
                    {
                        loop4Step2(nSelect, key1);
                    }
                    catch (Exception ex)
                    {
                        msg += "hkcr appid loop " + nSelect.ToString() + "행에서 건너뛰었습니다";
                        if (!ex.Message.Equals(""))
                        {
                            msg += "(" + ex.Message + ")";
                        }
                        msg += Environment.NewLine;
                    }
                }
            }
            // Closes the keys that were opened during the loop.
            this.closeTempRegkeys();
            return msg;
        }
        /// <summary>
        /// Sets regKeyLarge to "hkcrInterface" even though this is the AppID loop, so the SQLite
        /// context uses that name.
        /// </summary>
        private void loop4Step2(int nSelect, string key1)
        {
            this.regKeyLarge = "hkcrInterface";

            this.sqlman.setInitSqlite(regKeyLarge, nSelect.ToString(), "");
            switch (nSelect)
            {
                // Runs three validators in order for each subkey: the AppID root, then GUID-named
                // entries, then non-GUID entries.
                case 0:
                    {
                        this.valiHkcrAppid_1.load1(loop4LargeKey);
                        this.valiHkcrAppid_1.validationThis();
                        this.valiHkcrAppidGuid_1.load1(loop4LargeKey, loop4TotKey, key1);
                        this.valiHkcrAppidGuid_1.validationThis();
                        this.valiHkcrAppidNonGuid_1.load1(loop4LargeKey, loop4TotKey, key1);
                        this.valiHkcrAppidNonGuid_1.validationThis();
                        break;
                    }
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
        }
    }
}
