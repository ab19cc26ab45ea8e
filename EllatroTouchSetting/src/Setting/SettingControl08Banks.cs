/*
 * Builds the settings view model for a driver whose memory is split into eight banks, filling
 * every setting either from a saved ConfigureReadWrite (by looking up each setting's name) or from
 * raw bank bytes via RWBankInfo (by reading each setting's bank number and address). Both
 * constructors fill the setting values first and call Init last, because Init builds the history
 * controls from those values. The Set…Icon methods turn values into UI controls held in
 * GeneralSettingCollection and HistoryInformationCollection. The GenerateWriteArray methods then
 * go the other way: they read the values back from the controls or from the stored properties,
 * check the channel currents, and package the write list with the fixed bank layout and the SAP
 * number.
 */
using System;
using System.Collections.Generic;

using Ellatro.TouchSetting.Help;
using NfcReadWrite;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ellatro.TouchSetting.Control;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// The constructors and the write methods only handle channel indexes below
    /// outputChannelNumber. That count must not exceed four, because every per-channel array here
    /// has exactly four entries.
    /// </summary>
    public class SettingControl08Banks : SettingControlBase
    {      
        /// <summary>
        /// The bank table is fixed and contiguous, so each Address equals the previous Address plus
        /// its Length: 0+48=48, 48+144=192, 192+64=256, 256+96=352, 352+176=528, 528+176=704 and
        /// 704+64=768. Both generate methods pass these eight objects, in bank order, as the
        /// BankConfigureArray of the result.
        /// </summary>
        protected BankConfigure bank0Configure = new BankConfigure() { Name = "Bank0", BankNo = 0, Address = 0, Length = 48 };
        protected BankConfigure bank1Configure = new BankConfigure() { Name = "Bank1", BankNo = 1, Address = 48, Length = 144 };
        protected BankConfigure bank2Configure = new BankConfigure() { Name = "Bank2", BankNo = 2, Address = 192, Length = 64 };
        protected BankConfigure bank3Configure = new BankConfigure() { Name = "Bank3", BankNo = 3, Address = 256, Length = 96 };
        protected BankConfigure bank4Configure = new BankConfigure() { Name = "Bank4", BankNo = 4, Address = 352, Length = 176 };
        protected BankConfigure bank5Configure = new BankConfigure() { Name = "Bank5", BankNo = 5, Address = 528, Length = 176 };
        protected BankConfigure bank6Configure = new BankConfigure() { Name = "Bank6", BankNo = 6, Address = 704, Length = 64 };
        /// <summary>
        /// Bank7 is the only bank with a BackUpAddress. Its value 800 is the first byte after this
        /// bank (768+32), which is also the end of the primary layout.
        /// </summary>
        protected BankConfigure bank7Configure = new BankConfigure() { Name = "Bank7", BankNo = 7, Address = 768, BackUpAddress = 800, Length = 32 };

        /// <summary>
        /// Each setting's name, bank number, address, length, type and read-only flag come from
        /// SettingConfig lookups keyed by the setting's name. They are parsed whenever an instance
        /// is created, so a config string that is not a number or a boolean makes the constructor
        /// throw before its body runs.
        /// </summary>
        protected HandleRWContent minPowerProperty = new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("MIN_POWER", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("MIN_POWER", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("MIN_POWER", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("MIN_POWER", "Address")), Type = SettingConfig.GetDmx4CHSettingValue("MIN_POWER", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("MIN_POWER", "ReadOnly")) };
        /// <summary>
        /// These entries are indexed by zero-based channel number: entry 0 is channel 1. The same
        /// index is used in the channelSetting, powerOnLevel, systemFailureLevel and failureAction
        /// arrays, so all five arrays must stay in the same order.
        /// </summary>
        protected HandleRWContent[] channelCurrentPropertyArray = new HandleRWContent[]{
                new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH1_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_CURRENT", "Length")), Type = SettingConfig.GetDmx4CHSettingValue("CH1_CURRENT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH1_CURRENT", "ReadOnly")) },
                 new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH2_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_CURRENT", "Length")), Type = SettingConfig.GetDmx4CHSettingValue("CH2_CURRENT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH2_CURRENT", "ReadOnly")) },
                new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH3_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_CURRENT", "Length")), Type = SettingConfig.GetDmx4CHSettingValue("CH3_CURRENT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH3_CURRENT", "ReadOnly")) },
                 new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH4_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_CURRENT", "Length")), Type = SettingConfig.GetDmx4CHSettingValue("CH4_CURRENT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH4_CURRENT", "ReadOnly")) }};

        /// <summary>
        /// The stored channel setting byte is shifted right by two to get the combo index when
        /// displayed, and the index is shifted left by two when written back. For example, a stored
        /// 8 shows as index 2, and index 3 writes 12. The two lowest bits are therefore cleared on
        /// the round trip from the controls.
        /// </summary>
        protected HandleRWContent[] channelSettingPropertyArray = new HandleRWContent[]{
                new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH1_SETTING", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_SETTING", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_SETTING", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_SETTING", "Length")), Type = SettingConfig.GetDmx4CHSettingValue("CH1_SETTING", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH1_SETTING", "ReadOnly")) },
                 new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH2_SETTING", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_SETTING", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_SETTING", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_SETTING", "Length")), Type = SettingConfig.GetDmx4CHSettingValue("CH2_SETTING", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH2_SETTING", "ReadOnly")) },
                new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH3_SETTING", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_SETTING", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_SETTING", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_SETTING", "Length")), Type = SettingConfig.GetDmx4CHSettingValue("CH3_SETTING", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH3_SETTING", "ReadOnly")) },
                 new HandleRWContent() {Name = SettingConfig.GetDmx4CHSettingValue("CH4_SETTING", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_SETTING", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_SETTING", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_SETTING", "Length")), Type = SettingConfig.GetDmx4CHSettingValue("CH4_SETTING", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH4_SETTING", "ReadOnly")) }};

        //common setting
        protected HandleRWContent maxTemperatureProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Length")),
            Type = SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Type"),
            ReadOnly = Boolean.Parse(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "ReadOnly"))
        };
        /// <summary>
        /// The lights-on time is stored as two bytes at Address and Address+1, with the high byte
        /// first. The RWBankInfo constructor joins them into one number.
        /// </summary>
        protected HandleRWContent lightsOnTimeProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Length")),
            Type = SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Type"),
            ReadOnly = Boolean.Parse(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "ReadOnly"))
        };
        //Ch Setting(DMX4CH)
        protected HandleRWContent[] powerOnLevelPropertyArray = {new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH1_DMX_POWERON_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_POWERON_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_POWERON_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_POWERON_LEVEL", "Length")),Type =SettingConfig.GetDmx4CHSettingValue("CH1_DMX_POWERON_LEVEL", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_POWERON_LEVEL", "ReadOnly")) },
                                                            new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH2_DMX_POWERON_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_POWERON_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_POWERON_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_POWERON_LEVEL", "Length")), Type=SettingConfig.GetDmx4CHSettingValue("CH2_DMX_POWERON_LEVEL", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_POWERON_LEVEL", "ReadOnly")) },
                                                            new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH3_DMX_POWERON_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_POWERON_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_POWERON_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_POWERON_LEVEL", "Length")),Type=SettingConfig.GetDmx4CHSettingValue("CH3_DMX_POWERON_LEVEL", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_POWERON_LEVEL", "ReadOnly")) },
                                                            new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH4_DMX_POWERON_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_POWERON_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_POWERON_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_POWERON_LEVEL", "Length")), Type=SettingConfig.GetDmx4CHSettingValue("CH4_DMX_POWERON_LEVEL", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_POWERON_LEVEL", "ReadOnly")) }};
        /// <summary>
        /// The per-channel failure level and failure action entries come from the same DMX4CH
        /// config group as the power-on levels, and each is read as a single byte.
        /// </summary>
        protected HandleRWContent[] systemFailureLevelPropertyArray = {new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_LEVEL", "Length")),Type=SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_LEVEL", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_LEVEL", "ReadOnly")) },
                                                            new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_LEVEL", "Length")), Type=SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_LEVEL", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_LEVEL", "ReadOnly")) },
                                                            new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_LEVEL", "Length")), Type=SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_LEVEL", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_LEVEL", "ReadOnly")) },
                                                            new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_LEVEL", "Length")), Type=SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_LEVEL", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_LEVEL", "ReadOnly")) }};
        protected HandleRWContent[] failureActionPropertyArray = {new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_ACTION", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_ACTION", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_ACTION", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_ACTION", "Length")), Type=SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_ACTION", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH1_DMX_FAILURE_ACTION", "ReadOnly")) },
                                                            new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_ACTION", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_ACTION", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_ACTION", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_ACTION", "Length")), Type=SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_ACTION", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH2_DMX_FAILURE_ACTION", "ReadOnly")) },
                                                            new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_ACTION", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_ACTION", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_ACTION", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_ACTION", "Length")), Type=SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_ACTION", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH3_DMX_FAILURE_ACTION", "ReadOnly")) },
                                                            new HandleRWContent() { Name = SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_ACTION", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_ACTION", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_ACTION", "Address")), Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_ACTION", "Length")), Type=SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_ACTION", "Type"),ReadOnly = Boolean.Parse(SettingConfig.GetDmx4CHSettingValue("CH4_DMX_FAILURE_ACTION", "ReadOnly")) }};
        //Ch Setting(DALI)
        protected HandleRWContent powerOnLevelProperty = new HandleRWContent() { Name = SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Length")), Type = SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "ReadOnly")) };
        /// <summary>
        /// The DALI power-on and system failure levels are single settings, not per-channel ones.
        /// They are initialised here but are neither read nor written by the constructors or write
        /// methods in this class.
        /// </summary>
        protected HandleRWContent systemFailureLevelProperty = new HandleRWContent() { Name = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Length")), Type = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "ReadOnly")) };

        protected int DisplayMode
        {
            get;
            set;
        }

        /// <summary>
        /// This reads the SAP string directly from the bank bytes at firmwareSapNumber's location
        /// and length, rather than returning the Value stored on the property.
        /// </summary>
        public override string GetSapNumber(RWBankInfo bankInfo)
        {
            return bankInfo.ReadStringValue(firmwareSapNumber.BankNo, firmwareSapNumber.Address, Convert.ToInt32(firmwareSapNumber.Length));
        }

        /// <summary>
        /// This constructor rebuilds the settings from a saved configuration. Each value is looked
        /// up by its display name through GetConfigureValue, so the names in the configuration must
        /// match the names loaded from SettingConfig.
        /// </summary>
        public SettingControl08Banks(ConfigureReadWrite configureReadWrite)
        {
            platformDesignVersion.Value = GetConfigureValue(configureReadWrite, "Platform Design Version");
            userDesignVersion.Value = GetConfigureValue(configureReadWrite, "User Design Version");
            //driver serial number
            driverSerialNumber.Value = GetConfigureValue(configureReadWrite, "Driver Serial Number");

            // The SAP value is copied before it is checked, so an empty SAP still overwrites
            // firmwareSapNumber.Value before the exception is thrown.
            firmwareSapNumber.Value = configureReadWrite.Sap.Value;
            if (String.IsNullOrEmpty(configureReadWrite.Sap.Value))
                throw new Exception("sap number is null");
            //firmware version
            firmwareVersion.Value = GetConfigureValue(configureReadWrite, firmwareVersion.Name);

            //current setting level
            maximumPower.Value = GetConfigureValue(configureReadWrite, maximumPower.Name);
            //min power level
            minPowerProperty.Value = GetConfigureValue(configureReadWrite, minPowerProperty.Name);
            //maximum current
            maximumCurrent.Value = GetConfigureValue(configureReadWrite, maximumCurrent.Name);
            //minimum current
            minimumCurrent.Value = GetConfigureValue(configureReadWrite, minimumCurrent.Name);
            //channel total numbers
            outputChannelNumber.Value = GetConfigureValue(configureReadWrite, outputChannelNumber.Name);
            // The channel count is parsed from the configuration string. A non-numeric value
            // throws here, and a count above four indexes past the four-entry channel arrays.
            int channelTotalNumber = Convert.ToInt32(outputChannelNumber.Value);
            UInt16[] channelCurrentValueArray = new UInt16[channelCurrentPropertyArray.Length];
            // Only channels below the count are filled; the remaining array entries keep whatever
            // Value they already had.
            for (int i = 0; i < channelTotalNumber; i++)
            {
                channelCurrentPropertyArray[i].Value = GetConfigureValue(configureReadWrite, channelCurrentPropertyArray[i].Name);
                channelSettingPropertyArray[i].Value = GetConfigureValue(configureReadWrite, channelSettingPropertyArray[i].Name);
                powerOnLevelPropertyArray[i].Value = GetConfigureValue(configureReadWrite,  powerOnLevelPropertyArray[i].Name);
                systemFailureLevelPropertyArray[i].Value = GetConfigureValue(configureReadWrite, systemFailureLevelPropertyArray[i].Name);
                failureActionPropertyArray[i].Value = GetConfigureValue(configureReadWrite,  failureActionPropertyArray[i].Name);
            }

            //history information
            gtin.Value = GetConfigureValue(configureReadWrite, gtin.Name);

            // Init runs last because SetHistoryInformationIcon reads maxTemperatureProperty,
            // lightsOnTimeProperty and gtin, which must be filled first.
            this.Init();
        }

        /// <summary>
        /// This constructor decodes the settings from raw driver memory. Versions are read as BCD,
        /// the serial and SAP numbers as strings of the configured length, currents and power as
        /// 16-bit values, and levels and settings as single bytes. Each result is stored as a
        /// decimal string in the matching property's Value.
        /// </summary>
        public SettingControl08Banks(RWBankInfo rwBankInfo)
        {
            // ReadBCDValue is given only a bank number and an address, so the number of bytes it
            // reads is set by RWBankInfo, not by the property's Length.
            platformDesignVersion.Value = rwBankInfo.ReadBCDValue(platformDesignVersion.BankNo, platformDesignVersion.Address).ToString();
            userDesignVersion.Value = rwBankInfo.ReadBCDValue(userDesignVersion.BankNo, userDesignVersion.Address).ToString();
            //driver serial number
            driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));
            firmwareSapNumber.Value = rwBankInfo.ReadStringValue(firmwareSapNumber.BankNo, firmwareSapNumber.Address, Convert.ToInt32(firmwareSapNumber.Length));
            //firmware version
            UInt16 firmwareVersionValue = rwBankInfo.ReadUInt16Value(firmwareVersion.BankNo, firmwareVersion.Address);
            firmwareVersion.Value = firmwareVersionValue.ToString();

            //current setting level
            UInt16 currentSettingLevel = rwBankInfo.ReadUInt16Value(maximumPower.BankNo, maximumPower.Address);
            maximumPower.Value = currentSettingLevel.ToString();
            //min power level
            minPowerProperty.Value = rwBankInfo.ReadByteValue(minPowerProperty.BankNo, minPowerProperty.Address).ToString();
            //maximum current
            UInt16 maximumCurrent = rwBankInfo.ReadUInt16Value(this.maximumCurrent.BankNo, this.maximumCurrent.Address);
            this.maximumCurrent.Value = maximumCurrent.ToString();
            //minimum current
            UInt16 minimumCurrent = rwBankInfo.ReadUInt16Value(this.minimumCurrent.BankNo, this.minimumCurrent.Address);
            this.minimumCurrent.Value = minimumCurrent.ToString();
            //channel total numbers
            byte channelTotalNumbers = rwBankInfo.ReadByteValue(outputChannelNumber.BankNo, outputChannelNumber.Address);
            outputChannelNumber.Value = channelTotalNumbers.ToString();
            UInt16[] channelCurrentValueArray = new UInt16[channelCurrentPropertyArray.Length];
            // The loop bound is the channel count byte just read from the driver, so a driver that
            // reports more than four channels would index past the four-entry arrays.
            for (int i = 0; i < channelTotalNumbers; i++)
            {
                //channel current
                channelCurrentValueArray[i] = rwBankInfo.ReadUInt16Value(channelCurrentPropertyArray[i].BankNo, channelCurrentPropertyArray[i].Address);
                channelCurrentPropertyArray[i].Value = channelCurrentValueArray[i].ToString();
                //channel setting
                byte channelSettingValue = rwBankInfo.ReadByteValue(channelSettingPropertyArray[i].BankNo, channelSettingPropertyArray[i].Address);
                channelSettingPropertyArray[i].Value = channelSettingValue.ToString();
                //power on level
                powerOnLevelPropertyArray[i].Value =rwBankInfo.ReadByteValue(powerOnLevelPropertyArray[i].BankNo, powerOnLevelPropertyArray[i].Address).ToString();
                //system failure level
                systemFailureLevelPropertyArray[i].Value = rwBankInfo.ReadByteValue(systemFailureLevelPropertyArray[i].BankNo, systemFailureLevelPropertyArray[i].Address).ToString();
                //failure action
                failureActionPropertyArray[i].Value = rwBankInfo.ReadByteValue(failureActionPropertyArray[i].BankNo, failureActionPropertyArray[i].Address).ToString();
            }
            //max temperature
            string maxTemperatureValue = "";
            // The temperature byte holds a signed value. Values 0 to 127 are positive, and values
            // from 128 up are negative in two's complement.
            byte maxTemperature = rwBankInfo.ReadByteValue(maxTemperatureProperty.BankNo, maxTemperatureProperty.Address);
            // For a byte b of 128 or more, (b-1) XOR 255 equals 256-b, which is the magnitude of
            // the negative value. For example, 246 gives 245 XOR 255 = 10, displayed as "-10".
            if (maxTemperature >= 128)
            {
                byte temperatureMinusOne = (byte)(maxTemperature - 1);
                byte allBits = 255;
                byte value = (byte)(temperatureMinusOne ^ allBits);
                maxTemperatureValue = "-" + value.ToString();
            }
            else
                maxTemperatureValue = maxTemperature.ToString();

            maxTemperatureProperty.Value = maxTemperatureValue;
            //light
            string lightsOnTimeValue = "";
            // The two bytes sit at consecutive addresses, with the high byte first.
            byte hourHight = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address);
            byte hourLow = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address+1);
            // The hours are the big-endian 16-bit value. For example, bytes 1 and 44 give 1*256+44
            // = 300. Bytes 255 and 255 give 65535, which SetHistoryInformationIcon shows as "No
            // record".
            int hour = hourHight*256+hourLow;
            lightsOnTimeProperty.Value = hour.ToString();
            //gtin
            long gtin = 0;
            // The GTIN is six bytes read big-endian into a long by shifting the running total left
            // eight bits before adding each byte. For example, bytes 0,0,0,0,1,2 give 258. The
            // largest result, 2^48-1, fits in a long. The byte variable is reused here to hold
            // each GTIN byte.
            for (int i = 0; i < 6; i++)
            {
                gtin = gtin << 8;
                hourHight =rwBankInfo.ReadByteValue(this.gtin.BankNo, this.gtin.Address + i);
                gtin += hourHight;
            }
            this.gtin.Value = gtin.ToString();

            // Init runs after every value is decoded, because the history controls it builds take
            // their text from these properties.
            this.Init();
        }

        /// <summary>
        /// GeneralSettingCollection is replaced with an empty dictionary here, so any general
        /// controls must be added after Init. History controls are rebuilt from the current
        /// property values.
        /// </summary>
        protected void Init()
        {
            //common setting
            GeneralSettingCollection = new Dictionary<string, ControlCollection>();            
            //history view
            SetHistoryInformationIcon();
        }

        /// <summary>
        /// This parses the channel count, the current limits and each channel's current from their
        /// stored strings, then passes them to SetCurrentPropertyIcon. Array entries at or above
        /// the channel count stay 0.
        /// </summary>
        protected void InitCurrent()
        {
            int channelTotalNumber = Convert.ToInt32(outputChannelNumber.Value);
            UInt16 currentMax = Convert.ToUInt16(maximumCurrent.Value);
            UInt16 currentMin = Convert.ToUInt16(minimumCurrent.Value);
            UInt16[] channelCurrentValueArray = new UInt16[channelCurrentPropertyArray.Length];
            for (int i = 0; i < channelTotalNumber; i++)
            {
                channelCurrentValueArray[i] = Convert.ToUInt16(channelCurrentPropertyArray[i].Value);
            }
            // currentVMArray, which the list overload of UpdateChSettingCurrentProperty reads, is
            // not filled anywhere in this class. Call this method before generating a write array
            // from the controls.
            SetCurrentPropertyIcon(channelTotalNumber, currentMax, currentMin, channelCurrentValueArray);
        }

        //channel setting current
        protected void SetChannelSettingIcon(Dictionary<string, string> channelSettingCollection)
        {
            // This builds one combo box per channel, each stored in its own ControlCollection.
            int channelTolalNumber = Convert.ToInt32(outputChannelNumber.Value);
            for (int i = 0; i < channelTolalNumber; i++)
            {
                // The stored setting byte is shifted right two bits to get the combo selection
                // index.
                int channelSettingValue = Convert.ToUInt16(channelSettingPropertyArray[i].Value) >> 2;
                ComboControlParamter channelSettingParameter = new ComboControlParamter()
                {
                    Select = channelSettingValue,
                    DriverCollection = channelSettingCollection,
                    KeyName = "Channel Setting" + i.ToString(),
                    DisplayLabel = "Channel Setting " + (i + 1).ToString()
                };
                ComboControl comboControl=null;
                // The control's KeyName uses the zero-based index, while the dictionary key on the
                // next line uses the one-based channel number.
                ControlCollection channelSettingControlCollection = CreatComboControlCollection(channelSettingParameter, out comboControl,null);
                // Dictionary.Add throws on a duplicate key, so calling this twice without Init
                // clearing GeneralSettingCollection throws an ArgumentException.
                GeneralSettingCollection.Add("Channel Setting" + (i + 1).ToString(), channelSettingControlCollection);
            }
        }
        //be careful that driver collection is channel driver collection
        protected void SetChannelSettingIconInLine(Dictionary<string, string> channelSettingCollection)
        {
            // This alternative layout puts every channel's combo box inside a single
            // ControlCollection under the key "Channel Setting". Use this method or
            // SetChannelSettingIcon, not both, after the same Init.
            int channelTolalNumber = Convert.ToInt32(outputChannelNumber.Value);
            ControlCollection channelSettingControl = new ControlCollection(Visibility.Visible);
            channelSettingControl.displayLabel = "Channel Setting";
            channelSettingControl.SettingCollection = new Dictionary<string, UserControl>();
            for (int i = 0; i < channelTolalNumber; i++)
            {
                // The stored byte is shifted right two bits to get the index. It sets both the
                // view model and the control, so they start in agreement before the binding is
                // attached.
                int channelSettingValue = Convert.ToUInt16(channelSettingPropertyArray[i].Value) >> 2;
                //creat combocontrolvm and set datacontext
                ComboControlVM comboControlVM = new ComboControlVM();
                //btn set default value
                comboControlVM.SELECT_INDEX = channelSettingValue;
                ComboControl comboControl = new ComboControl();
                comboControl.SelectedIndex = channelSettingValue;
                comboControl.DisplayContent = "Ch" + (i+1).ToString();
                comboControl.ItemsSource = channelSettingCollection;
                comboControl.DataContext = comboControlVM;
                // The two-way binding with the PropertyChanged trigger updates SELECT_INDEX as
                // soon as the user changes the selection. UpdateChSettingCurrentProperty later
                // reads that view model value.
                Binding selectedIndexBinding = new Binding("SELECT_INDEX");
                selectedIndexBinding.Source = comboControlVM;
                selectedIndexBinding.Mode = BindingMode.TwoWay;
                selectedIndexBinding.ValidatesOnDataErrors = true;
                selectedIndexBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                comboControl.SetBinding(ComboControl.SelectedIndexProperty, selectedIndexBinding);
                // The zero-based key "Channel Setting"+i must match the key that
                // UpdateChSettingCurrentProperty passes to GetUserControlVM. Changing either side
                // breaks the lookup when writing.
                channelSettingControl.ControlVMArray.Add("Channel Setting" + i.ToString(), comboControlVM);
                channelSettingControl.SettingCollection.Add("Channel Setting"+i.ToString(), comboControl);
                // Every channel's combo box shares one handler. Subclasses override
                // ChannelSetting_SelectionChanged to react to a selection change.
                comboControl.SelectionChanged += new SelectionChangedEventHandler(ChannelSetting_SelectionChanged);
            }
            GeneralSettingCollection.Add("Channel Setting", channelSettingControl);
        }
        /// <summary>
        /// The default implementation does nothing, so in this class a selection change only
        /// updates the bound view model.
        /// </summary>
        protected virtual void ChannelSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        //history information-Maximum Temperature,Lights On Time
        //gtin
        public void SetHistoryInformationIcon()
        {
            // The history dictionary is rebuilt on each call, so repeated calls do not run into
            // duplicate-key errors.
            HistoryInformationCollection = new Dictionary<string, ControlCollection>();

            TextControl maximumTemperatureControl=null;
            // The limits from -40 to 80 and Check are passed to the control, but the text box is
            // disabled below, so the user cannot enter a value.
            TextControlParamter maximumTemperatureParameter = new TextControlParamter()
            {
                Value = maxTemperatureProperty.Value,
                MaxValue = Convert.ToInt32(80).ToString(),
                MinValue = Convert.ToInt32(-40).ToString(),
                KeyName = "Maximum Temperature",
                DisplayLabel = "Maximum Temperature",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "℃"
            };
            ControlCollection maximumTemperatureControlCollection = CreatTextControlCollection(maximumTemperatureParameter, out maximumTemperatureControl, null);
            HistoryInformationCollection.Add("Maximum Temperature", maximumTemperatureControlCollection);
            // Disabling the text box makes the decoded temperature display-only.
            maximumTemperatureControl.valueTextBox.IsEnabled = false;

            TextControl lightsOnTimeControl = null;
            
            TextControlParamter lightsOnTimeParameter = new TextControlParamter()
            {
                Value = lightsOnTimeProperty.Value,
                MaxValue = Convert.ToInt32(65534).ToString(),
                MinValue = Convert.ToInt32(-1).ToString(),
                KeyName = "Lights On Time",
                DisplayLabel = "Lights On Time",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "Hours"
            };
            // This compares the decimal string written by the RWBankInfo constructor, where the
            // value 65535 means both bytes were 255. It must run before the control is created, so
            // the replacement text and the empty unit are what the control shows.
            if (lightsOnTimeParameter.Value == "65535")
            {
                lightsOnTimeParameter.Value = "No record (0xFFFF)";
                lightsOnTimeParameter.Unit = "";
            }
            ControlCollection lightsOnTimeControlCollection = CreatTextControlCollection(lightsOnTimeParameter, out lightsOnTimeControl, null);
            HistoryInformationCollection.Add("Lights On Time", lightsOnTimeControlCollection);
            lightsOnTimeControl.valueTextBox.IsEnabled = false;

            TextControl gtinControl = null;
            TextControlParamter gtinParameter = new TextControlParamter()
            {
                Value = gtin.Value,
                KeyName = "GTIN",
                DisplayLabel = "GTIN",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = ""
            };
            // As with the other history entries, the GTIN text box is disabled, so the value is
            // display-only.
            ControlCollection gtinControlCollection = CreatTextControlCollection(gtinParameter, out gtinControl, null);
            gtinControl.valueTextBox.IsEnabled = false;
        }

        /// <summary>
        /// The start address field is editable, and Check is set with a range from 1 to 512.
        /// </summary>
        protected override void SetDmxStartAddressIcon(string value)
        {
            TextControl dmxStartAddressControl = null;
            TextControlParamter dmxStartAddressParameter = new TextControlParamter()
            {
                Value =value,
                MaxValue = 512.ToString(),
                MinValue = 1.ToString(),
                KeyName = "DMX Start Address",
                DisplayLabel = "DMX Start Address",
                Check = true,
                type = typeof(double)
            };
            // The control is created from the parameters and returned through the out argument, so
            // its text box can be enabled just after.
            ControlCollection dmxStartAddressControlCollection = CreatTextControlCollection(dmxStartAddressParameter, out dmxStartAddressControl, null);
            dmxStartAddressControl.valueTextBox.IsEnabled = true;
            // This uses Dictionary.Add, so the "DMX Start Address" key must not already be in
            // GeneralSettingCollection since the last Init.
            GeneralSettingCollection.Add("DMX Start Address", dmxStartAddressControlCollection);
        }

        #region write

        /// <summary>
        /// This builds the write package from the UI controls into a local list. The platform
        /// entries go first, then each channel's current and setting (checked against the current
        /// limits), then the driver entries. The fixed bank table, the SAP property and the
        /// driver-type string are attached to the result.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            HandleRWContent sap = firmwareSapNumber;
            //sap
            string driverTypeByDimmingStrategy=GetDriverTypeByDimmingStrategy().ToString();

            // The list is filled by each helper in turn, so the order of the calls below sets the
            // order of the entries to write.
            List<HandleRWContent> writeReadArray = new List<HandleRWContent>();
            //flat part process
            AddPlatformWriteContent(writeReadArray);

            // This overload reads currentVMArray and the channel combo view models. It throws an
            // ArgumentException if any channel current is outside the minimum-to-maximum range,
            // and no package is returned in that case.
            UpdateChSettingCurrentProperty(writeReadArray);
     
            AddDriverWriteContent(writeReadArray);
            // The banks are added in bank-number order, 0 to 7.
            List<BankConfigure> BankConfigureArray = new List<BankConfigure>();
            BankConfigureArray.Add(bank0Configure);
            BankConfigureArray.Add(bank1Configure);
            BankConfigureArray.Add(bank2Configure);
            BankConfigureArray.Add(bank3Configure);
            BankConfigureArray.Add(bank4Configure);
            BankConfigureArray.Add(bank5Configure);
            BankConfigureArray.Add(bank6Configure);
            BankConfigureArray.Add(bank7Configure);

            // Sap is the firmwareSapNumber object itself, so later changes to that property are
            // visible through the returned configuration.
            configureReadWrite.BankConfigureArray = BankConfigureArray;
            configureReadWrite.Sap = sap;
            configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingStrategy;
            configureReadWrite.WriteReadArray = writeReadArray;

            return configureReadWrite;
        }

        /// <summary>
        /// This builds the write package from the stored property values instead of the UI
        /// controls. It uses the shared ReadWriteArray field, which the parameterless
        /// UpdateChSettingCurrentProperty appends to.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            // ReadWriteArray must be replaced with an empty list before the helpers append to it.
            // Otherwise entries from an earlier call would be written again.
            ReadWriteArray = new List<HandleRWContent>();
            HandleRWContent sap = firmwareSapNumber;
            //sap
            string driverTypeByDimmingStrategy = GetDriverTypeByDimmingStrategy().ToString();
            ReadWriteArray = new List<HandleRWContent>();
            //flat part process
            AddPlatformWriteContent();

            //channel setting &channel current
            UpdateChSettingCurrentProperty();
            // This runs after the channel entries are appended, matching the order used by
            // GenerateWriteArray.
            AddDriverWriteContentFromReadSetting();
            List<BankConfigure> BankConfigureArray = new List<BankConfigure>();
            BankConfigureArray.Add(bank0Configure);
            BankConfigureArray.Add(bank1Configure);
            BankConfigureArray.Add(bank2Configure);
            BankConfigureArray.Add(bank3Configure);
            BankConfigureArray.Add(bank4Configure);
            BankConfigureArray.Add(bank5Configure);
            BankConfigureArray.Add(bank6Configure);
            BankConfigureArray.Add(bank7Configure);

            configureReadWrite.BankConfigureArray = BankConfigureArray;
            configureReadWrite.Sap = sap;
            configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingStrategy;
            configureReadWrite.WriteReadArray = ReadWriteArray;

            return configureReadWrite;
        }
    
        /// <summary>
        /// For each channel, this checks the current from currentVMArray against the inclusive
        /// range [minimumCurrent, maximumCurrent]. It stores the current and the combo index
        /// shifted left two bits, then appends both entries. For example, with limits of 100 and
        /// 700, a current of 750 on the first channel throws "Channel 1 current should between 100
        /// and 700.". Channels already processed stay updated and appended.
        /// </summary>
        protected void UpdateChSettingCurrentProperty(List<HandleRWContent> handleRWContentArray)
        {
            int channelTotalNumber = Convert.ToInt32(outputChannelNumber.Value);
            for (int i = 0; i < channelTotalNumber; i++)
            {
                //channel current
                if (currentVMArray[i].CURRENT < Convert.ToUInt16(minimumCurrent.Value) || currentVMArray[i].CURRENT > Convert.ToUInt16(maximumCurrent.Value))
                    throw new ArgumentException("\r\nChannel " + (i + 1).ToString() + " current should between " + Convert.ToUInt16(minimumCurrent.Value).ToString() + " and " + Convert.ToUInt16(maximumCurrent.Value).ToString() + ".");
                // The property's Value is overwritten before it is appended, so the write uses the
                // value from the UI.
                channelCurrentPropertyArray[i].Value = currentVMArray[i].CURRENT.ToString();
                AddWriteArray(handleRWContentArray, channelCurrentPropertyArray[i]);
                //channel setting
                ComboControlVM channelSettingControlVM = (ComboControlVM)GetUserControlVM("Channel Setting"+i.ToString());
                // The combo index is shifted back left two bits. For example, index 3 is stored as
                // 12.
                channelSettingPropertyArray[i].Value = (Convert.ToUInt16(channelSettingControlVM.SELECT_INDEX.ToString()) << 2).ToString();
                AddWriteArray(handleRWContentArray, channelSettingPropertyArray[i]);
            }
        }

        /// <summary>
        /// This checks each stored channel current against the same inclusive range and appends the
        /// current and setting entries unchanged to ReadWriteArray. It does not touch any UI view
        /// models.
        /// </summary>
        protected void UpdateChSettingCurrentProperty()
        {
            int channelTotalNumber = Convert.ToInt32(outputChannelNumber.Value);
            for (int i = 0; i < channelTotalNumber; i++)
            {
                //channel current
                if (Convert.ToUInt16(channelCurrentPropertyArray[i].Value) < Convert.ToUInt16(minimumCurrent.Value) || Convert.ToUInt16(channelCurrentPropertyArray[i].Value) > Convert.ToUInt16(maximumCurrent.Value))
                    throw new ArgumentException("\r\nChannel " + (i + 1).ToString() + " current should between " + Convert.ToUInt16(minimumCurrent.Value).ToString() + " and " + Convert.ToUInt16(maximumCurrent.Value).ToString() + ".");
                // An out-of-range current throws before this append, so channels before the
                // failing one may already be in ReadWriteArray.
                AddWriteArray(ReadWriteArray, channelCurrentPropertyArray[i]);
                AddWriteArray(ReadWriteArray, channelSettingPropertyArray[i]);
             }
           }
           #endregion

        /// <summary>
        /// The firmware version string is parsed as a 16-bit number. The high byte becomes the
        /// major part and the low byte becomes a two-digit minor part.
        /// </summary>
        public override string GetDriverVersion()
        {
            UInt16 value = Convert.ToUInt16(firmwareVersion.Value);
            // For example, 261 (0x0105) gives "1.05", and 4618 (0x120A) gives "18.10".
            return (value >> 8).ToString()+"."+(value & 0xFF).ToString("D2");
        }

        /// <summary>
        /// This returns the stored serial number string as decoded or loaded by the constructor,
        /// without reading the driver again.
        /// </summary>
        public override string GetSerialNumber()
        {
            return driverSerialNumber.Value;
        }
}
}
