using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Mono.Data.Sqlite;

namespace antidll.Util_Class
{
    /// <summary>
    /// The registry table in antidll.db beside the program: the rows the table-driven items read
    /// and write, picked by the filter of the current item. The table and the backup table are
    /// created when missing, so a fresh install runs with an empty table.
    /// </summary>
    public class sqliteManage
    {
        private static sqliteManage _instance;

        /// <summary>
        /// The database file beside the program.
        /// </summary>
        public static readonly string DatabasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "antidll.db");

        /// <summary>
        /// Separates the strings of a reg_multi_sz value in regValue.
        /// </summary>
        private const string multiStringSeparator = "|";

        private const string columns = "regKeyLarge TEXT, listNo TEXT, regKey TEXT, regName TEXT, regValue TEXT, regValueKind TEXT, memo1 TEXT, orderval INTEGER DEFAULT 0, regView TEXT";

        private sqliteRegData initSqliteRegData = new sqliteRegData();
        public sqliteRegData InitSqliteRegData
        {
            get { return initSqliteRegData; }
            set { initSqliteRegData = value; }
        }

        protected sqliteManage()
        {
            using (SqliteConnection conn = openConnection())
            {
                executeNonQuery(conn, "CREATE TABLE IF NOT EXISTS registryTable (" + columns + ")");
                executeNonQuery(conn, "CREATE TABLE IF NOT EXISTS registryBackup (" + columns + ")");
            }
        }

        public static sqliteManage Instance()
        {
            if (_instance == null)
            {
                _instance = new sqliteManage();
            }
            return _instance;
        }

        /// <summary>
        /// Sets the filter of the current item; an empty view takes the rows of every view.
        /// </summary>
        public void setInitSqlite(string regKeyLarge, string listNo, string view)
        {
            initSqliteRegData = new sqliteRegData();
            initSqliteRegData.RegKeyLarge = regKeyLarge;
            initSqliteRegData.ListNo = listNo;
            initSqliteRegData.RegView = view;
        }

        /// <summary>
        /// The rows of the current item.
        /// </summary>
        public List<sqliteRegData> getRegistryTableData()
        {
            return readRows(null, initSqliteRegData.RegView);
        }

        /// <summary>
        /// The rows of the current item, in the order the given SQL names ("orderval asc").
        /// </summary>
        public List<sqliteRegData> getRegistryTableDataOrderBy(string orderBy)
        {
            return readRows(orderBy, initSqliteRegData.RegView);
        }

        /// <summary>
        /// Writes each row of the current item under root: the prefix is stripped from regKey, the
        /// key is created or opened writable and regName (null: the default value) is set to
        /// regValue with the kind regValueKind names. When view is not null, only rows whose view
        /// is empty or equal to it are written.
        /// </summary>
        public void setCommonSetRegistryTableData(RegistryKey root, string prefix, string view)
        {
            RegUtilClass regUtilCls = RegUtilClass.Instance();
            RegistryValueKind kind;
            foreach (sqliteRegData row in readRows(null, view))
            {
                string path = row.RegKey.Replace(prefix, "");
                regUtilCls.setAdministratorsOwnerAndFullControl(root, path);
                using (RegistryKey key = root.CreateSubKey(path))
                {
                    object value = getRegValue(row.RegValue, row.RegValueKind, out kind);
                    key.SetValue(row.RegName ?? "", value, kind);
                }
            }
        }

