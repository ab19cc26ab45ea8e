/*
 * Builds and writes the settings page for a 0-10V dimming driver whose dimming strategy is fixed
 * at index 2. Each setting is a bank-2 HandleRWContent whose Value is a decimal string. Either
 * constructor fills those values, one from a configuration source by setting name and the other
 * from raw bank bytes with range clamps. It then creates one setting dictionary per strategy index
 * 0 to 3, lets Init0To10V add the general controls, and lets InitSelectDriverParameter(2) add the
 * fade time. On write, AddDriverWriteContent reads the control view models back into the
 * properties and queues them, while AddDriverWriteContentFromReadSetting queues the held values
 * unchanged; percentages and voltages are kept in tenths throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DimmingAction;
using Ellatro.TouchSetting.Control;
using static Ellatro.TouchSetting.Help.Configure;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;

namespace Ellatro.TouchSetting.Setting
{
    //自定义定制
    public class SettingControl0To10VForDalnorix : SettingControl
    {

        /// <summary>
        /// Key "2" is the strategy index that every path in this class selects;
        /// GetDriverTypeByDimmingStrategy recognises the driver by this single entry's text.
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc = new Dictionary<string, string> { { "2", "Solo 0-10V Dimming" }};
        /// <summary>
        /// Keys are the stored curve codes: 0 is logarithmic and 1 is linear. The bank constructor
        /// clamps any other byte to 0 so the value is always one of these keys.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string> { { "0", "Logarithmic" }, { "1", "Linear" } };
        /// <summary>
        /// Maps the stored fade byte to milliseconds, with each code n giving n × 50 ms, for
        /// example "10" to 500 ms. The position of a key in this dictionary is the combo box index,
        /// so the first entry, "3", is index 0.
        /// </summary>
        private Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string> { { "3", "150" }, { "4", "200" }, { "5", "250" }, 
                                                                                        { "6", "300" }, { "7", "350" }, { "8", "400" },
                                                                                        { "9", "450" }, { "10", "500" }, { "11", "550" },
                                                                                        { "12", "600" }, { "13", "650" }, { "14", "700" },
                                                                                        { "15", "750" }, { "16", "800" }, { "17", "850" },
                                                                                        { "18", "900" }, { "19", "950" }, { "20", "1000" },
                                                                                        { "21", "1050" }, { "22", "1100" }, { "23", "1150" },
                                                                                        { "24", "1200" }, { "25", "1250" }, { "26", "1300" },
                                                                                        { "27", "1350" }, { "28", "1400" }, { "29", "1450" },
                                                                                        { "30", "1500" }, { "31", "1550" }, { "32", "1600" }};

       /// <summary>
       /// Each property names one bank-2 field by address and byte length, and its Value holds the
       /// content as a string. Name is also the lookup key for GetConfigureValue and, for the two
       /// voltage limits, for GetUserControlVM.
       /// </summary>
       private HandleRWContent dimmingStrategyProperty = new HandleRWContent { Name = "Dimming Strategy", BankNo = 2, Address = 2, Length = 1, Type = "Byte" };
       private HandleRWContent ch1CurveProperty = new HandleRWContent { Name = "CH1 Dimming Curve", BankNo = 2, Address = 34, Length = 1, Type = "byte" };
       private HandleRWContent ch2CurveProperty = new HandleRWContent { Name = "CH2 Dimming Curve", BankNo = 2, Address = 98, Length = 1, Type = "byte" };
       /// <summary>
       /// Minimum levels are stored in tenths of a percent, so 1 to 1000 covers 0.1 % to 100 %.
       /// </summary>
       private HandleRWContent ch1MinLevelProperty = new HandleRWContent { Name = "CH1 Minimum Level", BankNo = 2, Address = 26, Length = 2, Type = "ushort" };
       private HandleRWContent ch2MinLevelProperty = new HandleRWContent { Name = "CH2 Minimum Level", BankNo = 2, Address = 42, Length = 2, Type = "ushort" };
       /// <summary>
       /// The voltage limits are stored in tenths of a volt, so a stored 95 means 9.5 V.
       /// </summary>
       private HandleRWContent chMaxVoltageProperty = new HandleRWContent { Name = "CH1 Maximum 0-10V Input Voltage", BankNo = 2, Address = 7, Length = 2, Type = "byte" };
       private HandleRWContent chMinVoltageProperty = new HandleRWContent { Name = "CH1 Minimum 0-10V Input Voltage", BankNo = 2, Address = 171, Length = 1, Type = "byte" };
       private HandleRWContent ch1FadeProperty = new HandleRWContent { Name = "Ch1 Fade Time", BankNo = 2, Address = 41, Length = 1, Type = "byte" };
       private HandleRWContent ch2FadeProperty = new HandleRWContent { Name = "Ch2 Fade Time", BankNo = 2, Address = 105, Length = 1, Type = "byte" };
       private HandleRWContent intensityRatioProperty = new HandleRWContent { Name = "Intensity Ratio", BankNo = 2, Address = 13, Length = 1, Type = "byte" };
       /// <summary>
       /// The dim-to-warm levels use the same tenths-of-percent scale as the minimum levels.
       /// </summary>
       private HandleRWContent dtwCoolLevelProperty = new HandleRWContent { Name = "Coolest Level", BankNo = 2, Address = 30, Length = 2, Type = "ushort" };
       private HandleRWContent dtwWarmLevelProperty = new HandleRWContent { Name = "Warmest Level", BankNo = 2, Address = 28, Length = 2, Type = "ushort" };





        /// <summary>
        /// Loads the page from a configuration source, looking each value up by its property Name.
        /// </summary>
        public SettingControl0To10VForDalnorix(ConfigureReadWrite configureReadWrite)
            : base(configureReadWrite, true)
        {
            // The strategy is set to 2 regardless of the source.
            int dimming = 2;
            this.dimmingStrategyProperty.Value = dimming.ToString();

            // Configuration values are taken as they are, with none of the range clamps the bank
            // constructor applies. Channel 2 curve, minimum level and fade and the dim-to-warm
            // levels are not loaded on this path.
            this.ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, this.ch1CurveProperty.Name);
            this.ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, this.ch1MinLevelProperty.Name);
            this.chMaxVoltageProperty.Value = GetConfigureValue(configureReadWrite, this.chMaxVoltageProperty.Name);
            this.chMinVoltageProperty.Value = GetConfigureValue(configureReadWrite, this.chMinVoltageProperty.Name);
            this.ntcProperty.Value = GetConfigureValue(configureReadWrite, this.ntcProperty.Name);
            this.ch1FadeProperty.Value = GetConfigureValue(configureReadWrite, this.ch1FadeProperty.Name);

            String auxOut = GetConfigureValue(configureReadWrite, this.auxOutputProperty.Name);
            auxOutputProperty.Value = auxOut.ToString();

            // There is one dictionary per strategy index 0 to 3, matching the switch in
            // InitSelectDriverParameter. It must exist before that call, which adds into the slot
            // given by its index.
            this.SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };
            // Init0To10V sets SelectIndex to 2, so this call has to come before
            // InitCurrentIconState(SelectIndex) reads it.
            Init0To10V();
            this.InitSelectDriverParameter(2);
            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Loads the page from raw bank bytes, clamping each value to the range the controls and
        /// lookups below expect.
        /// </summary>
        public SettingControl0To10VForDalnorix(RWBankInfo rwBankInfo)
            : base(rwBankInfo, true)
        {
            int dimming = 2;
            this.dimmingStrategyProperty.Value = dimming.ToString();

            // A curve byte above 1 falls back to 0, the logarithmic curve, so Init0To10V always
            // gets a valid curveCollection key.
            Byte ch1Curve = rwBankInfo.ReadByteValue(this.ch1CurveProperty.BankNo, this.ch1CurveProperty.Address);
            if (ch1Curve > 1)
            {
                ch1Curve = 0;
            }
            this.ch1CurveProperty.Value = ch1Curve.ToString();

            Byte ch2Curve = rwBankInfo.ReadByteValue(this.ch2CurveProperty.BankNo, this.ch2CurveProperty.Address);
            if (ch2Curve > 1)
            {
                ch2Curve = 0;
            }
            this.ch2CurveProperty.Value = ch2Curve.ToString();

            // A minimum level of 0 or above 1000 becomes 1 (0.1 %). For example, a stored 2000
            // reads as 1, while 55 stays and shows as 5.5 %.
            ushort ch1MinLevel = rwBankInfo.ReadUInt16Value(this.ch1MinLevelProperty.BankNo, this.ch1MinLevelProperty.Address);
            if (ch1MinLevel > 1000 || ch1MinLevel == 0)
            {
                ch1MinLevel = 1;
            }
            this.ch1MinLevelProperty.Value = ch1MinLevel.ToString();

            ushort ch2MinLevel = rwBankInfo.ReadUInt16Value(this.ch2MinLevelProperty.BankNo, this.ch2MinLevelProperty.Address);
            if (ch2MinLevel > 1000 || ch2MinLevel == 0)
            {
                ch2MinLevel = 1;
            }
            this.ch2MinLevelProperty.Value = ch2MinLevel.ToString();

            // The upper limit is capped at 100 (10.0 V). InitVoltageLimit's control spans 7 to 10
            // V, and a stored 120 would show as 10.0 V.
            Byte chMaxVoltage = rwBankInfo.ReadByteValue(this.chMaxVoltageProperty.BankNo, this.chMaxVoltageProperty.Address);
            if (chMaxVoltage > 100)
            {
                chMaxVoltage = 100;
            }
            this.chMaxVoltageProperty.Value = chMaxVoltage.ToString();
            // The same local is reused for the lower limit, which is capped at 20 (2.0 V), the top
            // of its 1 to 2 V control.
            chMaxVoltage = rwBankInfo.ReadByteValue(this.chMinVoltageProperty.BankNo, this.chMinVoltageProperty.Address);
            if (chMaxVoltage > 20)
            {
                chMaxVoltage = 20;
            }
            this.chMinVoltageProperty.Value = chMaxVoltage.ToString();

            // The physical and logical warmest and coolest values are read without any range
            // check.
            ushort warmestValue = rwBankInfo.ReadUInt16Value(this.physicalWarmestProperty.BankNo, this.physicalWarmestProperty.Address);
            this.physicalWarmestProperty.Value = warmestValue.ToString();

            ushort coolestValue = rwBankInfo.ReadUInt16Value(this.physicalCoolestProperty.BankNo, this.physicalCoolestProperty.Address);
            this.physicalCoolestProperty.Value = coolestValue.ToString();

            ushort logicalWarmest = rwBankInfo.ReadUInt16Value(this.logicalWarmestProperty.BankNo, this.logicalWarmestProperty.Address);
            this.logicalWarmestProperty.Value = logicalWarmest.ToString();

            ushort logicalCoolest = rwBankInfo.ReadUInt16Value(this.logicalCoolestProperty.BankNo, this.logicalCoolestProperty.Address);
            this.logicalCoolestProperty.Value = logicalCoolest.ToString();


            this.ntcProperty.Value = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address).ToString();

            byte intensityRatio = rwBankInfo.ReadByteValue(this.intensityRatioProperty.BankNo, this.intensityRatioProperty.Address);
            this.intensityRatioProperty.Value = intensityRatio.ToString();

            // An out-of-range warmest level falls back to 1 (0.1 %), while an out-of-range coolest
            // level falls back to 1000 (100 %), so the defaults span the full range.
            ushort dtwWarmLevel = rwBankInfo.ReadUInt16Value(this.dtwWarmLevelProperty.BankNo, this.dtwWarmLevelProperty.Address);
            if (dtwWarmLevel > 1000 || dtwWarmLevel == 0)
            {
                dtwWarmLevel = 1;
            }
            this.dtwWarmLevelProperty.Value = dtwWarmLevel.ToString();

            dtwWarmLevel = rwBankInfo.ReadUInt16Value(this.dtwCoolLevelProperty.BankNo, this.dtwCoolLevelProperty.Address);
            if (dtwWarmLevel > 1000 || dtwWarmLevel == 0)
            {
                dtwWarmLevel = 1000;
            }
            this.dtwCoolLevelProperty.Value = dtwWarmLevel.ToString();

            // Fade codes are kept within 3 to 32, the keys of fadeTimeCollection, so
            // InitFadeTime's IndexOf finds a match. For example, a stored 0 becomes 3 (150 ms) and
            // a stored 40 becomes 32 (1600 ms).
            Byte ch1Fade = rwBankInfo.ReadByteValue(this.ch1FadeProperty.BankNo, this.ch1FadeProperty.Address);
            if (ch1Fade <= 2)
            {
                ch1Fade = 3;
            }
            else if (ch1Fade > 32)
            {
                ch1Fade = 32;
            }
            this.ch1FadeProperty.Value = ch1Fade.ToString();

            Byte ch2Fade = rwBankInfo.ReadByteValue(this.ch2FadeProperty.BankNo, this.ch2FadeProperty.Address);
            if (ch2Fade <= 2)
            {
                ch2Fade = 3;
            }
            else if (ch2Fade > 32)
            {
                ch2Fade = 32;
            }

            this.ch2FadeProperty.Value = ch2Fade.ToString();

            Byte auxOut = rwBankInfo.ReadByteValue(this.auxOutputProperty.BankNo, this.auxOutputProperty.Address);
            this.auxOutputProperty.Value = auxOut.ToString();

            // The same setup sequence as the configuration constructor, and in the same order.
            this.SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };
            Init0To10V();
            this.InitSelectDriverParameter(2);
            InitCurrentIconState(SelectIndex);
        }


        /// <summary>
        /// With dimmingStrategyDesc as it is initialised, the single entry matches and the 0-10V
        /// driver type is returned. Uncertain comes back only if that dictionary holds another
        /// count or another text.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (this.dimmingStrategyDesc.Count == 1)
            {
                if (this.dimmingStrategyDesc.Values.ToList()[0].Equals("Solo 0-10V Dimming"))
                {
                    return DriverTypeByDimmingStrategy.ZeroTenVForDalnorix;
                }
            }
            return DriverTypeByDimmingStrategy.Uncertain;
        }

        /// <summary>
        /// Builds the general settings shared by every strategy, and fixes SelectIndex at 2.
        /// </summary>
        private void Init0To10V()
        {
            SetDriverTypePropertyIcon(0, this.dimmingStrategyDesc);
            SelectIndex = 2;

            int ch1Curve = Convert.ToInt32(this.ch1CurveProperty.Value);
            // The curve value must parse as an integer. Configuration input is not clamped here,
            // unlike bank input.
            SetCurvePropertyIcon(ch1Curve, curveCollection);

            // Converts tenths to percent, for example 55 to 5.5. The two extra arguments, 100 and
            // 0.1, are the ends of the percentage range that stored values of 1 to 1000 map to.
            double ch1MinLevel = (Convert.ToDouble(this.ch1MinLevelProperty.Value) / 10);
            SetMinLevelPropertyIcon10V(Convert.ToDecimal(ch1MinLevel), Convert.ToDecimal(100), Convert.ToDecimal(0.1));

            SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));

            // The aux control is added only when the inherited SupportEnableAuxFunction check
            // passes. AddDriverWriteContent and AddDriverWriteContentFromReadSetting apply the
            // same check before writing aux.
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }

            double chMaxVoltage = Convert.ToDouble(this.chMaxVoltageProperty.Value) / 10;
            // Adds the upper and lower 0-10V limits to GeneralSettingCollection.
            InitVoltageLimit();

            this.InitCurrent();


        }

        /// <summary>
        /// Reads the channel count, current bounds and stored per-channel currents from the
        /// inherited properties and builds the current sliders. It then raises
        /// UpdateSettingIconEvent if anything has subscribed. Convert.ToUInt16 throws if any of
        /// these strings is not a number between 0 and 65535.
        /// </summary>
        protected void InitCurrent()
        {
            int channelNumber = Convert.ToInt32(channelNumberProperty.Value);
            UInt16 MaxValue = Convert.ToUInt16(maxCurrentProperty.Value);
            UInt16 MinValue = Convert.ToUInt16(minCurrentProperty.Value);

            UInt16[] currentValue = new UInt16[channelCurrentPropertyArray.Length];
            for (int i = 0; i < currentValue.Length; i++)
            {
                currentValue[i] = Convert.ToUInt16(channelCurrentPropertyArray[i].Value);
            }

            this.SetCurrentPropertyIcon(channelNumber, MaxValue, MinValue, currentValue);
            if (this.UpdateSettingIconEvent != null)
            {
                this.UpdateSettingIconEvent();
            }

        }

        /// <summary>
        /// Creates one CurrentControl and view model per channel. Each control is bound two-way to
        /// its view model's CURRENT, MAXIMUM and MINIMUM, and is stored in CurrentControlCollection
        /// under a channel key.
        /// </summary>
        private void SetCurrentPropertyIcon(int channelNumber, UInt16 MaxValue, UInt16 MinValue, UInt16[] currentValue)
        {
            this.currentVMArray = new CurrentControlVM[channelNumber];
            this.CurrentControlCollection = new Dictionary<string, CurrentControl>();
            String unit = String.Empty;

            // The first loop fills view model slots 0 to channelNumber/2 − 1 as white channels.
            // With channelNumber 4, i runs from 1 to 2, giving "White,Ch1(W)" and "White,Ch2(405)"
            // under the keys "WhiteChannel 1" and "WhiteChannel 2".
            for (int i = 1; i <= channelNumber / 2; i++)
            {
                // The unit suffix follows the parity of i: odd gives "W" and even gives "405".
                if (i % 2 == 0)
                {
                    unit = "405";
                }
                else
                {
                    unit = "W";
                }
                CurrentControl currentControl = new CurrentControl();
                currentControl.currentSlider.Maximum = MaxValue;
                currentControl.currentSlider.Minimum = MinValue;
                currentControl.DisplayLabel = "White,Ch" + i.ToString() + "(" + unit + ")";

                this.currentVMArray[i - 1] = new CurrentControlVM();
                this.currentVMArray[i - 1].ChannelNumber = i;


                Binding curBind = new Binding("CURRENT");
                curBind.Source = this.currentVMArray[i - 1];
                curBind.Mode = BindingMode.TwoWay;
                curBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                // Only the CURRENT binding validates through data errors; the bounds bindings do
                // not.
                curBind.ValidatesOnDataErrors = true;
                currentControl.DataContext = this.currentVMArray[i - 1];
                currentControl.SetBinding(CurrentControl.CurrentProperty, curBind);

                curBind = new Binding("MAXIMUM");
                curBind.Source = this.currentVMArray[i - 1];
                curBind.Mode = BindingMode.TwoWay;
                curBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                currentControl.DataContext = this.currentVMArray[i - 1];
                currentControl.SetBinding(CurrentControl.MaximumProperty, curBind);

                curBind = new Binding("MINIMUM");
                curBind.Source = this.currentVMArray[i - 1];
                curBind.Mode = BindingMode.TwoWay;
                curBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                currentControl.DataContext = this.currentVMArray[i - 1];
                currentControl.SetBinding(CurrentControl.MinimumProperty, curBind);

                this.currentVMArray[i - 1].MAXIMUM = MaxValue;
                this.currentVMArray[i - 1].MINIMUM = MinValue;
                this.currentVMArray[i - 1].CURRENT = currentValue[i - 1];

                this.CurrentControlCollection.Add("WhiteChannel " + i.ToString(), currentControl);

            }

            // The second loop starts at i = 3 and fills slots 2 to channelNumber − 1, numbering
            // the label and key from i − 2. With channelNumber 4 this gives "Indigo,Ch1(W)" and
            // "Indigo,Ch2(405)" under "IndigoChannel1" and "IndigoChannel2", with no space in the
            // key.
            for (int i = 3; i <= channelNumber; i++)
            {
                if (i % 2 == 0)
                {
                    unit = "405";
                }
                else
                {
                    unit = "W";
                }

                CurrentControl currentControl = new CurrentControl();
                currentControl.currentSlider.Maximum = MaxValue;
                currentControl.currentSlider.Minimum = MinValue;
                currentControl.DisplayLabel = "Indigo,Ch" + (i - 2).ToString() + "(" + unit + ")";

                this.currentVMArray[i - 1] = new CurrentControlVM();
                this.currentVMArray[i - 1].ChannelNumber = i;


                Binding curBind = new Binding("CURRENT");
                curBind.Source = this.currentVMArray[i - 1];
                curBind.Mode = BindingMode.TwoWay;
                curBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                curBind.ValidatesOnDataErrors = true;
                currentControl.DataContext = this.currentVMArray[i - 1];
                currentControl.SetBinding(CurrentControl.CurrentProperty, curBind);

                curBind = new Binding("MAXIMUM");
                curBind.Source = this.currentVMArray[i - 1];
                curBind.Mode = BindingMode.TwoWay;
                curBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                currentControl.DataContext = this.currentVMArray[i - 1];
                currentControl.SetBinding(CurrentControl.MaximumProperty, curBind);

                curBind = new Binding("MINIMUM");
                curBind.Source = this.currentVMArray[i - 1];
                curBind.Mode = BindingMode.TwoWay;
                curBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                currentControl.DataContext = this.currentVMArray[i - 1];
                currentControl.SetBinding(CurrentControl.MinimumProperty, curBind);

                this.currentVMArray[i - 1].MAXIMUM = MaxValue;
                this.currentVMArray[i - 1].MINIMUM = MinValue;
                // currentValue is indexed by slot, so channelCurrentPropertyArray needs at least
                // channelNumber entries.
                this.currentVMArray[i - 1].CURRENT = currentValue[i - 1];
                this.CurrentControlCollection.Add("IndigoChannel" + (i - 2).ToString(), currentControl);
            }

        }

        /// <summary>
        /// Acts only when UpdateSettingIconEvent has a subscriber. Whatever the combo box shows,
        /// the page is rebuilt for strategy 2.
        /// </summary>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox senderComboBox = sender as ComboBox;
            if (this.UpdateSettingIconEvent != null)
            {
                this.SelectIndex = 2;
                this.dimmingStrategyProperty.Value = this.SelectIndex.ToString();

                // Both collections are emptied first because the Init methods add the same keys
                // again, and those keys would collide with the ones already there.
                this.GeneralSettingCollection.Clear();
                this.SelectSettingCollection[this.SelectIndex].Clear();

                this.Init0To10V();
                this.InitSelectDriverParameter(this.SelectIndex);


                this.UpdateSettingIconEvent();
                InitCurrentIconState(SelectIndex);
            }

        }

        private void InitIntensityRatio(int selectIndex)
        {
            NumberUpDownControl intensityRatioContorl = null;
            // Scales the stored byte, 0 to 255, to a whole percentage with integer division. For
            // example, 128 gives 12800 / 255 = 50, and 255 gives 100.
            int intensityRatio = Convert.ToInt32(this.intensityRatioProperty.Value) * 100 / 255;
            NumberControlParameter intensityRatioParameter = new NumberControlParameter()
            {
                Value = intensityRatio,
                MaxValue = 100,
                MinValue = 1,
                KeyName = "Intensity Ratio",
                DisplayLabel = "Intensity Ratio",
                Unit = "%",
                DecimalPlaces = 0
            };
            ControlCollection intensityCollection = this.CreatNumberControlCollection(intensityRatioParameter, out intensityRatioContorl);
            this.SelectSettingCollection[selectIndex].Add("Intensity Ratio", intensityCollection);
        }


        /// <summary>
        /// Builds a single "0-10V Input Voltage Limit" entry that holds both the upper and the
        /// lower number control.
        /// </summary>
        private void InitVoltageLimit()
        {
            NumberUpDownControl upperVoltageLimitControl = null;
            // Tenths of a volt become volts, for example 95 to 9.5. The upper control is limited
            // to 7 to 10 V.
            double chMaxVoltage = Convert.ToDouble(this.chMaxVoltageProperty.Value) / 10;

            NumberControlParameter upperVoltageLimitParameter = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(chMaxVoltage),
                MaxValue = Convert.ToDecimal(10),
                MinValue = Convert.ToDecimal(7),
                KeyName = this.chMaxVoltageProperty.Name,
                DisplayLabel = "Input 0-10V Voltage Range:",
                DisplayContent = "Upper",

                Unit = "V",
            };
            ControlCollection voltageLimit = this.CreatNumberControlCollection(upperVoltageLimitParameter, out upperVoltageLimitControl);


            // The same local now holds the lower limit, for example 15 to 1.5 V, limited to 1 to 2
            // V.
            chMaxVoltage = Convert.ToDouble(this.chMinVoltageProperty.Value) / 10;

            NumberControlParameter lowerVoltageLimitParameter = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(chMaxVoltage),
                MaxValue = Convert.ToDecimal(2),
                MinValue =  Convert.ToDecimal(1),
                KeyName = this.chMinVoltageProperty.Name,
                DisplayContent = "Lower",
                Unit = "V",
            };
            NumberUpDownControl lowerVoltageLimitControl = null;
            // The collection from the upper call is passed in, and the result replaces it. Only
            // this final collection is added below, under one key.
            voltageLimit = this.CreatNumberControlCollection(lowerVoltageLimitParameter, out lowerVoltageLimitControl, voltageLimit);


            this.GeneralSettingCollection.Add("0-10V Input Voltage Limit", voltageLimit);
        }

        /// <summary>
        /// Builds the warmest/coolest pair for the dim-to-warm strategy, with both controls bound
        /// two-way to one shared TwoNumberControlVM.
        /// </summary>
        private void InitDTWLevel(int selectIndex)
        {
            double warmestValue = Convert.ToDouble(this.dtwWarmLevelProperty.Value) / 10;
            double coolestValue = Convert.ToDouble(this.dtwCoolLevelProperty.Value) / 10;

            double minValue = Convert.ToDouble(this.ch1MinLevelProperty.Value) / 10;


            TwoNumberControlVM dtwLevel = new TwoNumberControlVM()
            {
                LOW_VALUE = warmestValue > minValue ? Convert.ToDecimal(warmestValue) : Convert.ToDecimal(minValue),
                HIGH_VALUE = Convert.ToDecimal(coolestValue),
                PrefixHighMessage = "Coolest Level ",
                PrefixLowMessage = "Warmest Level ",
                Maximum = Convert.ToDecimal(100),
                Minimum = Convert.ToDecimal(Convert.ToDouble(this.ch1MinLevelProperty.Value) / 10)
            };

            ControlCollection dtwLevelCollection = new ControlCollection(Visibility.Visible);

            NumberUpDownControl warmestControl = new NumberUpDownControl();

            warmestControl.Maximum = 100;
            // The warmest control cannot go below the channel 1 minimum level, while the coolest
            // control below starts from 1.
            warmestControl.Minimum = Convert.ToDecimal(Convert.ToDouble(this.ch1MinLevelProperty.Value) / 10);
            warmestControl.Unit = "%";
            warmestControl.DisplayContent = "Warmest";
            Binding bind = new Binding("LOW_VALUE");
            bind.Source = dtwLevel;
            bind.Mode = BindingMode.TwoWay;
            bind.ValidatesOnDataErrors = true;
            bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            warmestControl.DataContext = dtwLevel;
            warmestControl.SetBinding(NumberUpDownControl.NumberProperty, bind);
            dtwLevelCollection.ControlVMArray.Add("DTW Level", dtwLevel);

            // This assignment replaces the collection's SettingCollection with a new dictionary,
            // and the coolest control is then added to it.
            dtwLevelCollection.SettingCollection = new Dictionary<string, UserControl> { { "Warmest Level", warmestControl } };

            NumberUpDownControl coolestControl = new NumberUpDownControl();
            coolestControl.Maximum = 100;
            coolestControl.Minimum = 1;
            coolestControl.Unit = "%";
            coolestControl.DisplayContent = "Coolest";
            bind = new Binding("HIGH_VALUE");
            bind.Source = dtwLevel;
            bind.Mode = BindingMode.TwoWay;
            bind.ValidatesOnDataErrors = true;
            bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            coolestControl.DataContext = dtwLevel;
            coolestControl.SetBinding(NumberUpDownControl.NumberProperty, bind);
            dtwLevelCollection.SettingCollection.Add("Coolest Level", coolestControl);

            dtwLevelCollection.displayLabel = "Dim To Warm Level";
            this.SelectSettingCollection[selectIndex].Add("DTW Level", dtwLevelCollection);
        }

        /// <summary>
        /// Strategy indices 0 and 3 get separate CH1 and CH2 fade combos. Every other index gets
        /// one combo, labelled "Fade Time", that edits channel 1 only.
        /// </summary>
        private void InitFadeTime(int selectIndex)
        {
            if (selectIndex == 0 || selectIndex == 3)
            {
                // The stored fade code is turned into a combo index by its position among the
                // keys, for example "10" to index 7. A code that is not a key gives IndexOf's −1.
                int fadeIndex = fadeTimeCollection.Keys.ToList().IndexOf(this.ch1FadeProperty.Value);
                ComboControlParamter fadeParameter = new ComboControlParamter()
                {
                    Select = fadeIndex,
                    DriverCollection = this.fadeTimeCollection,
                    KeyName = "Ch1 Fade Time",
                    Unit = "ms"
                    ,
                    DisplayLabel = "Fade Time(CH1)"
                };
                ComboControl fadeControl = null;
                ControlCollection fadeCollection = this.CreatComboControlCollection(fadeParameter, out fadeControl);
                this.SelectSettingCollection[selectIndex].Add("Ch1 Fade Time", fadeCollection);

                int fadeIndex2 = fadeTimeCollection.Keys.ToList().IndexOf(this.ch2FadeProperty.Value);
                ComboControlParamter fadeParameter2 = new ComboControlParamter()
                {
                    Select = fadeIndex2,
                    DriverCollection = this.fadeTimeCollection,
                    KeyName = "Ch2 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time(CH2)"
                };
                ComboControl fadeControl2 = null;
                ControlCollection fadeCollection2 = this.CreatComboControlCollection(fadeParameter2, out fadeControl2);
                this.SelectSettingCollection[selectIndex].Add("Ch2 Fade Time", fadeCollection2);

            }
            else
            {
                int fadeIndex = fadeTimeCollection.Keys.ToList().IndexOf(this.ch1FadeProperty.Value);
                ComboControlParamter fadeParameter = new ComboControlParamter()
                {
                    Select = fadeIndex,
                    DriverCollection = this.fadeTimeCollection,
                    KeyName = "Ch1 Fade Time",
                    Unit = "ms",
                    DisplayLabel = "Fade Time"
                };
                ComboControl fadeControl = null;
                ControlCollection fadeCollection = this.CreatComboControlCollection(fadeParameter, out fadeControl);
                this.SelectSettingCollection[selectIndex].Add("Ch1 Fade Time", fadeCollection);

            }


        }

        /// <summary>
        /// Every call in this class passes 2, so only the fade time is built. Index 1 would also
        /// add the CCT icon, intensity ratio and dim-to-warm level, and index 0 would add the CCT
        /// icon.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            switch (selectIndex)
            {
                case 0:
                    this.InitCCTIcon(selectIndex, true);
                    this.InitFadeTime(selectIndex);
                    break;
                case 1:
                    this.InitCCTIcon(selectIndex, false);
                    this.InitIntensityRatio(selectIndex);
                    this.InitDTWLevel(selectIndex);
                    this.InitFadeTime(selectIndex);
                    break;
                case 2:
                    this.InitFadeTime(selectIndex);
                    break;
                case 3:
                    this.InitFadeTime(selectIndex);
                    break;
            }
        }

        /// <summary>
        /// Sets the inherited soloDisable field to 255 for every strategy. The list passed in is
        /// left unchanged.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            CCTControlVM cctAction = null;
            soloDisable = 255;
            switch (this.SelectIndex)
            {
                case 0:
                    break;
                case 1:
                   
                    break;
                case 2:
                   
                    break;
            }
        }


        /// <summary>
        /// Copies each view model current into its channel property and queues it for writing. It
        /// throws ArgumentException, naming the 1-based channel, when a current lies outside the
        /// inherited minimum and maximum. Channels checked before the failing one have already been
        /// updated and queued.
        /// </summary>
        protected override void UpdateCurrentProperty(List<HandleRWContent> handleRWContentArray)
        {
            int channelNumber = Convert.ToInt32(channelNumberProperty.Value);

            for (int i = 0; i < currentVMArray.Length; i++)
            {
                if(currentVMArray[i].CURRENT < Convert.ToInt16(minCurrentProperty.Value) ||
                    currentVMArray[i].CURRENT > Convert.ToInt16(maxCurrentProperty.Value))
                {
                    throw new ArgumentException("\r\nChannel "
                        + (i + 1).ToString() + " current should between " 
                        + minCurrentProperty.Value + " and " 
                        + maxCurrentProperty.Value);
                }
                this.channelCurrentPropertyArray[i].Value = currentVMArray[i].CURRENT.ToString();
                this.AddWriteArray(handleRWContentArray, this.channelCurrentPropertyArray[i], false);
            }
        }

        /// <summary>
        /// Checks the currents already held in the channel properties against the same bounds, and
        /// queues them on ReadWriteArray instead of a list passed in.
        /// </summary>
        protected override void UpdateCurrentProperty()
        {
            int channelNumber = Convert.ToInt32(channelNumberProperty.Value);
            for (int i = 0; i < this.channelCurrentPropertyArray.Length; i++)
            {
                if (Convert.ToInt16(channelCurrentPropertyArray[i].Value) < Convert.ToInt16(minCurrentProperty.Value) ||
                    Convert.ToInt16(channelCurrentPropertyArray[i].Value) > Convert.ToInt16(maxCurrentProperty.Value))
                {
                    throw new ArgumentException("\r\nChannel "
                        + (i + 1).ToString() + " current should between "
                        + minCurrentProperty.Value + " and "
                        + maxCurrentProperty.Value);
                }
                this.AddWriteArray(ReadWriteArray, channelCurrentPropertyArray[i], false);
            }
        }

        /// <summary>
        /// Gathers the values for a write from the on-page controls. Each value is converted to its
        /// stored units, set on its property, and queued with AddWriteArray. Only the strategy is
        /// queued with true as the last argument.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            // The strategy value written is the selected index plus one.
            int value = GetDimmingStrategyIndex();
            value++;   

            this.dimmingStrategyProperty.Value = value.ToString();
            this.AddWriteArray(writeReadArray, this.dimmingStrategyProperty, true);

            int selectCurve = GetDimmingCurveIndex();
            ch1CurveProperty.Value = selectCurve.ToString();
            this.AddWriteArray(writeReadArray, this.ch1CurveProperty, false);
            
            // The minimum level view model holds a percentage. The DimmingValue helpers turn it
            // into the stored value for the chosen curve, where 0 means the logarithmic curve and
            // anything else the linear one.
            NumberControlVM control = (NumberControlVM)GetUserControlVM("CH1 Minimum Level", -1);
            decimal minLevel = control.VALUE;
            int percentIndex = 0;
            int storeValue;
            if (selectCurve == 0)
            {
                storeValue = DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(minLevel));
            }
            else
            {
                storeValue = DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(minLevel), ref percentIndex);
            }

            // Writing storeValue / 10 back into the view model makes the control show the
            // percentage that is actually stored, rather than the one typed in.
            control.VALUE = Convert.ToDecimal(storeValue / 10d);
            ch1MinLevelProperty.Value = storeValue.ToString();
            this.AddWriteArray(writeReadArray, this.ch1MinLevelProperty, false);

            NumberControlVM ntcControlVM = (NumberControlVM)GetUserControlVM("NTC", -1);
            this.ntcProperty.Value = ntcControlVM.VALUE.ToString();
            this.AddWriteArray(writeReadArray, this.ntcProperty, false);

            NumberControlVM chMaxVoltageControlVM = (NumberControlVM)GetUserControlVM(chMaxVoltageProperty.Name, -1);
            // Volts become tenths for the byte field, for example 9.5 V to 95. Convert.ToByte
            // rounds decimal input to the nearest whole number.
            decimal voltage = chMaxVoltageControlVM.VALUE * 10;

            this.chMaxVoltageProperty.Value = Convert.ToByte(voltage).ToString();
            this.AddWriteArray(writeReadArray, this.chMaxVoltageProperty, false);

            NumberControlVM chMinVoltageControlVM = (NumberControlVM)GetUserControlVM(chMinVoltageProperty.Name, -1);
            decimal voltage2 = chMinVoltageControlVM.VALUE * 10;

            this.chMinVoltageProperty.Value = Convert.ToByte(voltage2).ToString();
            this.AddWriteArray(writeReadArray, this.chMinVoltageProperty, false);
            

            // The fade combo is looked up under SelectIndex. Its selected position is mapped back
            // to the stored code through the key order, for example index 0 to "3" (150 ms).
            ComboControlVM fadeControlVM = (ComboControlVM)GetUserControlVM("Ch1 Fade Time", this.SelectIndex);
            string fade = fadeTimeCollection.Keys.ToList()[fadeControlVM.SELECT_INDEX];
            this.ch1FadeProperty.Value = fade;
            this.AddWriteArray(writeReadArray, this.ch1FadeProperty, false);

            if (this.SupportEnableAuxFunction())
            {
                ComboControlVM auxOutUserControl = (ComboControlVM)this.GetUserControlVM(this.auxOutputProperty.Name, -1);
                // The aux setting is stored as the combo's selected position.
                auxOutputProperty.Value = Convert.ToUInt32(auxOutUserControl.SELECT_INDEX).ToString();
                this.AddWriteArray(writeReadArray, this.auxOutputProperty, false);
            }
            this.AddSelectDimmingStrategy(writeReadArray);

        }

        /// <summary>
        /// Queues the values the page already holds, as read or loaded, onto ReadWriteArray without
        /// consulting any control. It covers the same channel 1, voltage, NTC, fade and aux fields
        /// as AddDriverWriteContent.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            short value = Convert.ToInt16(dimmingStrategyProperty.Value);
            this.AddWriteArray(ReadWriteArray, this.dimmingStrategyProperty, true);

            short selectCurve = Convert.ToInt16(this.ch1CurveProperty.Value);
            this.AddWriteArray(ReadWriteArray, ch1CurveProperty, false);

            this.AddWriteArray(ReadWriteArray, this.ch1MinLevelProperty, false);

            this.AddWriteArray(ReadWriteArray, this.ntcProperty, false);

            this.AddWriteArray(ReadWriteArray, this.chMaxVoltageProperty, false);

            this.AddWriteArray(ReadWriteArray, this.chMinVoltageProperty, false);

            this.AddWriteArray(ReadWriteArray, this.ch1FadeProperty, false);

            if (this.SupportEnableAuxFunction())
            {
                this.AddWriteArray(ReadWriteArray, this.auxOutputProperty, false);
            }
        }

    }
}
