/*
 * Builds and saves the settings page for a one-channel 0-10V driver. Either constructor fills the
 * same bank-addressed property descriptors: curve, minimum level, NTC, three voltage thresholds,
 * fade time and one current entry. The first constructor reads them from a stored configuration
 * and the second from bytes read off the device. Both then call Init0To10V, which turns the values
 * into curve, number and combo controls. On save, AddDriverWriteContent reads the controls back,
 * converts them to stored units and appends each descriptor to the write list, while
 * AddDriverWriteContentFromReadSetting appends the descriptors' values as they stand. Two
 * value-changed handlers keep the On and Off voltage controls at least 0.2 V apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DimmingAction;
using Ellatro.TouchSetting.Control;
using static Ellatro.TouchSetting.Help.Configure;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Each descriptor's Value is a string in stored units: a curve index, a fade code, tenths of a
    /// volt, or a converted minimum-level store value. The controls and write lists are reached
    /// through inherited members such as GeneralSettingCollection and ReadWriteArray.
    /// </summary>
    public class SettingControl0To10V1Ch05Banks : SettingControl05Banks
    {

        /// <summary>
        /// Curve codes as stored on the driver: 0 is logarithmic and 1 is linear. The device
        /// constructor turns any code above 1 into 0, so only these two keys reach
        /// SetCurvePropertyIcon from that path.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>(){{"0","Logarithmic"},{"1","Linear"}};

        /// <summary>
        /// Fade codes 3 to 32 map to code times 50 ms, so 3 gives 150 and 32 gives 1600. A key's
        /// position in this list is the combo index, and both InitFadeTime and
        /// AddDriverWriteContent rely on the same key order.
        /// </summary>
        private Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>(){{"3","150"},{"4","200"},{"5","250"},{"6","300"},{"7","350"},{"8","400"},{"9","450"},
            {"10","500"},{"11","550"},{"12","600"},{"13","650"},{"14","700"},{"15","750"},{"16","800"},{"17","850"},{"18","900"},{"19","950"},{"20","1000"},{"21","1050"},
            {"22","1100"},{"23","1150"},{"24","1200"},{"25","1250"},{"26","1300"},{"27","1350"},{"28","1400"},{"29","1450"},{"30","1500"},{"31","1550"},{"32","1600"}};

        /// <summary>
        /// Every descriptor field is built from the 0-10V setting config under one key.
        /// Convert.ToInt16 throws FormatException on non-numeric text, and because these are field
        /// initializers that happens before either constructor body runs.
        /// </summary>
        private HandleRWContent ch1CurveProperty = new HandleRWContent(){Name = Help.SettingConfig.Get0To10VSettingValue("CH1_DIMMING_CURVE", "Name"),
                                                                         BankNo = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_DIMMING_CURVE", "BankNo")),
                                                                         Address = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_DIMMING_CURVE", "Address")),
                                                                         Length = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_DIMMING_CURVE", "Length")),
                                                                         Type = Help.SettingConfig.Get0To10VSettingValue("CH1_DIMMING_CURVE", "Type")};

        private HandleRWContent ch1MinLevelProperty = new HandleRWContent(){Name = Help.SettingConfig.Get0To10VSettingValue("CH1_MIN_LEVEL_PERCENT", "Name"),
                                                                         BankNo = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_MIN_LEVEL_PERCENT", "BankNo")),
                                                                         Address = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_MIN_LEVEL_PERCENT", "Address")),
                                                                         Length = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_MIN_LEVEL_PERCENT", "Length")),
                                                                         Type = Help.SettingConfig.Get0To10VSettingValue("CH1_MIN_LEVEL_PERCENT", "Type")};
        private HandleRWContent chMaxVoltageProperty = new HandleRWContent(){Name = Help.SettingConfig.Get0To10VSettingValue("CH1_MAX_VOLTAGE", "Name"),
                                                                         BankNo = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_MAX_VOLTAGE", "BankNo")),
                                                                         Address = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_MAX_VOLTAGE", "Address")),
                                                                         Length = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_MAX_VOLTAGE", "Length")),
                                                                         Type = Help.SettingConfig.Get0To10VSettingValue("CH1_MAX_VOLTAGE", "Type")};
        /// <summary>
        /// This descriptor is keyed by CH1_ON_VOLTAGE, so "min voltage" here means the On threshold
        /// shown by the "On" control.
        /// </summary>
        private HandleRWContent chMinVoltageProperty = new HandleRWContent(){Name = Help.SettingConfig.Get0To10VSettingValue("CH1_ON_VOLTAGE", "Name"),
                                                                         BankNo = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_ON_VOLTAGE", "BankNo")),
                                                                         Address = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_ON_VOLTAGE", "Address")),
                                                                         Length = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_ON_VOLTAGE", "Length")),
                                                                         Type = Help.SettingConfig.Get0To10VSettingValue("CH1_ON_VOLTAGE", "Type")};
        private HandleRWContent chOffVoltageProperty = new HandleRWContent(){Name = Help.SettingConfig.Get0To10VSettingValue("CH1_OFF_VOLTAGE", "Name"),
                                                                         BankNo = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_OFF_VOLTAGE", "BankNo")),
                                                                         Address = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_OFF_VOLTAGE", "Address")),
                                                                         Length = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_OFF_VOLTAGE", "Length")),
                                                                         Type = Help.SettingConfig.Get0To10VSettingValue("CH1_OFF_VOLTAGE", "Type")};

        private HandleRWContent ch1FadeProperty = new HandleRWContent(){Name = Help.SettingConfig.Get0To10VSettingValue("CH1_FADE_TIME", "Name"),
                                                                         BankNo = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_FADE_TIME", "BankNo")),
                                                                         Address = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_FADE_TIME", "Address")),
                                                                         Length = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_FADE_TIME", "Length")),
                                                                         Type = Help.SettingConfig.Get0To10VSettingValue("CH1_FADE_TIME", "Type")};


        /// <summary>
        /// Loads every descriptor value from the configuration by its Name, then builds the
        /// controls through Init0To10V. SelectSettingCollection must be assigned before Init0To10V
        /// is called.
        /// </summary>
        public SettingControl0To10V1Ch05Banks(ConfigureReadWrite configureReadWrite)
            : base(configureReadWrite)
        {

            //1\设置配置信息
            channelCurrentPropertyArray = new HandleRWContent[]{new HandleRWContent(){Name = Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "Name"),
                                                                         BankNo = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "BankNo")),
                                                                         Address = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "Address")),
                                                                         Length = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "Length")),
                                                                         Type = Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "Type"),
                                                                         ReadOnly = bool.Parse(Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "ReadOnly"))}
            };

            //2\读取配置表中当前配置信息
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);//曲线类型
            // Config values are taken as stored strings with no clamping, unlike in the device
            // constructor. For example, a fade value outside 3 to 32 yields index -1 in
            // InitFadeTime.
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);//最小亮度
            ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);//NTC  触发电平
            chMaxVoltageProperty.Value = GetConfigureValue(configureReadWrite, chMaxVoltageProperty.Name);//最大电压点
            chMinVoltageProperty.Value = GetConfigureValue(configureReadWrite, chMinVoltageProperty.Name);//最小电压点(ON)
            chOffVoltageProperty.Value = GetConfigureValue(configureReadWrite, chOffVoltageProperty.Name);//OFF电压点
            ch1FadeProperty.Value = GetConfigureValue(configureReadWrite, ch1FadeProperty.Name);//渐变时间
            outputChannelNumber.Value = GetConfigureValue(configureReadWrite, outputChannelNumber.Name);//设备数目


            // The count is bounded by the one-entry current array, and the bounded count is kept.
            var d = Math.Min(Convert.ToInt32(outputChannelNumber.Value), channelCurrentPropertyArray.Length);//获取电流配置级数信息
            outputChannelNumber.Value = d.ToString();
            for (int i = 0; i < d; i++)
            {
                // With the one-entry array this loop runs at most once. A null count string
                // converts to 0 and skips it.
                channelCurrentPropertyArray[i].Value = GetConfigureValue(configureReadWrite, channelCurrentPropertyArray[i].Name);//驱动配置电流度选择点
            }

            //3\电流保护值
            SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };

            //4\ 更新具体控件显示内容   显示初始化控验
            Init0To10V();
        }

        //通过设备获取到的PCB参数配置信息
        public SettingControl0To10V1Ch05Banks(RWBankInfo rwBankInfo, bool powerEnable = false)
            : base(rwBankInfo)
        {
            //1\设置配置信息
            channelCurrentPropertyArray = new HandleRWContent[]{new HandleRWContent(){Name = Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "Name"),
                                                                         BankNo = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "BankNo")),
                                                                         Address = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "Address")),
                                                                         Length = Convert.ToInt16(Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "Length")),
                                                                         Type = Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "Type"),
                                                                         ReadOnly = bool.Parse(Help.SettingConfig.Get0To10VSettingValue("CH1_CURRENT", "ReadOnly"))}
            };

            //2\读取设备中当前配置信息
            var curve = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);//曲线类型         Logarithmic =0;  linear = 1;
            // Any curve byte above 1 falls back to 0 (logarithmic); for example, 5 becomes 0.
            if (curve > 1)
            {
                curve = 0;
            }
            ch1CurveProperty.Value = curve.ToString();

            // The loop count comes from a byte read from the driver, bounded by the length of
            // channelCurrentPropertyArray; the bounded count is kept for InitCurrent.
            var length = Math.Min(rwBankInfo.ReadByteValue(outputChannelNumber.BankNo, outputChannelNumber.Address), channelCurrentPropertyArray.Length);//驱动配置电流度选择点
            outputChannelNumber.Value = length.ToString();
            // The array is sized to the full descriptor count. Entries past the count read from
            // the device stay 0, and their descriptor Values are left unchanged.
            var current = new UInt16[channelCurrentPropertyArray.Length];
            for (int i = 0; i < length; i++)
            {
                current[i] = rwBankInfo.ReadUInt16Value(channelCurrentPropertyArray[i].BankNo, channelCurrentPropertyArray[i].Address);
                channelCurrentPropertyArray[i].Value = current[i].ToString();
            }
            // The 16-bit raw minimum level is kept as it is; Init0To10V later divides it by 10 and
            // replaces it with a curve-converted store value.
            UInt16 minLevelValue = rwBankInfo.ReadUInt16Value(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);//最小亮度
            ch1MinLevelProperty.Value = minLevelValue.ToString();


            var max = rwBankInfo.ReadByteValue(chMaxVoltageProperty.BankNo, chMaxVoltageProperty.Address);//最大电压点
            // The value is in tenths of a volt, so the cap of 100 is 10.0 V, the top of the Upper
            // control's range.
            if (max > 100)
            {
                max = 100;
            }
            chMaxVoltageProperty.Value = max.ToString();
            var min = rwBankInfo.ReadByteValue(chMinVoltageProperty.BankNo, chMinVoltageProperty.Address);//最小电压点(ON)
            // A cap of 20 is 2.0 V, the top of the On control's range.
            if (min > 20)
            {
                min = 20;
            }
            chMinVoltageProperty.Value = min.ToString();
            // The Off byte is not clamped. A reading of 25 would give 2.5 V, above the Off
            // control's 1.8 V maximum.
            var offVo = rwBankInfo.ReadByteValue(chOffVoltageProperty.BankNo, chOffVoltageProperty.Address);//OFF电压点
            chOffVoltageProperty.Value = offVo.ToString();
            var fade = rwBankInfo.ReadByteValue(ch1FadeProperty.BankNo, ch1FadeProperty.Address);//渐变时间
            // Clamps the code into the 3 to 32 key range of fadeTimeCollection so InitFadeTime
            // finds an index. For example, 0 becomes 3 (150 ms) and 40 becomes 32 (1600 ms).
            if (fade <= 2)
            {
                fade = 3;
            }
            else if (fade > 32)
            {
                fade = 32;
            }
            ch1FadeProperty.Value = fade.ToString();
            // The NTC byte is stored as decimal text and later passed through Convert.ToDecimal in
            // Init0To10V.
            ntcProperty.Value = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address).ToString();//NTC 热敏电阻触发电平

            //3\电流保护值
            SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };

            //4\ 更新具体控件显示内容   初始化控验
            Init0To10V();
        }

        /// <summary>
        /// Turns the descriptor values into controls in a fixed order: curve, minimum level, NTC,
        /// the voltage group, fade time, then current. It also normalises the minimum-level Value
        /// to a curve-converted store value.
        /// </summary>
        private void Init0To10V()
        {
            // Only 0 selects the logarithmic conversion below; any other curve value takes the
            // linear branch.
            var curveType = Convert.ToInt32(ch1CurveProperty.Value);
            SetCurvePropertyIcon(curveType, curveCollection);

            double ratio;
            int minLevelStoreValue;
            // The property holds the store value in tenths of a percent, so it is divided by 10 to
            // get the percent the curve functions take.
            if (curveType == 0)
            {
                // For example, a stored 25 is passed as 2.5 percent, and the function returns a
                // store value on the logarithmic scale.
                minLevelStoreValue = DimmingAction.DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(ch1MinLevelProperty.Value) / 10.0); //ReCheceV1.97
            }
            else
            {
                minLevelStoreValue = DimmingAction.DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(ch1MinLevelProperty.Value) / 10.0);//ReCheceV1.97
            }
            // The converted store value is divided by 10 to get the percent the minimum-level
            // control shows, as AddDriverWriteContent does. For example, 25 gives 2.5.
            ratio = minLevelStoreValue / 10.0;//ReCheceV1.97
            // From here on, the property holds the converted store value rather than the raw
            // number it was loaded with. AddDriverWriteContentFromReadSetting writes this
            // converted value.
            ch1MinLevelProperty.Value = minLevelStoreValue.ToString();    //保留存储时候的数据
            SetMinLevelPropertyIcon10V(Convert.ToDecimal(ratio), Convert.ToDecimal(100), Convert.ToDecimal(0.1));


            SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));

            // Each Init method adds its control group to GeneralSettingCollection under its own
            // key, so the calls here set the group order.
            InitVoltageLimit();

            InitFadeTime();
            InitCurrent();
            InitCurrentIconState(SelectIndex);
        }

        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            return DriverTypeByDimmingStrategy.ZeroTenV1Chan;
        }

        //驱动电压门限设置值
        private void InitVoltageLimit()
        {
            NumberUpDownControl userOn = null;

            // Stored tenths of a volt are shown as volts; for example, 95 becomes 9.5 V. The
            // control limits this field to the range 7 to 10.
            var maxValue = Convert.ToDouble(chMaxVoltageProperty.Value) / 10.0;
            var parm = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(maxValue),
                MaxValue = Convert.ToDecimal(10),
                MinValue = Convert.ToDecimal(7),
                KeyName = chMaxVoltageProperty.Name,
                DisplayLabel = "Input 0-10V Voltage Range:",
                DisplayContent = "Upper",
                Unit = "V"
            };
            // The first call starts a new group. The next two calls pass that group back in, so
            // all three voltage controls end up in the one "0-10V Input Voltage Limit" entry.
            var controlCollection = CreatNumberControlCollection(parm, out userOn);//Target Voltage

            var minValue = Convert.ToDouble(chMinVoltageProperty.Value) / 10.0;
            NumberUpDownControl userVm = null;
            parm = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(minValue),
                MaxValue = Convert.ToDecimal(2),
                MinValue = Convert.ToDecimal(1),
                KeyName = chMinVoltageProperty.Name,
                DisplayContent = "On",
                Unit = "V"
            };
            controlCollection = CreatNumberControlCollection(parm, out userVm, controlCollection);//Target Voltage
            // Only the On and Off controls get handlers; changing Upper does not adjust either of
            // them.
            userVm.numericUpDown.ValueChanged += OnNumberIcon_ValueChanged;


            var ov = Convert.ToDouble(chOffVoltageProperty.Value) / 10.0;
            NumberUpDownControl user = null;
            parm = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(ov),
                MaxValue = Convert.ToDecimal(1.8),
                MinValue = Convert.ToDecimal(0.8),
                KeyName = chOffVoltageProperty.Name,
                DisplayContent = "Off",
                Unit = "V",
            };
            controlCollection = CreatNumberControlCollection(parm, out user, controlCollection);//Target Voltage
            user.numericUpDown.ValueChanged += OffNumberIcon_ValueChanged;

            GeneralSettingCollection.Add("0-10V Input Voltage Limit", controlCollection);
        }

        /// <summary>
        /// After any change to On, it raises On so it stays at least 0.2 V above the current Off
        /// value. Off itself is left unchanged.
        /// </summary>
        private void OnNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            var userOff = (NumberControlVM)GetUserControlVM(chOffVoltageProperty.Name, -1);
            var userOn = (NumberControlVM)GetUserControlVM(chMinVoltageProperty.Name, -1);
            var offValue = userOff.VALUE;
            var onValue = userOn.VALUE;
            var max = userOn.Maximum;
            var min = userOn.Minimum;
            // For example, with Off at 1.5 and On set to 1.6, the gap is 0.1, so On becomes 1.7.
            if (onValue - offValue < Convert.ToDecimal(0.2))
            {
                userOn.VALUE = offValue + Convert.ToDecimal(0.2);
            }
        }

        /// <summary>
        /// After any change to Off, it lowers Off so it stays at least 0.2 V below the current On
        /// value.
        /// </summary>
        private void OffNumberIcon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            var userOff = (NumberControlVM)GetUserControlVM(chOffVoltageProperty.Name, -1);
            var userOn = (NumberControlVM)GetUserControlVM(chMinVoltageProperty.Name, -1);
            var offValue = userOff.VALUE;
            var onValue = userOn.VALUE;
            if (onValue - offValue < Convert.ToDecimal(0.2))
            {
                // For example, with On at 1.2 and Off set to 1.1, the gap is 0.1, so Off becomes
                // 1.0.
                userOff.VALUE = Convert.ToDecimal(onValue - Convert.ToDecimal(0.2));
            }
        }

        private void InitFadeTime()
        {
            // The stored code is mapped to its position in the key list; for example, "10" gives
            // index 7, which shows 500 ms. A code that is not among the keys gives -1.
            var fadeIndex = fadeTimeCollection.Keys.ToList().IndexOf(ch1FadeProperty.Value);
            var parm = new ComboControlParamter()
            {
                Select = fadeIndex,
                DriverCollection = fadeTimeCollection,
                KeyName = "Ch1 Fade Time",
                Unit = "ms",
                DisplayLabel = "Fade Time"
            };
            ComboControl user = null;
            // The key "Ch1 Fade Time" is the same key AddDriverWriteContent uses to look this
            // control up again.
            var controlCollection = CreatComboControlCollection(parm, out user);//Fade
            GeneralSettingCollection.Add("Ch1 Fade Time", controlCollection);
        }

        #region 保存驱动配置内容


        /// <summary>
        /// Reads each control back, converts it to stored units, and appends the descriptors in
        /// this order: curve, minimum level, NTC, Upper, On, Off, fade. The order matches
        /// AddDriverWriteContentFromReadSetting.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            #region 保存调光曲线

            // The curve is taken from the curve control at save time, so the minimum-level
            // conversion below follows the curve the user picked.
            var curveType = GetDimmingCurveIndex();
            ch1CurveProperty.Value = curveType.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty, false);

            #endregion

            #region 保存最小亮度值

            //保存最小亮度值防止切换调光曲线值发生变化而未保存


            //ReCheceV1.97
            var userminLevel = ((NumberControlVM)GetUserControlVM("CH1 Minimum Level")).VALUE;
            int controlValue;
            if (curveType == 0)
            {
                // The control already shows a percent, so it is not divided by 10 here, unlike in
                // Init0To10V.
                controlValue = DimmingAction.DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(Convert.ToDouble(userminLevel));
            }
            else
            {
                controlValue = DimmingAction.DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(Convert.ToDouble(userminLevel));
            }
            ((NumberControlVM)GetUserControlVM("CH1 Minimum Level", -1)).VALUE = Convert.ToDecimal(controlValue / 10.0);
            // The control was just set to the store value divided by 10, so it shows the percent
            // that was actually kept. The property, in contrast, holds the undivided store value
            // that gets written.
            ch1MinLevelProperty.Value = controlValue.ToString();

            AddWriteArray(writeReadArray, ch1MinLevelProperty, false);

            #endregion


            #region NTC

            //保存NTC
            var userNTC = ((NumberControlVM)GetUserControlVM("NTC"));
            // The NTC control value is written as its decimal text, with no unit conversion.
            ntcProperty.Value = (userNTC.VALUE).ToString();
            AddWriteArray(writeReadArray, ntcProperty, false);

            #endregion


            #region Input 0~10V Voltage Range

            var userMaxVoltage = ((NumberControlVM)GetUserControlVM(chMaxVoltageProperty.Name));
            // Volts times 10 gives tenths; for example, 9.5 V becomes 95. Convert.ToByte rounds a
            // decimal to the nearest whole number (ties to even) and throws OverflowException
            // outside 0 to 255.
            var m = userMaxVoltage.VALUE * 10;
            chMaxVoltageProperty.Value = (Convert.ToByte(m)).ToString();
            AddWriteArray(writeReadArray, chMaxVoltageProperty, false);


            var userMinVoltage = ((NumberControlVM)GetUserControlVM(chMinVoltageProperty.Name));
            var mi = userMinVoltage.VALUE * 10;
            chMinVoltageProperty.Value = (Convert.ToByte(mi)).ToString();
            AddWriteArray(writeReadArray, chMinVoltageProperty, false);

            var userOffVoltage = ((NumberControlVM)GetUserControlVM(chOffVoltageProperty.Name));
            var off = userOffVoltage.VALUE * 10;
            chOffVoltageProperty.Value = (Convert.ToByte(off)).ToString();
            AddWriteArray(writeReadArray, chOffVoltageProperty, false);



            #endregion

            #region Fade Time

            var userCh1Fade = ((ComboControlVM)GetUserControlVM("Ch1 Fade Time", SelectIndex));
            // Maps the combo index back to the fade code through the same key list InitFadeTime
            // used; for example, index 0 gives "3" (150 ms).
            string fVaue = fadeTimeCollection.Keys.ToList()[userCh1Fade.SELECT_INDEX];
            ch1FadeProperty.Value = fVaue;
            AddWriteArray(writeReadArray, ch1FadeProperty, false);


            #endregion

        }

        /// <summary>
        /// Appends the descriptors in the same order as AddDriverWriteContent, but uses their
        /// current Values and does not read the controls. The minimum level therefore carries the
        /// store value computed in Init0To10V.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            AddWriteArray(ReadWriteArray, ch1CurveProperty, false);
            AddWriteArray(ReadWriteArray, ch1MinLevelProperty, false);

            AddWriteArray(ReadWriteArray, ntcProperty, false);

            AddWriteArray(ReadWriteArray, chMaxVoltageProperty, false);
            AddWriteArray(ReadWriteArray, chMinVoltageProperty, false);
            AddWriteArray(ReadWriteArray, chOffVoltageProperty, false);

            AddWriteArray(ReadWriteArray, ch1FadeProperty, false);
        }


        #endregion
    }
}
