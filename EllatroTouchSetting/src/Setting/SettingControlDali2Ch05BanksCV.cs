/*
 * Extends the five-bank DALI settings control with constant-voltage items: an enable flag, a
 * voltage value with its max and min limits, and a PWM-enable flag. Each constructor first loads
 * these values, either from a saved ConfigureReadWrite or straight from device banks through
 * RWBankInfo, then builds the icons from them, and InitDali repeats that icon setup. On writing,
 * AddDriverWriteContent takes the flag and voltage from the UI controls, while
 * AddDriverWriteContentFromReadSetting sends them back as they were read. The PWM choice can also
 * set the aux output item, depending on SupportEnableAuxFunction.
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
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Ellatro.TouchSetting.Setting
{
    public class SettingControlDali2Ch05BanksCV : SettingControlDali2Ch05Banks
    {
        /// <summary>
        /// Each descriptor comes from its own new SettingConfig lookup by key, and field
        /// initializers run before the base constructor, so both exist before any base code runs.
        /// </summary>
        private HandleRWContent constantVolProperty = new Help.SettingConfig().GetSettingProperty("CONSTANT_VOLTAGE_VAL");
        private HandleRWContent constantVolFlagProperty = new Help.SettingConfig().GetSettingProperty("CONSTANT_VOLTAGE_ENABLE");

        public SettingControlDali2Ch05BanksCV(ConfigureReadWrite configureReadWrite, int dimmingStrategy, bool powerEnable) : base(configureReadWrite, dimmingStrategy, powerEnable)
        {
            // The values must be loaded before InitConstantVoltage and InitPwmEnable, since both
            // build their icons from the property values.
            GetConstantVolItems(configureReadWrite);
            InitConstantVoltage();
            InitPwmEnable();
        }

        public SettingControlDali2Ch05BanksCV(ConfigureReadWrite configureReadWrite, bool powerEnable) : base(configureReadWrite, powerEnable)
        {
             GetConstantVolItems(configureReadWrite);
            InitConstantVoltage();
            InitPwmEnable();
        }

        /// <summary>
        /// Fills each constant-voltage property and the PWM-enable property from the saved
        /// configuration by property name; the max, min and PWM properties are inherited fields.
        /// </summary>
        private void GetConstantVolItems(ConfigureReadWrite configureReadWrite)
        {
            constantVolFlagProperty.Value = GetConfigureValue(configureReadWrite, constantVolFlagProperty.Name);
            constantVolProperty.Value = GetConfigureValue(configureReadWrite, constantVolProperty.Name);
            constantVolMaxVolProperty.Value = GetConfigureValue(configureReadWrite, constantVolMaxVolProperty.Name);
            constantVolMinVolProperty.Value = GetConfigureValue(configureReadWrite, constantVolMinVolProperty.Name);

            pwmEnableProperty.Value = GetConfigureValue(configureReadWrite, pwmEnableProperty.Name);
        }

        /// <summary>
        /// Reads the same items from the device banks: the voltage is a 16-bit value, while the
        /// flag, limits and PWM enable are single bytes, each kept as its decimal string.
        /// </summary>
        private void GetConstantVolItems(RWBankInfo rwBankInfo)
        {
            constantVolFlagProperty.Value = rwBankInfo.ReadByteValue(constantVolFlagProperty.BankNo, constantVolFlagProperty.Address).ToString();
            constantVolProperty.Value = rwBankInfo.ReadUInt16Value(constantVolProperty.BankNo, constantVolProperty.Address).ToString();
            constantVolMaxVolProperty.Value = rwBankInfo.ReadByteValue(constantVolMaxVolProperty.BankNo, constantVolMaxVolProperty.Address).ToString();
            constantVolMinVolProperty.Value = rwBankInfo.ReadByteValue(constantVolMinVolProperty.BankNo, constantVolMinVolProperty.Address).ToString();
            pwmEnableProperty.Value = rwBankInfo.ReadByteValue(pwmEnableProperty.BankNo, pwmEnableProperty.Address).ToString();
        }

        public SettingControlDali2Ch05BanksCV(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo, powerEnable)
        {
            GetConstantVolItems(rwBankInfo);
            InitConstantVoltage();
            InitPwmEnable();
        }

        private void InitConstantVoltage()
        {
            // The flag must be a numeric string: Convert.ToUInt16 throws on other text, while a
            // null value gives 0.
            SetConstantVolFlagIcon(Convert.ToUInt16(constantVolFlagProperty.Value), disable0Enable1);
            // The voltage icon gets the raw stored voltage together with the max and min limits,
            // all as strings.
            SetConstantVoltageIcon(constantVolProperty.Value, constantVolMaxVolProperty.Value, constantVolMinVolProperty.Value);
        }

        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            base.AddDriverWriteContent(writeReadArray);

            // The UI index picks the key at the same position in disable0Enable1, e.g. index 1
            // gives its second key.
            var index = GetConstantVolFlagIndex();
            var constantVolStatus = disable0Enable1.Keys.ToList()[index];
            constantVolFlagProperty.Value = constantVolStatus;
            AddWriteArray(writeReadArray, constantVolFlagProperty);

            // The value is cleared first, so if the UI text fails to convert, the property is left
            // null instead of keeping the earlier value.
            constantVolProperty.Value = null;
            var uc = (TextControlVM)GetUserControlVM("CV Voltage");
            var constantVol = uc.Value;
            // The UI value is scaled by 100 before storing, e.g. "24.5" becomes 2450 and is
            // written as "2450".
            constantVolProperty.Value = (Convert.ToDouble(constantVol) * 100).ToString();
            AddWriteArray(writeReadArray, constantVolProperty);

            if (pwmEnableValid)
            {
                index = GetPwmEnableIndex();
                var pwmEnableStatus = disable0Enable1.Keys.ToList()[index];
                pwmEnableProperty.Value = pwmEnableStatus;
                AddWriteArray(writeReadArray, pwmEnableProperty);

                // When aux is not supported as its own function, the aux output follows the PWM
                // choice.
                if (!SupportEnableAuxFunction())
                {
                    var disableEnableDesc = disable0Enable1.Values.ToList()[index];
                    // The aux key is found by matching the PWM description text among the
                    // auxEnableDesc values; the text must be present there, because IndexOf
                    // returns -1 otherwise and the list indexer throws.
                    var auxOutput = auxEnableDesc.Keys.ToList()[auxEnableDesc.Values.ToList().IndexOf(disableEnableDesc)];
                    auxOutputProperty.Value = auxOutput;
                    AddWriteArray(writeReadArray, auxOutputProperty);
                }
            }
            else
            {
                // An invalid PWM-enable item is still added, through the flagged call, with the
                // value it already held.
                AddWriteArray(writeReadArray, pwmEnableProperty, true);
            }
        }

        protected override void AddDriverWriteContentFromReadSetting()
        {
            base.AddDriverWriteContentFromReadSetting();

            short constantVolFlag = Convert.ToInt16(constantVolFlagProperty.Value);
            // The flag and voltage are added exactly as read, not taken from the UI, while the
            // limits use the flagged call.
            AddWriteArray(ReadWriteArray, constantVolFlagProperty);

            AddWriteArray(ReadWriteArray, constantVolProperty);

            AddWriteArray(ReadWriteArray, constantVolMaxVolProperty, true);
            AddWriteArray(ReadWriteArray, constantVolMinVolProperty, true);

            if (pwmEnableValid)
            {
                // The PWM enable is still taken from the UI index here, unlike the other items on
                // this path.
                var index = GetPwmEnableIndex();
                var pwmEnableStatus = disable0Enable1.Keys.ToList()[index];
                pwmEnableProperty.Value = pwmEnableStatus;
                AddWriteArray(ReadWriteArray, pwmEnableProperty);

                if (!SupportEnableAuxFunction())
                {
                    // Here the aux description is indexed by the PWM index, as on the other
                    // write path.
                    var disableEnableDesc = disable0Enable1.Values.ToList()[index];
                    var auxOutput = auxEnableDesc.Keys.ToList()[auxEnableDesc.Values.ToList().IndexOf(disableEnableDesc)];
                    auxOutputProperty.Value = auxOutput;
                    AddWriteArray(ReadWriteArray, auxOutputProperty);
                }
            }
            else
            {
                AddWriteArray(ReadWriteArray, pwmEnableProperty, true);
            }
        }

        protected override void InitDali(string selectedDimmingStrategyKey)
        {
            base.InitDali(selectedDimmingStrategyKey);

            // Run after the base rebuild, so the icons reflect the currently stored values.
            InitConstantVoltage();
            InitPwmEnable();
        }

        protected override bool SupportEnableAuxFunction()
        {
            // Aux is reported as unsupported only when the firmware version is at least 275 and
            // the SAP number equals this exact string; every other combination returns true. A
            // non-numeric version makes Convert.ToInt16 throw.
            if ((Convert.ToInt16(firmwareVersion.Value) >= 275) && (string.Equals(firmwareSapNumber.Value, "4529222000943")))
            {
                return false;
            }
            else
                return true;
        }
    }
}
