/*
 * Presents and saves the settings of a 0-10V driver whose memory is laid out in five banks. One
 * constructor loads every setting by name from a saved ConfigureReadWrite and the other reads raw
 * bytes from an RWBankInfo, clamping several of them into range; both then build the shared
 * general controls (Init0To10V) and one control set per dimming strategy in
 * SelectSettingCollection[0..3]. SelectIndex, the current strategy, decides which set is shown,
 * rebuilt and written back. GenerateWriteArray gathers platform, current and driver content into a
 * new list: AddDriverWriteContent reads values back from the control view-models, converts them to
 * stored units, and finishes with AddSelectDimmingStrategy for the strategy-specific fields.
 * AddDriverWriteContentFromReadSetting instead appends the values as they were loaded into
 * ReadWriteArray.
 */
using System.Collections.Generic;
using System.Linq;
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using static Ellatro.TouchSetting.Help.Configure;
using Ellatro.TouchSetting.Setting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using DimmingAction;
using System;

namespace Ellatro.TouchSetting.Setting
{
    public class SettingControl0To10V2Ch05Banks2Ch4 : SettingControl05BanksFor2ChAnd4Ch
    {
        /// <summary>
        /// Maps stored strategy codes to combo labels. The code relies on the key order: a combo
        /// index is turned back into a stored code with Keys.ToList()[index], so the keys must stay
        /// in the order "0" to "3" for the index to equal the code.
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc = new Dictionary<string, string>()
           {
               { "0", "Tunable White" },
               { "1", "Dim to Warm" },
               { "2", "Dual 0-10V Dimming" },
               { "3", "Solo 0-10V Dimming" },
           };

        /// <summary>
        /// Stored curve byte to label; the combo index is written back as the stored value, so 0
        /// means Logarithmic and 1 Linear. The bank constructor replaces any byte above 1 with 0.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>()
           {
               { "0", "Logarithmic" },
               { "1", "Linear" },
           };

        /// <summary>
        /// Stored fade code to milliseconds, where each code is code × 50 ms (code 3 is 150 ms,
        /// code 32 is 1600 ms). Combos select by position, so code "10" (500 ms) is index 7;
        /// InitFadeTime looks the stored code up with IndexOf and the write path maps the chosen
        /// index back to its key.
        /// </summary>
        private Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>()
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
               { "32", "1600" },
           };

        /// <summary>
        /// Choices for the standard curve setting; they are shown only when the stored value is 0
        /// or 1, see standardCurveEnableValid.
        /// </summary>
        private Dictionary<string, string> StandardCurveCollection = new Dictionary<string, string>()
           {
               { "0", "MinLevel=0.5%" },
               { "1", "MinLevel=0.1%" },
            };


        /// <summary>
        /// Combo index equals the stored value: index 0 writes "0", index 1 writes "1".
        /// </summary>
        private Dictionary<string, string> DimmingToMinCollection = new Dictionary<string, string>()
           {
               { "0", "Disable" },
               { "1", "Enable" },
           };

        /// <summary>
        /// Same index-to-value rule as DimmingToMinCollection, used for the colour-dimming-to-off
        /// combo in the Tunable White and Dim to Warm sets.
        /// </summary>
        private Dictionary<string, string> ColourToOffCollection = new Dictionary<string, string>()
           {
               { "0", "Disable" },
               { "1", "Enable" },
           };

