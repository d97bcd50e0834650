using Microsoft.Win32;
using System;
using System.Collections;
using System.IO;
using System.Security.Principal;
using antidll.valiHKCR;
using antidll.Util_Class;

namespace antidll.win10_registryFile
{
    public class myhkcrmime : regParent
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
        private ArrayList loop1Arr = new ArrayList();
        private ArrayList loop2Arr = new ArrayList();
        private ArrayList loop3Arr = new ArrayList();
        private FileInfo fi;

        private RegistryKey loop1TotKey;
        private RegistryKey loop1LargeKey;

        private RegistryKey loop2TotKey;
        private RegistryKey loop2LargeKey;

        private RegistryKey loop3TotKey;
        private RegistryKey loop3LargeKey;

        private valiHkcrMime valiHkcrMime_1 = valiHkcrMime.Instance();
        private valiHkcrMimeDatabase valiHkcrMimeDatabase_1 = valiHkcrMimeDatabase.Instance();
        private valiHkcrMimeDatabaseCharset valiHkcrMimeDatabaseCharset_1 = valiHkcrMimeDatabaseCharset.Instance();
        private valiHkcrMimeDatabaseCodepage valiHkcrMimeDatabaseCodepage_1 = valiHkcrMimeDatabaseCodepage.Instance();
        private valiHkcrMimeDatabaseContentType valiHkcrMimeDatabaseContentType_1 = valiHkcrMimeDatabaseContentType.Instance();

        private bool isDelete = false;

        public ArrayList NSelectArr
        {
            get { return this.nSelectArr; }
            set { this.nSelectArr = value; }
        }
        public ArrayList Loop1Arr
        {
            get { return this.loop1Arr; }
            set { this.loop1Arr = value; }
        }
        public ArrayList Loop2Arr
        {
            get { return this.loop2Arr; }
            set { this.loop2Arr = value; }
        }
        public ArrayList Loop3Arr
        {
            get { return this.loop3Arr; }
            set { this.loop3Arr = value; }
        }

        public string regFunc10()
        {
            this.ItemScoreMode = false;
            this.cleanRegkeys();
            string msg = "";

            foreach (int nSelect in this.nSelectArr)
            {
                try
                {
                    regMimeFunc(nSelect);
                }
                catch(Exception ex)
                {
                    msg += "hkcr mime " + nSelect.ToString() + "행에서 건너뛰었습니다";
                    if (!ex.Message.Equals(""))
                    {
                        msg += "(" + ex.Message + ")";
                    }
                    msg += Environment.NewLine;
                }
            }
            // The three loops run in this order: Charset (case 2), Codepage (case 6), Content Type
            // (case 7). Each runs only if its item was queued.
            RegistryKey loopKey = hkcr.OpenSubKey("MIME\\Database\\Charset");
            msg += loop1Step1(this.hkcr, loopKey);
            if (loopKey != null) loopKey.Close();
            loopKey = hkcr.OpenSubKey("MIME\\Database\\Codepage");
            msg += loop2Step1(this.hkcr, loopKey);
            if (loopKey != null) loopKey.Close();
            loopKey = hkcr.OpenSubKey("MIME\\Database\\Content Type");
            msg += loop3Step1(this.hkcr, loopKey);
            if (loopKey != null) loopKey.Close();
            return msg;
        }

        /// <summary>
        /// A 64-bit process runs the 64-bit view and then the 32-bit view and returns the reports
        /// of both. The loop queues are emptied after each pass, because each pass queues its loop
        /// items again.
        /// </summary>
        public string regFunc1()
        {
            this.ItemScoreMode = false;
            string msg = "";
            this.cleanRegkeys();
            if (!Environment.Is64BitProcess)
            {
                this.is64operation = false;
                msg = regFunc10();
            }
            else
            {
                this.is64operation = true;
                msg = regFunc10();
                this.Loop1Arr = new ArrayList();
                this.Loop2Arr = new ArrayList();
                this.Loop3Arr = new ArrayList();
                this.is64operation = false;
                msg += regFunc10();
            }
            this.Loop1Arr = new ArrayList();
            this.Loop2Arr = new ArrayList();
            this.Loop3Arr = new ArrayList();
            return msg;
        }

