using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;

namespace antidll
{
    /// <summary>
    /// Edits the COM security descriptors stored in the registry (LaunchPermission,
    /// AccessPermission).
    /// </summary>
    public class dcomClass
    {
        private static dcomClass _instance;

        protected dcomClass()
        {
        }

        public static dcomClass Instance()
        {
            if (_instance == null)
            {
                _instance = new dcomClass();
            }
            return _instance;
        }

        /// <summary>
        /// In the binary security descriptor keyName\valueName, gives account's allow entry
        /// accessMask (11: local only, 31: local and remote), adding the entry when there is none.
        /// keyName is a full name as RegistryKey.Name gives it; account a SID string or a name.
        /// </summary>
        public void EditOrCreateACE2(string keyName, string valueName, string account, int accessMask)
        {
            SecurityIdentifier sid = account.StartsWith("S-")
                ? new SecurityIdentifier(account)
                : (SecurityIdentifier)new NTAccount(account).Translate(typeof(SecurityIdentifier));
            RawSecurityDescriptor sd = new RawSecurityDescriptor((byte[])Registry.GetValue(keyName, valueName, null), 0);
            RawAcl dacl = sd.DiscretionaryAcl;

            bool found = false;
            foreach (GenericAce ace in dacl)
            {
                CommonAce common = ace as CommonAce;
                if (common != null && common.AceQualifier == AceQualifier.AccessAllowed && common.SecurityIdentifier == sid)
                {
                    common.AccessMask = accessMask;
                    found = true;
                }
            }
            if (!found)
            {
                dacl.InsertAce(dacl.Count, new CommonAce(AceFlags.None, AceQualifier.AccessAllowed, accessMask, sid, false, null));
            }

            byte[] data = new byte[sd.BinaryLength];
            sd.GetBinaryForm(data, 0);
            Registry.SetValue(keyName, valueName, data, RegistryValueKind.Binary);
        }
    }
}
