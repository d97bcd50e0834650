/*
 * Covers items driven by registryTable. Each test inserts rows with TestSupport.AddRow, runs an
 * item (through Program.Main or sqliteManage directly), and reads the registry back. Every test
 * empties registryTable in finally, so rows never carry over into the next test.
 */
using antidll.Util_Class;
using Microsoft.Win32;
using Xunit;

namespace antidll.Tests
{
    /// <summary>
    /// The table-driven items: which rows reach an item, and how a row is written.
    /// </summary>
    [Collection("registry")]
    public class TableTests
    {
        /// <summary>
        /// Rows name this key by its full path with the "HKEY_LOCAL_MACHINE\" prefix, while the
        /// asserts open it relative to Registry.LocalMachine.
        /// </summary>
        private const string popKey = "SYSTEM\\CurrentControlSet\\Control\\antidllTest";

        [Fact]
        public void Item43WritesItsRowsWithTheirKindsAndNoOtherItemsRows()
        {
            TestSupport.AddRow("hklmSystemControl", 43, "HKEY_LOCAL_MACHINE\\" + popKey, "Count", "4294967295", "reg_dword");
            // The "|" separates entries, so "a|b" becomes the two strings "a" and "b".
            TestSupport.AddRow("hklmSystemControl", 43, "HKEY_LOCAL_MACHINE\\" + popKey, "List", "a|b", "reg_multi_sz");
            // A null regName targets the default value, and "0a1b" is read as hex pairs, giving
            // the bytes 0x0a and 0x1b.
            TestSupport.AddRow("hklmSystemControl", 43, "HKEY_LOCAL_MACHINE\\" + popKey, null, "0a1b", "reg_binary");
            TestSupport.AddRow("hklmSystemControl", 45, "HKEY_LOCAL_MACHINE\\" + popKey, "Other", "x", "reg_sz");
            TestSupport.AddRow("hkcr", 43, "HKEY_LOCAL_MACHINE\\" + popKey, "Hkcr", "x", "reg_sz");
            try
            {
                TestSupport.Start("hklmSystemControl", "43");

                RegistryKey key = Registry.LocalMachine.OpenSubKey(popKey);
                Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("Count"));
                Assert.Equal(-1, key.GetValue("Count"));
                Assert.Equal(new string[] { "a", "b" }, key.GetValue("List"));
                Assert.Equal(new byte[] { 0x0a, 0x1b }, key.GetValue(""));
                Assert.Null(key.GetValue("Other"));
                Assert.Null(key.GetValue("Hkcr"));
            }
            finally
            {
                TestSupport.Execute("DELETE FROM registryTable");
                Registry.LocalMachine.DeleteSubKeyTree(popKey, false);
            }
        }

        [Fact]
        public void RowOfTheOtherViewIsNotWritten()
        {
            TestSupport.AddRow("hkcr", 62, "HKEY_CLASSES_ROOT\\antidllTestView", "Both", "1", "reg_sz", regView: "");
            TestSupport.AddRow("hkcr", 62, "HKEY_CLASSES_ROOT\\antidllTestView", "Wow", "1", "reg_sz", regView: "False");
            try
            {
                sqliteManage sqlman = sqliteManage.Instance();
                // setInitSqlite selects item hkcr 62 before the write call. Calling sqliteManage
                // directly lets the test choose the view argument, which Program.Main does not
                // expose.
                sqlman.setInitSqlite("hkcr", "62", "");
                sqlman.setCommonSetRegistryTableData(Registry.ClassesRoot, "HKEY_CLASSES_ROOT\\", "True");

                RegistryKey key = Registry.ClassesRoot.OpenSubKey("antidllTestView");
                Assert.Equal("1", key.GetValue("Both"));
                Assert.Null(key.GetValue("Wow"));
            }
            finally
            {
                TestSupport.Execute("DELETE FROM registryTable");
                Registry.ClassesRoot.DeleteSubKeyTree("antidllTestView", false);
            }
        }

        [Fact]
        public void Item60DeletesOnlyKdKeysInOrdervalOrder()
        {
            const string parent = "{0A1D0000-0000-4000-8000-000000000060}";
            const string kept = "{0A1D0000-0000-4000-8000-000000000061}";
            Registry.ClassesRoot.CreateSubKey("CLSID\\" + parent + "\\Child");
            Registry.ClassesRoot.CreateSubKey("CLSID\\" + kept);
            // The parent comes first in the table; only orderval puts the child before it.
            TestSupport.AddRow("hkcr", 60, "HKEY_CLASSES_ROOT\\CLSID\\" + parent, null, null, null, "KD", 2);
            // Orderval 1 makes the child go first, so the parent has no subkey left when its own
            // KD row deletes it.
            TestSupport.AddRow("hkcr", 60, "HKEY_CLASSES_ROOT\\CLSID\\" + parent + "\\Child", null, null, null, "KD", 1);
            TestSupport.AddRow("hkcr", 60, "HKEY_CLASSES_ROOT\\CLSID\\" + kept, null, null, null, "K", 3);
            try
            {
                string output = TestSupport.Start("hkcr", "60");

                // The output must not contain the skip message; a skip would mean a KD row failed,
                // for example by deleting the parent while it still had a child.
                Assert.DoesNotContain("건너뛰었습니다", output);
                Assert.Null(Registry.ClassesRoot.OpenSubKey("CLSID\\" + parent));
                Assert.NotNull(Registry.ClassesRoot.OpenSubKey("CLSID\\" + kept));
            }
            finally
            {
                TestSupport.Execute("DELETE FROM registryTable");
                Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + parent, false);
                Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + kept, false);
            }
        }
    }
}
