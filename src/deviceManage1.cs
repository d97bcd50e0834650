using System.Linq;
using Microsoft.Win32;

namespace antidll
{
    /// <summary>
    /// Reaches device and power settings in HKLM\SYSTEM\CurrentControlSet\Control.
    /// </summary>
    public class deviceManage1
    {
        private static deviceManage1 _instance;

        protected deviceManage1()
        {
        }

        public static deviceManage1 Instance()
        {
            if (_instance == null)
            {
                _instance = new deviceManage1();
            }
            return _instance;
        }

        /// <summary>
        /// Opens writable the driver key of the first monitor (the lowest numbered subkey of the
        /// monitor class); null when there is none.
        /// </summary>
        public RegistryKey getMonitorDevice()
        {
            RegistryKey monitorClass = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class\\{4d36e96e-e325-11ce-bfc1-08002be10318}");
            if (monitorClass == null)
            {
                return null;
            }
            // The class key also holds non-numbered subkeys such as Properties.
            string first = monitorClass.GetSubKeyNames().Where(n => n.All(char.IsDigit)).OrderBy(n => n).FirstOrDefault();
            if (first == null)
            {
                return null;
            }
            return monitorClass.OpenSubKey(first, true);
        }

        /// <summary>
        /// Sets "turn off hard disk after" to 0 (never) on mains and on battery in the active
        /// power scheme.
        /// </summary>
        public void setHardDiskZero()
        {
            RegistryKey schemes = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Power\\User\\PowerSchemes");
            string scheme = schemes.GetValue("ActivePowerScheme").ToString();
            // Disk subgroup, then the "turn off hard disk after" setting.
            using (RegistryKey setting = Registry.LocalMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Control\\Power\\User\\PowerSchemes\\"
                + scheme + "\\0012ee47-9041-4b5d-9b77-535fba8b1442\\6738e2c4-e8a5-4a42-b16a-e040e769756e"))
            {
                setting.SetValue("ACSettingIndex", 0, RegistryValueKind.DWord);
                setting.SetValue("DCSettingIndex", 0, RegistryValueKind.DWord);
            }
        }
    }
}
