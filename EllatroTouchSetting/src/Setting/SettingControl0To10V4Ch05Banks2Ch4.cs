/*
 * Provides a settings page for a single-channel 0-10V driver: the dimming curve, the minimum
 * level, the input voltage range (upper, on and off), the fade time, dimming to minimum, and the
 * inherited platform and current controls. Values come either from a saved ConfigureReadWrite or
 * from bank data in an RWBankInfo. Each constructor stores them in HandleRWContent descriptors,
 * whose bank and address come from SettingConfig, and then builds the controls with Init0To10V and
 * InitSelectDriverParameter(3). Controls for each strategy live in SelectSettingCollection,
 * indexed by strategy number. When writing, AddDriverWriteContent reads the control view models
 * back, converts display units to stored units and appends each descriptor in a fixed order.
 * GenerateWriteArray wraps that list with the bank configurations, the SAP descriptor and the
 * driver type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellatro.TouchSetting.Help;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System.Windows;
using System.Windows.Controls;
using Ellatro.TouchSetting.Control;
using DimmingAction;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Each instance builds its controls once in a constructor, and the strategy combo can rebuild
    /// them later through DimmingStrategy_SelectionChanged.
    /// </summary>
    public class SettingControl0To10V4Ch05Banks2Ch4 : SettingControl05BanksFor2ChAnd4Ch
    {

        /// <summary>
        /// Holds the only selectable dimming strategy. Its key "3" is also the slot in
        /// SelectSettingCollection where that strategy's controls are kept, and combo position 0
        /// maps back to this key.
        /// </summary>
        Dictionary<string, string> dimmingStrategyDesc = new Dictionary<string, string>()
        {
            {"3","Solo 0-10V Dimming"}
        };

        /// <summary>
        /// The key is the stored curve byte. 0 selects the logarithmic conversion in
        /// AddDriverWriteContent and 1 the linear one, and the RWBankInfo constructor forces any
        /// byte above 1 to 0.
        /// </summary>
        Dictionary<string, string> curveCollection = new Dictionary<string, string>()
        {
                {"0","Logarithmic"},
                {"1","Linear"},
        };

        /// <summary>
        /// The key is the stored fade code and the value is milliseconds in steps of 50, so ms =
        /// code × 50: code 3 is 150, code 10 is 500 and code 32 is 1600. The combo position is the
        /// key's place in this order, so position 0 is code 3, and bank reads are clamped to 3..32
        /// to stay inside the table.
        /// </summary>
        Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>()
        {
                {"3","150"},
                {"4","200"},
                {"5","250"},
                {"6","300"},
                {"7","350"},
                {"8","400"},
                {"9","450"},
                {"10","500"},
                {"11","550"},
                {"12","600"},
                {"13","650"},
                {"14","700"},
                {"15","750"},
                {"16","800"},
                {"17","850"},
                {"18","900"},
                {"19","950"},
                {"20","1000"},
                {"21","1050"},
                {"22","1100"},
                {"23","1150"},
                {"24","1200"},
                {"25","1250"},
                {"26","1300"},
                {"27","1350"},
                {"28","1400"},
                {"29","1450"},
                {"30","1500"},
                {"31","1550"},
                {"32","1600"}
        };

        /// <summary>
        /// The combo position equals the stored byte because the keys run 0, 1 in order, and
        /// Init0To10V passes the stored number straight in as the selected position.
        /// </summary>
        Dictionary<string, string> DimmingToMinCollection = new Dictionary<string, string>()
        {
                {"0","Disable"},
                {"1","Enable"}
        };
        /// <summary>
        /// Uses the same 0/1 layout as DimmingToMinCollection.
        /// </summary>
        Dictionary<string, string> ColourToOffCollection = new Dictionary<string, string>()
        {
                {"0","Disable"},
                {"1","Enable"}
        };


        #region 0-10V Parameter

        /// <summary>
        /// Each descriptor below takes its name, bank, address, length and type from the
        /// 2/4-channel part of SettingConfig under the quoted key. The numeric fields go through
        /// Convert.ToInt16, which throws FormatException on text that is not a number while the
        /// page is being created. Value is filled in by a constructor and rewritten before each
        /// write.
        /// </summary>
        HandleRWContent dimmingStrategyProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("DIMMING_STRATEGY", "Type"),
        };

        HandleRWContent ch1CurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_DIMMING_CURVE", "Type"),
        };

        /// <summary>
        /// Stored in tenths of a percent: Init0To10V divides by 10 for display, so 1000 is 100.0 %
        /// and 1 is 0.1 %.
        /// </summary>
        HandleRWContent ch1MinLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_MIN_LEVEL_PERCENT", "Type"),
        };

        /// <summary>
        /// Stored in tenths of a volt, so 100 means 10.0 V. InitVoltageLimit divides by 10 and
        /// AddDriverWriteContent multiplies back.
        /// </summary>
        HandleRWContent ch1MaxVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_MAX_VOLTAGE", "Type"),
        };

        /// <summary>
        /// Stored in tenths of a volt and capped at 20 (2.0 V) when read from banks, which matches
        /// the 1–2 V range of the On control.
        /// </summary>
        HandleRWContent ch1OnVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_ON_VOLTAGE", "Type"),
        };

        /// <summary>
        /// Stored in tenths of a volt like the on voltage. The Off control allows 0.8–1.8 V, which
        /// is stored as 8..18.
        /// </summary>
        HandleRWContent ch1OffVoltageProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_OFF_VOLTAGE", "Type"),
        };
        /// <summary>
        /// Holds a fadeTimeCollection key, not milliseconds.
        /// </summary>
        HandleRWContent ch1FadeProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH1_FADE_TIME", "Type"),
        };

        HandleRWContent ch2FadeProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("CH2_FADE_TIME", "Type"),
        };

        /// <summary>
        /// InitIntensityRatio treats this value as 0..255 and shows it as a whole percentage.
        /// </summary>
        HandleRWContent intensityRatioProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("INTENSITY_RATIO", "Type"),
        };

        /// <summary>
        /// Unlike the descriptors above, this one and the next also read a ReadOnly flag.
        /// bool.Parse accepts only "True" or "False" (case-insensitive) and throws on anything
        /// else, including null.
        /// </summary>
        HandleRWContent dimmingToMinProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "Type"),
            ReadOnly = bool.Parse(SettingConfig.Get2_4CHSettingValue("DIMMING_TO_MINIMUN", "ReadOnly")),
        };


        HandleRWContent colourDimmingToOffProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "Type"),
            ReadOnly = bool.Parse(SettingConfig.Get2_4CHSettingValue("COLOUR_DIMMING_TO_OFF", "ReadOnly")),
        };

        #endregion
        /// <summary>
        /// Loads a saved configuration, taking each value by descriptor name through
        /// GetConfigureValue. Apart from the strategy, the values are used without the range checks
        /// that the bank-reading constructor applies.
        /// </summary>
        public SettingControl0To10V4Ch05Banks2Ch4(ConfigureReadWrite configureReadWrite) : base(configureReadWrite)
        {


            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            // Strategies outside 0..3 fall back to 1; whatever key results is also used to index
            // the four-element SelectSettingCollection.
            int key = Convert.ToInt32(dimmingStrategyProperty.Value);
            if (key < 0 || key > 3)
            {
                key = 1;
            }
            SelectIndex = key;

            // Writing the corrected key back keeps the descriptor in step with SelectIndex; for
            // example, a stored "7" becomes "1" in both.
            dimmingStrategyProperty.Value = key.ToString();

            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);
            ch1MaxVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1MaxVoltageProperty.Name);
            ch1OnVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1OnVoltageProperty.Name);
            ch1OffVoltageProperty.Value = GetConfigureValue(configureReadWrite, ch1OffVoltageProperty.Name);
            ch1FadeProperty.Value = GetConfigureValue(configureReadWrite, ch1FadeProperty.Name);

            dimmingToMinProperty.Value= GetConfigureValue(configureReadWrite, dimmingToMinProperty.Name);
             
            // One empty dictionary per strategy 0..3. They must exist before the calls below,
            // because InitFadeTime and InitVoltageLimit add into SelectSettingCollection[3].
            SelectSettingCollection = new Dictionary<string, ControlCollection>[4] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };

            // The order matters: the common controls are built first, then the strategy-3
            // controls, and only then does the inherited ChannelSetting_SelectionChanged run once,
            // with a null sender and null arguments. The strategy-3 controls are built whatever
            // SelectIndex was set to above.
            Init0To10V();
            InitSelectDriverParameter(3);
            ChannelSetting_SelectionChanged(null, null);
        }


        /// <summary>
        /// Loads values from bank data. Each field is read at its descriptor's bank and address,
        /// then forced into the range its control or lookup table accepts, so later conversions and
        /// combo lookups see usable numbers.
        /// </summary>
        public SettingControl0To10V4Ch05Banks2Ch4(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo)
        {


            // The serial-number descriptor is inherited, and its Length is passed as the size of
            // the string read.
            driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));


            byte valueDimming = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // A byte is never negative, so only values above 3 are replaced; for example, 9
            // becomes 1.
            if (valueDimming < 0 || valueDimming > 3)
            {
                valueDimming = 1;
            }
            SelectIndex = valueDimming;
            dimmingStrategyProperty.Value = valueDimming.ToString();


            byte valueCurve = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            // Anything other than 0 or 1 falls back to 0, the logarithmic curve.
            if (valueCurve > 1)
            {
                valueCurve = 0;
            }

            ch1CurveProperty.Value = valueCurve.ToString();

            // Read as 16 bits because the range runs to 1000. A 0, or anything over 1000 (over
            // 100.0 %), becomes 1, which is 0.1 %.
            ushort valueMinimumLevel = rwBankInfo.ReadUInt16Value(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            if (valueMinimumLevel > 1000 || valueMinimumLevel <= 0)
            {
                valueMinimumLevel = 1;
            }
            ch1MinLevelProperty.Value = valueMinimumLevel.ToString();

            byte valueMaxVoltage = rwBankInfo.ReadByteValue(ch1MaxVoltageProperty.BankNo, ch1MaxVoltageProperty.Address);
            // Caps at 10.0 V. A value below the Upper control's 7 V minimum is kept as read.
            if (valueMaxVoltage > 100)
            {
                valueMaxVoltage = 100;
            }
            ch1MaxVoltageProperty.Value = valueMaxVoltage.ToString();

            // The same byte variable is reused for the on and off voltages, and each is capped at
            // 20, which is 2.0 V.
            valueMaxVoltage = rwBankInfo.ReadByteValue(ch1OnVoltageProperty.BankNo, ch1OnVoltageProperty.Address);
            if (valueMaxVoltage > 20)
            {
                valueMaxVoltage = 20;
            }
            ch1OnVoltageProperty.Value = valueMaxVoltage.ToString();

            valueMaxVoltage = rwBankInfo.ReadByteValue(ch1OffVoltageProperty.BankNo, ch1OffVoltageProperty.Address);
            if (valueMaxVoltage > 20)
            {
                valueMaxVoltage = 20;
            }
            ch1OffVoltageProperty.Value = valueMaxVoltage.ToString();

            byte valueFade = rwBankInfo.ReadByteValue(ch1FadeProperty.BankNo, ch1FadeProperty.Address);
            // Codes 0–2 have no fadeTimeCollection entry, so they are raised to 3 (150 ms), and
            // codes above 32 are lowered to 32 (1600 ms).
            if (valueFade <= 2)
            {
                valueFade = 3;
            }
            else if (valueFade > 32)
            {
                valueFade = 32;
            }
            ch1FadeProperty.Value = valueFade.ToString();

            SelectSettingCollection = new Dictionary<string, ControlCollection>[4] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };

            // Taken as read, with no clamping; Init0To10V uses the number directly as the combo
            // position.
            dimmingToMinProperty.Value = rwBankInfo.ReadByteValue(dimmingToMinProperty.BankNo, dimmingToMinProperty.Address).ToString();


            Init0To10V();
            InitSelectDriverParameter(3);
            ChannelSetting_SelectionChanged(null, null);
        }
        /// <summary>
        /// Builds the strategy combo, the dimming-to-minimum combo, the curve combo and the
        /// minimum-level control, then the current controls through InitCurrent.
        /// DimmingStrategy_SelectionChanged calls it again after clearing GeneralSettingCollection.
        /// </summary>
        void Init0To10V()
        {
            // The combo position is the stored key's place among the strategy keys, so "3" gives
            // 0.
            int selectDimmingStrategyIndex = dimmingStrategyDesc.Keys.ToList().IndexOf(dimmingStrategyProperty.Value);
            SetDriverTypePropertyIcon(selectDimmingStrategyIndex, dimmingStrategyDesc);

            // Convert.ToUInt16 throws on a negative or non-numeric string. The result becomes the
            // selected position directly, which lines up because keys 0 and 1 sit at positions 0
            // and 1.
            int dimmingToMinCurveIndex = Convert.ToUInt16(dimmingToMinProperty.Value);
            SetDimmingToMinCurveIcon(dimmingToMinCurveIndex, DimmingToMinCollection);

            int selectCurveIndex = Convert.ToInt32(ch1CurveProperty.Value);
            SetCurvePropertyIcon(selectCurveIndex, curveCollection);
            // Converts tenths of a percent to a percent, so stored 15 shows as 1.5. The control
            // also receives 100 and 0.1 as its further arguments.
            double MinDoubleValue = Convert.ToDouble(ch1MinLevelProperty.Value) / 10;
            SetMinLevelPropertyIcon10V(Convert.ToDecimal(MinDoubleValue), 100, 0.1M);


            // SupportEnableAuxFunction returns false in this class, so no aux control is built
            // here, and AddDriverWriteContent and AddDriverWriteContentFromReadSetting skip
            // auxOutputProperty for the same reason.
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }

            InitCurrent();
        }

        /// <summary>
        /// Both the aux control build and the two aux write paths check this override.
        /// </summary>
        protected override bool SupportEnableAuxFunction()
        {
            return false;
        }

        /// <summary>
        /// Copies the CH1 minimum level into the minimum of the "DTW Level" view model and of the
        /// "Warmest Level" control. The two comparisons together copy any difference, up or down.
        /// Nothing changes if no "DTW Level" entry is found for argument 1, or if "Warmest Level"
        /// cannot be found.
        /// </summary>
        protected override void numericUpDown_ValueChanged(object sender, TextChangedEventArgs e)
        {
            NumberControlVM rawMinimumLevel = (NumberControlVM)GetUserControlVM("CH1" + " " + "Minimum Level", -1);
            if (IsUserControlVMIncluded("DTW Level", 1))
            {
                TwoNumberControlVM dtwValue = (TwoNumberControlVM)GetUserControlVM("DTW Level", 1);
                NumberUpDownControl warmest = (NumberUpDownControl)GetUserControlFromKeyName("Warmest Level", 1);
                if (warmest == null)
                {
                    return;
                }
                if (rawMinimumLevel.VALUE < dtwValue.Minimum)
                {
                    dtwValue.Minimum = Convert.ToDecimal(Convert.ToDouble(rawMinimumLevel.VALUE));
                    warmest.Minimum = Convert.ToDecimal(Convert.ToDouble(rawMinimumLevel.VALUE));
                }
                if (rawMinimumLevel.VALUE > dtwValue.Minimum)
                {
                    dtwValue.Minimum = Convert.ToDecimal(Convert.ToDouble(rawMinimumLevel.VALUE));
                    warmest.Minimum = Convert.ToDecimal(Convert.ToDouble(rawMinimumLevel.VALUE));
                }
            }
        }

        /// <summary>
        /// Adds the Dimming To Minimum combo to GeneralSettingCollection under the descriptor's
        /// Name. AddDriverWriteContent later looks up the view model by that same Name, so the
        /// KeyName and the key must stay equal to it.
        /// </summary>
        public void SetDimmingToMinCurveIcon(int select, Dictionary<string, string> dimmingToMinCollection)
        {

            ComboControlParamter c = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = dimmingToMinCollection,
                KeyName = dimmingToMinProperty.Name,
                DisplayLabel = "Dimming To Minimum",
            };
            ComboControl combobox;
            var collection = CreatComboControlCollection(c, out combobox, null);
            GeneralSettingCollection.Add(dimmingToMinProperty.Name, collection);
        }

        /// <summary>
        /// Returns a fixed type, and GenerateWriteArray records its ToString() name in the output
        /// configuration.
        /// </summary>
        public override Help.Configure.DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            return Help.Configure.DriverTypeByDimmingStrategy.ZeroTenV4ChanFor2Ch4ChEEprom;
        }

        /// <summary>
        /// Builds the Upper, On and Off voltage controls as one chained collection, since each
        /// CreatNumberControlCollection call receives the previous collection. The result is stored
        /// in the strategy's slot under the max-voltage name. Display values are the stored tenths
        /// divided by 10; for example, 95 shows as 9.5 V.
        /// </summary>
        void InitVoltageLimit(int selectIndex)
        {
            NumberUpDownControl upper = null;
            double maxValue = Convert.ToDouble(ch1MaxVoltageProperty.Value) / 10;
            NumberControlParameter u1 = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(maxValue),
                MaxValue = Convert.ToDecimal(10),
                MinValue = Convert.ToDecimal(7),
                KeyName = ch1MaxVoltageProperty.Name,
                DisplayLabel = "Input 0-10V Voltage Range:",
                DisplayContent = "Upper",
                Unit = "V"
            };
            var collection = CreatNumberControlCollection(u1, out upper, null);

            double onValue = Convert.ToDouble(ch1OnVoltageProperty.Value) / 10;
            NumberUpDownControl ch1OnNumberControl = null;
            NumberControlParameter p = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(onValue),
                MaxValue = Convert.ToDecimal(2),
                MinValue = Convert.ToDecimal(1),
                KeyName = ch1OnVoltageProperty.Name,
                DisplayContent = "On",
                Unit = "V"
            };
            collection = CreatNumberControlCollection(p, out ch1OnNumberControl, collection);
            // The two handlers keep On at least 0.2 V above Off, whichever of the two the user
            // edits. They look up both view models by descriptor name, so both controls must exist
            // before the first change.
            ch1OnNumberControl.numericUpDown.ValueChanged += Ch1OnNumberIcon_ValueChanged;

            double offValue = Convert.ToDouble(ch1OffVoltageProperty.Value) / 10;
            NumberUpDownControl ch1OffNumberControl = null;
            p = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(offValue),
                MaxValue = Convert.ToDecimal(1.8),
                MinValue = Convert.ToDecimal(0.8),
                KeyName = ch1OffVoltageProperty.Name,
                DisplayContent = "Off",
                Unit = "V"
            };
            collection = CreatNumberControlCollection(p, out ch1OffNumberControl, collection);
            ch1OffNumberControl.numericUpDown.ValueChanged += Ch1OffNumberIcon_ValueChanged;
            // dd is a Dictionary, so Add throws if this key is already in the slot. That is why
            // DimmingStrategy_SelectionChanged clears the slot before rebuilding.
            Dictionary<string, ControlCollection> dd = SelectSettingCollection[selectIndex];
            dd.Add(ch1MaxVoltageProperty.Name.ToString(), collection);


        }
        /// <summary>
        /// Only strategy 3 has controls here; any other index leaves its slot empty. Within the
        /// case, the channel enables come first, then the fade time, then the voltage group.
        /// </summary>
        void InitSelectDriverParameter(int selectIndex)
        {
            switch (selectIndex)
            {
                case 3:
                    {
                        SetChannelSettingIconInLine(selectIndex, soloEnableDesc);
                        InitFadeTime(selectIndex);
                        InitVoltageLimit(selectIndex);

                        break;
                    }
            }
        }

        /// <summary>
        /// Scales a 0..255 value to a whole percent with integer arithmetic: 255 gives 100, and 128
        /// gives 12800 / 255 = 50 with the fraction dropped. The result is stored under the fixed
        /// key "Intensity Ratio".
        /// </summary>
        void InitIntensityRatio(int selectIndex)
        {
            NumberUpDownControl intensity = null;
            int valueIntensity = Convert.ToInt32(intensityRatioProperty.Value) * 100 / 255;
            NumberControlParameter u1 = new NumberControlParameter()
            {
                Value = valueIntensity,
                MaxValue = 100,
                MinValue = 1,
                KeyName = "Intensity Ratio",
                DisplayLabel = "Intensity Ratio",
                Unit = "%",
                DecimalPlaces = 0
            };
            var collection = CreatNumberControlCollection(u1, out intensity, null);
            Dictionary<string, ControlCollection> dd = SelectSettingCollection[selectIndex];
            dd.Add("Intensity Ratio", collection);
        }

        /// <summary>
        /// Strategy 2 gets separate CH1 and CH2 fade combos, and every other strategy, including 3,
        /// gets one CH1 combo. The selected position is the code's place in fadeTimeCollection
        /// (code 3 gives 0, code 10 gives 7), and a code not in the table gives -1. The key "Ch1
        /// Fade Time" must match the lookup in AddDriverWriteContent.
        /// </summary>
        void InitFadeTime(int selectIndex)
        {
            if (selectIndex == 2)
            {
                int selectFadeIndex = fadeTimeCollection.Keys.ToList().IndexOf(ch1FadeProperty.Value);
                ComboControlParamter f1 = new ComboControlParamter()
                {
                    Select = selectFadeIndex,
                    DriverCollection = fadeTimeCollection,
                    KeyName = "Ch1 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time(CH1)",
                };
                ComboControl fadeControl;
                var collection = CreatComboControlCollection(f1, out fadeControl, null);
                Dictionary<string, ControlCollection> dd = SelectSettingCollection[selectIndex];
                dd.Add("Ch1 Fade Time", collection);

                int selectFadeIndex2 = fadeTimeCollection.Keys.ToList().IndexOf(ch2FadeProperty.Value);
                ComboControlParamter f2 = new ComboControlParamter()
                {
                    Select = selectFadeIndex2,
                    DriverCollection = fadeTimeCollection,
                    KeyName = "Ch2 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time(CH2)",
                };
                ComboControl fadeControl2;
                var collection2 = CreatComboControlCollection(f2, out fadeControl2, null);
                dd.Add("Ch2 Fade Time", collection2);
            }
            else
            {
                int selectFadeIndex = fadeTimeCollection.Keys.ToList().IndexOf(ch1FadeProperty.Value);
                ComboControlParamter f1 = new ComboControlParamter()
                {
                    Select = selectFadeIndex,
                    DriverCollection = fadeTimeCollection,
                    KeyName = "Ch1 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time",
                };
                ComboControl fadeControl;
                var collection = CreatComboControlCollection(f1, out fadeControl, null);
                Dictionary<string, ControlCollection> dd = SelectSettingCollection[selectIndex];
                dd.Add("Ch1 Fade Time", collection);
            }
        }

        /// <summary>
        /// Rebuilds the page when the strategy combo changes, but only if something has subscribed
        /// to UpdateSettingIconEvent, which is raised at the end. The combo position maps to a
        /// strategy key, and with the single entry, position 0 gives 3. Clearing both collections
        /// first lets Init0To10V and InitSelectDriverParameter add their keys again.
        /// </summary>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comb = sender as ComboBox;
            if (UpdateSettingIconEvent != null)
            {
                SelectIndex = Convert.ToInt32(dimmingStrategyDesc.Keys.ToList()[comb.SelectedIndex]);
                GeneralSettingCollection.Clear();
                SelectSettingCollection[SelectIndex].Clear();
                Init0To10V();

                // Strategy 1 sets a 3200/1500 coolest/warmest span for both the physical and
                // logical limits, and every other strategy sets 6500/1500. With only strategy 3
                // offered, the second branch is taken.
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

                // Listeners are told only after the controls are rebuilt, and the current icon
                // state for the new strategy is set last.
                UpdateSettingIconEvent();

                InitCurrentIconState(SelectIndex);
            }
        }

        /// <summary>
        /// Enforces the 0.2 V gap by moving On upward; for example, with Off at 1.5 V, setting On
        /// to 1.6 V makes it 1.7 V.
        /// </summary>
        void Ch1OnNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            NumberControlVM ch1OffNumberVM = (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name, -1);

            NumberControlVM ch1OnNumberVM = (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name, -1);

            decimal offValue = ch1OffNumberVM.VALUE;
            decimal onValue = ch1OnNumberVM.VALUE;
            decimal max = ch1OnNumberVM.Maximum;
            decimal min = ch1OnNumberVM.Minimum;
            if ((onValue - offValue) < Convert.ToDecimal(0.2))
            {
                ch1OnNumberVM.VALUE = offValue + Convert.ToDecimal(0.2);
            }

        }

        /// <summary>
        /// Mirrors the On handler but moves Off downward; for example, with On at 1.2 V, setting
        /// Off to 1.1 V makes it 1.0 V.
        /// </summary>
        void Ch1OffNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            NumberControlVM ch1OffNumberVM = (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name, -1);

            NumberControlVM ch1OnNumberVM = (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name, -1);

            decimal offValue = ch1OffNumberVM.VALUE;
            decimal onValue = ch1OnNumberVM.VALUE;

            if ((onValue - offValue) < Convert.ToDecimal(0.2))
            {
                ch1OffNumberVM.VALUE = onValue - Convert.ToDecimal(0.2);
            }
        }

        /// <summary>
        /// Writes each solo-channel enable flag from its combo index, but only when solo channels
        /// are configurable; the channel count comes from outputChannelNumber.Value.
        /// </summary>
        void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            switch (SelectIndex)
            {
                case 3:
                    {
                        if (soloChanDisableConfigurable)
                        {
                            // The bound is outputChannelNumber.Value converted to a byte, so
                            // soloChSettingPropertyArray must hold at least that many entries.
                            // Each flag is the channel combo's selected position.
                            for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); ++i)
                            {
                                ComboControlVM comboControlVM = (ComboControlVM)GetUserControlVM(soloChSettingPropertyArray[i].Name, -1);
                                soloChSettingPropertyArray[i].Value = comboControlVM.SELECT_INDEX.ToString();
                                AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], false);
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Does the same as the list overload but appends to the inherited ReadWriteArray. It is
        /// called from AddDriverWriteContentFromReadSetting, yet the flags still come from the
        /// combo view models, not from loaded values.
        /// </summary>
        void AddSelectDimmingStrategy()
        {
            switch (SelectIndex)
            {
                case 3:
                    {
                        if (soloChanDisableConfigurable)
                        {
                            for (int i = 0; i < Convert.ToByte(outputChannelNumber.Value); ++i)
                            {
                                ComboControlVM comboControlVM = (ComboControlVM)GetUserControlVM(soloChSettingPropertyArray[i].Name, -1);
                                soloChSettingPropertyArray[i].Value = comboControlVM.SELECT_INDEX.ToString();
                                AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], false);
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Reads each control's current view-model value, converts it to stored units, writes it
        /// into its descriptor and appends it. The fixed order is: strategy, curve, minimum level,
        /// dimming to minimum, the max, on and off voltages, fade time, aux if supported, then the
        /// solo-channel flags.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            int selectIndex = GetDimmingStrategyIndex();
            // The index must be 0 because dimmingStrategyDesc holds a single key, so "3" becomes
            // the stored strategy. The strategy descriptor is the only one appended with true in
            // this method.
            string strKey = dimmingStrategyDesc.Keys.ToList()[selectIndex];
            dimmingStrategyProperty.Value = strKey.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty, true);

            // GetDimmingCurveIndex gives 0 for logarithmic or 1 for linear, which matches
            // curveCollection and selects the conversion below.
            int selectLinLog = GetDimmingCurveIndex();
            ch1CurveProperty.Value = selectLinLog.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty, false);

            NumberControlVM ch1MinimunLevel = (NumberControlVM)GetUserControlVM("CH1" + " " + "Minimum Level", -1);
            decimal valueDecimalMin = ch1MinimunLevel.VALUE;

            int linCurveRef = 0;
            int calclatiValue = 0;
            // The percentage shown on screen is turned into the stored tenths-of-a-percent value
            // by DimmingValue's log or linear function, chosen by the curve index.
            if (selectLinLog == 0)
            {
                calclatiValue = DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(valueDecimalMin));
            }
            else
            {
                calclatiValue = DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(valueDecimalMin), ref linCurveRef);
            }



            // The control is set back to the stored value / 10, so the screen shows what will
            // actually be written, which may differ from what was typed.
            ch1MinimunLevel.VALUE = Convert.ToDecimal(calclatiValue / 10.0);
            ch1MinLevelProperty.Value = (calclatiValue).ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty, false);

            ComboControlVM dimmingToMin = (ComboControlVM)GetUserControlVM(dimmingToMinProperty.Name, -1);
            dimmingToMinProperty.Value = Convert.ToUInt32(dimmingToMin.SELECT_INDEX).ToString();
            AddWriteArray(writeReadArray, dimmingToMinProperty, false);

            NumberControlVM maxVoltage = (NumberControlVM)GetUserControlVM(ch1MaxVoltageProperty.Name, -1);
            // Converts volts to tenths; for example, 9.5 V becomes 95. Convert.ToByte rounds a
            // fractional decimal to the nearest integer, with ties going to even, and throws above
            // 255; the control limits keep these values at or below 100.
            decimal valueMaxVoltage = maxVoltage.VALUE * 10;
            ch1MaxVoltageProperty.Value = Convert.ToByte(valueMaxVoltage).ToString();
            AddWriteArray(writeReadArray, ch1MaxVoltageProperty, false);

            NumberControlVM onVoltage = (NumberControlVM)GetUserControlVM(ch1OnVoltageProperty.Name, -1);
            decimal valueOnVoltage = onVoltage.VALUE * 10;
            ch1OnVoltageProperty.Value = Convert.ToByte(valueOnVoltage).ToString();
            AddWriteArray(writeReadArray, ch1OnVoltageProperty, false);

            NumberControlVM offVoltage = (NumberControlVM)GetUserControlVM(ch1OffVoltageProperty.Name, -1);
            decimal valueOffVoltage = offVoltage.VALUE * 10;
            ch1OffVoltageProperty.Value = Convert.ToByte(valueOffVoltage).ToString();
            AddWriteArray(writeReadArray, ch1OffVoltageProperty, false);

            // Fade is looked up under SelectIndex rather than -1, because InitFadeTime stored it
            // in that strategy's slot. The combo position maps back to the code; for example,
            // position 7 gives "10" (500 ms).
            ComboControlVM comboControlVM = (ComboControlVM)GetUserControlVM("Ch1 Fade Time", SelectIndex);
            string strFadeKey = fadeTimeCollection.Keys.ToList()[comboControlVM.SELECT_INDEX];
            ch1FadeProperty.Value = strFadeKey;
            AddWriteArray(writeReadArray, ch1FadeProperty, false);

            if (SupportEnableAuxFunction())
            {
                ComboControlVM comboControlVM1 = (ComboControlVM)GetUserControlVM(auxOutputProperty.Name, -1);
                auxOutputProperty.Value = Convert.ToUInt32(comboControlVM1.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty, false);
            }

            // The solo-channel enable flags are appended last.
            AddSelectDimmingStrategy(writeReadArray);
        }

        /// <summary>
        /// Assembles the configuration in this order: platform data first, then current, then
        /// driver fields. The bank list places bank0Configure first, then bank1Configure to bank4Configure.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite configureRW = new ConfigureReadWrite();
            // The SAP descriptor is attached to the result as a separate field, not appended to
            // the write list.
            HandleRWContent sap = firmwareSapNumber;
            string driverType = GetDriverTypeByDimmingStrategy().ToString();

            List<HandleRWContent> writeReadArray = new List<HandleRWContent>();
            //Platform
            AddPlatformWriteContent(writeReadArray);
            UpdateCurrentProperty(writeReadArray);


            AddDriverWriteContent(writeReadArray);
            List<BankConfigure> configureArray = new List<BankConfigure>();
            configureArray.Add(bank0Configure);
            configureArray.Add(bank1Configure);
            configureArray.Add(bank2Configure);
            configureArray.Add(bank3Configure);
            configureArray.Add(bank4Configure);
            configureRW.BankConfigureArray = configureArray;
            configureRW.Sap = sap;
            configureRW.DriverTypeByDimmingStrategy = driverType;
            configureRW.WriteReadArray = writeReadArray;
            configureRW.SoloChanConfigurable = soloChanDisableConfigurable;

            return configureRW;
        }

        /// <summary>
        /// Re-emits the descriptors as the constructor loaded them, in the same order as
        /// AddDriverWriteContent, without reading the controls, except that the solo-channel flags
        /// still come from the combos. Here the strategy descriptor is appended with false, whereas
        /// AddDriverWriteContent uses true.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {

            AddWriteArray(ReadWriteArray, dimmingStrategyProperty, false);

            AddWriteArray(ReadWriteArray, ch1CurveProperty, false);

            AddWriteArray(ReadWriteArray, ch1MinLevelProperty, false);

            AddWriteArray(ReadWriteArray, dimmingToMinProperty, false);

            AddWriteArray(ReadWriteArray, ch1MaxVoltageProperty, false);

            AddWriteArray(ReadWriteArray, ch1OnVoltageProperty, false);

            AddWriteArray(ReadWriteArray, ch1OffVoltageProperty, false);

            AddWriteArray(ReadWriteArray, ch1FadeProperty, false);

            if (SupportEnableAuxFunction())
            {
                AddWriteArray(ReadWriteArray, auxOutputProperty, false);
            }

            AddSelectDimmingStrategy();
        }


    }



}