        /// <summary>
        /// Scoring mode returns the fixed score for the item. Items 9 and above return 0, and mode1
        /// is ignored.
        /// </summary>
        public int regFuncScore(int nSelect, int mode1)
        {
            this.ItemScoreMode = true;
            this.itemScore = 0;
            this.desc1 = "";
            this.optionalYn = false;
            regMimeFunc(nSelect);
            return itemScore;
        }
        private void regMimeFunc(int nSelect)
        {
            this.initHKCRkey();
            this.regKeyLarge = "hkcrMime";

            this.sqlman.setInitSqlite(regKeyLarge, nSelect.ToString(), "");
            switch (nSelect)
            {
                case 0:
                    {
                        this.itemScore = 10;
                        if (!this.ItemScoreMode)
                        {
                            // These content types are created as empty subkeys only when they are
                            // absent. Existing keys and their values are left as they are.
                            string[] ContentTypeAppend = { "multipart/mixed", "multipart/x-mixed-replace", "multipart/x-byteranges",
                                                       "image/vnd.wap.wbmp", "audio/x-smd", "application/x-smaf", "application/x-ms-manifest", "application/octet-stream",
                                                       "application/x-javascript", "text/javascript", "application/json", "application/font-woff", "text/x-cross-domain-policy",
                                                       "application/x-www-form-urlencoded", "application/x-internet-signup", "application/x-ns-proxy-autoconfig", "audio/x-musepack",
                                                       "audio/musepack",
                                                       "image/ARW",
                                                       "image/CR2",
                                                       "image/CRW",
                                                       "image/ERF",
                                                       "image/KDC",
                                                       "image/MRW",
                                                       "image/NEF",
                                                       "image/NRW",
                                                       "image/ORF",
                                                       "image/PEF",
                                                       "image/RAF",
                                                       "image/RAW",
                                                       "image/RW2",
                                                       "image/RWL",
                                                       "image/SR2",
                                                       "image/SRW",
                                                       "image/DNG",
                                                       "application/oxps",
                                                       "application/tif",
                                                       "application/tiff",
                                                       "application/xps",
                                                       "application/vnd.ms.wmhtml",
                                                       "text/x-vcard"
                                                       };
                            regkey = hkcr.OpenSubKey("MIME\\Database\\Content Type", true);
                            for (int i = 0; i < ContentTypeAppend.Length; i++)
                            {
                                // Checking first means CreateSubKey is never called on a key that
                                // already exists.
                                regkey2 = regkey.OpenSubKey(ContentTypeAppend[i]);
                                if (regkey2 == null)
                                {
                                    regkey2 = regkey.CreateSubKey(ContentTypeAppend[i]);
                                }
                                regkey2.Close();
                            }
                        }
                        break;
                    }
                case 1:
                    {
                        this.itemScore = 10;
                        if (!this.ItemScoreMode)
                        {
                            // The view flag is passed as the text "True" or "False", so the shared
                            // table data is written to the matching view.
                            this.sqlman.setCommonSetRegistryTableData(hkcr, "HKEY_CLASSES_ROOT\\", is64operation.ToString());
                        }
                        break;
                    }
                case 2:
                    {
                        this.itemScore = 80;
                        this.desc1 = "charset total loop";
                        if (!this.ItemScoreMode)
                        {
                            this.loop1Arr.Add(nSelect);
                        }
                        break;
                    }
                case 3:
                    {
                        this.itemScore = 10;
                        if (!this.ItemScoreMode)
                        {
                            regkey = hkcr.OpenSubKey("MIME\\Database\\Charset", true);
                            // CreateSubKey opens the key if it already exists, so running this
                            // again only rewrites the alias value.
                            regkey2 = regkey.CreateSubKey("ISO-8859-15");
                            regkey2.SetValue("AliasForCharset", "iso-8859-1");
                        }
                        break;
                    }
                case 4:
                    {
                        this.itemScore = 10;
                        if (!this.ItemScoreMode)
                        {
                            // Collects every Content Type value from file extension keys (names
                            // starting with "."). getStringarr adds the parsed results to
                            // contentTypes.
                            ArrayList contentTypes = new ArrayList();
                            foreach (string mykey in hkcr.GetSubKeyNames())
                            {
                                if (mykey.StartsWith("."))
                                {
                                    regkey = hkcr.OpenSubKey(mykey, false);
                                    object regValue = regkey.GetValue("Content Type");
                                    regkey.Close();
                                    if (regValue != null)
                                    {
                                        strUtil.getStringarr(regValue.ToString(), contentTypes);
                                    }
                                }
                            }
                            regkey2 = hkcr.OpenSubKey("mime\\Database\\Content Type", true);
                            string[] subkeyNames;
                            subkeyNames = regkey2.GetSubKeyNames();
                            bool foundyn = false;
                            // Each collected type is compared case-sensitively with the existing
                            // Content Type subkey names, and any type without a match is created.
                            // The same value appearing twice in contentTypes leads to two
                            // CreateSubKey calls on one name, and the second only opens it.
                            for (int i = 0; i < contentTypes.Count; i++)
                            {
                                foundyn = false;
                                for (int k = 0; k < subkeyNames.Length; k++)
                                {
                                    if (subkeyNames[k].Equals(contentTypes[i].ToString()))
                                    {
                                        foundyn = true;
                                    }
                                }
                                if (!foundyn)
                                {
                                    regkey2.CreateSubKey(contentTypes[i].ToString());
                                }
                            }
                        }
                        break;
                    }
                case 5:
                    {
                        this.itemScore = 90;
                        if (!this.ItemScoreMode)
                        {
                            ArrayList codePages = new ArrayList();
                            int codePageNumber = 0;
                            // Value names under Nls\CodePage that parse to a nonzero integer count
                            // as code pages. Names that fail to parse, and "0", stay 0 and are
                            // skipped.
                            regkey = hklm.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Nls\\CodePage");
                            regkey3 = hkcr.OpenSubKey("MIME\\Database\\Codepage", true);
                            foreach (string codePage in regkey.GetValueNames())
                            {
                                codePageNumber = 0;
                                int.TryParse(codePage, out codePageNumber);
                                if (codePageNumber != 0)
                                {
                                    codePages.Add(codePage);
                                }
                            }
                            // Code pages that already have a MIME Codepage subkey are removed from
                            // the list, so only missing ones are created.
                            foreach (string codePage in regkey3.GetSubKeyNames())
                            {
                                codePages.Remove(codePage);
                            }
                            foreach (string codePage in codePages)
                            {
                                regkey2 = regkey3.CreateSubKey(codePage);
                                // Each missing code page copies its contents from the 65001 entry
                                // as a template. If 65001 is absent, the source passed to the copy
                                // is null.
                                regkey4 = regkey3.OpenSubKey("65001");
                                regCopyCls.CopyRegkey(regkey4, regkey2);
                                regkey4.Close();
                                regkey2.Close();
                            }
                        }
                        break;
                    }
                case 6:
                    {
                        this.itemScore = 90;
                        this.desc1 = "Codepage total loop";
                        if (!this.ItemScoreMode)
                        {
                            this.loop2Arr.Add(nSelect);
                        }
                        break;
                    }
                case 7:
                    {
                        this.itemScore = 80;
                        this.desc1 = "Content Type total loop";
                        if (!this.ItemScoreMode)
                        {
                            this.loop3Arr.Add(nSelect);
                        }
                        break;
                    }
                case 8:
                    this.itemScore = 80;
                    if (!this.ItemScoreMode)
                    {
                        regkey = hkcr.OpenSubKey("MIME\\Database\\Charset", true);
                        // Removes every Charset subkey whose name contains a space, together with
                        // its whole tree. Absent keys do not throw, because the second argument is
                        // false.
                        foreach (string charsetStr in regkey.GetSubKeyNames())
                        {
                            if (charsetStr.Contains(" "))
                            {
                                regkey.DeleteSubKeyTree(charsetStr, false);
                            }
                        }
                    }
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

        /// <summary>
        /// Validates each subkey under MIME\Database\Charset for the queued items. Only item 2 has
        /// a handler, and other items do nothing.
        /// </summary>
        public string loop1Step1(RegistryKey loop1LargeArg, RegistryKey loop1TotKeyArg)
        {
            
            if (this.loop1Arr.Count==0)
            {
                return "";
            }
            string msg = "";

            this.initHKCRkey();
            this.loop1LargeKey = loop1LargeArg;
            this.loop1TotKey = loop1TotKeyArg;
            regKeyLarge = "hkcrMime";
            foreach (string key1 in this.loop1TotKey.GetSubKeyNames())
            {
                foreach (int nSelect in this.loop1Arr)
                {
                    try
                    {
                        loop1Step2(nSelect, key1);
                    }
                    catch (Exception ex)
                    {
                        msg += "hkcr mime loop " + nSelect.ToString() + "행에서 건너뛰었습니다";
                        if (!ex.Message.Equals(""))
                        {
                            msg += "(" + ex.Message + ")";
                        }
                        msg += Environment.NewLine;
                    }
                }
            }
            // Closes the temporary keys once all subkeys have been processed, including when some
            // of them failed.
            this.closeTempRegkeys();
            return msg;
        }
        private void loop1Step2(int nSelect, string key1)
        {
            this.regKeyLarge = "hkcrMime";

            this.sqlman.setInitSqlite(regKeyLarge, nSelect.ToString(), "");
            switch (nSelect)
            {
                case 2:
                    {
                        this.valiHkcrMimeDatabaseCharset_1.load1(loop1LargeKey, loop1TotKey, key1);
                        this.valiHkcrMimeDatabaseCharset_1.validationThis();
                        break;
                    }
            }
        }

        public string loop2Step1(RegistryKey loop2LargeArg, RegistryKey loop2TotKeyArg)
        {
            
            if (this.loop2Arr.Count==0)
            {
                return "";
            }
            string msg = "";

            this.initHKCRkey();
            this.loop2LargeKey = loop2LargeArg;
            this.loop2TotKey = loop2TotKeyArg;
            regKeyLarge = "hkcrMime";
            // The loop pairs every Codepage subkey with each queued item. An exception adds a
            // report line and the remaining pairs still run.
            foreach (string key1 in this.loop2TotKey.GetSubKeyNames())
            {
                foreach (int nSelect in this.loop2Arr)
                {
                    try
                    {
                        loop2Step2(nSelect, key1);
                    }
                    catch (Exception ex)
                    {
                        msg += "hkcr mime loop " + nSelect.ToString() + "행에서 건너뛰었습니다";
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
        private void loop2Step2(int nSelect, string key1)
        {
            this.regKeyLarge = "hkcrMime";

            this.sqlman.setInitSqlite(regKeyLarge, nSelect.ToString(), "");
            switch (nSelect)
            {
                // Only item 6, queued by regMimeFunc case 6, runs the Codepage validator here.
                case 6:
                    {
                        this.valiHkcrMimeDatabaseCodepage_1.load1(loop2LargeKey, loop2TotKey, key1);
                        this.valiHkcrMimeDatabaseCodepage_1.validationThis();
                        break;
                    }
            }
        }

        public string loop3Step1(RegistryKey loop3LargeArg, RegistryKey loop3TotKeyArg)
        {
            
            if (this.loop3Arr.Count==0)
            {
                return "";
            }
            string msg = "";

            this.initHKCRkey();
            this.loop3LargeKey = loop3LargeArg;
            this.loop3TotKey = loop3TotKeyArg;
            regKeyLarge = "hkcrMime";
            // Walks the Content Type subkeys for the items queued by case 7. With an empty queue
            // the method returned early and this loop is never reached.
            foreach (string key1 in this.loop3TotKey.GetSubKeyNames())
            {
                foreach (int nSelect in this.loop3Arr)
                {
                    try
                    {
                        loop3Step2(nSelect, key1);
                    }
                    catch (Exception ex)
                    {
                        msg += "hkcr mime loop " + nSelect.ToString() + "행에서 건너뛰었습니다";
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
        private void loop3Step2(int nSelect, string key1)
        {
            this.regKeyLarge = "hkcrMime";

            this.sqlman.setInitSqlite(regKeyLarge, nSelect.ToString(), "");
            switch (nSelect)
            {
                // Only item 7 runs the Content Type validator. Any other queued number matches no
                // case and does nothing.
                case 7:
                    {
                        this.valiHkcrMimeDatabaseContentType_1.load1(loop3LargeKey, loop3TotKey, key1);
                        this.valiHkcrMimeDatabaseContentType_1.validationThis();
                        break;
                    }
            }
        }
    }
}
