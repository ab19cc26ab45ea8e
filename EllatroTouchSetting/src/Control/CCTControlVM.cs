namespace Ellatro.TouchSetting.Control
{
    /// <summary>
    /// Physical and logical CCT in kelvin; each must lie within WARMEST..COOLEST inclusive. The
    /// instance constructed with an empty name holds the values. An instance constructed with a
    /// property name (one per text box) reads and writes the values of the holder constructed last
    /// before it, so the boxes start from the holder's values and their edits reach it.
    /// </summary>
    public class CCTControlVM : ControlVM
    {
        private static CCTControlVM lastHolder;
        private readonly CCTControlVM holder;
        private int warmest, coolest, phyWarm, phyCool, logicWarm, logicCool;

        public int WARMEST
        {
            get { return holder.warmest; }
            set { holder.warmest = value; }
        }

        public int COOLEST
        {
            get { return holder.coolest; }
            set { holder.coolest = value; }
        }

        [Value(true)]
        public int PHY_WARM_VALUE
        {
            get { return holder.phyWarm; }
            set
            {
                holder.phyWarm = value;
                this.OnPropertyChanged("PHY_WARM_VALUE");
            }
        }

        [Value(true)]
        public int PHY_COOL_VALUE
        {
            get { return holder.phyCool; }
            set
            {
                holder.phyCool = value;
                this.OnPropertyChanged("PHY_COOL_VALUE");
            }
        }

        [Value(true)]
        public int LOGIC_WARM_VALUE
        {
            get { return holder.logicWarm; }
            set
            {
                holder.logicWarm = value;
                this.OnPropertyChanged("LOGIC_WARM_VALUE");
            }
        }

        [Value(true)]
        public int LOGIC_COOL_VALUE
        {
            get { return holder.logicCool; }
            set
            {
                holder.logicCool = value;
                this.OnPropertyChanged("LOGIC_COOL_VALUE");
            }
        }

        /// <summary>
        /// An unknown columnName returns empty, which counts as valid.
        /// </summary>
        public string CCTDataCheck(string columnName)
        {
            int value;
            switch (columnName)
            {
                case "PHY_WARM_VALUE":
                    value = PHY_WARM_VALUE;
                    break;
                case "PHY_COOL_VALUE":
                    value = PHY_COOL_VALUE;
                    break;
                case "LOGIC_WARM_VALUE":
                    value = LOGIC_WARM_VALUE;
                    break;
                case "LOGIC_COOL_VALUE":
                    value = LOGIC_COOL_VALUE;
                    break;
                default:
                    return string.Empty;
            }
            if (value < WARMEST || value > COOLEST)
            {
                return "CCT must be between " + WARMEST.ToString()
                    + " and " + COOLEST.ToString();
            }
            return string.Empty;
        }

        public CCTControlVM(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                lastHolder = this;
            }
            this.holder = lastHolder;
            this.DataCheckHandle += this.CCTDataCheck;
        }
    }
}
