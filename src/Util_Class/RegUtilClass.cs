using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;

namespace antidll.Util_Class
{
    /// <summary>
    /// Registry helpers of the repair items: taking over protected keys, value conversion and the
    /// program's own backup.
    /// </summary>
    public class RegUtilClass
    {
        private static RegUtilClass _instance;
        private bool privilegesEnabled = false;

        protected RegUtilClass()
        {
        }

        public static RegUtilClass Instance()
        {
            if (_instance == null)
            {
                _instance = new RegUtilClass();
            }
            return _instance;
        }

        /// <summary>
        /// Makes BUILTIN\Administrators the owner of parent\subkeyPath and gives them full control,
        /// inherited by subkeys, so that a writable open or a delete that follows succeeds. A null
        /// parent or a missing key is left alone, and so is a registry without ACLs.
        /// </summary>
        public void setAdministratorsOwnerAndFullControl(RegistryKey parent, string subkeyPath)
        {
            if (parent == null) return;
            try
            {
                enablePrivileges();
                SecurityIdentifier admins = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                using (RegistryKey key = parent.OpenSubKey(subkeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.TakeOwnership))
                {
                    if (key == null) return;
                    RegistrySecurity security = new RegistrySecurity();
                    security.SetOwner(admins);
                    key.SetAccessControl(security);
                }
                using (RegistryKey key = parent.OpenSubKey(subkeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.ChangePermissions | RegistryRights.ReadKey))
                {
                    RegistrySecurity security = key.GetAccessControl();
                    security.AddAccessRule(new RegistryAccessRule(admins, RegistryRights.FullControl, InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                    key.SetAccessControl(security);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When valueName of parent\subkeyName is a string holding a number (decimal, or
        /// hexadecimal with 0x), rewrites it as a REG_DWORD of the same 32 bits.
        /// </summary>
        public void transferSTRINGtoDWORD_hkcr(RegistryKey parent, string subkeyName, string valueName)
        {
            RegistryKey key = parent.OpenSubKey(subkeyName);
            if (key == null) return;
            string text = key.GetValue(valueName) as string;
            if (text == null) return;
            text = text.Trim();
            uint number;
            bool isNumber = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? uint.TryParse(text.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out number)
                : uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number);
            if (!isNumber) return;
            setAdministratorsOwnerAndFullControl(parent, subkeyName);
            key = parent.OpenSubKey(subkeyName, true);
            key.SetValue(valueName, unchecked((int)number), RegistryValueKind.DWord);
        }

        /// <summary>
        /// Backs up every value of key and of each subkey below it into the backup table, one row
        /// each, tagged with regKeyLarge and listNo; append false replaces that item's earlier rows.
        /// </summary>
        public void backupRegistryKeyByMyBackup(RegistryKey key, string regKeyLarge, int listNo, bool append)
        {
            List<sqliteRegData> rows = new List<sqliteRegData>();
            collectBackupRows(key, rows);
            sqliteManage.Instance().setBackupTableData(regKeyLarge, listNo + "", rows, append);
        }

        private void collectBackupRows(RegistryKey key, List<sqliteRegData> rows)
        {
            foreach (string name in key.GetValueNames())
            {
                RegistryValueKind kind = key.GetValueKind(name);
                sqliteRegData row = new sqliteRegData();
                row.RegKey = key.Name;
                row.RegName = name.Equals("") ? null : name;
                row.RegValue = sqliteManage.getValueText(key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames), kind);
                row.RegValueKind = sqliteManage.getKindName(kind);
                rows.Add(row);
            }
            foreach (string name in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(name))
                {
                    collectBackupRows(subKey, rows);
                }
            }
        }

        /// <summary>
        /// Enables the take-ownership and restore privileges of the process once; Administrators
        /// hold them, disabled, and a protected key lets only them change its owner.
        /// </summary>
        private void enablePrivileges()
        {
            if (privilegesEnabled) return;
            privilegesEnabled = true;
            IntPtr token;
            if (!OpenProcessToken(System.Diagnostics.Process.GetCurrentProcess().Handle, 0x28, out token)) return;
            foreach (string privilege in new string[] { "SeTakeOwnershipPrivilege", "SeRestorePrivilege" })
            {
                TokenPrivileges tp = new TokenPrivileges();
                tp.Count = 1;
                tp.Attributes = 2;
                if (LookupPrivilegeValue(null, privilege, out tp.Luid))
                {
                    AdjustTokenPrivileges(token, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TokenPrivileges
        {
            public int Count;
            public long Luid;
            public int Attributes;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, int desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LookupPrivilegeValue(string systemName, string name, out long luid);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAll, ref TokenPrivileges newState, int bufferLength, IntPtr previousState, IntPtr returnLength);
    }
}