        /// <summary>
        /// Stores backup rows of one item in the backup table; append false replaces that item's
        /// earlier backup rows.
        /// </summary>
        public void setBackupTableData(string regKeyLarge, string listNo, List<sqliteRegData> rows, bool append)
        {
            using (SqliteConnection conn = openConnection())
            using (SqliteTransaction tran = conn.BeginTransaction())
            {
                if (!append)
                {
                    executeNonQuery(conn, "DELETE FROM registryBackup WHERE regKeyLarge = @regKeyLarge AND listNo = @listNo",
                        "@regKeyLarge", regKeyLarge, "@listNo", listNo);
                }
                foreach (sqliteRegData row in rows)
                {
                    executeNonQuery(conn, "INSERT INTO registryBackup (regKeyLarge, listNo, regKey, regName, regValue, regValueKind) VALUES (@regKeyLarge, @listNo, @regKey, @regName, @regValue, @regValueKind)",
                        "@regKeyLarge", regKeyLarge, "@listNo", listNo, "@regKey", row.RegKey, "@regName", row.RegName,
                        "@regValue", row.RegValue, "@regValueKind", row.RegValueKind);
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// The kind name the table uses for a value kind; kinds other than these five are kept as
        /// reg_sz text.
        /// </summary>
        public static string getKindName(RegistryValueKind kind)
        {
            switch (kind)
            {
                case RegistryValueKind.ExpandString: return "reg_expand_sz";
                case RegistryValueKind.DWord: return "reg_dword";
                case RegistryValueKind.MultiString: return "reg_multi_sz";
                case RegistryValueKind.Binary: return "reg_binary";
                default: return "reg_sz";
            }
        }

        /// <summary>
        /// The table text of a registry value: a DWORD as an unsigned decimal number, a multi-string
        /// joined by multiStringSeparator, binary data as hex text, anything else as its string.
        /// </summary>
        public static string getValueText(object value, RegistryValueKind kind)
        {
            switch (kind)
            {
                case RegistryValueKind.DWord: return unchecked((uint)(int)value).ToString();
                case RegistryValueKind.MultiString: return string.Join(multiStringSeparator, (string[])value);
                case RegistryValueKind.Binary: return BitConverter.ToString((byte[])value).Replace("-", "").ToLower();
                default: return value.ToString();
            }
        }

        /// <summary>
        /// The registry value of a row's text and kind name, the reverse of getValueText.
        /// </summary>
        private static object getRegValue(string text, string kindName, out RegistryValueKind kind)
        {
            text = text ?? "";
            switch (kindName)
            {
                case "reg_expand_sz":
                    kind = RegistryValueKind.ExpandString;
                    return text;
                case "reg_dword":
                    kind = RegistryValueKind.DWord;
                    return unchecked((int)long.Parse(text));
                case "reg_multi_sz":
                    kind = RegistryValueKind.MultiString;
                    return text.Split(new string[] { multiStringSeparator }, StringSplitOptions.None);
                case "reg_binary":
                    kind = RegistryValueKind.Binary;
                    byte[] data = new byte[text.Length / 2];
                    for (int i = 0; i < data.Length; i++)
                    {
                        data[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
                    }
                    return data;
                default:
                    kind = RegistryValueKind.String;
                    return text;
            }
        }

        /// <summary>
        /// The rows of the filter's item, of every view or, when view is set, of that view and of
        /// none; ordered by orderBy when it is not null.
        /// </summary>
        private List<sqliteRegData> readRows(string orderBy, string view)
        {
            List<sqliteRegData> rows = new List<sqliteRegData>();
            string sql = "SELECT regKeyLarge, listNo, regKey, regName, regValue, regValueKind, memo1, regView FROM registryTable"
                + " WHERE regKeyLarge = @regKeyLarge AND listNo = @listNo"
                + " AND (@view IS NULL OR @view = '' OR regView IS NULL OR regView = '' OR regView = @view)";
            if (orderBy != null)
            {
                sql += " ORDER BY " + orderBy;
            }
            using (SqliteConnection conn = openConnection())
            using (SqliteCommand cmd = createCommand(conn, sql, "@regKeyLarge", initSqliteRegData.RegKeyLarge,
                "@listNo", initSqliteRegData.ListNo, "@view", view))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    sqliteRegData row = new sqliteRegData();
                    row.RegKeyLarge = readText(reader, 0);
                    row.ListNo = readText(reader, 1);
                    row.RegKey = readText(reader, 2);
                    row.RegName = readText(reader, 3);
                    row.RegValue = readText(reader, 4);
                    row.RegValueKind = readText(reader, 5);
                    row.Memo1 = readText(reader, 6);
                    row.RegView = readText(reader, 7);
                    rows.Add(row);
                }
            }
            return rows;
        }

        private static string readText(SqliteDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? null : reader.GetValue(i).ToString();
        }

        private static SqliteConnection openConnection()
        {
            SqliteConnection conn = new SqliteConnection("Data Source=" + DatabasePath);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// A command with its parameters given as name, value pairs; a null value is NULL.
        /// </summary>
        private static SqliteCommand createCommand(SqliteConnection conn, string sql, params object[] parameters)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < parameters.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
            }
            return cmd;
        }

        private static void executeNonQuery(SqliteConnection conn, string sql, params object[] parameters)
        {
            using (SqliteCommand cmd = createCommand(conn, sql, parameters))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }
}
