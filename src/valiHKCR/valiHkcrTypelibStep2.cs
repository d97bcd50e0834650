using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;

namespace antidll.valiHKCR
{
    /// <summary>
    /// Singleton for a key under a TypeLib version. A locale key with neither win32 nor win64 is
    /// deleted; FLAGS and HELPDIR are left.
    /// </summary>
    public class valiHkcrTypelibStep2 : valiHkcrTypelibStep1
    {
        #region Singleton
        private static valiHkcrTypelibStep2 _instance = null;

        protected valiHkcrTypelibStep2()
        {

        }

        public static new valiHkcrTypelibStep2 Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrTypelibStep2();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrTypelibStep2_R = null;
        protected string valiHkcrTypelibStep2_key = "";
        private int lcid_1;
        #endregion

        #region Function
        /// <summary>
        /// Deletes the key when its name is a locale id and it has no win32 or win64 subkey.
        /// </summary>
        public new void validationThis()
        {
            if (valiHkcrTypelibStep2_R == null)
            {
                return;
            }

            // Locale ids are written in hexadecimal ("409"). FLAGS and HELPDIR are no hex number.
            if (!int.TryParse(valiHkcrTypelibStep2_key, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lcid_1))
            {
                return;
            }

            if (valiHkcrTypelibStep2_R.OpenSubKey("win32") == null && valiHkcrTypelibStep2_R.OpenSubKey("win64") == null)
            {
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrTypelibStep1_R, valiHkcrTypelibStep2_key);
                valiHkcrTypelibStep1_R = valiHkcrTypelib_R.OpenSubKey(valiHkcrTypelibStep1_key, true);
                valiHkcrTypelibStep1_R.DeleteSubKeyTree(valiHkcrTypelibStep2_key, false);
            }
        }

        /// <summary>
        /// Deletes the win32 or win64 key named platformName when the file it names is missing and
        /// the partner key names a file that exists; when neither file exists, both are left.
        /// </summary>
        protected void deleteBrokenPlatformKey(RegistryKey platform_R, RegistryKey partner_R, string platformName)
        {
            tempvalStr = Environment.ExpandEnvironmentVariables(platform_R.GetValue("", "none").ToString());
            if (File.Exists(tempvalStr)) return;

            if (partner_R == null) return;
            tempvalStr = Environment.ExpandEnvironmentVariables(partner_R.GetValue("", "none").ToString());
            if (!File.Exists(tempvalStr)) return;

            regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcrTypelibStep2_R, platformName);
            valiHkcrTypelibStep2_R = valiHkcrTypelibStep1_R.OpenSubKey(valiHkcrTypelibStep2_key, true);
            valiHkcrTypelibStep2_R.DeleteSubKeyTree(platformName, false);
        }

        /// <summary>
        /// Opens the key under the version that load1valiHkcrTypelibStep1 opened, or leaves it null.
        /// </summary>
        public void load1valiHkcrTypelibStep2(string key1)
        {
            this.valiHkcrTypelibStep2_R = null;
            this.valiHkcrTypelibStep2_key = key1;
            if (valiHkcrTypelibStep1_R == null) return;

            valiHkcrTypelibStep2_R = valiHkcrTypelibStep1_R.OpenSubKey(key1);
        }
        #endregion
    }
}
