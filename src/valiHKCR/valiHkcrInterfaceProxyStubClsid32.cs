/*
 * Reports problems in an interface's ProxyStubClsid32 subkey without writing anything.
 * loadInterfaceProxyStubClsid32 opens interface\<key> through the inherited load1 and then
 * ProxyStubClsid32 under it. validationThis prints one console line per problem found in the
 * default value.
 */
using Microsoft.Win32;
namespace antidll.valiHKCR
{
    class valiHkcrInterfaceProxyStubClsid32 : valiHkcrInterface
    {
        #region Singleton
        private static valiHkcrInterfaceProxyStubClsid32 _instance = null;

        protected valiHkcrInterfaceProxyStubClsid32()
        {

        }

        public static valiHkcrInterfaceProxyStubClsid32 Instance()
        {
            if (_instance == null)
            {
                _instance = new valiHkcrInterfaceProxyStubClsid32();
            }
            return _instance;
        }
        #endregion

        #region  Field
        public RegistryKey valiHkcrInterfaceProxyStubClsid32_R = null;
        protected string interfaceKey = "";

        #endregion

        #region Function
        public void validationThis()
        {
            if (valiHkcrInterfaceProxyStubClsid32_R == null)
            {
                return;
            }
                      
            // With the "none" fallback, a missing default value gives error1, and so does one
            // stored as "none" in any casing.
            tempval = valiHkcrInterfaceProxyStubClsid32_R.GetValue("", "none");
            tempvalStr = tempval.ToString().ToLower();
            if (tempvalStr.Equals("none"))
            {
                System.Console.WriteLine("valiHkcrInterfaceProxyStubClsid32 error1:" + valiHkcrInterfaceProxyStubClsid32_R.Name);
            }

            string[] valuenames = valiHkcrInterfaceProxyStubClsid32_R.GetValueNames();
            // Only the unnamed default value is examined in this loop.
            foreach (string a in valuenames)
            {
                tempval = valiHkcrInterfaceProxyStubClsid32_R.GetValue(a, "none");
                tempvalStr = tempval.ToString().ToLower();
                if (a.Equals(""))
                {
                    // Whitespace-only text counts as blank and gives error2.
                    if (tempvalStr.Trim().Equals(""))
                    {
                        System.Console.WriteLine("valiHkcrInterfaceProxyStubClsid32 error2:" + valiHkcrInterfaceProxyStubClsid32_R.Name);
                    }
                    else
                    {
                        // The check needs both braces on the lowercased text: "{abc}" passes,
                        // while "abc}" or "{abc" gives error3. Nothing is rewritten.
                        if ( !(tempvalStr.StartsWith("{") && tempvalStr.EndsWith("}")))
                        {
                            System.Console.WriteLine("valiHkcrInterfaceProxyStubClsid32 error3:" + valiHkcrInterfaceProxyStubClsid32_R.Name);
                        }
                    }
                }
            }

        }

        public void loadInterfaceProxyStubClsid32(RegistryKey valiHkcr_R1,string key1)
        {
            // The previous handle is closed and cleared before load1 reopens the interface key, so
            // the singleton does not keep handles from an earlier interface.
            if (valiHkcrInterfaceProxyStubClsid32_R != null) valiHkcrInterfaceProxyStubClsid32_R.Close();
            valiHkcrInterfaceProxyStubClsid32_R = null;
            this.load1(valiHkcr_R1,key1);

            valiHkcrInterfaceProxyStubClsid32_R = valiHkcrInterface_R.OpenSubKey("ProxyStubClsid32");
        }

        #endregion
    }
}
