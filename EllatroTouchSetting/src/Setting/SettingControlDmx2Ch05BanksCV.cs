/*
 * Adds a constant-voltage enable flag and a constant-voltage value to the DMX two-channel,
 * five-bank setting control. Each constructor fills both values, either by name from a configure
 * object or from raw bank data, and then refreshes the related icons. When the driver is written
 * from the UI, the flag comes from the selected index and the voltage comes from the "CV Voltage"
 * text box. When the driver is written from read settings, the values loaded at construction are
 * appended unchanged.
 */
using Ellatro.TouchSetting.Help;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ellatro.TouchSetting.Setting
{
    public class SettingControlDmx2Ch05BanksCV : SettingControlDmx2Ch05Banks
    {
        private const string CONSTANT_VOLTAGE_VAL = "CONSTANT_VOLTAGE_VAL";
        private const string CONSTANT_VOLTAGE_ENABLE = "CONSTANT_VOLTAGE_ENABLE";
        /// <summary>
        /// The bank, address, length and type come from the CONSTANT_VOLTAGE_VAL config entry when
        /// the object is created, so a missing or non-numeric entry makes Convert.ToInt16 or
        /// bool.Parse throw during construction.
        /// </summary>
        private HandleRWContent constantVolProperty = new HandleRWContent() 
        { 
            Name = SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_VAL, "Name"), 
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_VAL, "BankNo")), 
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_VAL, "Address")), 
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_VAL, "Length")), 
            Type = SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_VAL, "Type"), 
            ReadOnly = bool.Parse(SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_VAL, "ReadOnly")) 
        };

        private HandleRWContent constantVolFlagProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_ENABLE, "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_ENABLE, "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_ENABLE, "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_ENABLE, "Length")),
            Type = SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_ENABLE, "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmxSettingValue(CONSTANT_VOLTAGE_ENABLE, "ReadOnly"))
        };

        public SettingControlDmx2Ch05BanksCV(ConfigureReadWrite configureReadWrite) : base(configureReadWrite)
        {
            // Both values are looked up by their descriptor Name in the configure object.
            constantVolFlagProperty.Value = GetConfigureValue(configureReadWrite, constantVolFlagProperty.Name);
            constantVolProperty.Value = GetConfigureValue(configureReadWrite, constantVolProperty.Name);
            InitConstantVoltage();
        }

        /// <summary>
        /// The flag and both voltage limits are read as single bytes, while the voltage is read as
        /// a 16-bit value. The limit properties are inherited from the base class.
        /// </summary>
        public SettingControlDmx2Ch05BanksCV(RWBankInfo rwBankInfo) : base(rwBankInfo)
        {
            constantVolFlagProperty.Value = rwBankInfo.ReadByteValue(constantVolFlagProperty.BankNo, constantVolFlagProperty.Address).ToString();
            constantVolProperty.Value = rwBankInfo.ReadUInt16Value(constantVolProperty.BankNo, constantVolProperty.Address).ToString();
            constantVolMaxVolProperty.Value = rwBankInfo.ReadByteValue(constantVolMaxVolProperty.BankNo, constantVolMaxVolProperty.Address).ToString();
            constantVolMinVolProperty.Value = rwBankInfo.ReadByteValue(constantVolMinVolProperty.BankNo, constantVolMinVolProperty.Address).ToString();
            InitConstantVoltage();
        }

        private void InitConstantVoltage()
        {
            // The flag string is converted to a number before it is matched against
            // disable0Enable1, so "1" becomes 1.
            SetConstantVolFlagIcon(Convert.ToUInt16(constantVolFlagProperty.Value),disable0Enable1);
            SetConstantVoltageIcon(constantVolProperty.Value, constantVolMaxVolProperty.Value, constantVolMinVolProperty.Value);            
        }

        protected override void InitDMX(int dimmingStrategy)
        {
            base.InitDMX(dimmingStrategy);
            // The base re-initialisation is followed by this call so the constant-voltage icons
            // match the new state.
            InitConstantVoltage();
        }

        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            base.AddDriverWriteContent(writeReadArray);
            int index = GetConstantVolFlagIndex();
            // The selected index picks the key at that position in the key order, so index 1 gives
            // the second key.
            var key = disable0Enable1.Keys.ToList()[index];
            constantVolFlagProperty.Value = key;
            AddWriteArray(writeReadArray, constantVolFlagProperty, false);

            // The value is cleared first, so if the text conversion below throws, no earlier
            // voltage remains in the property.
            constantVolProperty.Value = null;
            Control.TextControlVM vm = (Control.TextControlVM)GetUserControlVM("CV Voltage", -1);
            var text = vm.Value;
            constantVolProperty.Value = (Convert.ToDouble(text) * 100).ToString();
            AddWriteArray(writeReadArray, constantVolProperty, false);
        }

        protected override void AddDriverWriteContentFromReadSetting()
        {
            base.AddDriverWriteContentFromReadSetting();

            // These are the values read at construction, not values taken from the UI.
            AddWriteArray(ReadWriteArray, constantVolFlagProperty, false);
            AddWriteArray(ReadWriteArray, constantVolProperty, false);
        }
    }
}
