using Microsoft.Win32;

namespace antidll.Util_Class
{
    /// <summary>
    /// Copies registry trees.
    /// </summary>
    public class regCopyCls
    {
        private static regCopyCls _instance;

        protected regCopyCls()
        {
        }

        public static regCopyCls Instance()
        {
            if (_instance == null)
            {
                _instance = new regCopyCls();
            }
            return _instance;
        }

        /// <summary>
        /// Copies every value with its kind and every subkey with its whole tree from source into
        /// the writable target; a value already in target is overwritten.
        /// </summary>
        public void CopyRegkey(RegistryKey source, RegistryKey target)
        {
            foreach (string name in source.GetValueNames())
            {
                target.SetValue(name, source.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames), source.GetValueKind(name));
            }
            foreach (string name in source.GetSubKeyNames())
            {
                using (RegistryKey sourceSub = source.OpenSubKey(name))
                using (RegistryKey targetSub = target.CreateSubKey(name))
                {
                    CopyRegkey(sourceSub, targetSub);
                }
            }
        }
    }
}
