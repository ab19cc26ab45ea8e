/*
 * Extends the single-channel DALI bank panel with three variants: constant-voltage output;
 * constant voltage plus a minimum-level curve choice and PWM enable; and the curve choice alone.
 * Each constructor lets the base load values and build its controls first, then loads its own
 * properties from the same source, configuration or bank bytes, and builds their controls. On
 * write, each override calls the base method first and then appends its own entries, so entries
 * follow the class hierarchy. The curve choice gets a control only when the stored value is 0 or
 * 1. Otherwise, the panel write appends the loaded value with the final AddWriteArray argument set
 * to true.
 */
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Adds the constant-voltage enable flag and voltage. The max and min voltage properties used
    /// for display belong to the base class.
    /// </summary>
    public class SettingControlDali1Ch05BanksCV : SettingControlDali1Ch05Banks
    {
        /// <summary>
        /// Voltage in hundredths: the bank loader reads it as a 16-bit value, and the write path
        /// multiplies the entered volts by 100.
        /// </summary>
        HandleRWContent constantVolProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_VAL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_VAL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_VAL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_VAL", "Length")),
            Type = SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_VAL", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_VAL", "ReadOnly"))
        };

        HandleRWContent constantVolFlagProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_ENABLE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_ENABLE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_ENABLE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_ENABLE", "Length")),
            Type = SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_ENABLE", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDaliSettingValue("CONSTANT_VOLTAGE_ENABLE", "ReadOnly"))
        };
        /// <summary>
        /// soloChanDisableConfigurable is set to false after the base constructor has run, so this
        /// variant always ends with it false.
        /// </summary>
        public SettingControlDali1Ch05BanksCV(ConfigureReadWrite configureReadWrite, bool powerEnable) : base(configureReadWrite, powerEnable)
        {
            // The configuration loader fills only the flag and the voltage; only the bank loader
            // reads the max and min voltage properties.
            GetConstantVolItems(configureReadWrite);
            InitConstantVoltage();
            soloChanDisableConfigurable = false;
        }

        private void GetConstantVolItems(ConfigureReadWrite configureReadWrite)
        {
            constantVolFlagProperty.Value = GetConfigureValue(configureReadWrite, constantVolFlagProperty.Name);
            constantVolProperty.Value = GetConfigureValue(configureReadWrite, constantVolProperty.Name);
        }

        /// <summary>
        /// Flag, max and min are single bytes and the voltage is a 16-bit value, each at the
        /// position given by the settings configuration.
        /// </summary>
        private void GetConstantVolItems(RWBankInfo rwBankInfo)
        {
            constantVolFlagProperty.Value = rwBankInfo.ReadByteValue(constantVolFlagProperty.BankNo,
                constantVolFlagProperty.Address).ToString();
            constantVolProperty.Value = rwBankInfo.ReadUInt16Value(constantVolProperty.BankNo,
                constantVolProperty.Address).ToString();

            constantVolMaxVolProperty.Value = rwBankInfo.ReadByteValue(constantVolMaxVolProperty.BankNo,
                constantVolMaxVolProperty.Address).ToString();
            constantVolMinVolProperty.Value = rwBankInfo.ReadByteValue(constantVolMinVolProperty.BankNo,
                constantVolMinVolProperty.Address).ToString();
        }

        public SettingControlDali1Ch05BanksCV(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo, powerEnable = false)
        {
            GetConstantVolItems(rwBankInfo);
            InitConstantVoltage();
            soloChanDisableConfigurable = false;
        }

        /// <summary>
        /// Builds the flag combo from disable0Enable1 and the voltage field with its max and min
        /// limits. The raw stored voltage string is passed unchanged.
        /// </summary>
        private void InitConstantVoltage()
        {
            SetConstantVolFlagIcon(Convert.ToUInt16(constantVolFlagProperty.Value), disable0Enable1);
            SetConstantVoltageIcon(constantVolProperty.Value, constantVolMaxVolProperty.Value, constantVolMinVolProperty.Value);
        }


        /// <summary>
        /// Constant-voltage entries follow every base entry in the list.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            base.AddDriverWriteContent(writeReadArray);
            int constantFlagSelIndex = GetConstantVolFlagIndex();
            // The selected flag position is mapped to the key at that position in disable0Enable1,
            // and that key is written.
            var key = disable0Enable1.Keys.ToList()[constantFlagSelIndex];
            constantVolFlagProperty.Value = key;
            AddWriteArray(writeReadArray, constantVolFlagProperty, false);
            var constantVol = GetUserControlVM("CV Voltage") as TextControlVM;
            var cvVolValue = constantVol.Value;
            // Entered volts are scaled by 100; for example, "24" becomes "2400". The text must
            // therefore parse as a number.
            constantVolProperty.Value = (Convert.ToDouble(cvVolValue) * 100).ToString();

            AddWriteArray(writeReadArray, constantVolProperty, false);
        }

        /// <summary>
        /// Appends the flag and voltage as loaded, after the base entries.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            base.AddDriverWriteContentFromReadSetting();
            AddWriteArray(ReadWriteArray, constantVolFlagProperty, false);
            AddWriteArray(ReadWriteArray, constantVolProperty, false);
        }
    }

    /// <summary>
    /// Adds the minimum-level curve choice and PWM enable to the constant-voltage panel.
    /// </summary>
    public class SettingControlDali1Ch05BanksCVStandardCurve : SettingControlDali1Ch05BanksCV
    {
        HandleRWContent sandardCurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "Length")),
            Type = SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "ReadOnly"))
        };
        /// <summary>
        /// Combo choices. The selected position is mapped back to these keys; for example, position
        /// 1 writes "1".
        /// </summary>
        Dictionary<string, string> StandardCurveCollection = new Dictionary<string, string>() {
            { "0","MinLevel=0.02%"},
            { "1","MinLevel=0.1%"}
        };

        /// <summary>
        /// True only when the stored curve value is 0 or 1. It decides whether the control exists
        /// and how the property is appended on write.
        /// </summary>
        bool standardCurveEnableValid;
        /// <summary>
        /// The call below resolves to this class's own private GetConstantVolItems, which loads
        /// only the curve value. The base class's private method of the same name has already run
        /// inside the base constructor.
        /// </summary>
        public SettingControlDali1Ch05BanksCVStandardCurve(ConfigureReadWrite configureReadWrite, bool powerEnable = false) : base(configureReadWrite, powerEnable)
        {
            GetConstantVolItems(configureReadWrite);
            InitStandardCurveSetting();
            soloChanDisableConfigurable = false;

            // The PWM value must be loaded before InitPwmEnable builds its control.
            pwmEnableProperty.Value = GetConfigureValue(configureReadWrite, pwmEnableProperty.Name);
            InitPwmEnable();
        }

        private void GetConstantVolItems(ConfigureReadWrite configureReadWrite)
        {
            sandardCurveProperty.Value = GetConfigureValue(configureReadWrite, sandardCurveProperty.Name);
        }

        /// <summary>
        /// Reads the curve byte and the PWM byte from their configured bank positions.
        /// </summary>
        private void GetNonStandardCurveItems(RWBankInfo rwBankInfo)
        {
            sandardCurveProperty.Value = rwBankInfo.ReadByteValue(sandardCurveProperty.BankNo,
                sandardCurveProperty.Address).ToString();

            pwmEnableProperty.Value = rwBankInfo.ReadByteValue(pwmEnableProperty.BankNo,
                pwmEnableProperty.Address).ToString();
        }

        public SettingControlDali1Ch05BanksCVStandardCurve(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo, powerEnable = false)
        {
            GetNonStandardCurveItems(rwBankInfo);
            InitStandardCurveSetting();
            soloChanDisableConfigurable = false;

            pwmEnableProperty.Value = rwBankInfo.ReadByteValue(pwmEnableProperty.BankNo,
                pwmEnableProperty.Address).ToString();
            InitPwmEnable();
        }

        /// <summary>
        /// Any other value, such as 255, leaves the control uncreated, so AddDriverWriteContent
        /// never asks it for a selection.
        /// </summary>
        private void InitStandardCurveSetting()
        {
            ushort value = Convert.ToUInt16(sandardCurveProperty.Value);
            standardCurveEnableValid = value == 0 || value == 1;
            if (standardCurveEnableValid)
            {
                SetStandardCurveIcon(Convert.ToUInt16(sandardCurveProperty.Value), StandardCurveCollection);
            }
        }

        /// <summary>
        /// Curve and PWM entries are appended after all constant-voltage entries. When a value had
        /// no editable control, its loaded value is appended with the last argument true instead of
        /// a value taken from the panel.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            base.AddDriverWriteContent(writeReadArray);
            if (standardCurveEnableValid)
            {
                int standarcurveSelIndex = GetStandardCurveIndex();
                var key = StandardCurveCollection.Keys.ToList()[standarcurveSelIndex];
                sandardCurveProperty.Value = key;
                AddWriteArray(writeReadArray, sandardCurveProperty, false);

            }
            else
            {
                AddWriteArray(writeReadArray, sandardCurveProperty, true);
            }

            // The PWM selection is mapped through disable0Enable1 in the same way as the
            // constant-voltage flag.
            if (pwmEnableValid)
            {
                int pwmEnableSelIndex = GetPwmEnableIndex();
                var key = disable0Enable1.Keys.ToList()[pwmEnableSelIndex];
                pwmEnableProperty.Value = key;
                AddWriteArray(writeReadArray, pwmEnableProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, pwmEnableProperty, true);
            }
        }

        /// <summary>
        /// Uses the same validity flags as AddDriverWriteContent to choose the last AddWriteArray
        /// argument.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            base.AddDriverWriteContentFromReadSetting();
            if (standardCurveEnableValid)
            {
                AddWriteArray(ReadWriteArray, sandardCurveProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, sandardCurveProperty, true);
            }

            if (pwmEnableValid)
            {
                AddWriteArray(ReadWriteArray, pwmEnableProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, pwmEnableProperty, true);
            }
        }
    }

    /// <summary>
    /// Curve-variant panel without constant voltage. The stored value is shown and edited only when
    /// it is 0 or 1. Any other value is passed through on write.
    /// </summary>
    public class SettingControlDali1Ch05BanksStandardCurve : SettingControlDali1Ch05Banks
    {
        /// <summary>
        /// Uses the same NON_STANDARD_CURVE settings entry as the constant-voltage curve variant.
        /// </summary>
        HandleRWContent standardCurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "Length")),
            Type = SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDaliSettingValue("NON_STANDARD_CURVE", "ReadOnly"))
        };
        Dictionary<string, string> StandardCurveCollection = new Dictionary<string, string>() {
            { "0","MinLevel=0.02%"},
            { "1","MinLevel=0.1%"}
        };

        bool standardCurveEnableValid;
        /// <summary>
        /// As in the constant-voltage curve variant, GetConstantVolItems here is this class's
        /// private method and loads only the curve value.
        /// </summary>
        public SettingControlDali1Ch05BanksStandardCurve(ConfigureReadWrite configureReadWrite, bool powerEnable = false) : base(configureReadWrite, powerEnable)
        {
            GetConstantVolItems(configureReadWrite);
            InitStandardCurveSetting();
            soloChanDisableConfigurable = false;
        }

        private void GetConstantVolItems(ConfigureReadWrite configureReadWrite)
        {
            standardCurveProperty.Value = GetConfigureValue(configureReadWrite, standardCurveProperty.Name);
        }

        private void GetNonStandardCurveItems(RWBankInfo rwBankInfo)
        {
            standardCurveProperty.Value = rwBankInfo.ReadByteValue(standardCurveProperty.BankNo,
                standardCurveProperty.Address).ToString();
        }

        public SettingControlDali1Ch05BanksStandardCurve(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo, powerEnable = false)
        {
            GetNonStandardCurveItems(rwBankInfo);
            InitStandardCurveSetting();
            soloChanDisableConfigurable = false;
        }

        /// <summary>
        /// A stored curve of 0 or 1 gets a control; any other value gets none and is kept as
        /// loaded.
        /// </summary>
        private void InitStandardCurveSetting()
        {
            ushort value = Convert.ToUInt16(standardCurveProperty.Value);
            standardCurveEnableValid = value == 0 || value == 1;
            if (standardCurveEnableValid)
            {
                SetStandardCurveIcon(value, StandardCurveCollection);
            }
        }

        /// <summary>
        /// Appends the curve after all base entries. If the control exists, the selected key is
        /// written; otherwise the loaded value is appended with the last argument true.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            base.AddDriverWriteContent(writeReadArray);
            if (standardCurveEnableValid)
            {
                int standarcurveSelIndex = GetStandardCurveIndex();
                var key = StandardCurveCollection.Keys.ToList()[standarcurveSelIndex];
                standardCurveProperty.Value = key;
                AddWriteArray(writeReadArray, standardCurveProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, standardCurveProperty, true);
            }
        }

        /// <summary>
        /// Appends the curve with the last argument false, whatever standardCurveEnableValid holds.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            base.AddDriverWriteContentFromReadSetting();
            AddWriteArray(ReadWriteArray, standardCurveProperty, false);
        }
    }
}
