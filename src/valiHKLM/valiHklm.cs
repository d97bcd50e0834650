/*
 * Removes entries under HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths whose registered
 * program is missing. A caller passes the HKLM root and one entry name to
 * loadSoftware_Microsoft_WIndows_AppPaths, which opens the App Paths key and that entry writable.
 * The caller then calls validationThis, which judges the entry's default value and deletes the
 * whole entry through the App Paths key. Each class keeps one shared object, so the handles from
 * one load stay in place until the next load closes them.
 */
using Microsoft.Win32;
using System;

namespace antidll.valiHKLM
{
    /// <summary>
    /// Holds the HKLM root and the scratch fields that the App Paths class inherits.
    /// </summary>
    class valiHklm
    {
        private static valiHklm _instance;
        protected RegistryKey valiHklm_R;
        protected object tempval;
        protected string tempvalStr;
        protected RegistryValueKind tempRegValKind;
        protected bool is64 = false;
        protected bool isDelete = false;
        protected System.IO.FileInfo tempFi;
        protected Microsoft.Win32.RegistryKey tempReg1;
        protected Util_Class.RegUtilClass regUtilCls = Util_Class.RegUtilClass.Instance();
        protected valiHklm()
        {

        }

        public static valiHklm Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHklm();
            }

            return _instance;
        }

        public void load1(RegistryKey valiHklm_R1)
        {
            this.valiHklm_R = valiHklm_R1;
        }
    }
    class valiSoftware_Microsoft_WIndows_AppPaths : valiHklm
    {
        private static valiSoftware_Microsoft_WIndows_AppPaths _instance;
        private dllClass dllcls = dllClass.Instance();
        private RegistryKey valiSoftware_Microsoft_WIndows_AppPaths_R;
        private RegistryKey valiSoftware_Microsoft_WIndows_AppPaths_Root;
        private string valiSoftware_Microsoft_WIndows_AppPaths_key;

        protected valiSoftware_Microsoft_WIndows_AppPaths()
        {

        }
        public static valiSoftware_Microsoft_WIndows_AppPaths Instance()
        {
            if (_instance == null)
            {
                _instance = new valiSoftware_Microsoft_WIndows_AppPaths();
            }
            return _instance;
        }
        /// <summary>
        /// Marks the entry for deletion in three cases: it has no default value and
        /// dllcls.containsEnvironmentPath2 rejects its name, its default value is empty, or the
        /// default value with quotes removed is not an existing file. Example: a default value of
        /// "C:\Tools\app.exe" becomes c:\tools\app.exe, and the entry stays only if that file
        /// exists. isDelete is reset first so an earlier entry's verdict does not carry over.
        /// </summary>
        public void validationThis()
        {
            if (valiSoftware_Microsoft_WIndows_AppPaths_R == null) return;

            isDelete = false;
            tempval = valiSoftware_Microsoft_WIndows_AppPaths_R.GetValue("", "none");
            tempvalStr = tempval.ToString().ToLower();
            if (tempvalStr.Equals("none"))
            {
                if (!dllcls.containsEnvironmentPath2(valiSoftware_Microsoft_WIndows_AppPaths_key)) isDelete = true;
            }
            foreach (string key1 in valiSoftware_Microsoft_WIndows_AppPaths_R.GetValueNames())
            {
                tempval = valiSoftware_Microsoft_WIndows_AppPaths_R.GetValue(key1, "none");
                tempvalStr = tempval.ToString().ToLower();
                // Only the default value, whose name is empty, is tested; other values are read
                // but never judged.
                if (key1.ToLower().Equals(""))
                {
                    if (tempvalStr.Equals(""))
                    {
                        isDelete = true;
                        continue;
                    }
                    else
                    {
                        tempFi = new System.IO.FileInfo(tempvalStr.Replace("\"", ""));
                        if (!tempFi.Exists)
                        {
                            isDelete = true;
                            continue;
                        }
                    }
                }
            }

            if (isDelete)
            {
                // With throwOnMissing false, an entry that is already gone raises no exception;
                // the entry handle stays open until the next load closes it.
                valiSoftware_Microsoft_WIndows_AppPaths_Root.DeleteSubKeyTree(valiSoftware_Microsoft_WIndows_AppPaths_key, false);
            }
        }
        public void loadSoftware_Microsoft_WIndows_AppPaths(RegistryKey valiHklm_R1, string key1)
        {

            // The previous entry's keys are closed and the reset comes first, so a failed open
            // below leaves the field null and validationThis does nothing.
            if (valiSoftware_Microsoft_WIndows_AppPaths_R != null) valiSoftware_Microsoft_WIndows_AppPaths_R.Close();
            if (valiSoftware_Microsoft_WIndows_AppPaths_Root != null) valiSoftware_Microsoft_WIndows_AppPaths_Root.Close();
            this.valiSoftware_Microsoft_WIndows_AppPaths_R = null;
            load1(valiHklm_R1);
            this.valiSoftware_Microsoft_WIndows_AppPaths_key = key1;
            valiSoftware_Microsoft_WIndows_AppPaths_Root = valiHklm_R.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths", true);
            // If the App Paths key could not be opened, Root is null and the call below throws
            // inside this try, so that case also ends with a null entry handle.
            try
            {
                valiSoftware_Microsoft_WIndows_AppPaths_R = valiSoftware_Microsoft_WIndows_AppPaths_Root.OpenSubKey(key1, true);
            }
            catch (Exception)
            { }
        }
    }
}
