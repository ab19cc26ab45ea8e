/*
 * Models the settings area of a two-channel DALI tunable-white driver on older firmware, with an
 * optional DALI power setting. Either constructor first fills the curve, minimum-level, optional
 * power and colour-temperature properties, from configuration entries or from tag memory banks.
 * Only after that does InitDali turn those string values into controls, so the properties must be
 * filled before it runs. When writing, AddDriverWriteContent reads the controls back into the same
 * properties and appends them to the caller's list. AddDriverWriteContentFromReadSetting instead
 * appends the values already held to ReadWriteArray, without looking at the controls. The power
 * property only enters the controls and the write lists when powerEnable is true.
 */
using Ellatro.TouchSetting.Control;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// 双通道dali协议的控制区,兼容老版本的的固件(MS680和MS1080及改成dali的LT2000)
    /// </summary>
    public class SettingControlOldDali2Ch : SettingControl
    {
        /// <summary>
        /// 下列设定对应 Driver Type (debug)显示的值
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc = null;

        /// <summary>
        /// 调光曲线
        /// </summary>
        Dictionary<string, string> curveCollection = new Dictionary<string, string>()
        {
            {"0","Logarithmic"},
            {"1","Linear"}
        };

        /// <summary>
        /// 是否需要启用power按钮对应的数据
        /// </summary>
        private bool powerEnable = false;

        /// <summary>
        /// 是否enable
        /// </summary>
        Dictionary<string, string> powerEnableDesc = new Dictionary<string, string>()
        {
            {"0","Disable"},
            {"1","Enable"}
        };

        #region write read

        #region from config
        /// <summary>
        /// Each byte property below lives in bank 2 and takes one byte at its own address. Its
        /// Value is kept as a decimal string, which InitDali and the write paths parse or fill.
        /// </summary>
        HandleRWContent dimmingStrategyProperty = new HandleRWContent()
        {
            Name = "Dimming Strategy",
            BankNo = 2,
            Address = 2,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent dt8CurveProperty = new HandleRWContent()
        {
            Name = "DT8 Dimming Curve",
            BankNo = 2,
            Address = 65,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent dt8MinLevelProperty = new HandleRWContent()
        {
            Name = "DT8 Minimum Level",
            BankNo = 2,
            Address = 61,
            Length = 1,
            Type = "byte",
        };
        #endregion

        #region power
        HandleRWContent dt8PowerEnableProperty = new HandleRWContent()
        {
            Name = "DALI Power",
            BankNo = 2,
            Address = 13,
            Length = 1,
            Type = "byte",
        };
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// The dimming strategy is loaded here and dimmingStrategyDesc is filled as in the tag
        /// constructor.
        /// </summary>
        public SettingControlOldDali2Ch(ConfigureReadWrite configureReadWrite, bool powerEnable)
            : base(configureReadWrite, false)
        {

            // Stored before anything else, because InitDali later decides from it whether to build
            // the power combo.
            this.powerEnable = powerEnable;

            //driver
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            // The map holds a single entry under key "1". Its text is what
            // GetDriverTypeByDimmingStrategy compares against to tell the two driver kinds apart.
            if (!powerEnable)
                dimmingStrategyDesc = new Dictionary<string, string>()
                {
                    { "1", "Dali Tunable White Driver" }
                };
            else
                dimmingStrategyDesc = new Dictionary<string, string>()
                {
                    { "1", "Dali Tunable White With Power Supply" }
                };

            //colour

            dt8CurveProperty.Value = GetConfigureValue(configureReadWrite, dt8CurveProperty.Name);

            // Values are fetched by the property's Name, so a Name must match its configuration
            // entry exactly.
            dt8MinLevelProperty.Value = GetConfigureValue(configureReadWrite, dt8MinLevelProperty.Name);

            // These colour-temperature properties come from the base class and are loaded the same
            // way, by name.
            ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);
            physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
            physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);
            logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
            logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);

            //power
            if (powerEnable)
                dt8PowerEnableProperty.Value = GetConfigureValue(configureReadWrite, dt8PowerEnableProperty.Name);

            // Runs only after every property above has a value, since it parses each Value to
            // build the controls.
            InitDali();
            // A single empty dictionary is used for the selection setting collection.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>() };
            InitCCTIcon(0, true);//颜色不可以编辑
        }

        /// <summary>
        /// 读取标签数据
        /// </summary>
        /// <param name="rwBankInfo"></param>
        /// <param name="powerEnable">是否需要启用power按钮对应的数据</param>
        public SettingControlOldDali2Ch(RWBankInfo rwBankInfo, bool powerEnable = false)
            : base(rwBankInfo, false)
        {
            // The tag path reads the power byte even when powerEnable is false, but only shows and
            // writes it when powerEnable is true.
            this.powerEnable = powerEnable;

            //dali
            var driver = 1;
            //driver
            dimmingStrategyProperty.Value = driver.ToString();
            if (!powerEnable)
                dimmingStrategyDesc = new Dictionary<string, string>()
                {
                    { "1", "Dali Tunable White Driver" }
                };
            else
                dimmingStrategyDesc = new Dictionary<string, string>()
                {
                    { "1", "Dali Tunable White With Power Supply" }
                };

            //colour

            var daliCurveValue = rwBankInfo.ReadByteValue(dt8CurveProperty.BankNo, dt8CurveProperty.Address);
            // The byte is kept as its decimal text, for example 1 becomes "1", which InitDali
            // parses back into a curve index.
            dt8CurveProperty.Value = daliCurveValue.ToString();

            var minLevel = rwBankInfo.ReadByteValue(dt8MinLevelProperty.BankNo, dt8MinLevelProperty.Address);
            dt8MinLevelProperty.Value = minLevel.ToString();

            var alwaysEnable = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
            // Tag path only: the raw power byte is kept as read, for example 5 stays "5".
            // InitDali's EnablePowerIcon later limits it to 1.
            dt8PowerEnableProperty.Value = alwaysEnable.ToString();


            // Colour-temperature values are read as 16-bit numbers, unlike the single-byte
            // settings above.
            var warmest = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            physicalWarmestProperty.Value = warmest.ToString();
            var coolest = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = coolest.ToString();
            var logicWarmest = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = logicWarmest.ToString();
            var logicCoolest = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = logicCoolest.ToString();

            InitDali();
            SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>() };
            InitCCTIcon(0, true);//颜色不可以编辑
        }
        #endregion

        #region UI

        /// <summary>
        /// 获取设备模式
        /// </summary>
        /// <returns></returns>
        public override Ellatro.TouchSetting.Help.Configure.DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            // Both constructors fill dimmingStrategyDesc; a null map reports Uncertain.
            if (dimmingStrategyDesc == null) return Ellatro.TouchSetting.Help.Configure.DriverTypeByDimmingStrategy.Uncertain;
            // Both constructors put exactly one entry in the map. The exact text of that entry
            // picks the result: "Dali Tunable White With Power Supply" gives
            // DaliOldFirmwareWithPower. Any other text falls through to Uncertain.
            if (dimmingStrategyDesc.Count == 1)
            {
                if (dimmingStrategyDesc.Values.ToList()[0].Equals("Dali Tunable White Driver"))
                    return Ellatro.TouchSetting.Help.Configure.DriverTypeByDimmingStrategy.DaliOldFirmwareWithoutPower;
                else if (dimmingStrategyDesc.Values.ToList()[0].Equals("Dali Tunable White With Power Supply"))
                    return Ellatro.TouchSetting.Help.Configure.DriverTypeByDimmingStrategy.DaliOldFirmwareWithPower;
            }
            return Ellatro.TouchSetting.Help.Configure.DriverTypeByDimmingStrategy.Uncertain;

        }

        /// <summary>
        /// Builds the driver, curve, minimum-level and optional power controls from the property
        /// strings. A Value that is not numeric makes Convert throw.
        /// </summary>
        private void InitDali()
        {
            //driver
            var dimmingStratege = Convert.ToInt32(dimmingStrategyProperty.Value);
            dimmingStratege = 0;
            // The description map has one entry, so position 0 selects and shows it.
            SetDriverTypePropertyIcon(dimmingStratege, dimmingStrategyDesc);

            //colour
            var curveValueIndex = Convert.ToInt32(dt8CurveProperty.Value);
            // Index 0 shows Logarithmic and 1 shows Linear, following the order of
            // curveCollection.
            SetCurvePropertyIcon(curveValueIndex, curveCollection);

            // A stored 255 is treated as 254 before conversion, so the control shows the percent
            // for level 254.
            var minLevel = Convert.ToByte(dt8MinLevelProperty.Value);
            if (minLevel < 0) minLevel = 1;
            else if (minLevel == 255) minLevel = 254;
            // The stored minimum level is converted to a percent with the matching curve, with 100
            // and 1 as the other bounds.
            double minLevelPercent;
            if (curveValueIndex == 0)
                minLevelPercent = DimmingAction.DimmingValue.GetDaliLogDimValue(minLevel);
            else
                minLevelPercent = DimmingAction.DimmingValue.GetDaliLinerDimValue(minLevel);
            SetMinLevelPropertyIcon(Convert.ToDecimal(minLevelPercent), Convert.ToDecimal(100), 1);

            //power
            if (powerEnable)
                EnablePowerIcon();
        }

        private void EnablePowerIcon()
        {
            //enable
            var select = Convert.ToByte(dt8PowerEnableProperty.Value);
            // Any stored byte above 1 is shown as Enable, so a raw 5 selects index 1.
            if (select > 1) select = 1;
            var comboControlParamter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = powerEnableDesc,
                KeyName = dt8PowerEnableProperty.Name,
                DisplayLabel = "Dali Power"
            };
            ComboControl comboControl = null;
            var controlCollection = CreatComboControlCollection(comboControlParamter, out comboControl);
            // Registered under the property's Name, "DALI Power". AddDriverWriteContent looks the
            // view model up by that same name.
            GeneralSettingCollection.Add(dt8PowerEnableProperty.Name, controlCollection);
        }

        private void EnablePowerIcon(RWBankInfo rwBankInfo)
        {
            ControlCollection controlCollection = new ControlCollection(System.Windows.Visibility.Visible);
            //IO
            var enable = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
            dt8PowerEnableProperty.Value = enable.ToString();
            if (enable > 1) enable = 0;
            ComboControl comboControl = new ComboControl();
            comboControl.DisplayContent = string.Empty;
            comboControl.ItemsSource = powerEnableDesc;
            comboControl.SelectedIndex = enable;
            controlCollection.SettingCollection = new Dictionary<string, System.Windows.Controls.UserControl>();
            controlCollection.SettingCollection.Add("DALI Power", comboControl);
            controlCollection.displayLabel = "Dali Power:";
            GeneralSettingCollection.Add("DALI Power", controlCollection);
        }

        /// <summary>
        /// Copies the four physical and logical colour-temperature values out of the "Physical CCT"
        /// view model and appends them to the given list. The cast throws if that control is not a
        /// CCTControlVM.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            //DT8 CCT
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
        /// Appends the colour-temperature properties as they already stand, with no read from the
        /// controls.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
            AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);
        }

        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            // The curve is resolved first because both the percent-to-level conversion and the
            // level-to-percent conversion below depend on it.
            var curveIndex = GetDimmingCurveIndex();
            dt8CurveProperty.Value = curveIndex.ToString();
            AddWriteArray(writeReadArray, dt8CurveProperty, false);

            NumberControlVM minLevelControlVM = (NumberControlVM)GetUserControlVM("CH1 Minimum Level");
            decimal globelMinLevel = minLevelControlVM.VALUE;
            // The percent entered in the control is turned into a stored DALI level using the
            // curve's own table.
            int long_min;
            if (curveIndex == 0)
                long_min = DimmingAction.DimmingValue.GetDaliLogIndexByPercent((double)globelMinLevel);
            else
                long_min = DimmingAction.DimmingValue.GetDaliLinerIndexByPercent((double)globelMinLevel);

            //显示转化后的值
            double dimValue;
            if (curveIndex == 0)
                dimValue = DimmingAction.DimmingValue.GetDaliLogDimValue(long_min);
            else
                dimValue = DimmingAction.DimmingValue.GetDaliLinerDimValue(long_min);
            // The percent is shown again as converted back from that level. The control then
            // displays the value the driver will really get, not the raw entry.
            minLevelControlVM.VALUE = Convert.ToDecimal(dimValue);

            dt8MinLevelProperty.Value = long_min.ToString();
            // The level itself is what gets written, as a string.
            AddWriteArray(writeReadArray, dt8MinLevelProperty, false);

            //power
            if (powerEnable)
            {
                ComboControlVM powerEnableVM = (ComboControlVM)GetUserControlVM(dt8PowerEnableProperty.Name);
                // The combo's selected index is written as-is: 0 for Disable, 1 for Enable, in the
                // order of powerEnableDesc.
                dt8PowerEnableProperty.Value = Convert.ToUInt32(powerEnableVM.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, dt8PowerEnableProperty, false);
            }

            // The colour-temperature values are appended last, after the driver settings.
            AddSelectDimmingStrategy(writeReadArray);
        }

        /// <summary>
        /// Writes back the values taken at construction, from the tag or the configuration, with no
        /// curve or minimum-level conversion and no reading of the controls.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {

            AddWriteArray(ReadWriteArray, dt8CurveProperty, false);

            AddWriteArray(ReadWriteArray, dt8MinLevelProperty, false);



            //power
            if (powerEnable)
            {
                // Added only when power is enabled, matching AddDriverWriteContent.
                AddWriteArray(ReadWriteArray, dt8PowerEnableProperty, false);
            }

            AddSelectDimmingStrategy();
        }
        #endregion
    }
}
