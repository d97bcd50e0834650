/*
 * Runs four items through Program.Main and checks the registry, plus one backup table. Each test
 * seeds keys under HKLM Control or HKCR CLSID, runs its item, and in finally deletes the whole
 * subtree it touched.
 */
using Microsoft.Win32;
using Xunit;

namespace antidll.Tests
{
    /// <summary>
    /// The items that rest on StringUtil, regCopyCls and RegUtilClass.
    /// </summary>
    [Collection("registry")]
    public class UtilTests
    {
        private const string control = "SYSTEM\\CurrentControlSet\\Control";

        [Fact]
        public void Item35NumbersRepeatedClassNames()
        {
            for (int i = 0; i < 3; i++)
            {
                // The value i is appended to the GUID, giving three class keys ending in 0, 1 and
                // 2, all with Class "Ports".
                Registry.LocalMachine.CreateSubKey(control + "\\Class\\{0a1d0000-0000-4000-8000-00000000003" + i + "}").SetValue("Class", "Ports");
            }
            try
            {
                TestSupport.Start("hklmSystemControl", "35");
                for (int i = 0; i < 3; i++)
                {
                    // The first key keeps "Ports" and each later one gets the next number; for
                    // example, i = 1 expects "Ports" + 2, which is "Ports2".
                    Assert.Equal(i == 0 ? "Ports" : "Ports" + (i + 1), Registry.LocalMachine
                        .OpenSubKey(control + "\\Class\\{0a1d0000-0000-4000-8000-00000000003" + i + "}").GetValue("Class"));
                }
            }
            finally
            {
                // Removes the entire Control\Class key, not only the three seeded subkeys.
                Registry.LocalMachine.DeleteSubKeyTree(control + "\\Class", false);
            }
        }

        [Fact]
        public void Item12CopiesTheLayoutWithItsTree()
        {
            // Seeds a layout with a string value, a DWORD and a nested subkey, so the assert can
            // check that the copy keeps value kinds and the full tree.
            RegistryKey source = Registry.LocalMachine.CreateSubKey(control + "\\Keyboard Layouts\\00000c0c");
            source.SetValue("Layout File", "KBDCA.DLL");
            source.SetValue("Layout Id", 7, RegistryValueKind.DWord);
            source.CreateSubKey("Nested").SetValue("Deep", "1");
            Registry.LocalMachine.CreateSubKey(control + "\\Keyboard Layouts\\00000c1a").SetValue("Layout File", "KBDCR.DLL");
            try
            {
                TestSupport.Start("hklmSystemControl", "12");

                RegistryKey copy = Registry.LocalMachine.OpenSubKey(control + "\\Keyboard Layouts\\00010c0c");
                Assert.Equal("KBDCA.DLL", copy.GetValue("Layout File"));
                Assert.Equal(RegistryValueKind.DWord, copy.GetValueKind("Layout Id"));
                Assert.Equal("1", copy.OpenSubKey("Nested").GetValue("Deep"));
                Assert.Equal("KBDCR.DLL", Registry.LocalMachine.OpenSubKey(control + "\\Keyboard Layouts\\00010c1a").GetValue("Layout File"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(control + "\\Keyboard Layouts", false);
            }
        }

        [Fact]
        public void Item13BacksUpTheOemKeysBeforeDeletingThem()
        {
            const string oem = control + "\\MediaProperties\\PrivateProperties\\Joystick\\OEM";
            Registry.LocalMachine.CreateSubKey(oem + "\\VID_045E").SetValue("OEMName", "Pad");
            // A nested subkey with a DWORD lets the backup check cover values below the first
            // level as well.
            Registry.LocalMachine.CreateSubKey(oem + "\\VID_045E\\Axes").SetValue("Count", 2, RegistryValueKind.DWord);
            try
            {
                TestSupport.Start("hklmSystemControl", "13");

                // The OEM key itself stays but loses all subkeys, and a DirectInput key must exist
                // after the run.
                Assert.Empty(Registry.LocalMachine.OpenSubKey(oem).GetSubKeyNames());
                Assert.NotNull(Registry.LocalMachine.OpenSubKey(control + "\\MediaProperties\\PrivateProperties\\DirectInput"));
                // SQLite COUNT(*) comes back as a long, hence 2L. Exactly two backup rows are
                // expected, one per seeded value, with the DWORD stored as the text "2". LIKE
                // matches ASCII case-insensitively in SQLite, so "\axes" matches "\Axes".
                Assert.Equal(2L, TestSupport.Execute("SELECT COUNT(*) FROM registryBackup WHERE regKeyLarge = 'hklmSystemControl' AND listNo = '13'"
                    + " AND ((regName = 'OEMName' AND regValue = 'Pad' AND regValueKind = 'reg_sz')"
                    + " OR (regName = 'Count' AND regValue = '2' AND regValueKind = 'reg_dword' AND regKey LIKE '%\\axes'))"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(control + "\\MediaProperties", false);
            }
        }

        [Fact]
        public void ClsidLoopTurnsANumberStringIntoADword()
        {
            const string clsidKey = "CLSID\\{0A1D0000-0000-4000-8000-0000000000AF}";
            RegistryKey merged = Registry.ClassesRoot.CreateSubKey(clsidKey + "\\MergedFolder");
            merged.SetValue("Attributes", "0x30");
            merged.SetValue("DropEffect", "copy");
            try
            {
                TestSupport.Start("hkcr", "5");

                merged = Registry.ClassesRoot.OpenSubKey(clsidKey + "\\MergedFolder");
                Assert.Equal(RegistryValueKind.DWord, merged.GetValueKind("Attributes"));
                Assert.Equal(48, merged.GetValue("Attributes"));
                Assert.Equal("copy", merged.GetValue("DropEffect"));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree(clsidKey, false);
            }
        }
    }
}
