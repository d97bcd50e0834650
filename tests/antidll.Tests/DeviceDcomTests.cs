/*
 * Runs three seeded items end to end against the live registry. Each test writes keys under HKCR
 * or HKLM and, for the table-driven AppID item, adds rows to registryTable. It then starts the
 * program through TestSupport.Start and reads the keys back to check value kinds and contents.
 * Belonging to the "registry" collection keeps these tests from running in parallel with the other
 * tests of that collection. Each test undoes its seeding in a finally block, so a failed assertion
 * still leaves the registry as it was.
 */
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using Xunit;

namespace antidll.Tests
{
    /// <summary>
    /// The items that go through dcomClass and deviceManage1: hkcrAppid 5 and hklmSystemControl 3
    /// and 29, each run from the start on a seeded registry.
    /// </summary>
    [Collection("registry")]
    public class DeviceDcomTests
    {
        /// <summary>
        /// The test creates an AppID entry under this GUID, and its finally block deletes only that
        /// entry.
        /// </summary>
        private const string appidGuid = "{D0C0FFEE-0000-4000-8000-000000000005}";
        private const string controlPath = "SYSTEM\\CurrentControlSet\\Control";
        /// <summary>
        /// The seeded monitor instances 0000 and 0001 go under this class key, and cleanup deletes
        /// the whole class key.
        /// </summary>
        private const string monitorClass = controlPath + "\\Class\\{4d36e96e-e325-11ce-bfc1-08002be10318}";
        private const string schemes = controlPath + "\\Power\\User\\PowerSchemes";
        /// <summary>
        /// Stored as ActivePowerScheme below, so the item reads its disk timeout settings from this
        /// scheme's subkey of schemes.
        /// </summary>
        private const string scheme = "381b4222-f694-41f0-9685-ff5bb260df2e";

        /// <summary>
        /// LaunchPermission grants SYSTEM 7; the rows set SYSTEM to 11 (LOCALONLY) and add
        /// Administrators with 31.
        /// </summary>
        [Fact]
        public void HkcrAppid5_SetsAndAddsLaunchPermissionEntries()
        {
            // The SDDL makes Administrators owner and group, with a DACL that holds one allow
            // entry for SYSTEM with mask 7; this is the binary value item 5 has to rewrite.
            RawSecurityDescriptor sd = new RawSecurityDescriptor("O:BAG:BAD:(A;;0x7;;;SY)");
            // BinaryLength sizes the buffer exactly, and GetBinaryForm writes the self-relative
            // form from offset 0, the layout stored as REG_BINARY.
            byte[] data = new byte[sd.BinaryLength];
            sd.GetBinaryForm(data, 0);
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("AppID\\" + appidGuid))
            {
                key.SetValue("LaunchPermission", data, RegistryValueKind.Binary);
            }
            string path = "HKEY_CLASSES_ROOT\\AppID\\" + appidGuid;
            // Two rows for item 5 on the same value. The first targets S-1-5-18, which already has
            // an entry, and the second targets S-1-5-32-544, which has none. The key path carries
            // the full HKEY_CLASSES_ROOT prefix.
            TestSupport.AddRow("hkcrAppid", 5, path, "LaunchPermission", "S-1-5-18", "reg_binary", "LOCALONLY");
            TestSupport.AddRow("hkcrAppid", 5, path, "LaunchPermission", "S-1-5-32-544", "reg_binary", "REMOTE");
            try
            {
                string output = TestSupport.Start("hkcrAppid", "5");
                // The run prints this skip message for any item it could not complete, so its
                // absence means item 5 ran through.
                Assert.DoesNotContain("건너뛰었습니다", output);

                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("AppID\\" + appidGuid))
                {
                    Assert.Equal(RegistryValueKind.Binary, key.GetValueKind("LaunchPermission"));
                    RawAcl dacl = new RawSecurityDescriptor((byte[])key.GetValue("LaunchPermission"), 0).DiscretionaryAcl;
                    CommonAce[] aces = dacl.Cast<CommonAce>().ToArray();
                    // Exactly two entries: SYSTEM's existing entry was changed in place rather
                    // than added again, and the Administrators entry was new.
                    Assert.Equal(2, aces.Length);
                    // Single also fails if SYSTEM ended up with two entries, so this checks both
                    // the count and the mask change from 7 to 11.
                    Assert.Equal(11, aces.Single(a => a.SecurityIdentifier.Value == "S-1-5-18").AccessMask);
                    Assert.Equal(31, aces.Single(a => a.SecurityIdentifier.Value == "S-1-5-32-544").AccessMask);
                    Assert.All(aces, a => Assert.Equal(AceQualifier.AccessAllowed, a.AceQualifier));
                }
            }
            finally
            {
                TestSupport.Execute("DELETE FROM registryTable WHERE regKeyLarge=@p0 AND listNo=@p1", "hkcrAppid", "5");
                Registry.ClassesRoot.DeleteSubKeyTree("AppID\\" + appidGuid, false);
            }
        }

        /// <summary>
        /// 3: the REG_SZ ICMProfile of the first monitor becomes a multi-string with the sRGB
        /// profile first. 29: both disk timeouts of the active scheme become 0.
        /// </summary>
        [Fact]
        public void HklmSystemControl3And29_MonitorProfileAndHardDiskTimeout()
        {
            // Instance 0001 is seeded too and must stay a plain string, so the item must change
            // instance 0000 only.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(monitorClass + "\\0001"))
            {
                key.SetValue("ICMProfile", "second.icm");
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(monitorClass + "\\0000"))
            {
                key.SetValue("ICMProfile", "old.icm");
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(schemes))
            {
                key.SetValue("ActivePowerScheme", scheme);
            }
            // The AC and DC indexes under this setting start nonzero, at 1200 and 600, so a reset
            // to 0 is visible afterwards.
            string settingPath = schemes + "\\" + scheme + "\\0012ee47-9041-4b5d-9b77-535fba8b1442\\6738e2c4-e8a5-4a42-b16a-e040e769756e";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(settingPath))
            {
                key.SetValue("ACSettingIndex", 1200, RegistryValueKind.DWord);
                key.SetValue("DCSettingIndex", 600, RegistryValueKind.DWord);
            }
            try
            {
                // Items 3 and 29 are passed in one start.
                string output = TestSupport.Start("hklmSystemControl", "3", "29");
                Assert.DoesNotContain("건너뛰었습니다", output);

                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(monitorClass + "\\0000"))
                {
                    Assert.Equal(RegistryValueKind.MultiString, key.GetValueKind("ICMProfile"));
                    // The old REG_SZ text survives as the second string, with the sRGB profile put
                    // in front of it.
                    Assert.Equal(new[] { "sRGB Color Space Profile.icm", "old.icm" }, (string[])key.GetValue("ICMProfile"));
                }
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(monitorClass + "\\0001"))
                {
                    Assert.Equal("second.icm", key.GetValue("ICMProfile"));
                }
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(settingPath))
                {
                    Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("ACSettingIndex"));
                    // A DWORD reads back as a boxed int, so the comparison with the int literal 0
                    // also confirms the stored kind.
                    Assert.Equal(0, key.GetValue("ACSettingIndex"));
                    Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("DCSettingIndex"));
                    Assert.Equal(0, key.GetValue("DCSettingIndex"));
                }
            }
            finally
            {
                // throwOnMissingSubKey false keeps cleanup from throwing when a key is already
                // gone.
                Registry.LocalMachine.DeleteSubKeyTree(monitorClass, false);
                Registry.LocalMachine.DeleteSubKeyTree(schemes, false);
            }
        }
    }
}
