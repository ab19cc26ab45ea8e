/*
 * Builds the settings pages for a 0-10V driver and turns the user's choices back into NFC memory
 * writes. Stored values come either from a saved configuration or from bank memory read off the
 * driver, and the bank constructor clamps each raw value into the range the pages accept. Both
 * constructors then build the shared controls in Init0To10V and one page per dimming strategy in
 * SelectSettingCollection, indexed 0 to 3 (the stored strategy value minus one). On write,
 * AddDriverWriteContent reads each page view model, converts percents and volts to stored units
 * and queues each HandleRWContent. AddSelectDimmingStrategy then adds the parameters that depend
 * on the chosen strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellatro.TouchSetting.Control;
using System.Windows.Controls;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System.Windows;
using System.Windows.Data;
using Ellatro.TouchSetting.Help;
using DimmingAction;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Holds one HandleRWContent per driver parameter plus the lookup tables for the combo boxes;
    /// SelectIndex, shared with the base class, names the active strategy page.
    /// </summary>
    public class SettingControl0To10V : SettingControl
    {
        #region 0-10V Parameter
        /// <summary>
        /// Keys are strategy page indexes, one less than the value stored in the driver's bank;
        /// GetDriverTypeByDimmingStrategy also checks the count and the first value.
        /// </summary>
        Dictionary<string, string> dimmingStrategyDesc = new Dictionary<string, string>() { { "0", "Tunable White" }, { "1", "Dim to Warm" }, { "2", "Solo 0-10V Dimming" }, { "3", "Dual 0-10V Dimming" } };
        /// <summary>
        /// Index 0 is the logarithmic curve; the bank constructor maps any stored curve above 1 to
        /// 0, and the write path picks the log or linear conversion by this index.
        /// </summary>
        Dictionary<string, string> curveCollection = new Dictionary<string, string>() { { "0", "Logarithmic" }, { "1", "Linear" } };
        /// <summary>
        /// Key is the stored fade code, value the time in milliseconds, code times 50: code 3 is
        /// 150 ms, code 32 is 1600 ms. Combo positions follow key order, so position 0 is code 3.
        /// </summary>
        Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>() { { "3", "150" },
        { "4", "200" }, { "5", "250" }, { "6", "300" }, { "7", "350" }, { "8", "400" }, { "9", "450" }, { "10", "500" }, { "11", "550" }, { "12", "600" }, { "13", "650" },{ "14", "700" },
        { "15", "750" }, { "16", "800" }, { "17", "850" }, { "18", "900" }, { "19", "950" }, { "20", "1000" }, { "21", "1050" }, { "22", "1100" }, { "23", "1150" }, { "24", "1200" }, { "25", "1250" }, { "26", "1300" }, { "27", "1350" }, { "28", "1400" }, { "29", "1450" }, { "30", "1500" }, { "31", "1550" }, { "32", "1600" } };
        /// <summary>
        /// Each entry gives the name used to look the parameter up in a saved configuration, its
        /// bank, byte address and width; Value holds the current setting as a string.
        /// </summary>
        HandleRWContent dimmingStrategyProperty = new HandleRWContent() { Name = "Dimming Strategy", BankNo = 2, Address = 2, Length = 1, Type = "Byte" };
        HandleRWContent ch1CurveProperty = new HandleRWContent() { Name = "CH1 Dimming Curve", BankNo = 2, Address = 34, Length = 1, Type = "byte" };
        HandleRWContent ch2CurveProperty = new HandleRWContent() { Name = "CH2 Dimming Curve", BankNo = 2, Address = 98, Length = 1, Type = "byte" };
        /// <summary>
        /// Levels are stored in tenths of a percent, 1..1000, so 5 means 0.5%.
        /// </summary>
        HandleRWContent ch1MinLevelProperty = new HandleRWContent() { Name = "CH1 Minimum Level", BankNo = 2, Address = 26, Length = 2, Type = "ushort" };
        HandleRWContent ch2MinLevelProperty = new HandleRWContent() { Name = "CH2 Minimum Level", BankNo = 2, Address = 42, Length = 2, Type = "ushort" };
        /// <summary>
        /// Voltages are stored in tenths of a volt: 100 means 10.0 V for the upper limit, 15 means
        /// 1.5 V for the lower one.
        /// </summary>
        HandleRWContent chMaxVoltageProperty = new HandleRWContent() { Name = "CH1 Maximum 0-10V Input Voltage", BankNo = 2, Address = 7, Length = 2, Type = "byte" };
        HandleRWContent chMinVoltageProperty = new HandleRWContent() { Name = "CH1 Minimum 0-10V Input Voltage", BankNo = 2, Address = 171, Length = 1, Type = "byte" };
        /// <summary>
        /// Fade values are codes that key into fadeTimeCollection, not milliseconds.
        /// </summary>
        HandleRWContent ch1FadeProperty = new HandleRWContent() { Name = "Ch1 Fade Time", BankNo = 2, Address = 41, Length = 1, Type = "byte" };
        HandleRWContent ch2FadeProperty = new HandleRWContent() { Name = "Ch2 Fade Time", BankNo = 2, Address = 105, Length = 1, Type = "byte" };
        /// <summary>
        /// Stored as 0..255 and shown on the page as a whole percent.
        /// </summary>
        HandleRWContent intensityRatioProperty = new HandleRWContent() { Name = "Intensity Ratio", BankNo = 2, Address = 13, Length = 1, Type = "byte" };
        /// <summary>
        /// Dim-to-warm levels use the same tenths-of-a-percent units as the minimum levels.
        /// </summary>
        HandleRWContent dtwCoolLevelProperty = new HandleRWContent() { Name = "Coolest Level", BankNo = 2, Address = 30, Length = 2, Type = "ushort" };
        HandleRWContent dtwWarmLevelProperty = new HandleRWContent() { Name = "Warmest Level", BankNo = 2, Address = 28, Length = 2, Type = "ushort" };
        #endregion

        /// <summary>
        /// 初始化Setting Control
        /// </summary>
        /// <param name="configureReadWrite"></param>
        public SettingControl0To10V(ConfigureReadWrite configureReadWrite) : base(configureReadWrite, false)
        {
            // Values come from the saved configuration by parameter name and are taken as they
            // are, without the clamping the bank constructor applies.
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);
            chMaxVoltageProperty.Value = GetConfigureValue(configureReadWrite, chMaxVoltageProperty.Name);
            chMinVoltageProperty.Value = GetConfigureValue(configureReadWrite, chMinVoltageProperty.Name);
            physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
            physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);
            logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
            logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);
            intensityRatioProperty.Value = GetConfigureValue(configureReadWrite, intensityRatioProperty.Name);
            dtwWarmLevelProperty.Value = GetConfigureValue(configureReadWrite, dtwWarmLevelProperty.Name);
            dtwCoolLevelProperty.Value = GetConfigureValue(configureReadWrite, dtwCoolLevelProperty.Name);
            ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);
            ch1FadeProperty.Value = GetConfigureValue(configureReadWrite, ch1FadeProperty.Name);
            ch2FadeProperty.Value = GetConfigureValue(configureReadWrite, ch2FadeProperty.Name);
            string auxOutputValue = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
            auxOutputProperty.Value = auxOutputValue.ToString();
            // One settings dictionary per strategy page, index 0..3; these must exist before
            // Init0To10V and InitSelectDriverParameter add to them.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[]{ new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(),
            new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>()};
            // Sets SelectIndex from the stored strategy and builds the shared controls before the
            // per-strategy pages.
            Init0To10V();
            // Stored value "1" maps to page index 0 in Init0To10V; in that case page 1 is built
            // before page 0, otherwise page 0 comes first. Pages 2 and 3 are always built, so
            // every strategy page exists whichever one is selected.
            if (dimmingStrategyProperty.Value.Equals("1"))//To Warm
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
            // Runs last, once SelectIndex and all four pages are set.
            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Reads raw bank memory, forces each value into the range the controls and lookup tables
        /// expect, then builds the pages the same way as the configuration constructor.
        /// </summary>
        public SettingControl0To10V(RWBankInfo rwBankInfo) : base(rwBankInfo, false)
        {
            driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address,
                    System.Convert.ToInt32(driverSerialNumber.Length));
            byte dimmingStrategy = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // Valid stored strategies are 1..4 (pages 0..3); 0 or anything above 4 becomes 1, the
            // first page. Example: a blank byte 0 gives page 0, Tunable White.
            if (dimmingStrategy <= 0 || dimmingStrategy > 4)
            {
                dimmingStrategy = 1;
            }
            dimmingStrategyProperty.Value = dimmingStrategy.ToString();
            byte ch1CurveValue = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            // Any curve code other than 0 or 1 falls back to 0, the logarithmic curve.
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
            ushort ch1MinLevelValue = rwBankInfo.ReadUInt16Value(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            // Levels outside 1..1000 tenths of a percent become 1, the lowest level, 0.1%.
            if (ch1MinLevelValue > 1000 || ch1MinLevelValue <= 0)
            {
                ch1MinLevelValue = 1;
            }
            ch1MinLevelProperty.Value = ch1MinLevelValue.ToString();
            ushort ch2MinLevelValue = rwBankInfo.ReadUInt16Value(ch2MinLevelProperty.BankNo, ch2MinLevelProperty.Address);
            if (ch2MinLevelValue > 1000 || ch2MinLevelValue <= 0)
            {
                ch2MinLevelValue = 1;
            }
            ch2MinLevelProperty.Value = ch2MinLevelValue.ToString();
            byte chMaxVoltageValue = rwBankInfo.ReadByteValue(chMaxVoltageProperty.BankNo, chMaxVoltageProperty.Address);
            // The upper limit is capped at 100, that is 10.0 V; no lower bound is applied here.
            if (chMaxVoltageValue > 100)
            {
                chMaxVoltageValue = 100;
            }
            chMaxVoltageProperty.Value = chMaxVoltageValue.ToString();
            // The same local is reused for the lower voltage, which is capped at 20, that is 2.0
            // V.
            chMaxVoltageValue = rwBankInfo.ReadByteValue(chMinVoltageProperty.BankNo, chMinVoltageProperty.Address);
            if (chMaxVoltageValue > 20)
            {
                chMaxVoltageValue = 20;
            }
            chMinVoltageProperty.Value = chMaxVoltageValue.ToString();
            // CCT, NTC and intensity ratio values are kept as read, without range checks.
            ushort physicalWarmestValue = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            physicalWarmestProperty.Value = physicalWarmestValue.ToString();
            ushort physicalCoolestValue = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = physicalCoolestValue.ToString();
            ushort logicalWarmest = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = logicalWarmest.ToString();
            ushort logicalCoolest = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = logicalCoolest.ToString();
            ntcProperty.Value = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address).ToString();
            byte intensityRatioValue = rwBankInfo.ReadByteValue(intensityRatioProperty.BankNo, intensityRatioProperty.Address);
            intensityRatioProperty.Value = intensityRatioValue.ToString();
            ushort dtwWarmLevel = rwBankInfo.ReadUInt16Value(dtwWarmLevelProperty.BankNo, dtwWarmLevelProperty.Address);
            // An out-of-range warmest level becomes 1 (0.1%), while the coolest level below
            // becomes 1000 (100%), so a blank pair defaults to the full span.
            if (dtwWarmLevel > 1000 || dtwWarmLevel <= 0)
            {
                dtwWarmLevel = 1;
            }
            dtwWarmLevelProperty.Value = dtwWarmLevel.ToString();
            // dtwWarmLevel is reused here to hold the coolest level.
            dtwWarmLevel = rwBankInfo.ReadUInt16Value(dtwCoolLevelProperty.BankNo, dtwCoolLevelProperty.Address);
            if (dtwWarmLevel > 1000 || dtwWarmLevel <= 0)
            {
                dtwWarmLevel = 1000;
            }
            dtwCoolLevelProperty.Value = dtwWarmLevel.ToString();
            byte ch1Fade = rwBankInfo.ReadByteValue(ch1FadeProperty.BankNo, ch1FadeProperty.Address);
            // Fade codes are clamped to 3..32, the key range of fadeTimeCollection, so the combo
            // finds its entry: 0 becomes 3 (150 ms), 40 becomes 32 (1600 ms).
            if (ch1Fade <= 2)
            {
                ch1Fade = 3;
            }
            else if (ch1Fade > 32)
            {
                ch1Fade = 32;
            }
            ch1FadeProperty.Value = ch1Fade.ToString();
            byte ch2fade = rwBankInfo.ReadByteValue(ch2FadeProperty.BankNo, ch2FadeProperty.Address);
            if (ch2fade <= 2)
            {
                ch2fade = 3;
            }
            else if (ch2fade > 32)
            {
                ch2fade = 32;
            }
            ch2FadeProperty.Value = ch2fade.ToString();

            // The aux output byte is kept as read, without a range check.
            byte auxOutput = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxOutput.ToString();

            // Same page construction and build order as the configuration constructor.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[]{ new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(),new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>()};
            Init0To10V();
            if (dimmingStrategyProperty.Value.Equals("1"))//To Warm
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
        }

        /// <summary>
        /// Reports ZeroTenV only when dimmingStrategyDesc holds exactly four entries and the first
        /// value enumerated is "Tunable White"; a null map or any other count gives Uncertain. With
        /// the four entries set in the field initializer this yields ZeroTenV.
        /// </summary>
        public override Help.Configure.DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (dimmingStrategyDesc == null || dimmingStrategyDesc.Count == 1 || dimmingStrategyDesc.Count == 2 || dimmingStrategyDesc.Count == 3)
            {
                return Help.Configure.DriverTypeByDimmingStrategy.Uncertain;
            }
            if (dimmingStrategyDesc.Count == 4)
            {
                if (dimmingStrategyDesc.Values.ToList()[0].Equals("Tunable White"))
                {
                    return Help.Configure.DriverTypeByDimmingStrategy.ZeroTenV;
                }
            }
            return Help.Configure.DriverTypeByDimmingStrategy.Uncertain;
        }
        #region Init
        /// <summary>
        /// Builds the controls shared by all strategies and sets SelectIndex to the stored strategy
        /// minus one, e.g. stored 3 gives page 2, Solo 0-10V Dimming. dimmingStrategyProperty must
        /// already hold a number, since it is converted directly.
        /// </summary>
        private void Init0To10V()
        {
            int dimmingStrategy = System.Convert.ToInt32(dimmingStrategyProperty.Value);
            SelectIndex = dimmingStrategy - 1;
            SetDriverTypePropertyIcon(dimmingStrategy - 1, dimmingStrategyDesc);
            int curveValue = System.Convert.ToInt32(ch1CurveProperty.Value);
            SetCurvePropertyIcon(curveValue, curveCollection);
            // Stored tenths of a percent become a percent for the box: 5 becomes 0.5.
            double minLevel = System.Convert.ToDouble(ch1MinLevelProperty.Value) / 10;
            SetMinLevelPropertyIcon10V(System.Convert.ToDecimal(minLevel), System.Convert.ToDecimal(100), System.Convert.ToDecimal(0.1));
            SetNTCPropertyIcon(System.Convert.ToDecimal(ntcProperty.Value));
            // The aux output control is added only when SupportEnableAuxFunction allows it;
            // AddDriverWriteContent checks the same condition before reading it back.
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }
            double maxVoltageLimit = System.Convert.ToDouble(chMaxVoltageProperty.Value) / 10;
            // Adds the voltage-limit group to GeneralSettingCollection.
            InitVoltageLimit();
            InitCurrent();
        }
        /// <summary>
        /// Rebuilds the page for a newly chosen strategy; it does nothing unless
        /// UpdateSettingIconEvent has a handler.
        /// </summary>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (sender as ComboBox);

            if (UpdateSettingIconEvent != null)
            {
                SelectIndex = comboBox.SelectedIndex;
                // The stored strategy is the page index plus one, which Init0To10V turns back into
                // the same SelectIndex.
                dimmingStrategyProperty.Value = (SelectIndex + 1).ToString();
                // Init0To10V and InitSelectDriverParameter add their entries again, so the shared
                // collection and this strategy's page are emptied first; Dictionary.Add on the
                // page throws on a repeated key.
                GeneralSettingCollection.Clear();
                SelectSettingCollection[SelectIndex].Clear();
                Init0To10V();

                // Switching strategies resets the CCT range to 1500-3200 for Dim To Warm and to
                // 1500-6500 for the others, before the page is rebuilt below.
                if (SelectIndex == 1)
                {
                    physicalCoolestProperty.Value = 3200.ToString();
                    physicalWarmestProperty.Value = 1500.ToString();
                    logicalCoolestProperty.Value = 3200.ToString();
                    logicalWarmestProperty.Value = 1500.ToString();
                }
                else
                {
                    physicalCoolestProperty.Value = 6500.ToString();
                    physicalWarmestProperty.Value = 1500.ToString();
                    logicalCoolestProperty.Value = 6500.ToString();
                    logicalWarmestProperty.Value = 1500.ToString();
                }
                // Only the selected page is rebuilt; the other pages keep their controls and
                // values.
                InitSelectDriverParameter(SelectIndex);
                UpdateSettingIconEvent();
                InitCurrentIconState(SelectIndex);
            }
        }

        /// <summary>
        /// Adds the intensity ratio box, 1..100 %, to the given page.
        /// </summary>
        private void InitIntensityRatio(int selectIndex)
        {
            NumberUpDownControl update = null;
            // The 0..255 value is turned into a whole percent by integer division: 128 * 100 / 255
            // = 12800 / 255, about 50.2, shown as 50.
            int ratio = System.Convert.ToInt32(intensityRatioProperty.Value) * 100 / 255;
            NumberControlParameter numberParameter = new NumberControlParameter()
            { Value = ratio, MaxValue = 100, MinValue = 1, KeyName = intensityRatioProperty.Name, DisplayLabel = intensityRatioProperty.Name, Unit = "%", DecimalPlaces = 0 };
            var controlCollection = CreatNumberControlCollection(numberParameter, out update, null);
            // Keyed by the parameter name, under which AddSelectDimmingStrategy looks up the view
            // model as "Intensity Ratio".
            SelectSettingCollection[selectIndex].Add(intensityRatioProperty.Name, controlCollection);
        }

        /// <summary>
        /// Builds one "0-10V Input Voltage Limit" group with an upper box (7..10 V) and a lower box
        /// (1..2 V), converting stored tenths: 100 becomes 10 V, 15 becomes 1.5 V.
        /// </summary>
        private void InitVoltageLimit()
        {
            NumberUpDownControl minOrMaxVoltage = null;
            double upperVoltageValue = System.Convert.ToDouble(chMaxVoltageProperty.Value) / 10;
            NumberControlParameter upNumberParameter = new NumberControlParameter() { Value = System.Convert.ToDecimal(upperVoltageValue), MaxValue = 10, MinValue = 7,
                KeyName = chMaxVoltageProperty.Name, DisplayLabel = "Input 0-10V Voltage Range:", DisplayContent="Upper", Unit="V" };
            var controlCollection = CreatNumberControlCollection(upNumberParameter, out minOrMaxVoltage, null);
            double lowerVoltageValue = System.Convert.ToDouble(chMinVoltageProperty.Value) / 10;
            NumberControlParameter lowNumberParameter = new NumberControlParameter()
            {
                Value = System.Convert.ToDecimal(lowerVoltageValue),
                MaxValue = 2,
                MinValue = 1,
                KeyName = chMinVoltageProperty.Name,
                DisplayContent = "Lower",
                Unit = "V"
            };
            // The lower box is created with the upper box's collection passed in, and the returned
            // collection is the one registered.
            controlCollection = CreatNumberControlCollection(lowNumberParameter, out minOrMaxVoltage, controlCollection) ;
            GeneralSettingCollection.Add("0-10V Input Voltage Limit", controlCollection);
        }

        private void InitDTWLevel(int selectIndex)
        {
            // The warmest, coolest and CH1 minimum levels are converted from tenths to percents.
            double nWarmest = System.Convert.ToDouble(dtwWarmLevelProperty.Value) / 10;
            double nCoolest = System.Convert.ToDouble(dtwCoolLevelProperty.Value) / 10;
            double n1Minimum = System.Convert.ToDouble(ch1MinLevelProperty.Value) / 10;
            // The warmest level is raised to the CH1 minimum when below it: warmest 0.1% with a
            // 0.5% minimum starts at 0.5%. The view model's Minimum is the CH1 minimum as well.
            TwoNumberControlVM twoNumberVM = new TwoNumberControlVM()
            {
                LOW_VALUE = nWarmest > n1Minimum ? System.Convert.ToDecimal(nWarmest) : System.Convert.ToDecimal(n1Minimum),
                HIGH_VALUE = System.Convert.ToDecimal(nCoolest),
                PrefixHighMessage = "Coolest Level ",
                PrefixLowMessage = "Warmest Level ",
                Maximum = System.Convert.ToDecimal(100),
                Minimum = System.Convert.ToDecimal(System.Convert.ToDouble(ch1MinLevelProperty.Value) / 10)
            };
            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            NumberUpDownControl updateControl = new NumberUpDownControl();
            updateControl.Maximum = 100;
            // The warmest box cannot go under the CH1 minimum level, while the coolest box below
            // has a floor of 1.
            updateControl.Minimum = System.Convert.ToDecimal(System.Convert.ToDouble(ch1MinLevelProperty.Value) / 10);
            updateControl.Unit = "%";
            updateControl.DisplayContent = "Warmest";
            // Two-way with PropertyChanged updates, so each change in the box reaches twoNumberVM
            // at once and its validation errors show on the box.
            var warmestBind = new Binding("LOW_VALUE");
            warmestBind.Source = twoNumberVM;
            warmestBind.Mode = BindingMode.TwoWay;
            warmestBind.ValidatesOnDataErrors = true;
            warmestBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            updateControl.DataContext = twoNumberVM;
            updateControl.SetBinding(NumberUpDownControl.NumberProperty, warmestBind);
            // Registered as "DTW Level"; AddSelectDimmingStrategy reads LOW_VALUE and HIGH_VALUE
            // from this view model when writing.
            controlCollection.ControlVMArray.Add("DTW Level", twoNumberVM);
            controlCollection.SettingCollection = new Dictionary<string, UserControl>() { { "Warmest Level", updateControl } };

            // A new control for the coolest level, bound to HIGH_VALUE of the same view model.
            updateControl = new NumberUpDownControl();
            updateControl.Maximum = 100;
            updateControl.Minimum = 1;
            updateControl.Unit = "%";
            updateControl.DisplayContent = "Coolest";
            var coolestBind = new Binding("HIGH_VALUE");
            coolestBind.Source = twoNumberVM;
            coolestBind.Mode = BindingMode.TwoWay;
            coolestBind.ValidatesOnDataErrors = true;
            coolestBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            updateControl.DataContext = twoNumberVM;
            updateControl.SetBinding(NumberUpDownControl.NumberProperty, coolestBind);
            controlCollection.SettingCollection.Add("Coolest Level", updateControl);
            controlCollection.displayLabel = "Dim To Warm Level";
            SelectSettingCollection[selectIndex].Add("DTW Level", controlCollection);
        }

        /// <summary>
        /// Pages 0 and 2 (Tunable White, Solo 0-10V) get separate CH1 and CH2 fade combos; pages 1
        /// and 3 get one combo, for CH1 only. AddDriverWriteContent reads the CH2 combo for just
        /// these two pages.
        /// </summary>
        private void InitFadeTime(int selectIndex)
        {
            if (selectIndex == 0 || selectIndex == 2)
            {
                // The combo position is the code's place in fadeTimeCollection: code 3 is position
                // 0, code 10 (500 ms) is position 7; a value that is not a key gives -1.
                int select = fadeTimeCollection.Keys.ToList().IndexOf(ch1FadeProperty.Value);
                ComboControlParamter comboParameter = new ComboControlParamter()
                { Select = select, DriverCollection = fadeTimeCollection, KeyName = ch1FadeProperty.Name, Unit = "ms", DisplayLabel = "Fade Time(CH1)" };
                ComboControl driverTypeCombo = null;
                var controlCollection = CreatComboControlCollection(comboParameter, out driverTypeCombo, null);
                SelectSettingCollection[selectIndex].Add(ch1FadeProperty.Name, controlCollection);

                int selectIndex1 = fadeTimeCollection.Keys.ToList().IndexOf(ch2FadeProperty.Value);
                ComboControlParamter comboParameter1 = new ComboControlParamter()
                { Select = selectIndex1, DriverCollection = fadeTimeCollection, KeyName = ch2FadeProperty.Name, Unit = "ms", DisplayLabel = "Fade Time(CH2)" };
                ComboControl driverTypeCombo1 = null;
                var controlCollection1 = CreatComboControlCollection(comboParameter1, out driverTypeCombo1, null);
                SelectSettingCollection[selectIndex].Add(ch2FadeProperty.Name, controlCollection1);
            }
            else
            {
                int selectIndex0 = fadeTimeCollection.Keys.ToList().IndexOf(ch1FadeProperty.Value);
                ComboControlParamter comboParameter0 = new ComboControlParamter()
                { Select = selectIndex0, DriverCollection = fadeTimeCollection, KeyName = ch1FadeProperty.Name, Unit = "ms", DisplayLabel = "Fade Time" };
                ComboControl driverTypeCombo0 = null;
                var controlCollection0 = CreatComboControlCollection(comboParameter0, out driverTypeCombo0, null);
                SelectSettingCollection[selectIndex].Add(ch1FadeProperty.Name, controlCollection0);
            }
        }

        /// <summary>
        /// Fills one strategy page; the case numbers are page indexes, one less than the stored
        /// strategy value.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            switch (selectIndex)
            {
                case 0://Tunable White
                    InitCCTIcon(selectIndex, true);
                    InitFadeTime(selectIndex);
                    break;
                case 1://Dim To Warm
                    InitCCTIcon(selectIndex, false);
                    InitIntensityRatio(selectIndex);
                    InitDTWLevel(selectIndex);
                    InitFadeTime(selectIndex);
                    break;
                case 2://Solo 0-10V Dimming
                    InitSoloDisable(selectIndex);
                    InitFadeTime(selectIndex);
                    break;
                case 3: // Dual 0-10V
                    InitFadeTime(selectIndex);
                    break;
            }
        }
        #endregion

        #region NFC ReadWrite
        /// <summary>
        /// Reads the strategy-specific settings from the page view models into the properties and
        /// queues them. The last AddWriteArray argument is false for the parameters the selected
        /// strategy shows and true for those it does not.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            switch (SelectIndex)
            {
                case 0://TunableWhite
                    // The CCT view model is looked up as "Physical CCT"; all four CCT values are
                    // copied from it before being queued.
                    CCTControlVM cctVM = GetUserControlVM("Physical CCT") as CCTControlVM;
                    physicalWarmestProperty.Value = cctVM.PHY_WARM_VALUE.ToString();
                    physicalCoolestProperty.Value = cctVM.PHY_COOL_VALUE.ToString();
                    logicalCoolestProperty.Value = cctVM.LOGIC_COOL_VALUE.ToString();
                    logicalWarmestProperty.Value = cctVM.LOGIC_WARM_VALUE.ToString();
                    AddWriteArray(writeReadArray, physicalWarmestProperty, false);
                    AddWriteArray(writeReadArray, physicalCoolestProperty, false);
                    AddWriteArray(writeReadArray, logicalCoolestProperty, false);
                    AddWriteArray(writeReadArray, logicalWarmestProperty, false);
                    AddWriteArray(writeReadArray, intensityRatioProperty, true);
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, true);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, true);
                    // Solo-disable entries are queued only when soloDisable is not 255, here with
                    // the true flag.
                    if (soloDisable != 255)//enable solo
                    {
                        AddWriteArray(writeReadArray, soloCh1DisableProperty, true);
                        AddWriteArray(writeReadArray, soloCh2DisableProperty, true);
                    }
                    break;
                case 1://Dim To Warm
                    cctVM = GetUserControlVM("Physical CCT") as CCTControlVM;
                    physicalWarmestProperty.Value = cctVM.PHY_WARM_VALUE.ToString();
                    physicalCoolestProperty.Value = cctVM.PHY_COOL_VALUE.ToString();
                    logicalCoolestProperty.Value = cctVM.LOGIC_COOL_VALUE.ToString();
                    logicalWarmestProperty.Value = cctVM.LOGIC_WARM_VALUE.ToString();
                    AddWriteArray(writeReadArray, physicalWarmestProperty, false);
                    AddWriteArray(writeReadArray, physicalCoolestProperty, false);
                    AddWriteArray(writeReadArray, logicalCoolestProperty, false);
                    AddWriteArray(writeReadArray, logicalWarmestProperty, false);

                    TwoNumberControlVM dtwlevel = GetUserControlVM("DTW Level") as TwoNumberControlVM;
                    // The curve chosen on the page decides how percents become stored units, the
                    // same choice AddDriverWriteContent makes for the minimum level.
                    int selectCurveIndex = GetDimmingCurveIndex();
                    decimal warmestLevel = dtwlevel.LOW_VALUE;
                    decimal coolestLevel = dtwlevel.HIGH_VALUE;
                    int warmest; int coolest; int realBrightness = 0;
                    if (selectCurveIndex == 0)//Logarithmic
                    {
                        warmest = DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(warmestLevel));
                        coolest = DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(coolestLevel));
                    }
                    else
                    {
                        warmest = DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(warmestLevel), ref realBrightness);
                        coolest = DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(coolestLevel), ref realBrightness);
                    }
                    // The view model is set back to the stored value as a percent (stored tenths ×
                    // 0.1), so the page shows the level actually written.
                    dtwlevel.LOW_VALUE = Convert.ToDecimal(warmest * 0.1);
                    dtwlevel.HIGH_VALUE = Convert.ToDecimal(coolest * 0.1);
                    dtwWarmLevelProperty.Value = warmest.ToString();
                    dtwCoolLevelProperty.Value = coolest.ToString();
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, false);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, false);

                    NumberControlVM intensity = GetUserControlVM("Intensity Ratio") as NumberControlVM;
                    decimal intensityPercent = intensity.VALUE;
                    // Percent to 0..255: 50% gives 127.5, which Convert.ToByte rounds to the even
                    // 128; reading it back, InitIntensityRatio shows 128 * 100 / 255 = 50.
                    byte intensityValue = Convert.ToByte(intensityPercent * 255 / 100);
                    intensityRatioProperty.Value = intensityValue.ToString();
                    AddWriteArray(writeReadArray, intensityRatioProperty, false);
                    if (soloDisable != 255)//enable solo
                    {
                        AddWriteArray(writeReadArray, soloCh1DisableProperty, true);
                        AddWriteArray(writeReadArray, soloCh2DisableProperty, true);
                    }
                    break;
                case 2://Solo 0-10V Dimming
                    AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                    AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                    AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                    AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                    AddWriteArray(writeReadArray, intensityRatioProperty, true);
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, true);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, true);
                    if (soloDisable != 255)
                    {
                        // Only the solo page reads the channel-disable combos; their selected
                        // positions become the stored values.
                        ComboControlVM selectModel1 = GetUserControlVM(soloCh1DisableProperty.Name) as ComboControlVM;
                        soloCh1DisableProperty.Value = selectModel1.SELECT_INDEX.ToString();
                        AddWriteArray(writeReadArray, soloCh1DisableProperty, false);
                        ComboControlVM selectModel2 = GetUserControlVM(soloCh2DisableProperty.Name) as ComboControlVM;
                        soloCh2DisableProperty.Value = selectModel2.SELECT_INDEX.ToString();
                        AddWriteArray(writeReadArray, soloCh2DisableProperty, false);
                    }
                    break;
                case 3: //Dual 0-10V Dimming
                    // Dual dimming writes none of its own settings here, so every entry carries
                    // the true flag.
                    AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                    AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                    AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                    AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                    AddWriteArray(writeReadArray, intensityRatioProperty, true);
                    AddWriteArray(writeReadArray, dtwWarmLevelProperty, true);
                    AddWriteArray(writeReadArray, dtwCoolLevelProperty, true);
                    if (soloDisable != 255)
                    {
                        AddWriteArray(writeReadArray, soloCh1DisableProperty, true);
                        AddWriteArray(writeReadArray, soloCh2DisableProperty, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Same flag pattern as the overload above, but queues the properties' current values into
        /// ReadWriteArray without consulting any view model.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            switch (SelectIndex)
            {
                case 0://TunableWhite
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, true);
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, true);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, true);
                    if (soloDisable != 255)//enable solo
                    {
                        AddWriteArray(ReadWriteArray, soloCh1DisableProperty, true);
                        AddWriteArray(ReadWriteArray, soloCh2DisableProperty, true);
                    }
                    break;
                case 1://Dim To Warm
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, false);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, false);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, false);
                    if (soloDisable != 255)//enable solo
                    {
                        AddWriteArray(ReadWriteArray, soloCh1DisableProperty, true);
                        AddWriteArray(ReadWriteArray, soloCh2DisableProperty, true);
                    }
                    break;
                case 2://Solo 0-10V Dimming
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, true);
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, true);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, true);
                    if (soloDisable != 255)
                    {
                        // Only the solo strategy queues its channel-disable entries with the false
                        // flag.
                        AddWriteArray(ReadWriteArray, soloCh1DisableProperty, false);
                        AddWriteArray(ReadWriteArray, soloCh2DisableProperty, false);
                    }
                    break;
                case 3: //Dual 0-10V Dimming
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                    AddWriteArray(ReadWriteArray, intensityRatioProperty, true);
                    AddWriteArray(ReadWriteArray, dtwWarmLevelProperty, true);
                    AddWriteArray(ReadWriteArray, dtwCoolLevelProperty, true);
                    if (soloDisable != 255)
                    {
                        AddWriteArray(ReadWriteArray, soloCh1DisableProperty, true);
                        AddWriteArray(ReadWriteArray, soloCh2DisableProperty, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Collects every write for the current page: strategy, curve, fade times, minimum level,
        /// NTC, voltage limits and aux output, then the strategy-specific part. Each value is read
        /// from its view model, converted to stored units and kept in its property as a string.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            // Page index 0..3 becomes stored strategy 1..4.
            int dimmingStrategy = GetDimmingStrategyIndex();//0-3
            dimmingStrategy++;
            dimmingStrategyProperty.Value = dimmingStrategy.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty, false);


            // Curve index 0 selects the logarithmic conversions below and in
            // AddSelectDimmingStrategy.
            int curveDimmingValue = GetDimmingCurveIndex();
            ch1CurveProperty.Value = curveDimmingValue.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty, false);

            // Stored 1 and 3 are pages 0 and 2, the only pages InitFadeTime gives a CH2 combo;
            // other pages queue the CH2 fade with the true flag.
            if (dimmingStrategy == 1 || dimmingStrategy == 3)//1:Tunable White;3:Solo 0-10v
            {
                ComboControlVM ch2FadeTimeVM = GetUserControlVM("Ch2 Fade Time", SelectIndex) as ComboControlVM;
                // The combo position maps back to the fade code through the key order of
                // fadeTimeCollection, e.g. position 7 gives code 10.
                string ch2FadeTimeValue = fadeTimeCollection.Keys.ToList()[ch2FadeTimeVM.SELECT_INDEX];
                ch2FadeProperty.Value = Convert.ToByte(ch2FadeTimeValue).ToString();
                AddWriteArray(writeReadArray, ch2FadeProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, ch2FadeProperty, true);
            }

            NumberControlVM minLevel = GetUserControlVM("CH1 Minimum Level") as NumberControlVM;
            decimal minLevelValue = minLevel.VALUE;
            int minLevel1; int realLevel = 0;
            // Converts the minimum level percent with the curve-specific DimmingValue method, then
            // sets the box to the stored value in percent, stored tenths × 0.1.
            if (curveDimmingValue == 0)//Logarithmic
            {
                minLevel1 = DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(minLevelValue));
            }
            else
            {
                minLevel1 = DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(minLevelValue), ref realLevel);
            }
            minLevel.VALUE = Convert.ToDecimal(minLevel1 * 0.1);
            ch1MinLevelProperty.Value = minLevel1.ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty, false);


            NumberControlVM ntcVM = GetUserControlVM("NTC") as NumberControlVM;
            ntcProperty.Value = ntcVM.VALUE.ToString();
            AddWriteArray(writeReadArray, ntcProperty, false);


            NumberControlVM voltageMax = GetUserControlVM(chMaxVoltageProperty.Name) as NumberControlVM;
            // Volts become tenths: 9.5 V gives 95, 1.5 V gives 15; across the box ranges of 7..10
            // V and 1..2 V this is 70..100 and 10..20.
            decimal voltageMaxs = voltageMax.VALUE * 10;
            chMaxVoltageProperty.Value = Convert.ToByte(voltageMaxs).ToString();
            AddWriteArray(writeReadArray, chMaxVoltageProperty, false);

            NumberControlVM voltageMin = GetUserControlVM(chMinVoltageProperty.Name) as NumberControlVM;
            decimal voltageMins = voltageMin.VALUE * 10;
            chMinVoltageProperty.Value = Convert.ToByte(voltageMins).ToString();
            AddWriteArray(writeReadArray, chMinVoltageProperty, false);

            ComboControlVM ch1FadeTimeVM = GetUserControlVM("Ch1 Fade Time", SelectIndex) as ComboControlVM;
            string ch1FadeTimeValue = fadeTimeCollection.Keys.ToList()[ch1FadeTimeVM.SELECT_INDEX];
            ch1FadeProperty.Value = ch1FadeTimeValue;
            AddWriteArray(writeReadArray, ch1FadeProperty, false);


            // The aux combo is read only when SupportEnableAuxFunction is true, the same condition
            // under which Init0To10V adds it.
            if (SupportEnableAuxFunction())
            {
                ComboControlVM aux = GetUserControlVM(auxOutputProperty.Name) as ComboControlVM;
                // The selected combo position is stored as the aux value.
                auxOutputProperty.Value = Convert.ToUInt32(aux.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty, false);
            }
            // Runs last, after the strategy and curve properties are set.
            AddSelectDimmingStrategy(writeReadArray);
        }

        /// <summary>
        /// Queues the properties as they stand, from the bank read or the configuration, with the
        /// same flags as AddDriverWriteContent but no conversions or view model reads.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            Int16 dimmingStrategy = Convert.ToInt16(dimmingStrategyProperty.Value);
            AddWriteArray(ReadWriteArray, dimmingStrategyProperty, false);

            Int16 curveDimmingValue = Convert.ToInt16(ch1CurveProperty.Value);
            AddWriteArray(ReadWriteArray, ch1CurveProperty, false);

            // Stored 1 and 3 (Tunable White, Solo 0-10V) carry a CH2 fade time; other strategies
            // queue it with the true flag.
            if (dimmingStrategy == 1 || dimmingStrategy == 3)
            {
                AddWriteArray(ReadWriteArray, ch2FadeProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, ch2FadeProperty, true);
            }

            AddWriteArray(ReadWriteArray, ch1MinLevelProperty, false);
            AddWriteArray(ReadWriteArray, ntcProperty, false);
            AddWriteArray(ReadWriteArray, chMaxVoltageProperty, false);
            AddWriteArray(ReadWriteArray, chMinVoltageProperty, false);

            AddWriteArray(ReadWriteArray, ch1FadeProperty, false);

            if (SupportEnableAuxFunction())
            {
                AddWriteArray(ReadWriteArray, auxOutputProperty, false);
            }
            AddSelectDimmingStrategy();
        }

        #endregion
    }
}
