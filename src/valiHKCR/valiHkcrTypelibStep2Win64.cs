using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton for the win64 key under a TypeLib locale key. When its file is missing and the
    /// win32 partner names a file that exists, the win64 key is deleted.
    /// </summary>
    public class valiHkcrTypelibStep2Win64 : valiHkcrTypelibStep2
    {
        #region Singleton
        private static valiHkcrTypelibStep2Win64 _instance = null;

        protected valiHkcrTypelibStep2Win64()
        {

        }

        public static new valiHkcrTypelibStep2Win64 Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrTypelibStep2Win64();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrTypelibStep2Win64_R = null;
        private valiHkcrTypelibStep2Win32 valiHkcrTypelibStep2Win32_1;

        /// <summary>
        /// The win32 validator loaded for the same locale key.
        /// </summary>
        public valiHkcrTypelibStep2Win32 ValiHkcrTypelibStep2Win32_1
        {
            get { return valiHkcrTypelibStep2Win32_1; }
            set { valiHkcrTypelibStep2Win32_1 = value; }
        }
        #endregion

        #region Function
        /// <summary>
        /// Deletes win64 when its file is missing and win32's file exists. When neither exists,
        /// both are left.
        /// </summary>
        public new void validationThis()
        {
            if (valiHkcrTypelibStep2Win64_R == null)
            {
                return;
            }

            deleteBrokenPlatformKey(valiHkcrTypelibStep2Win64_R, valiHkcrTypelibStep2Win32_1.valiHkcrTypelibStep2Win32_R, "win64");
        }

        /// <summary>
        /// Opens win64 under the key that load1valiHkcrTypelibStep2 opened, or leaves it null.
        /// </summary>
        public void load1valiHkcrTypelibStep2Win64()
        {
            this.valiHkcrTypelibStep2Win64_R = null;
            if (valiHkcrTypelibStep2_R == null) return;

            valiHkcrTypelibStep2Win64_R = valiHkcrTypelibStep2_R.OpenSubKey("win64");
        }
        #endregion
    }
}
