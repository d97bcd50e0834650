using System.Collections;

namespace antidll.Util_Class
{
    /// <summary>
    /// String helpers of the repair items.
    /// </summary>
    public class StringUtil
    {
        private static StringUtil _instance;

        protected StringUtil()
        {
        }

        public static StringUtil Instance()
        {
            if (_instance == null)
            {
                _instance = new StringUtil();
            }
            return _instance;
        }

        /// <summary>
        /// True when text is already in list; otherwise adds it and returns false.
        /// </summary>
        public bool getStringarr(string text, ArrayList list)
        {
            if (list.Contains(text))
            {
                return true;
            }
            list.Add(text);
            return false;
        }

        /// <summary>
        /// n in lower-case hexadecimal, unpadded: 1033 gives "409".
        /// </summary>
        public string transfer10to16(int n)
        {
            return n.ToString("x");
        }
    }
}
