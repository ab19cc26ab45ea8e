/*
 * Builds the settings pages for a two-channel 0-10V dimming driver and turns the edited values
 * back into a write list. Either constructor loads the descriptors' Values as strings. The JSON
 * one looks them up by name; the NFC one reads them by bank and address and clamps each to its
 * range. Init0To10V then builds the strategy-independent controls, and InitSelectDriverParameter
 * fills one page per strategy index 0 to 3 in SelectSettingCollection. SelectIndex picks the live
 * page. GenerateWriteArray calls AddDriverWriteContent, which reads the view models, converts them
 * to stored units and appends the descriptors. AddDriverWriteContentFromReadSetting appends the
 * loaded values unchanged.
 */
using DimmingAction;
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using static Ellatro.TouchSetting.Help.Configure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Overrides the base class hooks for the strategy combo, the CH1 minimum-level edit, the two
    /// write-list builders and the driver type. The descriptor fields below hold the bank number,
    /// address, length, type and current string value of each setting this page edits, and they are
    /// shared by the load, display and write paths.
    /// </summary>
    public class SettingControl0To10V2Ch06Banks : SettingControl06Banks
    {
        #region Define and Initialize Configure
        /// <summary>
        /// Keys are the stored strategy codes, and a key's position is also the page index used by
        /// SelectIndex and SelectSettingCollection. AddDriverWriteContent turns a combo index back
        /// into a code with Keys.ToList()[index]. That relies on the keys enumerating in the order
        /// written here, so "0" to "3" must stay in this order.
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc = new Dictionary<string, string>()
        {
            {"0", "Tunable White"}, 
            {"1", "Dim to Warm"}, 
            {"2", "Dual 0-10V Dimming"},
            {"3", "Solo 0-10V Dimming"}
        };
        /// <summary>
        /// The combo position is written directly as the stored curve code. Code 0 makes the write
        /// path convert the minimum level with the logarithmic helper, and any other code uses the
        /// linear helper. An NFC value above 1 is replaced by 0 on load.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>()
        {
            {"0", "Logarithmic"}, 
            {"1", "Linear"}
        };
        /// <summary>
        /// Keys are stored fade codes and values are the millisecond labels, with the label equal
        /// to code × 50, so code 3 is 150 ms and code 32 is 1600 ms. Combos select by position,
        /// which is code − 3: code 10 sits at position 7 and shows "500". A code missing from the
        /// keys gives IndexOf −1.
        /// </summary>
        private Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>()
        {
            {"3", "150"}, {"4", "200"}, {"5", "250"}, {"6", "300"}, 
            {"7", "350"}, {"8", "400"}, {"9", "450"}, {"10", "500"}, 
            {"11", "550"}, {"12", "600"}, {"13", "650"}, {"14", "700"}, 
            {"15", "750"}, {"16", "800"}, {"17", "850"}, {"18", "900"}, 
            {"19", "950"}, {"20", "1000"}, {"21", "1050"}, {"22", "1100"}, 
            {"23", "1150"}, {"24", "1200"}, {"25", "1250"}, {"26", "1300"}, 
            {"27", "1350"}, {"28", "1400"}, {"29", "1450"}, {"30", "1500"}, 
            {"31", "1550"}, {"32", "1600"}
        };
        /// <summary>
        /// Only codes 0 and 1 have an entry. Init0To10V shows the standard-curve combo only when
        /// the stored value is one of them, and the write path then maps the combo position back to
        /// the key by position.
        /// </summary>
        private Dictionary<string, string> StandardCurveCollection = new Dictionary<string, string>()
        {
            {"0", "MinLevel=0.5%"}, 
            {"1", "MinLevel=0.1%"}           
        };
        /// <summary>
        /// The combo position (0 or 1) becomes the stored dimming-to-minimum value through
        /// SELECT_INDEX in AddDriverWriteContent.
        /// </summary>
        private Dictionary<string, string> DimmingToMinCollection = new Dictionary<string, string>()
        {
            {"0", "Disable"}, 
            {"1", "Enable"}
        };
        /// <summary>
        /// Used for the colour-dimming-to-off combo on pages 0 and 1. The combo position is written
        /// as the stored value when either of those strategies is active.
        /// </summary>
        private Dictionary<string, string> ColourToOffCollection = new Dictionary<string, string>()
        {
            {"0", "Disable"}, 
            {"1", "Enable"}
        };

        /// <summary>
        /// Each descriptor reads Name, BankNo, Address, Length and Type from SettingConfig under
        /// one key. The last three descriptors in this region also parse ReadOnly. These
        /// initializers run before any constructor body, so a non-numeric BankNo, Address or
        /// Length, or a ReadOnly that Boolean.Parse rejects, throws while the object is being
        /// created.
        /// </summary>
        private HandleRWContent dimmingStrategyProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("DIMMING_STRATEGY", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DIMMING_STRATEGY", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DIMMING_STRATEGY", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DIMMING_STRATEGY", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("DIMMING_STRATEGY", "Type")
        };
        /// <summary>
        /// Stored channel 1 curve code, 0 or 1 after NFC clamping. The NFC loader reads it as one
        /// byte at BankNo and Address.
        /// </summary>
        private HandleRWContent ch1CurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH1_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_DIMMING_CURVE", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH1_DIMMING_CURVE", "Type")
        };
        /// <summary>
        /// Channel 2 curve code. It is edited only on page 2, and the other pages pass it through
        /// with the flag set to true.
        /// </summary>
        private HandleRWContent ch2CurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH2_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_DIMMING_CURVE", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH2_DIMMING_CURVE", "Type")
        };
        /// <summary>
        /// Minimum level in tenths of a percent. The NFC path keeps it in 1..1000, so 1000 is shown
        /// as 100.0 % and 1 as 0.1 %. The loader reads it as a 16-bit value.
        /// </summary>
        private HandleRWContent ch1MinLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_MIN_LEVEL_PERCENT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Type")
        };
        /// <summary>
        /// Channel 2 minimum level, in the same tenths-of-a-percent units as channel 1. It is
        /// rewritten from its own control only on page 2.
        /// </summary>
        private HandleRWContent ch2MinLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH2_MIN_LEVEL_PERCENT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_MIN_LEVEL_PERCENT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_MIN_LEVEL_PERCENT", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_MIN_LEVEL_PERCENT", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH2_MIN_LEVEL_PERCENT", "Type")
        };

        /// <summary>
        /// Upper input voltage in tenths of a volt. The NFC path caps it at 100 (10.0 V), and the
        /// control limits edits to 7–10 V, so 95 is shown as 9.5 V.
        /// </summary>
        private HandleRWContent ch1MaxVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH1_MAX_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_MAX_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_MAX_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_MAX_VOLTAGE", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH1_MAX_VOLTAGE", "Type")
        };

        /// <summary>
        /// Channel 2 upper voltage, in tenths of a volt like channel 1. It is shown on pages 0 and
        /// 2 only.
        /// </summary>
        private HandleRWContent ch2MaxVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH2_MAX_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_MAX_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_MAX_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_MAX_VOLTAGE", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH2_MAX_VOLTAGE", "Type")
        };

        /// <summary>
        /// On voltage in tenths of a volt. The NFC path caps it at 20 (2.0 V), and the control
        /// range is 1–2 V.
        /// </summary>
        private HandleRWContent ch1OnVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH1_ON_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_ON_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_ON_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_ON_VOLTAGE", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH1_ON_VOLTAGE", "Type")
        };

        /// <summary>
        /// Channel 2 on voltage. It has the same units and cap as channel 1, and the 0.2 V gap to
        /// the off voltage is kept by Ch2OnNumberIcon_ValueChanged.
        /// </summary>
        private HandleRWContent ch2OnVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH2_ON_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_ON_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_ON_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_ON_VOLTAGE", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH2_ON_VOLTAGE", "Type")
        };

        /// <summary>
        /// Off voltage in tenths of a volt, capped at 20 on NFC load, with a control range of
        /// 0.8–1.8 V. It must stay at least 0.2 V below the on voltage.
        /// </summary>
        private HandleRWContent ch1OffVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH1_OFF_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_OFF_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_OFF_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_OFF_VOLTAGE", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH1_OFF_VOLTAGE", "Type")
        };

        /// <summary>
        /// Channel 2 off voltage. Ch2OffNumberIcon_ValueChanged lowers it when it comes within 0.2
        /// V of the channel 2 on voltage.
        /// </summary>
        private HandleRWContent ch2OffVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH2_OFF_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_OFF_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_OFF_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_OFF_VOLTAGE", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH2_OFF_VOLTAGE", "Type")
        };

        /// <summary>
        /// Fade code, clamped to 3..32 on NFC load so that it always matches a key in
        /// fadeTimeCollection.
        /// </summary>
        private HandleRWContent ch1FadeProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH1_FADE_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_FADE_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_FADE_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH1_FADE_TIME", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH1_FADE_TIME", "Type")
        };
        /// <summary>
        /// Channel 2 fade code. It gets its own combo only on page 2.
        /// </summary>
        private HandleRWContent ch2FadeProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("CH2_FADE_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_FADE_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_FADE_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("CH2_FADE_TIME", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("CH2_FADE_TIME", "Type")
        };
        /// <summary>
        /// Intensity ratio stored as a byte from 0 to 255. InitIntensityRatio scales it to a whole
        /// percent, and the DTW write path scales it back.
        /// </summary>
        private HandleRWContent intensityRatioProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("INTENSITY_RATIO", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("INTENSITY_RATIO", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("INTENSITY_RATIO", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("INTENSITY_RATIO", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("INTENSITY_RATIO", "Type")
        };
        /// <summary>
        /// Dim-to-warm warmest level in tenths of a percent. The NFC path falls back to 1 when the
        /// stored value is 0 or above 1000.
        /// </summary>
        private HandleRWContent dtwWarmLevelProperty = new HandleRWContent()
     {
         Name = SettingConfig.Get0To10V2CHSettingValue("DTW_WORM_LEVEL_PERCENT", "Name"),
         BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DTW_WORM_LEVEL_PERCENT", "BankNo")),
         Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DTW_WORM_LEVEL_PERCENT", "Address")),
         Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DTW_WORM_LEVEL_PERCENT", "Length")),
         Type = SettingConfig.Get0To10V2CHSettingValue("DTW_WORM_LEVEL_PERCENT", "Type")
     };
        /// <summary>
        /// Dim-to-warm coolest level in tenths of a percent. Unlike the warm level, the NFC
        /// fallback for 0 or above 1000 is 1000 (100 %).
        /// </summary>
        private HandleRWContent dtwCoolLevelProperty = new HandleRWContent()
      {
          Name = SettingConfig.Get0To10V2CHSettingValue("DTW_COOL_LEVEL_PERCENT", "Name"),
          BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DTW_COOL_LEVEL_PERCENT", "BankNo")),
          Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DTW_COOL_LEVEL_PERCENT", "Address")),
          Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DTW_COOL_LEVEL_PERCENT", "Length")),
          Type = SettingConfig.Get0To10V2CHSettingValue("DTW_COOL_LEVEL_PERCENT", "Type")
      };
        /// <summary>
        /// Stored standard-curve code, read as one byte. Only 0 and 1 are editable; see
        /// standardCurveEnableValid.
        /// </summary>
        private HandleRWContent standardCurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("NON_STANDARD_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("NON_STANDARD_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("NON_STANDARD_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("NON_STANDARD_CURVE", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("NON_STANDARD_CURVE", "Type"),
            ReadOnly = Boolean.Parse(SettingConfig.Get0To10V2CHSettingValue("NON_STANDARD_CURVE", "ReadOnly"))
        };
        /// <summary>
        /// Set by Init0To10V when the stored standard curve is 0 or 1. AddDriverWriteContent then
        /// writes the combo's choice; otherwise it re-adds the loaded value with the flag set to
        /// true instead of reading a control that was never built.
        /// </summary>
        private bool standardCurveEnableValid;
        /// <summary>
        /// Dimming-to-minimum flag, shown in the general settings. The combo position is written
        /// back as the value.
        /// </summary>
        private HandleRWContent dimmingToMinProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("DIMMING_TO_MINIMUN", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DIMMING_TO_MINIMUN", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DIMMING_TO_MINIMUN", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("DIMMING_TO_MINIMUN", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("DIMMING_TO_MINIMUN", "Type"),
            ReadOnly = Boolean.Parse(SettingConfig.Get0To10V2CHSettingValue("DIMMING_TO_MINIMUN", "ReadOnly"))
        };
        /// <summary>
        /// Colour-dimming-to-off flag. Its combo exists only on pages 0 and 1, and the other
        /// strategies re-add the stored value with the flag set to true.
        /// </summary>
        private HandleRWContent colourDimmingToOffProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get0To10V2CHSettingValue("COLOUR_DIMMING_TO_OFF", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("COLOUR_DIMMING_TO_OFF", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("COLOUR_DIMMING_TO_OFF", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get0To10V2CHSettingValue("COLOUR_DIMMING_TO_OFF", "Length")),
            Type = SettingConfig.Get0To10V2CHSettingValue("COLOUR_DIMMING_TO_OFF", "Type"),
            ReadOnly = Boolean.Parse(SettingConfig.Get0To10V2CHSettingValue("COLOUR_DIMMING_TO_OFF", "ReadOnly"))
        };

        #endregion

        /// <summary>
        /// INIT Control For JSON Configure
        /// </summary>
        public SettingControl0To10V2Ch06Banks(ConfigureReadWrite configureReadWrite)
            : base(configureReadWrite)
        {
            // Every value here arrives as the string stored under the descriptor's Name in the
            // JSON configuration, with no range check, unlike the NFC constructor below.
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            ch2CurveProperty.Value = GetConfigureValue(configureReadWrite, ch2CurveProperty.Name);
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);
            ch2MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2MinLevelProperty.Name);
            ch1MaxVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1MaxVoltageProperty.Name);
            ch1OnVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1OnVoltageProperty.Name);
            ch2MaxVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch2MaxVoltageProperty.Name);
            ch2OnVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch2OnVoltageProperty.Name);
            ch1OffVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1OffVoltageProperty.Name);
            ch2OffVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch2OffVoltageProperty.Name);
            // The colour-temperature values are loaded with the rest, so the CCT controls built
            // later start from the configuration.
            physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
            physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);
            logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
            logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);
            intensityRatioProperty.Value = GetConfigureValue(configureReadWrite, intensityRatioProperty.Name);
            dtwWarmLevelProperty.Value = GetConfigureValue(configureReadWrite, dtwWarmLevelProperty.Name);
            dtwCoolLevelProperty.Value = GetConfigureValue(configureReadWrite, dtwCoolLevelProperty.Name);
            ch1FadeProperty.Value = GetConfigureValue(configureReadWrite, ch1FadeProperty.Name);
            ch2FadeProperty.Value = GetConfigureValue(configureReadWrite, ch2FadeProperty.Name);
            string auxOutputValue = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);            
            auxOutputProperty.Value = auxOutputValue.ToString();

            // These three are loaded before Init0To10V, which reads standardCurveProperty and
            // dimmingToMinProperty to build their combos.
            standardCurveProperty.Value = GetConfigureValue(configureReadWrite, standardCurveProperty.Name);
            dimmingToMinProperty.Value = GetConfigureValue(configureReadWrite, dimmingToMinProperty.Name);
            colourDimmingToOffProperty.Value = GetConfigureValue(configureReadWrite, colourDimmingToOffProperty.Name);


            // One dictionary per strategy page, indexed 0 to 3 like dimmingStrategyDesc. They must
            // exist before InitSelectDriverParameter adds to them, and Dictionary.Add throws on a
            // repeated key, so each page can be filled only once unless it is cleared first.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[4]
                {
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>()
                };
            // Init0To10V reads SelectIndex, which this constructor does not set, so the general
            // controls follow whatever value SelectIndex holds at this point rather than the
            // loaded strategy.
            Init0To10V();
            // Only the order of pages 0 and 1 depends on the strategy: when the stored strategy is
            // "1", its page is built first. Pages 2 and 3 always follow.
            if (dimmingStrategyProperty.Value.Equals("1"))//DTW
            {
                InitSelectDriverParameter(1);
                InitSelectDriverParameter(0);
            }
            else
            {
                InitSelectDriverParameter(0);
                InitSelectDriverParameter(1);
            }
            InitSelectDriverParameter(2);//DUAL_0_10V
            InitSelectDriverParameter(3);//SOLO_0_10V

            // Runs after all four pages exist, so the icon state is set for a fully built control
            // tree.
            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// INIT Control For NFC Configure
        /// </summary>
        public SettingControl0To10V2Ch06Banks(RWBankInfo rwBankInfo, bool powerEnable = false)
            : base(rwBankInfo)
        {
            // The serial number is read as a string of the configured Length starting at its bank
            // address.
            driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));

            byte dimmingStrategyValue = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // A stored strategy above 3 falls back to 1 (Dim to Warm). SelectIndex takes the same
            // value so the first page shown matches.
            if (0 > dimmingStrategyValue ||  dimmingStrategyValue > 3)
            {
                dimmingStrategyValue = 1;
            }
            SelectIndex = dimmingStrategyValue;
            dimmingStrategyProperty.Value = dimmingStrategyValue.ToString();

            // A curve byte above 1 becomes 0, so a stored 5 loads as logarithmic.
            byte ch1CurveValue = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            if (ch1CurveValue > 1)
            {
                ch1CurveValue = 0;
            }
            ch1CurveProperty.Value = ch1CurveValue.ToString();

            byte ch2CurveValue = rwBankInfo.ReadByteValue(ch2CurveProperty.BankNo, ch2CurveProperty.Address);
            if (ch2CurveValue > 1)
            {
                ch2CurveValue = 0;
            }
            ch2CurveProperty.Value = ch2CurveValue.ToString();

            // The value is unsigned, so the <= 0 test only catches 0. Both 0 and anything above
            // 1000 become 1 (0.1 %); for example, 1500 loads as 1.
            ushort ch1MinLevelValue = rwBankInfo.ReadUInt16Value(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            if (ch1MinLevelValue > 1000 || (ch1MinLevelValue <= 0))
            {
                ch1MinLevelValue = 1;
            }
            ch1MinLevelProperty.Value = ch1MinLevelValue.ToString();

            ushort ch2MinLevelValue = rwBankInfo.ReadUInt16Value(ch2MinLevelProperty.BankNo, ch2MinLevelProperty.Address);
            if (ch2MinLevelValue > 1000 || (ch2MinLevelValue <= 0))
            {
                ch2MinLevelValue = 1;
            }
            ch2MinLevelProperty.Value = ch2MinLevelValue.ToString();

            // Caps at 100 tenths (10.0 V). A stored 120 is shown as 10.0 V.
            byte ch1MaxVoltageValue = rwBankInfo.ReadByteValue(ch1MaxVoltageProperty.BankNo, ch1MaxVoltageProperty.Address);
            if (ch1MaxVoltageValue > 100)
            {
                ch1MaxVoltageValue = 100;
            }
            ch1MaxVoltageProperty.Value = ch1MaxVoltageValue.ToString();

            // The same local is reused for the channel 2 upper value and the four on/off values.
            // Each ReadByteValue overwrites it before it is clamped and stored, so no value
            // carries over from one setting to the next.
            ch1MaxVoltageValue = rwBankInfo.ReadByteValue(ch2MaxVoltageProperty.BankNo, ch2MaxVoltageProperty.Address);
            if (ch1MaxVoltageValue > 100)
            {
                ch1MaxVoltageValue = 100;
            }
            ch2MaxVoltageProperty.Value = ch1MaxVoltageValue.ToString();

            //ch1OnVoltageProperty, ch1OffVoltageProperty, ch2OnVoltageProperty, ch2OffVoltageProperty
            ch1MaxVoltageValue = rwBankInfo.ReadByteValue(ch1OnVoltageProperty.BankNo, ch1OnVoltageProperty.Address);
            // Only the upper bound is applied here: a stored 25 becomes 20 (2.0 V).
            if (ch1MaxVoltageValue > 20)
            {
                ch1MaxVoltageValue = 20;
            }
            ch1OnVoltageProperty.Value = ch1MaxVoltageValue.ToString();

            ch1MaxVoltageValue = rwBankInfo.ReadByteValue(ch2OnVoltageProperty.BankNo, ch2OnVoltageProperty.Address);
            if (ch1MaxVoltageValue > 20)
            {
                ch1MaxVoltageValue = 20;
            }
            ch2OnVoltageProperty.Value = ch1MaxVoltageValue.ToString();

            ch1MaxVoltageValue = rwBankInfo.ReadByteValue(ch1OffVoltageProperty.BankNo, ch1OffVoltageProperty.Address);
            if (ch1MaxVoltageValue > 20)
            {
                ch1MaxVoltageValue = 20;
            }
            ch1OffVoltageProperty.Value = ch1MaxVoltageValue.ToString();

            ch1MaxVoltageValue = rwBankInfo.ReadByteValue(ch2OffVoltageProperty.BankNo, ch2OffVoltageProperty.Address);
            if (ch1MaxVoltageValue > 20)
            {
                ch1MaxVoltageValue = 20;
            }
            ch2OffVoltageProperty.Value = ch1MaxVoltageValue.ToString();

            // The colour temperatures and intensity ratio are taken as stored, with no range
            // check.
            ushort physicalWarmestValue = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            physicalWarmestProperty.Value = physicalWarmestValue.ToString();
            ushort physicalCoolestValue = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = physicalCoolestValue.ToString();
            ushort logicalWarmestValue = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = logicalWarmestValue.ToString();
            ushort logicalCoolestValue = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = logicalCoolestValue.ToString();
            byte intensityRatioValue = rwBankInfo.ReadByteValue(intensityRatioProperty.BankNo, intensityRatioProperty.Address);
            intensityRatioProperty.Value = intensityRatioValue.ToString();

            // A warm level of 0 or above 1000 falls back to 1 (0.1 %).
            ushort dtwWarmLevelValue = rwBankInfo.ReadUInt16Value(dtwWarmLevelProperty.BankNo, dtwWarmLevelProperty.Address);
            if (dtwWarmLevelValue > 1000 || dtwWarmLevelValue <= 0)
            {
                dtwWarmLevelValue = 1;
            }
            dtwWarmLevelProperty.Value = dtwWarmLevelValue.ToString();

            // A coolest level of 0 or above 1000 falls back to 1000 (100 %), the opposite end from
            // the warm fallback.
            ushort dtwColdLevelValue = rwBankInfo.ReadUInt16Value(dtwCoolLevelProperty.BankNo, dtwCoolLevelProperty.Address);
            if (dtwColdLevelValue > 1000 || (dtwColdLevelValue <= 0))
            {
                dtwColdLevelValue = 1000;
            }
            dtwCoolLevelProperty.Value = dtwColdLevelValue.ToString();

            // Codes 0–2 become 3 (150 ms) and codes above 32 become 32 (1600 ms), so InitFadeTime
            // always finds the code in fadeTimeCollection.
            byte ch1FadeValue = rwBankInfo.ReadByteValue(ch1FadeProperty.BankNo, ch1FadeProperty.Address);
            if (ch1FadeValue <= 2)
            {
                ch1FadeValue = 3;
            }
            else if (ch1FadeValue > 32)
            {
                ch1FadeValue = 32;
            }
            ch1FadeProperty.Value = ch1FadeValue.ToString();

            byte ch2FadeValue = rwBankInfo.ReadByteValue(ch2FadeProperty.BankNo, ch2FadeProperty.Address);
            if (ch2FadeValue <= 2)
            {
                ch2FadeValue = 3;
            }
            else if (ch2FadeValue > 32)
            {
                ch2FadeValue = 32;
            }
            ch2FadeProperty.Value = ch2FadeValue.ToString();

            // The aux output byte is stored unchanged. Init0To10V shows it only when
            // SupportEnableAuxFunction allows.
            byte auxOutputValue = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxOutputValue.ToString();

            // The pages are allocated here, after all values are read and before any control is
            // built.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[4]
            {
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>()
            };


            // These three bytes are not clamped. An out-of-range standard curve is handled in
            // Init0To10V by hiding its combo.
            standardCurveProperty.Value = rwBankInfo.ReadByteValue(standardCurveProperty.BankNo, standardCurveProperty.Address).ToString();
            dimmingToMinProperty.Value = rwBankInfo.ReadByteValue(dimmingToMinProperty.BankNo, dimmingToMinProperty.Address).ToString();
            colourDimmingToOffProperty.Value = rwBankInfo.ReadByteValue(colourDimmingToOffProperty.BankNo, colourDimmingToOffProperty.Address).ToString();

            // This is the same build sequence as the JSON constructor, but here SelectIndex was
            // set from the clamped stored strategy, so the general controls match it.
            Init0To10V();
            if (dimmingStrategyProperty.Value.Equals("1"))//DTW
            {
                InitSelectDriverParameter(1);
                InitSelectDriverParameter(0);
            }
            else
            {
                InitSelectDriverParameter(0);
                InitSelectDriverParameter(1);
            }
            InitSelectDriverParameter(2);//DUAL_0_10V
            InitSelectDriverParameter(3);//SOLO_0_10V

            InitCurrentIconState(SelectIndex);
        }


        /// <summary>
        /// Builds the controls shared by all strategies into GeneralSettingCollection and related
        /// sets: the strategy combo, the standard curve, dimming-to-minimum, the curve and
        /// minimum-level controls, and optionally aux. InitCurrent runs last. Every call adds under
        /// fixed keys, so GeneralSettingCollection has to be empty before a second call.
        /// </summary>
        private void Init0To10V()
        {
            // SelectIndex is copied once so that all the choices below use the same strategy.
            int selectIndex = SelectIndex;
            SetDriverTypePropertyIcon(selectIndex, dimmingStrategyDesc);
            // A stored standard curve other than 0 or 1 is not shown and is passed through on write.
            ushort standardCurve = Convert.ToUInt16(standardCurveProperty.Value);
            standardCurveEnableValid = standardCurve == 0 || standardCurve == 1;
            if (standardCurveEnableValid)
            {
                SetStandardCurveIcon(standardCurve, StandardCurveCollection);
            }
            SetDimmingToMinCurveIcon(Convert.ToUInt16(dimmingToMinProperty.Value), DimmingToMinCollection);
            // The dual strategy (2) gets separate curve and minimum-level controls for each
            // channel. Every other strategy shows a single curve and minimum level taken from
            // channel 1.
            if (selectIndex == 2)
            {
                int indexIcon = Convert.ToInt32(ch1CurveProperty.Value);
                SetCurvePropertyIcon1(indexIcon, curveCollection);
                int indexIcon2 = Convert.ToInt32(ch2CurveProperty.Value);
                SetCurvePropertyIcon2(indexIcon2, curveCollection);

                // Tenths of a percent become percent: a stored 5 is shown as 0.5. The control
                // allows 0.1 to 100 in the 0.1 steps suggested by the third argument.
                double minPercent = Convert.ToDouble(ch1MinLevelProperty.Value) / 10;
                SetMinLevelPropertyIcon1(Convert.ToDecimal(minPercent), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
                double minPercent2 = Convert.ToDouble(ch2MinLevelProperty.Value) / 10;
                SetMinLevelPropertyIcon2(Convert.ToDecimal(minPercent2), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                int indexIcon = Convert.ToInt32(ch1CurveProperty.Value);
                SetCurvePropertyIcon(indexIcon, curveCollection);
                double minPercent = Convert.ToDouble(ch1MinLevelProperty.Value) / 10;
                SetMinLevelPropertyIcon10V(Convert.ToDecimal(minPercent), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            // Aux is enabled only when SupportEnableAuxFunction returns true.
            // AddDriverWriteContent checks the same condition before reading the aux combo.
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }
            InitCurrent();
        }

        /// <summary>
        /// Keeps the dim-to-warm lower bound tied to the CCT minimum level. Nothing happens when
        /// page 1 has no "DTW Level" entry or its warmest control is missing.
        /// </summary>
        protected override void numericUpDown_ValueChanged(object sender, TextChangedEventArgs e)
        {
            NumberControlVM minLevelVM = (NumberControlVM)GetUserControlVM("CH1 Minimum Level");
            if (IsUserControlVMIncluded("DTW Level", 1))
            {
                TwoNumberControlVM dtwLevelVM = (TwoNumberControlVM)GetUserControlVM("DTW Level", 1);
                NumberUpDownControl warmestLevelControl = (NumberUpDownControl)GetUserControlFromKeyName("Warmest Level", 1);
                if (warmestLevelControl == null)
                    return;

                // Together the two tests set the DTW minimum and the warmest control's minimum
                // equal to the CH1 minimum level whenever they differ, in either direction. For
                // example, CH1 2.5 with DTW minimum 0.1 raises both to 2.5.
                if (minLevelVM.VALUE < dtwLevelVM.Minimum)
                {
                    dtwLevelVM.Minimum = Convert.ToDecimal(Convert.ToDouble(minLevelVM.VALUE));
                    warmestLevelControl.Minimum = Convert.ToDecimal(Convert.ToDouble(minLevelVM.VALUE));
                }

                if (minLevelVM.VALUE > dtwLevelVM.Minimum)
                {
                    dtwLevelVM.Minimum = Convert.ToDecimal(Convert.ToDouble(minLevelVM.VALUE));
                    warmestLevelControl.Minimum = Convert.ToDecimal(Convert.ToDouble(minLevelVM.VALUE));
                }
            }
        }

        /// <summary>
        /// Builds the dimming-to-minimum combo with the given selection into
        /// GeneralSettingCollection under the descriptor's name. It adds rather than replaces, so
        /// the collection must be cleared before the combo is built again.
        /// </summary>
        public void SetDimmingToMinCurveIcon(int select, Dictionary<string, string> dimmingToMinCollection)
        {

            ComboControlParamter paramter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = dimmingToMinCollection,
                KeyName = dimmingToMinProperty.Name,
                DisplayLabel = "Dimming To Minimum"
            };

            ComboControl comboControl = null;
            ControlCollection iconControl = CreatComboControlCollection(paramter, out comboControl);
            GeneralSettingCollection.Add(dimmingToMinProperty.Name, iconControl);
        }

        /// <summary>
        /// The parameter is the page index, not the selection: the selected item comes from
        /// colourDimmingToOffProperty.Value. The combo goes into that page under the descriptor's
        /// name, which AddSelectDimmingStrategy uses to find it.
        /// </summary>
        public void SetColorToOffCurveIcon(int select, Dictionary<string, string> colourToOffCollection)
        {
            ComboControlParamter paramter = new ComboControlParamter()
            {
                Select = Convert.ToUInt16(colourDimmingToOffProperty.Value),
                DriverCollection = colourToOffCollection,
                KeyName = colourDimmingToOffProperty.Name,
                DisplayLabel = "Dimming Color To Off"
            };

            ComboControl comboControl = null;
            ControlCollection iconControl = CreatComboControlCollection(paramter, out comboControl);
            SelectSettingCollection[select].Add(colourDimmingToOffProperty.Name, iconControl);
        }

        /// <summary>
        /// Returns the same enum value whatever the strategy. GenerateWriteArray writes its name as
        /// the driver type.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            return DriverTypeByDimmingStrategy.ZeroTenV1Chan;
        }

        /// <summary>
        /// Pages 0 and 2 get separate voltage groups for channel 1 and channel 2; pages 1 and 3 get
        /// one unlabeled channel 1 group. Each group chains Upper (7–10 V), On (1–2 V) and Off
        /// (0.8–1.8 V) into one ControlCollection stored under the upper-voltage descriptor's name.
        /// Stored tenths are divided by 10, so 95 is shown as 9.5 V.
        /// </summary>
        private void InitVoltageLimit(int selectIndex)
        {
            if (selectIndex == 0 || selectIndex == 2)
            {
                NumberUpDownControl maxControl = null;
                double maxVoltage = Convert.ToDouble(ch1MaxVoltageProperty.Value) / 10;
                NumberControlParameter maxVoltageParameter = new NumberControlParameter()
                {
                    Value = Convert.ToDecimal(maxVoltage),
                    MaxValue = Convert.ToDecimal(10),
                    MinValue = Convert.ToDecimal(7),
                    KeyName = ch1MaxVoltageProperty.Name,
                    DisplayLabel = "Ch1 Input 0-10V Voltage Range:",
                    DisplayContent = "Upper",
                    Unit = "V"
                };
                // This first call starts a new collection. The following calls pass max_on back
                // in, so the On and Off controls join the same group.
                ControlCollection max_on = CreatNumberControlCollection(maxVoltageParameter, out maxControl);



                double onPercent = Convert.ToDouble(ch1OnVoltageProperty.Value) / 10;
                NumberUpDownControl onControl = null;
                NumberControlParameter onParameter1 = new NumberControlParameter()
                {
                    Value = Convert.ToDecimal(onPercent),
                    MaxValue = Convert.ToDecimal(2),
                    MinValue = Convert.ToDecimal(1),
                    KeyName = ch1OnVoltageProperty.Name,
                    DisplayContent = "On",
                    Unit = "V"
                };
                max_on = CreatNumberControlCollection(onParameter1, out onControl, max_on);
                // The On and Off handlers together keep On at least 0.2 V above Off, whichever one
                // is edited.
                onControl.numericUpDown.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(Ch1OnNumberIcon_ValueChanged);


                double offPercent = Convert.ToDouble(ch1OffVoltageProperty.Value) / 10;
                NumberUpDownControl offControl = null;
                NumberControlParameter offParameter = new NumberControlParameter()
                {
                    Value = Convert.ToDecimal(offPercent),
                    MaxValue = Convert.ToDecimal(1.8),
                    MinValue = Convert.ToDecimal(0.8),
                    KeyName = ch1OffVoltageProperty.Name,
                    DisplayContent = "Off",
                    Unit = "V"
                };
                max_on = CreatNumberControlCollection(offParameter, out offControl, max_on);
                offControl.numericUpDown.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(Ch1OffNumberIcon_ValueChanged);
                // The group is keyed by the upper-voltage name even though it also holds the On
                // and Off controls.
                SelectSettingCollection[selectIndex].Add(ch1MaxVoltageProperty.Name, max_on);


                // The channel 2 group mirrors channel 1 with its own descriptors and handlers and
                // is stored under the channel 2 upper-voltage name.
                NumberUpDownControl maxControl2 = null;
                double maxVoltage2 = Convert.ToDouble(ch2MaxVoltageProperty.Value) / 10;
                NumberControlParameter maxVoltageParameter2 = new NumberControlParameter()
                {
                    Value = Convert.ToDecimal(maxVoltage2),
                    MaxValue = Convert.ToDecimal(10),
                    MinValue = Convert.ToDecimal(7),
                    KeyName = ch2MaxVoltageProperty.Name,
                    DisplayLabel = "Ch2 Input 0-10V Voltage Range:",
                    DisplayContent = "Upper",
                    Unit = "V"
                };
                ControlCollection max_on2 = CreatNumberControlCollection(maxVoltageParameter2, out maxControl2);        
                double onPercent2 = Convert.ToDouble(ch2OnVoltageProperty.Value) / 10;
                NumberUpDownControl onControl2 = null;
                NumberControlParameter onParameter2 = new NumberControlParameter()
                {
                    Value = Convert.ToDecimal(onPercent2),
                    MaxValue = Convert.ToDecimal(2),
                    MinValue = Convert.ToDecimal(1),
                    KeyName = ch2OnVoltageProperty.Name,
                    DisplayContent = "On",
                    Unit = "V"
                };
                max_on2 = CreatNumberControlCollection(onParameter2, out onControl2, max_on2);
                onControl2.numericUpDown.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(Ch2OnNumberIcon_ValueChanged);             
                double offPercent2 = Convert.ToDouble(ch2OffVoltageProperty.Value) / 10;
                NumberUpDownControl offControl2 = null;
                NumberControlParameter offParameter2 = new NumberControlParameter()
                {
                    Value = Convert.ToDecimal(offPercent2),
                    MaxValue = Convert.ToDecimal(1.8),
                    MinValue = Convert.ToDecimal(0.8),
                    KeyName = ch2OffVoltageProperty.Name,
                    DisplayContent = "Off",
                    Unit = "V"
                };
                max_on2 = CreatNumberControlCollection(offParameter2, out offControl2, max_on2);
                offControl2.numericUpDown.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(Ch2OffNumberIcon_ValueChanged);          
                SelectSettingCollection[selectIndex].Add(ch2MaxVoltageProperty.Name, max_on2);
            }
            else
            {
                // Single-channel layout for pages 1 and 3. The label has no channel prefix because
                // only channel 1 is edited.
                NumberUpDownControl maxControl = null;
                double maxVoltage = Convert.ToDouble(ch1MaxVoltageProperty.Value) / 10;
                NumberControlParameter maxVoltageParameter = new NumberControlParameter()
                {
                    Value = Convert.ToDecimal(maxVoltage),
                    MaxValue = Convert.ToDecimal(10),
                    MinValue = Convert.ToDecimal(7),
                    KeyName = ch1MaxVoltageProperty.Name,
                    DisplayLabel = "Input 0-10V Voltage Range:",
                    DisplayContent = "Upper",
                    Unit = "V"
                };
                ControlCollection max_on = CreatNumberControlCollection(maxVoltageParameter, out maxControl);


             

                double onPercent = Convert.ToDouble(ch1OnVoltageProperty.Value) / 10;
                NumberUpDownControl onControl = null;
                NumberControlParameter onParameter1 = new NumberControlParameter()
                {
                    Value = Convert.ToDecimal(onPercent),
                    MaxValue = Convert.ToDecimal(2),
                    MinValue = Convert.ToDecimal(1),
                    KeyName = ch1OnVoltageProperty.Name,
                    DisplayContent = "On",
                    Unit = "V"
                };
                max_on = CreatNumberControlCollection(onParameter1, out onControl, max_on);
                onControl.numericUpDown.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(Ch1OnNumberIcon_ValueChanged);


                double offPercent = Convert.ToDouble(ch1OffVoltageProperty.Value) / 10;
                NumberUpDownControl offControl = null;
                NumberControlParameter offParameter = new NumberControlParameter()
                {
                    Value = Convert.ToDecimal(offPercent),
                    MaxValue = Convert.ToDecimal(1.8),
                    MinValue = Convert.ToDecimal(0.8),
                    KeyName = ch1OffVoltageProperty.Name,
                    DisplayContent = "Off",
                    Unit = "V"
                };
                max_on = CreatNumberControlCollection(offParameter, out offControl, max_on);
                offControl.numericUpDown.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(Ch1OffNumberIcon_ValueChanged);             
                SelectSettingCollection[selectIndex].Add(ch1MaxVoltageProperty.Name, max_on);
            }
        }

        /// <summary>
        /// Fills one strategy page. Tunable White: CCT, fade, voltages and colour-to-off. Dim to
        /// Warm: DTW CCT, intensity ratio, DTW level, fade, voltages and colour-to-off. Solo: the
        /// optional channel enables, fade and voltages. Dual: fade and both channels' voltages. Any
        /// other index adds nothing.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            switch (selectIndex)
            {
                case 0://Tunable White 
                    InitCCTIcon(selectIndex, true);
                    InitFadeTime(selectIndex);
                    InitVoltageLimit(selectIndex);
                    SetColorToOffCurveIcon(selectIndex, ColourToOffCollection);
                    break;
                case 1://Dim to Warm
                    InitDimToWarmIcon(selectIndex);
                    InitIntensityRatio(selectIndex);
                    InitDTWLevel(selectIndex);
                    InitFadeTime(selectIndex);
                    InitVoltageLimit(selectIndex);
                    SetColorToOffCurveIcon(selectIndex, ColourToOffCollection);
                    break;
                case 3: //Solo 0-10V Dimming
                    InitSoloEnable(selectIndex);
                    InitFadeTime(selectIndex);
                    InitVoltageLimit(selectIndex);
                    break;
                case 2: //Dual 0-10V Dimming
                    InitFadeTime(selectIndex);
                    InitVoltageLimit(selectIndex);
                    break;
            }

        }

        /*Dim To Warm***START********************************************************************/

        private void InitIntensityRatio(int selectIndex)
        {
            // Builds a whole-percent control for the intensity ratio on the given page.
            NumberUpDownControl IntensityRatioControl = null;

            // Integer scaling from 0–255 to percent truncates: a stored 128 gives 12800 / 255 =
            // 50. The write path computes 50 × 255 / 100 = 127.5, which Convert.ToInt32 rounds to
            // the even 128, so that value round-trips.
            int intensityRatio = Convert.ToInt32(intensityRatioProperty.Value) * 100 / 0xff;
            NumberControlParameter intensityRatioParamter = new NumberControlParameter()
            {
                Value = intensityRatio,
                MaxValue = 100,
                MinValue = 1,
                KeyName = "Intensity Ratio",
                DisplayLabel = "Intensity Ratio",
                Unit = "%",
                DecimalPlaces = 0,
            };

            ControlCollection intesitySpeedControl = CreatNumberControlCollection(intensityRatioParamter, out IntensityRatioControl);
            // The literal key "Intensity Ratio" is the one AddSelectDimmingStrategy looks up when
            // the DTW strategy is written.
            SelectSettingCollection[selectIndex].Add("Intensity Ratio", intesitySpeedControl);

        }
        /// <summary>
        /// Builds the warmest and coolest level inputs, both bound to one TwoNumberControlVM.
        /// Stored tenths become percent, and the warmest value starts at no less than the CH1
        /// minimum level: warm 5 (0.5 %) with minimum 10 (1.0 %) starts at 1.0.
        /// numericUpDown_ValueChanged later moves the lower bound with the minimum level.
        /// </summary>
        private void InitDTWLevel(int selectIndex)
        {
            double warmestPercent = Convert.ToDouble(dtwWarmLevelProperty.Value) / 10;
            double coolestPercent = Convert.ToDouble(dtwCoolLevelProperty.Value) / 10;
            double minLevelPercent = Convert.ToDouble(ch1MinLevelProperty.Value) / 10;
            TwoNumberControlVM twoNumberControlVM = new TwoNumberControlVM()
            {
                LOW_VALUE = warmestPercent > minLevelPercent ? Convert.ToDecimal(warmestPercent) : Convert.ToDecimal(minLevelPercent),
                HIGH_VALUE = Convert.ToDecimal(coolestPercent),
                PrefixHighMessage = "Coolest Level ",
                PrefixLowMessage = "Warmest Level ",
                Maximum = Convert.ToDecimal(100),
                Minimum = Convert.ToDecimal(Convert.ToDouble(ch1MinLevelProperty.Value) / 10),
            };
            ControlCollection iconControl = new ControlCollection();
            NumberUpDownControl warmestLevelControl = new NumberUpDownControl();
            warmestLevelControl.Maximum = 100;
            warmestLevelControl.Minimum = Convert.ToDecimal(Convert.ToDouble(ch1MinLevelProperty.Value) / 10); ;
            warmestLevelControl.Unit = "%";
            warmestLevelControl.DisplayContent = "Warmest";

            // The two-way binding with the PropertyChanged trigger pushes every edit into the
            // shared view model at once, and ValidatesOnDataErrors shows that model's validation
            // errors on the control.
            Binding cctBind = new Binding("LOW_VALUE");
            cctBind.Source = twoNumberControlVM;
            cctBind.Mode = BindingMode.TwoWay;
            cctBind.ValidatesOnDataErrors = true;
            cctBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            warmestLevelControl.DataContext = twoNumberControlVM;
            warmestLevelControl.SetBinding(NumberUpDownControl.NumberProperty, cctBind);
            // Registering the view model as "DTW Level" and the control as "Warmest Level" is what
            // lets GetUserControlVM and GetUserControlFromKeyName find them on page 1.
            iconControl.ControlVMArray.Add("DTW Level", twoNumberControlVM);
            iconControl.SettingCollection = new Dictionary<string, UserControl>()
            {
                {"Warmest Level", warmestLevelControl},
            };


            NumberUpDownControl coolestLevelControl = new NumberUpDownControl();
            coolestLevelControl.Maximum = 100;
            coolestLevelControl.Minimum = 1;
            coolestLevelControl.Unit = "%";
            coolestLevelControl.DisplayContent = "Coolest";


            // A new Binding object is created for the coolest side. The warmest control keeps the
            // first binding, which is already attached.
            cctBind = new Binding("HIGH_VALUE");
            cctBind.Source = twoNumberControlVM;
            cctBind.Mode = BindingMode.TwoWay;
            cctBind.ValidatesOnDataErrors = true;
            cctBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            coolestLevelControl.DataContext = twoNumberControlVM;
            coolestLevelControl.SetBinding(NumberUpDownControl.NumberProperty, cctBind);
            iconControl.SettingCollection.Add("Coolest Level", coolestLevelControl);
            iconControl.displayLabel = "Dim To Warm Level";
            SelectSettingCollection[selectIndex].Add("DTW Level", iconControl);

        }

        /// <summary>
        /// The position in fadeTimeCollection's key list becomes the combo selection: stored code
        /// 10 gives position 7 ("500" ms). Page 2 adds a second combo for channel 2. Both use the
        /// key strings that the write path looks up together with SelectIndex.
        /// </summary>
        private void InitFadeTime(int selectIndex)
        {
            if (selectIndex == 2)
            {
                int ch1Fadeindex = fadeTimeCollection.Keys.ToList<string>().IndexOf(ch1FadeProperty.Value);
                ComboControlParamter ch1Fadeparamter = new ComboControlParamter()
                {
                    Select = ch1Fadeindex,
                    DriverCollection = fadeTimeCollection,
                    KeyName = "Ch1 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time(CH1)"
                };
                ComboControl fadeComboControl = null;
                ControlCollection cctControl = CreatComboControlCollection(ch1Fadeparamter, out fadeComboControl);
                SelectSettingCollection[selectIndex].Add("Ch1 Fade Time", cctControl);

                int ch2Fadeindex = fadeTimeCollection.Keys.ToList<string>().IndexOf(ch2FadeProperty.Value);
                ComboControlParamter ch2Fadeparamter = new ComboControlParamter()
                {
                    Select = ch2Fadeindex,
                    DriverCollection = fadeTimeCollection,
                    KeyName = "Ch2 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time(CH2)"
                };
                ComboControl fade2ComboControl = null;
                ControlCollection cct2Control = CreatComboControlCollection(ch2Fadeparamter, out fade2ComboControl);
                SelectSettingCollection[selectIndex].Add("Ch2 Fade Time", cct2Control);
            }
            else
            {
                int ch1Fadeindex = fadeTimeCollection.Keys.ToList<string>().IndexOf(ch1FadeProperty.Value);
                ComboControlParamter ch1Fadeparamter = new ComboControlParamter()
                {
                    Select = ch1Fadeindex,
                    DriverCollection = fadeTimeCollection,
                    KeyName = "Ch1 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time"
                };
                ComboControl fadeComboControl = null;
                ControlCollection cctControl = CreatComboControlCollection(ch1Fadeparamter, out fadeComboControl);
                SelectSettingCollection[selectIndex].Add("Ch1 Fade Time", cctControl);
            }

        }
        /*Dim To Warm***END********************************************************************/

        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs only when UpdateSettingIconEvent has a subscriber. It clears the general
            // controls and the newly selected page, then rebuilds them. Pages for other strategies
            // keep the controls built at construction.
            ComboBox comboBox = sender as ComboBox;
            if (this.UpdateSettingIconEvent != null)
            {
                SelectIndex = comboBox.SelectedIndex;
                // Both clears must happen before Init0To10V and InitSelectDriverParameter, because
                // those use Dictionary.Add and would throw on keys left from the earlier build.
                this.GeneralSettingCollection.Clear();
                SelectSettingCollection[SelectIndex].Clear();
                Init0To10V();
                // The colour temperatures are reset before the page is rebuilt, so the new CCT
                // controls start at 1500–3200 for Dim to Warm and 1500–6500 for the other
                // strategies, replacing loaded values.
                if (SelectIndex == 1)
                {
                    physicalCoolestProperty.Value = Convert.ToString(3200);
                    physicalWarmestProperty.Value = Convert.ToString(1500);
                    logicalCoolestProperty.Value = Convert.ToString(3200);
                    logicalWarmestProperty.Value = Convert.ToString(1500);
                }
                else
                {
                    physicalCoolestProperty.Value = Convert.ToString(6500);
                    physicalWarmestProperty.Value = Convert.ToString(1500);
                    logicalCoolestProperty.Value = Convert.ToString(6500);
                    logicalWarmestProperty.Value = Convert.ToString(1500);
                }
                InitSelectDriverParameter(SelectIndex);

                // Subscribers are told only after the page is complete. The icon state is then set
                // for the new index.
                UpdateSettingIconEvent();
                InitCurrentIconState(SelectIndex);
            }
        }

        /// <summary>
        /// Adds the two channel-enable combos only when soloChanDisableConfigurable is set. Each
        /// combo selects the entry whose position equals the stored number, so "0" selects the
        /// first entry of soloEnableDesc, and each gets its own selection handler.
        /// </summary>
        private void InitSoloEnable(int selectIndex)
        {
            if (soloChanDisableConfigurable)
            {
                short soloCh1EnableValue = Convert.ToInt16(soloCh1EnableProperty.Value);
                ComboControlParamter soloCh1Enableparamter = new ComboControlParamter()
                {
                    Value = soloCh1EnableProperty.Value,
                    Select = soloCh1EnableValue,
                    DriverCollection = soloEnableDesc,
                    KeyName = soloCh1EnableProperty.Name,
                    DisplayLabel = soloCh1EnableProperty.Name
                };
                ComboControl soloCh1EnableComboControl = null;
                ControlCollection soloCh1EnableControl = CreatComboControlCollection(soloCh1Enableparamter, out soloCh1EnableComboControl);
                SelectSettingCollection[selectIndex].Add(soloCh1EnableProperty.Name, soloCh1EnableControl);
                soloCh1EnableComboControl.SelectionChanged += new SelectionChangedEventHandler(SoloChan1_SelectionChanged);


                short soloCh2EnableValue = Convert.ToInt16(soloCh2EnableProperty.Value);
                ComboControlParamter soloCh2Enableparamter = new ComboControlParamter()
                {
                    Value = soloCh2EnableProperty.Value,
                    Select = soloCh2EnableValue,
                    DriverCollection = soloEnableDesc,
                    KeyName = soloCh2EnableProperty.Name,
                    DisplayLabel = soloCh2EnableProperty.Name
                };
                ComboControl soloCh2EnableComboControl = null;
                ControlCollection soloCh2EnableControl = CreatComboControlCollection(soloCh2Enableparamter, out soloCh2EnableComboControl);
                SelectSettingCollection[selectIndex].Add(soloCh2EnableProperty.Name, soloCh2EnableControl);
                soloCh2EnableComboControl.SelectionChanged += new SelectionChangedEventHandler(SoloChan2_SelectionChanged);
            }
        }

        /// <summary>
        /// Raises On so that it stays at least 0.2 V above Off. With Off at 1.5 V, an On of 1.6 V
        /// is set to 1.7 V. The view models are found by descriptor name alone, with no page index.
        /// </summary>
        private void Ch1OnNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {         
            NumberControlVM offLightLevelVM = (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name);
            NumberControlVM onLightLevelVM = (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name);
            decimal offOutputVoltage = offLightLevelVM.VALUE;
            decimal onOutputVoltage = onLightLevelVM.VALUE;
            decimal maxOnLightLevel = onLightLevelVM.Maximum;
            decimal minOnLightLevel = onLightLevelVM.Minimum;
            if (onOutputVoltage - offOutputVoltage < Convert.ToDecimal(0.2))
            {
                onLightLevelVM.VALUE = offOutputVoltage + Convert.ToDecimal(0.2);
            } 
        }

        /// <summary>
        /// Lowers Off instead of raising On. With On at 1.2 V, an Off of 1.1 V is set to 1.0 V.
        /// </summary>
        private void Ch1OffNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {          
            NumberControlVM offLightLevelVM = (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name);
            NumberControlVM onLightLevelVM = (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name);
            decimal offOutputVoltage = offLightLevelVM.VALUE;
            decimal onOutputVoltage = onLightLevelVM.VALUE;
            if (onOutputVoltage - offOutputVoltage < Convert.ToDecimal(0.2))
            {
                offLightLevelVM.VALUE = onOutputVoltage - Convert.ToDecimal(0.2);
            }
        }

        /// <summary>
        /// Channel 2 copy of the channel 1 rule: On is raised to Off + 0.2 V when the gap is
        /// smaller.
        /// </summary>
        private void Ch2OnNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            NumberControlVM offLightLevelVM = (NumberControlVM)GetUserControlVM(ch2OffVoltageProperty.Name);
            NumberControlVM onLightLevelVM = (NumberControlVM)GetUserControlVM(ch2OnVoltageProperty.Name);
            decimal offOutputVoltage = offLightLevelVM.VALUE;
            decimal onOutputVoltage = onLightLevelVM.VALUE;
            decimal maxOnLightLevel = onLightLevelVM.Maximum;
            decimal minOnLightLevel = onLightLevelVM.Minimum;
            if (onOutputVoltage - offOutputVoltage < Convert.ToDecimal(0.2))
            {
                onLightLevelVM.VALUE = offOutputVoltage + Convert.ToDecimal(0.2);
            }
        }

        /// <summary>
        /// Channel 2 copy of the Off rule: Off is lowered to On − 0.2 V when the gap is smaller.
        /// </summary>
        private void Ch2OffNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            NumberControlVM offLightLevelVM = (NumberControlVM)GetUserControlVM(ch2OffVoltageProperty.Name);
            NumberControlVM onLightLevelVM = (NumberControlVM)GetUserControlVM(ch2OnVoltageProperty.Name);
            decimal offOutputVoltage = offLightLevelVM.VALUE;
            decimal onOutputVoltage = onLightLevelVM.VALUE;
            if (onOutputVoltage - offOutputVoltage < Convert.ToDecimal(0.2))
            {
                offLightLevelVM.VALUE = onOutputVoltage - Convert.ToDecimal(0.2);
            }
        }

        /// <summary>
        /// Appends the values that depend on the active strategy. Values edited on the current page
        /// are read from their view models, converted and added with the flag set to false; values
        /// belonging to other pages are re-added from their loaded strings with the flag set to
        /// true.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            switch (SelectIndex)
            {
                // Solo strategy: only the channel-enable combos are read, and their positions are
                // written as the values.
                case 3:
                    if (soloChanDisableConfigurable)
                    {
                        ComboControlVM soloCh1EnableVM = (ComboControlVM)GetUserControlVM(soloCh1EnableProperty.Name);
                        soloCh1EnableProperty.Value = soloCh1EnableVM.SELECT_INDEX.ToString();
                        AddWriteArray(writeReadArray, soloCh1EnableProperty, false);
                        ComboControlVM soloCh2EnableVM = (ComboControlVM)GetUserControlVM(soloCh2EnableProperty.Name);
                        soloCh2EnableProperty.Value = soloCh2EnableVM.SELECT_INDEX.ToString();
                        AddWriteArray(writeReadArray, soloCh2EnableProperty, false);
                    }
                    AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                    AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                    AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                    AddWriteArray(writeReadArray, logicalWarmestProperty, true);

                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, true);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, true);
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, true);
                    AddWriteArray(writeReadArray, intensityRatioProperty, true);
                    //DualOutput
                    AddWriteArray(writeReadArray, ch2CurveProperty, true);
                    AddWriteArray(writeReadArray, ch2FadeProperty, true);
                    AddWriteArray(writeReadArray, ch2MinLevelProperty, true);
                    AddWriteArray(writeReadArray, ch2MaxVoltageProperty, true);
                    AddWriteArray(writeReadArray, ch2OnVoltageProperty, true);
                    AddWriteArray(writeReadArray, ch2OffVoltageProperty, true);
                    break;
                // Dual strategy: every channel 2 setting is read from page 2's controls.
                case 2:
                    AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                    AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                    AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                    AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, true);

                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, true);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, true);
                    AddWriteArray(writeReadArray, intensityRatioProperty, true);
                    //DualOutput
                    if (soloChanDisableConfigurable)
                    {
                        AddWriteArray(writeReadArray, soloCh1EnableProperty, true);
                        AddWriteArray(writeReadArray, soloCh2EnableProperty, true);
                    }


                    // The curve index decides which DimmingValue helper converts the shown percent
                    // into stored tenths. The view model is then set to the stored value divided
                    // by 10, so the display matches what is written.
                    int ch2Curve = GetDimmingCurveIndex2();
                    ch2CurveProperty.Value = ch2Curve.ToString();
                    AddWriteArray(writeReadArray, ch2CurveProperty, false);

                    NumberControlVM ch2MinLevelVM = (NumberControlVM)GetUserControlVM("CH2 Minimum Level");
                    decimal ch2LightLevel = ch2MinLevelVM.VALUE;
                    int minLevel2 = 0;
                    int linCurveRef2 = 0;
                    if (ch2Curve == 0)
                    {
                        minLevel2 = DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(ch2LightLevel));
                    }

                    else
                    {
                        minLevel2 = DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(ch2LightLevel), ref linCurveRef2);
                    }
                    ch2MinLevelVM.VALUE = Convert.ToDecimal(minLevel2 / 10.0);
                    ch2MinLevelProperty.Value = minLevel2.ToString();
                    AddWriteArray(writeReadArray, ch2MinLevelProperty, false);


                    // The combo position maps back to the fade code through the key list: position
                    // 7 is stored as "10".
                    ComboControlVM ch2FadeTimeVM = (ComboControlVM)GetUserControlVM("Ch2 Fade Time", SelectIndex);
                    string ch2FadeTime = fadeTimeCollection.Keys.ToList<string>()[ch2FadeTimeVM.SELECT_INDEX];
                    ch2FadeProperty.Value = ch2FadeTime;
                    AddWriteArray(writeReadArray, ch2FadeProperty, false);


                    // Volts become tenths through × 10 and Convert.ToByte, so 9.5 V is written as
                    // 95. The control maximum of 10 V keeps this at or below 100.
                    NumberControlVM ch2MaxNumberControl = (NumberControlVM)GetUserControlVM(ch2MaxVoltageProperty.Name);
                    decimal ch2MaxVoltageVM = ch2MaxNumberControl.VALUE * 10;
                    ch2MaxVoltageProperty.Value = Convert.ToByte(ch2MaxVoltageVM).ToString();
                    AddWriteArray(writeReadArray, ch2MaxVoltageProperty, false);

                    NumberControlVM ch2OnNumberControl = (NumberControlVM)GetUserControlVM(ch2OnVoltageProperty.Name);
                    decimal ch2OnVoltageVM = ch2OnNumberControl.VALUE * 10;
                    ch2OnVoltageProperty.Value = Convert.ToByte(ch2OnVoltageVM).ToString();
                    AddWriteArray(writeReadArray, ch2OnVoltageProperty, false);

                    NumberControlVM ch2OffNumberControl = (NumberControlVM)GetUserControlVM(ch2OffVoltageProperty.Name);
                    decimal ch2OffVoltageVM = ch2OffNumberControl.VALUE * 10;
                    ch2OffVoltageProperty.Value = Convert.ToByte(ch2OffVoltageVM).ToString();
                    AddWriteArray(writeReadArray, ch2OffVoltageProperty, false);
                    break;
                // Dim to Warm: CCT from the DTW control, then levels × 10 (2.5 % becomes 25),
                // intensity percent × 255 / 100 rounded, and colour-to-off from its combo. Channel
                // 2 values are passed through.
                case 1:
                    GetDTWWriteContent(writeReadArray);
                    TwoNumberControlVM dimToWarmLevelVM = (TwoNumberControlVM)GetUserControlVM("DTW Level");
                    dtwWarmLevelProperty.Value = Convert.ToInt32(dimToWarmLevelVM.LOW_VALUE * 10).ToString();
                    dtwCoolLevelProperty.Value = Convert.ToInt32(dimToWarmLevelVM.HIGH_VALUE * 10).ToString();

                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, false);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, false);

                    NumberControlVM intensityRatioVM = (NumberControlVM)GetUserControlVM("Intensity Ratio");
                    intensityRatioProperty.Value = Convert.ToInt32(intensityRatioVM.VALUE * 0xff / 100).ToString();
                    AddWriteArray(writeReadArray, intensityRatioProperty, false);

                    ComboControlVM colourDimmingVM = (ComboControlVM)GetUserControlVM(colourDimmingToOffProperty.Name);
                    colourDimmingToOffProperty.Value = Convert.ToUInt32(colourDimmingVM.SELECT_INDEX).ToString();
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, false);

                    AddWriteArray(writeReadArray, ch2CurveProperty, true);
                    AddWriteArray(writeReadArray, ch2MinLevelProperty, true);
                    AddWriteArray(writeReadArray, ch2FadeProperty, true);
                    AddWriteArray(writeReadArray, ch2MaxVoltageProperty, true);
                    AddWriteArray(writeReadArray, ch2OnVoltageProperty, true);
                    AddWriteArray(writeReadArray, ch2OffVoltageProperty, true);
                    break;
                // Tunable White: CCT and colour-to-off come from this page, and so do the channel
                // 2 voltages, because InitVoltageLimit builds both channels on page 0. The channel
                // 2 minimum level, curve and fade are passed through.
                case 0:
                    GetTWWriteContent(writeReadArray);
                    ComboControlVM TWcolourDimmingVM = (ComboControlVM)GetUserControlVM(colourDimmingToOffProperty.Name);
                    colourDimmingToOffProperty.Value = Convert.ToUInt32(TWcolourDimmingVM.SELECT_INDEX).ToString();
                    AddWriteArray(writeReadArray, colourDimmingToOffProperty, false);

                    AddWriteArray(writeReadArray, ch2MinLevelProperty, true);
                    NumberControlVM tw_ch2MaxNumberControl = (NumberControlVM)GetUserControlVM(ch2MaxVoltageProperty.Name);
                    decimal tw_ch2MaxVoltageVM = tw_ch2MaxNumberControl.VALUE * 10;
                    ch2MaxVoltageProperty.Value = Convert.ToByte(tw_ch2MaxVoltageVM).ToString();
                    AddWriteArray(writeReadArray, ch2MaxVoltageProperty, false);

                    NumberControlVM tw_ch2OnNumberControl = (NumberControlVM)GetUserControlVM(ch2OnVoltageProperty.Name);
                    decimal tw_ch2OnVoltageVM = tw_ch2OnNumberControl.VALUE * 10;
                    ch2OnVoltageProperty.Value = Convert.ToByte(tw_ch2OnVoltageVM).ToString();
                    AddWriteArray(writeReadArray, ch2OnVoltageProperty, false);

                    NumberControlVM tw_ch2OffNumberControl = (NumberControlVM)GetUserControlVM(ch2OffVoltageProperty.Name);
                    decimal tw_ch2OffVoltageVM = tw_ch2OffNumberControl.VALUE * 10;
                    ch2OffVoltageProperty.Value = Convert.ToByte(tw_ch2OffVoltageVM).ToString();
                    AddWriteArray(writeReadArray, ch2OffVoltageProperty, false);
                    AddWriteArray(writeReadArray, ch2CurveProperty, true);
                    AddWriteArray(writeReadArray, ch2FadeProperty, true);

                    AddWriteArray(writeReadArray, intensityRatioProperty, true);
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, true);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, true);
                    break;
            }
        }

        /// <summary>
        /// Works like the overload above but reads no controls. It adds the loaded strings to
        /// ReadWriteArray, and AddDriverWriteContentFromReadSetting uses it to mirror settings read
        /// from a device or file.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            switch (SelectIndex)
            {
                case 3:
                    if (soloChanDisableConfigurable)
                    {
                        AddWriteArray(ReadWriteArray, soloCh1EnableProperty, false);
                        AddWriteArray(ReadWriteArray, soloCh2EnableProperty, false);
                    }
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, true);

                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, true);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, true);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, true);
                    //DualOutput
                    AddWriteArray(ReadWriteArray, ch2CurveProperty, true);
                    AddWriteArray(ReadWriteArray, ch2MinLevelProperty, true);
                    AddWriteArray(ReadWriteArray, ch2FadeProperty, true);
                    AddWriteArray(ReadWriteArray, ch2MaxVoltageProperty, true);
                    AddWriteArray(ReadWriteArray, ch2OnVoltageProperty, true);
                    AddWriteArray(ReadWriteArray, ch2OffVoltageProperty, true);
                    break;
                case 2:
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                    if (soloChanDisableConfigurable)
                    {
                        AddWriteArray(ReadWriteArray, soloCh1EnableProperty, true);
                        AddWriteArray(ReadWriteArray, soloCh2EnableProperty, true);
                    }
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, true);
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, true);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, true);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, true);
                    //DualOutput
                    AddWriteArray(ReadWriteArray, ch2CurveProperty, false);
                    AddWriteArray(ReadWriteArray, ch2MinLevelProperty, false);
                    AddWriteArray(ReadWriteArray, ch2FadeProperty, false);
                    AddWriteArray(ReadWriteArray, ch2MaxVoltageProperty, false);
                    AddWriteArray(ReadWriteArray, ch2OnVoltageProperty, false);
                    AddWriteArray(ReadWriteArray, ch2OffVoltageProperty, false);
                    break;
                // Dim to Warm uses the same CCT helper as Tunable White here, because the
                // parameterless helper only adds stored values and reads no control.
                case 1:
                    GetTWWriteContent();
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, false);

                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, false);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, false);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, false);
                    AddWriteArray(ReadWriteArray, ch2CurveProperty, true);
                    AddWriteArray(ReadWriteArray, ch2FadeProperty, true);
                    AddWriteArray(ReadWriteArray, ch2MinLevelProperty, true);
                    AddWriteArray(ReadWriteArray, ch2MaxVoltageProperty, true);
                    AddWriteArray(ReadWriteArray, ch2OnVoltageProperty, true);
                    AddWriteArray(ReadWriteArray, ch2OffVoltageProperty, true);
                    break;
                case 0:
                    GetTWWriteContent();
                    AddWriteArray(ReadWriteArray, colourDimmingToOffProperty, false);

                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, true);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, true);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, true);
                    AddWriteArray(ReadWriteArray, ch2CurveProperty, true);
                    AddWriteArray(ReadWriteArray, ch2FadeProperty, true);
                    AddWriteArray(ReadWriteArray, ch2MinLevelProperty, false);
                    AddWriteArray(ReadWriteArray, ch2MaxVoltageProperty, false);
                    AddWriteArray(ReadWriteArray, ch2OnVoltageProperty, false);
                    AddWriteArray(ReadWriteArray, ch2OffVoltageProperty, false);
                    break;
            }
        }

        /// <summary>
        /// Adds the solo enables, flagged true, when they are configurable, and the four colour
        /// temperatures from their current strings, flagged false, to ReadWriteArray.
        /// </summary>
        private void GetTWWriteContent()
        {
            if (soloChanDisableConfigurable)
            {
                AddWriteArray(ReadWriteArray, soloCh1EnableProperty, true);
                AddWriteArray(ReadWriteArray, soloCh2EnableProperty, true);
            }
            AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
            AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// Copies the four CCT values from the control registered as "Physical CCT" before adding
        /// them. That control's view model must be a CCTControlVM, or the cast throws.
        /// </summary>
        private void GetTWWriteContent(List<HandleRWContent> writeReadArray)
        {
            if (soloChanDisableConfigurable)
            {
                AddWriteArray(writeReadArray, soloCh1EnableProperty, true);
                AddWriteArray(writeReadArray, soloCh2EnableProperty, true);
            }
            CCTControlVM cctControlVM = (CCTControlVM)GetUserControlVM("Physical CCT");
            physicalWarmestProperty.Value = cctControlVM.PHY_WARM_VALUE.ToString();
            physicalCoolestProperty.Value = cctControlVM.PHY_COOL_VALUE.ToString();
            logicalCoolestProperty.Value = cctControlVM.LOGIC_COOL_VALUE.ToString();
            logicalWarmestProperty.Value = cctControlVM.LOGIC_WARM_VALUE.ToString();
            AddWriteArray(writeReadArray, physicalWarmestProperty, false);
            AddWriteArray(writeReadArray, physicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// Same as the Tunable White helper except that the "Physical CCT" view model is cast to
        /// DimToWarmCCTControlVM, which is the type the Dim to Warm page is expected to register.
        /// </summary>
        private void GetDTWWriteContent(List<HandleRWContent> writeReadArray)
        {
            if (soloChanDisableConfigurable)
            {
                AddWriteArray(writeReadArray, soloCh1EnableProperty, true);
                AddWriteArray(writeReadArray, soloCh2EnableProperty, true);
            }
            DimToWarmCCTControlVM cctControlVM = (DimToWarmCCTControlVM)GetUserControlVM("Physical CCT");
            physicalWarmestProperty.Value = cctControlVM.PHY_WARM_VALUE.ToString();
            physicalCoolestProperty.Value = cctControlVM.PHY_COOL_VALUE.ToString();
            logicalCoolestProperty.Value = cctControlVM.LOGIC_COOL_VALUE.ToString();
            logicalWarmestProperty.Value = cctControlVM.LOGIC_WARM_VALUE.ToString();
            AddWriteArray(writeReadArray, physicalWarmestProperty, false);
            AddWriteArray(writeReadArray, physicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalWarmestProperty, false);
        }

        /// <summary>
        /// Writes the settings common to every strategy from channel 1's controls and then calls
        /// AddSelectDimmingStrategy for the page-specific part. Several view models are updated
        /// along the way so that the screen shows the stored, snapped values.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            // The combo position maps to a code by key position: position 2 becomes "2" (Dual
            // 0-10V Dimming).
            int dimmingStrategyValue = GetDimmingStrategyIndex();
            string dimmingStrategy = dimmingStrategyDesc.Keys.ToList<string>()[dimmingStrategyValue];
            dimmingStrategyProperty.Value = dimmingStrategy.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty, false);


            int curveIndex = GetDimmingCurveIndex();
            ch1CurveProperty.Value = curveIndex.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty, false);

            NumberControlVM minLevelvm = (NumberControlVM)GetUserControlVM("CH1 Minimum Level");
            decimal lightLevel = minLevelvm.VALUE;

            int minLevel = 0;
            int linCurveRef = 0;
            // Curve 0 uses the logarithmic conversion and any other curve the linear one. Both
            // return the stored value in tenths of a percent.
            if (curveIndex == 0)
            {
                minLevel = DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(lightLevel));
            }
            else
            {
                minLevel = DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(lightLevel), ref linCurveRef);
            }

            // The view model is set to the converted value divided by 10. For example, a returned
            // 15 is shown as 1.5 %.
            minLevelvm.VALUE = Convert.ToDecimal(minLevel / 10.0);
            ch1MinLevelProperty.Value = minLevel.ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty, false);

                 
            ComboControlVM dimmingToMinVM = (ComboControlVM)GetUserControlVM(dimmingToMinProperty.Name);
            dimmingToMinProperty.Value = Convert.ToUInt32(dimmingToMinVM.SELECT_INDEX).ToString();
            AddWriteArray(writeReadArray, dimmingToMinProperty, false);

            NumberControlVM ch1MaxNumberControl = (NumberControlVM)GetUserControlVM(ch1MaxVoltageProperty.Name);
            decimal ch1MaxVoltagevm = ch1MaxNumberControl.VALUE * 10;
            ch1MaxVoltageProperty.Value = Convert.ToByte(ch1MaxVoltagevm).ToString();
            AddWriteArray(writeReadArray, ch1MaxVoltageProperty, false);

            NumberControlVM ch1OnNumberControl = (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name);
            decimal ch1OnVoltagevm = ch1OnNumberControl.VALUE * 10;
            ch1OnVoltageProperty.Value = Convert.ToByte(ch1OnVoltagevm).ToString();
            AddWriteArray(writeReadArray, ch1OnVoltageProperty, false);

            NumberControlVM ch1OffNumberControl = (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name);
            decimal ch1OffVoltagevm = ch1OffNumberControl.VALUE * 10;
            ch1OffVoltageProperty.Value = Convert.ToByte(ch1OffVoltagevm).ToString();
            AddWriteArray(writeReadArray, ch1OffVoltageProperty, false);

            // The fade combo is looked up together with SelectIndex because every page has its own
            // "Ch1 Fade Time" combo.
            ComboControlVM ch1FadeTimeVM = (ComboControlVM)GetUserControlVM("Ch1 Fade Time", SelectIndex);
            string ch1FadeTime = fadeTimeCollection.Keys.ToList<string>()[ch1FadeTimeVM.SELECT_INDEX];
            ch1FadeProperty.Value = ch1FadeTime;
            AddWriteArray(writeReadArray, ch1FadeProperty, false);//fade Time


            // The standard-curve combo exists only when the stored value was 0 or 1. Otherwise the
            // loaded value is re-added with the flag set to true.
            if (standardCurveEnableValid)
            {
                int standardCurveValue = GetStandardCurveIndex();
                string standardCurve = StandardCurveCollection.Keys.ToList<string>()[standardCurveValue];
                standardCurveProperty.Value = standardCurve.ToString();
                AddWriteArray(writeReadArray, standardCurveProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, standardCurveProperty, true);
            }

            // The aux combo is read only under the same condition that Init0To10V used to build
            // it.
            if (SupportEnableAuxFunction())
            {
                ComboControlVM auxOutputVM = (ComboControlVM)GetUserControlVM(auxOutputProperty.Name);
                auxOutputProperty.Value = Convert.ToUInt32(auxOutputVM.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty, false);
            }

            AddSelectDimmingStrategy(writeReadArray);
        }
        #region GenerateWriteArray
        /// <summary>
        /// Assembles the write package in this order: platform content, current settings, then
        /// driver content. It adds the six bank configurations, the firmware identifier, the fixed
        /// driver type name and the solo-configurable flag.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite writeArray = new ConfigureReadWrite();
            HandleRWContent firmwareSapNumberRW = firmwareSapNumber;

            string driverType = GetDriverTypeByDimmingStrategy().ToString();

            List<HandleRWContent> writeReadArray = new List<HandleRWContent>();

            AddPlatformWriteContent(writeReadArray);
            UpdateCurrentProperty(writeReadArray);
            AddDriverWriteContent(writeReadArray);

            List<BankConfigure> bankArray = new List<BankConfigure>();
            bankArray.Add(bank0Configure);
            bankArray.Add(bank1Configure);
            bankArray.Add(bank2Configure);
            bankArray.Add(bank3Configure);
            bankArray.Add(bank4Configure);
            bankArray.Add(bank5Configure);


            writeArray.BankConfigureArray = bankArray;
            writeArray.Sap = firmwareSapNumberRW;
            writeArray.DriverTypeByDimmingStrategy = driverType;
            writeArray.WriteReadArray = writeReadArray;
            writeArray.SoloChanConfigurable = soloChanDisableConfigurable;

            return writeArray;
        }
        #endregion
        /// <summary>
        /// Re-adds every channel setting exactly as loaded, without reading any control. The
        /// strategy-specific part is then added through the parameterless AddSelectDimmingStrategy.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            AddWriteArray(ReadWriteArray, dimmingStrategyProperty, false);
            AddWriteArray(ReadWriteArray, ch1CurveProperty, false);
            AddWriteArray(ReadWriteArray, ch2CurveProperty, false);
            AddWriteArray(ReadWriteArray, ch1MinLevelProperty, false);

            AddWriteArray(ReadWriteArray, ch2MinLevelProperty, false);
            AddWriteArray(ReadWriteArray, dimmingToMinProperty, false);
            AddWriteArray(ReadWriteArray, ch1MaxVoltageProperty, false);
            AddWriteArray(ReadWriteArray, ch1OnVoltageProperty, false);
            AddWriteArray(ReadWriteArray, ch1OffVoltageProperty, false);

            AddWriteArray(ReadWriteArray, ch2MaxVoltageProperty, false);
            AddWriteArray(ReadWriteArray, ch2OnVoltageProperty, false);
            AddWriteArray(ReadWriteArray, ch2OffVoltageProperty, false);
            AddWriteArray(ReadWriteArray, ch1FadeProperty, false);
            AddWriteArray(ReadWriteArray, ch2FadeProperty, false);


            // The standard curve is added with the flag set to false here even when its combo was
            // hidden, because these values come from the read setting rather than from the screen.
            AddWriteArray(ReadWriteArray, standardCurveProperty, false);
            if (SupportEnableAuxFunction())
            {
                AddWriteArray(ReadWriteArray, auxOutputProperty, false);
            }
            AddSelectDimmingStrategy();
        }

    }
}