        /// <summary>
        /// Each HandleRWContent descriptor takes its name, bank, address, length and type from
        /// SettingConfig under one key. Convert.ToInt16 throws a FormatException if the configured
        /// text is not numeric. In C# these field initializers run before the base constructor, so
        /// the descriptors already exist when it runs.
        /// </summary>
        private HandleRWContent dimmingStrategyProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "Type")
        };

        /// <summary>
        /// Curve selector byte: 0 Logarithmic, 1 Linear.
        /// </summary>
        private HandleRWContent ch1CurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "Type")
        };

        /// <summary>
        /// Minimum level stored in tenths of a percent: the bank constructor keeps it in 1..1000
        /// and Init0To10V divides by 10, so 5 is shown as 0.5%.
        /// </summary>
        private HandleRWContent ch1MinLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Type")
        };

        /// <summary>
        /// Upper input voltage in tenths of a volt; InitVoltageLimit divides by 10 (95 shows as 9.5
        /// V) and AddDriverWriteContent multiplies back.
        /// </summary>
        private HandleRWContent ch1MaxVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "Type")
        };

        /// <summary>
        /// On threshold in tenths of a volt; the bank constructor caps it at 20 (2.0 V), the top of
        /// the UI range.
        /// </summary>
        private HandleRWContent ch1OnVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "Type")
        };

        /// <summary>
        /// Off threshold in tenths of a volt, capped at 20 by the bank constructor.
        /// </summary>
        private HandleRWContent ch1OffVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "Type")
        };

        /// <summary>
        /// Channel 1 fade code, a key of fadeTimeCollection.
        /// </summary>
        private HandleRWContent ch1FadeProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "Type")
        };

        /// <summary>
        /// Channel 2 fade code. Only the Dual strategy shows and writes a chosen value for it; the
        /// other strategies pass the held value through.
        /// </summary>
        private HandleRWContent ch2FadeProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "Type")
        };

        /// <summary>
        /// Intensity ratio as a byte 0..255, shown as a whole percent (value × 100 / 255) and
        /// written back as percent × 255 / 100.
        /// </summary>
        private HandleRWContent intensityRatioProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "Type")
        };

        /// <summary>
        /// Dim-to-warm warmest level in tenths of a percent; the bank constructor replaces 0 or
        /// values above 1000 with 1.
        /// </summary>
        private HandleRWContent dtwWarmLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("DTW_WORM_LEVEL_PERCENT", "Type")
        };

        /// <summary>
        /// Dim-to-warm coolest level in tenths of a percent; the bank constructor replaces 0 or
        /// values above 1000 with 1000 (100%).
        /// </summary>
        private HandleRWContent dtwCoolLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("DTW_COOL_LEVEL_PERCENT", "Type")
        };

        /// <summary>
        /// Unlike most descriptors, this one and the two below also read a ReadOnly flag;
        /// bool.Parse throws unless the configured text is "True" or "False" in any letter case.
        /// </summary>
        private HandleRWContent standardCurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", "Type"),
            ReadOnly = bool.Parse(SettingConfig.Get2_4CHSettingValue("NON_STANDARD_CURVE", "ReadOnly"))
        };
        /// <summary>
        /// Set by Init0To10V: true only when the held standard curve value is 0 or 1. When false,
        /// no combo is built and AddDriverWriteContent passes the held value through instead of
        /// reading a selection.
        /// </summary>
        private bool standardCurveEnableValid;

        private HandleRWContent dimmingToMinProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "Type"),
            ReadOnly = bool.Parse(SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "ReadOnly"))
        };

        private HandleRWContent colourDimmingToOffProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "Type"),
            ReadOnly = bool.Parse(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "ReadOnly"))
        };


        /// <summary>
        /// Loads every setting by name from a saved configuration. Apart from the strategy, the
        /// values are taken as stored, without the range checks the bank constructor applies.
        /// </summary>
        public SettingControl0To10V2Ch05Banks2Ch4(ConfigureReadWrite configureReadWrite) :
             base(configureReadWrite)
        {
            // Dimming Strategy Property
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite,
                dimmingStrategyProperty.Name);
            // Convert.ToInt32 parses the stored text; non-numeric text throws a FormatException
            // here.
            var index = Convert.ToInt32(dimmingStrategyProperty.Value);
            // Values outside the range fall back to 1 (Dim to Warm). dimmingStrategyDesc has only
            // keys "0" to "3".
            if (index < 0 || index > 3)
                index = 1;

            // SelectIndex has to be set before Init0To10V and InitCurrentIconState, which both
            // read it.
            SelectIndex = index;

            // Writes the corrected code back, so an out-of-range stored value such as "7" becomes
            // "1" and the later Equals("1") test sees the corrected code.
            dimmingStrategyProperty.Value = index.ToString();

            // Ch1 Curve Property
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite,
                ch1CurveProperty.Name);

            // Ch1 Min Level Property
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite,
                ch1MinLevelProperty.Name);

            // Max Voltage Property
            ch1MaxVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1MaxVoltageProperty.Name);
            // On Voltage Property
            ch1OnVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1OnVoltageProperty.Name);
            // Off Voltage Property
            ch1OffVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1OffVoltageProperty.Name);

            // Physical Warmest Property
            physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite,
                physicalWarmestProperty.Name);

            // Physical Coolest Property
            physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite,
                physicalCoolestProperty.Name);

            // Logical Warmest Property
            logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite,
                logicalWarmestProperty.Name);

            // Logical Coolest Property
            logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite,
                logicalCoolestProperty.Name);

            // intensityRatioProperty
            intensityRatioProperty.Value = GetConfigureValue(configureReadWrite,
                intensityRatioProperty.Name);


            dtwWarmLevelProperty.Value = GetConfigureValue(configureReadWrite,
                dtwWarmLevelProperty.Name);

            dtwCoolLevelProperty.Value = GetConfigureValue(configureReadWrite,
                dtwCoolLevelProperty.Name);

            // Ch1 Fade Property
            ch1FadeProperty.Value = GetConfigureValue(configureReadWrite,
                ch1FadeProperty.Name);

            // Ch2 Fade Property
            ch2FadeProperty.Value = GetConfigureValue(configureReadWrite,
                ch2FadeProperty.Name);

            // Aux Mode Property
            var auxModeConfigureValue = GetConfigureValue(configureReadWrite,
                auxOutputProperty.Name);

            // Kept as text like every other property value.
            auxOutputProperty.Value = auxModeConfigureValue.ToString();

            // standardCurveProperty
            standardCurveProperty.Value = GetConfigureValue(configureReadWrite,
                standardCurveProperty.Name);

            // dimmingToMinProperty
            dimmingToMinProperty.Value = GetConfigureValue(configureReadWrite,
                dimmingToMinProperty.Name);

            // colourDimmingToOffProperty
            colourDimmingToOffProperty.Value = GetConfigureValue(configureReadWrite,
                colourDimmingToOffProperty.Name);

            // One control dictionary per strategy, indexed by SelectIndex. They must exist before
            // InitSelectDriverParameter adds to them.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[4]
           {
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>()
           };

            // Builds the general controls from the values loaded above, so every property read
            // there must already hold a value.
            Init0To10V();

            // The build order of strategies 0 and 1 depends on the stored code: when it is "1",
            // strategy 1's controls are built first; otherwise strategy 0's are.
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


            // Strategies 2 and 3 are always built after 0 and 1, so all four sets exist and a
            // later strategy switch only has to rebuild the chosen one.
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);
            // Applies the loaded strategy to the icon state once every control set exists.
            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Reads each setting straight from bank memory by bank number and address, then clamps
        /// values that the controls could not show.
        /// </summary>
        public SettingControl0To10V2Ch05Banks2Ch4(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo)
        {
            // Product name
            driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));

            //Dimming Strategy Property
            var index = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo,
                dimmingStrategyProperty.Address);
            // A byte cannot be negative, so only values above 3 are replaced by 1 (Dim to Warm).
            if (index < 0 || index > 3)
                index = 1;
            // A byte above 3 has already been replaced, so SelectIndex is in 0..3.
            SelectIndex = index;
            dimmingStrategyProperty.Value = index.ToString();

            // Ch1 Curve Property
            byte ch1CurvePropertyValue = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            // Only 0 and 1 are valid curve values.
            if (ch1CurvePropertyValue > 1)
            {
                // Falls back to 0, which is Logarithmic in curveCollection.
                ch1CurvePropertyValue = 0x00;
            }
            ch1CurveProperty.Value = ch1CurvePropertyValue.ToString();

            // Ch1 Min Level Property
            ushort ch1MinLevelPropertyValue = rwBankInfo.ReadUInt16Value(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            // The value is unsigned, so "<= 0" only catches 0; both 0 and anything above 1000
            // (100.0%) become 1, which is 0.1%.
            if (ch1MinLevelPropertyValue > 1000 || ch1MinLevelPropertyValue <= 0)
            {
                // Example: a stored 1200 becomes 1, shown as 0.1% by Init0To10V.
                ch1MinLevelPropertyValue = 0x01;
            }
            ch1MinLevelProperty.Value = ch1MinLevelPropertyValue.ToString();

            // Max Voltage Property
            byte voltageValue = rwBankInfo.ReadByteValue(ch1MaxVoltageProperty.BankNo, ch1MaxVoltageProperty.Address);
            // 100 tenths is 10.0 V, the top of the Upper voltage range.
            if (voltageValue > 100)
            {
                // Example: a byte of 255 is shown as 10.0 V rather than 25.5 V.
                voltageValue = 100;
            }
            // Stored as text in tenths of a volt, e.g. "95".
            ch1MaxVoltageProperty.Value = voltageValue.ToString();

            // On Voltage Property
            voltageValue = rwBankInfo.ReadByteValue(ch1OnVoltageProperty.BankNo, ch1OnVoltageProperty.Address);
            // 20 tenths is 2.0 V, the upper bound of the On voltage control.
            if (voltageValue > 20)
            {
                // Only the top end is clamped; smaller values pass through unchanged.
                voltageValue = 20;
            }
            // Example: a raw 15 becomes "15", which InitVoltageLimit shows as 1.5 V.
            ch1OnVoltageProperty.Value = voltageValue.ToString();

            // Off Voltage Property
            voltageValue = rwBankInfo.ReadByteValue(ch1OffVoltageProperty.BankNo, ch1OffVoltageProperty.Address);
            // The Off voltage uses the same 20-tenths cap as the On voltage.
            if (voltageValue > 20)
            {
                // Only values above 20 are replaced.
                voltageValue = 20;
            }
            // Stored as text in tenths of a volt.
            ch1OffVoltageProperty.Value = voltageValue.ToString();

            // Physical Warmest Property
            var physicalWarmestValue = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo,
                physicalWarmestProperty.Address);

            // CCT values are kept as read, with no range check.
            physicalWarmestProperty.Value = physicalWarmestValue.ToString();

            // Physical Coolest Property
            var physicalCoolestValue = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo,
                physicalCoolestProperty.Address);
            // Kept as read.
            physicalCoolestProperty.Value = physicalCoolestValue.ToString();

            // Logical Warmest Property
            var logicalWarmestValue = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo,
                logicalWarmestProperty.Address);

            // Kept as read.
            logicalWarmestProperty.Value = logicalWarmestValue.ToString();

            // Logical Coolest Property
            var logicalCoolestValue = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo,
                logicalCoolestProperty.Address);

            // Kept as read.
            logicalCoolestProperty.Value = logicalCoolestValue.ToString();

            // intensityRatioProperty
            var intensityRatioValue = rwBankInfo.ReadByteValue(intensityRatioProperty.BankNo,
                intensityRatioProperty.Address);
            // Kept as the raw byte; InitIntensityRatio converts it to a percent for display.
            intensityRatioProperty.Value = intensityRatioValue.ToString();

            // dtwWarmLevelProperty
            var dtwWarmLevelValue = rwBankInfo.ReadUInt16Value(dtwWarmLevelProperty.BankNo,
                dtwWarmLevelProperty.Address);
            // The value is unsigned, so only 0 or values above 1000 are replaced.
            if (dtwWarmLevelValue > 1000 || dtwWarmLevelValue <= 0)
            {
                // Falls back to 1, i.e. 0.1%.
                dtwWarmLevelValue = 0x01;
            }
            // Text in tenths of a percent, e.g. "300" for 30.0%.
            dtwWarmLevelProperty.Value = dtwWarmLevelValue.ToString();

            // dtwCoolLevelProperty
            var dtwCoolLevelValue = rwBankInfo.ReadUInt16Value(dtwCoolLevelProperty.BankNo,
                dtwCoolLevelProperty.Address);
            // Same validity rule as the warm level, but the fallback is the top value.
            if (dtwCoolLevelValue > 1000 || dtwCoolLevelValue <= 0)
            {
                // Falls back to 1000, i.e. 100.0%.
                dtwCoolLevelValue = 1000;
            }
            // Text in tenths of a percent.
            dtwCoolLevelProperty.Value = dtwCoolLevelValue.ToString();

            // Ch1 Fade Property
            var ch1FadeValue = rwBankInfo.ReadByteValue(ch1FadeProperty.BankNo,
                ch1FadeProperty.Address);

            // Codes 0..2 become 3 (150 ms) and codes above 32 become 32 (1600 ms), so the result
            // is always a key of fadeTimeCollection and InitFadeTime's IndexOf finds it.
            if (ch1FadeValue <= 2)
                ch1FadeValue = 3;
            else if (ch1FadeValue > 32)
                ch1FadeValue = 32;

            // Example: a raw 10 is held as "10" and selects the 500 ms entry.
            ch1FadeProperty.Value = ch1FadeValue.ToString();

            // Ch2 Fade Property
            var ch2FadeValue = rwBankInfo.ReadByteValue(ch2FadeProperty.BankNo,
                ch2FadeProperty.Address);

            // Same clamping to the 3..32 fade code range as channel 1.
            if (ch2FadeValue <= 2)
                ch2FadeValue = 3;
            else if (ch2FadeValue > 32)
                ch2FadeValue = 32;

            // Held as text matching a fadeTimeCollection key.
            ch2FadeProperty.Value = ch2FadeValue.ToString();

            // Aux Mode Property
            var auxModeValue = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo,
                auxOutputProperty.Address);
            // Kept as read; the aux combo is only built when SupportEnableAuxFunction allows it.
            auxOutputProperty.Value = auxModeValue.ToString();

            // One control dictionary per strategy, as in the other constructor; it must exist
            // before the InitSelectDriverParameter calls below.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[4]
           {
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>()
           };

            // Not clamped here: Init0To10V decides whether the value is shown, and a value other
            // than 0 or 1 is passed through on write.
            standardCurveProperty.Value = rwBankInfo.ReadByteValue(standardCurveProperty.BankNo,
                standardCurveProperty.Address).ToString();

            // Held as read and used directly as the combo selection in SetDimmingToMinCurveIcon.
            dimmingToMinProperty.Value = rwBankInfo.ReadByteValue(dimmingToMinProperty.BankNo,
                dimmingToMinProperty.Address).ToString();

            // Held as read; SetColorToOffCurveIcon uses it as the combo selection.
            colourDimmingToOffProperty.Value = rwBankInfo.ReadByteValue(colourDimmingToOffProperty.BankNo, colourDimmingToOffProperty.Address).ToString();

            // Builds the general controls once every property above holds a value.
            Init0To10V();

            // Same ordering as the other constructor: strategy 1 is built before 0 when the loaded
            // code is "1".
            if (dimmingStrategyProperty.Value.Equals("1"))
            {
                // Builds strategy 1's controls first.
                InitSelectDriverParameter(1);
                // Then strategy 0's.
                InitSelectDriverParameter(0);
            }
            else
            {
                // Otherwise strategy 0 is built first.
                InitSelectDriverParameter(0);
                // Then strategy 1's.
                InitSelectDriverParameter(1);
            }


            // Strategies 2 and 3 are always built after 0 and 1.
            InitSelectDriverParameter(2);
            // After this all four control sets exist.
            InitSelectDriverParameter(3);
            // Applies the loaded strategy once every set exists.
            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Rebuilds the strategy-independent controls from the current property values. It is
        /// called from both constructors and again after each strategy change, so everything it
        /// adds must be cleared from GeneralSettingCollection before it runs again.
        /// </summary>
        private void Init0To10V()
        {
            // The current strategy index chooses which entry of dimmingStrategyDesc the strategy
            // combo shows.
            int selectIndex = SelectIndex;

            // Builds the strategy combo from the current index and the code-to-label map.
            SetDriverTypePropertyIcon(selectIndex, dimmingStrategyDesc);

            // A stored standard curve other than 0 or 1 is not shown and is passed through on write.
            ushort standardCurve = Convert.ToUInt16(standardCurveProperty.Value);
            // Example: a held value of "2" gives false, so no combo is built and the raw 2 is
            // written back unchanged.
            standardCurveEnableValid = standardCurve == 0 || standardCurve == 1;
            // When the value is valid, the combo is shown and AddDriverWriteContent later reads
            // its selection.
            if (standardCurveEnableValid)
            {
                // The stored value (0 or 1) is also the combo selection.
                SetStandardCurveIcon(standardCurve, StandardCurveCollection);
            }

            // The held value is used directly as the combo selection, 0 for Disable and 1 for
            // Enable.
            SetDimmingToMinCurveIcon(Convert.ToUInt16(dimmingToMinProperty.Value), DimmingToMinCollection);

            // The stored curve byte is also the combo index in curveCollection.
            int curvePropertyValueIndex = Convert.ToInt32(ch1CurveProperty.Value);
            // Builds the curve combo from that index.
            SetCurvePropertyIcon(curvePropertyValueIndex, curveCollection);

            // Converts tenths of a percent to a percent: a stored 5 becomes 0.5.
            double Ch1MinLevelPercent = Convert.ToDouble(ch1MinLevelProperty.Value) / 10D;
            // Builds the CH1 minimum level control from that percent, passing 100 and 0.1 as its
            // other two arguments.
            SetMinLevelPropertyIcon10V(Convert.ToDecimal(Ch1MinLevelPercent), Convert.ToDecimal(100),
                Convert.ToDecimal(0.1));
            // The aux output control is only added when SupportEnableAuxFunction allows it;
            // AddDriverWriteContent checks the same condition before reading it back.
            if (SupportEnableAuxFunction())
            {
                // Adds the aux output control.
                EnableAux();
            }
            // Builds the current controls last.
            InitCurrent();
        }
        /// <summary>
        /// Keeps the dim-to-warm warmest level from starting below the CH1 minimum level whenever
        /// the minimum level control changes.
        /// </summary>
        protected override void numericUpDown_ValueChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Looks the control up by display key with -1 as the collection index; the same key is
            // read again in AddDriverWriteContent.
            NumberControlVM level0_1Ch1MinLevelPercent =
                (NumberControlVM)GetUserControlVM("CH1 Minimum Level", -1);

            // Only acts when the DTW Level view-model is present in the collection at index 1;
            // otherwise nothing changes.
            if (IsUserControlVMIncluded("DTW Level", 1))
            {
                // The view-model that InitDTWLevel registers under "DTW Level".
                var dimmingWarmCCTLevelControlVm =
                    (TwoNumberControlVM)GetUserControlVM("DTW Level", 1);

                // The warmest number control, found by the key InitDTWLevel gives it.
                NumberUpDownControl dtwWarmLevel =
                    (NumberUpDownControl)GetUserControlFromKeyName("Warmest Level", 1);
                // Returns quietly if the warmest control is not found.
                if (dtwWarmLevel == null)
                    return;

                // This branch and the next set the same value, so together the warmest minimum
                // follows the CH1 minimum in both directions. Example: CH1 minimum raised to 0.5
                // while the DTW minimum is 0.1 makes both minimums 0.5.
                if (level0_1Ch1MinLevelPercent.VALUE < dimmingWarmCCTLevelControlVm.Minimum)
                {
                    // Updates the view-model's minimum.
                    dimmingWarmCCTLevelControlVm.Minimum = Convert.ToDecimal(
                        Convert.ToDouble(level0_1Ch1MinLevelPercent.VALUE));
                    // And the control's own minimum, so both stay the same.
                    dtwWarmLevel.Minimum = Convert.ToDecimal(
                        Convert.ToDouble(level0_1Ch1MinLevelPercent.VALUE));
                }
                // The case where the CH1 minimum went up.
                if (level0_1Ch1MinLevelPercent.VALUE > dimmingWarmCCTLevelControlVm.Minimum)
                {
                    // Updates the view-model's minimum.
                    dimmingWarmCCTLevelControlVm.Minimum = Convert.ToDecimal(
                        Convert.ToDouble(level0_1Ch1MinLevelPercent.VALUE));
                    // Mirrors it onto the control.
                    dtwWarmLevel.Minimum = Convert.ToDecimal(
                        Convert.ToDouble(level0_1Ch1MinLevelPercent.VALUE));
                }
            }
        }

        /// <summary>
        /// Builds the Dimming To Minimum combo with the given selection and adds it to
        /// GeneralSettingCollection under the property name. AddDriverWriteContent reads its
        /// SELECT_INDEX back under that same name.
        /// </summary>
        public void SetDimmingToMinCurveIcon(int select, Dictionary<string, string> dimmingToMinCollection)
        {
            // Collects the combo's settings.
            ComboControlParamter combControlParamter = new ComboControlParamter();
            // Selection index, which equals the stored value.
            combControlParamter.Select = select;
            // Options, in the order matching the stored values.
            combControlParamter.DriverCollection = dimmingToMinCollection;
            // The property name doubles as the lookup key for the view-model.
            combControlParamter.KeyName = dimmingToMinProperty.Name;
            // Label shown beside the combo.
            combControlParamter.DisplayLabel = "Dimming To Minimum";
            // Out parameter for the created combo; it is not used further here.
            ComboControl comboControl;
            // Builds the combo and its collection.
            ControlCollection comboControlCollecton = CreatComboControlCollection(combControlParamter,
                out comboControl);
            // Added to the general collection, which DimmingStrategy_SelectionChanged clears
            // before Init0To10V adds it again.
            GeneralSettingCollection.Add(dimmingToMinProperty.Name, comboControlCollecton);
        }

        /// <summary>
        /// Builds the colour-dimming-to-off combo for one strategy. The select parameter is the
        /// strategy's collection index, not the combo selection; the selection comes from the held
        /// property value.
        /// </summary>
        public void SetColorToOffCurveIcon(int select, Dictionary<string, string> colourToOffCollection)
        {
            // Collects the combo's settings.
            ComboControlParamter combControlParamter = new ComboControlParamter();
            // Held value as selection, e.g. "1" selects Enable.
            combControlParamter.Select = Convert.ToUInt16(colourDimmingToOffProperty.Value);
            // Options, in the order matching the stored values.
            combControlParamter.DriverCollection = colourToOffCollection;
            // The property name is the key used later to read SELECT_INDEX back.
            combControlParamter.KeyName = colourDimmingToOffProperty.Name;
            // Label shown beside the combo.
            combControlParamter.DisplayLabel = "Dimming Color To Off";
            // Out parameter for the created combo; it is not used further here.
            ComboControl comboControl;
            // Builds the combo and its collection.
            ControlCollection comboControlCollecton = CreatComboControlCollection(combControlParamter,
                out comboControl);
            // Adding the same name twice to one strategy's Dictionary would throw, so each
            // strategy set must be cleared before it is rebuilt.
            SelectSettingCollection[select].Add(colourDimmingToOffProperty.Name, comboControlCollecton);
        }

        /// <summary>
        /// Returns ZeroTenV1Chan whatever strategy is selected; GenerateWriteArray records its name
        /// in the configuration.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            // The same value for every strategy.
            return DriverTypeByDimmingStrategy.ZeroTenV1Chan;
        }

        /// <summary>
        /// Builds the Upper, On and Off voltage controls as one chained collection and stores it in
        /// the given strategy's set under the maximum-voltage property name. Stored values in
        /// tenths of a volt are divided by 10 for display.
        /// </summary>
        private void InitVoltageLimit(int selectIndex)
        {
            // Receives the Upper control from CreatNumberControlCollection.
            NumberUpDownControl controlPart1MaximumVoltage = null;
            // Example: a stored 95 gives 9.5 V.
            double nMaxVoltage = Convert.ToDouble(ch1MaxVoltageProperty.Value) / 10D;
            // Settings for the Upper voltage control.
            NumberControlParameter numberControlParameter1Part1MaximumVoltage = new NumberControlParameter();
            // The upper voltage converted to volts above.
            numberControlParameter1Part1MaximumVoltage.Value = Convert.ToDecimal(nMaxVoltage);
            // The Upper control allows 7 V to 10 V.
            numberControlParameter1Part1MaximumVoltage.MaxValue = Convert.ToDecimal(10);
            // Lower end of that range.
            numberControlParameter1Part1MaximumVoltage.MinValue = Convert.ToDecimal(7);
            // The property name is the key AddDriverWriteContent reads the value back under.
            numberControlParameter1Part1MaximumVoltage.KeyName = ch1MaxVoltageProperty.Name;
            // Heading shown above the three controls.
            numberControlParameter1Part1MaximumVoltage.DisplayLabel = "Input 0-10V Voltage Range:";
            // Label of this control within the group.
            numberControlParameter1Part1MaximumVoltage.DisplayContent = "Upper";
            // Shown in volts.
            numberControlParameter1Part1MaximumVoltage.Unit = "V";
            // The first call creates the collection; the next two calls receive it and return the
            // combined collection.
            ControlCollection numberControlCollecton = CreatNumberControlCollection(
                numberControlParameter1Part1MaximumVoltage, out controlPart1MaximumVoltage);

            // The variable is reused for the On voltage: a stored 15 gives 1.5 V.
            nMaxVoltage = Convert.ToDouble(ch1OnVoltageProperty.Value) / 10D;
            // Receives the On control.
            NumberUpDownControl controlPart1OnVoltage = null;
            // Settings for the On voltage control.
            NumberControlParameter numberControlParameter1Part1OnVoltage =
                new NumberControlParameter();
            // The On voltage converted to volts.
            numberControlParameter1Part1OnVoltage.Value = Convert.ToDecimal(nMaxVoltage);
            // The On control allows 1 V to 2 V.
            numberControlParameter1Part1OnVoltage.MaxValue =
                Convert.ToDecimal(2);
            // Lower end of that range.
            numberControlParameter1Part1OnVoltage.MinValue =
                Convert.ToDecimal(1);
            // The On voltage property name is the view-model key used by both value-changed
            // handlers.
            numberControlParameter1Part1OnVoltage.KeyName = ch1OnVoltageProperty.Name;
            // Label of this control within the group.
            numberControlParameter1Part1OnVoltage.DisplayContent = "On";
            // Shown in volts.
            numberControlParameter1Part1OnVoltage.Unit = "V";
            // Appends the On control to the collection started above.
            numberControlCollecton = CreatNumberControlCollection(numberControlParameter1Part1OnVoltage,
              out controlPart1OnVoltage, numberControlCollecton);
            // Keeps On at least 0.2 V above Off when On is edited.
            controlPart1OnVoltage.numericUpDown.ValueChanged += Ch1OnNumberIcon_ValueChanged;

            // The variable is reused for the Off voltage, also in tenths.
            nMaxVoltage = Convert.ToDouble(ch1OffVoltageProperty.Value) / 10D;
            // Receives the Off control.
            NumberUpDownControl controlPart1OffVoltage = null;
            // Settings for the Off voltage control.
            NumberControlParameter numberControlParameter1Part1OffVoltage =
                new NumberControlParameter();
            // The Off voltage converted to volts.
            numberControlParameter1Part1OffVoltage.Value = Convert.ToDecimal(nMaxVoltage);
            // The Off control allows 0.8 V to 1.8 V.
            numberControlParameter1Part1OffVoltage.MaxValue =
                Convert.ToDecimal(1.8);
            // Lower end of that range.
            numberControlParameter1Part1OffVoltage.MinValue =
                Convert.ToDecimal(0.8);
            // The Off voltage property name is the view-model key used by both value-changed
            // handlers.
            numberControlParameter1Part1OffVoltage.KeyName = ch1OffVoltageProperty.Name;
            // Label of this control within the group.
            numberControlParameter1Part1OffVoltage.DisplayContent = "Off";
            // Shown in volts.
            numberControlParameter1Part1OffVoltage.Unit = "V";
            // Appends the Off control to the same collection.
            numberControlCollecton = CreatNumberControlCollection(numberControlParameter1Part1OffVoltage,
              out controlPart1OffVoltage, numberControlCollecton);
            // The Off side of the same 0.2 V rule.
            controlPart1OffVoltage.numericUpDown.ValueChanged +=
                Ch1OffNumberIcon_ValueChanged;

            // The three controls are added as one entry; adding it twice to the same set would
            // throw.
            SelectSettingCollection[selectIndex].Add(ch1MaxVoltageProperty.Name,
                numberControlCollecton);
        }

        /// <summary>
        /// Adds one strategy's controls to SelectSettingCollection[selectIndex]. Each case calls
        /// InitFadeTime, so every set has the "Ch1 Fade Time" entry AddDriverWriteContent reads; an
        /// index matching no case adds nothing.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            // The cases use DimmingStrategy enum values, which must agree with the indexes used
            // for SelectSettingCollection.
            switch (selectIndex)
            {
                // CCT, fade time, voltage limits and colour-to-off.
                case (int)DimmingStrategy.Tunable_White: // Tunable White
                    // Physical CCT Parameter Create
                    InitCCTIcon(selectIndex,true);
                    // Fade Time Parameter Create 

                    InitFadeTime(selectIndex);
                    // Adds the voltage controls to this strategy's set.
                    InitVoltageLimit(selectIndex);
                    // Adds the colour-to-off combo for this strategy.
                    SetColorToOffCurveIcon(selectIndex, ColourToOffCollection);
                    // End of the Tunable White case.
                    break;
                // Dim to warm adds the intensity ratio and the warmest/coolest levels to the
                // Tunable White set; AddSelectDimmingStrategy reads both back in this case.
                case (int)DimmingStrategy.DTW_0_10V_Dimming:

                    // Adds the dim-to-warm CCT controls.
                    InitDimToWarmIcon(selectIndex);
                    // Adds the intensity ratio control.
                    InitIntensityRatio(selectIndex);
                    // Adds the warmest and coolest level controls.
                    InitDTWLevel(selectIndex);
                    // Adds the single fade time combo.
                    InitFadeTime(selectIndex);
                    // Adds the voltage controls.
                    InitVoltageLimit(selectIndex);
                    // Adds the colour-to-off combo.
                    SetColorToOffCurveIcon(selectIndex, ColourToOffCollection);
                    // End of the Dim to Warm case.
                    break;
                // Solo shows a per-channel setting row built from soloEnableDesc, plus fade time
                // and voltages.
                case (int)DimmingStrategy.Solo_0_10V_Dimming:
                    // Builds the per-channel settings row.
                    SetChannelSettingIconInLine(selectIndex, soloEnableDesc);
                    // Adds the single fade time combo.
                    InitFadeTime(selectIndex);
                    // Adds the voltage controls.
                    InitVoltageLimit(selectIndex);
                    // End of the Solo case.
                    break;
                // Dual only has fade times (one per channel, see InitFadeTime) and voltage limits.
                case (int)DimmingStrategy.Dual_0_10V:
                    // Adds both fade time combos for Dual.
                    InitFadeTime(selectIndex);
                    // Adds the voltage controls.
                    InitVoltageLimit(selectIndex);
                    // End of the Dual case.
                    break;
            }
        }

        /// <summary>
        /// Shows the stored intensity byte as a whole percent.
        /// </summary>
        private void InitIntensityRatio(int selectIndex)
        {
            // Receives the created control.
            NumberUpDownControl incontrol = null;
            // Integer division truncates: a stored 128 gives 12800 / 255 = 50. A stored 0 gives 0,
            // below the control's minimum of 1.
            var inNumber = Convert.ToInt32(intensityRatioProperty.Value) * 100 / 255;
            // The percent value with range 1 to 100 and no decimal places.
            var invalue = new NumberControlParameter()
            {
                Value = inNumber,
                MaxValue = 100,
                MinValue = 1,
                KeyName = "Intensity Ratio",
                DisplayLabel = "Intensity Ratio",
                Unit = "%",
                DecimalPlaces = 0
            };
            // Builds the number control from those settings.
            ControlCollection inCollection = CreatNumberControlCollection(invalue, out incontrol);
            // Stored under "Intensity Ratio", the key AddSelectDimmingStrategy reads in the Dim to
            // Warm case.
            SelectSettingCollection[selectIndex].Add("Intensity Ratio", inCollection);
        }

        /// <summary>
        /// Builds the warmest and coolest level pair on one TwoNumberControlVM, converting tenths
        /// of a percent to percent. The warmest side never starts below the CH1 minimum level.
        /// </summary>
        private void InitDTWLevel(int selectIndex)
        {
            // Shared by both number controls below.
            var dtwLevelVM = new TwoNumberControlVM();
            // Tenths to percent, e.g. 300 becomes 30.0.
            var dtwWarmLevel = Convert.ToDouble(dtwWarmLevelProperty.Value) / 10D;
            // Tenths to percent for the coolest level.
            var dtwCoolLevel = Convert.ToDouble(dtwCoolLevelProperty.Value) / 10D;
            // The CH1 minimum level in percent.
            double ch1MinLevel = Convert.ToDouble(ch1MinLevelProperty.Value) / 10D;
            // Takes the larger of the stored warm level and the CH1 minimum. Example: warm 0.1%
            // and minimum 0.5% start at 0.5%.
            dtwLevelVM.LOW_VALUE = dtwWarmLevel > ch1MinLevel
                ? Convert.ToDecimal(dtwWarmLevel)
                : Convert.ToDecimal(ch1MinLevel);
            // The coolest level is taken as stored.
            dtwLevelVM.HIGH_VALUE = Convert.ToDecimal(dtwCoolLevel);
            // Label prefix for the coolest value.
            dtwLevelVM.PrefixHighMessage = "Coolest Level ";
            // Label prefix for the warmest value.
            dtwLevelVM.PrefixLowMessage = "Warmest Level ";
            // Upper bound of the pair.
            dtwLevelVM.Maximum = Convert.ToDecimal(100);
            // The lower bound is the CH1 minimum; numericUpDown_ValueChanged keeps it in step
            // later.
            dtwLevelVM.Minimum = Convert.ToDecimal(Convert.ToDouble(ch1MinLevelProperty.Value) / 10D);

            // One visible collection holds both controls.
            ControlCollection control = new ControlCollection(Visibility.Visible);
            // The warmest number control.
            NumberUpDownControl dtwWarmNumber = new NumberUpDownControl();
            // Upper bound of the warmest control.
            dtwWarmNumber.Maximum = 100;
            // The same minimum as the view-model, so the control and the view-model agree from the
            // start.
            dtwWarmNumber.Minimum = Convert.ToDecimal(Convert.ToDouble(ch1MinLevelProperty.Value) / 10D);
            // Shown as a percent.
            dtwWarmNumber.Unit = "%";
            // Label of the warmest control.
            dtwWarmNumber.DisplayContent = "Warmest";
            // TwoWay with PropertyChanged pushes every edit straight into dtwLevelVM.LOW_VALUE,
            // which AddSelectDimmingStrategy reads back when writing.
            Binding dtwWarmNumberBinding = new Binding("LOW_VALUE");
            // Binds to the shared view-model.
            dtwWarmNumberBinding.Source = dtwLevelVM;
            // Edits flow both ways between the control and LOW_VALUE.
            dtwWarmNumberBinding.Mode = BindingMode.TwoWay;
            // Reports data errors from the view-model.
            dtwWarmNumberBinding.ValidatesOnDataErrors = true;
            // The source updates on each change.
            dtwWarmNumberBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Sets the control's data context.
            dtwWarmNumber.DataContext = dtwLevelVM;
            // Ties the control's number to LOW_VALUE.
            dtwWarmNumber.SetBinding(NumberUpDownControl.NumberProperty, dtwWarmNumberBinding);
            // "DTW Level" is the key used by numericUpDown_ValueChanged and
            // AddSelectDimmingStrategy to find this view-model.
            control.ControlVMArray.Add("DTW Level", dtwLevelVM);
            // "Warmest Level" is the key numericUpDown_ValueChanged passes to
            // GetUserControlFromKeyName.
            control.SettingCollection = new Dictionary<string, UserControl>
               {
                   {
                       "Warmest Level", dtwWarmNumber
                   }
               };
            // The coolest control uses a fixed minimum of 1 rather than the CH1 minimum.
            NumberUpDownControl dtwCoolNumber = new NumberUpDownControl();
            // Upper bound of the coolest control.
            dtwCoolNumber.Maximum = 100;
            // Fixed lower bound.
            dtwCoolNumber.Minimum = 1;
            // Shown as a percent.
            dtwCoolNumber.Unit = "%";
            // Label of the coolest control.
            dtwCoolNumber.DisplayContent = "Coolest";
            // Bound two-way to HIGH_VALUE, like the warmest control.
            Binding dtwCoolNumberBinding = new Binding("HIGH_VALUE");
            // The same shared view-model.
            dtwCoolNumberBinding.Source = dtwLevelVM;
            // Edits flow both ways between the control and HIGH_VALUE.
            dtwCoolNumberBinding.Mode = BindingMode.TwoWay;
            // Reports data errors from the view-model.
            dtwCoolNumberBinding.ValidatesOnDataErrors = true;
            // The source updates on each change.
            dtwCoolNumberBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Sets the control's data context.
            dtwCoolNumber.DataContext = dtwLevelVM;
            // Ties the control's number to HIGH_VALUE.
            dtwCoolNumber.SetBinding(NumberUpDownControl.NumberProperty, dtwCoolNumberBinding);
            // Added to the same collection as the warmest control.
            control.SettingCollection.Add("Coolest Level", dtwCoolNumber);
            // Heading of the pair.
            control.displayLabel = "Dim To Warm Level";
            // Adding "DTW Level" twice to one set would throw, so the set must be cleared before
            // it is rebuilt.
            SelectSettingCollection[selectIndex].Add("DTW Level", control);
        }

        /// <summary>
        /// Builds fade time combos. Selections are positions in fadeTimeCollection, found from the
        /// held code with IndexOf; a code that is not a key gives -1.
        /// </summary>
        private void InitFadeTime(int selectIndex)
        {
            // Only Dual gets a second combo for channel 2.
            if (selectIndex == (int)DimmingStrategy.Dual_0_10V)
            {
                // Example: held code "10" is at position 7 (keys start at "3").
                var ch1FadeIndex = fadeTimeCollection.Keys.ToList().IndexOf(ch1FadeProperty.Value);
                // Settings for the channel 1 combo.
                ComboControlParamter ch1CcompControlParamter = new ComboControlParamter();
                // Position of the held code, used as the selection.
                ch1CcompControlParamter.Select = ch1FadeIndex;
                // Fade time options.
                ch1CcompControlParamter.DriverCollection = fadeTimeCollection;
                // Key that AddDriverWriteContent reads the channel 1 selection under.
                ch1CcompControlParamter.KeyName = "Ch1 Fade Time";
                // Values are in milliseconds.
                ch1CcompControlParamter.Unit = "ms";
                // Label for the channel 1 combo.
                ch1CcompControlParamter.DisplayLabel = "Fade Time(CH1)";
                // Out parameter for the created combo.
                ComboControl comboControlCh1;
                // Builds the channel 1 combo.
                ControlCollection ch1CcombControlCollecton = CreatComboControlCollection(ch1CcompControlParamter,
                    out comboControlCh1);
                // Adds it to this strategy's set.
                SelectSettingCollection[selectIndex].Add("Ch1 Fade Time", ch1CcombControlCollecton);
                // The same lookup for the channel 2 code.
                var ch2FadeIndex = fadeTimeCollection.Keys.ToList().IndexOf(ch2FadeProperty.Value);
                // Settings for the channel 2 combo.
                ComboControlParamter ch2CcompControlParamter = new ComboControlParamter();
                // Position of the held channel 2 code.
                ch2CcompControlParamter.Select = ch2FadeIndex;
                // Fade time options.
                ch2CcompControlParamter.DriverCollection = fadeTimeCollection;
                // The Dual branch of AddSelectDimmingStrategy reads this key back with
                // SelectIndex.
                ch2CcompControlParamter.KeyName = "Ch2 Fade Time";
                // Values are in milliseconds.
                ch2CcompControlParamter.Unit = "ms";
                // Label for the channel 2 combo.
                ch2CcompControlParamter.DisplayLabel = "Fade Time(CH2)";
                // Out parameter for the created combo.
                ComboControl comboControlCh2;
                // Builds the channel 2 combo.
                ControlCollection ch2CcombControlCollecton = CreatComboControlCollection(ch2CcompControlParamter,
                    out comboControlCh2);
                // Adds it to the Dual set.
                SelectSettingCollection[selectIndex].Add("Ch2 Fade Time", ch2CcombControlCollecton);
            }
            else
            {
                // The other strategies use a single combo under the channel 1 key.
                var ch1FadeIndex = fadeTimeCollection.Keys.ToList().IndexOf(ch1FadeProperty.Value);
                // Settings for the single combo.
                ComboControlParamter compControlParamter = new ComboControlParamter();
                // Position of the held channel 1 code.
                compControlParamter.Select = ch1FadeIndex;
                // Fade time options.
                compControlParamter.DriverCollection = fadeTimeCollection;
                // Same key as in Dual, so AddDriverWriteContent works for every strategy.
                compControlParamter.KeyName = "Ch1 Fade Time";
                // Values are in milliseconds.
                compControlParamter.Unit = "ms";
                // Label without a channel suffix.
                compControlParamter.DisplayLabel = "Fade Time";
                // Out parameter for the created combo.
                ComboControl comboControl;
                // Builds the combo.
                ControlCollection ch1CcombControlCollecton = CreatComboControlCollection(compControlParamter,
                    out comboControl);
                // Adds it to this strategy's set.
                SelectSettingCollection[selectIndex].Add("Ch1 Fade Time", ch1CcombControlCollecton);
            }
        }

        /// <summary>
        /// Rebuilds the controls after the user picks a strategy, but only while someone listens to
        /// UpdateSettingIconEvent; without a listener the selection does not change SelectIndex.
        /// </summary>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns null if the sender is not a ComboBox.
            ComboBox cmbStates = sender as ComboBox;
            // Without a listener nothing below runs.
            if (UpdateSettingIconEvent != null)
            {
                // Combo position to stored code via the key order, e.g. position 2 gives key "2"
                // and SelectIndex 2.
                SelectIndex = Convert.ToInt32(dimmingStrategyDesc.Keys.ToList()[cmbStates.SelectedIndex]);


                // Init0To10V adds to this collection again, so it has to be cleared first.
                GeneralSettingCollection.Clear();
                // Only the newly chosen strategy's set is cleared and rebuilt; the other sets keep
                // their controls.
                SelectSettingCollection[SelectIndex].Clear();
                // Rebuilds the general controls with the new SelectIndex.
                Init0To10V();

                // Sets default CCT limits before the set is rebuilt, so the new CCT controls start
                // from these values.
                if (SelectIndex == (int)DimmingStrategy.DTW_0_10V_Dimming)//Dim to warm    
                {
                    // Dim to warm defaults: 1500 K to 3200 K, physical and logical alike.
                    physicalCoolestProperty.Value = 3200.ToString();
                    // Warmest physical default for Dim to Warm.
                    physicalWarmestProperty.Value = 1500.ToString();
                    // Logical coolest matches the physical one.
                    logicalCoolestProperty.Value = 3200.ToString();
                    // Logical warmest matches the physical one.
                    logicalWarmestProperty.Value = 1500.ToString();
                }
                else
                {
                    // Other strategies default to 1500 K to 6500 K.
                    physicalCoolestProperty.Value = 6500.ToString();
                    // Warmest physical default.
                    physicalWarmestProperty.Value = 1500.ToString();
                    // Logical coolest matches the physical one.
                    logicalCoolestProperty.Value = 6500.ToString();
                    // Logical warmest matches the physical one.
                    logicalWarmestProperty.Value = 1500.ToString();
                }

                // Rebuilds the cleared set with those defaults.
                InitSelectDriverParameter(SelectIndex);

                // Tells the listener that the controls changed.
                UpdateSettingIconEvent();

                // Applies the new strategy to the icon state after the rebuild.
                InitCurrentIconState(SelectIndex);
            }
        }

        // Keep the on voltage at least 0.2V above the off voltage
        private void Ch1OnNumberIcon_ValueChanged(Object sender,
            RoutedPropertyChangedEventArgs<Decimal> e)
        {
            // Both view-models are found by property name with -1, the same keys given to the
            // voltage controls in InitVoltageLimit.
            NumberControlVM ch1OnOffLevel =
                (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name, -1);
            // The On voltage view-model.
            NumberControlVM ch1OnOffLevel1 =
                (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name, -1);
            // Off voltage in volts.
            decimal offLevel = ch1OnOffLevel.VALUE;
            // On voltage in volts.
            decimal onLevel = ch1OnOffLevel1.VALUE;
            // Bounds of the On control.
            var max = ch1OnOffLevel1.Maximum;
            // Lower bound of the On control.
            var min = ch1OnOffLevel1.Minimum;

            // Raises On when it is less than 0.2 V above Off. Example: Off 1.0 V and On 1.1 V sets
            // On to 1.2 V.
            if ((onLevel - offLevel) < Convert.ToDecimal(0.2))
            {
                // Changes the view-model; the Off value stays as it is.
                ch1OnOffLevel1.VALUE = offLevel + Convert.ToDecimal(0.2);
            }
        }

        /// <summary>
        /// The Off side of the 0.2 V rule: when Off is edited too close to On, Off is lowered
        /// instead of On being raised.
        /// </summary>
        private void Ch1OffNumberIcon_ValueChanged(Object sender,
            RoutedPropertyChangedEventArgs<Decimal> e)
        {
            // The Off voltage view-model.
            NumberControlVM ch1OnOffLevel =
                (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name, -1);
            // The On voltage view-model.
            NumberControlVM ch1OnOffLevel1 =
                (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name, -1);
            // Off voltage in volts.
            decimal offLevel = ch1OnOffLevel.VALUE;
            // On voltage in volts.
            decimal onLevel = ch1OnOffLevel1.VALUE;

            // Example: On 1.5 V and Off 1.4 V sets Off to 1.3 V.
            if ((onLevel - offLevel) < Convert.ToDecimal(0.2))
            {
                // Only the Off value changes.
                ch1OnOffLevel.VALUE = onLevel - Convert.ToDecimal(0.2);
            }
        }

        /// <summary>
        /// Appends the strategy-specific properties to the given list, called last by
        /// AddDriverWriteContent. Values the current strategy shows are read from its controls and
        /// added with false; the other properties are added with true and carry whatever Value they
        /// hold.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            // SelectIndex picks the strategy whose controls are read.
            switch (SelectIndex)
            {
                case (int)DimmingStrategy.Solo_0_10V_Dimming: //Solo

                    // The solo channel entries are only written when the driver allows channels to
                    // be disabled; outputChannelNumber.Value gives how many entries are used.
                    if (soloChanDisableConfigurable == true)
                    {
                        // Loops outputChannelNumber times; the text must parse as a byte.
                        for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                        {
                            // Each channel's combo view-model is found by that channel's property
                            // name.
                            ComboControlVM comboControlVm =
                                    (ComboControlVM)GetUserControlVM(soloChSettingPropertyArray[i].Name, -1);
                            // The combo position becomes the stored value.
                            soloChSettingPropertyArray[i].Value = comboControlVm.SELECT_INDEX.ToString();
                            // Added with false, as a value read from the controls.
                            AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], false);
                        }
                    }


                    // The CCT values are not shown in Solo, so the held values are added with
                    // true.
                    AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, intensityRatioProperty, true);
                    // Channel 2 fade is not shown in Solo, so it is also added with true.
                    AddWriteArray(writeReadArray, ch2FadeProperty, true);

                    // End of the Solo case.
                    break;

                // Dual reads only the channel 2 fade from its controls; channel 1 is handled in
                // AddDriverWriteContent.
                case (int)DimmingStrategy.Dual_0_10V: //Dual   
                    // Held CCT values, added with true.
                    AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, intensityRatioProperty, true);
                    // Per-channel settings are added as held, without reading any combo.
                    if (soloChanDisableConfigurable == true)
                    {
                        // Loops over the channels given by outputChannelNumber.
                        for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                        {
                            // Each held channel setting is added with true.
                            AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], true);
                        }
                    }
                    // Looked up in the current strategy's set, where InitFadeTime put the channel
                    // 2 combo for Dual.
                    var ch2FadeControl = (ComboControlVM)GetUserControlVM("Ch2 Fade Time", SelectIndex);
                    // Position back to fade code, e.g. position 0 gives "3" (150 ms).
                    var ch2FadeValue = fadeTimeCollection.Keys.ToList()[ch2FadeControl.SELECT_INDEX];
                    // Updates the held code.
                    ch2FadeProperty.Value = ch2FadeValue;
                    // Added with false, as a value read from the controls.
                    AddWriteArray(writeReadArray, ch2FadeProperty, false);
                    // End of the Dual case.
                    break;

                // Dim to warm reads the CCT, level pair, intensity ratio and colour-to-off from
                // its controls.
                case (int)DimmingStrategy.DTW_0_10V_Dimming: //Dim to warm
                    // Adds the CCT values read from the dim-to-warm CCT view-model.
                    GetDTWWriteContent(writeReadArray);
                    // The view-model registered by InitDTWLevel.
                    var dimmingValueControlVm = (TwoNumberControlVM)GetUserControlVM("DTW Level", -1);
                    // Percent to tenths: 45.5 becomes 455.
                    dtwWarmLevelProperty.Value = Convert.ToInt32(dimmingValueControlVm.LOW_VALUE * 10).ToString();
                    // The same conversion for the coolest level.
                    dtwCoolLevelProperty.Value = Convert.ToInt32(dimmingValueControlVm.HIGH_VALUE * 10).ToString();

                    // Added with false, as a value read from the controls.
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, false);
                    // Added with false, as a value read from the controls.
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, false);

                    // The control built by InitIntensityRatio.
                    NumberControlVM inControl =
                        (NumberControlVM)GetUserControlVM("Intensity Ratio", -1);
                    // Convert.ToInt32 on a decimal rounds halves to even: 50% gives 127.5, which
                    // becomes 128, so a stored 128 shown as 50% writes back as 128.
                    intensityRatioProperty.Value = Convert.ToInt32((inControl.VALUE * 255) / 100).ToString();
                    // Added with false.
                    AddWriteArray(writeReadArray, intensityRatioProperty, false);

                    // The colour-to-off combo for this strategy.
                    var comboControlVmColourOff =
                        (ComboControlVM)GetUserControlVM(colourDimmingToOffProperty.Name, -1);
                    // The combo position is the stored value.
                    colourDimmingToOffProperty.Value = Convert.ToUInt32(comboControlVmColourOff.SELECT_INDEX).ToString();
                    // Added with false.
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, false);

                    // End of the Dim to Warm case.
                    break;

                // Tunable white reads the CCT and colour-to-off; the dim-to-warm fields are added
                // as held.
                case (int)DimmingStrategy.Tunable_White: //tunable white
                    // Adds the CCT values read from the tunable-white CCT view-model.
                    GetTWWriteContent(writeReadArray);
                    // The colour-to-off combo for this strategy.
                    var comboControlVmColourOff1 =
                        (ComboControlVM)GetUserControlVM(colourDimmingToOffProperty.Name, -1);
                    // The combo position is the stored value.
                    colourDimmingToOffProperty.Value = Convert.ToUInt32(comboControlVmColourOff1.SELECT_INDEX).ToString();
                    // Added with false.
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, false);
                    // Held values, added with true.
                    AddWriteArray(writeReadArray, ch2FadeProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, intensityRatioProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, true);
                    // End of the Tunable White case.
                    break;
            }
        }

        /// <summary>
        /// Counterpart used by AddDriverWriteContentFromReadSetting: it appends to ReadWriteArray
        /// and mostly uses the held values, though the Solo branch reads the channel combos and the
        /// Dim to Warm branch reads the CCT view-model.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            // SelectIndex picks which group of properties is added with false.
            switch (SelectIndex)
            {
                // Solo adds its channel selections with false and the rest with true.
                case (int)DimmingStrategy.Solo_0_10V_Dimming: //Solo
                    // Only when channels can be disabled.
                    if (soloChanDisableConfigurable == true)
                    {
                        // Loops over the channels given by outputChannelNumber.
                        for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                        {
                            // Reads each channel's combo.
                            ComboControlVM comboControlVm =
                                    (ComboControlVM)GetUserControlVM(soloChSettingPropertyArray[i].Name, -1);
                            // The combo position is the stored value.
                            soloChSettingPropertyArray[i].Value = comboControlVm.SELECT_INDEX.ToString();
                            // Added with false.
                            AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], false);
                        }
                    }

                    // Held values, added with true.
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, ch2FadeProperty, true);
                    // End of the Solo case.
                    break;
                // Dual adds only the channel 2 fade with false, using its held code rather than
                // reading the combo.
                case (int)DimmingStrategy.Dual_0_10V: //Dual                   
                    // Held CCT values, added with true.
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                    // Per-channel settings are added as held.
                    if (soloChanDisableConfigurable == true)
                    {
                        // Loops over the channels given by outputChannelNumber.
                        for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                        {
                            // Each held channel setting is added with true.
                            AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], true);
                        }
                    }
                    // Held values, added with true.
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, true);
                    // The held channel 2 fade code, added with false.
                    AddWriteArray(ReadWriteArray, ch2FadeProperty, false);
                    // End of the Dual case.
                    break;
                // Dim to warm adds the CCT from the view-model and its own fields as held, with
                // false.
                case (int)DimmingStrategy.DTW_0_10V_Dimming: //Dim to warm
                    // Adds the CCT values read from the dim-to-warm CCT view-model.
                    GetDTWWriteContent();
                    // Held value, added with false.
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, false);
                    // Held value, added with false.
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, false);
                    // Held value, added with false.
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, false);
                    // Held value, added with false.
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, false);
                    // Channel 2 fade is not used here, so it is added with true.
                    AddWriteArray(ReadWriteArray, ch2FadeProperty, true);
                    // End of the Dim to Warm case.
                    break;

                // Tunable white adds the held CCT and colour-to-off with false and the dim-to-warm
                // fields with true.
                case (int)DimmingStrategy.Tunable_White: //tunable white
                    // Adds the held CCT values.
                    GetTWWriteContent();
                    // Held value, added with false.
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, false);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, true);
                    // Held value, added with true.
                    AddWriteArray(ReadWriteArray, ch2FadeProperty, true);
                    // End of the Tunable White case.
                    break;
            }
        }

        /// <summary>
        /// Adds the held CCT values to ReadWriteArray without reading any control, unlike the
        /// overload that takes a list.
        /// </summary>
        private void GetTWWriteContent()
        {
            // Channel settings are added only when channels can be disabled.
            if (soloChanDisableConfigurable == true)
            {
                // Loops over the channels given by outputChannelNumber.
                for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                {
                    // Each held channel setting is added with true.
                    AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], true);
                }
            }

            // Held CCT value, added with false.
            AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// Copies the CCT values from the dim-to-warm CCT view-model into the properties, then adds
        /// them to ReadWriteArray.
        /// </summary>
        private void GetDTWWriteContent()
        {
            // Channel settings are added only when channels can be disabled.
            if (soloChanDisableConfigurable == true)
            {
                // Loops over the channels given by outputChannelNumber.
                for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                {
                    // Each held channel setting is added with true.
                    AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], true);
                }
            }
            // The cast throws an InvalidCastException if the "Physical CCT" view-model found is
            // not a DimToWarmCCTControlVM.
            var dimmingWarmCCTControlVm = (DimToWarmCCTControlVM)GetUserControlVM("Physical CCT", -1);
            // Copies the physical warmest value.
            physicalWarmestProperty.Value = dimmingWarmCCTControlVm.PHY_WARM_VALUE.ToString();
            // Copies the physical coolest value.
            physicalCoolestProperty.Value = dimmingWarmCCTControlVm.PHY_COOL_VALUE.ToString();
            // Copies the logical coolest value.
            logicalCoolestProperty.Value = dimmingWarmCCTControlVm.LOGIC_COOL_VALUE.ToString();
            // Copies the logical warmest value.
            logicalWarmestProperty.Value = dimmingWarmCCTControlVm.LOGIC_WARM_VALUE.ToString();
            // Added with false.
            AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
            // Added with false.
            AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
            // Added with false.
            AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
            // Added with false.
            AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// Copies the CCT values from the tunable-white CCT view-model into the properties and adds
        /// them to the given list.
        /// </summary>
        private void GetTWWriteContent(List<HandleRWContent> writeReadArray)
        {
            // Channel settings are added only when channels can be disabled.
            if (soloChanDisableConfigurable == true)
            {
                // Loops over the channels given by outputChannelNumber.
                for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                {
                    // Each held channel setting is added with true.
                    AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], true);
                }
            }
            // The cast requires the "Physical CCT" view-model to be a CCTControlVM; the
            // dim-to-warm methods expect a DimToWarmCCTControlVM under the same key.
            var cctControlVm = (CCTControlVM)GetUserControlVM("Physical CCT", -1);
            // Copies the physical warmest value.
            physicalWarmestProperty.Value = cctControlVm.PHY_WARM_VALUE.ToString();
            // Copies the physical coolest value.
            physicalCoolestProperty.Value = cctControlVm.PHY_COOL_VALUE.ToString();
            // Copies the logical coolest value.
            logicalCoolestProperty.Value = cctControlVm.LOGIC_COOL_VALUE.ToString();
            // Copies the logical warmest value.
            logicalWarmestProperty.Value = cctControlVm.LOGIC_WARM_VALUE.ToString();

            // Added with false.
            AddWriteArray(writeReadArray, physicalWarmestProperty, false);
            // Added with false.
            AddWriteArray(writeReadArray, physicalCoolestProperty, false);
            // Added with false.
            AddWriteArray(writeReadArray, logicalCoolestProperty, false);
            // Added with false.
            AddWriteArray(writeReadArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// List version of GetDTWWriteContent, used by the Dim to Warm case of
        /// AddSelectDimmingStrategy.
        /// </summary>
        private void GetDTWWriteContent(List<HandleRWContent> writeReadArray)
        {
            // Channel settings are added only when channels can be disabled.
            if (soloChanDisableConfigurable == true)
            {
                // Loops over the channels given by outputChannelNumber.
                for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); i++)
                {
                    // Each held channel setting is added with true.
                    AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], true);
                }
            }
            // Same key and cast as the parameterless version.
            var dimmingWarmCCTControlVm = (DimToWarmCCTControlVM)GetUserControlVM("Physical CCT", -1);
            // Copies the physical warmest value.
            physicalWarmestProperty.Value = dimmingWarmCCTControlVm.PHY_WARM_VALUE.ToString();
            // Copies the physical coolest value.
            physicalCoolestProperty.Value = dimmingWarmCCTControlVm.PHY_COOL_VALUE.ToString();
            // Copies the logical coolest value.
            logicalCoolestProperty.Value = dimmingWarmCCTControlVm.LOGIC_COOL_VALUE.ToString();
            // Copies the logical warmest value.
            logicalWarmestProperty.Value = dimmingWarmCCTControlVm.LOGIC_WARM_VALUE.ToString();
            // Added with false.
            AddWriteArray(writeReadArray, physicalWarmestProperty, false);
            // Added with false.
            AddWriteArray(writeReadArray, physicalCoolestProperty, false);
            // Added with false.
            AddWriteArray(writeReadArray, logicalCoolestProperty, false);
            // Added with false.
            AddWriteArray(writeReadArray, logicalWarmestProperty, false);
        }
        /// <summary>
        /// Reads the general controls back into their properties in stored units, adds each to the
        /// list, and finishes with the strategy-specific properties.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            // DimmingStrategy
            int dimmingStrategyValueIndex = GetDimmingStrategyIndex();
            // Combo position to stored code by key order: position 1 gives "1".
            string dimmingStrategyValueKeys =
                 dimmingStrategyDesc.Keys.ToList()[dimmingStrategyValueIndex];
            // Updates the held strategy code.
            dimmingStrategyProperty.Value = dimmingStrategyValueKeys.ToString();
            // Added with false.
            AddWriteArray(writeReadArray, dimmingStrategyProperty, false);

            // Ch1CurveSelect
            int curvePropertyValueIndex = GetDimmingCurveIndex();
            // The curve index is the stored value: 0 Logarithmic, 1 Linear.
            ch1CurveProperty.Value = curvePropertyValueIndex.ToString();
            // Added with false.
            AddWriteArray(writeReadArray, ch1CurveProperty, false);

            // Ch1Ch1MinLevelPercent
            NumberControlVM level0_1Ch1MinLevelPercent =
                (NumberControlVM)GetUserControlVM("CH1 Minimum Level", -1);
            // The minimum level as the user entered it, in percent.
            decimal chanMinLevelLoglPercent = level0_1Ch1MinLevelPercent.VALUE;
            // Receives the quantized value in tenths of a percent.
            int levelStoreValue;
            // Curve 0 (Logarithmic) and any other value (Linear) use different DimmingValue
            // conversions to a storable level.
            if (curvePropertyValueIndex == 0)
            {
                // Logarithmic conversion of the entered percent.
                levelStoreValue = DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(
                    Convert.ToDouble(chanMinLevelLoglPercent));
            }
            else
            {
                // Passed by reference as the call requires; its result is not used afterwards.
                int countIndex = 0;
                // Linear conversion of the entered percent.
                levelStoreValue = DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(
                    Convert.ToDouble(chanMinLevelLoglPercent), ref countIndex);
            }

            // Writes the quantized level back to the control, so it shows what will be stored; a
            // stored 5 shows as 0.5.
            level0_1Ch1MinLevelPercent.VALUE = Convert.ToDecimal((levelStoreValue / 10D));
            // Held as text in tenths of a percent.
            ch1MinLevelProperty.Value = levelStoreValue.ToString();
            // Added with false.
            AddWriteArray(writeReadArray, ch1MinLevelProperty, false);

            // dimmingToMin
            ComboControlVM dimmingToMinControlVm =
                (ComboControlVM)GetUserControlVM(dimmingToMinProperty.Name, -1);
            // The combo position is the stored value.
            dimmingToMinProperty.Value = Convert.ToUInt32(dimmingToMinControlVm.SELECT_INDEX).ToString();
            // Added with false.
            AddWriteArray(writeReadArray, dimmingToMinProperty, false);

            //  MaxVoltage
            var maxVoltageControl =
                (NumberControlVM)GetUserControlVM(ch1MaxVoltageProperty.Name, -1);
            // Volts to tenths: 9.5 V becomes 95.
            decimal maxvoltageValue = maxVoltageControl.VALUE * 10;
            // Convert.ToByte rounds to the nearest whole number and throws an OverflowException
            // outside 0..255; the control range keeps this at 70..100.
            ch1MaxVoltageProperty.Value = Convert.ToByte(maxvoltageValue).ToString();
            // Added with false.
            AddWriteArray(writeReadArray, ch1MaxVoltageProperty, false);

            //  Ch1OnVoltage
            var onVoltageControl =
                (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name, -1);
            // Volts to tenths for the On threshold, e.g. 1.5 V becomes 15.
            decimal onVoltageValue = (onVoltageControl.VALUE * 10);
            // Held as a byte in text.
            ch1OnVoltageProperty.Value = Convert.ToByte(onVoltageValue).ToString();
            // Added with false.
            AddWriteArray(writeReadArray, ch1OnVoltageProperty, false);

            //  Ch1Offvoltage
            var OffVoltageControl =
                (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name, -1);
            // Volts to tenths for the Off threshold, e.g. 1.3 V becomes 13.
            decimal offVoltageValue = (OffVoltageControl.VALUE * 10);
            // Held as a byte in text.
            ch1OffVoltageProperty.Value = Convert.ToByte(offVoltageValue).ToString();
            // Added with false.
            AddWriteArray(writeReadArray, ch1OffVoltageProperty, false);

            // Ch1 FadeTime
            var ch1FadeControl = (ComboControlVM)GetUserControlVM("Ch1 Fade Time", SelectIndex);
            // Looked up in the current strategy's set, which always holds this key; position 7
            // gives code "10".
            var ch1FadeValue = fadeTimeCollection.Keys.ToList()[ch1FadeControl.SELECT_INDEX];
            // Updates the held fade code.
            ch1FadeProperty.Value = ch1FadeValue;
            // Added with false.
            AddWriteArray(writeReadArray, ch1FadeProperty, false);

            // Reads the standard curve selection only when Init0To10V built its combo.
            if (standardCurveEnableValid)
            {
                //  StandardCurve
                int standardCurveIndex = GetStandardCurveIndex();
                // Combo position to key by key order.
                string standardCurveValue =
                     StandardCurveCollection.Keys.ToList()[standardCurveIndex];
                // Updates the held value.
                standardCurveProperty.Value = standardCurveValue;
                // Added with false.
                AddWriteArray(writeReadArray, standardCurveProperty, false);
            }
            else
            {
                // Otherwise the held value is added unchanged, with true.
                AddWriteArray(writeReadArray, standardCurveProperty, true);
            }

            //  AuxValue
            if (SupportEnableAuxFunction())
            {
                // Only read back when the aux control was built, under the same condition used in
                // Init0To10V.
                var auxOutputVM =
                   (ComboControlVM)GetUserControlVM(auxOutputProperty.Name, -1);
                // The combo position is the stored value.
                auxOutputProperty.Value = Convert.ToUInt32(auxOutputVM.SELECT_INDEX).ToString();
                // Added with false.
                AddWriteArray(writeReadArray, auxOutputProperty, false);
            }
            // Runs last so that the strategy-specific properties follow the general ones in the
            // list.
            AddSelectDimmingStrategy(writeReadArray);
        }

        /// <summary>
        /// Builds a fresh ConfigureReadWrite from the current controls: platform content, then
        /// current, then driver content, all in one list, together with the five bank descriptors
        /// and channel metadata.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            // A new configuration object for each call.
            ConfigureReadWrite config = new ConfigureReadWrite();
            // The firmware SAP descriptor stored in the result.
            HandleRWContent sapFirmwareNumber = firmwareSapNumber;
            // Always ZeroTenV1Chan here, as text.
            string configStrategyType = GetDriverTypeByDimmingStrategy().ToString();
            // All entries for this call go into this list.
            List<HandleRWContent> writeReadArray = new List<HandleRWContent>();
            // Platform content is added first.
            AddPlatformWriteContent(writeReadArray);
            // Current settings come next.
            UpdateCurrentProperty(writeReadArray);
            // Driver settings are added last.
            AddDriverWriteContent(writeReadArray);
            // Banks 0 to 4, in order.
            List<BankConfigure> arrayBankConfig = new List<BankConfigure>();
            // Bank 0.
            arrayBankConfig.Add(bank0Configure);
            // Bank 1.
            arrayBankConfig.Add(bank1Configure);
            // Bank 2.
            arrayBankConfig.Add(bank2Configure);
            // Bank 3.
            arrayBankConfig.Add(bank3Configure);
            // Bank 4.
            arrayBankConfig.Add(bank4Configure);
            // Attaches the bank list.
            config.BankConfigureArray = arrayBankConfig;
            // Attaches the SAP descriptor.
            config.Sap = sapFirmwareNumber;
            // Records the strategy type name.
            config.DriverTypeByDimmingStrategy = configStrategyType;
            // Attaches the entries gathered above.
            config.WriteReadArray = writeReadArray;
            // Records whether solo channels can be disabled.
            config.SoloChanConfigurable = soloChanDisableConfigurable;
            // Returns the new configuration.
            return config;
        }

        /// <summary>
        /// Adds the general properties to ReadWriteArray exactly as they are held (as loaded), all
        /// with false, without reading the general controls, then adds the strategy group.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, dimmingStrategyProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, ch1CurveProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, ch1MinLevelProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, dimmingToMinProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, ch1MaxVoltageProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, ch1OnVoltageProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, ch1OffVoltageProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, ch1FadeProperty, false);
            // Held value, added with false.
            AddWriteArray(ReadWriteArray, ch2FadeProperty, false);
            // Added with false even when the value was not 0 or 1, unlike AddDriverWriteContent.
            AddWriteArray(ReadWriteArray, standardCurveProperty, false);
            // The aux value is included only under the same condition as in AddDriverWriteContent.
            if (SupportEnableAuxFunction())
            {
                // Held value, added with false.
                AddWriteArray(ReadWriteArray, auxOutputProperty, false);
            }

            // Uses the parameterless variant, which also writes to ReadWriteArray.
            AddSelectDimmingStrategy();
        }
    }
}
