/*
 * Plain data holder for a drop-down style setting: key name, display text, unit, a string-valued
 * value with string bounds, a selected index, an editable flag and a Type. Its only logic is
 * default initialization.
 */
using System;
using System.Collections.Generic;

namespace Ellatro.TouchSetting.Setting
{
    public class ComboControlParamter
    {
        public int Select { get; set; }
        public Dictionary<string, string> DriverCollection { get; set; } 
        public string KeyName { get; set; }
        public string DisplayContent { get; set; }
        public string DisplayLabel { get; set; }
        public string Unit { get; set; }
        public string Value { get; set; }
        public string MaxValue { get; set; }
        public string MinValue { get; set; }
        public bool IsEditable { get; set; }
        public string[] IgnoreError { get; set; }
        public Type type { get; set; }

        public ComboControlParamter()
        {
            // Only these three display strings start empty; DriverCollection, IgnoreError, Value,
            // the bounds, KeyName and type stay null until a caller sets them.
            Unit = string.Empty;
            DisplayContent = string.Empty;
            DisplayLabel = string.Empty;
        }
    }
}
