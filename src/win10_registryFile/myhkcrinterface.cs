using Microsoft.Win32;
using System;
using System.Collections;
using System.IO;
using System.Security.Principal;
using antidll.valiHKCR;
using antidll.Util_Class;

namespace antidll.win10_registryFile
{
    public class myhkcrinterface : regParent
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

        private RegistryKey loop4TotKey;
        private RegistryKey loop4LargeKey;

        private valiHkcrInterface valiHkcrInterface_1 = valiHkcrInterface.Instance();
        private valiHkcrInterfaceTypelib valiHkcrInterfaceTypelib_1 = valiHkcrInterfaceTypelib.Instance();
        private valiHkcrInterfaceProxyStubClsid32 valiHkcrInterfaceProxyStubClsid32_1 = valiHkcrInterfaceProxyStubClsid32.Instance();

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
        /// Calls initHKCRkey rather than cleanRegkeys, so hkcr is already open in the current view
        /// for the loop call below.
        /// </summary>
        public string regFunc10()
        {
            this.ItemScoreMode = false;
            this.initHKCRkey();
            string msg = "";

            foreach (int nSelect in this.nSelectArr)
            {
                try
                {
                    regInterfaceFunc(nSelect);
                }
                catch(Exception ex)
                {
                    // The text means the numbered item was skipped. The exception message is added
                    // when it is not empty.
                    msg += "hkcr interface " + nSelect.ToString() + "행에서 건너뛰었습니다";
                    if (!ex.Message.Equals(""))
                    {
                        msg += "(" + ex.Message + ")";
                    }
                    msg += Environment.NewLine;
                }
            }
            // Runs the queued case 0 validators for every subkey under Interface, after all
            // selected items have finished.
            RegistryKey interfaceKey = hkcr.OpenSubKey("interface");
            msg += loop4Step1(this.hkcr, interfaceKey);
            if (interfaceKey != null) interfaceKey.Close();
            return msg;
        }

        public string regFunc1()
        {
            this.ItemScoreMode = false;
            string msg = "";
            this.cleanRegkeys();
            // A 64-bit process runs both views, the 64-bit one first. The reports of both passes
            // are returned.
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
                msg += regFunc10();
            }
            // The queue is cleared after both passes. Without this, later calls would validate the
            // same item again.
            this.Loop4Arr = new ArrayList();
            return msg;
        }

        /// <summary>
        /// Scoring mode: only item 0 has a nonzero score (70). mode1 is not used.
        /// </summary>
        public int regFuncScore(int nSelect, int mode1)
        {
            this.ItemScoreMode = true;
            this.itemScore = 0;
            this.desc1 = "";
            this.optionalYn = false;
            regInterfaceFunc(nSelect);
            return itemScore;
        }

        private void initHKCRkey()
        {
            // The keys of the previous call are no longer used.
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

        private void regInterfaceFunc(int nSelect)
        {
            this.initHKCRkey();
            this.regKeyLarge = "hkcrInterface";

            this.sqlman.setInitSqlite(regKeyLarge, nSelect.ToString(), "");
            switch (nSelect)
            {
                // Queues the interface loop. Scoring mode queues nothing, so a score check never
                // triggers the loop.
                case 0:
                    {
                        this.itemScore = 70;
                        this.desc1 = "interface total loop";
                        if (!this.ItemScoreMode)
                        {
                            this.loop4Arr.Add(nSelect);
                        }
                        break;
                    }
                case 1:
                    this.itemScore = 0;
                    break;
                case 2:
                    this.itemScore = 0;
                    break;
                case 3:
                    this.itemScore = 0;
                    break;
                case 4:
                    this.itemScore = 0;
                    break;
                case 5:
                    break;
                case 6:
                    break;
                case 7:
                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 10:
                    break;
                case 11:
                    break;
                case 12:
                    break;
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
        /// Returns "" when nothing is queued. Otherwise the work is subkeys times queued items, and
        /// every pair is caught separately.
        /// </summary>
        public string loop4Step1(RegistryKey loop4LargeArg, RegistryKey loop4TotKeyArg)
        {
            
            if (this.loop4Arr.Count==0)
            {
                return "";
            }
            string msg = "";

            this.initHKCRkey();
            this.loop4LargeKey = loop4LargeArg;
            this.loop4TotKey = loop4TotKeyArg;
            regKeyLarge = "hkcrInterface";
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
                        msg += "hkcr interface loop " + nSelect.ToString() + "행에서 건너뛰었습니다";
                        if (!ex.Message.Equals(""))
                        {
                            msg += "(" + ex.Message + ")";
                        }
                        msg += Environment.NewLine;
                    }
                }
            }
            this.closeTempRegkeys();
            return msg;
        }
        private void loop4Step2(int nSelect, string key1)
        {
            this.regKeyLarge = "hkcrInterface";

            this.sqlman.setInitSqlite(regKeyLarge, nSelect.ToString(), "");
            switch (nSelect)
            {
                // Checks each interface subkey with three validators in order: the root entry,
                // then TypeLib, then ProxyStubClsid32.
                case 0:
                    {
                        this.valiHkcrInterface_1.load1(loop4LargeKey, key1);
                        this.valiHkcrInterface_1.validationThis();
                        this.valiHkcrInterfaceTypelib_1.loadInterfaceTypelib(loop4LargeKey, key1);
                        this.valiHkcrInterfaceTypelib_1.validationThis();
                        this.valiHkcrInterfaceProxyStubClsid32_1.loadInterfaceProxyStubClsid32(loop4LargeKey, key1);
                        this.valiHkcrInterfaceProxyStubClsid32_1.validationThis();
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
