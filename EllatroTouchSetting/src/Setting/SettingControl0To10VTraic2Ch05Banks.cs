/*
 * Builds the settings panel for a 0-10V and Traic two-channel driver whose memory is split into
 * five banks, and turns the panel back into a list of writes. Each driver parameter is a
 * HandleRWContent whose bank, address, length and type come from SettingConfig; its Value holds
 * the current setting as a string. One constructor fills those values from a saved
 * ConfigureReadWrite, and the other reads them from an RWBankInfo bank image and clamps them. Both
 * constructors then build the UI collections for the four dimming strategies. GenerateWriteArray
 * collects values from the UI view models, while GenerateWriteArrayFromSettingControl writes back
 * the stored property values unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ellatro.TouchSetting.Control;
using NfcReadWrite.JsonConfigure;
using Ellatro.TouchSetting.Help;
using NfcReadWrite.NfcHandle;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Both constructors fix SelectIndex at 3 and call the same Init methods. Those methods fill
    /// GeneralSettingCollection, the four SelectSettingCollection dictionaries and
    /// HistoryInformationCollection. The Generate methods later look up the built controls by the
    /// same keys used here, so a key must match between the Init and write code.
    /// </summary>
    public class SettingControl0To10VTraic2Ch05Banks : SettingControl05BanksFor2ChAnd4Ch
    {
        /// <summary>
        /// The four banks follow one another with no gap: 48+208 = 256 where Bank2 starts, 256+256
        /// = 512 where Bank3 starts, and 512+168 = 680 where Bank4 starts. Changing an address or
        /// length here moves every bank after it. Bank0 comes from the base class.
        /// </summary>
        protected BankConfigure bank1Configure = new BankConfigure { Name = "Bank1", BankNo = 1, Address = 48, Length = 208 };
        protected BankConfigure bank2Configure = new BankConfigure { Name = "Bank2", BankNo = 2, Address = 256, Length = 256 };
        protected BankConfigure bank3Configure = new BankConfigure { Name = "Bank3", BankNo = 3, Address = 512, Length = 168 };
        /// <summary>
        /// Bank4 spans 680 to 680+52 = 732, so its BackUpAddress starts right where the bank ends.
        /// </summary>
        protected BankConfigure bank4Configure = new BankConfigure { Name = "Bank4", BankNo = 4, Address = 680, Length = 52, BackUpAddress = 732 };

        /// <summary>
        /// The keys are the stored curve byte. AddDriverWriteContent takes the logarithmic
        /// conversion for index 0 and the linear one for any other index, and the RWBankInfo
        /// constructor turns any byte above 1 into 0.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>
        {
            { "0", "Logarithmic" },
            { "1", "Linear" }
        };
        /// <summary>
        /// The keys are the stored fade byte and the values are the shown milliseconds, always 50
        /// times the key: key 3 shows 150 and key 32 shows 1600. The combo selection is the
        /// position in this key list, so Keys.ToList() order must stay in ascending order to match
        /// the indices used when writing.
        /// </summary>
        private Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>
        {
            { "3", "150" },
            { "4", "200" },
            { "5", "250" },
            { "6", "300" },
            { "7", "350" },
            { "8", "400" },
            { "9", "450" },
            { "10", "500" },
            { "11", "550" },
            { "12", "600" },
            { "13", "650" },
            { "14", "700" },
            { "15", "750" },
            { "16", "800" },
            { "17", "850" },
            { "18", "900" },
            { "19", "950" },
            { "20", "1000" },
            { "21", "1050" },
            { "22", "1100" },
            { "23", "1150" },
            { "24", "1200" },
            { "25", "1250" },
            { "26", "1300" },
            { "27", "1350" },
            { "28", "1400" },
            { "29", "1450" },
            { "30", "1500" },
            { "31", "1550" },
            { "32", "1600" }
        };
        private Dictionary<string, string> StandardCurveCollection = new Dictionary<string, string>
        {
            { "0", "MinLevel=0.5%" },
            { "1", "MinLevel=0.1%" }
        };

        /// <summary>
        /// The combo index becomes the stored byte in AddDriverWriteContent, so 0 is Disable and 1
        /// is Enable.
        /// </summary>
        private Dictionary<string, string> DimmingToMinCollection = new Dictionary<string, string>
        {
            { "0", "Disable" },
            { "1", "Enable" }
        };
        /// <summary>
        /// SetColorToOffCurveIcon uses this collection, and the selected index is written back as
        /// colourDimmingToOffProperty.Value.
        /// </summary>
        private Dictionary<string, string> ColourToOffCollection = new Dictionary<string, string>
        {

            { "0", "Disable" },
            { "1", "Enable" }
        };


        //Dimming Strategy
        private HandleRWContent dimmingStrategyProperty = new HandleRWContent
        {
            Name = SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", ConfigureFirmware.TYPE)
        };

        //0-10V Parameter
        private HandleRWContent ch1CurveProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CH1_DIMMING_CURVE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_DIMMING_CURVE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_DIMMING_CURVE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_DIMMING_CURVE", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CH1_DIMMING_CURVE", ConfigureFirmware.TYPE)
        };
        /// <summary>
        /// The stored value is in tenths of a percent. The RWBankInfo constructor keeps it in
        /// 1..1000, and the UI shows it divided by 10, so 1 is 0.1% and 1000 is 100%.
        /// </summary>
        private HandleRWContent ch1MinLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CH1_MIN_LEVEL_PERCENT", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_MIN_LEVEL_PERCENT", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_MIN_LEVEL_PERCENT", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_MIN_LEVEL_PERCENT", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CH1_MIN_LEVEL_PERCENT", ConfigureFirmware.TYPE)
        };
        /// <summary>
        /// The stored value is in tenths of a volt and is capped at 100 (10.0 V) on read.
        /// InitVoltageLimit shows it divided by 10 in a 7..10 V control.
        /// </summary>
        private HandleRWContent ch1MaxVoltageProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CH1_MAX_VOLTAGE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_MAX_VOLTAGE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_MAX_VOLTAGE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_MAX_VOLTAGE", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CH1_MAX_VOLTAGE", ConfigureFirmware.TYPE)
        };
        /// <summary>
        /// The stored value is in tenths of a volt and is capped at 20 (2.0 V) on read. It is shown
        /// in a 1..2 V control, and the off-voltage field below works the same way with a 0.8..1.8
        /// V control.
        /// </summary>
        private HandleRWContent ch1OnVoltageProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CH1_ON_VOLTAGE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_ON_VOLTAGE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_ON_VOLTAGE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_ON_VOLTAGE", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CH1_ON_VOLTAGE", ConfigureFirmware.TYPE)
        };
        private HandleRWContent ch1OffVoltageProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CH1_OFF_VOLTAGE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_OFF_VOLTAGE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_OFF_VOLTAGE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_OFF_VOLTAGE", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CH1_OFF_VOLTAGE", ConfigureFirmware.TYPE)
        };

        /// <summary>
        /// The value is stored and shown as whole degrees without scaling. InitPhaseLimit offers
        /// 108..132 in steps of 4 for this field, and the On and Off phase fields below use 40..64
        /// and 36..60.
        /// </summary>
        private HandleRWContent ch1MaxPhaseProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CH1_MAX_PHASE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_MAX_PHASE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_MAX_PHASE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_MAX_PHASE", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CH1_MAX_PHASE", ConfigureFirmware.TYPE)
        };

        private HandleRWContent ch1OnPhaseProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CH1_ON_PHASE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_ON_PHASE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_ON_PHASE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_ON_PHASE", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CH1_ON_PHASE", ConfigureFirmware.TYPE)
        };
        private HandleRWContent ch1OffPhaseProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CH1_OFF_PHASE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_OFF_PHASE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_OFF_PHASE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_OFF_PHASE", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CH1_OFF_PHASE", ConfigureFirmware.TYPE)
        };

        /// <summary>
        /// Its Value is a key of fadeTimeCollection, not milliseconds. ch2FadeProperty below uses
        /// the same encoding and is only offered for selection index 2.
        /// </summary>
        private HandleRWContent ch1FadeProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CH1_FADE_TIME", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_FADE_TIME", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_FADE_TIME", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_FADE_TIME", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CH1_FADE_TIME", ConfigureFirmware.TYPE)
        };

        // Traic 2 Channel
        private HandleRWContent ch2FadeProperty = new HandleRWContent
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", ConfigureFirmware.TYPE)
        };

        //Dim To Warm
        private HandleRWContent intensityRatioProperty = new HandleRWContent
        {
            Name = SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", ConfigureFirmware.TYPE)
        };
        /// <summary>
        /// The warmest and coolest levels are both in tenths of a percent. On read, an out-of-range
        /// warm value falls back to 1 and an out-of-range cool value falls back to 1000.
        /// </summary>
        private HandleRWContent dtwWarmLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", ConfigureFirmware.TYPE)
        };
        private HandleRWContent dtwCoolLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", ConfigureFirmware.TYPE)
        };

        /// <summary>
        /// Unlike the first group of fields, this one and the ones after it also parse a READ_ONLY
        /// flag with bool.Parse. That call throws if the configured text is not "True" or "False"
        /// (case-insensitive). Because these are field initializers, such a failure appears when
        /// the object is constructed.
        /// </summary>
        private HandleRWContent standardCurveProperty = new HandleRWContent
        {
            Name = SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", ConfigureFirmware.TYPE),
            ReadOnly = bool.Parse(SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", ConfigureFirmware.READ_ONLY))
        };
        /// <summary>
        /// The RWBankInfo constructor reads this byte raw, and Init0To10V converts it to the combo
        /// selection. It is written back from the combo's SELECT_INDEX.
        /// </summary>
        private HandleRWContent dimmingToMinProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("DIMMING_TO_MINIMUN", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("DIMMING_TO_MINIMUN", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("DIMMING_TO_MINIMUN", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("DIMMING_TO_MINIMUN", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("DIMMING_TO_MINIMUN", ConfigureFirmware.TYPE),
            ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("DIMMING_TO_MINIMUN", ConfigureFirmware.READ_ONLY))
        };
        /// <summary>
        /// This flag is only shown inside the CCT (0) and Dim To Warm (1) collections.
        /// SetColorToOffCurveIcon takes its selection from this property's Value.
        /// </summary>
        private HandleRWContent colourDimmingToOffProperty = new HandleRWContent
        {
            Name = SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", ConfigureFirmware.LENGTH)),
            Type = SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", ConfigureFirmware.TYPE),
            ReadOnly = bool.Parse(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", ConfigureFirmware.READ_ONLY))
        };

        /// <summary>
        /// There is one entry for each channel, CH1 to CH4. The constructors, InitCurrent and both
        /// UpdateCurrentProperty overloads index this array from 0 up to outputChannelNumber.
        /// </summary>
        protected HandleRWContent[] channelCurrentPropertyArray = {
            new HandleRWContent
            {
                Name = SettingConfig.GetTraic0To10V("CH1_CURRENT", ConfigureFirmware.NAME),
                BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_CURRENT", ConfigureFirmware.BANK_NUMBER)),
                Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_CURRENT", ConfigureFirmware.ADDRESS)),
                Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH1_CURRENT",ConfigureFirmware.LENGTH)),
                Type = SettingConfig.GetTraic0To10V("CH1_CURRENT",ConfigureFirmware.TYPE),
                ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("CH1_CURRENT",ConfigureFirmware.READ_ONLY))
            },
            new HandleRWContent
            {
                Name = SettingConfig.GetTraic0To10V("CH2_CURRENT", ConfigureFirmware.NAME),
                BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH2_CURRENT", ConfigureFirmware.BANK_NUMBER)),
                Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH2_CURRENT", ConfigureFirmware.ADDRESS)),
                Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH2_CURRENT",ConfigureFirmware.LENGTH)),
                Type = SettingConfig.GetTraic0To10V("CH2_CURRENT",ConfigureFirmware.TYPE),
                ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("CH2_CURRENT",ConfigureFirmware.READ_ONLY))
            },
            new HandleRWContent
            {
                Name = SettingConfig.GetTraic0To10V("CH3_CURRENT", ConfigureFirmware.NAME),
                BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH3_CURRENT", ConfigureFirmware.BANK_NUMBER)),
                Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH3_CURRENT", ConfigureFirmware.ADDRESS)),
                Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH3_CURRENT",ConfigureFirmware.LENGTH)),
                Type = SettingConfig.GetTraic0To10V("CH3_CURRENT",ConfigureFirmware.TYPE),
                ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("CH3_CURRENT",ConfigureFirmware.READ_ONLY))
            },
            new HandleRWContent
            {
                Name = SettingConfig.GetTraic0To10V("CH4_CURRENT", ConfigureFirmware.NAME),
                BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH4_CURRENT", ConfigureFirmware.BANK_NUMBER)),
                Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH4_CURRENT", ConfigureFirmware.ADDRESS)),
                Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CH4_CURRENT",ConfigureFirmware.LENGTH)),
                Type = SettingConfig.GetTraic0To10V("CH4_CURRENT",ConfigureFirmware.TYPE),
                ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("CH4_CURRENT",ConfigureFirmware.READ_ONLY))
            }
        };

        /// <summary>
        /// This history counter is read as a 16-bit value. It is only shown in the read-only
        /// history panel and is never added to a write list here.
        /// </summary>
        private HandleRWContent powerOnCountProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("POWER_ON_COUNT", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("POWER_ON_COUNT", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("POWER_ON_COUNT", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("POWER_ON_COUNT",ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("POWER_ON_COUNT",ConfigureFirmware.TYPE),
            ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("POWER_ON_COUNT",ConfigureFirmware.READ_ONLY))
        };

        /// <summary>
        /// This is read as a 32-bit value and shown in hours in the history panel.
        /// </summary>
        private HandleRWContent powerOnTimeProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("POWER_ON_TIME", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("POWER_ON_TIME", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("POWER_ON_TIME", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("POWER_ON_TIME",ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("POWER_ON_TIME",ConfigureFirmware.TYPE),
            ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("POWER_ON_TIME",ConfigureFirmware.READ_ONLY))
        };

        // Constant Voltage
        private HandleRWContent constantVolProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_VAL", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_VAL", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_VAL", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_VAL",ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_VAL",ConfigureFirmware.TYPE),
            ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_VAL",ConfigureFirmware.READ_ONLY))
        };
        /// <summary>
        /// The enable flag and the voltage above are only shown and written through the UI when
        /// constantVoltageMinValue is below constantVoltageMaxValue.
        /// </summary>
        private HandleRWContent constantVolFlagProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_ENABLE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_ENABLE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_ENABLE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_ENABLE",ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_ENABLE",ConfigureFirmware.TYPE),
            ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("CONSTANT_VOLTAGE_ENABLE",ConfigureFirmware.READ_ONLY))
        };


        /// <summary>
        /// This is read as one byte and shown as disabled text with bounds of -40 and 80 ℃.
        /// </summary>
        protected HandleRWContent maxTemperatureProperty = new HandleRWContent
        {
            Name = SettingConfig.GetTraic0To10V("MAX_TEMPERATURE", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("MAX_TEMPERATURE", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("MAX_TEMPERATURE", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("MAX_TEMPERATURE",ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("MAX_TEMPERATURE",ConfigureFirmware.TYPE),
            ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("MAX_TEMPERATURE",ConfigureFirmware.READ_ONLY))
        };

        /// <summary>
        /// This is read as a 32-bit value. SetHistoryInformationIcon replaces it with a no-record
        /// label when it equals 4294967294.
        /// </summary>
        protected HandleRWContent lightsOnTimeProperty = new HandleRWContent
        {

            Name = SettingConfig.GetTraic0To10V("LIGHTS_ON_TIME", ConfigureFirmware.NAME),
            BankNo = Convert.ToInt16(SettingConfig.GetTraic0To10V("LIGHTS_ON_TIME", ConfigureFirmware.BANK_NUMBER)),
            Address = Convert.ToInt16(SettingConfig.GetTraic0To10V("LIGHTS_ON_TIME", ConfigureFirmware.ADDRESS)),
            Length = Convert.ToInt16(SettingConfig.GetTraic0To10V("LIGHTS_ON_TIME",ConfigureFirmware.LENGTH)),
            Type = SettingConfig.GetTraic0To10V("LIGHTS_ON_TIME",ConfigureFirmware.TYPE),
            ReadOnly = bool.Parse(SettingConfig.GetTraic0To10V("LIGHTS_ON_TIME",ConfigureFirmware.READ_ONLY))
        };

        /// <summary>
        /// Builds the panel from a saved configuration. Each value is fetched by the property's
        /// configured Name through the base GetConfigureValue, without the range clamping done in
        /// the RWBankInfo constructor. Values must be present and numeric, because the Init methods
        /// call Convert on them.
        /// </summary>
        public SettingControl0To10VTraic2Ch05Banks(ConfigureReadWrite configureReadWrite)
            : base(configureReadWrite)
        {
            // Index 3 is the Traic collection. InitCurrentIconState and the write methods use
            // SelectIndex to pick which collection is active.
            SelectIndex = 3;
            dimmingStrategyProperty.Value = "3";
            //Ch1 Driver Parameter
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);
            ch1MaxVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1MaxVoltageProperty.Name);
            ch1OnVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1OnVoltageProperty.Name);
            ch1OffVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1OffVoltageProperty.Name);
            ch1FadeProperty.Value = GetConfigureValue(configureReadWrite, ch1FadeProperty.Name);

            dimmingToMinProperty.Value = GetConfigureValue(configureReadWrite, dimmingToMinProperty.Name);

            // Only the first outputChannelNumber current entries get a value. The rest keep the
            // null Value from their initializer.
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);
            for (int index = 0; index < channelCount; index++)
            {
                channelCurrentPropertyArray[index].Value = GetConfigureValue(configureReadWrite, channelCurrentPropertyArray[index].Name);
            }

            string tempValue = default(string);

            // The phase values pass through a temporary string. Calling ToString on a null string
            // would throw here, so each phase name must exist in the configuration.
            tempValue = GetConfigureValue(configureReadWrite, ch1MaxPhaseProperty.Name);
            ch1MaxPhaseProperty.Value = tempValue.ToString();

            tempValue = GetConfigureValue(configureReadWrite, ch1OnPhaseProperty.Name);
            ch1OnPhaseProperty.Value = tempValue.ToString();

            tempValue = GetConfigureValue(configureReadWrite, ch1OffPhaseProperty.Name);
            ch1OffPhaseProperty.Value = tempValue.ToString();

            // The constant-voltage bounds come from base-class fields. InitConstantVoltage and
            // AddDriverWriteContent compare them to decide whether the constant-voltage controls
            // exist.
            constantVoltageMaxValue.Value = GetConfigureValue(configureReadWrite, constantVoltageMaxValue.Name);
            constantVoltageMinValue.Value = GetConfigureValue(configureReadWrite, constantVoltageMinValue.Name);

            constantVolFlagProperty.Value = GetConfigureValue(configureReadWrite, constantVolFlagProperty.Name);
            constantVolProperty.Value = GetConfigureValue(configureReadWrite, constantVolProperty.Name);

            // There are four empty dictionaries, one for each selection index 0..3. They must
            // exist before any InitSelectDriverParameter call adds controls to them.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[4] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };

            // Init0To10V needs ch1Curve, ch1MinLevel, dimmingToMin and the channel currents set
            // above, because it converts each one.
            Init0To10V();
            InitConstantVoltage();

            // Only the build order of indices 0 and 1 changes here. With the value "3" set above,
            // the else order runs: 0 first, then 1.
            if (dimmingStrategyProperty.Value.Equals("1"))
            {
                InitSelectDriverParameter(1);
                InitSelectDriverParameter(0);
            }
            else
            {
                InitSelectDriverParameter(0);
                InitSelectDriverParameter(1);
            }
            // Each index is built exactly once. A second call for the same index would make
            // Dictionary.Add throw on the repeated key.
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);
            // SelectIndex is still 3 at this point, so the Traic collection is the one marked as
            // current.
            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Builds the panel from a raw bank image. Each field is read at its configured bank and
        /// address with the width its use needs (byte, UInt16, UInt32 or bit). Out-of-range bytes
        /// are clamped to a valid value, so the later Convert calls and combo lookups get usable
        /// input. The powerEnable parameter is not used by this constructor's body.
        /// </summary>
        public SettingControl0To10VTraic2Ch05Banks(RWBankInfo rwBankInfo, Boolean powerEnable = false)
            : base(rwBankInfo)
        {
            // The serial number is read as a string of the configured length, in a base-class
            // field.
            driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));
            //Ch1 Driver Parameter
            byte dimmingStrategyValue = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // A byte can never be below 0, so only values above 4 fall back to 1. The result does
            // not affect SelectIndex or dimmingStrategyProperty, which are set to 3 on the next
            // lines.
            if (dimmingStrategyValue < 0 || dimmingStrategyValue > 4)
                dimmingStrategyValue = 1;
            SelectIndex = 3;
            dimmingStrategyProperty.Value = "3";

            // A curve byte above 1 becomes 0, so only the two keys of curveCollection can reach
            // the UI.
            byte curveValue = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            if (curveValue > 1)
                curveValue = 0;
            ch1CurveProperty.Value = curveValue.ToString();

            // Both 0 and anything above 1000 become 1 (0.1%). For example, a stored 0 shows 0.1%,
            // while a stored 250 stays 250 and shows 25.0%.
            ushort minValue = rwBankInfo.ReadUInt16Value(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            if (minValue > 1000 || !(minValue > 0))
                minValue = 1;
            ch1MinLevelProperty.Value = minValue.ToString();

            // Only the upper bound is clamped. A stored 120 becomes 100 (10.0 V), and a stored 50
            // stays 50 (5.0 V), even though the control's minimum is 7.
            byte vol = rwBankInfo.ReadByteValue(ch1MaxVoltageProperty.BankNo, ch1MaxVoltageProperty.Address);
            if (vol > 100)
                vol = 100;
            ch1MaxVoltageProperty.Value = vol.ToString();

            // The On and Off voltages are capped at 20 (2.0 V). A lower stored value is kept as it
            // is.
            vol = rwBankInfo.ReadByteValue(ch1OnVoltageProperty.BankNo, ch1OnVoltageProperty.Address);

            if (vol > 20)
                vol = 20;
            ch1OnVoltageProperty.Value = vol.ToString();

            vol = rwBankInfo.ReadByteValue(ch1OffVoltageProperty.BankNo, ch1OffVoltageProperty.Address);

            if (vol > 20)
                vol = 20;
            ch1OffVoltageProperty.Value = vol.ToString();


            // The four CCT limits (physical and logical warmest and coolest) are read as unsigned
            // 16-bit values without clamping. They are base-class fields used by the CCT and Dim
            // To Warm controls.
            ushort physicalWarmestPropValue = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo,
                physicalWarmestProperty.Address);
            physicalWarmestProperty.Value = physicalWarmestPropValue.ToString();

            ushort physicalCoolestPropValue = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo,
                physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = physicalCoolestPropValue.ToString();

            ushort logicalWarmestPropValue = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo,
                logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = logicalWarmestPropValue.ToString();

            ushort logicalCoolestPropValue = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo,
                logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = logicalCoolestPropValue.ToString();

            // The raw intensity byte (0..255) is stored as read. InitIntensityRatio rescales it to
            // a percentage.
            byte intensityRatioPropValue = rwBankInfo.ReadByteValue(intensityRatioProperty.BankNo,
                intensityRatioProperty.Address);

            intensityRatioProperty.Value = intensityRatioPropValue.ToString();
            // The warmest level falls back to 1 (0.1%) when it is 0 or above 1000.
            ushort DTWLevelPropValue = rwBankInfo.ReadUInt16Value(dtwWarmLevelProperty.BankNo,
                dtwWarmLevelProperty.Address);
            if (DTWLevelPropValue > 1000 || !(DTWLevelPropValue > 0))
                DTWLevelPropValue = 1;
            dtwWarmLevelProperty.Value = DTWLevelPropValue.ToString();

            // The same range test is applied to the coolest level, but an out-of-range value falls
            // back to 1000 (100%) instead.
            DTWLevelPropValue = rwBankInfo.ReadUInt16Value(dtwCoolLevelProperty.BankNo,
                dtwCoolLevelProperty.Address);
            if (DTWLevelPropValue > 1000 || !(DTWLevelPropValue > 0))
                DTWLevelPropValue = 1000;
            dtwCoolLevelProperty.Value = DTWLevelPropValue.ToString();

            // Clamping to 3..32 keeps the value a key of fadeTimeCollection: a stored 0 becomes 3
            // (150 ms) and a stored 40 becomes 32 (1600 ms). This keeps IndexOf in InitFadeTime
            // from returning -1.
            byte ch1FadePropValue = rwBankInfo.ReadByteValue(ch1FadeProperty.BankNo,
                ch1FadeProperty.Address);
            if (ch1FadePropValue > 32)
                ch1FadePropValue = 32;
            else if (ch1FadePropValue <= 2)
                ch1FadePropValue = 3;
            ch1FadeProperty.Value = ch1FadePropValue.ToString();

            // Channel 2's fade byte is clamped the same way as channel 1's.
            byte ch2FadePropValue = rwBankInfo.ReadByteValue(ch2FadeProperty.BankNo,
                ch2FadeProperty.Address);
            if (ch2FadePropValue > 32)
                ch2FadePropValue = 32;
            else if (ch2FadePropValue <= 2)
                ch2FadePropValue = 3;
            ch2FadeProperty.Value = ch2FadePropValue.ToString();

            #region Traic

            // The phase bytes are taken unclamped and shown in controls with fixed bounds and
            // steps of 4.
            byte ch1MaxPhasePropValue = rwBankInfo.ReadByteValue(ch1MaxPhaseProperty.BankNo, ch1MaxPhaseProperty.Address);
            ch1MaxPhaseProperty.Value = ch1MaxPhasePropValue.ToString();

            ch1MaxPhasePropValue = rwBankInfo.ReadByteValue(ch1OnPhaseProperty.BankNo, ch1OnPhaseProperty.Address);
            ch1OnPhaseProperty.Value = ch1MaxPhasePropValue.ToString();

            ch1MaxPhasePropValue = rwBankInfo.ReadByteValue(ch1OffPhaseProperty.BankNo, ch1OffPhaseProperty.Address);
            ch1OffPhaseProperty.Value = ch1MaxPhasePropValue.ToString();

            #endregion

            // The power-on count is 16 bits wide and the power-on time is 32 bits wide.
            powerOnCountProperty.Value = rwBankInfo.ReadUInt16Value(powerOnCountProperty.BankNo, powerOnCountProperty.Address).ToString();

            powerOnTimeProperty.Value = rwBankInfo.ReadUInt32Value(powerOnTimeProperty.BankNo, powerOnTimeProperty.Address).ToString();

            // The byte is shown unchanged, so values above 127 appear as large positive numbers
            // rather than negative temperatures.
            maxTemperatureProperty.Value = rwBankInfo.ReadByteValue(maxTemperatureProperty.BankNo, maxTemperatureProperty.Address).ToString();

            UInt32 lightsOnTimeValue = rwBankInfo.ReadUInt32Value(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address);
            lightsOnTimeProperty.Value = lightsOnTimeValue.ToString();



            // These must be recreated before the Init calls below. The ones made by the base
            // constructor, if any, are replaced here.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[4] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };

            // The non-standard curve, dimming-to-minimum and colour-to-off flags are taken as raw
            // bytes. Init0To10V and SetColorToOffCurveIcon convert the last two into combo
            // selections.
            standardCurveProperty.Value = rwBankInfo.ReadByteValue(standardCurveProperty.BankNo,
                standardCurveProperty.Address).ToString();
            dimmingToMinProperty.Value = rwBankInfo.ReadByteValue(dimmingToMinProperty.BankNo, dimmingToMinProperty.Address).ToString();
            colourDimmingToOffProperty.Value = rwBankInfo.ReadByteValue(colourDimmingToOffProperty.BankNo, colourDimmingToOffProperty.Address).ToString();

            // The channel count is read straight from the bank byte. Here it bounds the loop over
            // channelCurrentPropertyArray and soloChSettingPropertyArray.
            byte channelCount = rwBankInfo.ReadByteValue(outputChannelNumber.BankNo, outputChannelNumber.Address);
            for (int index = 0; index < channelCount; index++)
            {
                UInt16 currValue = rwBankInfo.ReadUInt16Value(channelCurrentPropertyArray[index].BankNo,
                    channelCurrentPropertyArray[index].Address);
                channelCurrentPropertyArray[index].Value = currValue.ToString();
                // Each solo-channel setting is a single bit, read at its own bank, address and
                // BitIndex, and only when the base flag soloChanDisableConfigurable is set.
                if (soloChanDisableConfigurable) //read solo channel setting
                {
                    soloChSettingPropertyArray[index].Value = rwBankInfo.ReadBitValue(soloChSettingPropertyArray[index].BankNo, soloChSettingPropertyArray[index].Address, soloChSettingPropertyArray[index].BitIndex).ToString();
                }
            }

            // The enable flag is a byte, the voltage is a UInt16, and the two bounds are bytes.
            // The bounds decide in InitConstantVoltage whether the controls are created.
            constantVolFlagProperty.Value = rwBankInfo.ReadByteValue(constantVolFlagProperty.BankNo, constantVolFlagProperty.Address).ToString();
            constantVolProperty.Value = rwBankInfo.ReadUInt16Value(constantVolProperty.BankNo, constantVolProperty.Address).ToString();
            constantVoltageMaxValue.Value = rwBankInfo.ReadByteValue(constantVoltageMaxValue.BankNo, constantVoltageMaxValue.Address).ToString();
            constantVoltageMinValue.Value = rwBankInfo.ReadByteValue(constantVoltageMinValue.BankNo, constantVoltageMinValue.Address).ToString();

            // From here on, the build sequence matches the other constructor, plus the history
            // panel that only this constructor fills.
            Init0To10V();
            InitConstantVoltage();

            if (dimmingStrategyProperty.Value.Equals("1"))
            {
                InitSelectDriverParameter(1);
                InitSelectDriverParameter(0);
            }
            else
            {
                InitSelectDriverParameter(0);
                InitSelectDriverParameter(1);
            }
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);
            InitCurrentIconState(SelectIndex);
            // The history panel is built only from bank data. Only this constructor calls it.
            SetHistoryInformationIcon();
        }

        /// <summary>
        /// Creates the flag and voltage controls only when the minimum bound is strictly below the
        /// maximum. When they are equal, for example both 0, nothing is shown. The write methods
        /// then take the other branch for these two properties.
        /// </summary>
        private void InitConstantVoltage()
        {

            short maxValue = Convert.ToInt16(constantVoltageMaxValue.Value);
            short minValue = Convert.ToInt16(constantVoltageMinValue.Value);

            // This same min < max test is repeated in AddDriverWriteContent and
            // AddDriverWriteContentFromReadSetting. The three places must agree, or a write would
            // look up a "CV Voltage" control that was never built.
            if (minValue < maxValue)
            {
                SetConstantVolFlagIcon(Convert.ToUInt16(constantVolFlagProperty.Value), disable0Enable1);
                SetConstantVoltageIcon(constantVolProperty.Value, constantVoltageMaxValue.Value, constantVoltageMinValue.Value);
            }
        }

        /// <summary>
        /// Builds the controls shared by all strategies: the dimming-to-minimum combo in
        /// GeneralSettingCollection, the curve selector, the CH1 minimum level and the channel
        /// currents.
        /// </summary>
        private void Init0To10V()
        {
            SetDimmingToMinCurveIcon(Convert.ToUInt16(dimmingToMinProperty.Value), DimmingToMinCollection);
            int value = Convert.ToInt32(ch1CurveProperty.Value);
            SetCurvePropertyIcon(value, curveCollection);

            // The minimum level is converted from tenths to percent, for example 25 becomes 2.5.
            // It is passed with 100 and 0.1 to the base icon builder.
            double minLevel = Convert.ToDouble(ch1MinLevelProperty.Value) / 10.0;
            SetMinLevelPropertyIcon10V(Convert.ToDecimal(minLevel), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            InitCurrent();
        }
        /// <summary>
        /// Gathers each active channel's current together with the base-class maximum and minimum
        /// current, and passes them to SetCurrentPropertyIcon.
        /// </summary>
        protected void InitCurrent()
        {
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);

            UInt16 maxValue = Convert.ToUInt16(maximumCurrent.Value);
            UInt16 minValue = Convert.ToUInt16(minimumCurrent.Value);
            // The array is sized to all four channels, but only the first channelCount entries are
            // filled. The others stay 0.
            UInt16[] currentValueArray = new UInt16[channelCurrentPropertyArray.Length];
            for (int index = 0; index < channelCount; index++)
            {
                currentValueArray[index] = Convert.ToUInt16(channelCurrentPropertyArray[index].Value);
            }
            SetCurrentPropertyIcon(channelCount, maxValue, minValue, currentValueArray);
        }

        /// <summary>
        /// Keeps the Dim To Warm warmest-level minimum equal to the CH1 minimum level whenever the
        /// CH1 value changes. The two if statements together cover both directions, so any
        /// difference is copied across.
        /// </summary>
        protected override void numericUpDown_ValueChanged(object sender, TextChangedEventArgs e)
        {
            NumberControlVM ch1MinValue = (NumberControlVM)GetUserControlVM("CH1 Minimum Level");
            if (IsUserControlVMIncluded("DTW Level", 1))
            {
                TwoNumberControlVM dimWarmValue = (TwoNumberControlVM)GetUserControlVM("DTW Level", 1);
                NumberUpDownControl warmMinLevel = (NumberUpDownControl)GetUserControlFromKeyName("Warmest Level", 1);
                // The handler exits early when the warmest-level control cannot be found in
                // collection 1.
                if (warmMinLevel == null)
                    return;
                // For example, if CH1 is 2.0% and the warm minimum is 5.0%, the first branch sets
                // both the view model's and the control's minimum to 2.0. If CH1 later moves to
                // 8.0%, the second branch raises them to 8.0.
                if (ch1MinValue.VALUE < dimWarmValue.Minimum)
                {
                    dimWarmValue.Minimum = Convert.ToDecimal(Convert.ToDouble((ch1MinValue.VALUE)));

                    warmMinLevel.Minimum = Convert.ToDecimal(Convert.ToDouble((ch1MinValue.VALUE)));
                }
                if (ch1MinValue.VALUE > dimWarmValue.Minimum)
                {
                    dimWarmValue.Minimum = Convert.ToDecimal(Convert.ToDouble((ch1MinValue.VALUE)));
                    warmMinLevel.Minimum = Convert.ToDecimal(Convert.ToDouble((ch1MinValue.VALUE)));
                }
            }

        }

        /// <summary>
        /// The returned value is fixed and does not depend on SelectIndex. GenerateWriteArray
        /// stores it as the driver type string.
        /// </summary>
        public override Help.Configure.DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            return Help.Configure.DriverTypeByDimmingStrategy.ZeroTenV1Chan;
        }

        /// <summary>
        /// Here select is the selected item index. The control goes into GeneralSettingCollection,
        /// so it is shown no matter which strategy is active.
        /// </summary>
        public void SetDimmingToMinCurveIcon(int select, Dictionary<string, string> dimmingToMinCollection)
        {
            ComboControlParamter content = new ComboControlParamter
            {
                Select = select,
                DriverCollection = dimmingToMinCollection,
                KeyName = dimmingToMinProperty.Name,
                DisplayLabel = "Dimming To Minimum"
            };
            ComboControl icon;
            var temp = CreatComboControlCollection(content, out icon);
            GeneralSettingCollection.Add(dimmingToMinProperty.Name, temp);
        }

        /// <summary>
        /// Unlike SetDimmingToMinCurveIcon, the int parameter here chooses which
        /// SelectSettingCollection receives the control. The selection itself comes from
        /// colourDimmingToOffProperty.Value, so that value must be set before this is called.
        /// </summary>
        public void SetColorToOffCurveIcon(int select, Dictionary<string, string> colourToOffCollection)
        {
            ComboControlParamter content = new ComboControlParamter
            {
                Select = Convert.ToUInt16(colourDimmingToOffProperty.Value),
                DriverCollection = colourToOffCollection,
                KeyName = colourDimmingToOffProperty.Name,
                DisplayLabel = "Dimming Color To Off"
            };
            ComboControl icon;
            var temp = CreatComboControlCollection(content, out icon);
            SelectSettingCollection[select].Add(colourDimmingToOffProperty.Name, temp);
        }

        /// <summary>
        /// Builds the Upper, On and Off voltage controls in one shared collection and stores it
        /// under the max-voltage property's name. Each stored value in tenths is divided by 10, so
        /// a stored 100 shows as 10.0 V and a stored 15 as 1.5 V.
        /// </summary>
        private void InitVoltageLimit(int selectIndex)
        {
            NumberUpDownControl maxUpDownIcon = null;
            // If the RWBankInfo constructor read a value below 70, it is still passed as the
            // control's Value, even though the control's minimum is 7.
            double tempValue = Convert.ToDouble(ch1MaxVoltageProperty.Value) / 10.0;
            NumberControlParameter content = new NumberControlParameter
            {
                Value = Convert.ToDecimal(tempValue),
                MaxValue = Convert.ToDecimal(10),
                MinValue = Convert.ToDecimal(7),
                KeyName = ch1MaxVoltageProperty.Name,
                DisplayLabel = "Input 0-10V Voltage Range(only for 0-10V)",
                DisplayContent = "Upper",
                Unit = "V"
            };
            var temp = CreatNumberControlCollection(content, out maxUpDownIcon);

            tempValue = Convert.ToDouble(ch1OnVoltageProperty.Value) / 10.0;
            NumberUpDownControl onUpDownIcon = null;
            content = new NumberControlParameter
            {
                Value = Convert.ToDecimal(tempValue),
                MaxValue = Convert.ToDecimal(2),
                MinValue = Convert.ToDecimal(1),
                KeyName = ch1OnVoltageProperty.Name,
                DisplayContent = "On",
                Unit = "V"
            };
            // Passing temp as the last argument adds the On control to the collection started by
            // the Upper control, rather than creating a new one. The single Add at the end
            // registers all three controls together.
            temp = CreatNumberControlCollection(content, out onUpDownIcon, temp);
            // Each call subscribes another handler. Because this method runs once per selection
            // index (four times), each index has its own On and Off controls with their own
            // handlers.
            onUpDownIcon.numericUpDown.ValueChanged += Ch1OnNumberIcon_ValueChanged;


            tempValue = Convert.ToDouble(ch1OffVoltageProperty.Value) / 10.0;
            NumberUpDownControl offUpDownIcon = null;
            content = new NumberControlParameter
            {
                Value = Convert.ToDecimal(tempValue),
                MaxValue = Convert.ToDecimal(1.8),
                MinValue = Convert.ToDecimal(0.8),
                KeyName = ch1OffVoltageProperty.Name,
                DisplayContent = "Off",
                Unit = "V"
            };
            temp = CreatNumberControlCollection(content, out offUpDownIcon, temp);
            offUpDownIcon.numericUpDown.ValueChanged += Ch1OffNumberIcon_ValueChanged;

            // The key is the max-voltage property's Name. The On and Off view models are later
            // looked up by their own property names inside this collection.
            SelectSettingCollection[selectIndex].Add(ch1MaxVoltageProperty.Name, temp);
        }

        /// <summary>
        /// Builds the Upper, On and Off phase controls in whole degrees with steps of 4. Like
        /// InitVoltageLimit, it combines them into one collection stored under the max-phase name.
        /// Only selection index 3 calls it.
        /// </summary>
        private void InitPhaseLimit(int selectIndex)
        {
            NumberUpDownControl maxUpDownIcon = null;
            string tempValue = ch1MaxPhaseProperty.Value;
            // Convert.ToDecimal on the string Value throws FormatException for text that is not a
            // number. Both constructors make sure these values are numeric strings.
            NumberControlParameter content = new NumberControlParameter
            {
                Value = Convert.ToDecimal(tempValue),
                MaxValue = Convert.ToDecimal(132),
                MinValue = Convert.ToDecimal(108),
                KeyName = ch1MaxPhaseProperty.Name,
                Unit = "°",
                DisplayLabel = "Input Phase Range(only for traic dimming)",
                DisplayContent = "Upper",
                DecimalPlaces = 0,
                Increment = 4
            };
            var temp = CreatNumberControlCollection(content, out maxUpDownIcon);

            tempValue = ch1OnPhaseProperty.Value;
            NumberUpDownControl onUpDownIcon = null;
            content = new NumberControlParameter
            {
                Value = Convert.ToDecimal(tempValue),
                MaxValue = Convert.ToDecimal(64),
                MinValue = Convert.ToDecimal(40),
                KeyName = ch1OnPhaseProperty.Name,
                DisplayContent = "On",
                Unit = "°",
                DecimalPlaces = 0,
                Increment = 4
            };
            temp = CreatNumberControlCollection(content, out onUpDownIcon, temp);
            onUpDownIcon.numericUpDown.ValueChanged += PhaseOnNumberIcon_ValueChanged;


            tempValue = ch1OffPhaseProperty.Value;
            NumberUpDownControl offUpDownIcon = null;
            content = new NumberControlParameter
            {
                Value = Convert.ToDecimal(tempValue),
                MaxValue = Convert.ToDecimal(60),
                MinValue = Convert.ToDecimal(36),
                KeyName = ch1OffPhaseProperty.Name,
                DisplayContent = "Off",
                Unit = "°",
                DecimalPlaces = 0,
                Increment = 4
            };
            temp = CreatNumberControlCollection(content, out offUpDownIcon, temp);
            offUpDownIcon.numericUpDown.ValueChanged += PhaseOffNumberIcon_ValueChanged;

            // Only collection 3 contains the phase controls. AddDriverWriteContent reads their
            // view models by name no matter which strategy is selected.
            SelectSettingCollection[selectIndex].Add(ch1MaxPhaseProperty.Name, temp);
        }

        /// <summary>
        /// Fills SelectSettingCollection[selectIndex] with the controls of one dimming strategy.
        /// Indices 0, 1 and 2 get fade time and voltage limits together with their own colour
        /// controls, and index 3 gets fade time, voltage limits and phase limits.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            // The cases map: 0 is CCT (CCT limits and colour-to-off), 1 is Dim To Warm (its CCT
            // icon, intensity ratio, DTW levels and colour-to-off), 2 is fade and voltage only,
            // with the CH2 fade added inside InitFadeTime, and 3 is Traic. Any other index adds
            // nothing.
            switch (selectIndex)
            {
                //CCT
                case 0:
                    InitCCTIcon(selectIndex, true);
                    InitFadeTime(selectIndex);
                    InitVoltageLimit(selectIndex);
                    SetColorToOffCurveIcon(selectIndex, ColourToOffCollection);
                    break;
                //Dim To Warm
                case 1:
                    InitDimToWarmIcon(selectIndex);
                    InitIntensityRatio(selectIndex);
                    InitDTWLevel(selectIndex);
                    InitFadeTime(selectIndex);
                    InitVoltageLimit(selectIndex);
                    SetColorToOffCurveIcon(selectIndex, ColourToOffCollection);
                    break;
                //Traic
                case 3:
                    InitFadeTime(selectIndex);
                    InitVoltageLimit(selectIndex);
                    InitPhaseLimit(selectIndex);
                    break;
                //Time Out
                case 2:
                    InitFadeTime(selectIndex);
                    InitVoltageLimit(selectIndex);
                    break;
            }
        }

        /// <summary>
        /// Shows the raw 0..255 intensity byte as a whole-number percentage in a 1..100 control.
        /// </summary>
        private void InitIntensityRatio(int selectIndex)
        {
            NumberUpDownControl intensityUpDownIcon = null;

            // The integer division rounds down: 255 gives 100, 128 gives 12800/255 = 50, and 2
            // gives 0, which is below the control's minimum of 1.
            int tempValue = (Convert.ToInt32(intensityRatioProperty.Value) * 100 / 255);

            NumberControlParameter content = new NumberControlParameter
            {
                Value = tempValue,
                MaxValue = 100,
                MinValue = 1,
                KeyName = "Intensity Ratio",
                DisplayLabel = "Intensity Ratio",
                Unit = "%",
                DecimalPlaces = 0
            };
            var temp = CreatNumberControlCollection(content, out intensityUpDownIcon);
            SelectSettingCollection[selectIndex].Add("Intensity Ratio", temp);
        }

        /// <summary>
        /// Builds the warmest and coolest level controls for Dim To Warm. Both controls are bound
        /// to one TwoNumberControlVM, and AddSelectDimmingStrategy later reads the levels back from
        /// it.
        /// </summary>
        private void InitDTWLevel(int selectIndex)
        {
            double warmValue = (Convert.ToDouble(dtwWarmLevelProperty.Value) / 10.0);
            double coolValue = (Convert.ToDouble(dtwCoolLevelProperty.Value) / 10.0);
            double minValue = Convert.ToDouble(ch1MinLevelProperty.Value) / 10.0;

            // The warmest level is never shown below the CH1 minimum level. For example, a stored
            // warm 50 (5.0%) with a minimum of 100 (10.0%) shows 10.0. The coolest level is shown
            // unchanged.
            TwoNumberControlVM tempLevelVM = new TwoNumberControlVM
            {
                LOW_VALUE = warmValue > minValue ? Convert.ToDecimal(warmValue) : Convert.ToDecimal(minValue),
                HIGH_VALUE = Convert.ToDecimal(coolValue),
                PrefixHighMessage = "Coolest Level ",
                PrefixLowMessage = "Warmest Level ",
                Maximum = Convert.ToDecimal(100),
                Minimum = Convert.ToDecimal(Convert.ToDouble(ch1MinLevelProperty.Value) / 10.0)
            };

            ControlCollection tempControlCollection = new ControlCollection(Visibility.Visible);

            NumberUpDownControl warmLvlUpDownIcon = new NumberUpDownControl();
            warmLvlUpDownIcon.Maximum = 100;
            warmLvlUpDownIcon.Minimum = Convert.ToDecimal(Convert.ToDouble(ch1MinLevelProperty.Value) / 10.0);
            warmLvlUpDownIcon.Unit = "%";
            warmLvlUpDownIcon.DisplayContent = "Warmest";
            // The two-way binding with the PropertyChanged trigger sends each spin to LOW_VALUE at
            // once. That lets numericUpDown_ValueChanged and the write path see the current number
            // without waiting for focus to leave the control.
            var bind = new System.Windows.Data.Binding("LOW_VALUE");
            bind.Source = tempLevelVM;
            bind.Mode = System.Windows.Data.BindingMode.TwoWay;
            bind.ValidatesOnDataErrors = true;
            bind.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            warmLvlUpDownIcon.DataContext = tempLevelVM;
            warmLvlUpDownIcon.SetBinding(NumberUpDownControl.NumberProperty, bind);
            tempControlCollection.ControlVMArray.Add("DTW Level", tempLevelVM);
            // The view model is registered as "DTW Level" and the warm control as "Warmest Level".
            // numericUpDown_ValueChanged looks up both by those keys in collection 1.
            tempControlCollection.SettingCollection = new Dictionary<string, UserControl>() { { "Warmest Level", warmLvlUpDownIcon } };

            // The second control reuses the variable but is a new instance. It binds HIGH_VALUE,
            // and its minimum is fixed at 1 instead of following the CH1 minimum.
            warmLvlUpDownIcon = new NumberUpDownControl();
            warmLvlUpDownIcon.Maximum = 100;
            warmLvlUpDownIcon.Minimum = 1;
            warmLvlUpDownIcon.Unit = "%";
            warmLvlUpDownIcon.DisplayContent = "Coolest";
            bind = new System.Windows.Data.Binding("HIGH_VALUE");
            bind.Source = tempLevelVM;
            bind.Mode = System.Windows.Data.BindingMode.TwoWay;
            bind.ValidatesOnDataErrors = true;
            bind.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            warmLvlUpDownIcon.DataContext = tempLevelVM;
            warmLvlUpDownIcon.SetBinding(NumberUpDownControl.NumberProperty, bind);
            tempControlCollection.SettingCollection.Add("Coolest Level", warmLvlUpDownIcon);
            tempControlCollection.displayLabel = "Dim To Warm Level";
            // The whole collection is added under "DTW Level", so the view model and both controls
            // belong to selection index 1 only.
            SelectSettingCollection[selectIndex].Add("DTW Level", tempControlCollection);
        }

        /// <summary>
        /// Adds the fade-time combo for CH1 to the given collection. For index 2 it also adds a
        /// second combo for CH2, and both share the same key-to-millisecond table.
        /// </summary>
        private void InitFadeTime(int selectIndex)
        {
            if (selectIndex == 2)
            {
                // The selection is the position of the stored key in the key list. For example,
                // key "10" (500 ms) gives index 7. A value that is not a key gives -1, which is
                // passed on to the combo builder as it is.
                int select = (fadeTimeCollection.Keys.ToList()).IndexOf(ch1FadeProperty.Value);
                ComboControlParamter content = new ComboControlParamter
                {
                    Select = select,
                    DriverCollection = fadeTimeCollection,
                    KeyName = "Ch1 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time(CH1)"
                };
                ComboControl comboIcon;
                var temp = CreatComboControlCollection(content, out comboIcon);
                SelectSettingCollection[selectIndex].Add("Ch1 Fade Time", temp);

                content = new ComboControlParamter
                {
                    Select = (fadeTimeCollection.Keys.ToList()).IndexOf(ch2FadeProperty.Value),
                    DriverCollection = fadeTimeCollection,
                    KeyName = "Ch2 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time(CH2)"
                };
                ComboControl combo2Icon;
                temp = CreatComboControlCollection(content, out combo2Icon);
                SelectSettingCollection[selectIndex].Add("Ch2 Fade Time", temp);
            }
            else
            {
                // Indices 0, 1 and 3 each get their own CH1 combo under the same key, so
                // AddDriverWriteContent must pass SelectIndex to find the one that belongs to the
                // active strategy.
                int select = (fadeTimeCollection.Keys.ToList()).IndexOf(ch1FadeProperty.Value);
                ComboControlParamter content = new ComboControlParamter
                {
                    Select = select,
                    DriverCollection = fadeTimeCollection,
                    KeyName = "Ch1 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time(only for 0-10V)"
                };
                ComboControl comboIcon;
                var temp = CreatComboControlCollection(content, out comboIcon);
                SelectSettingCollection[selectIndex].Add("Ch1 Fade Time", temp);
            }
        }
        //Event Handler
        private void Ch1OnNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {

            // Keeps the On voltage at least 0.2 V above the Off voltage whenever On changes. The
            // max and min read below are not used in the check.
            var vm2 = (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name);

            var vm1 = (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name);
            decimal value2 = vm2.VALUE;
            decimal value1 = vm1.VALUE;
            decimal max = vm1.Maximum;
            decimal min = vm1.Minimum;
            // For example, with Off at 1.5 and On set to 1.6, the gap of 0.1 is too small, so On
            // becomes 1.7. Setting VALUE here can itself raise the change event again.
            if ((value1 - value2) < Convert.ToDecimal(0.2))
            {
                vm1.VALUE = value2 + Convert.ToDecimal(0.2);
            }
        }

        private void Ch1OffNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            // This mirrors the On handler, but it moves Off instead. With On at 1.2 and Off set to
            // 1.1, Off becomes 1.0.
            var vm2 = (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name);

            var vm1 = (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name);
            decimal value2 = vm2.VALUE;
            decimal value1 = vm1.VALUE;
            if ((value1 - value2) < Convert.ToDecimal(0.2))
            {
                vm2.VALUE = value1 - Convert.ToDecimal(0.2);
            }
        }

        // Traic

        private void PhaseOnNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {

            // The same rule is applied to phase with a minimum gap of 4 degrees, and On is moved
            // up when the gap is too small.
            var vm2 = (NumberControlVM)GetUserControlVM(ch1OffPhaseProperty.Name);

            var vm1 = (NumberControlVM)GetUserControlVM(ch1OnPhaseProperty.Name);
            decimal value2 = vm2.VALUE;
            decimal value1 = vm1.VALUE;
            if ((value1 - value2) < Convert.ToDecimal(4))
            {
                vm1.VALUE = value2 + Convert.ToDecimal(4);
            }
        }

        private void PhaseOffNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            var vm2 = (NumberControlVM)GetUserControlVM(ch1OffPhaseProperty.Name);

            var vm1 = (NumberControlVM)GetUserControlVM(ch1OnPhaseProperty.Name);
            decimal value2 = vm2.VALUE;
            decimal value1 = vm1.VALUE;
            // This moves Off down instead. For example, with On at 44 and Off set to 44, Off
            // becomes 40, which still lies inside its 36..60 range.
            if ((value1 - value2) < Convert.ToDecimal(4))
            {
                vm2.VALUE = value1 - Convert.ToDecimal(4);
            }
        }

        /// <summary>
        /// Rebuilds the read-only history panel from the values read by the RWBankInfo constructor.
        /// Each entry is a text control whose box is disabled after creation, so the user can view
        /// but not edit.
        /// </summary>
        public void SetHistoryInformationIcon()
        {
            // Assigning a new dictionary drops any earlier history entries, so calling this again
            // does not hit duplicate-key errors.
            HistoryInformationCollection = new Dictionary<string, ControlCollection>();

            TextControl icon;
            TextControlParamter tempContent = new TextControlParamter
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
            var content = tempContent;
            var tempCollection = CreatTextControlCollection(content, out icon);
            HistoryInformationCollection.Add("Maximum Temperature", tempCollection);
            // The returned control is disabled only after it is created, so
            // CreatTextControlCollection must hand back the control through its out parameter.
            icon.valueTextBox.IsEnabled = false;

            //Lights On Time
            TextControl lightsOnTime = null;
            tempContent = new TextControlParamter
            {
                Value = lightsOnTimeProperty.Value,
                MaxValue = (4294967294).ToString(),
                MinValue = Convert.ToInt32(-1).ToString(),
                KeyName = "Lights On Time",
                DisplayLabel = "Lights On Time",
                DisplayContent = "",
                Check = true,
                type = typeof(UInt32),
                Unit = "Hours"
            };
            content = tempContent;
            // When the stored value equals 4294967294, the text is replaced with a no-record label
            // and the unit is cleared, so no hours suffix appears.
            if (content.Value == (4294967294).ToString())
            {
                content.Value = "No record (0xFFFFFFFF)";
                content.Unit = "";
            }
            var LightsOnTimeCollection = CreatTextControlCollection(content, out lightsOnTime, null);
            HistoryInformationCollection.Add("Lights On Time", LightsOnTimeCollection);
            lightsOnTime.valueTextBox.IsEnabled = false;

            TextControl gtinText = null;
            tempContent = new TextControlParamter
            {
                Value = gtin.Value,
                KeyName = "GTIN",
                DisplayLabel = "GTIN",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = ""
            };
            content = tempContent;
            var gtinCollection = CreatTextControlCollection(content, out gtinText, null);
            HistoryInformationCollection.Add("GTIN", gtinCollection);
            gtinText.valueTextBox.IsEnabled = false;

            // The power-on count and power-on time entries use the property's configured Name as
            // both key and label. The GTIN entry above uses the base gtin field's value.
            tempContent = new TextControlParamter
            {
                Value = powerOnCountProperty.Value,
                KeyName = powerOnCountProperty.Name,
                DisplayLabel = powerOnCountProperty.Name,
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "Times"
            };
            content = tempContent;
            tempCollection = CreatTextControlCollection(content, out icon);
            HistoryInformationCollection.Add(powerOnCountProperty.Name, tempCollection);
            icon.valueTextBox.IsEnabled = false;

            //Power On Time
            TextControl powerOnTime = null;
            tempContent = new TextControlParamter
            {
                Value = powerOnTimeProperty.Value,
                KeyName = powerOnTimeProperty.Name,
                MaxValue = (4294967294).ToString(),
                MinValue = Convert.ToInt32(-1).ToString(),
                DisplayLabel = powerOnTimeProperty.Name,
                DisplayContent = "",
                Check = true,
                type = typeof(UInt32),
                Unit = "Hours"
            };
            content = tempContent;
            if (content.Value == (4294967294).ToString())
            {
                content.Value = "No record (0xFFFFFFFF)";
                content.Unit = "";
            }
            var PowerOnTimeCollection = CreatTextControlCollection(content, out powerOnTime, null);
            HistoryInformationCollection.Add(powerOnTimeProperty.Name, PowerOnTimeCollection);
            powerOnTime.valueTextBox.IsEnabled = false;
        }

        /// <summary>
        /// Adds the strategy-specific writes for the active SelectIndex, reading live values from
        /// the UI view models. Index 3 adds nothing, 2 writes the stored CCT and DTW values plus
        /// the CH2 fade from its combo, 1 takes the DTW controls, and 0 takes the CCT controls.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            switch (SelectIndex)
            {
                case 3:
                    break;
                // Most of these use the two-argument AddWriteArray, while the CH2 fade passes
                // false, as the other UI-taken values in this method do. The fade key is the
                // position chosen in the "Ch2 Fade Time" combo of collection 2.
                case 2:
                    AddWriteArray(writeReadArray, physicalWarmestProperty);
                    AddWriteArray(writeReadArray, physicalCoolestProperty);
                    AddWriteArray(writeReadArray, logicalCoolestProperty);
                    AddWriteArray(writeReadArray, logicalWarmestProperty);
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty);
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty);
                    AddWriteArray(writeReadArray, intensityRatioProperty);
                    if (soloChanDisableConfigurable)
                    {
                        for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                        {
                            AddWriteArray(writeReadArray, soloChSettingPropertyArray[i]);
                        }
                    }
                    // The index is looked up again in fadeTimeCollection's key list. For example,
                    // SELECT_INDEX 7 stores "10", which shows as 500 ms.
                    var control2CH = (ComboControlVM)GetUserControlVM("Ch2 Fade Time", SelectIndex);
                    string temp2CH = fadeTimeCollection.Keys.ToList()[control2CH.SELECT_INDEX];
                    ch2FadeProperty.Value = temp2CH;
                    AddWriteArray(writeReadArray, ch2FadeProperty, false);
                    break;
                // Dim To Warm: GetDTWWriteContent takes the CCT limits from the "Physical CCT"
                // view model, then the two levels, the intensity and colour-to-off are taken from
                // their controls.
                case 1:
                    GetDTWWriteContent(writeReadArray);

                    var dtwControl = GetUserControlVM("DTW Level");
                    var vmBind = (TwoNumberControlVM)dtwControl;
                    // Percent is turned back into tenths with Convert.ToInt32, which rounds half
                    // to even: 12.5% gives 125, and 0.25% gives 2.5, which rounds to 2.
                    dtwWarmLevelProperty.Value = Convert.ToInt32(vmBind.LOW_VALUE * 10M).ToString();
                    dtwCoolLevelProperty.Value = Convert.ToInt32(vmBind.HIGH_VALUE * 10M).ToString();
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, false);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, false);

                    var intensityControl = (NumberControlVM)GetUserControlVM("Intensity Ratio");

                    // Percent is turned back into a 0..255 byte: 100 gives 255, and 50 gives
                    // 127.5, which rounds half to even to 128. The percent shown by
                    // InitIntensityRatio can therefore differ by one from a previous read.
                    intensityRatioProperty.Value = Convert.ToInt32(intensityControl.VALUE * 2.55M).ToString();
                    AddWriteArray(writeReadArray, intensityRatioProperty, false);
                    var dtwColourToOffVM = (ComboControlVM)GetUserControlVM(colourDimmingToOffProperty.Name);
                    colourDimmingToOffProperty.Value = Convert.ToUInt32(dtwColourToOffVM.SELECT_INDEX).ToString();
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, false);
                    break;
                // CCT: this casts "Physical CCT" to CCTControlVM rather than
                // DimToWarmCCTControlVM. The DTW and CH2 fade values are written from their stored
                // Values, not from controls.
                case 0:
                    GetTWWriteContent(writeReadArray);
                    var twColourToOffVM = (ComboControlVM)GetUserControlVM(colourDimmingToOffProperty.Name);
                    colourDimmingToOffProperty.Value = Convert.ToUInt32(twColourToOffVM.SELECT_INDEX).ToString();
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, false);
                    AddWriteArray(writeReadArray, ch2FadeProperty);
                    AddWriteArray(writeReadArray, intensityRatioProperty);
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty);
                    break;
            }
        }

        /// <summary>
        /// This is the stored-value counterpart of the overload above and fills the ReadWriteArray
        /// field. Only index 1 touches the UI, through GetDTWWriteContent(). The other indices
        /// write what the constructors put into the properties.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            switch (SelectIndex)
            {
                case 3:
                    break;
                // These are the same properties as index 2 in the list overload, except that the
                // solo-channel bits come before colour-to-off and the CH2 fade is the stored key,
                // not a combo choice.
                case 2:
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty);
                    if (soloChanDisableConfigurable)
                    {
                        for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                        {
                            AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i]);
                        }
                    }
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty);
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty);
                    AddWriteArray(ReadWriteArray, ch2FadeProperty, false);
                    break;
                // Despite taking its CCT limits from the view model, every other value here is the
                // stored one, with the false flag on all but the CH2 fade.
                case 1:
                    GetDTWWriteContent();
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, false);
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, false);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, false);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, false);
                    AddWriteArray(ReadWriteArray, ch2FadeProperty);
                    break;
                // GetTWWriteContent() adds the stored CCT limits without looking at any view
                // model.
                case 0:
                    GetTWWriteContent();
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, false);
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty);
                    AddWriteArray(ReadWriteArray, ch2FadeProperty);
                    break;
            }
        }

        /// <summary>
        /// Adds the solo-channel bits for each active channel when they are configurable, then the
        /// four CCT limits as they are currently stored.
        /// </summary>
        private void GetTWWriteContent()
        {
            if (soloChanDisableConfigurable)
            {
                for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                {
                    AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i]);
                }
            }

            AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
            AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// Like GetTWWriteContent() but first copies the four limits from the "Physical CCT" view
        /// model. That control must exist, as it does after InitSelectDriverParameter(1).
        /// </summary>
        private void GetDTWWriteContent()
        {
            if (soloChanDisableConfigurable)
            {
                for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                {
                    AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i]);
                }
            }
            // The cast requires the registered view model to be a DimToWarmCCTControlVM. The CCT
            // path casts to CCTControlVM instead.
            var vm = (DimToWarmCCTControlVM)GetUserControlVM("Physical CCT");
            physicalWarmestProperty.Value = vm.PHY_WARM_VALUE.ToString();
            physicalCoolestProperty.Value = vm.PHY_COOL_VALUE.ToString();
            logicalCoolestProperty.Value = vm.LOGIC_COOL_VALUE.ToString();
            logicalWarmestProperty.Value = vm.LOGIC_WARM_VALUE.ToString();


            AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
            AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// This is the list-based form of GetTWWriteContent(). It also copies the four limits from
        /// the "Physical CCT" view model before adding them.
        /// </summary>
        private void GetTWWriteContent(List<HandleRWContent> writeReadArray)
        {
            if (soloChanDisableConfigurable)
            {
                for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                {
                    AddWriteArray(writeReadArray, soloChSettingPropertyArray[i]);
                }
            }
            // The result depends on which "Physical CCT" registration the key lookup finds,
            // because index 0 and index 1 each build one.
            var vm = (CCTControlVM)GetUserControlVM("Physical CCT");
            physicalWarmestProperty.Value = vm.PHY_WARM_VALUE.ToString();
            physicalCoolestProperty.Value = vm.PHY_COOL_VALUE.ToString();
            logicalCoolestProperty.Value = vm.LOGIC_COOL_VALUE.ToString();
            logicalWarmestProperty.Value = vm.LOGIC_WARM_VALUE.ToString();

            AddWriteArray(writeReadArray, physicalWarmestProperty, false);
            AddWriteArray(writeReadArray, physicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// This is the list-based form of GetDTWWriteContent(), identical except for the target
        /// list.
        /// </summary>
        private void GetDTWWriteContent(List<HandleRWContent> writeReadArray)
        {
            if (soloChanDisableConfigurable)
            {
                for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                {
                    AddWriteArray(writeReadArray, soloChSettingPropertyArray[i]);
                }
            }
            var vm = (DimToWarmCCTControlVM)GetUserControlVM("Physical CCT");
            physicalWarmestProperty.Value = vm.PHY_WARM_VALUE.ToString();
            physicalCoolestProperty.Value = vm.PHY_COOL_VALUE.ToString();
            logicalCoolestProperty.Value = vm.LOGIC_COOL_VALUE.ToString();
            logicalWarmestProperty.Value = vm.LOGIC_WARM_VALUE.ToString();


            AddWriteArray(writeReadArray, physicalWarmestProperty, false);
            AddWriteArray(writeReadArray, physicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// Fills the driver part of the write list from the live controls. It first takes the curve
        /// and minimum level, then dimming-to-minimum, the three voltages, the three phases and the
        /// CH1 fade. It then handles constant voltage and finally the strategy-specific properties.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            // The curve index comes from a base-class helper and chooses below how the
            // minimum-level percent is turned into its stored value.
            int tempCurveValue = GetDimmingCurveIndex();
            ch1CurveProperty.Value = tempCurveValue.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty, false);
            var vm1 = (NumberControlVM)GetUserControlVM("CH1 Minimum Level");
            decimal value1 = vm1.VALUE;
            int minLevelStoreValue;
            // The percent from the "CH1 Minimum Level" control is converted to a stored integer by
            // the DimmingValue helper for the chosen curve: logarithmic for 0, linear otherwise.
            if (tempCurveValue == 0)
            {
                minLevelStoreValue = DimmingAction.DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(value1));
            }
            else
            {
                minLevelStoreValue = DimmingAction.DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(value1));
            }
            // The control is reset to the stored value divided by 10, so the UI shows the level
            // that is actually written. For example, a stored 25 shows as 2.5.
            vm1.VALUE = Convert.ToDecimal(minLevelStoreValue / 10.0);

            ch1MinLevelProperty.Value = minLevelStoreValue.ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty, false);
            var dimmingToMinControl = (ComboControlVM)GetUserControlVM(dimmingToMinProperty.Name);
            dimmingToMinProperty.Value = Convert.ToUInt32(dimmingToMinControl.SELECT_INDEX).ToString();
            AddWriteArray(writeReadArray, dimmingToMinProperty, false);

            var vm2 = (NumberControlVM)GetUserControlVM(ch1MaxVoltageProperty.Name);
            decimal value2 = vm2.VALUE;
            // Volts are turned back into tenths and then into a byte: 10.0 V gives 100, and 1.5 V
            // gives 15. Convert.ToByte rounds, and it throws OverflowException for results above
            // 255.
            decimal value2Decimal = value2 * 10;
            ch1MaxVoltageProperty.Value = Convert.ToByte(value2Decimal).ToString();
            AddWriteArray(writeReadArray, ch1MaxVoltageProperty, false);
            var vm3 = (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name);
            decimal value3 = vm3.VALUE;
            decimal value3Decimal = value3 * 10;

            ch1OnVoltageProperty.Value = Convert.ToByte(value3Decimal).ToString();
            AddWriteArray(writeReadArray, ch1OnVoltageProperty, false);
            var vm4 = (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name);
            decimal value4 = vm4.VALUE;
            decimal value4Decimal = value4 * 10;

            ch1OffVoltageProperty.Value = Convert.ToByte(value4Decimal).ToString();
            AddWriteArray(writeReadArray, ch1OffVoltageProperty, false);

            #region Traic

            // Phase values are written as the decimal's string, for example "44". The lookups need
            // the collection built by InitPhaseLimit.
            var vmPhaseMax = (NumberControlVM)GetUserControlVM(ch1MaxPhaseProperty.Name);
            decimal valuePhaseMax = vmPhaseMax.VALUE;
            ch1MaxPhaseProperty.Value = valuePhaseMax.ToString();
            AddWriteArray(writeReadArray, ch1MaxPhaseProperty, false);
            var vmPhaseOn = (NumberControlVM)GetUserControlVM(ch1OnPhaseProperty.Name);
            decimal valuePhaseOn = vmPhaseOn.VALUE;
            ch1OnPhaseProperty.Value = valuePhaseOn.ToString();
            AddWriteArray(writeReadArray, ch1OnPhaseProperty, false);
            var vmPhaseOff = (NumberControlVM)GetUserControlVM(ch1OffPhaseProperty.Name);
            decimal valuePhaseOff = vmPhaseOff.VALUE;
            ch1OffPhaseProperty.Value = valuePhaseOff.ToString();
            AddWriteArray(writeReadArray, ch1OffPhaseProperty, false);
            #endregion

            // Passing SelectIndex picks the "Ch1 Fade Time" combo of the active strategy, since
            // indices 0 to 3 each have one. The chosen position is mapped back to its key.
            var control = (ComboControlVM)GetUserControlVM("Ch1 Fade Time", SelectIndex);
            string temp = fadeTimeCollection.Keys.ToList()[control.SELECT_INDEX];
            ch1FadeProperty.Value = temp;
            AddWriteArray(writeReadArray, ch1FadeProperty, false);

            short maxValue = Convert.ToInt16(constantVoltageMaxValue.Value);
            short minValue = Convert.ToInt16(constantVoltageMinValue.Value);

            // This matches the test in InitConstantVoltage. When min < max, the enable flag comes
            // from the combo index mapped through disable0Enable1 and the voltage from the "CV
            // Voltage" text. Otherwise the stored values are written with the two-argument
            // AddWriteArray.
            if (minValue < maxValue)
            {
                int indexFlags = GetConstantVolFlagIndex();

                string tempFlags = disable0Enable1.Keys.ToList()[indexFlags];
                constantVolFlagProperty.Value = tempFlags;

                AddWriteArray(writeReadArray, constantVolFlagProperty, false);

                TextControlVM tempVM = (TextControlVM)GetUserControlVM("CV Voltage");
                string value = tempVM.Value;
                // The text is read as volts and stored multiplied by 100, so "24" becomes "2400".
                // Text that is not a number throws FormatException.
                constantVolProperty.Value = (Convert.ToDouble(value) * 100).ToString();

                AddWriteArray(writeReadArray, constantVolProperty, false);
            }
            else
            {
                // No "CV Voltage" control exists in this branch, so the values set by the
                // constructor are written.
                AddWriteArray(writeReadArray, constantVolFlagProperty);
                AddWriteArray(writeReadArray, constantVolProperty);
            }

            // The strategy-specific writes always come last, after the shared driver values.
            AddSelectDimmingStrategy(writeReadArray);

        }

        /// <summary>
        /// Builds the full write request from the UI, in this order: platform content, then
        /// validated channel currents, then driver content. It returns the list together with the
        /// five bank layouts, the SAP property and the driver type. An out-of-range current throws
        /// ArgumentException before anything is returned.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            HandleRWContent Sap = SettingControlBase.firmwareSapNumber;
            string driverTypeByDimmingTactics = GetDriverTypeByDimmingStrategy().ToString();
            List<HandleRWContent> writeReadArray = new List<HandleRWContent>();

            // The base class adds the platform properties first, so they lead the write list.
            AddPlatformWriteContent(writeReadArray);

            //current
            UpdateCurrentProperty(writeReadArray);

            AddDriverWriteContent(writeReadArray);


            // Banks are listed in order 0 to 4. Bank 0 comes from the base class, and Banks 1 to 4
            // are the contiguous ranges declared at the top.
            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            bankConfigureArray.Add(bank0Configure);
            bankConfigureArray.Add(bank1Configure);
            bankConfigureArray.Add(bank2Configure);
            bankConfigureArray.Add(bank3Configure);
            bankConfigureArray.Add(bank4Configure);
            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = Sap;
            configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingTactics;
            configureReadWrite.WriteReadArray = writeReadArray;
            // This is always false here, no matter what soloChanDisableConfigurable says. The
            // solo-channel bits may still be added to the list by the strategy methods.
            configureReadWrite.SoloChanConfigurable = false;
            return configureReadWrite;
        }

        /// <summary>
        /// Checks each active channel's current from currentVMArray against the base minimum and
        /// maximum, copies it into the property and adds it to the given list.
        /// </summary>
        protected void UpdateCurrentProperty(List<HandleRWContent> handleRWContentArray)
        {
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);
            for (int index = 0; index < channelCount; index++)
            {
                // The bounds are inclusive. With a minimum of 100 and maximum of 700, 100 and 700
                // pass and 99 throws. The exception stops the whole write generation.
                if (currentVMArray[index].CURRENT < Convert.ToUInt16(minimumCurrent.Value) ||
                 currentVMArray[index].CURRENT > Convert.ToUInt16(maximumCurrent.Value))
                {
                    throw new ArgumentException("\r\nChannel " + (index + 1) + " current should between " +
                        (Convert.ToUInt16(minimumCurrent.Value)).ToString() + " and " + (Convert.ToUInt16(maximumCurrent.Value)) + ".");
                }
                // The property is updated only after its check passes, so a failing channel keeps
                // its earlier value. Channels checked before it have already been added.
                channelCurrentPropertyArray[index].Value = currentVMArray[index].CURRENT.ToString();
                AddWriteArray(handleRWContentArray, channelCurrentPropertyArray[index], false);
            }
        }

        /// <summary>
        /// This is the stored-value form. It checks the current strings already in
        /// channelCurrentPropertyArray, not the view models, and adds them to ReadWriteArray.
        /// </summary>
        protected override void UpdateCurrentProperty()
        {
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);
            for (int index = 0; index < channelCount; index++)
            {
                // The values are parsed as Int16, so a stored current above 32767 would throw
                // OverflowException from Convert rather than the range ArgumentException.
                if (Convert.ToInt16(channelCurrentPropertyArray[index].Value) < Convert.ToInt16(minimumCurrent.Value) ||
                Convert.ToInt16(channelCurrentPropertyArray[index].Value) > Convert.ToInt16(maximumCurrent.Value))
                {
                    throw new ArgumentException("\r\nChannel " + (index + 1) + " current should between " +
                        minimumCurrent.Value + " and " + maximumCurrent.Value);
                }
                AddWriteArray(ReadWriteArray, channelCurrentPropertyArray[index], false);
            }

        }

        /// <summary>
        /// Builds a write request that copies back the values the constructor loaded, without
        /// reading the driver controls. Only the DTW strategy path reads its CCT view model. The
        /// driver type string is fixed at "uncertain".
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            HandleRWContent Sap = SettingControlBase.firmwareSapNumber;
            // Unlike GenerateWriteArray, this does not call GetDriverTypeByDimmingStrategy.
            string driverTypeByDimmingTactics = "uncertain";


            // ReadWriteArray is a shared field. The methods called below append to it, so it must
            // be reset here before each generation, or entries from an earlier call would be kept.
            ReadWriteArray = new List<HandleRWContent>();

            AddPlatformWriteContent();

            //current
            UpdateCurrentProperty();

            AddDriverWriteContentFromReadSetting();

            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            bankConfigureArray.Add(bank0Configure);
            bankConfigureArray.Add(bank1Configure);
            bankConfigureArray.Add(bank2Configure);
            bankConfigureArray.Add(bank3Configure);
            bankConfigureArray.Add(bank4Configure);
            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = Sap;
            configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingTactics;
            configureReadWrite.WriteReadArray = ReadWriteArray;
            configureReadWrite.SoloChanConfigurable = false;
            return configureReadWrite;
        }

        /// <summary>
        /// This is the stored-value counterpart of AddDriverWriteContent. It writes the same driver
        /// properties in the same order but takes each Value as it is, with no conversion from
        /// controls.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            AddWriteArray(ReadWriteArray, ch1CurveProperty, false);
            AddWriteArray(ReadWriteArray, ch1MinLevelProperty, false);

            AddWriteArray(ReadWriteArray, dimmingToMinProperty, false);
            AddWriteArray(ReadWriteArray, ch1MaxVoltageProperty, false);
            AddWriteArray(ReadWriteArray, ch1OnVoltageProperty, false);
            AddWriteArray(ReadWriteArray, ch1OffVoltageProperty, false);

            AddWriteArray(ReadWriteArray, ch1MaxPhaseProperty, false);
            AddWriteArray(ReadWriteArray, ch1OnPhaseProperty, false);
            AddWriteArray(ReadWriteArray, ch1OffPhaseProperty, false);

            AddWriteArray(ReadWriteArray, ch1FadeProperty, false);

            // Uses the same min < max choice as the UI path. Both branches write the stored flag
            // and voltage, and they differ only in which AddWriteArray form is used.
            short maxValue = Convert.ToInt16(constantVoltageMaxValue.Value);
            short minValue = Convert.ToInt16(constantVoltageMinValue.Value);

            if (minValue < maxValue)
            {
                AddWriteArray(ReadWriteArray, constantVolFlagProperty, false);
                AddWriteArray(ReadWriteArray, constantVolProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, constantVolFlagProperty);
                AddWriteArray(ReadWriteArray, constantVolProperty);
            }

            // This is the parameterless AddSelectDimmingStrategy, which writes into
            // ReadWriteArray.
            AddSelectDimmingStrategy();
        }


    }
}
