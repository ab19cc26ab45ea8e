using System;

namespace Ellatro.TouchSetting.Setting
{
    public class TextControlParamter
    {
        public string KeyName { get; set; }
        public string DisplayContent { get; set; }
        public string DisplayLabel { get; set; }
        public string Unit { get; set; }
        public string Value { get; set; }
        public string MaxValue { get; set; }
        public string MinValue { get; set; }
        public string[] IgnoreError { get; set; }
        public Type type { get; set; }
        public bool Check { get; set; }

        /// <summary>
        /// Text fields start empty so labels and units can be bound without null checks; Value,
        /// limits and type stay null until set.
        /// </summary>
        public TextControlParamter()
        {
            Unit = string.Empty;
            DisplayContent = string.Empty;
            DisplayLabel = string.Empty;
        }
    }
}
