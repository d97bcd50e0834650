/*
 * Applies numbered repair rules to the HKEY_CLASSES_ROOT registry hive, and can also report a
 * score for each rule without applying it. regFunc1 runs the caller's NSelectArr through regFunc10
 * once for each registry view it uses: the 64-bit view and then the 32-bit view in a 64-bit
 * process, and only the 32-bit view otherwise. regFunc10 passes each number to regFunc and gathers
 * a text line for every number that throws. Many numbers edit fixed keys or replay rows read from
 * sqlman, while 0, 1, 5, 12, 39, 46 and 55 only queue themselves; loop1Step1, loop2Step1 and
 * loop3Step1 then walk HKCR, HKCR\CLSID and HKCR\applications once each and apply every queued
 * rule to every subkey. The view flag, the open keys, scratch strings and the queues all live in
 * fields, so each step reads what the one before it left there.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

using System.IO;


using Microsoft.Win32.TaskScheduler;
using antidll.Util_Class;
using antidll.valiHKCR;


namespace antidll
{
    /// <summary>
    /// Uses inherited members (hkcr, clsid, clsid32, hklm, hkcrwow6432node, regkey through regkey5,
    /// objstr, objarr, itemScore, ItemScoreMode, is64operation, regKeyLarge) as shared working
    /// state; initHKCRkey and each rule overwrite them in turn.
    /// </summary>
    public class myhkcr : regParent
    {
        /// <summary>
        /// Helper objects are fetched through each class's Instance method when this object is
        /// built. Before a path is opened writable or deleted,
        /// regUtilCls.setAdministratorsOwnerAndFullControl is called with a parent key and that
        /// subkey path. sqlman supplies the rows that the table-driven rules replay.
        /// </summary>
        dllClass dllcls = dllClass.Instance();
        deviceManage1 devicecls = deviceManage1.Instance();
        RegUtilClass regUtilCls = RegUtilClass.Instance();
        StringUtil strUtil = StringUtil.Instance();
        regCopyCls regCopyCls = regCopyCls.Instance();
        dcomClass dcomClass = dcomClass.Instance();
        sqliteManage sqlman = sqliteManage.Instance();
        /// <summary>
        /// Label set by regFunc for cases 0, 1, 5 and 46 only; regFunc never clears it, so
        /// regFuncScore empties it first to keep another number's label from carrying over.
        /// </summary>
        public String desc1 = "";

        /// <summary>
        /// Selection numbers that regFunc10 runs in list order; the foreach casts each element to
        /// int, so any element that is not a boxed int throws before the loop body runs.
        /// </summary>
        private ArrayList nSelectArr = new ArrayList();
        public ArrayList NSelectArr
        {
            set { this.nSelectArr = value; }
            get { return this.nSelectArr; }
        }

        /// <summary>
        /// File probe reused by cases 43, 45 and 51 to check whether a rewritten path exists before
        /// writing it back.
        /// </summary>
        FileInfo fi;

        /// <summary>
        /// Read-only handle to HKCR\typelib, opened once when the object is built; loop2 rule 12
        /// looks up type library versions through it.
        /// </summary>
        Microsoft.Win32.RegistryKey mytypelib = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("typelib", false);

        /// <summary>
        /// Scratch values for loop2 rule 12: the CLSID's Version default and its TypeLib default.
        /// </summary>
        String versionStr = "";
        String typelibStr = "";
        /// <summary>
        /// Numbers queued by regFunc for the HKCR-wide walk (1 and 55); loop1Step1 consumes the
        /// queue and regFunc1 replaces it after each pass.
        /// </summary>
        private ArrayList loop1Arr = new ArrayList();
        public ArrayList Loop1Arr
        {
            set { this.loop1Arr = value; }
            get { return this.loop1Arr; }
        }
        /// <summary>
        /// Key whose subkeys the loop1 walk enumerates; loop1Step1 sets it and loop1Step2 opens
        /// each child through it.
        /// </summary>
        Microsoft.Win32.RegistryKey loop1TotKey;

        /// <summary>
        /// Numbers queued for the per-CLSID walk (5, 12, 39 and 46); loop2Step1 applies each one to
        /// every subkey of the CLSID key.
        /// </summary>
        private ArrayList loop2Arr = new ArrayList();
        public ArrayList Loop2Arr
        {
            set { this.loop2Arr = value; }
            get { return this.loop2Arr; }
        }
        /// <summary>
        /// The hive root and the CLSID key handed to loop2Step1; rule 39 creates ProgID keys under
        /// the root, while the other loop2 rules read and write under the CLSID key.
        /// </summary>
        Microsoft.Win32.RegistryKey loop2LargeKey;
        Microsoft.Win32.RegistryKey loop2TotKey;

        /// <summary>
        /// Numbers queued for the walk over HKCR\applications; only number 0 is ever added.
        /// </summary>
        private ArrayList loop3Arr = new ArrayList();
        public ArrayList Loop3Arr
        {
            set { this.loop3Arr = value; }
            get { return this.loop3Arr; }
        }
        /// <summary>
        /// Root and enumerated key for the applications walk; loop3Step2 passes the root, not the
        /// applications key, to its validator together with the application name.
        /// </summary>
        Microsoft.Win32.RegistryKey loop3LargeKey;
        Microsoft.Win32.RegistryKey loop3TotKey;
        
        /// <summary>
        /// Scratch strings for the loop rules 39 and 55, kept as fields and overwritten for each
        /// subkey.
        /// </summary>
        String progid = "";
        String VersionIndependentProgID = "";
        String objstr2 = "";
        String clsidVal = "";
        String curverVal = "";
        String curverClsidVal = "";
        int val1count;
        bool isblank;

        /// <summary>
        /// Validator objects used by the loop rules. For each subkey the code calls a load method
        /// with the keys and the subkey name, and then validationThis on the same object, always in
        /// that order.
        /// </summary>
        valiHkcr valhkcr1 = valiHkcr.Instance();
        valiHkcrClsid valhkcrclsid1 = valiHkcrClsid.Instance();
        valiHkcrClsidLocalServer32 valiHkcrClsidLocalServer32_1 = valiHkcrClsidLocalServer32.Instance();
        valiHkcrClsidInprocServer32 ValiHkcrClsidInprocServer32_1 = valiHkcrClsidInprocServer32.Instance();
        valiHkcrClsidMergedFolder ValiHkcrClsidMergedFolder_1 = valiHkcrClsidMergedFolder.Instance();
        valiHkcrClsidInstanceInitPropertyBag ValiHkcrClsidInstanceInitPropertyBag_1 = valiHkcrClsidInstanceInitPropertyBag.Instance();
        valiHkcrClsidShell valiHkcrClsidShell_1 = valiHkcrClsidShell.Instance();
        valiHkcrClsidProgid valiHkcrClsidProgid_1 = valiHkcrClsidProgid.Instance();
        valiHkcrClsidVerProgid valiHkcrClsidVerProgid_1 = valiHkcrClsidVerProgid.Instance();
        valiHkcrClsidImplementedCategories valiHkcrClsidImplementedCategories_1 = valiHkcrClsidImplementedCategories.Instance();
        valiHkcrClsidVersion valiHkcrClsidVersion_1 = valiHkcrClsidVersion.Instance();
        valiHkcrClsidTypelib valiHkcrClsidTypelib_1 = valiHkcrClsidTypelib.Instance();
        valiHkcrExtensions ValiHkcrExtensions_1 = valiHkcrExtensions.Instance();
        valiHkcrExtensionsShell valiHkcrExtensionsShell_1 = valiHkcrExtensionsShell.Instance();
        valiHkcrProgid valiHkcrProgid_1 = valiHkcrProgid.Instance();
        valiHkcrProgidClsid valiHkcrProgidClsid_1 = valiHkcrProgidClsid.Instance();
        valiHkcrProgidCurver valiHkcrProgidCurver_1 = valiHkcrProgidCurver.Instance();
        valiHkcrProgidShell valiHkcrProgidShell_1 = valiHkcrProgidShell.Instance();
        valiHkcrApplications valiHkcrApplications_1 = valiHkcrApplications.Instance();


        /// <summary>
        /// Runs one pass in the current view: applies each selected number directly, then runs the
        /// three subkey walks for whatever those numbers queued, and returns every error line
        /// joined together, or "" when nothing failed.
        /// </summary>
        public String regFunc10()
        {
            // Work mode, so each case's registry-changing block runs; regFuncScore leaves this
            // flag set to true.
            this.ItemScoreMode = false;
            String errDesc = "";

            
            // A number that throws is recorded and skipped, so one failing rule does not stop the
            // ones after it; whatever it changed before throwing stays changed.
            foreach (int selectedNum in nSelectArr)
            {
                try
                {
                    regFunc(selectedNum);
                }
                catch (Exception ex)
                {
                    // Each error line has the hive name, the selection number and fixed text, then
                    // the exception message in parentheses when it is not empty, and ends with a
                    // newline.
                    errDesc = errDesc + "hkcr " + selectedNum + "행에서 건너뛰었습니다";
                    if (!ex.Message.Equals(""))
                    {
                        errDesc = errDesc + "(" + ex.Message + ")";
                    }
                
                    errDesc += Environment.NewLine;
                    continue;
                }
            }
            // The walks run only after every direct rule has run, in the order loop1, loop2,
            // loop3. Their arguments are the handles opened by the latest initHKCRkey call, so
            // they use the same view as the pass; each walk returns "" at once when its queue is
            // empty.
            errDesc += this.loop1Step1(hkcr);
            errDesc += this.loop2Step1(hkcr, clsid);

            // Read-only handle to HKCR\applications in the current view; loop3Step1 enumerates its
            // subkeys.
            errDesc += this.loop3Step1(hkcr, hkcr.OpenSubKey("applications"));
            
            return errDesc;
        }
        /// <summary>
        /// Full repair run over the selections, which returns all error text from every pass. On a
        /// 64-bit process the 64-bit view is handled before the 32-bit view, and the second pass's
        /// errors are appended after the first pass's.
        /// </summary>
        public String regFunc1()
        {
            this.ItemScoreMode = false;
            // Runs before any pass, ahead of the first initHKCRkey call.
            cleanRegkeys();
            String errDesc = "";
            // A 32-bit process sees only the Registry32 view, so it makes one pass with
            // is64operation false.
            if (!Environment.Is64BitProcess)
            {
                is64operation = false;
                errDesc = regFunc10();
            }
            else
            {
                is64operation = true;
                errDesc = regFunc10();
                // Empties the deferred lists, so the 32-bit pass does not queue each loop rule twice.
                this.Loop1Arr = new ArrayList();
                this.Loop2Arr = new ArrayList();
                this.Loop3Arr = new ArrayList();
                is64operation = false;
                errDesc += regFunc10();
            }

            // Empties the queues after the last pass, so the next call to regFunc1 or regFunc10
            // starts with nothing left over.
            this.Loop1Arr = new ArrayList();
            this.Loop2Arr = new ArrayList();
            this.Loop3Arr = new ArrayList();
            return errDesc;
        }


        /// <summary>
        /// Returns the score of one rule number without changing the registry. ItemScoreMode makes
        /// every case skip its registry-changing block, so the result is the itemScore the matching
        /// case assigns. It is 0 for cases 74 to 100, which set nothing, and for numbers with no
        /// case, because itemScore is reset here first. regFunc still opens the HKCR handles and
        /// prepares sqlman. ItemScoreMode stays true afterwards.
        /// </summary>
        public int regFuncScore(int nSelect, int mode1)
        {
            this.ItemScoreMode = true;
            itemScore = 0;
            desc1 = "";
            optionalYn = false;
            regFunc(nSelect);
            return itemScore;
        }

        /// <summary>
        /// Reopens hkcr from the ClassesRoot base key in the view chosen by is64operation:
        /// Registry32 when it is false, Registry64 when it is true. Then it opens clsid and appid
        /// under that hkcr with write access. regFunc and each walk call it first, so every rule
        /// uses the handles of the pass being run.
        /// </summary>
        private void initHKCRkey()
        {
            
            if (!is64operation)
            {
                hkcr = Microsoft.Win32.RegistryKey.OpenBaseKey(
                Microsoft.Win32.RegistryHive.ClassesRoot,
                Microsoft.Win32.RegistryView.Registry32);
            }
            else
            {
                hkcr = Microsoft.Win32.RegistryKey.OpenBaseKey(
                Microsoft.Win32.RegistryHive.ClassesRoot,
                Microsoft.Win32.RegistryView.Registry64);
            }

            // If CLSID cannot be opened writable, this throws, and regFunc10 or the caller sees
            // the exception before any case runs.
            clsid = hkcr.OpenSubKey("clsid", true);
            appid = hkcr.OpenSubKey("appid", true);
            
        }

        /// <summary>
        /// Runs or scores a single rule number against the current view. Rules that work subkey by
        /// subkey only add the number to a queue here; the walks apply them later.
        /// </summary>
        public void regFunc(int nSelect)
        {
            initHKCRkey();
            regKeyLarge = "hkcr";
            // Every call prepares sqlman with the hive name and the number as text. Cases 38, 58
            // and 60 read table rows without a setup of their own, so they depend on this call.
            sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
            switch (nSelect)
            {
                // Only queued: in work mode, loop3Step1 later runs the applications validator on
                // every subkey of HKCR\applications.
                case 0:
                itemScore = 80;
                desc1 = "applications total loop";
                if (!ItemScoreMode) 
                {
                    loop3Arr.Add(nSelect);
                    
                }
                
                break;

                // Only queued: loop1Step2 rule 1 later runs six validators on every top-level HKCR
                // key.
                case 1:
                itemScore = 90;
                desc1 = "hkcr total loop";
                if (!ItemScoreMode) 
                {
                
                    loop1Arr.Add(nSelect);
                }
                break;

                // If the instance key is missing, OpenSubKey returns null and SetValue throws
                // NullReferenceException, which regFunc10 turns into an error line.
                case 2:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    regkey2 = clsid;
                    regkey = regkey2.OpenSubKey("{083863F1-70DE-11D0-BD40-00A0C911CE86}\\Instance\\{6BC1CFFA-8FC1-4261-AC22-CFB4CC38DB50}", true);
                    regkey.SetValue("FriendlyName", "Video Renderer2");
                }
                break;
                case 3:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // Ownership and full control are granted before the writable open, because
                    // OpenSubKey with writable true throws SecurityException when the key's ACL
                    // denies writing.
                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{F0291081-E87C-4E07-97DA-A0A03761E586}");
                    regkey = clsid.OpenSubKey("{F0291081-E87C-4E07-97DA-A0A03761E586}", true);
                    regkey.SetValue("", "Drawing2");
                    regkey.Flush();
                    regkey.Close();
                }
                break;
                case 4:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // A subkey named VersionIndependentProdID, if present, is deleted after the
                    // ACL change. Then VersionIndependentProgID is created or opened and its
                    // default value is set; CreateSubKey returns the existing key when there is
                    // one.
                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{FF658520-21A7-4AE1-A72A-D5A2D937138C}");
                    regkey2 = clsid.OpenSubKey("{FF658520-21A7-4AE1-A72A-D5A2D937138C}", true);
                    if (regkey2.OpenSubKey("VersionIndependentProdID") != null)
                    {
                        regUtilCls.setAdministratorsOwnerAndFullControl(regkey2, "VersionIndependentProdID");
                        regkey2.DeleteSubKey("VersionIndependentProdID", false);
                    }
                    regkey3 = regkey2.CreateSubKey("VersionIndependentProgID");

                    regkey3.SetValue("", "Microsoft.Panorama.Shell.Metadata");

                }
                break;
                case 5:
                // Only queued: loop2Step2 rule 5 later runs eleven validators on every CLSID
                // subkey.
                itemScore = 90;
                desc1="clsid total loop";
                if (!ItemScoreMode)
                {
                    
                    loop2Arr.Add(nSelect);
                }
                

                break;
                case 6:
                itemScore = 90;
                if (!ItemScoreMode)
                {

                    // Makes sure SystemFileAssociations has a "compressed" subkey. Then it removes
                    // PerceivedType, Content Type and the default value from every association
                    // subkey that has them.
                    regkey = hkcr.OpenSubKey("SystemFileAssociations", true);
                    if (regkey.OpenSubKey("compressed") == null)
                    {
                        regkey.CreateSubKey("compressed");
                    }
                    // "none" is the missing marker, so a value whose text is literally "none" is
                    // treated as absent and kept. After the first deletion, regkey2 stays a
                    // writable handle, and the later GetValue checks read through it.
                    foreach (String sub1 in regkey.GetSubKeyNames())
                    {
                        regkey2 = regkey.OpenSubKey(sub1);
                        objstr = regkey2.GetValue("PerceivedType", "none").ToString();
                        if (!objstr.Equals("none"))
                        {
                            regUtilCls.setAdministratorsOwnerAndFullControl(regkey, sub1);
                            regkey2 = regkey.OpenSubKey(sub1, true);
                            regkey2.DeleteValue("PerceivedType", false);
                        }
                        objstr = regkey2.GetValue("Content Type", "none").ToString();
                        if (!objstr.Equals("none"))
                        {
                            regUtilCls.setAdministratorsOwnerAndFullControl(regkey, sub1);
                            regkey2 = regkey.OpenSubKey(sub1, true);
                            regkey2.DeleteValue("Content Type", false);
                        }
                        objstr = regkey2.GetValue("", "none").ToString();
                        if (!objstr.Equals("none"))
                        {
                            regUtilCls.setAdministratorsOwnerAndFullControl(regkey, sub1);
                            regkey2 = regkey.OpenSubKey(sub1, true);
                            regkey2.DeleteValue("", false);
                        }
                    }

                }
                break;
                case 7:
                itemScore = 90;
                if (!ItemScoreMode)
                {
                    // Rows name full HKCR paths; the prefix is removed so each path resolves under
                    // the hkcr of the current view.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\","");
                        if (hkcr.OpenSubKey(srd.RegKey) != null)
                        {
                            regkey = hkcr.OpenSubKey(srd.RegKey);
                            // Only a default value that is present and stored as REG_BINARY is
                            // deleted. A string default stays, and a key without a default is
                            // skipped.
                            if (!regkey.GetValue("", "").Equals(""))
                            {
                                if (regkey.GetValueKind("").Equals(Microsoft.Win32.RegistryValueKind.Binary))
                                {
                                    regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                    regkey = hkcr.OpenSubKey(srd.RegKey, true);
                                    regkey.DeleteValue("", false);
                                }

                            }
                        }
                    }

                }

                break;
                case 8:
                itemScore = 70;
                if (!ItemScoreMode)
                {
                    // For each of the two InProcServer32 keys, a value named ThreadModel is
                    // removed if present and ThreadingModel is written as "Free". A missing key
                    // makes the writable open return null and the next call throw.
                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{3e83c6bd-8ef0-491c-b4a8-8853e9973829}\\InProcServer32");
                    regkey2 = clsid.OpenSubKey("{3e83c6bd-8ef0-491c-b4a8-8853e9973829}\\InProcServer32", true);
                    regkey2.DeleteValue("ThreadModel", false);
                    regkey2.SetValue("ThreadingModel", "Free");
                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{b21858c6-9711-4257-99c8-5c0084bebce1}\\InProcServer32");
                    regkey2 = clsid.OpenSubKey("{b21858c6-9711-4257-99c8-5c0084bebce1}\\InProcServer32", true);
                    regkey2.DeleteValue("ThreadModel", false);
                    regkey2.SetValue("ThreadingModel", "Free");
                }
                break;
                case 9:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // The default value of this one category subkey is removed only when that
                    // subkey exists.
                    if (clsid.OpenSubKey("{0006F023-0000-0000-C000-000000000046}\\Implemented Categories\\{7DD95802-9882-11CF-9FA9-00AA006C42C4}") != null)
                    {
                        regkey = clsid.OpenSubKey("{0006F023-0000-0000-C000-000000000046}\\Implemented Categories\\{7DD95802-9882-11CF-9FA9-00AA006C42C4}", true);
                        regkey.DeleteValue("", false);
                    }

                    // Gathers every category GUID found under any CLSID's Implemented Categories,
                    // once each. The names are upper-cased because ArrayList.Contains compares
                    // case-sensitively, so {abc} and {ABC} from two CLSIDs become the single entry
                    // "{ABC}".
                    ArrayList categoryGuids = new ArrayList();

                    foreach (String sub1 in clsid.GetSubKeyNames())
                    {
                        regkey = clsid.OpenSubKey(sub1 + "\\Implemented Categories");
                        if (regkey!=null)
                        {
                            foreach (string subsub1 in regkey.GetSubKeyNames()) {
                                if (!categoryGuids.Contains(subsub1.ToUpper()))
                                {
                                    categoryGuids.Add(subsub1.ToUpper());
                                }
                            }
                        }
                    }
                    // Each gathered name that starts with "{" and has no key under Component
                    // Categories gets one, with a value named "409" set to "unknown". Registry
                    // name lookup ignores case, so the upper-cased names still find existing keys.
                    regkey2 = hkcr.OpenSubKey("Component Categories", true);
                    foreach (string sub1 in categoryGuids)
                    {
                        if (sub1.StartsWith("{"))
                        {
                            regkey3 = regkey2.OpenSubKey(sub1);
                            if (regkey3 == null)
                            {
                                regkey3 = regkey2.CreateSubKey(sub1);
                                regkey3.SetValue("409", "unknown");
                            }
                        }
                    }
                }
                break;
                case 10:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // Rows for this number carry HKEY_LOCAL_MACHINE paths; only that prefix is
                    // removed before the path is resolved under hkcr.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_LOCAL_MACHINE\\","");
                        if (hkcr.OpenSubKey(srd.RegKey) != null)
                        {
                            // A writable open throws when the ACL denies write access. The catch
                            // grants ownership and full control and retries; a second failure
                            // propagates to regFunc10.
                            try
                            {
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }
                            catch (Exception e1)
                            {
                                regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }

                            // Creates the progid subkey when it is missing, then reopens it
                            // writable, because the handle from CreateSubKey is not kept.
                            regkey2 = regkey.OpenSubKey("progid");
                            if (regkey2 == null)
                            {
                                regkey.CreateSubKey("progid");
                            }
                            regkey2 = regkey.OpenSubKey("progid", true);
                            // Only the exact text "reg_expand_sz" selects REG_EXPAND_SZ. Otherwise
                            // SetValue infers the kind from RegValue's runtime type, so a string
                            // becomes REG_SZ.
                            if (srd.RegValueKind!=null && srd.RegValueKind.Equals("reg_expand_sz"))
                            {
                                regkey2.SetValue(srd.RegName, srd.RegValue, Microsoft.Win32.RegistryValueKind.ExpandString);
                            }
                            else
                            {
                                regkey2.SetValue(srd.RegName, srd.RegValue);
                            }
                            
                        }
                    }
                }
                break;
                case 11:
                    itemScore = 90;
                if (!ItemScoreMode)
                {
                    // Hands the whole table step to sqlman with the HKCR prefix and a null third
                    // argument; cases 27, 32 and 62 pass is64operation as "True" or "False"
                    // instead.
                    sqlman.setCommonSetRegistryTableData(hkcr,"HKEY_CLASSES_ROOT\\",null);
                }
                    
                    break;
                case 12:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    
                    // Only queued: loop2Step2 rule 12 later aligns each CLSID's Version with a
                    // version that its type library actually has.
                    loop2Arr.Add(nSelect);
                }
                    
                    break;
                case 13:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // Deletes the NoOpen value from each listed key that exists, using the same
                    // writable-open fallback as case 10. A key without the value is left as it is,
                    // because throwOnMissingValue is false.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\","");
                        regkey = hkcr.OpenSubKey(srd.RegKey);
                        if (regkey != null)
                        {
                            try
                            {
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }
                            catch (Exception e1)
                            {
                                regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }
                            regkey.DeleteValue("NoOpen", false);
                        }
                    }
                }
                    break;
                case 14:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // No prefix is removed and there is no existence check, so a row whose key
                    // does not open makes DeleteValue throw on null. That ends the case for the
                    // remaining rows, and regFunc10 records it.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        regkey = hkcr.OpenSubKey(srd.RegKey, true);
                        regkey.DeleteValue("NoRecentDocs", false);
                    }
                }
                    break;
                case 15:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // The nested subtree, a key under its own CLSID name, is removed only when
                    // present; ownership is granted first so the deletion is permitted.
                    regkey = clsid.OpenSubKey("{8601319a-d7cf-40f3-9025-7f77125453c6}\\{8601319a-d7cf-40f3-9025-7f77125453c6}");
                    if (regkey != null)
                    {
                        regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{8601319a-d7cf-40f3-9025-7f77125453c6}\\{8601319a-d7cf-40f3-9025-7f77125453c6}");
                        clsid.DeleteSubKeyTree("{8601319a-d7cf-40f3-9025-7f77125453c6}\\{8601319a-d7cf-40f3-9025-7f77125453c6}", false);
                    }
                }
                    break;
                case 16:
                itemScore = 70;
                if (!ItemScoreMode)
                {
                    // Runs only in the 64-bit pass. It removes AlwaysShowExt from the "*" key and
                    // then every value that AllFilesystemObjects also defines; a value "*" lacks
                    // is ignored.
                    if (is64operation)
                    {
                        regkey = hkcr.OpenSubKey("*", true);
                        regkey.DeleteValue("AlwaysShowExt", false);

                        regkey2 = hkcr.OpenSubKey("AllFilesystemObjects", true);
                        // Value names come from AllFilesystemObjects but are deleted from "*",
                        // which still points at HKCR\*. For example, a value X set on both keys is
                        // removed from "*" only.
                        foreach (string valuename1 in regkey2.GetValueNames())
                        {
                            regkey.DeleteValue(valuename1, false);
                        }


                        // Removes from "*" every context-menu and property-sheet handler subkey
                        // whose name also exists under AllFilesystemObjects. A name that "*" lacks
                        // is skipped, because throwOnMissingSubKey is false.
                        regkey = hkcr.OpenSubKey("*\\shellex\\ContextMenuHandlers", true);
                        regkey2 = hkcr.OpenSubKey("AllFilesystemObjects\\shellex\\ContextMenuHandlers", true);
                        foreach (String sub1 in regkey2.GetSubKeyNames())
                        {
                            regkey.DeleteSubKeyTree(sub1, false);
                        }
                        regkey = hkcr.OpenSubKey("*\\shellex\\PropertySheetHandlers", true);
                        regkey2 = hkcr.OpenSubKey("AllFilesystemObjects\\shellex\\PropertySheetHandlers", true);
                        foreach (String sub1 in regkey2.GetSubKeyNames())
                        {
                            regkey.DeleteSubKeyTree(sub1, false);
                        }
                    }
                }
                    break;
                case 17:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // Removes the Interface subtree under this CLSID when present, without an
                    // ownership change, so an ACL that refuses the deletion throws to regFunc10.
                    regkey = clsid.OpenSubKey("{AAEC1DAE-CC06-4DA4-B762-56A76FD4B2FF}\\Interface");
                    if (regkey != null)
                    {
                        clsid.DeleteSubKeyTree("{AAEC1DAE-CC06-4DA4-B762-56A76FD4B2FF}\\Interface", false);
                    }
                }
                    break;
                // Cases that only set itemScore to 0 do nothing else in either mode; the inner
                // break ends the case just as the outer one does.
                case 18:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }

                break;
                case 19:
                itemScore = 60;
                if (!ItemScoreMode)
                {
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        // Rows carry HKEY_LOCAL_MACHINE paths with the prefix removed. A key that
                        // is missing from the current view is skipped.
                        srd.RegKey = srd.RegKey.Replace("HKEY_LOCAL_MACHINE\\","");
                        if (hkcr.OpenSubKey(srd.RegKey) != null) {
                            try
                            {
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }
                            catch (Exception e1)
                            {
                                regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }

                            // The key's default value is read as a ProgID name for the curver
                            // lookup below. For example, a default of "txtfile" leads to
                            // HKCR\txtfile\curver.
                            objstr = regkey.GetValue("","").ToString();

                            // An empty table value is filled from the curver default of the ProgID
                            // named by this key's default value. If that curver is missing or has
                            // no default, the row is skipped.
                            if (srd.RegValue == null || srd.RegValue.Equals(""))
                            {
                                regkey2 = hkcr.OpenSubKey(objstr + "\\curver");
                                if (regkey2 == null || regkey2.GetValue("", "none").ToString().Equals("none"))
                                {
                                    continue;
                                }

                                srd.RegValue = regkey2.GetValue("", "none").ToString();
                            }

                            if (srd.RegValueKind != null && srd.RegValueKind.Equals("reg_expand_sz"))
                            {
                                regkey.SetValue(srd.RegName, srd.RegValue, Microsoft.Win32.RegistryValueKind.ExpandString);
                            }
                            else
                            {
                                regkey.SetValue(srd.RegName, srd.RegValue);
                            }
                        }
                    }
                }
                    break;
                case 20:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // Runs only in the 64-bit pass. It deletes every SystemFileAssociations\.ext
                    // subkey that has no matching top-level HKCR\.ext key, so for example
                    // SystemFileAssociations\.abc goes when HKCR\.abc is absent.
                    if (is64operation)
                    {
                        regkey = hkcr.OpenSubKey("SystemFileAssociations", true);
                        foreach (String sub1 in regkey.GetSubKeyNames())
                        {
                            if (sub1.StartsWith("."))
                            {
                                regkey2 = hkcr.OpenSubKey(sub1);
                                if (regkey2 == null)
                                {
                                    regkey.DeleteSubKeyTree(sub1, false);
                                }
                            }
                        }


                    }

                }
                    break;
                case 21:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // Removes AlwaysShowExt from HKCR\Directory; an absent value is ignored.
                    regkey = hkcr.OpenSubKey("Directory", true);
                    regkey.DeleteValue("AlwaysShowExt", false);

                }
                    break;
                case 22:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                // Does nothing in either mode: whichever way the condition goes, the only effect
                // is to leave the case.
                case 23:
                itemScore = 0;
                if (!ItemScoreMode && !is64operation)
                {
                    break;
                }
                break;
                case 24:
                itemScore = 90;
                if (!ItemScoreMode)
                {
                    // For each listed key that exists and can be opened writable, duplicate
                    // property names are removed from its "prop:" values.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\","");
                        regkey = hkcr.OpenSubKey(srd.RegKey);
                        if (regkey != null)
                        {
                            try
                            {
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }
                            catch (Exception e1)
                            {
                                // Unlike other cases, a refused writable open is not retried with
                                // an ownership grant; the row is skipped and no error line is
                                // written.
                                continue;
                            }

                            removeDupProp(regkey);
                        }

                    }
                }
                    break;
                case 25:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // Runs only in the 64-bit pass. For each listed key without a clsid subkey, it
                    // grants ownership on the key, creates the subkey and writes the row's value
                    // there. Keys that already have clsid keep their value.
                    if (is64operation)
                    {
                        sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                        foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                        {
                            srd.RegKey = srd.RegKey.Replace("HKEY_LOCAL_MACHINE\\","");
                            srd.RegKey = srd.RegKey + "";
                            if (hkcr.OpenSubKey(srd.RegKey+"\\"+"clsid") == null)
                            {
                                regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                regkey = hkcr.CreateSubKey(srd.RegKey + "\\" + "clsid");
                                if (srd.RegValueKind != null && srd.RegValueKind.Equals("reg_expand_sz"))
                                {
                                    regkey.SetValue(srd.RegName, srd.RegValue, Microsoft.Win32.RegistryValueKind.ExpandString);
                                }
                                else
                                {
                                    regkey.SetValue(srd.RegName, srd.RegValue);
                                }
                            }
                        }
                    }
                }
                    break;
                case 26:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }

                    break;
                case 27:
                    itemScore = 90;
                    if (!ItemScoreMode)
                    {
                        // Same table step as case 11, but the third argument tells sqlman which
                        // view this pass uses.
                        sqlman.setCommonSetRegistryTableData(hkcr, "HKEY_CLASSES_ROOT\\", is64operation+"");
                    }
                    break;
                case 28:
                itemScore = 70;
                if (!ItemScoreMode)
                {
                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{687529e6-4d36-4336-88ea-94b03d16aa4b");
                    clsid.DeleteSubKey("{687529e6-4d36-4336-88ea-94b03d16aa4b", false);

                    regkey2 = clsid.OpenSubKey("{687529e6-4d36-4336-88ea-94b03d16aa4b}", true);

                    regkey2.SetValue("", "Device Pairing Container");

                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{6011C1F5-A2E0-491A-83CD-D4C5CBA72B73");
                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{6011C1F5-A2E0-491A-83CD-D4C5CBA72B73\\InProcServer32");
                    clsid.DeleteSubKeyTree("{6011C1F5-A2E0-491A-83CD-D4C5CBA72B73", false);

                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{C0EFA91A-EEB7-41C7-97FA-F0ED645EFB24}\\MiscStatus");
                    regkey = clsid.OpenSubKey("{C0EFA91A-EEB7-41C7-97FA-F0ED645EFB24}\\MiscStatus", true);

                    if (regkey.OpenSubKey("1") == null)
                    {
                        regkey2 = regkey.CreateSubKey("1");
                        regkey2.SetValue("", "131473");
                    }

                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{C0EFA91A-EEB7-41C7-97FA-F0ED645EFB245}\\MiscStatus\\1");
                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{C0EFA91A-EEB7-41C7-97FA-F0ED645EFB245}\\MiscStatus");
                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{C0EFA91A-EEB7-41C7-97FA-F0ED645EFB245}");
                    clsid.DeleteSubKeyTree("{C0EFA91A-EEB7-41C7-97FA-F0ED645EFB245}", false);

                }
                    break;
                case 29:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                    break;
                case 30:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // Deletes the whole subtree of each listed key that exists; ownership is
                    // granted on the top key first.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\","");
                        regkey = hkcr.OpenSubKey(srd.RegKey);
                        if (regkey != null)
                        {
                            regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                            hkcr.DeleteSubKeyTree(srd.RegKey,false);
                            
                        }
                    }
                }
                break;
                case 31:
                itemScore = 90;
                if (!ItemScoreMode)
                {
                    // Sets each listed key's default value to the row's value. The kind is
                    // inferred from the value's runtime type, so RegValueKind is not consulted.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\","");
                        regkey = hkcr.OpenSubKey(srd.RegKey);
                        if (regkey != null)
                        {
                            regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                            regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            regkey.SetValue("", srd.RegValue);
                            
                        }
                    }
                }
                break;
                case 32:
                    itemScore = 50;
                    if (!ItemScoreMode)
                    {
                        sqlman.setCommonSetRegistryTableData(hkcr, "HKEY_CLASSES_ROOT\\", is64operation + "");
                    }
                    break;
                case 33:
                    itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                    break;
                case 34:
                itemScore = 70;
                if (!ItemScoreMode)
                {
                    // For each listed key that has VersionIndependentProgID but no ProgID, the
                    // independent name is moved into a new ProgID subkey. Empty defaults are left
                    // alone.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\","");
                        regkey = hkcr.OpenSubKey(srd.RegKey);
                        if (regkey != null)
                        {
                            
                            regkey2 = regkey.OpenSubKey("VersionIndependentProgID");
                            regkey3 = regkey.OpenSubKey("ProgID");
                            // For example, a key whose VersionIndependentProgID default is
                            // "App.Doc" and which has no ProgID ends with ProgID set to "App.Doc"
                            // and no VersionIndependentProgID subkey.
                            if (regkey2!=null && regkey3 == null)
                            {
                                objstr = regkey2.GetValue("", "").ToString();
                                if (!objstr.Equals(""))
                                {
                                    regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                    regkey = hkcr.OpenSubKey(srd.RegKey,true);
                                    regkey3 = regkey.CreateSubKey("ProgID");
                                    regkey3.SetValue("", objstr);
                                    regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "VersionIndependentProgID");
                                    regkey.DeleteSubKeyTree("VersionIndependentProgID", false);

                                }
                            }
                            
                        }
                    }
                }
                break;
                case 35:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 36:
                itemScore = 70;
                if (!ItemScoreMode)
                {
                    // Deletes a top-level HKCR key named like this GUID, and then makes sure the
                    // matching CLSID entry has a ProgID subkey. An existing ProgID is kept
                    // unchanged.
                    regkey = hkcr.OpenSubKey("{2C256447-3F0D-4CBB-9D12-575BB20CDA0A}");
                    regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "ProgID");
                    hkcr.DeleteSubKeyTree("{2C256447-3F0D-4CBB-9D12-575BB20CDA0A}", false);

                    regUtilCls.setAdministratorsOwnerAndFullControl(clsid, "{2C256447-3F0D-4CBB-9D12-575BB20CDA0A}");
                    regkey = clsid.OpenSubKey("{2C256447-3F0D-4CBB-9D12-575BB20CDA0A}", true);
                    if (regkey.OpenSubKey("ProgID") == null)
                    {
                        regkey2 = regkey.CreateSubKey("ProgID");
                        regkey2.SetValue("", "FaultrepElevatedDataCollection");
                    }
                }
                    break;
                case 37:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }

                break;
                case 38:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // Runs only on a 64-bit OS, in either pass. Rows come from the setup at the
                    // start of regFunc, since this case makes none of its own.
                    if (Environment.Is64BitOperatingSystem)
                    {
                        foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                        {
                            srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\", "");
                            regkey = hkcr.OpenSubKey(srd.RegKey);
                            if (regkey != null)
                            {
                                regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                                // A null value name becomes "", so SetValue writes the key's
                                // default value. The kind is REG_EXPAND_SZ whatever RegValueKind
                                // says.
                                if (srd.RegName == null)
                                {
                                    srd.RegName = "";
                                }
                                regkey.SetValue(srd.RegName, srd.RegValue, Microsoft.Win32.RegistryValueKind.ExpandString);

                            }
                        }

                    }
                }
                    break;
                case 39:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // Queued only in the 64-bit pass. In the 32-bit pass number 39 only sets its
                    // score.
                    if (is64operation)
                    {
                        
                        loop2Arr.Add(nSelect);
                        
                    }
                }
                    break;
                case 40:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 41:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 42:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 43:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // Runs only in the 64-bit pass. The LocalServer32 default is lower-cased and
                    // "\syswow64\" is turned into "\system32\". The change is written only when
                    // the new path names an existing file, so c:\windows\syswow64\a.exe becomes
                    // c:\windows\system32\a.exe only if that file exists.
                    if (is64operation)
                    {
                        regkey = clsid.OpenSubKey("{DC7A02CD-2E47-406C-BA5A-B08EC00C4238}");
                        regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "LocalServer32");
                        regkey = clsid.OpenSubKey("{DC7A02CD-2E47-406C-BA5A-B08EC00C4238}\\LocalServer32", true);
                        objstr = regkey.GetValue("").ToString().ToLower();
                        String system32Path = objstr.Replace("\\syswow64\\", "\\system32\\");
                            
                        fi = new FileInfo(system32Path);
                        if (fi.Exists)
                        {
                            regkey.SetValue("", system32Path);
                        }
                    }
                }
                    break;
                case 44:
                itemScore = 70;
                if (!ItemScoreMode)
                {
                    // Runs only in the 32-bit pass on a 64-bit OS, and reads CLSIDs through
                    // hkcrwow6432node instead of the view-bound clsid handle.
                    if (!is64operation)
                    {
                        if (Environment.Is64BitOperatingSystem)
                        {
                            regkey = hkcrwow6432node.OpenSubKey("clsid");
                            objstr2 = "";

                            // The CLSIDs whose LocalServer32 paths are redirected; an entry
                            // missing from the key, or lacking LocalServer32, is skipped.
                            String[] localServerClsids = new String[] { "{00f2b433-44e4-4d88-b2b0-2698a0a91dba}" ,
                            "{046AEAD9-5A27-4D3C-8A67-F82552E0A91B}" ,
                            "{24AC8F2B-4D4A-4C17-9607-6A4B14068F97}" ,
                            "{2B32ECC3-C3BB-4701-82BB-EB7FE370D999}" ,
                            "{2F93C02D-77F9-46B4-95FB-8CBB81EEB62C}" ,
                            "{3eef301f-b596-4c0b-bd92-013beafce793}" ,
                            "{515980c3-57fe-4c1e-a561-730dd256ab98}",
                            "{549e57e9-b362-49d1-b679-b64d510efe4b}" ,
                            "{5848A73D-E9C2-499E-BB92-887CABCB2BD6}" ,
                        "{722b3793-5367-4446-b6bb-db89b05c1f24}",
                        "{995C996E-D918-4a8c-A302-45719A6F4EA7}",
                        "{9a97f12a-6b73-4dc4-b3c1-e9244c03adac}",
                        "{9aa46009-3ce0-458a-a354-715610a075e6}",
                        "{BF8841C9-378A-4CAD-B4FC-5091366CBC0D}",
                        "{c08afd90-f2a1-11d1-8455-00a0c91f3880}",
                        "{c82192ee-6cb5-4bc0-9ef0-fb818773790a}",
                        "{F2506CD7-82C2-43D9-A1D3-F85F5EFE7D09}",
                        "{fb479c02-9ec4-4fed-8599-debe037452cb}",
                        "{FFB8655F-81B9-4fce-B89C-9A6BA76D13E7}"};
                            foreach (String keynameStr in localServerClsids)
                            {
                                regkey2 = regkey.OpenSubKey(keynameStr);
                                if (regkey2 != null)
                                {
                                    regkey3 = regkey2.OpenSubKey("LocalServer32");
                                    if (regkey3 != null)
                                    {
                                        objstr = regkey3.GetValue("", "none").ToString();
                                        // Contains and Replace compare case-sensitively, so only
                                        // the exact text "\System32\" matches.
                                        // C:\Windows\System32\a.exe becomes
                                        // C:\Windows\syswow64\a.exe, with no file-existence check,
                                        // and ServerExecutable gets the same change when present.
                                        if (!objstr.Equals("none") && objstr.Contains("\\System32\\"))
                                        {
                                            objstr2 = objstr.Replace("\\System32\\", "\\syswow64\\");
                                            regUtilCls.setAdministratorsOwnerAndFullControl(regkey2, "LocalServer32");
                                            regkey3 = regkey2.OpenSubKey("LocalServer32", true);
                                            regkey3.SetValue("", objstr2);
                                            objstr = regkey3.GetValue("ServerExecutable", "none").ToString();
                                            if (!objstr.Equals("none"))
                                            {
                                                objstr2 = objstr.Replace("\\System32\\", "\\syswow64\\");
                                                regkey3.SetValue("ServerExecutable", objstr2);
                                            }

                                        }


                                    }
                                }

                            }
                        }
                    }

                }
                break;
                case 45:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // Runs only in the 32-bit pass. It reads value "3.0" from VersionList under
                    // clsid32; a missing value makes ToString on null throw to regFunc10.
                    if (!is64operation)
                    {
                        regkey = clsid32.OpenSubKey("{2933BF90-7B36-11D2-B20E-00C04F983E60}");
                        regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "VersionList");
                        regkey2 = regkey.OpenSubKey("VersionList", true);
                        objstr = regkey2.GetValue("3.0").ToString().ToLower();
                        // The lower-cased path has "\system32\" turned into "\syswow64\", and it
                        // is written back only if that file exists.
                        String syswow64Path = objstr.Replace("\\system32\\", "\\syswow64\\");
                        try
                        {

                            // If FileInfo rejects the text as a path, the break leaves the case
                            // without writing anything.
                            fi = new FileInfo(syswow64Path);
                        }
                        catch (Exception e7) { 
                            break; 
                        }
                        if (fi.Exists)
                        {
                            regkey2.SetValue("3.0", syswow64Path);
                        }
                    }
                }
                break;

                case 46:
                itemScore = 70;
                desc1 = "maintenance (AutoConvertTo cleansing, office)";
                if (!ItemScoreMode)
                {
                    
                    // Only queued: loop2Step2 rule 46 later removes AutoConvertTo from each CLSID
                    // that also has TreatAs.
                    loop2Arr.Add(nSelect);
                }

                

                break;
                case 47:
                itemScore = 40;
                if (!ItemScoreMode)
                {
                    // Each row's path, with the HKEY_LOCAL_MACHINE prefix removed, gets "\curver"
                    // appended; the row's value is written into that curver key when it exists,
                    // with the writable-open fallback of case 10.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_LOCAL_MACHINE\\","");
                        srd.RegKey = srd.RegKey + "\\" + "curver";
                        if (hkcr.OpenSubKey(srd.RegKey) != null)
                        {
                            try
                            {
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }
                            catch (Exception e7) {
                                regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }
                            if (srd.RegValueKind != null && srd.RegValueKind.Equals("reg_expand_sz"))
                            {
                                regkey.SetValue(srd.RegName, srd.RegValue, Microsoft.Win32.RegistryValueKind.ExpandString);
                            }
                            else
                            {
                                regkey.SetValue(srd.RegName, srd.RegValue);
                            }
                        }
                    }
                }
                    break;
                case 48:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }

                break;
                case 49:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }

                break;
                case 50:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // Category CLSIDs whose Instance subkeys are pruned: an instance whose clsid
                    // value names a CLSID missing from the current view is deleted with its
                    // subtree.
                    string[] categoryClsids = new String[] {"{083863F1-70DE-11D0-BD40-00A0C911CE86}",
                    "{236C9559-ADCE-4736-BF72-BAB34E392196}",
                    "{33D9A760-90C8-11D0-BD43-00A0C911CE86}",
                    "{4A56AF32-C21F-11DB-96FA-005056C00008}",
                    "{71985F4B-1CA1-11D3-9CC8-00C04F7971E0}",
                    "{7D22E920-5CA9-4787-8C2B-A6779BD11781}",
                    "{7ED96837-96F0-4812-B211-F13C24117ED3}",
                    "{9C24A977-0951-451A-8006-0E49BD28CD5F}",
                    "{A2E3074F-6C3D-11D3-B653-00C04F79498E}",
                    "{C4C4C4FC-0049-4E2B-98FB-9537F6CE516D}",
                    "{DA4E3DA0-D07D-11d0-BD50-00A0C911CE86}",
                    "{FAE3D380-FEA4-4623-8C75-C6B61110B681}" };

                    foreach (String categoryClsid in categoryClsids)
                    {
                        regkey = clsid.OpenSubKey(categoryClsid+"\\Instance");
                        if (regkey != null)
                        {
                            regkey = clsid.OpenSubKey(categoryClsid + "\\Instance",true);
                            foreach (String subKeyName in regkey.GetSubKeyNames())
                            {
                                // An instance without a clsid value makes GetValue return null and
                                // ToString throw, ending the case for the remaining instances and
                                // categories.
                                regkey2 = regkey.OpenSubKey(subKeyName);
                                objstr = regkey2.GetValue("clsid").ToString();
                                regkey3 = clsid.OpenSubKey(objstr);
                                if (regkey3 == null)
                                {
                                    regkey.DeleteSubKeyTree(subKeyName, false);
                                }
                            }
                        }
                    }
                }
                    break;
                case 51:
                itemScore = 60;
                if (!ItemScoreMode)
                {
                    // Prepares sqlman through an InitSqliteRegData object holding the hive name
                    // and this number, instead of setInitSqlite.
                    sqliteRegData initData = new sqliteRegData();
                    initData.RegKeyLarge = regKeyLarge;
                    initData.ListNo = nSelect + "";
                    sqlman.InitSqliteRegData = initData;
                    String sys32Str = "\\system32\\";
                    String wow64Str = "\\syswow64\\";
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        // Both the WOW6432Node and HKEY_LOCAL_MACHINE prefixes are removed, so
                        // every row's path resolves under hkcr of the current view.
                        srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\WOW6432Node\\", "");
                        srd.RegKey = srd.RegKey.Replace("HKEY_LOCAL_MACHINE\\", "");
                        regkey = hkcr.OpenSubKey(srd.RegKey);
                        if (regkey != null)
                        {
                            // A null or empty value name reads the default value; the text is
                            // lower-cased before the path checks.
                            if (srd.RegName == null || srd.RegName.Equals(""))
                            {
                                objstr = regkey.GetValue("", "").ToString().ToLower();
                            }
                            else
                            {
                                objstr = regkey.GetValue(srd.RegName, "").ToString().ToLower();
                            }
                            // If the stored path is missing, tries the other system folder. For
                            // example, c:\windows\system32\x.dll becomes
                            // c:\windows\syswow64\x.dll, and the reverse. The value is rewritten,
                            // lowercased, only when that other file exists. A row with no path is
                            // skipped.
                            if (objstr.Equals(""))
                            {
                                continue;
                            }
                            fi = new FileInfo(objstr);
                            if (!fi.Exists)
                            {
                                if (objstr.Contains(sys32Str))
                                {
                                    objstr = objstr.Replace(sys32Str, wow64Str);
                                }
                                else
                                {
                                    objstr = objstr.Replace(wow64Str, sys32Str);
                                }
                                fi = new FileInfo(objstr);
                                if (fi.Exists)
                                {
                                    try
                                    {
                                        regkey = hkcr.OpenSubKey(srd.RegKey, true);
                                    }
                                    catch (Exception e1)
                                    {
                                        regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                        regkey = hkcr.OpenSubKey(srd.RegKey, true);
                                    }
                                    // The lower-cased path is written as a string, so the value
                                    // becomes REG_SZ even if it was REG_EXPAND_SZ before; a null
                                    // or empty RegName writes the default value.
                                    regkey.SetValue(srd.RegName, objstr);
                                }
                            }
                        }
                    }
                }
                break;
                case 52:
                itemScore = 60;
                if (!ItemScoreMode)
                {
                    // Same sqlman setup as case 51. Each row's value is written to its listed key
                    // when that key exists, using the kind rule of case 10.
                    sqliteRegData initData = new sqliteRegData();
                    initData.RegKeyLarge = regKeyLarge;
                    initData.ListNo = nSelect + "";
                    sqlman.InitSqliteRegData = initData;
                    foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                    {
                        // Only the HKEY_LOCAL_MACHINE\SOFTWARE\Classes prefix is removed, so the
                        // rest of the path is resolved under hkcr.
                        srd.RegKey = srd.RegKey.Replace("HKEY_LOCAL_MACHINE\\SOFTWARE\\Classes\\", "");
                        regkey = hkcr.OpenSubKey(srd.RegKey);
                        if (regkey != null)
                        {
                            if (srd.RegName == null || srd.RegName.Equals(""))
                            {
                                objstr = regkey.GetValue("", "").ToString().ToLower();
                            }
                            else
                            {
                                objstr = regkey.GetValue(srd.RegName, "").ToString().ToLower();
                            }
                            try
                            {
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }
                            catch (Exception e1)
                            {
                                regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                            }
                            if (srd.RegValueKind != null && srd.RegValueKind.Equals("reg_expand_sz"))
                            {
                                regkey.SetValue(srd.RegName, srd.RegValue, Microsoft.Win32.RegistryValueKind.ExpandString);
                            }
                            else
                            {
                                regkey.SetValue(srd.RegName, srd.RegValue);
                            }
                        }
                    }
                }
                    break;
                case 53:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // Removes the CompressedFolder subtree under HKCR\.zip; a missing .zip key
                    // makes OpenSubKey return null and the call throw.
                    regkey = hkcr.OpenSubKey(".zip", true);
                    regkey.DeleteSubKeyTree("CompressedFolder", false);
                }
                break;
                case 54:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }

                break;
                case 55:
                itemScore = 90;
                if (!ItemScoreMode)
                {
                    

                    // Only queued: loop1Step2 rule 55 later deletes a ProgID's own clsid when its
                    // curver target already has one.
                    loop1Arr.Add(nSelect);
                   
                }
                break;
                case 56:
                itemScore = 50;
                if (!ItemScoreMode)
                {
                    // Copies category membership from the Windows Runtime CLSID list under HKLM
                    // into HKCR\CLSID. For example, if HKLM lists {X}\Implemented Categories\{C}
                    // and HKCR\CLSID\{X} exists without {C}, an empty {C} subkey is created.
                    regkey = hklm.OpenSubKey("SOFTWARE\\Microsoft\\WindowsRuntime\\CLSID");
                    String implementedCategories = "Implemented Categories";
                    foreach (String sub1 in regkey.GetSubKeyNames())
                    {
                        regkey2 = regkey.OpenSubKey(sub1 + "\\" + implementedCategories);
                        if (regkey2 != null)
                        {
                            // CLSIDs missing from HKCR are skipped; categories are only added,
                            // never removed, and ownership is granted before the first addition to
                            // an entry.
                            foreach (String sub2 in regkey2.GetSubKeyNames())
                            {
                                regkey3 = clsid.OpenSubKey(sub1);
                                if (regkey3 != null)
                                {
                                    regkey4 = regkey3.OpenSubKey(implementedCategories + "\\" + sub2);
                                    if (regkey4 == null)
                                    {
                                        regUtilCls.setAdministratorsOwnerAndFullControl(clsid, sub1);
                                        regkey3 = clsid.OpenSubKey(sub1, true);
                                        regkey3.CreateSubKey(implementedCategories + "\\" + sub2);
                                    }
                                }
                            }
                        }
                    }

                }
                break;
                case 57:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 58:
                itemScore = 10;
                if (!ItemScoreMode)
                {
                    // Same work as case 38, on the rows prepared at the start of regFunc.
                    if (Environment.Is64BitOperatingSystem)
                    {
                        foreach (sqliteRegData srd in sqlman.getRegistryTableData())
                        {
                            srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\", "");
                            regkey = hkcr.OpenSubKey(srd.RegKey);
                            if (regkey != null)
                            {
                                regUtilCls.setAdministratorsOwnerAndFullControl(hkcr, srd.RegKey);
                                regkey = hkcr.OpenSubKey(srd.RegKey, true);
                                if (srd.RegName == null)
                                {
                                    srd.RegName = "";
                                }
                                regkey.SetValue(srd.RegName, srd.RegValue, Microsoft.Win32.RegistryValueKind.ExpandString);

                            }
                        }

                    }
                }
                break;
                case 59:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 60:
                itemScore = 90;
                if (!ItemScoreMode)
                {
                    // Rows are read in ascending orderval order, and only those marked "KD" in
                    // Memo1 are deleted. No setInitSqlite call is made here, so the rows come from
                    // the setup at the start of regFunc.
                    String orderByStr = "orderval asc";
                    foreach (sqliteRegData srd in sqlman.getRegistryTableDataOrderBy(orderByStr))
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\CLSID\\", "");
                        if (srd.Memo1.Equals("KD"))
                        {
                            regUtilCls.setAdministratorsOwnerAndFullControl(clsid, srd.RegKey);
                            // DeleteSubKey removes a key only when it has no subkeys and throws
                            // InvalidOperationException otherwise, so row order decides whether
                            // children are gone before their parent is reached.
                            clsid.DeleteSubKey(srd.RegKey, false);
                        }
                    }
                }
                break;
                case 61:
                itemScore = 60;
                if (!ItemScoreMode)
                {
                    // Like case 60, but every row is deleted in orderval order, with no Memo1
                    // filter.
                    sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
                    String orderByStr = "orderval asc";
                    
                    foreach (sqliteRegData srd in sqlman.getRegistryTableDataOrderBy(orderByStr))
                    {
                        srd.RegKey = srd.RegKey.Replace("HKEY_CLASSES_ROOT\\CLSID\\","");
                        regUtilCls.setAdministratorsOwnerAndFullControl(clsid, srd.RegKey);
                        clsid.DeleteSubKey(srd.RegKey, false);
                    }
                }
                break;
                case 62:
                    // Same table step as case 27 under this number.
                    itemScore = 50;
                    if (!ItemScoreMode)
                    {
                        sqlman.setCommonSetRegistryTableData(hkcr, "HKEY_CLASSES_ROOT\\", is64operation + "");
                    }
                    break;
                case 63:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 64:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 65:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 66:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 67:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 68:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 69:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 70:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 71:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 72:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }
                break;
                case 73:
                itemScore = 0;
                if (ItemScoreMode)
                {
                    break;
                }

                break;
                // Numbers 74 to 100 set no score and do nothing, so regFuncScore returns the 0 it
                // reset itemScore to.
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
            // Reached only when the case finishes without throwing; an exception leaves regFunc
            // before this call.
            closeTempRegkeys();
        }

        /// <summary>
        /// Removes repeated property names from every string value of the key that starts with
        /// "prop:". The first spelling of each name is kept, and the original order is preserved.
        /// </summary>
        private void removeDupProp(Microsoft.Win32.RegistryKey argKey)
        
        {
            ArrayList keptItems = new ArrayList();
            ArrayList seenNames = new ArrayList();
            String objstr1 = "";
            foreach (String sub1 in argKey.GetValueNames())
            {
                keptItems = new ArrayList();
                seenNames = new ArrayList();
                // GetValue returns the stored object and ToString gives its text; a value whose
                // text does not start with "prop:" is not touched.
                objstr = argKey.GetValue(sub1).ToString();
                if (objstr.StartsWith("prop:"))
                {
                    objstr2 = objstr;
                    objstr = objstr.Replace("prop:", "");
                    
                    // Names are compared with the "~" and "*" markers stripped, but the first
                    // entry is kept with its markers. For example,
                    // "prop:~System.Size;System.Title;*System.Size" becomes
                    // "prop:~System.Size;System.Title".
                    foreach (String sub2 in objstr.Split(';'))
                    {
                        objstr1 = sub2.Replace("~", "").Replace("*","");
                        if (!seenNames.Contains(objstr1))
                        {
                            seenNames.Add(objstr1);
                            if (!keptItems.Contains(sub2))
                            {
                                keptItems.Add(sub2);
                            }
                        }
                    }
                    objstr1 = "";
                    // Joins the kept entries with ";": the first one starts the string and each
                    // later one is appended after a separator.
                    foreach (String sub2 in keptItems)
                    {
                        if (objstr1.Equals(""))
                        {
                            objstr1 = sub2;
                            continue;
                        }
                        objstr1 += ";" + sub2;
                    }
                        
                    objstr1 = "prop:" + objstr1;
                    // The value is written back as REG_SZ even when nothing was removed.
                    argKey.SetValue(sub1, objstr1);
                }
            }

        }

        /// <summary>
        /// Walks every subkey of the given key once and applies each queued loop1 rule to it. It
        /// returns the joined error lines, or "" when nothing is queued. The work grows with
        /// subkeys times rules.
        /// </summary>
        public String loop1Step1(Microsoft.Win32.RegistryKey loopTotKeyArg)
        {
            if (loop1Arr.Count == 0)
            {
                return "";
            }
            String errDesc = "";
            // Refreshes the inherited handles for the current view before the walk. loopTotKeyArg
            // is kept separately in loop1TotKey.
            initHKCRkey();
            loop1TotKey = loopTotKeyArg;
            regKeyLarge = "hkcr";

            // The subkey names are taken once at the start, so keys the rules create or delete
            // during the walk do not change which names are visited.
            foreach (String sub1 in loop1TotKey.GetSubKeyNames())
            {
                foreach (int selectedNum in loop1Arr)
                {
                    // A rule that throws on one subkey is recorded and the walk moves on to the
                    // next rule and subkey. The error line names the rule number but not the
                    // subkey.
                    try
                    {
                        loop1Step2(selectedNum, sub1);
                    }
                    catch (Exception ex)
                    {
                        errDesc = errDesc + "hkcr  loop " + selectedNum + "행에서 건너뛰었습니다";
                        if (!ex.Message.Equals(""))
                        {
                            errDesc = errDesc + "(" + ex.Message + ")";
                        }

                        errDesc += Environment.NewLine;
                        continue;
                    }
                }
                // Closes the temporary keys opened while handling this subkey, before the next
                // name is processed.
                closeTempRegkeys();
            }
            return errDesc;

        }
        /// <summary>
        /// Applies one queued rule to the top-level key named key1.
        /// </summary>
        private void loop1Step2(int nSelect, String key1)
        {
            regKeyLarge = "hkcr";
            // Runs the same sqlman setup as regFunc for this number, once for every subkey.
            sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
            switch (nSelect)
            {
                case 0:
                    break;
                case 1:

                    // Six validators run in a fixed order on the same key. If one throws, the rest
                    // are skipped for this key, and loop1Step1 records the error.
                    ValiHkcrExtensions_1.load1(loop1TotKey, key1);
                    ValiHkcrExtensions_1.validationThis();
                    valiHkcrExtensionsShell_1.loadHkcrExtensionsShell(loop1TotKey, key1);
                    valiHkcrExtensionsShell_1.validationThis();
                    valiHkcrProgid_1.load1(loop1TotKey, key1);
                    valiHkcrProgid_1.validationThis();
                    valiHkcrProgidClsid_1.loadHkcrProgidClsid(loop1TotKey, key1);
                    valiHkcrProgidClsid_1.validationThis();
                    valiHkcrProgidCurver_1.loadHkcrProgidCurver(loop1TotKey, key1);
                    valiHkcrProgidCurver_1.validationThis();
                    valiHkcrProgidShell_1.loadProgidShell(loop1TotKey, key1);
                    valiHkcrProgidShell_1.validationThis();

                    break;
                case 18:
                    break;
                case 35:
                    break;
                case 55:
                    // For a ProgID with both clsid and curver, it follows curver to the named
                    // ProgID. If that ProgID's clsid has a non-empty default, this key's own clsid
                    // subtree is deleted. For example, App.Doc with curver App.Doc.2 loses
                    // App.Doc\clsid when App.Doc.2\clsid holds a CLSID.
                    regkey = loop1TotKey.OpenSubKey(key1);
                    regkey2 = regkey.OpenSubKey("clsid");
                    regkey3 = regkey.OpenSubKey("curver");
                    if (regkey2 != null && regkey3 != null)
                    {
                        clsidVal = regkey2.GetValue("", "").ToString().ToLower();
                        curverVal = regkey3.GetValue("", "").ToString().ToLower();
                        regkey4 = loop1TotKey.OpenSubKey(curverVal);
                        if (regkey4 != null)
                        {
                            regkey5 = regkey4.OpenSubKey("clsid");
                            if (regkey5 != null)
                            {
                                curverClsidVal = regkey5.GetValue("", "").ToString().ToLower();
                                if (!curverClsidVal.Equals(""))
                                {
                                    // Tries a writable open of clsid first; if it is refused,
                                    // ownership and full control are granted on clsid before the
                                    // tree is deleted.
                                    try
                                    {
                                        regkey2 = regkey.OpenSubKey("clsid", true);
                                    }
                                    catch (Exception er7)
                                    {
                                        regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "clsid");
                                        regkey2 = regkey.OpenSubKey("clsid", true);
                                    }
                                    loop1TotKey.DeleteSubKeyTree(key1 + "\\clsid", false);
                                }
                            }
                        }
                    }
                    break;
                default:
                    
                    break;

            }
        }
        /// <summary>
        /// Same walk as loop1Step1, over every subkey of the CLSID key, using the queued loop2
        /// rules. loopLargeArg is kept as the hive root for rules that write outside CLSID.
        /// </summary>
        public String loop2Step1(Microsoft.Win32.RegistryKey loopLargeArg , Microsoft.Win32.RegistryKey loopTotKeyArg)
        {
            if (loop2Arr.Count == 0)
            {
                return "";
            }
            String errDesc = "";
            initHKCRkey();
            
            loop2LargeKey = loopLargeArg;
            loop2TotKey = loopTotKeyArg;
            regKeyLarge = "hkcr";

            // For each CLSID name, every queued rule runs in queue order. An exception skips only
            // that rule for that CLSID.
            foreach (String sub1 in loop2TotKey.GetSubKeyNames())
            {
                foreach (int selectedNum in loop2Arr)
                {
                    try
                    {
                        loop2Step2(selectedNum, sub1);
                    }
                    catch (Exception ex)
                    {
                        errDesc = errDesc + "hkcr  loop2  " + selectedNum + "행에서 건너뛰었습니다";
                        if (!ex.Message.Equals(""))
                        {
                            errDesc = errDesc + "(" + ex.Message + ")";
                        }

                        errDesc += Environment.NewLine;
                        continue;
                    }
                }
                closeTempRegkeys();
            }
            return errDesc;

        }
        /// <summary>
        /// Applies one queued rule to the CLSID subkey named key1.
        /// </summary>
        private void loop2Step2(int nSelect ,String key1)
        {
                            regKeyLarge = "hkcr";
                sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
            switch (nSelect)
            {
                case 5:
                // Eleven validators, each given the hive root, the CLSID key and the CLSID name.
                // Each load is followed by validationThis, and the first exception stops the rest
                // for this CLSID.
                valhkcrclsid1.load1(loop2LargeKey, loop2TotKey, key1);
                valhkcrclsid1.validationThis();    
                valiHkcrClsidLocalServer32_1.load1(loop2LargeKey, loop2TotKey, key1);
                valiHkcrClsidLocalServer32_1.validationThis();
                ValiHkcrClsidInprocServer32_1.load1(loop2LargeKey, loop2TotKey, key1);
                ValiHkcrClsidInprocServer32_1.validationThis();
                ValiHkcrClsidMergedFolder_1.load1(loop2LargeKey, loop2TotKey, key1);
                ValiHkcrClsidMergedFolder_1.validationThis();
                ValiHkcrClsidInstanceInitPropertyBag_1.load1(loop2LargeKey, loop2TotKey, key1);
                ValiHkcrClsidInstanceInitPropertyBag_1.validationThis();
                valiHkcrClsidShell_1.loadHkcrClsidShell(loop2LargeKey, loop2TotKey, key1);
                valiHkcrClsidShell_1.validationThis();
                valiHkcrClsidProgid_1.loadHkcrClsidProgid(loop2LargeKey, loop2TotKey, key1);
                valiHkcrClsidProgid_1.validationThis();
                valiHkcrClsidVerProgid_1.loadHkcrClsidVerProgid(loop2LargeKey, loop2TotKey, key1);
                valiHkcrClsidVerProgid_1.validationThis();
                valiHkcrClsidImplementedCategories_1.loadHkcrClsidImplementedCategories(loop2LargeKey, loop2TotKey, key1);
                valiHkcrClsidImplementedCategories_1.validationThis();
                valiHkcrClsidVersion_1.loadHkcrClsidVersion(loop2LargeKey, loop2TotKey, key1);
                valiHkcrClsidVersion_1.validationThis();
                valiHkcrClsidTypelib_1.loadHkcrClsidTypelib(loop2LargeKey, loop2TotKey, key1);
                valiHkcrClsidTypelib_1.validationThis();
                break;
                case 12:
                // Needs both Version and TypeLib subkeys; "none" stands for a missing default and
                // is then used as a lookup name.
                regkey2 = loop2TotKey.OpenSubKey(key1 + "\\Version");
                regkey3 = loop2TotKey.OpenSubKey(key1 + "\\TypeLib");
                if (regkey2 != null && regkey3 != null)
                {

                    versionStr = regkey2.GetValue("", "none").ToString();
                    typelibStr = regkey3.GetValue("", "none").ToString();

                    // mytypelib comes from Registry.ClassesRoot without a view, so it reads the
                    // process's own view even during the 32-bit pass. An unknown type library ends
                    // the rule.
                    regkey4 = mytypelib.OpenSubKey(typelibStr);
                    if(regkey4 == null){
                        break;
                    }
                    regkey5 = regkey4.OpenSubKey(versionStr);
                    if(regkey4 != null && regkey5 == null){
                        objarr = regkey4.GetSubKeyNames();
                        if (objarr == null || objarr.Length == 0)
                        {
                            break;
                        }
                        // When the library has no subkey for the stored version, Version is set to
                        // the first name GetSubKeyNames returns. For example, Version "1.0" with
                        // only "2.0" under the library becomes "2.0"; a library with no versions
                        // leaves Version unchanged.
                        versionStr = objarr[0];

                        regUtilCls.setAdministratorsOwnerAndFullControl(loop2TotKey, key1 + "\\Version");
                        regkey2 = loop2TotKey.OpenSubKey(key1 + "\\Version", true);
                        regkey2.SetValue("", versionStr);

                    }
                    
                }
                break;
                case 46:
                // Deletes AutoConvertTo only when TreatAs is also present. Both subkeys must
                // exist, and ownership is granted first.
                regkey = loop2TotKey.OpenSubKey(key1);
                regkey2 = regkey.OpenSubKey("AutoConvertTo");
                regkey3 = regkey.OpenSubKey("TreatAs");
                if (regkey2 != null && regkey3 != null)
                {
                    regUtilCls.setAdministratorsOwnerAndFullControl(regkey, "AutoConvertTo");
                    loop2TotKey.DeleteSubKeyTree(key1 + "\\AutoConvertTo");
                }
                break;

                case 39:
                // Fills in missing ProgID keys from a CLSID entry. For example, {X} with progid
                // App.Doc.1 and VersionIndependentProgID App.Doc creates HKCR\App.Doc.1\clsid =
                // {X} and HKCR\App.Doc\curver = App.Doc.1, each only when that top-level key is
                // absent.
                if(is64operation){
                    regkey = loop2TotKey.OpenSubKey(key1);
                    regkey2 = regkey.OpenSubKey("progid");
                    progid = "";
                    VersionIndependentProgID = "";
                    if (regkey2 != null)
                    {
                        progid = regkey2.GetValue("", "none").ToString();
                        if(progid.Equals("") || progid.Equals("none")){
                            break;
                        }
                        // The ProgID key is created under the hive root, not under CLSID; an
                        // existing key is left unchanged, even when its clsid points somewhere
                        // else.
                        regkey3 = loop2LargeKey.OpenSubKey(progid);
                        if (regkey3 == null)
                        {
                            regkey4 = loop2LargeKey.CreateSubKey(progid);
                            regkey5 = regkey4.CreateSubKey("clsid");
                            regkey5.SetValue("", key1);
                        }
                    }
                        // Runs only when the progid default was usable; a CLSID without a progid
                        // subkey leaves progid empty, so this step is skipped.
                        regkey2 = regkey.OpenSubKey("VersionIndependentProgID");
                        if(regkey2 != null && !progid.Equals("") && !progid.Equals("none")){
                            VersionIndependentProgID = regkey2.GetValue("", "none").ToString();
                            if (VersionIndependentProgID.Equals("") || VersionIndependentProgID.Equals("none"))
                            {
                                break;
                            }
                            else
                            {
                                regkey3 = loop2LargeKey.OpenSubKey(VersionIndependentProgID);
                                if (regkey3 != null)
                                {
                                    break;
                                }
                                regkey4 = loop2LargeKey.CreateSubKey(VersionIndependentProgID);
                                regkey5 = regkey4.CreateSubKey("curver");
                                regkey5.SetValue("", progid);
                                
                            }

                        }


                }
                break;


                // Cases queued or passed in with these numbers do nothing per CLSID.
                case 40:
                break;
                case 41:
                break;
                case 42:
                break;
                case 43:
                break;
                case 44:
                break;
                case 45:
                break;
                case 47:
                break;
                case 48:
                break;
                case 49:
                break;
                case 57:
                break;
                default:
                
                break;
            }
        }

        /// <summary>
        /// Same walk as the other two, over every subkey of HKCR\applications; only rule 0 does
        /// anything here.
        /// </summary>
        public String loop3Step1(Microsoft.Win32.RegistryKey loopLargeArg, Microsoft.Win32.RegistryKey loopTotKeyArg)
        {
            if (loop3Arr.Count == 0)
            {
                return "";
            }
            String errDesc = "";
            initHKCRkey();

            loop3LargeKey = loopLargeArg;
            loop3TotKey = loopTotKeyArg;
            regKeyLarge = "hkcr";

            // A null applications key, when rule 0 is queued, makes GetSubKeyNames throw to the
            // caller of regFunc10, since this call is outside its per-number catch.
            foreach (String sub1 in loop3TotKey.GetSubKeyNames())
            {
                foreach (int selectedNum in loop3Arr)
                {
                    try
                    {
                        loop3Step2(selectedNum, sub1);
                    }
                    catch (Exception ex)
                    {
                        errDesc = errDesc + "hkcr  loop2  " + selectedNum + "행에서 건너뛰었습니다";
                        if (!ex.Message.Equals(""))
                        {
                            errDesc = errDesc + "(" + ex.Message + ")";
                        }

                        errDesc += Environment.NewLine;
                        continue;
                    }
                }
                closeTempRegkeys();
            }
            return errDesc;

        }
        /// <summary>
        /// Applies one queued rule to the application named key1.
        /// </summary>
        private void loop3Step2(int nSelect, String key1)
        {
            regKeyLarge = "hkcr";
            sqlman.setInitSqlite(regKeyLarge,nSelect+"","");
            switch (nSelect)
            {
                case 0:
                    // Gives the validator the hive root and the application's name, then runs its
                    // check; any other queued number falls to default and does nothing.
                    valiHkcrApplications_1.loadHkcrApplications(loop3LargeKey, key1);
                    valiHkcrApplications_1.validationThis();


                    break;
               

                
                
                default:

                    break;
            }
        }

    }








}
