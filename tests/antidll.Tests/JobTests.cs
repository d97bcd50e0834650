/*
 * Drives the modules' jobs against the real registry. Most tests seed keys under HKCR or HKLM,
 * start the program through TestSupport.Start with a module name and item numbers, and then assert
 * on the printed text and the registry. A few tests build a module object such as myhkcr,
 * myhkcrappid or myhkcrmime instead. They set NSelectArr, call regFuncScore or regFunc1 directly,
 * and inspect the return value or the loop queues. The output checks look for score lines, the
 * per-item skip message and the usage text, and each test removes what it created in a finally
 * block.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using antidll;
using antidll.win10_registryFile;
using Microsoft.Win32;
using Xunit;

namespace antidll.Tests
{
    /// <summary>
    /// The modules' jobs, through the start or a module object, plus the scores and the usage error.
    /// </summary>
    [Collection("registry")]
    public class JobTests
    {
        private const string clsidKey = "CLSID\\{0A1D0000-0000-4000-8000-000000000005}";

        [Fact]
        public void HkcrClsidLoopMovesThreadingModelAndPrintsScore()
        {
            // ThreadingModel is placed on the CLSID key itself, and an empty InProcServer32 subkey
            // gives the value a place to move to.
            RegistryKey key = Registry.ClassesRoot.CreateSubKey(clsidKey);
            key.SetValue("ThreadingModel", "Apartment");
            key.CreateSubKey("InProcServer32");
            try
            {
                string output = TestSupport.Start("hkcr", "5");

                Assert.Contains("score 90", output);
                Assert.Contains("clsid total loop", output);
                Assert.Null(Registry.ClassesRoot.OpenSubKey(clsidKey).GetValue("ThreadingModel"));
                // The value is moved rather than copied, and its text is lowercased from
                // "Apartment" to "apartment".
                Assert.Equal("apartment", Registry.ClassesRoot.OpenSubKey(clsidKey + "\\InProcServer32").GetValue("ThreadingModel"));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree(clsidKey, false);
            }
        }

        [Fact]
        public void ScoringLeavesTheRegistryAndTheRunRepairs()
        {
            // An empty AlwaysShowExt value under Directory is the case item 21 acts on.
            Registry.ClassesRoot.CreateSubKey("Directory").SetValue("AlwaysShowExt", "");
            try
            {
                // Scoring item 21 returns 10 without writing: the next assertion shows the value
                // is still there afterwards.
                Assert.Equal(10, new myhkcr().regFuncScore(21, 0));
                Assert.NotNull(Registry.ClassesRoot.OpenSubKey("Directory").GetValue("AlwaysShowExt"));

                // Only a real run of item 21 removes the value that scoring left in place.
                TestSupport.Start("hkcr", "21");
                Assert.Null(Registry.ClassesRoot.OpenSubKey("Directory").GetValue("AlwaysShowExt"));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("Directory", false);
            }
        }

        [Fact]
        public void HkcrReportsAFailureOfThe64BitPass()
        {
            // Item 20 acts in the 64-bit pass only; without SystemFileAssociations it is skipped there.
            Registry.ClassesRoot.DeleteSubKeyTree("SystemFileAssociations", false);
            // The skip message names the module and item, here hkcr 20, when the item fails in a
            // pass.
            Assert.Contains("hkcr 20행에서 건너뛰었습니다", TestSupport.Start("hkcr", "20"));
        }

        [Fact]
        public void HkcrTableItemsSkipARowWithoutValueAndGoOn()
        {
            // The ProgID antidlltest.prog is never created, so item 19's first row has no curver
            // to work with.
            Registry.ClassesRoot.CreateSubKey("antidlltest.file").SetValue("", "antidlltest.prog");
            Registry.ClassesRoot.CreateSubKey("antidlltest.file2").Close();
            // Item 19 gets one row for each file key, and item 51 gets a row for a Path value that
            // file2 does not have.
            TestSupport.AddRow("hkcr", 19, "antidlltest.file", "Name1", "", "reg_sz");
            TestSupport.AddRow("hkcr", 19, "antidlltest.file2", "Name2", "v2", "reg_sz");
            TestSupport.AddRow("hkcr", 51, "antidlltest.file2", "Path", "", "reg_sz");
            try
            {
                // Row 1 of item 19 names a ProgID without curver; item 51's row finds no Path value.
                string output = TestSupport.Start("hkcr", "19", "51");

                // No skip message: rows that cannot act are passed over, and the item still goes
                // on to the next row.
                Assert.DoesNotContain("건너뛰었습니다", output);
                Assert.Null(Registry.ClassesRoot.OpenSubKey("antidlltest.file").GetValue("Name1"));
                // The second row of item 19 still writes Name2 after the first row was passed
                // over.
                Assert.Equal("v2", Registry.ClassesRoot.OpenSubKey("antidlltest.file2").GetValue("Name2"));
            }
            finally
            {
                // This deletes every row of registryTable, not just the three added here, so the
                // table ends up empty.
                TestSupport.Execute("DELETE FROM registryTable");
                Registry.ClassesRoot.DeleteSubKeyTree("antidlltest.file", false);
                Registry.ClassesRoot.DeleteSubKeyTree("antidlltest.file2", false);
            }
        }

        [Fact]
        public void AppidLoopDeletesNonGuidEntryWithoutAppidValue()
        {
            // The entry has a name that is not a GUID and holds a RunAs value but no AppID value.
            Registry.ClassesRoot.CreateSubKey("AppID\\antidlltest.exe").SetValue("RunAs", "x");
            try
            {
                TestSupport.Start("hkcrAppid", "0");
                Assert.Null(Registry.ClassesRoot.OpenSubKey("AppID\\antidlltest.exe"));
            }
            finally
            {
                // Cleanup removes the whole AppID key, including anything else under it.
                Registry.ClassesRoot.DeleteSubKeyTree("AppID", false);
            }
        }

        [Fact]
        public void AppidRunEmptiesItsLoopQueue()
        {
            Registry.ClassesRoot.CreateSubKey("AppID").Close();
            try
            {
                myhkcrappid appid = new myhkcrappid();
                // Selecting item 0 alone runs the AppID loop directly, without going through the
                // start.
                appid.NSelectArr = new ArrayList { 0 };
                appid.regFunc1();
                // Loop4Arr must be empty after regFunc1 returns, so the work the loop queued was
                // carried out within the same run.
                Assert.Empty(appid.Loop4Arr);
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("AppID", false);
            }
        }

        [Fact]
        public void AppidLoopRemovesNonGuidEntryDefaultAndSubkeys()
        {
            const string guid = "{0A1D0000-0000-4000-8000-000000000001}";
            // The AppID root's own default value is seeded too, and the GUID key exists so the
            // entry's AppID value names a real key.
            Registry.ClassesRoot.CreateSubKey("AppID").SetValue("", "AppID root");
            Registry.ClassesRoot.CreateSubKey("AppID\\" + guid);
            RegistryKey entry = Registry.ClassesRoot.CreateSubKey("AppID\\antidlltest.exe");
            entry.SetValue("", "entry default");
            // Unlike the entry in AppidLoopDeletesNonGuidEntryWithoutAppidValue, this one has an
            // AppID value, so the entry is kept and only its default value and subkeys go.
            entry.SetValue("AppID", guid);
            entry.CreateSubKey("sub1");
            entry.CreateSubKey("sub2");
            try
            {
                string output = TestSupport.Start("hkcrAppid", "0");
                entry = Registry.ClassesRoot.OpenSubKey("AppID\\antidlltest.exe");
                // The output is passed as the failure message so that a failing run shows what it
                // printed.
                Assert.True(entry != null && entry.GetValue("") == null, output);
                Assert.Equal(guid, entry.GetValue("AppID"));
                Assert.Empty(entry.GetSubKeyNames());
                Assert.DoesNotContain("건너뛰었습니다", output);
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("AppID", false);
            }
        }

        [Fact]
        public void ApplicationsLoopWithoutHostAppsKeepsOnlyKnownPrograms()
        {
            const string appPaths = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\antidllkeep.exe";
            // Only antidllkeep.exe is listed under App Paths in HKLM. That listing is what
            // separates the kept Applications entry from the deleted one.
            Registry.LocalMachine.CreateSubKey(appPaths);
            Registry.ClassesRoot.CreateSubKey("Applications\\antidllkeep.exe\\shell");
            Registry.ClassesRoot.CreateSubKey("Applications\\antidllgone.exe\\shell");
            try
            {
                string output = TestSupport.Start("hkcr", "0");
                Assert.True(Registry.ClassesRoot.OpenSubKey("Applications\\antidllkeep.exe") != null, output);
                Assert.True(Registry.ClassesRoot.OpenSubKey("Applications\\antidllgone.exe") == null, output);
                Assert.DoesNotContain("건너뛰었습니다", output);
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("Applications\\antidllkeep.exe", false);
                Registry.ClassesRoot.DeleteSubKeyTree("Applications\\antidllgone.exe", false);
                Registry.LocalMachine.DeleteSubKeyTree(appPaths, false);
            }
        }

        [Fact]
        public void InterfaceLoopWrapsTypelibInBraces()
        {
            const string interfaceKey = "Interface\\{0A1D0000-0000-4000-8000-0000000000F0}";
            // The default "ABC}" lacks the opening brace and is upper case. The item turns it into
            // "{abc}".
            Registry.ClassesRoot.CreateSubKey(interfaceKey + "\\TypeLib").SetValue("", "ABC}");
            try
            {
                TestSupport.Start("hkcrInterface", "0");
                Assert.Equal("{abc}", Registry.ClassesRoot.OpenSubKey(interfaceKey + "\\TypeLib").GetValue(""));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree(interfaceKey, false);
            }
        }

        [Fact]
        public void InterfaceLoopChecksEachKeyOncePerPass()
        {
            const string interfaceKey = "Interface\\{0A1D0000-0000-4000-8000-0000000000F1}";
            // An empty ProxyStubClsid32 makes the validator print its error1 line once for each
            // pass that sees the key.
            Registry.ClassesRoot.CreateSubKey(interfaceKey + "\\ProxyStubClsid32").Close();
            try
            {
                string output = TestSupport.Start("hkcrInterface", "0");
                // A 64-bit process makes two passes and a 32-bit process one, so a higher count
                // would mean a key was checked more than once in a pass.
                Assert.Equal(Environment.Is64BitProcess ? 2 : 1,
                    Regex.Matches(output, "valiHkcrInterfaceProxyStubClsid32 error1:").Count);
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree(interfaceKey, false);
            }
        }

        [Fact]
        public void MimeDeletesCharsetWithSpace()
        {
            // The two charset names differ only in a space versus a hyphen, and only the name with
            // the space is deleted.
            Registry.ClassesRoot.CreateSubKey("MIME\\Database\\Charset\\bad name");
            Registry.ClassesRoot.CreateSubKey("MIME\\Database\\Charset\\good-name");
            try
            {
                TestSupport.Start("hkcrMime", "8");
                Assert.Null(Registry.ClassesRoot.OpenSubKey("MIME\\Database\\Charset\\bad name"));
                Assert.NotNull(Registry.ClassesRoot.OpenSubKey("MIME\\Database\\Charset\\good-name"));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("MIME", false);
            }
        }

        /// <summary>
        /// Item 5 fails only in the first pass (no 65001 entry to copy from); loops 2, 6 and 7 queue.
        /// </summary>
        [Fact]
        public void MimeRunReportsTheFirstPassAndEmptiesItsQueues()
        {
            const string codePageKey = "SYSTEM\\CurrentControlSet\\Control\\Nls\\CodePage";
            // The three MIME database keys exist but are empty, and only code page 1250 is listed
            // under Nls.
            Registry.LocalMachine.CreateSubKey(codePageKey).SetValue("1250", "c_1250.nls");
            foreach (string name in new[] { "Charset", "Codepage", "Content Type" })
            {
                Registry.ClassesRoot.CreateSubKey("MIME\\Database\\" + name).Close();
            }
            try
            {
                myhkcrmime mime = new myhkcrmime();
                mime.NSelectArr = new ArrayList { 2, 5, 6, 7 };
                // regFunc1 returns the report text, which carries the skip line for item 5.
                Assert.Contains("hkcr mime 5행에서 건너뛰었습니다", mime.regFunc1());
                // All three loop queues are empty afterwards even though item 5 failed.
                Assert.Empty(mime.Loop1Arr);
                Assert.Empty(mime.Loop2Arr);
                Assert.Empty(mime.Loop3Arr);
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("MIME", false);
                Registry.LocalMachine.DeleteSubKeyTree(codePageKey, false);
            }
        }

        [Fact]
        public void MimeDeletesContentTypeWithoutSlashAndReportsNothing()
        {
            // The name has no slash, and the Extension value keeps the key from being empty.
            Registry.ClassesRoot.CreateSubKey("MIME\\Database\\Content Type\\antidllnoslash").SetValue("Extension", ".x");
            try
            {
                // Deleting such a key is normal work rather than a failure, so no skip message is
                // printed.
                Assert.DoesNotContain("건너뛰었습니다", TestSupport.Start("hkcrMime", "7"));
                Assert.Null(Registry.ClassesRoot.OpenSubKey("MIME\\Database\\Content Type\\antidllnoslash"));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("MIME", false);
            }
        }

        [Fact]
        public void TypelibItem1MovesFlagsUnderTheVersion()
        {
            const string typelibKey = "TypeLib\\{675ba678-c0a4-4ff6-b432-553eb46cf217}";
            // FLAGS is seeded one level too deep, under key 0 of version 1.0.
            Registry.ClassesRoot.CreateSubKey(typelibKey + "\\1.0\\0\\FLAGS").SetValue("", "0");
            try
            {
                TestSupport.Start("hkcrTypelib", "1");
                Assert.Null(Registry.ClassesRoot.OpenSubKey(typelibKey + "\\1.0\\0\\FLAGS"));
                // FLAGS now sits directly under the version and still holds "0".
                Assert.Equal("0", Registry.ClassesRoot.OpenSubKey(typelibKey + "\\1.0\\FLAGS").GetValue(""));
                // DoNotExpandEnvironmentNames returns the stored text, so this checks that HELPDIR
                // was written with %SystemRoot% unexpanded.
                Assert.Equal("%SystemRoot%\\system32", Registry.ClassesRoot.OpenSubKey(typelibKey + "\\1.0\\HELPDIR")
                    .GetValue("", null, RegistryValueOptions.DoNotExpandEnvironmentNames));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree(typelibKey, false);
            }
        }

        [Fact]
        public void SystemControlSetsFileSystemValuesAndReportsSkippedItems()
        {
            const string fileSystemKey = "SYSTEM\\CurrentControlSet\\Control\\FileSystem";
            Registry.LocalMachine.CreateSubKey(fileSystemKey);
            try
            {
                // Item 1 fails on a registry without NetworkProvider; it is reported, not fatal.
                string output = TestSupport.Start("hklmSystemControl", "5", "1");

                // Items report separately, so item 5 prints its score line even though item 1
                // fails.
                Assert.Contains("item 5: score 70", output);
                Assert.Contains("hklmSystemControl 1행에서 건너뛰었습니다(", output);
                // Comparing with an int literal requires the value to be stored as a DWORD, since
                // that is what reads back as a boxed int.
                Assert.Equal(4000, Registry.LocalMachine.OpenSubKey(fileSystemKey).GetValue("NtfsQuotaNotifyRate"));
                Assert.Equal(0, Registry.LocalMachine.OpenSubKey(fileSystemKey).GetValue("Win95TruncatedExtensions"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(fileSystemKey, false);
            }
        }

        [Fact]
        public void SystemControlCountryRebuildsCodesAndKeepsKeyboardIds()
        {
            const string layoutKey = "SYSTEM\\CurrentControlSet\\Control\\Keyboard Layout";
            const string layoutsKey = "SYSTEM\\CurrentControlSet\\Control\\Keyboard Layouts";
            // Layout 00000409 exists with the text "US", and its DOS keyboard code and ID start as
            // "us" and "103".
            Registry.LocalMachine.CreateSubKey(layoutsKey + "\\00000409").SetValue("Layout Text", "US");
            Registry.LocalMachine.CreateSubKey(layoutKey + "\\DosKeybCodes").SetValue("00000409", "us");
            Registry.LocalMachine.CreateSubKey(layoutKey + "\\DosKeybIDs").SetValue("00000409", "103");
            try
            {
                TestSupport.Start("hklmSystemControl", "44");
                // The code is rebuilt to "en", while the ID "103" is kept as it was.
                Assert.Equal("en", Registry.LocalMachine.OpenSubKey(layoutKey + "\\DosKeybCodes").GetValue("00000409"));
                Assert.Equal("103", Registry.LocalMachine.OpenSubKey(layoutKey + "\\DosKeybIDs").GetValue("00000409"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(layoutKey, false);
                Registry.LocalMachine.DeleteSubKeyTree(layoutsKey, false);
            }
        }

        [Fact]
        public void UnknownModuleOrItemIsAUsageError()
        {
            int exitCode;
            // An unknown module name prints the usage text and ends with exit code 2.
            Assert.Contains("usage", TestSupport.Start(out exitCode, "hkcx", "1"));
            Assert.Equal(2, exitCode);
            // An item number that is not numeric is a usage error with the same exit code.
            TestSupport.Start(out exitCode, "hkcr", "one");
            Assert.Equal(2, exitCode);
        }
    }
}
