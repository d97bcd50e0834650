/*
 * Base class for check modules that score items: it holds shared registry handles, cached Windows
 * folder paths and the item score each module reports. The constructor runs cleanRegkeys, which
 * resets the hive handles, opens CLSID and AppID (plus 32-bit views), nulls nine scratch keys and
 * reads folder paths. closeTempRegkeys closes only those scratch keys. cleanRegkeys drops them
 * without closing, so closeTempRegkeys must run first for them to be released.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Xml.XPath;
using Microsoft.Win32;

namespace antidll {
    /// <summary>
    /// 각 검사기능 모듈들의 부모 클래스에 해당하는 클래스
    /// 이 클래스를 상속받는 모듈은 점수 체제로 값을 수집합니다.
    /// </summary>
    public class regParent
    {
        /// <summary>
        /// regkey to regkey9 are scratch handles for subclasses. The rest are filled by
        /// cleanRegkeys: clsid and clsid32 read-only, appid writable.
        /// </summary>
        protected RegistryKey regkey, regkey2, regkey3, regkey4, regkey5, regkey6, regkey7, regkey8, regkey9, 
                              clsid, clsid32, hkcrwow6432node, hklmwow6432node, appid;

        protected int itemScore;    //해당모듈에서 부여받은 항목점수
        private bool itemScoreMode;
        protected bool optionalYn;  //이 모듈이 옵션체크모듈인지(각모듈에서 true설정해줘야함)

        protected object obj;
        protected string[] objarr;
        protected bool is64operation; //syswow64 : true
        protected string win_dir;     //C:\Windows
        protected string system_dir;  //C:\Windows\System32
        protected string syswow64_dir;  //C:\Windows\SysWOW64
        protected string user_appdataDir;   //C:\Users\...\AppData\Roaming
        protected string regKeyLarge;

        public bool ItemScoreMode
        {
            get { return itemScoreMode; }
            set { itemScoreMode = value; }
        }

        /// <summary>
        /// Errors from every instance accumulate in the static errormsg, one message per line.
        /// Nothing in this class clears it.
        /// </summary>
        protected void setError(string message) {
            errormsg += message;
            errormsg += System.Environment.NewLine;
        }

        protected RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
        protected RegistryKey  hkcr = Microsoft.Win32.Registry.ClassesRoot;
        protected RegistryKey  hkcu = Microsoft.Win32.Registry.CurrentUser;
        protected RegistryKey  hkcc = Microsoft.Win32.Registry.CurrentConfig;

        protected string objstr = "";

        public regParent()
        {
            cleanRegkeys();
        }

        public void cleanRegkeys() {
            // Any exception ends the block silently. Assignments after the throwing step keep
            // their previous values, or null on first construction. For example, a failure opening
            // appid for writing leaves clsid32 and the folder paths unset.
            try {
                hklm = Microsoft.Win32.Registry.LocalMachine;
                hkcr = Microsoft.Win32.Registry.ClassesRoot;
                hkcu = Microsoft.Win32.Registry.CurrentUser;
                hkcc = Microsoft.Win32.Registry.CurrentConfig;

                clsid = Registry.ClassesRoot.OpenSubKey(@"clsid", false);
                appid = Registry.ClassesRoot.OpenSubKey(@"appid", true);
                // The Registry32 view reads the 32-bit (WOW6432Node) side on 64-bit Windows, so
                // clsid32 sees redirected CLSID entries.
                hkcrwow6432node = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32);
                hklmwow6432node = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                clsid32 = hkcrwow6432node.OpenSubKey(@"clsid", false);

                // The scratch keys are nulled here without being closed.
                regkey = null;
                regkey2 = null;
                regkey3 = null;
                regkey4 = null;
                regkey5 = null;
                regkey6 = null;
                regkey7 = null;
                regkey8 = null;
                regkey9 = null;

                win_dir = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                system_dir = Environment.SystemDirectory;
                // SystemX86 is SysWOW64 on 64-bit Windows and System32 on 32-bit Windows.
                syswow64_dir = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);
                user_appdataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); //Ex) C:\Users\...\AppData\Roaming
            } catch( Exception ) {
            }
        }

        public void closeTempRegkeys()
        {
            // Closed keys are left non-null, so a second call closes them again.
            if (regkey != null) regkey.Close();
            if (regkey2 != null) regkey2.Close();
            if (regkey3 != null) regkey3.Close();
            if (regkey4 != null) regkey4.Close();
            if (regkey5 != null) regkey5.Close();
            if (regkey6 != null) regkey6.Close();
            if (regkey7 != null) regkey7.Close();
            if (regkey8 != null) regkey8.Close();
            if (regkey9 != null) regkey9.Close();
        }

        /// <summary>
        /// returns whether this module is an optional check module.
        /// </summary>
        /// <returns>true if this module is OtionalCheck else false
        /// </returns>
        public bool getOtionalYn()
        {
            return optionalYn;
        }

        /// <summary>
        /// returns score of the item.
        /// </summary>
        /// <returns></returns>
        public int GetItemScore()
        {
            // itemScore is whatever the subclass assigned; it stays 0 if the subclass never sets
            // it.
            return itemScore;
        }

        public static string errormsg = "";
    }
}
