/*
 * Adds a two-choice standard-curve setting on top of the constant-voltage control, mapping the
 * stored value 0 or 1 to a minimum-level description. The value is loaded from a saved
 * configuration or from one device bank byte, then shown by InitStandardCurveSetting, which also
 * runs after every InitDali. On write, the value is taken from the UI when it is valid and passed
 * through unchanged when it is not.
 */
using NfcReadWrite.JsonConfigure;
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Automation.Peers;
using System.Windows.Ink;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices.ComTypes;

namespace Ellatro.TouchSetting.Setting
{
    public class SettingControlDali2Ch05BanksCVStandardCurve : SettingControlDali2Ch05BanksCV
    {
        private HandleRWContent standardCurveProperty = new SettingConfig().GetSettingProperty("NON_STANDARD_CURVE_2CH");

        /// <summary>
        /// Keys are the stored values and values are the UI text; a UI index is mapped back to a
        /// key by its position.
        /// </summary>
        Dictionary<string, string> StandardCurveCollection = new Dictionary<string, string>()
        {
            { "0", "MinLevel=0.02%" },
            {"1", "MinLevel=0.1%" }
        };

        bool standardCurveEnableValid;

        public SettingControlDali2Ch05BanksCVStandardCurve(ConfigureReadWrite configureReadWrite, bool powerEnable = false) : base(configureReadWrite, powerEnable)
        {
            // This calls this class's own private method, not the base method of the same name, so
            // only the curve value is loaded here; the base constructor has already loaded the
            // constant-voltage items.
            GetConstantVolItems(configureReadWrite);
            InitStandardCurveSetting();
        }

        private void GetConstantVolItems(ConfigureReadWrite configureReadWrite)
        {
            standardCurveProperty.Value = GetConfigureValue(configureReadWrite, standardCurveProperty.Name);
        }

        private void GetNonStandardCurveItems(RWBankInfo rwBankInfo)
        {
            // One byte from the bank, kept as its decimal string.
            standardCurveProperty.Value = rwBankInfo.ReadByteValue(standardCurveProperty.BankNo, standardCurveProperty.Address).ToString();
        }

        public SettingControlDali2Ch05BanksCVStandardCurve(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo, powerEnable)
        {
            GetNonStandardCurveItems(rwBankInfo);
            InitStandardCurveSetting();
        }

        protected override void InitDali(string selectedDimmingStrategyKey)
        {
            base.InitDali(selectedDimmingStrategyKey);
            InitStandardCurveSetting();
        }

        private void InitStandardCurveSetting()
        {
            // A stored value other than 0 or 1 has no entry in StandardCurveCollection, so it is
            // not shown and is passed through on write.
            ushort value = Convert.ToUInt16(standardCurveProperty.Value);
            standardCurveEnableValid = value == 0 || value == 1;
            if (standardCurveEnableValid)
            {
                // For example, a stored "1" selects the "MinLevel=0.1%" entry.
                SetStandardCurveIcon(value, StandardCurveCollection);
            }
        }

        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            base.AddDriverWriteContent(writeReadArray);

            if (standardCurveEnableValid)
            {
                // The UI index picks the key at that position, so index 0 writes "0".
                var index = GetStandardCurveIndex();
                var standardCurveStatus = StandardCurveCollection.Keys.ToList()[index];
                standardCurveProperty.Value = standardCurveStatus;
                AddWriteArray(writeReadArray, standardCurveProperty);
            }
            else
            {
                AddWriteArray(writeReadArray, standardCurveProperty, true);
            }
        }

        protected override void AddDriverWriteContentFromReadSetting()
        {
            base.AddDriverWriteContentFromReadSetting();

            // Added as read with no validity check, so the device value is written back unchanged.
            AddWriteArray(ReadWriteArray, standardCurveProperty);
        }
    }
}
