namespace antidll.Util_Class
{
    /// <summary>
    /// One row of the registry table. A NULL column reads as null: a null RegName is the default
    /// value.
    /// </summary>
    public class sqliteRegData
    {
        private string regKeyLarge;
        public string RegKeyLarge
        {
            get { return regKeyLarge; }
            set { regKeyLarge = value; }
        }
        private string listNo;
        public string ListNo
        {
            get { return listNo; }
            set { listNo = value; }
        }
        private string regKey;
        public string RegKey
        {
            get { return regKey; }
            set { regKey = value; }
        }
        private string regName;
        public string RegName
        {
            get { return regName; }
            set { regName = value; }
        }
        private string regValue;
        public string RegValue
        {
            get { return regValue; }
            set { regValue = value; }
        }
        private string regValueKind;
        public string RegValueKind
        {
            get { return regValueKind; }
            set { regValueKind = value; }
        }
        private string memo1;
        public string Memo1
        {
            get { return memo1; }
            set { memo1 = value; }
        }
        private string regView;
        /// <summary>
        /// The registry view a row belongs to ("True": 64-bit, "False": 32-bit); empty or null for
        /// both.
        /// </summary>
        public string RegView
        {
            get { return regView; }
            set { regView = value; }
        }
    }
}
