using System;
using System.Collections;
using antidll.win10_registryFile;

namespace antidll
{
    /// <summary>
    /// The start: mono antidll.exe MODULE ITEM... scores each item, runs them all, and prints the
    /// report text.
    /// </summary>
    public class Program
    {
        private const string usage = "usage: antidll.exe hkcr|hkcrAppid|hkcrInterface|hkcrMime|hkcrTypelib|hklmSystemControl ITEM...";

        /// <summary>
        /// Returns 0 after a run, 2 for an unknown module or an item that is not a number.
        /// </summary>
        public static int Main(string[] args)
        {
            ArrayList items = new ArrayList();
            int n;
            for (int i = 1; i < args.Length; i++)
            {
                if (!int.TryParse(args[i], out n))
                {
                    Console.WriteLine(usage);
                    return 2;
                }
                items.Add(n);
            }

            dynamic module;
            switch (args.Length > 0 ? args[0] : "")
            {
                case "hkcr": module = new myhkcr(); break;
                case "hkcrAppid": module = new myhkcrappid(); break;
                case "hkcrInterface": module = new myhkcrinterface(); break;
                case "hkcrMime": module = new myhkcrmime(); break;
                case "hkcrTypelib": module = new myhkcrtypelib(); break;
                case "hklmSystemControl": return runSystemControl(items);
                default:
                    Console.WriteLine(usage);
                    return 2;
            }

            foreach (int item in items)
            {
                printScore(item, module.regFuncScore(item, 0), module.desc1, module.getOtionalYn());
            }
            module.NSelectArr = items;
            Console.Write(module.regFunc1());
            return 0;
        }

        /// <summary>
        /// myhklmsystemControl runs one item a call and throws on failure, so each failure becomes
        /// one report line in the form the other modules use.
        /// </summary>
        private static int runSystemControl(ArrayList items)
        {
            myhklmsystemControl module = new myhklmsystemControl();
            foreach (int item in items)
            {
                printScore(item, module.regFuncScore(item), module.desc1, module.getOtionalYn());
            }
            // regFuncScore leaves ItemScoreMode set, which would keep regFunc from writing.
            module.ItemScoreMode = false;
            string result = "";
            foreach (int item in items)
            {
                try
                {
                    module.regFunc(item);
                }
                catch (Exception e)
                {
                    result += "hklmSystemControl " + item + "행에서 건너뛰었습니다";
                    if (!e.Message.Equals(""))
                    {
                        result += "(" + e.Message + ")";
                    }
                    result += Environment.NewLine;
                }
            }
            Console.Write(result);
            return 0;
        }

        private static void printScore(int item, int score, string desc1, bool optionalYn)
        {
            Console.WriteLine("item " + item + ": score " + score + ", optional " + optionalYn
                + ", " + (desc1 ?? "").Trim());
        }
    }
}
