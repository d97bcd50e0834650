/*
 * Seeds HKCR with ProgID-style keys under a unique prefix, runs the program with "hkcr 1" through
 * TestSupport.Start, and checks which keys and values the run removed, rewrote or left alone. One
 * CLSID is registered, so a reference to it counts as valid, while a second CLSID is never
 * created. The finally block deletes every seeded key, and deletes the CLSID root only if this
 * test created it.
 */
using Microsoft.Win32;
using Xunit;

namespace antidll.Tests
{
    /// <summary>
    /// myhkcr item 1 runs the ProgID validators on every top-level HKCR key.
    /// </summary>
    [Collection("registry")]
    public class ProgidValidatorTests
    {
        private const string prefix = "antidllTestProgid.";
        private const string registeredClsid = "{6A1D0C5E-0000-4000-8000-00000000A001}";
        private const string missingClsid = "{6A1D0C5E-0000-4000-8000-00000000A002}";

        /// <summary>
        /// Seeds ProgIDs and an extension, runs "hkcr 1", and checks what was kept and removed.
        /// </summary>
        [Fact]
        public void HkcrItem1RepairsProgidKeys()
        {
            RegistryKey root = Registry.ClassesRoot;
            string ext = "." + prefix + "ext";
            // Lists every top-level key the test creates so that the finally loop can delete them
            // all.
            string[] seeded = { prefix + "Good", prefix + "Bad", prefix + "CurverOk", prefix + "CurverBad",
                prefix + "Shell", prefix + "Value", ext };
            bool clsidExisted = root.OpenSubKey("CLSID") != null;
            try
            {
                root.CreateSubKey(@"CLSID\" + registeredClsid).SetValue("", "test class");
                root.CreateSubKey(prefix + @"Good\CLSID").SetValue("", registeredClsid);
                root.CreateSubKey(prefix + @"Bad\CLSID").SetValue("", missingClsid);
                root.CreateSubKey(prefix + @"CurverOk\CurVer").SetValue("", prefix + "Good");
                root.CreateSubKey(prefix + @"CurverBad\CurVer").SetValue("", prefix + "NoSuchKey");
                root.CreateSubKey(prefix + @"Shell\shell").SetValue("", "nosuchverb");
                root.CreateSubKey(prefix + @"Shell\shell\open");
                root.CreateSubKey(prefix + "Value").SetValue("CLSID", registeredClsid);
                RegistryKey extKey = root.CreateSubKey(ext);
                extKey.SetValue("CLSID", missingClsid);
                extKey.CreateSubKey("CLSID").SetValue("", missingClsid);
                extKey.CreateSubKey("CurVer").SetValue("", prefix + "NoSuchKey");

                string output = TestSupport.Start("hkcr", "1");

                // Each assert passes the run's output as its message, so a failure shows what the
                // program printed.
                Assert.True(root.OpenSubKey(prefix + @"Good\CLSID") != null, output);
                Assert.True(root.OpenSubKey(prefix + @"Bad\CLSID") == null, output);
                Assert.True(root.OpenSubKey(prefix + @"CurverOk\CurVer") != null, output);
                Assert.True(root.OpenSubKey(prefix + @"CurverBad\CurVer") == null, output);
                RegistryKey shell = root.OpenSubKey(prefix + @"Shell\shell");
                Assert.True(shell.GetValue("") == null && shell.OpenSubKey("open") != null, output);
                RegistryKey value = root.OpenSubKey(prefix + "Value");
                Assert.True(value.GetValue("CLSID") == null, output);
                Assert.Equal(registeredClsid.ToLower(), (value.OpenSubKey("CLSID")?.GetValue("") ?? "").ToString().ToLower());
                extKey = root.OpenSubKey(ext);
                Assert.Equal(missingClsid, extKey.GetValue("CLSID"));
                Assert.Equal(missingClsid, extKey.OpenSubKey("CLSID")?.GetValue(""));
                Assert.Equal(prefix + "NoSuchKey", extKey.OpenSubKey("CurVer")?.GetValue(""));
            }
            finally
            {
                foreach (string name in seeded)
                {
                    // With false as the second argument, an absent key does not throw, so cleanup
                    // still works after a partial setup.
                    root.DeleteSubKeyTree(name, false);
                }
                root.DeleteSubKeyTree(@"CLSID\" + registeredClsid, false);
                if (!clsidExisted)
                {
                    root.DeleteSubKeyTree("CLSID", false);
                }
            }
        }
    }
}
