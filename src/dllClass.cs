using System;
using System.Diagnostics;
using System.IO;

namespace antidll
{
    /// <summary>
    /// Runs outside programs and looks up files on the PATH.
    /// </summary>
    public class dllClass
    {
        private static dllClass _instance;

        protected dllClass()
        {
        }

        public static dllClass Instance()
        {
            if (_instance == null)
            {
                _instance = new dllClass();
            }
            return _instance;
        }

        /// <summary>
        /// Starts fileName with options and then arguments, with no window, in the program's
        /// folder, and waits for it to end. A program that cannot be started throws.
        /// </summary>
        public void ExecuteCommand(string arguments, string fileName, string options)
        {
            ProcessStartInfo psi = new ProcessStartInfo(fileName, options + " " + arguments);
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            using (Process p = Process.Start(psi))
            {
                p.WaitForExit();
            }
        }

        /// <summary>
        /// True when a file named fileName is in one of the folders of the PATH variable.
        /// </summary>
        public bool containsEnvironmentPath2(string fileName)
        {
            foreach (string dir in Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator))
            {
                if (File.Exists(Path.Combine(Environment.ExpandEnvironmentVariables(dir), fileName)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
