/*
 * Holds the settings of a driver whose data sits in five fixed memory banks, shows them as
 * controls and turns them back into a write plan. One constructor fills the values from a saved
 * ConfigureReadWrite, and the other decodes them from raw bank bytes through RWBankInfo. Both
 * constructors end in Init, which resets the general settings and builds the read-only history
 * controls. Later, InitCurrent, InitCCTIcon, InitPwmEnable and EnableAux pass the stored text
 * values into base-class controls. GenerateWriteArray or GenerateWriteArrayFromSettingControl then
 * collects the fields to write, together with the bank layout, SAP number and solo-channel flag.
 * The SAP number and firmware version sit on static SettingControlBase fields, so every instance
 * sees the last value assigned to them.
 */
namespace Ellatro.TouchSetting.Setting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NfcReadWrite.JsonConfigure;
    using Help;
    using Ellatro.TouchSetting.Control;
    using NfcReadWrite.NfcHandle;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// class of dynamic banks setting control
    /// </summary>
    public class SettingControl05Banks : SettingControlBase
    {
        #region attributes
        /// <summary>
        /// Display Mode
        /// </summary>
        protected int DisplayMode { get; set; }

        /// <summary>
        /// flag that indicates if pwm enable value is valid (0 or 1)
        /// </summary>
        protected bool pwmEnableValid;
        #endregion attributes

        #region methods

        /// <summary>
        /// method to initialize the pwm enable
        /// determine pwm icon state
        /// </summary>
        protected void InitPwmEnable()
        {
            // Convert.ToUInt16 parses the stored text and throws on text that is not a number in
            // 0..65535. A value of 2, for example, passes parsing but fails the check below.
            ushort tmpValue = Convert.ToUInt16(pwmEnableProperty.Value);
            // The flag is kept in a field so that other code can tell whether the icon was set up.
            // Any value other than 0 or 1 leaves it false.
            this.pwmEnableValid = (tmpValue == 0) || (tmpValue == 1);
            // The icon is only built for a valid value. With an invalid value no PWM control is
            // created at all.
            if (this.pwmEnableValid)
            {
                // disable0Enable1 is the base-class description list passed with the 0 or 1 value.
                SetPWMEnableIcon(tmpValue, disable0Enable1);
            }
        }

        /// <summary>
        /// Get sap number
        /// </summary>
        /// <param name="bankInfo">bank info</param>
        /// <returns>sap number</returns>
        public override string GetSapNumber(RWBankInfo bankInfo)
        {
            // This reads from the bankInfo passed in, using the SAP field's bank, address and
            // length. It does not return the cached firmwareSapNumber.Value, so it reflects
            // whatever bank data the caller holds.
            return bankInfo.ReadStringValue(SettingControlBase.firmwareSapNumber.BankNo, SettingControlBase.firmwareSapNumber.Address, Convert.ToInt32(SettingControlBase.firmwareSapNumber.Length));
        }

        /// <summary>
        /// The five banks lie end to end. Bank0 covers 0..47, bank1 48..127, bank2 128..175, bank3
        /// 176..335 and bank4 336..367, and each Address is the previous Address plus Length. Both
        /// generate methods send all five in this order, so changing one range means shifting the
        /// ones after it.
        /// </summary>
        protected BankConfigure bank0 = new BankConfigure { Name = "Bank0", BankNo = 0, Address = 0, Length = 48 };
        protected BankConfigure bank1 = new BankConfigure { Name = "Bank1", BankNo = 1, Address = 48, Length = 80 };
        protected BankConfigure bank2 = new BankConfigure { Name = "Bank2", BankNo = 2, Address = 128, Length = 48 };
        protected BankConfigure bank3 = new BankConfigure { Name = "Bank3", BankNo = 3, Address = 176, Length = 160 };
        /// <summary>
        /// Only bank4 carries a BackUpAddress. It is 368, which is the first address after bank4's
        /// own 32 bytes.
        /// </summary>
        protected BankConfigure bank4 = new BankConfigure { Name = "Bank4", BankNo = 4, Address = 336, Length = 32, BackUpAddress = 368 };

        /// <summary>
        /// array of channel current property
        /// </summary>
        protected HandleRWContent[] channelCurrentPropertyArray = new HandleRWContent[]
        {
            new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("CH1_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH1_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH1_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH1_CURRENT", "Length")), Type = SettingConfig.GetCommonSettingValue("CH1_CURRENT", "Type"), ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("CH1_CURRENT", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("CH2_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH2_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH2_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH2_CURRENT", "Length")), Type = SettingConfig.GetCommonSettingValue("CH2_CURRENT", "Type"), ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("CH2_CURRENT", "ReadOnly"))},
        };

        /// <summary>
        /// physical warmest property
        /// </summary>
        protected HandleRWContent physicalWarmestProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "Length")), Type = SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "Type") };

        /// <summary>
        /// physical coolest property
        /// </summary>
        protected HandleRWContent physicalCoolestProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "Length")), Type = SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "Type") };

        /// <summary>
        /// logical warmest property
        /// </summary>
        protected HandleRWContent logicalWarmestProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "Length")), Type = SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "Type") };

        /// <summary>
        /// logical coolest property
        /// </summary>
        protected HandleRWContent logicalCoolestProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "Length")), Type = SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "Type") };

        /// <summary>
        /// aux output property
        /// </summary>
        protected HandleRWContent auxOutputProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Length")), Type = SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Type") };

        /// <summary>
        /// ntc property
        /// </summary>
        protected HandleRWContent ntcProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("NTC_VALUE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("NTC_VALUE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("NTC_VALUE", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("NTC_VALUE", "Length")), Type = SettingConfig.GetCommonSettingValue("NTC_VALUE", "Type") };

        /// <summary>
        /// Maximum temperature property
        /// </summary>
        protected HandleRWContent maxTemperatureProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Length")), Type = SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Type"), ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "ReadOnly")) };

        /// <summary>
        /// lights On Time property
        /// </summary>
        protected HandleRWContent lightsOnTimeProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Length")), Type = SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Type"), ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "ReadOnly")) };

        /// <summary>
        /// flag that whether solo ch1/ch2 should be configured
        /// </summary>
        protected bool soloChanDisableConfigurable = false;

        /// <summary>
        /// solo ch1 disable property
        /// </summary>
        protected HandleRWContent soloCh1DisableProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "Address")), BitIndex = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "BitIndex")), Type = SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "Type") };

        /// <summary>
        /// solo ch2 disable property
        /// </summary>
        protected HandleRWContent soloCh2DisableProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "Address")), BitIndex = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "BitIndex")), Type = SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "Type") };

        /// <summary>
        /// constant voltage max. voltage property
        /// </summary>
        protected HandleRWContent constantVolMaxVolProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "Length")), Type = SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "Type"), ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "ReadOnly")) };

        /// <summary>
        /// constant voltage min. voltage property
        /// </summary>
        protected HandleRWContent constantVolMinVolProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "Length")), Type = SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "Type"), ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "ReadOnly")) };

        /// <summary>
        /// power on tc property
        /// </summary>
        protected HandleRWContent powerOnTcProgerty = new HandleRWContent { Name = SettingConfig.GetDaliSettingValue("POWER_ON_TC", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_TC", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_TC", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_TC", "Length")), Type = SettingConfig.GetDaliSettingValue("POWER_ON_TC", "Type"), ReadOnly = bool.Parse(SettingConfig.GetDaliSettingValue("POWER_ON_TC", "ReadOnly")) };

        /// <summary>
        /// power on level property
        /// </summary>
        protected HandleRWContent powerOnLevelProperty = new HandleRWContent { Name = SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Length")), Type = SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Type"), ReadOnly = bool.Parse(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "ReadOnly")) };

        /// <summary>
        /// system failure tc property
        /// </summary>
        protected HandleRWContent systemFailureTcProperty = new HandleRWContent { Name = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "Length")), Type = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "Type"), ReadOnly = bool.Parse(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "ReadOnly")) };

        /// <summary>
        /// system failure level property
        /// </summary>
        protected HandleRWContent systemFailureLevelProperty = new HandleRWContent { Name = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Length")), Type = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Type"), ReadOnly = bool.Parse(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "ReadOnly")) };

        /// <summary>
        /// PWM Enable Property
        /// </summary>
        protected HandleRWContent pwmEnableProperty = new HandleRWContent { Name = SettingConfig.GetDaliSettingValue("PWM_ENABLE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("PWM_ENABLE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("PWM_ENABLE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("PWM_ENABLE", "Length")), Type = SettingConfig.GetDaliSettingValue("PWM_ENABLE", "Type"), ReadOnly = bool.Parse(SettingConfig.GetDaliSettingValue("PWM_ENABLE", "ReadOnly")) };

        /// <summary>
        /// Constructor of SettingControl05Banks
        /// </summary>
        /// <param name="configureReadWrite">configure</param>
        public SettingControl05Banks(ConfigureReadWrite configureReadWrite)
        {
            // Each value is looked up by its display name in the saved configuration through
            // GetConfigureValue, rather than by bank address.
            this.platformDesignVersion.Value = GetConfigureValue(configureReadWrite, "Platform Design Version");
            this.userDesignVersion.Value = GetConfigureValue(configureReadWrite, "User Design Version");
            this.driverSerialNumber.Value = GetConfigureValue(configureReadWrite, "Driver Serial Number");
            // The SAP value is stored on the static base field before the empty check. An empty
            // SAP therefore still overwrites the shared value before the constructor throws.
            SettingControlBase.firmwareSapNumber.Value = configureReadWrite.Sap.Value;
            if (String.IsNullOrEmpty(configureReadWrite.Sap.Value))
            {
                // Throwing here stops construction, so Init never runs for a configuration that
                // has no SAP number.
                throw new System.Exception("sap number is null");
            }
            // The firmware version is kept as text. GetDriverVersion later parses it as a 16-bit
            // number and splits it into major and minor parts.
            SettingControlBase.firmwareVersion.Value = GetConfigureValue(configureReadWrite, firmwareVersion.Name);
            this.maximumPower.Value = GetConfigureValue(configureReadWrite, maximumPower.Name);
            this.maximumCurrent.Value = GetConfigureValue(configureReadWrite, maximumCurrent.Name);
            this.minimumCurrent.Value = GetConfigureValue(configureReadWrite, minimumCurrent.Name);
            this.outputChannelNumber.Value = GetConfigureValue(configureReadWrite, outputChannelNumber.Name);
            // The channel count comes from the configuration, bounded by the entries in
            // channelCurrentPropertyArray so that this loop and the later ones stay inside it.
            int channelNum = Math.Min(Convert.ToInt32(outputChannelNumber.Value), this.channelCurrentPropertyArray.Length);
            // The count is written back as text because InitCurrent and both UpdateCurrentProperty
            // overloads parse outputChannelNumber.Value again. With a configured 3 and two array
            // entries, for example, the stored value becomes "2".
            this.outputChannelNumber.Value = channelNum.ToString();
            for (int i = 0; i < channelNum; i++)
            {
                // Only the first channelNum entries receive values. Entries beyond the count keep
                // their field-initialised state.
                this.channelCurrentPropertyArray[i].Value = GetConfigureValue(configureReadWrite, this.channelCurrentPropertyArray[i].Name);
            }

            this.gtin.Value = GetConfigureValue(configureReadWrite, gtin.Name);

            // Here the solo-channel flag is copied from the saved configuration. The bank
            // constructor instead derives it from the platform version and channel count.
            this.soloChanDisableConfigurable = configureReadWrite.SoloChanConfigurable;
            if (configureReadWrite.SoloChanConfigurable)
            {
                // Solo values are read only when the flag is set. Otherwise both properties keep
                // their defaults, and GenerateWriteArray passes the same false flag on.
                soloCh1DisableProperty.Value = GetConfigureValue(configureReadWrite, soloCh1DisableProperty.Name);
                soloCh2DisableProperty.Value = GetConfigureValue(configureReadWrite, soloCh2DisableProperty.Name);

                // AllByteForBitType holds the whole byte that contains the solo bit, next to the
                // single bit value. This matches what the bank constructor reads with
                // ReadByteValue.
                soloCh1DisableProperty.AllByteForBitType = GetConfigureAllByteForBitType(configureReadWrite, soloCh1DisableProperty.Name);
                soloCh2DisableProperty.AllByteForBitType = GetConfigureAllByteForBitType(configureReadWrite, soloCh2DisableProperty.Name);
            }

            // Init must come last because SetHistoryInformationIcon reads maxTemperatureProperty,
            // lightsOnTimeProperty and gtin, which have to be filled before the controls are
            // built.
            this.Init();
        }

        /// <summary>
        /// Constructor of SettingControl05Banks
        /// </summary>
        /// <param name="rwBankInfo">instance of class RWBankInfo</param>
        public SettingControl05Banks(RWBankInfo rwBankInfo)
        {
            // Both design versions are stored in BCD and are turned into decimal text here.
            // platformVersion below parses platformDesignVersion as a number.
            this.platformDesignVersion.Value = rwBankInfo.ReadBCDValue(platformDesignVersion.BankNo, platformDesignVersion.Address).ToString();
            // The user design version is only stored and displayed. Unlike platformDesignVersion,
            // it drives no decision in this class.
            this.userDesignVersion.Value = rwBankInfo.ReadBCDValue(userDesignVersion.BankNo, userDesignVersion.Address).ToString();
            // The serial number is read as a string of the configured Length at its bank address.
            // GetSerialNumber returns it unchanged.
            this.driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));
            // The SAP text goes to the static base field, so constructing from a bank replaces the
            // SAP number seen by every instance.
            SettingControlBase.firmwareSapNumber.Value = rwBankInfo.ReadStringValue(SettingControlBase.firmwareSapNumber.BankNo, SettingControlBase.firmwareSapNumber.Address, Convert.ToInt32(SettingControlBase.firmwareSapNumber.Length));
            // The firmware version is a 16-bit value. GetDriverVersion later splits its high and
            // low bytes.
            ushort tempFirmwareValue = rwBankInfo.ReadUInt16Value(SettingControlBase.firmwareVersion.BankNo, SettingControlBase.firmwareVersion.Address);
            SettingControlBase.firmwareVersion.Value = tempFirmwareValue.ToString();

            // Maximum power, maximum current and minimum current are each one 16-bit read whose
            // number is kept as decimal text.
            ushort maxPowerValue = rwBankInfo.ReadUInt16Value(maximumPower.BankNo, maximumPower.Address);
            maximumPower.Value = maxPowerValue.ToString();

            ushort currentMaxValue = rwBankInfo.ReadUInt16Value(maximumCurrent.BankNo, maximumCurrent.Address);
            maximumCurrent.Value = currentMaxValue.ToString();

            // The minimum and maximum current read here are the bounds that UpdateCurrentProperty
            // enforces before it writes the channel currents.
            ushort currentMinValue = rwBankInfo.ReadUInt16Value(minimumCurrent.BankNo, minimumCurrent.Address);
            minimumCurrent.Value = currentMinValue.ToString();

            // The raw byte is clamped to the number of entries in channelCurrentPropertyArray
            // before the cast back to byte. A driver reporting 4 channels, for example, is stored
            // as 2.
            byte channelNumValue = (byte)Math.Min(rwBankInfo.ReadByteValue(outputChannelNumber.BankNo, outputChannelNumber.Address), this.channelCurrentPropertyArray.Length);
            outputChannelNumber.Value = channelNumValue.ToString();
            // The array is sized for every possible channel, and entries beyond channelNumValue
            // stay 0. The byte read from the driver is bounded by the array length above.
            ushort[] channelCurrentArray = new ushort[this.channelCurrentPropertyArray.Length];
            for (int i = 0; i < channelNumValue; i++)
            {
                // Each channel's current is one 16-bit read at that channel's configured bank and
                // address.
                channelCurrentArray[i] = rwBankInfo.ReadUInt16Value(this.channelCurrentPropertyArray[i].BankNo, this.channelCurrentPropertyArray[i].Address);
                // The number is kept as decimal text so that InitCurrent can parse it back without
                // reading the bank again.
                this.channelCurrentPropertyArray[i].Value = channelCurrentArray[i].ToString();
            }

            // The temperature byte is treated as a signed two's complement value and turned into
            // text with an explicit minus sign.
            string maxTemperatureValue = "";
            byte maxTemp = rwBankInfo.ReadByteValue(maxTemperatureProperty.BankNo, maxTemperatureProperty.Address);
            // Bytes 0x80 and above are negative. Subtracting one and flipping all eight bits gives
            // the magnitude: 0xFE gives 253 ^ 255 = 2, so "-2", and 0x80 gives 127 ^ 255 = 128, so
            // "-128".
            if (maxTemp >= 0x80)
            {
                maxTemperatureValue = "-" + ((maxTemp - 1) ^ 0xFF);
            }
            else
            {
                // Bytes 0x00..0x7F are positive and are used as they are. For example, 0x37
                // becomes "55".
                maxTemperatureValue = maxTemp.ToString();
            }

            maxTemperatureProperty.Value = maxTemperatureValue;

            // The lights-on time spans two consecutive bytes at Address and Address + 1.
            byte lightsOnTime1 = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address);
            byte lightsOnTime2 = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address + 1);
            // The first byte is the high byte. For example, 0x01 then 0x2C gives 1 * 256 + 44 =
            // 300. Two 0xFF bytes give 65535, which SetHistoryInformationIcon shows as no record.
            int lightsOnTime = lightsOnTime1 * 256 + lightsOnTime2;
            lightsOnTimeProperty.Value = lightsOnTime.ToString();

            // The GTIN is built from six bytes, high byte first, by shifting the running value
            // left by 8 before each byte is added. The largest result is 2^48 - 1, which fits in a
            // long. lightsOnTime1 is reused inside the loop only as a scratch byte.
            long tmpData = 0;
            for (int i = 0; i < 6; i++)
            {
                tmpData = tmpData << 8;
                lightsOnTime1 = rwBankInfo.ReadByteValue(this.gtin.BankNo, this.gtin.Address + i);
                tmpData = tmpData + lightsOnTime1;
            }
            // The GTIN is stored as the plain decimal text of that 48-bit number, with no leading
            // zeros.
            this.gtin.Value = tmpData.ToString();

            // platformDesignVersion.Value was produced from a BCD read above, so it is decimal
            // text that Convert.ToUInt16 can parse.
            ushort platformVersion = Convert.ToUInt16(platformDesignVersion.Value);
            // Solo-channel settings apply when the platform version is 21..29 or above 30 and the
            // driver has more than one channel. Version 25 with 2 channels gives true, while 30 or
            // 20 gives false whatever the count.
            this.soloChanDisableConfigurable = ((((platformVersion > 20) && (platformVersion < 30)) || (platformVersion > 30)) && (channelNumValue > 1));
            if (this.soloChanDisableConfigurable)
            {
                // Each solo property keeps the single bit at its BitIndex as "True" or "False"
                // text, plus the whole byte as decimal text in AllByteForBitType.
                soloCh1DisableProperty.Value = rwBankInfo.ReadBitValue(soloCh1DisableProperty.BankNo, soloCh1DisableProperty.Address, soloCh1DisableProperty.BitIndex).ToString();
                soloCh1DisableProperty.AllByteForBitType = rwBankInfo.ReadByteValue(soloCh1DisableProperty.BankNo, soloCh1DisableProperty.Address).ToString();
                soloCh2DisableProperty.Value = rwBankInfo.ReadBitValue(soloCh2DisableProperty.BankNo, soloCh2DisableProperty.Address, soloCh2DisableProperty.BitIndex).ToString();
                soloCh2DisableProperty.AllByteForBitType = rwBankInfo.ReadByteValue(soloCh2DisableProperty.BankNo, soloCh2DisableProperty.Address).ToString();
            }

            // Init runs after every value above is set, because the history controls it builds
            // read those values.
            this.Init();
        }

        /// <summary>
        /// common initialize method
        /// </summary>
        protected void Init()
        {
            // A new empty dictionary replaces any earlier general settings. EnableAux and other
            // callers then add to this fresh collection.
            this.GeneralSettingCollection = new Dictionary<string, ControlCollection>();
            // This rebuilds the history collection from the current property values.
            this.SetHistoryInformationIcon();
        }
        /// <summary>
        /// initialize current control
        /// </summary>
        protected void InitCurrent()
        {
            // This parses the channel count that both constructors clamp to the array length, so
            // the loop below stays inside the array.
            int channelNumValue = Convert.ToInt32(outputChannelNumber.Value);
            ushort currentMax = Convert.ToUInt16(maximumCurrent.Value);
            ushort currentMin = Convert.ToUInt16(minimumCurrent.Value);
            // The array always has one slot per possible channel, and slots beyond the count stay
            // 0 when it is passed on.
            ushort[] channelCurrentArray = new ushort[channelCurrentPropertyArray.Length];
            for (int i = 0; i < channelNumValue; i++)
            {
                // Convert.ToUInt16 throws when a stored current is not a number in 0..65535.
                channelCurrentArray[i] = Convert.ToUInt16(channelCurrentPropertyArray[i].Value);
            }
            // The parsed count, the bounds and the per-channel currents are handed to the base
            // class, which builds the current controls.
            base.SetCurrentPropertyIcon(channelNumValue, currentMax, currentMin, channelCurrentArray);
        }

        /// <summary>
        /// method of set history information icon.
        /// </summary>
        public void SetHistoryInformationIcon()
        {
            // Every call starts a new dictionary, so the Add calls below cannot meet a key from an
            // earlier call.
            this.HistoryInformationCollection = new Dictionary<string, ControlCollection>();

            TextControl maximumTemperature = null;
            // The text limits are -40 and 80 with the unit ℃. The box is disabled further down, so
            // the value can only be displayed.
            TextControlParamter maximumTemperatureParamter = new TextControlParamter()
            {
                Value = this.maxTemperatureProperty.Value,
                MaxValue = Convert.ToInt32(80).ToString(),
                MinValue = Convert.ToInt32(-40).ToString(),
                KeyName = "Maximum Temperature",
                DisplayLabel = "Maximum Temperature",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "℃"
            };
            ControlCollection maximumTemperatureCollection = CreatTextControlCollection(maximumTemperatureParamter, out maximumTemperature);
            this.HistoryInformationCollection.Add("Maximum Temperature", maximumTemperatureCollection);
            // Disabling the text box makes the value read-only after CreatTextControlCollection
            // has returned the control through its out parameter.
            maximumTemperature.valueTextBox.IsEnabled = false;

            TextControl lightsOnTimeControl = null;
            // The limits -1 and 65534 sit just around the displayable range and leave out 65535,
            // which is replaced by a text note below.
            TextControlParamter lightsOnTimeParamter = new TextControlParamter()
            {
                Value = this.lightsOnTimeProperty.Value,
                MaxValue = Convert.ToInt32(65534).ToString(),
                MinValue = Convert.ToInt32(-1).ToString(),
                KeyName = "Lights On Time",
                DisplayLabel = "Lights On Time",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "Hours"
            };
            // 65535 is the value two 0xFF bytes produce in lightsOnTime when the banks are read.
            if (lightsOnTimeParamter.Value == "65535")
            {
                // The unit is cleared so that the note is not followed by "Hours".
                lightsOnTimeParamter.Value = "No record (0xFFFF)";
                lightsOnTimeParamter.Unit = "";
            }
            ControlCollection lightsOnTimeCollection = CreatTextControlCollection(lightsOnTimeParamter, out lightsOnTimeControl);
            this.HistoryInformationCollection.Add("Lights On Time", lightsOnTimeCollection);
            lightsOnTimeControl.valueTextBox.IsEnabled = false;

            TextControl gtinControl = null;
            // The GTIN control has no MaxValue or MinValue, unlike the two controls above.
            TextControlParamter gtinParamter = new TextControlParamter()
            {
                Value = this.gtin.Value,
                KeyName = "GTIN",
                DisplayLabel = "GTIN",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = ""
            };
            ControlCollection gtinCollection = CreatTextControlCollection(gtinParamter, out gtinControl);
            this.HistoryInformationCollection.Add("GTIN", gtinCollection);
            // Like the other history values, the GTIN is display only.
            gtinControl.valueTextBox.IsEnabled = false;
        }

        /// <summary>
        /// Method of initialize CCT icon
        /// </summary>
        /// <param name="selectIndex">tuneable white index</param>
        /// <param name="isTuableWhite">flag if is tuneable white</param>
        protected void InitCCTIcon(int selectIndex, bool isTuableWhite)
        {
            // read configure
            int physicalCCTWarmest = Convert.ToInt32(this.physicalWarmestProperty.Value);
            // All four CCT values are parsed from text, and Convert.ToInt32 throws on text that is
            // not a number.
            int physicalCCTCoolest = Convert.ToInt32(this.physicalCoolestProperty.Value);
            int logicalCCTWarmest = Convert.ToInt32(this.logicalWarmestProperty.Value);
            int logicalCCTCoolest = Convert.ToInt32(this.logicalCoolestProperty.Value);
            // The default bounds are 1500 and 3200. Tuneable white widens the coolest bound to
            // 6500.
            int warmest = 1500;
            int coolest = 3200;

            if (isTuableWhite)
            {
                coolest = 6500;
            }
            
            // The fixed bounds, the four configured values and selectIndex are passed together to
            // the base class.
            SetCCTPropertyIcon(warmest, coolest, physicalCCTWarmest, physicalCCTCoolest, logicalCCTWarmest, logicalCCTCoolest, selectIndex);
        }

        /// <summary>
        /// Handles a change to the solo channel 1 combo. It reads both combo view models by their
        /// property names, so both solo controls must exist.
        /// </summary>
        protected override void SoloChan1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboControlVM soloCh1Enable = (ComboControlVM)GetUserControlVM(soloCh1DisableProperty.Name);
            ComboControlVM soloCh2Enable = (ComboControlVM)GetUserControlVM(soloCh2DisableProperty.Name);
            // Both combos at index 0 is not allowed. The other channel is flipped with (0 + 1) &
            // 0x01 = 1, so at least one channel stays at index 1.
            if (soloCh1Enable.SELECT_INDEX == 0 && soloCh2Enable.SELECT_INDEX == 0)
            {
                soloCh2Enable.SELECT_INDEX = (Byte.Parse(soloCh2Enable.SELECT_INDEX.ToString()) + 1) & 0x01;
            }
            // Channel 1's current text box and slider are enabled only while its solo combo is at
            // index 1. The first entry in CurrentControlCollection is taken to be channel 1.
            CurrentControlCollection.Values.ToList()[0].currentTextBox.IsEnabled =
                CurrentControlCollection.Values.ToList()[0].currentSlider.IsEnabled = (soloCh1Enable.SELECT_INDEX == 1);
        }

        /// <summary>
        /// Mirrors the channel 1 handler with the roles swapped: it reads the second entry of
        /// CurrentControlCollection, so at least two current controls must exist.
        /// </summary>
        protected override void SoloChan2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboControlVM soloCh2Enable = (ComboControlVM)GetUserControlVM(soloCh2DisableProperty.Name);
            ComboControlVM soloCh1Enable = (ComboControlVM)GetUserControlVM(soloCh1DisableProperty.Name);
            // If channel 2 is set to index 0 while channel 1 is also at 0, channel 1 is forced to
            // 1, so at least one channel stays selected.
            if (soloCh2Enable.SELECT_INDEX == 0 && soloCh1Enable.SELECT_INDEX == 0)
            {
                soloCh1Enable.SELECT_INDEX = (Byte.Parse(soloCh1Enable.SELECT_INDEX.ToString()) + 1) & 0x01;
            }
            CurrentControlCollection.Values.ToList()[1].currentTextBox.IsEnabled =
                CurrentControlCollection.Values.ToList()[1].currentSlider.IsEnabled = (soloCh2Enable.SELECT_INDEX == 1);
        }

        /// <summary>
        /// method for initialize current icon state
        /// </summary>
        /// <param name="selectIndex">mone settings</param>
        protected override void InitCurrentIconState(int selectIndex)
        {
            // The handlers run only when the solo channel 1 control is part of the mode given by
            // selectIndex. That prevents the casts and list lookups from running against controls
            // that were never created.
            if (IsUserControlVMIncluded(soloCh1DisableProperty.Name, selectIndex))
            {
                // Calling both handlers with null arguments syncs the current controls to the
                // loaded combo values. Channel 1 runs first, so if both are 0 it forces channel 2
                // to 1, and the channel 2 call then sees index 1.
                this.SoloChan1_SelectionChanged(null, null);
                this.SoloChan2_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// generate write array
        /// </summary>
        /// <returns>configure read write content</returns>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            // This builds the write plan from the values entered in the controls, collected in a
            // local list.
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            HandleRWContent sapProperty = SettingControlBase.firmwareSapNumber;
            string driverTypeByDimmingStrategy = GetDriverTypeByDimmingStrategy().ToString();
            List<HandleRWContent> handleRWContentArray = new List<HandleRWContent>();
            // Platform fields are added first, then the channel currents and then the driver
            // fields, so the list keeps that order.
            AddPlatformWriteContent(handleRWContentArray);
            // This overload checks every current against the stored minimum and maximum and throws
            // before anything is returned.
            this.UpdateCurrentProperty(handleRWContentArray);
            AddDriverWriteContent(handleRWContentArray);

            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            // All five banks are always included, in address order, whichever fields changed.
            bankConfigureArray.Add(bank0);
            bankConfigureArray.Add(bank1);
            bankConfigureArray.Add(bank2);
            bankConfigureArray.Add(bank3);
            bankConfigureArray.Add(bank4);

            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = sapProperty;
            configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingStrategy;
            configureReadWrite.WriteReadArray = handleRWContentArray;
            // The flag set by the constructor is passed on, so a plan loaded back through the
            // configuration constructor reads the solo values only when this was true.
            configureReadWrite.SoloChanConfigurable = this.soloChanDisableConfigurable;
            return configureReadWrite;
        }

        /// <summary>
        /// This builds the same plan but collects it in the ReadWriteArray field, using the values
        /// already stored rather than control input.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            HandleRWContent sapProperty = SettingControlBase.firmwareSapNumber;
            string driverTypeByDimmingStrategy = GetDriverTypeByDimmingStrategy().ToString();
            // A new list replaces any earlier ReadWriteArray, so repeated calls do not add to an
            // old plan.
            this.ReadWriteArray = new List<HandleRWContent>();
            AddPlatformWriteContent();
            // This parameterless overload is virtual and adds the stored channel currents without
            // range checks.
            this.UpdateCurrentProperty();
            // Driver fields come from the read settings here rather than from the controls.
            AddDriverWriteContentFromReadSetting();

            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            bankConfigureArray.Add(bank0);
            bankConfigureArray.Add(bank1);
            bankConfigureArray.Add(bank2);
            bankConfigureArray.Add(bank3);
            bankConfigureArray.Add(bank4);

            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = sapProperty;
            configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingStrategy;
            // The returned object holds the ReadWriteArray field itself, so a later call to this
            // method replaces the field with a new list and does not change this one.
            configureReadWrite.WriteReadArray = this.ReadWriteArray;
            configureReadWrite.SoloChanConfigurable = this.soloChanDisableConfigurable;
            return configureReadWrite;
        }

        /// <summary>
        /// update current property value followed up setting
        /// </summary>
        protected void UpdateCurrentProperty(List<HandleRWContent> handleRWContentArray)
        {
            // The count is the clamped value set by the constructor. currentVMArray must hold at
            // least this many entries.
            int channelNum = Convert.ToInt32(outputChannelNumber.Value);
            for (int i = 0; i < channelNum; i++)
            {
                // Each current must lie between the stored minimum and maximum, both ends
                // included. With a minimum of 100 and a maximum of 700, for example, 50 or 701
                // throws.
                if (this.currentVMArray[i].CURRENT < Convert.ToUInt16(minimumCurrent.Value) || this.currentVMArray[i].CURRENT > Convert.ToUInt16(maximumCurrent.Value))
                {
                    // The message numbers channels from 1, and the exception ends the whole
                    // generate call, so no partial plan is returned.
                    throw new ArgumentException("\r\nChannel " + (i + 1).ToString() + " current should between " +
                        Convert.ToUInt16(minimumCurrent.Value).ToString() + " and " +
                        Convert.ToUInt16(maximumCurrent.Value).ToString() + ".");
                } 
                // The channel's text value is updated before it is added, so the property and the
                // write list agree.
                this.channelCurrentPropertyArray[i].Value = this.currentVMArray[i].CURRENT.ToString();
                AddWriteArray(handleRWContentArray, this.channelCurrentPropertyArray[i]);
            }
        }
        
        /// <summary>
        /// update current property value, but not from Setting Control
        /// </summary>
        protected virtual void UpdateCurrentProperty()
        {
            // Only the first channelNum entries are added, using whatever Value each already
            // holds.
            int channelNum = Convert.ToInt32(outputChannelNumber.Value);
            for (int i = 0; i < channelNum; i++)
            {
                AddWriteArray(this.ReadWriteArray, this.channelCurrentPropertyArray[i]);
            }
        }

        /// <summary>
        /// enable aux output
        /// </summary>
        protected void EnableAux()
        {
            // Convert.ToByte throws on text that is not a number in 0..255.
            byte auxOutput = Convert.ToByte(auxOutputProperty.Value);
            // Any value above 1 is shown as 1. For example, 5 selects the same entry as 1, so the
            // combo gets only index 0 or 1.
            if (auxOutput > 1)
            {
                auxOutput = 1;
            }

            ComboControlParamter auxPowerPatamter = new ComboControlParamter()
            {
                Select = auxOutput,
                DriverCollection = auxEnableDesc,
                KeyName = auxOutputProperty.Name,
                DisplayLabel = "AUX Power"
            };

            ComboControl auxOutputControl = null;
            ControlCollection auxPowerCollection = CreatComboControlCollection(auxPowerPatamter, out auxOutputControl);
            // Dictionary.Add throws on a repeated key, so a second call needs Init to have cleared
            // GeneralSettingCollection first.
            GeneralSettingCollection.Add(auxOutputProperty.Name, auxPowerCollection);
        }

        /// <summary>
        /// Get driver version
        /// </summary>
        /// <returns>driver version</returns>
        public override string GetDriverVersion()
        {
            // The high byte is the major part and the low byte is the minor part, padded to two
            // digits. For example, 0x0105 (261) gives "1.05" and 0x020A (522) gives "2.10".
            ushort firmwareValue = Convert.ToUInt16(firmwareVersion.Value);
            return (firmwareValue >> 8).ToString() + "." + (firmwareValue & 0xFF).ToString("D2");
        }

        /// <summary>
        /// Get serial number
        /// </summary>
        /// <returns>serial number</returns>
        public override string GetSerialNumber()
        {
            // This returns the text held in driverSerialNumber, read either from the configuration or from
            // the bank.
            return this.driverSerialNumber.Value;
        }
        #endregion methods       

    }
}
