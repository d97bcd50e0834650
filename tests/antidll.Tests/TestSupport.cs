using System;
using System.IO;
using antidll.Util_Class;
using Mono.Data.Sqlite;
using Xunit;

namespace antidll.Tests
{
    /// <summary>
    /// Every test shares Mono's file-backed registry and the SQLite table, so they run in one
    /// collection, one at a time.
    /// </summary>
    [CollectionDefinition("registry", DisableParallelization = true)]
    public class RegistryCollection : ICollectionFixture<RegistryFixture> { }

    /// <summary>
    /// Points Mono's registry at a fresh folder when the test command did not name one, so a test
    /// never touches the default ~/.mono/registry.
    /// </summary>
    public class RegistryFixture
    {
        public RegistryFixture()
        {
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH",
                    Path.Combine(Path.GetTempPath(), "antidll-registry-" + Guid.NewGuid().ToString("N")));
            }
            // hkcr 0 reads "path", which Windows finds case-insensitively and Linux does not.
            if (Environment.GetEnvironmentVariable("path") == null)
            {
                Environment.SetEnvironmentVariable("path", Environment.GetEnvironmentVariable("PATH"));
            }
        }
    }

    /// <summary>
    /// Runs the program's start and the table the table-driven items read.
    /// </summary>
    public static class TestSupport
    {
        /// <summary>
        /// Runs Program.Main with args and returns what it printed; the exit code goes to exitCode.
        /// </summary>
        public static string Start(out int exitCode, params string[] args)
        {
            TextWriter old = Console.Out;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            try
            {
                exitCode = Program.Main(args);
            }
            finally
            {
                Console.SetOut(old);
            }
            return sw.ToString();
        }

        /// <summary>
        /// Runs the start and checks that it ended with exit code 0.
        /// </summary>
        public static string Start(params string[] args)
        {
            int exitCode;
            string output = Start(out exitCode, args);
            Assert.True(exitCode == 0, output);
            return output;
        }

        /// <summary>
        /// Adds one row to the table of sqliteManage (created by its first Instance call).
        /// </summary>
        public static void AddRow(string regKeyLarge, int listNo, string regKey, string regName, string regValue,
            string regValueKind, string memo1 = null, int orderval = 0, string regView = "")
        {
            Execute("INSERT INTO registryTable (regKeyLarge, listNo, regKey, regName, regValue, regValueKind, memo1, orderval, regView) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                regKeyLarge, listNo.ToString(), regKey, regName, regValue, regValueKind, memo1, orderval, regView);
        }

        /// <summary>
        /// Runs one SQL statement on the program's database, values given as @p0, @p1, ..., and
        /// returns the first column of its first row, if any.
        /// </summary>
        public static object Execute(string sql, params object[] values)
        {
            sqliteManage.Instance();
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + sqliteManage.DatabasePath))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                    }
                    return cmd.ExecuteScalar();
                }
            }
        }
    }
}
