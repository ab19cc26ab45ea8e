/*
 * Groups setting controls under one label, holding UserControl instances and their ControlVM view
 * models in two separate string-keyed dictionaries, plus a visibility flag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ellatro.TouchSetting.Control;

namespace Ellatro.TouchSetting.Setting
{
    public class ControlCollection
    {
        public string displayLabel { get; set; }
        public Dictionary<string,UserControl> SettingCollection { get; set; }
        public Dictionary<string,ControlVM> ControlVMArray { get; set; }
        public Visibility Visible { get; set; }

        public ControlCollection(Visibility Visible = Visibility.Visible)
        {
            this.Visible = Visible;
            // Both dictionaries start empty, so callers can add to them without null checks.
            // Nothing links the two, so callers must keep their keys matched.
            SettingCollection = new Dictionary<string, UserControl>();
            ControlVMArray = new Dictionary<string, ControlVM>();
        }
    }
}
