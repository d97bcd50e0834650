/*
 * Checks the shell subkey of a file-extension key. loadHkcrExtensionsShell runs the inherited
 * load1, which opens the extension key only for names starting with ".", and then opens shell
 * under it. validationThis passes that key to validationShell, which removes a default value that
 * is empty or names no subkey of shell.
 */
using Microsoft.Win32;

namespace antidll.valiHKCR
{
    public class valiHkcrExtensionsShell : valiHkcrExtensions
    {
        #region Singleton
        private static valiHkcrExtensionsShell _instance = null;

        protected valiHkcrExtensionsShell()
        {

        }

        public static valiHkcrExtensionsShell Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrExtensionsShell();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrExtensionsShell_R = null;
        private RegistryKey tempReg1;
        #endregion

        #region Function
        public void validationThis()
        {
            if (this.valiHkcrExtensionsShell_R == null)
            {
                return;
            }

            validationShell();

            string[] valuenames = valiHkcrExtensionsShell_R.GetValueNames();
            foreach (string a in valuenames)
            {
                tempval = valiHkcrExtensionsShell_R.GetValue(a, "none");
                tempvalStr = tempval.ToString().ToLower();
            }
        }

        

        public void loadHkcrExtensionsShell(RegistryKey valiHkcr_R1,string key1)
        {
            if (valiHkcrExtensionsShell_R != null) valiHkcrExtensionsShell_R.Close();
            valiHkcrExtensionsShell_R = null;
            this.load1(valiHkcr_R1,key1);
            
            // A null extension handle means the name did not start with "." or the key could not
            // be opened, and the shell field then stays null.
            if (this.valiHkcrExtensions_R == null)
            {
                return;
            }

            valiHkcrExtensionsShell_R = valiHkcrExtensions_R.OpenSubKey("shell");
        }

        private void validationShell()
        {
            b = false;

            // A missing default value returns null here, and nothing is changed.
            tempval = valiHkcrExtensionsShell_R.GetValue("");
            if (tempval == null)
            {
                return;
            }

            tempvalStr = tempval.ToString();
            // Example: a default of "open" is kept when shell\open exists. A default of "", or
            // "print" without shell\print, leads to removal and a console line with the extension
            // name.
            if (tempvalStr.Equals(""))
            {
                b=true;
            }
            else
            {
                // The verb subkey is opened only to test that it exists and is closed right away.
                tempReg1 = valiHkcrExtensionsShell_R.OpenSubKey(tempvalStr);
                if (tempReg1 == null)
                {
                    b=true;
                    System.Console.WriteLine("HkcrExtensionsShell:" + this.valiHkcr_key);
                }
                else
                {
                    tempReg1.Close();
                }
            }

            if (b)
            {
                // Ownership is set on "<ext>\shell" relative to the root. shell is then reopened
                // writable through the extension key that load1 opened, and the false flag ignores
                // an absent value.
                regUtilCls.setAdministratorsOwnerAndFullControl(valiHkcr_R, this.valiHkcr_key + "\\shell");
                valiHkcrExtensionsShell_R.Close();
                valiHkcrExtensionsShell_R = valiHkcrExtensions_R.OpenSubKey("shell", true);
                valiHkcrExtensionsShell_R.DeleteValue("", false);
            }

        }
        #endregion

    }
}
