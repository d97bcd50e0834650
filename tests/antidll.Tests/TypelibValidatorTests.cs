using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Xunit;

namespace antidll.Tests
{
    /// <summary>
    /// myhkcrtypelib items 12 and 4 run through the start on TypeLib entries seeded under HKCR.
    /// </summary>
    [Collection("registry")]
    public class TypelibValidatorTests
    {
        /// <summary>
        /// Empty entries, empty versions and locale keys with no platform key go; a bad FLAGS becomes
        /// "0"; a win32 (or win64) naming a missing file beside a partner naming an existing one goes,
        /// while a pair naming two missing files stays.
        /// </summary>
        [Fact]
        public void Item12RepairsTypelibEntries()
        {
            RegistryKey typelib = Registry.ClassesRoot.CreateSubKey("TypeLib");
            string emptyLib = "{" + Guid.NewGuid() + "}";
            string versionLib = "{" + Guid.NewGuid() + "}";
            string mainLib = "{" + Guid.NewGuid() + "}";
            string pairLib = "{" + Guid.NewGuid() + "}";
            string existing = Path.GetTempFileName();
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tlb");
            // The win64 path holds an environment variable in a plain string, which must be expanded.
            Environment.SetEnvironmentVariable("ANTIDLL_TYPELIB_DIR", Path.GetDirectoryName(existing));
            string existingVar = Path.Combine("%ANTIDLL_TYPELIB_DIR%", Path.GetFileName(existing));
            try
            {
                typelib.CreateSubKey(emptyLib);

                typelib.CreateSubKey(versionLib + "\\1.0").SetValue("", "Empty version");
                typelib.CreateSubKey(versionLib + "\\2.0\\0\\win32").SetValue("", existing);

                typelib.CreateSubKey(mainLib + "\\1.0\\FLAGS").SetValue("", "");
                typelib.CreateSubKey(mainLib + "\\1.0\\HELPDIR").SetValue("", Path.GetTempPath());
                typelib.CreateSubKey(mainLib + "\\1.0\\409");
                typelib.CreateSubKey(mainLib + "\\1.0\\0\\win32").SetValue("", missing);
                typelib.CreateSubKey(mainLib + "\\1.0\\0\\win64").SetValue("", existingVar);
                typelib.CreateSubKey(mainLib + "\\1.0\\9\\win32").SetValue("", existing);
                typelib.CreateSubKey(mainLib + "\\1.0\\9\\win64").SetValue("", missing);

                typelib.CreateSubKey(pairLib + "\\1.0\\0\\win32").SetValue("", missing);
                typelib.CreateSubKey(pairLib + "\\1.0\\0\\win64").SetValue("", missing + "64");

                TestSupport.Start("hkcrTypelib", "12");

                Assert.Null(typelib.OpenSubKey(emptyLib));
                Assert.Null(typelib.OpenSubKey(versionLib + "\\1.0"));
                Assert.NotNull(typelib.OpenSubKey(versionLib + "\\2.0\\0\\win32"));

                Assert.Equal("0", typelib.OpenSubKey(mainLib + "\\1.0\\FLAGS").GetValue(""));
                Assert.NotNull(typelib.OpenSubKey(mainLib + "\\1.0\\HELPDIR"));
                Assert.Null(typelib.OpenSubKey(mainLib + "\\1.0\\409"));
                Assert.Null(typelib.OpenSubKey(mainLib + "\\1.0\\0\\win32"));
                Assert.NotNull(typelib.OpenSubKey(mainLib + "\\1.0\\0\\win64"));
                Assert.NotNull(typelib.OpenSubKey(mainLib + "\\1.0\\9\\win32"));
                Assert.Null(typelib.OpenSubKey(mainLib + "\\1.0\\9\\win64"));

                Assert.NotNull(typelib.OpenSubKey(pairLib + "\\1.0\\0\\win32"));
                Assert.NotNull(typelib.OpenSubKey(pairLib + "\\1.0\\0\\win64"));
            }
            finally
            {
                foreach (string lib in new[] { emptyLib, versionLib, mainLib, pairLib })
                {
                    typelib.DeleteSubKeyTree(lib, false);
                }
                File.Delete(existing);
                Environment.SetEnvironmentVariable("ANTIDLL_TYPELIB_DIR", null);
            }
        }

        /// <summary>
        /// Item 4 fails in each pass when its TypeLib entry is absent; each pass's skip is reported.
        /// </summary>
        [Fact]
        public void RunReportsTheSkipsOfBothPasses()
        {
            Registry.ClassesRoot.CreateSubKey("TypeLib").Close();
            string output = TestSupport.Start("hkcrTypelib", "4");
            Assert.Equal(Environment.Is64BitProcess ? 2 : 1, Regex.Matches(output, "hkcr typelib 4행에서 건너뛰었습니다").Count);
        }
    }
}
