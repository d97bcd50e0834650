using Microsoft.Win32;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton for the win32 key under a TypeLib locale key. When its file is missing and the
    /// win64 partner names a file that exists, the win32 key is deleted.
    /// </summary>
    public class valiHkcrTypelibStep2Win32 : valiHkcrTypelibStep2
    {
        #region Singleton
        private static valiHkcrTypelibStep2Win32 _instance = null;

        protected valiHkcrTypelibStep2Win32()
        {

        }

        public static new valiHkcrTypelibStep2Win32 Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrTypelibStep2Win32();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrTypelibStep2Win32_R = null;
        private valiHkcrTypelibStep2Win64 valiHkcrTypelibStep2Win64_1;

        /// <summary>
        /// The win64 validator loaded for the same locale key.
        /// </summary>
        public valiHkcrTypelibStep2Win64 ValiHkcrTypelibStep2Win64_1
        {
            get { return valiHkcrTypelibStep2Win64_1; }
            set { valiHkcrTypelibStep2Win64_1 = value; }
        }
        #endregion

        #region Function
        /// <summary>
        /// Deletes win32 when its file is missing and win64's file exists. When neither exists,
        /// both are left.
        /// </summary>
        public new void validationThis()
        {
            if (valiHkcrTypelibStep2Win32_R == null)
            {
                return;
            }

            deleteBrokenPlatformKey(valiHkcrTypelibStep2Win32_R, valiHkcrTypelibStep2Win64_1.valiHkcrTypelibStep2Win64_R, "win32");
        }

        /// <summary>
        /// Opens win32 under the key that load1valiHkcrTypelibStep2 opened, or leaves it null.
        /// </summary>
        public void load1valiHkcrTypelibStep2Win32()
        {
            this.valiHkcrTypelibStep2Win32_R = null;
            if (valiHkcrTypelibStep2_R == null) return;

            valiHkcrTypelibStep2Win32_R = valiHkcrTypelibStep2_R.OpenSubKey("win32");
        }
        #endregion
    }
}
