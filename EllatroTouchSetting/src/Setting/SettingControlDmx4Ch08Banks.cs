/*
 * Builds the settings page for a four-channel DMX driver on top of SettingControl08Banks. Each
 * device parameter is a HandleRWContent whose bank, address, length and type come from
 * SettingConfig. One constructor fills the values from a ConfigureReadWrite configuration and the
 * other from RWBankInfo bank reads; both then build the controls through InitDMX, the optional RDM
 * fields, the resolution and failure-delay group, and the fade-time list. Dimming levels are
 * stored as table indices but shown as percentages, converted through the DimmingValue table
 * chosen by the channel 1 curve. AddDriverWriteContent reads the controls back by key name and
 * appends the converted values to a write list, while AddDriverWriteContentFromReadSetting appends
 * the values as loaded.
 */
using Ellatro.TouchSetting.Core;
using Ellatro.TouchSetting.Help;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using Ellatro.TouchSetting.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using DimmingAction;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Settings page for the four-channel DMX driver. Field initializers read their layout from
    /// SettingConfig before a constructor runs, so every property already has a bank and address
    /// when a constructor fills its Value. All the Init methods read those Values, so each
    /// constructor loads data first and builds controls second.
    /// </summary>
    public class SettingControlDmx4Ch08Banks : SettingControl08Banks
    {
        private int[] cctToLevelArray;
        /// <summary>
        /// Number of DMX addresses the driver occupies. Together with _bitControlIndex it sets the
        /// highest allowed DMX start address in ValidDmxAddMaximum. It is updated from the bank or
        /// configuration and from the Address Count text box.
        /// </summary>
        private int _addressCount = 0;
        #region 参数字典信息

        /// <summary>
        /// Curve codes as stored in the channel 1 curve byte, mapped to display names. The code is
        /// also compared against the DimmingCurve enum when levels are converted to percentages.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>()
        {
            {"0","Linear"},  {"1","Gamma"}, {"2","Logarithmic"}, {"3","Square"}
        };
        /// <summary>
        /// Choices for each channel's setting combo. Index 0 ("Disable") is the one
        /// ChannelSetting_SelectionChanged treats as switching a channel's other controls off.
        /// </summary>
        private Dictionary<string, string> channelSettingDesc = new Dictionary<string, string>() { { "0", "Disable" }, { "1", "1" }, { "2", "2" }, { "3", "3" }, { "4", "4" } };
        /// <summary>
        /// Fade times in milliseconds. The keys start at 1, but the code locates an entry by its
        /// zero-based position in Values, not by key. For example, "100" is at position 2.
        /// </summary>
        private Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>()
        {
            {"1","0"},  {"2","50"}, {"3","100"}, {"4","150"},{"5","200"},  {"6","250"}, {"7","300"}, {"8","350"},{"9","400"},  {"10","450"}, {"11","500"}, {"12","550"},{"13","600"},  {"14","650"}, {"15","700"}, {"16","800"},{"17","900"},  {"18","1000"}, {"19","1200"}, {"20","1500"},{"21","2000"},  {"22","2800"}, {"23","4000"}, {"24","5750"},{"25","8000"},  {"26","11250"}, {"27","16000"}, {"28","22750"},{"29","32000"},  {"30","45250"}, {"31","64000"}, {"32","90000"},
        };
        #endregion

        #region 控件属性

        /// <summary>
        /// Each HandleRWContent below takes its name, bank number, byte address, length and type
        /// from the DMX four-channel section of SettingConfig, keyed by the quoted setting name.
        /// Convert.ToInt16 throws if a configured number is not numeric.
        /// </summary>
        private HandleRWContent ch1CurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("CH1_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_DIMMING_CURVE", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("CH1_DIMMING_CURVE", "Type")
        };
        private HandleRWContent ch1MinLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("CH1_MIN_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_MIN_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_MIN_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("CH1_MIN_LEVEL", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("CH1_MIN_LEVEL", "Type")
        };
        private HandleRWContent dmxAddressProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("DMX_START_ADDRESS", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DMX_START_ADDRESS", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DMX_START_ADDRESS", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DMX_START_ADDRESS", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("DMX_START_ADDRESS", "Type")
        };

        /// <summary>
        /// The RDM and label entries also parse a ReadOnly flag with bool.Parse, so their
        /// configuration must hold "True" or "False".
        /// </summary>
        private HandleRWContent rdmUidProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("RDM_UID", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("RDM_UID", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("RDM_UID", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("RDM_UID", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("RDM_UID", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmx4CHSettingValue("RDM_UID", "ReadOnly")),
        };
        private HandleRWContent manufacureNameProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("MANUFACTURE_DESC", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("MANUFACTURE_DESC", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("MANUFACTURE_DESC", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("MANUFACTURE_DESC", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("MANUFACTURE_DESC", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmx4CHSettingValue("MANUFACTURE_DESC", "ReadOnly")),
        };
        private HandleRWContent deviceDescProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("DEVICE_DESC", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DEVICE_DESC", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DEVICE_DESC", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DEVICE_DESC", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("DEVICE_DESC", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmx4CHSettingValue("DEVICE_DESC", "ReadOnly")),
        };

        private HandleRWContent deviceLabelProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL", "ReadOnly")),
        };
        private HandleRWContent deviceLableLenProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL_LENGTH", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL_LENGTH", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL_LENGTH", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL_LENGTH", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL_LENGTH", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmx4CHSettingValue("DEVICE_LABEL_LENGTH", "ReadOnly")),
        };
        private HandleRWContent addressCountProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("ADDRESS_COUNT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("ADDRESS_COUNT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("ADDRESS_COUNT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("ADDRESS_COUNT", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("ADDRESS_COUNT", "Type")
        };
        private HandleRWContent powerScalingProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("POWER_SCALING", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("POWER_SCALING", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("POWER_SCALING", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("POWER_SCALING", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("POWER_SCALING", "Type"),
        };

        private HandleRWContent bitControlProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("BIT_CONTROL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("BIT_CONTROL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("BIT_CONTROL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("BIT_CONTROL", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("BIT_CONTROL", "Type"),
        };
        private HandleRWContent failureDelayTimeProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("FAILURE_DELAY_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("FAILURE_DELAY_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("FAILURE_DELAY_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("FAILURE_DELAY_TIME", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("FAILURE_DELAY_TIME", "Type"),
        };

        private HandleRWContent outputResponseTimeProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDmx4CHSettingValue("OUTPUT_RESPONSE_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("OUTPUT_RESPONSE_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("OUTPUT_RESPONSE_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmx4CHSettingValue("OUTPUT_RESPONSE_TIME", "Length")),
            Type = SettingConfig.GetDmx4CHSettingValue("OUTPUT_RESPONSE_TIME", "Type"),
        };
        /// <summary>
        /// Selected network resolution as a combo index, compared against BitType in
        /// ValidDmxAddMaximum. It starts at 1 and is overwritten by both constructors.
        /// </summary>
        private int _bitControlIndex = 1;
        #endregion
        /// <summary>
        /// Builds the page from a stored configuration. Each property Value is looked up by its
        /// Name before any control is created, because the Init calls below read those Values.
        /// </summary>
        public SettingControlDmx4Ch08Banks(ConfigureReadWrite configureReadWrite)
            : base(configureReadWrite)
        {
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);
            failureDelayTimeProperty.Value = GetConfigureValue(configureReadWrite, failureDelayTimeProperty.Name);
            dmxAddressProperty.Value = GetConfigureValue(configureReadWrite, dmxAddressProperty.Name);
            bitControlProperty.Value = GetConfigureValue(configureReadWrite, bitControlProperty.Name);
            // The stored resolution becomes the working index that later resolution changes
            // update.
            _bitControlIndex = Convert.ToUInt16(bitControlProperty.Value);
            outputResponseTimeProperty.Value = GetConfigureValue(configureReadWrite, outputResponseTimeProperty.Name);

            // DisplayMode 1 enables the RDM section. The RDM values are loaded only in that mode,
            // and their controls are created only in that mode below.
            DisplayMode = GetDisplayMode("DmxMode");
            if (DisplayMode == 1)
            {
                rdmUidProperty.Value = GetConfigureValue(configureReadWrite, rdmUidProperty.Name);
                manufacureNameProperty.Value = GetConfigureValue(configureReadWrite, manufacureNameProperty.Name);
                deviceDescProperty.Value = GetConfigureValue(configureReadWrite, deviceDescProperty.Name);

            }


            // Three empty groups are created, but this constructor populates only group 0, through
            // InitSelectDriverParameter(0).
            SelectSettingCollection = new Dictionary<string, ControlCollection>[3] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };

            string deviceLabel = GetConfigureValue(configureReadWrite, deviceLabelProperty.Name);
            deviceLabelProperty.Value = deviceLabel;


            string deviceLabelLength = GetConfigureValue(configureReadWrite, deviceLableLenProperty.Name);
            deviceLableLenProperty.Value = deviceLabelLength;

            addressCountProperty.Value = GetConfigureValue(configureReadWrite, addressCountProperty.Name);
            _addressCount = Convert.ToUInt16(addressCountProperty.Value);
            powerScalingProperty.Value = GetConfigureValue(configureReadWrite, powerScalingProperty.Name);

            // InitDMX must run before InitSelectDriverParameter and InitFadeTime because it builds
            // the general controls in the order the page shows them. The icon state is set last,
            // once every control exists.
            InitDMX();
            if (DisplayMode == 1)
            {
                InitRdmUid();
                InitDirverDesc();
            }
            InitSelectDriverParameter(0);

            InitFadeTime();
            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Builds the page from raw bank data. Bytes and 16-bit words are read at each property's
        /// bank and address and turned into strings, so that the rest of the class handles them the
        /// same way as configuration values.
        /// </summary>
        public SettingControlDmx4Ch08Banks(RWBankInfo rwBankInfo) : base(rwBankInfo)
        {

            byte ch1dimming = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            // A curve code greater than the number of curve entries (4) is reset to 0, the Linear
            // entry. For example, a stored 7 becomes 0.
            if (ch1dimming > curveCollection.Count)
            {
                ch1dimming = Convert.ToByte(0);
            }
            ch1CurveProperty.Value = ch1dimming.ToString();


            byte ch1MinLevel = rwBankInfo.ReadByteValue(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            ch1MinLevelProperty.Value = ch1MinLevel.ToString();


            bitControlProperty.Value = rwBankInfo.ReadByteValue(bitControlProperty.BankNo, bitControlProperty.Address).ToString();
            // Unlike the configuration constructor, this parses the resolution with
            // Convert.ToInt16.
            _bitControlIndex = Convert.ToInt16(bitControlProperty.Value);
            failureDelayTimeProperty.Value = rwBankInfo.ReadUInt16Value(failureDelayTimeProperty.BankNo, failureDelayTimeProperty.Address).ToString();
            dmxAddressProperty.Value = rwBankInfo.ReadUInt16Value(dmxAddressProperty.BankNo, dmxAddressProperty.Address).ToString();
            outputResponseTimeProperty.Value = rwBankInfo.ReadUInt16Value(outputResponseTimeProperty.BankNo, outputResponseTimeProperty.Address).ToString();

            SelectSettingCollection = new Dictionary<string, ControlCollection>[3] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };
            //设备标签
            byte deviceLabelLength = rwBankInfo.ReadByteValue(deviceLableLenProperty.BankNo, deviceLableLenProperty.Address);
            // A stored label length of 255 is treated as 32. The length may then be cut further to
            // the actual string length below.
            if (!(deviceLabelLength < 255))
            {
                deviceLabelLength = 32;
            }
            deviceLableLenProperty.Value = deviceLabelLength.ToString();
            // The label is read at its full configured length and trimmed, and the stored length
            // byte then decides how much of it is kept.
            string deviceLabel = rwBankInfo.ReadStringValue(deviceLabelProperty.BankNo, deviceLabelProperty.Address, deviceLabelProperty.Length).Trim();

            // The length is limited to the characters actually read, so Substring cannot run past
            // the end. For example, length 20 with a 12-character string gives 12.
            if (deviceLabel.Length < deviceLabelLength)
            {
                deviceLabelLength = Convert.ToByte(deviceLabel.Length);
            }
            // A length of 0 yields an empty label. Otherwise the kept prefix has any NUL padding
            // removed.
            deviceLabelProperty.Value = deviceLabelLength == 0 ? string.Empty : deviceLabel.Substring(0, deviceLabelLength).Trim('\0');
            //地址跳数
            _addressCount = rwBankInfo.ReadByteValue(addressCountProperty.BankNo, addressCountProperty.Address);
            addressCountProperty.Value = _addressCount.ToString();
            //电源限制
            powerScalingProperty.Value = rwBankInfo.ReadByteValue(powerScalingProperty.BankNo, powerScalingProperty.Address).ToString();

            // Builds the general DMX controls before the RDM fields are read. The RDM controls are
            // added only afterwards, in DisplayMode 1.
            InitDMX();//初始化第一栏
            //RDM
            byte[] rdmUid = rwBankInfo.ReadByteArrayValue(rdmUidProperty.BankNo, rdmUidProperty.Address, rdmUidProperty.Length);
            // Formats the UID as two uppercase hex digits plus a space per byte. For example,
            // bytes 0x12 and 0xAB give "12 AB " with a trailing space.
            StringBuilder _sb = new StringBuilder();
            foreach (byte element in rdmUid)
            {
                _sb.Append(string.Format("{0:X2} ", element));
            }
            rdmUidProperty.Value = _sb.ToString();
            //class-name
            manufacureNameProperty.Value = rwBankInfo.ReadStringValue(manufacureNameProperty.BankNo, manufacureNameProperty.Address, manufacureNameProperty.Length);
            //model-desc
            deviceDescProperty.Value = rwBankInfo.ReadStringValue(deviceDescProperty.BankNo, deviceDescProperty.Address, deviceDescProperty.Length);

            // The RDM values above are always read from the bank, but their controls are added
            // only when DmxMode is 1.
            DisplayMode = GetDisplayMode("DmxMode");
            if (DisplayMode == 1)
            {
                InitRdmUid();
                InitDirverDesc();
            }

            InitSelectDriverParameter(0);
            InitFadeTime();


            // Applies the start-address limit once the DMX start address control exists. Calling
            // it earlier would find no control to update.
            ValidDmxAddMaximum(_addressCount, _bitControlIndex);

            InitCurrentIconState(SelectIndex);

        }
        #region 事件区域
        /// <summary>
        /// Keeps _bitControlIndex in step with the resolution combo and recalculates the
        /// start-address maximum. Nothing happens until UpdateSettingIconEvent has a subscriber.
        /// </summary>
        private void BitControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;

            if (this.UpdateSettingIconEvent != null)
            {
                _bitControlIndex = combo.SelectedIndex;
                ValidDmxAddMaximum(_addressCount, _bitControlIndex);
            }
        }
        /// <summary>
        /// 地址变化执行此事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddressCountChanged(object sender, TextChangedEventArgs e)
        {
            // Reacts to edits of the Address Count box by updating _addressCount and the
            // start-address maximum. Nothing happens until UpdateSettingIconEvent has a
            // subscriber.
            TextBox textbox = sender as TextBox;

            if (this.UpdateSettingIconEvent != null)
            {
                if (!string.IsNullOrEmpty(textbox.Text.Trim()))
                {
                    // Text that is not a number from 0 to 65535 is ignored; blank text is
                    // screened out first.
                    ushort parsedCount;
                    if (ushort.TryParse(textbox.Text, out parsedCount))
                    {
                        _addressCount = parsedCount;
                        ValidDmxAddMaximum(_addressCount, _bitControlIndex);
                    }
                }
            }

        }
        #endregion

        #region 控件互动区域
        /// <summary>
        /// 通道区域互动区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void ChannelSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For every channel, reads that channel's setting combo and enables or disables its
            // power-on level, failure level and current controls together. Index 0 ("Disable")
            // turns all three off. The current control is taken by position in
            // CurrentControlCollection, so that collection's order must follow channel order.
            int channel = Convert.ToInt32(outputChannelNumber.Value);
            for (int index = 0; index < channel; index++)
            {
                ComboControlVM com = GetUserControlVM("Channel Setting" + index.ToString()) as ComboControlVM;
                UserControl on = GetUserControlFromKeyName("Power On Level" + index.ToString());
                UserControl system = GetUserControlFromKeyName("System Failure Level" + index.ToString());
                CurrentControl current = this.CurrentControlCollection.Values.ToList()[index];
                int tindex = com.SELECT_INDEX;
                if (tindex == 0)
                {
                    on.IsEnabled = false;
                    system.IsEnabled = false;
                    current.IsEnabled = false;
                }
                else
                {
                    on.IsEnabled = true;
                    system.IsEnabled = true;
                    current.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// 更具位控制改变，对地址数进行协调，防止超过最大地址数
        /// </summary>
        /// <param name="addressCount"></param>
        /// <param name="bitControlIndex"></param>
        private void ValidDmxAddMaximum(int addressCount, int bitControlIndex)
        {

            // Highest DMX start address for the chosen footprint. With 8-bit it is 513 minus the
            // address count, and with 16-bit it is 513 minus twice the count. For example, 16-bit
            // with 3 addresses gives 507, so the block ends at 512. Counts outside 1 to 4, or
            // other resolution values, leave Maximum unchanged.
            TextControlVM beginVM = GetUserControlVM(dmxAddressProperty.Name) as TextControlVM;
            if (bitControlIndex == (int)BitType.BIT8)
            {
                if (addressCount == 1) { beginVM.Maximum = 512.ToString(); }
                if (addressCount == 2) { beginVM.Maximum = 511.ToString(); }
                if (addressCount == 3) { beginVM.Maximum = 510.ToString(); }
                if (addressCount == 4) { beginVM.Maximum = 509.ToString(); }
            }
            else if (bitControlIndex == (int)BitType.BIT16)
            {
                if (addressCount == 1) { beginVM.Maximum = 511.ToString(); }
                if (addressCount == 2) { beginVM.Maximum = 509.ToString(); }
                if (addressCount == 3) { beginVM.Maximum = 507.ToString(); }
                if (addressCount == 4) { beginVM.Maximum = 505.ToString(); }
            }
            // Sends the current value back through the view model's setter after Maximum changes,
            // so that any checking there sees the new limit.
            beginVM.Value = beginVM.Value;
        }
        /// <summary>
        /// 设置DMX跳段
        /// </summary>
        protected void SetAddressCount()
        {
            // Address Count accepts 1 up to the number of output channels. Its text changes drive
            // AddressCountChanged.
            TextControl control = null;
            TextControlParamter param = new TextControlParamter()
            {
                Value = addressCountProperty.Value,
                MaxValue = outputChannelNumber.Value,
                MinValue = Convert.ToInt32(1).ToString(),
                KeyName = "Address Count",
                DisplayLabel = "Address Count",
                Check = true,
                type = typeof(int),
                Unit = ""
            };
            ControlCollection col = CreatTextControlCollection(param, out control);
            control.TextChanged += new TextChangedEventHandler(AddressCountChanged);
            this.GeneralSettingCollection.Add("Address Count", col);
        }
        /// <summary>
        /// 设置倍流功率
        /// </summary>
        protected void SetPowerScaling()
        {
            // The power limit is bounded by the minPowerProperty and maximumPower values held by
            // the base class.
            TextControl control = null;
            TextControlParamter param = new TextControlParamter()
            {
                Value = powerScalingProperty.Value,
                MaxValue = maximumPower.Value,
                MinValue = minPowerProperty.Value,
                KeyName = "Power Limit",
                DisplayLabel = "Power Limit",
                Check = true,
                type = typeof(int),
                Unit = "W"
            };
            ControlCollection col = CreatTextControlCollection(param, out control);
            GeneralSettingCollection.Add("Power Limit", col);
        }
        /// <summary>
        /// 设置RDM
        /// </summary>
        private void InitRdmUid()
        {
            TextControl control = null;

            // Shows the hex UID string built by the constructor, with 6 passed as both the lower
            // and the upper limit.
            TextControlParamter param = new TextControlParamter()
            {
                Value = rdmUidProperty.Value,
                MaxValue = Convert.ToInt32(6).ToString(),
                MinValue = Convert.ToInt32(6).ToString(),
                KeyName = "RDM UID",
                DisplayLabel = "RDM UID",
                Check = true,
                type = typeof(byte[]),
                Unit = ""
            };
            ControlCollection col = CreatTextControlCollection(param, out control);
            GeneralSettingCollection.Add("RDM UID", col);
        }
        /// <summary>
        /// 设置驱动描述
        /// </summary>
        private void InitDirverDesc()
        {
            // Builds the manufacturer and device description fields. Passing col into the second
            // CreatTextControlCollection call places both fields in one collection, which is
            // registered only under "Manufacture Name".
            TextControl control1 = null;
            TextControlParamter param1 = new TextControlParamter()
            {
                Value = manufacureNameProperty.Value,
                MaxValue = Convert.ToInt32(16).ToString(),
                MinValue = Convert.ToInt32(1).ToString(),
                KeyName = "Manufacture Name",
                DisplayLabel = "Driver Description",
                DisplayContent = "Manufacture",
                Check = true,
                type = typeof(string),
                Unit = ""
            };
            ControlCollection col = CreatTextControlCollection(param1, out control1);
            TextControl control2 = null;
            TextControlParamter param2 = new TextControlParamter()
            {
                Value = deviceDescProperty.Value,
                MaxValue = Convert.ToInt32(16).ToString(),
                MinValue = Convert.ToInt32(1).ToString(),
                KeyName = "Device Desc",
                DisplayContent = "Device",
                Check = true,
                type = typeof(string),
                Unit = ""
            };
            col = CreatTextControlCollection(param2, out control2, col);


            GeneralSettingCollection.Add("Manufacture Name", col);
        }
        /// <summary>
        /// 设置网络分辨率
        /// </summary>
        /// <param name="selectIndex"></param>
        private void SetBitControlPropertyIcon(int selectIndex)
        {
            // Builds the resolution combo into the selected group. The static-white curve offers
            // only 8 Bit at index 0. Otherwise index 0 is 16 Bit and index 1 is 8 Bit, and 16 Bit
            // is preselected only when the stored value equals BitType.BIT16.
            ComboControlParamter param = new ComboControlParamter()
            {
                KeyName = "Network Resolution",
                DisplayLabel = "Network Resolution",
            };
            ComboControl control = null;
            if (selectIndex == (int)DimmingCurve.DMX_STATIC_WHITE)
            {
                param.DriverCollection = new Dictionary<string, string>()
                {
                    {"0","8 Bit"}
                };
                param.Select = 0;
            }
            else
            {
                param.DriverCollection = new Dictionary<string, string>()
                {
                    {"0","16 Bit"},  {"1","8 Bit"}
                };

                int bitControlValue = Convert.ToInt32(bitControlProperty.Value);
                if (bitControlValue == (int)BitType.BIT16)
                {
                    param.Select = 0;
                }
                else
                {
                    param.Select = 1;
                }
            };
            ControlCollection col = CreatComboControlCollection(param, out control);
            // Hooks the combo so that later resolution changes update the start-address limit.
            control.SelectionChanged += new SelectionChangedEventHandler(BitControl_SelectionChanged);
            SelectSettingCollection[selectIndex].Add("Network Resolution", col);
        }
        /// <summary>
        /// 设置通电电平
        /// </summary>
        protected void InitPowerOnLevelInLine()
        {
            // Creates one percentage box per output channel, keyed "Power On Level0", "Power On
            // Level1" and so on with zero-based suffixes, and labelled Ch1, Ch2 and so on. Each
            // stored level is converted with the channel 1 curve for every channel.
            int channel = Convert.ToInt32(outputChannelNumber.Value);
            ControlCollection col = new ControlCollection(System.Windows.Visibility.Visible);
            col.displayLabel = "Power On Level";
            col.SettingCollection = new Dictionary<string, UserControl>();
            for (int index = 0; index < channel; index++)
            {
                int dimmingCurve = Convert.ToInt32(ch1CurveProperty.Value);
                byte dimmingValue = Convert.ToByte(powerOnLevelPropertyArray[index].Value);
                double percent = GetDimmingValueFromLevel(dimmingValue, dimmingCurve);

                TextControlVM control = new TextControlVM()
                {
                    type = typeof(double),
                    Check = true,
                    Value = percent.ToString("0.0"),
                    Minimum = Convert.ToInt32(0).ToString("0.0"),
                    Maximum = Convert.ToInt32(100).ToString("0.0")
                };
                TextControl text = new TextControl()
                {
                    Unit = "%",
                    DisplayContent = "Ch" + (index + 1).ToString(),
                    DataContext = control
                };
                // A two-way binding updated on PropertyChanged makes the view model follow each
                // keystroke. AddDriverWriteContent reads the view model, not the control.
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Value") { Source = control, Mode = System.Windows.Data.BindingMode.TwoWay, ValidatesOnDataErrors = true, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged };
                text.SetBinding(TextControl.DisplayTextProperty, binding);

                col.ControlVMArray.Add("Power On Level" + index.ToString(), control);
                col.SettingCollection.Add("Power On Level" + index.ToString(), text);
            }
            this.GeneralSettingCollection.Add("Power On Level", col);
        }
        /// <summary>
        /// 设置系统故障
        /// </summary>
        protected void InitSystemFailureLevelInLine()
        {
            // Creates one editable failure-level combo per channel, keyed "System Failure Level"
            // plus a zero-based index, to match the lookups in ChannelSetting_SelectionChanged and
            // AddDriverWriteContent.
            int channel = Convert.ToInt32(outputChannelNumber.Value);
            ControlCollection col = new ControlCollection(System.Windows.Visibility.Visible);
            col.displayLabel = "Failure Level";
            col.SettingCollection = new Dictionary<string, UserControl>();
            for (int index = 0; index < channel; index++)
            {
                //判断是hold还是百分比
                ComboControlVM control = new ComboControlVM();
                int systemAction = Convert.ToInt32(failureActionPropertyArray[index].Value);
                control.type = typeof(double);

                int dimmingCurve = Convert.ToInt32(ch1CurveProperty.Value);
                byte dimmingValue = Convert.ToByte(systemFailureLevelPropertyArray[index].Value);
                double percent = GetDimmingValueFromLevel(dimmingValue, dimmingCurve);

                // A stored failure action of 0 is shown as the text "Hold". Any other action shows
                // the stored level converted to a percentage with one decimal. The percentage is
                // computed in both cases.
                if (systemAction == 0)
                {
                    control.Value = "Hold";
                }
                else
                {
                    control.Value = percent.ToString("0.0");
                }
                control.Minimum = Convert.ToInt32(0).ToString("0.0");
                control.Maximum = Convert.ToInt32(100).ToString("0.0");
                control.NumberCheck = (int)CheckType.PERCENT;
                // The list "Hold" is given as IgnoreError while the percent check applies, and the
                // combo lists Hold as its only item. The user can either pick Hold or type a
                // number from 0 to 100.
                control.IgnoreError = new string[] { "Hold" };
                ComboControl uc = new ComboControl()
                {
                    Unit = "%",
                    IsEditable = true,
                    DisplayContent = "Ch" + (index + 1).ToString(),
                    ItemsSource = new Dictionary<string, string>() { { "0", "Hold" } },
                    DataContext = control
                };
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Value") { Source = control, Mode = System.Windows.Data.BindingMode.TwoWay, ValidatesOnDataErrors = true, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged };
                uc.SetBinding(ComboControl.TextProperty, binding);

                col.ControlVMArray.Add("System Failure Level" + index.ToString(), control);
                col.SettingCollection.Add("System Failure Level" + index.ToString(), uc);
            }
            GeneralSettingCollection.Add("System Failure Level", col);
        }
        /// <summary>
        /// 根据色温获取档位
        /// </summary>
        /// <param name="ctValue"></param>
        /// <param name="ct"></param>
        /// <returns></returns>

        private int CTToLevel(int ctValue, out int ct)
        {
            for (int i = 0; i < cctToLevelArray.Length; i++)
            {
                if (ctValue == cctToLevelArray[i])
                {
                    ct = ctValue;
                    return i;
                }
                else if (ctValue < cctToLevelArray[i])
                {
                    if (i == 0)
                    {
                        ct = cctToLevelArray[i];
                        return 0;
                    }
                    ct = cctToLevelArray[i - 1];
                    return i - 1;
                }
            }
            ct = cctToLevelArray[255];
            return 255;
        }
        #endregion

        #region 初始化控件区域
        /// <summary>
        /// 初始化驱动模式控件
        /// </summary>
        /// <param name="selectIndex"></param>
        private void InitSelectDriverParameter(int selectIndex)
        {
            // Builds the resolution combo and the failure-delay control into the same
            // SelectSettingCollection group.
            SetBitControlPropertyIcon(selectIndex);
            InitFalilureDelayTime(selectIndex);
        }
        private void InitFadeTime()
        {
            // The stored response time counts steps of 5 ms. For example, a stored 20 gives "100",
            // found at position 2. A product that is not in the list gives IndexOf -1 as the
            // selection.
            int timeValue = (Convert.ToUInt16(outputResponseTimeProperty.Value) * 5);
            string fadeTimeValue = timeValue.ToString();
            int selectIndex = this.fadeTimeCollection.Values.ToList().IndexOf(fadeTimeValue);
            ComboControlParamter comboParamter = new ComboControlParamter()
            {
                Value = fadeTimeValue,
                Select = selectIndex,
                DriverCollection = fadeTimeCollection,
                KeyName = "Fade Time",
                Unit = "ms",
                DisplayLabel = "Fade Time"
            };
            ComboControl control = null;
            ControlCollection col = CreatComboControlCollection(comboParamter, out control);
            GeneralSettingCollection.Add("Fade Time", col);
        }
        /// <summary>
        /// 初始化失效延时控件
        /// </summary>
        /// <param name="selectIndex"></param>
        private void InitFalilureDelayTime(int selectIndex)
        {
            NumberUpDownControl control = null;
            // The stored delay is in milliseconds and is shown in seconds, clamped to 1 to 65. For
            // example, 30000 gives 30. A stored 500 gives 0.5, which is raised to 1.
            decimal value = Convert.ToDecimal(failureDelayTimeProperty.Value);
            double dValue = Convert.ToDouble(value.ToString("0.0")) / 1000;
            if (dValue < 1)
            {
                dValue = 1;
            }
            else if (dValue > 65)
            {
                dValue = 65;
            }
            NumberControlParameter param = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(dValue),
                MaxValue = Convert.ToDecimal(65),
                MinValue = Convert.ToDecimal(1),
                KeyName = failureDelayTimeProperty.Name,
                DisplayLabel = "Failure Delay Time",
                Unit = "s"
            };

            var col = CreatNumberControlCollection(param, out control);
            SelectSettingCollection[selectIndex].Add(failureDelayTimeProperty.Name, col);
        }
        /// <summary>
        /// 初始化DMX界面
        /// </summary>
        private void InitDMX()
        {

            //恒压恒流，电流控制模式，dmx电流参考
            InitCurrent();
            //通道选择
            SetChannelSettingIconInLine(channelSettingDesc);
            //通电电平
            InitPowerOnLevelInLine();
            //系统故障
            InitSystemFailureLevelInLine();
            // Called with null arguments because the handler uses neither. It applies the initial
            // enabled state of each channel's controls.
            ChannelSetting_SelectionChanged(null, null);

            SetAddressCount();//地址跳跃数
            SetDmxStartAddressIcon(dmxAddressProperty.Value);//DMX起始地址
            SetPowerScaling();

            #region 设置第一路调光曲线
            // The minimum level is a stored table index, converted to a percentage through the
            // current curve.
            int dimmingCurve = Convert.ToInt32(ch1CurveProperty.Value);
            SetCurvePropertyIcon(dimmingCurve, curveCollection);//调光曲线


            byte minLevel = Convert.ToByte(ch1MinLevelProperty.Value);
            double minPercent = GetDimmingValueFromLevel(minLevel, dimmingCurve);
            //最小百分比为0.1%时的修正
            if (minPercent < 0.1 && minPercent > 0.099) minPercent = 0.1;
            SetMinLevelPropertyIcon(Convert.ToDecimal(minPercent), Convert.ToDecimal(100), 0.1M);//最小亮度
            #endregion

            ushort dmxAddress = Convert.ToUInt16(dmxAddressProperty.Value);

            SetDmxDeviceLabelIcon(deviceLabelProperty.Value);
        }
        #endregion
        #region 计算亮度档位

        /// <summary>
        /// 计算档位
        /// </summary>
        /// <param name="percent">百分比</param>
        /// <param name="actualPercent">实际百分比</param>
        /// <returns></returns>
        private int CalLevelFromPercent(double percent, out double actualPercent, bool enableZero = true)
        {
            // Converts a percentage to a stored level using the channel 1 curve. It returns the
            // percentage that the level really gives, so the caller can show the value that will
            // actually be stored. With enableZero, 0% returns level 0 directly without a table
            // lookup.
            int dimmingcurve = Convert.ToInt32(ch1CurveProperty.Value);
            if (enableZero)
            {
                if (percent == 0)
                {
                    actualPercent = 0;
                    return 0;
                }
            }
            int level = GetLevelFromDimmingValue(percent, dimmingcurve);
            actualPercent = GetDimmingValueFromLevel(level, dimmingcurve);
            return level;
        }
        /// <summary>
        /// 计算档位
        /// </summary>
        /// <param name="percent">百分比</param>
        /// <param name="dimmingcurve">调光曲线</param>
        /// <param name="actualPercent">实际百分比</param>
        /// <returns></returns>
        private int CalLevelFromPercent(double percent, int dimmingcurve, out double actualPercent, bool enableZero = true)
        {
            // Same as the overload above, but with the curve passed in instead of read from the
            // channel 1 curve property.
            if (enableZero)
            {
                if (percent == 0)
                {
                    actualPercent = 0;
                    return 0;
                }
            }
            int level = GetLevelFromDimmingValue(percent, dimmingcurve);
            actualPercent = GetDimmingValueFromLevel(level, dimmingcurve);
            return level;
        }
        /// <summary>
        /// 添加调光选择
        /// </summary>
        /// <param name="writeReadArray"></param>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
        }
        /// <summary>
        /// 根据百分比，查询表格，获取档位
        /// </summary>
        /// <value percent="百分比,精度0.01"></value>
        /// <value verter="选择的调光曲线"></value>
        /// <returns></returns>
        private int GetLevelFromDimmingValue(double percent, int dimmingcurve)
        {
            // Picks the percent-to-index table by curve code. Any code that is not Gamma,
            // Logarithmic or Square, including Linear, uses the linear table.
            if (dimmingcurve == (int)DimmingCurve.GAMMA)
            {
                return DimmingValue.GetGammaIndexByPercent(percent);
            }
            else if (dimmingcurve == (int)DimmingCurve.DMX_LOGARITHMIC)
            {
                return DimmingValue.GetDmxLogIndexByPercent(percent);
            }
            else if (dimmingcurve == (int)DimmingCurve.DMX_SQUARE)
            {
                return DimmingValue.GetDmxSquareIndexByPercent(percent);
            }
            else
            {
                return DimmingValue.GetDmxLinerIndexByPercent(percent);
            }
        }
        /// <summary>
        /// 根据档位，查询表格，获取百分比
        /// </summary>
        /// <value level="档位"></value>
        /// <value dimmingcurve="调光曲线"></value>
        /// <returns></returns>
        private double GetDimmingValueFromLevel(int level, int dimmingcurve)
        {
            // Initializes the gamma table on every call, before any lookup, so that the gamma
            // branch never reads an uninitialized curve.
            DimmingValue.InitGammaCurve();
            if (dimmingcurve == (int)DimmingCurve.GAMMA)
            {
                return DimmingValue.GetGammaDimValue(level);
            }
            else if (dimmingcurve == (int)DimmingCurve.DMX_LOGARITHMIC)
            {
                return DimmingValue.GetDmxLogDimValue(level);
            }
            else if (dimmingcurve == (int)DimmingCurve.DMX_SQUARE)
            {
                return DimmingValue.GetDmxSquareDimValue(level);
            }
            else
            {
                return DimmingValue.GetDmxLinerDimValue(level);
            }
        }
        #endregion
        #region 导出设置信息
        /// <summary>
        /// Copies each control's value into its property in stored form and appends it to
        /// writeReadArray. Percentages are rounded to achievable levels and written back to the
        /// controls so the page shows what will be stored.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            //添加地址个数
            TextControlVM addControl = GetUserControlVM("Address Count") as TextControlVM;
            addressCountProperty.Value = addControl.Value;
            AddWriteArray(writeReadArray, addressCountProperty);

            //添加调光功率
            TextControlVM powerValue = GetUserControlVM("Power Limit") as TextControlVM;
            powerScalingProperty.Value = powerValue.Value;
            AddWriteArray(writeReadArray, powerScalingProperty);

            //添加CH1 Dimming Curve
            int dimmingcurve = GetDimmingCurveIndex();
            ch1CurveProperty.Value = dimmingcurve.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty);

            //添加CH1 Minimum Lelvel
            NumberControlVM minPerControl = GetUserControlVM("CH1 Minimum Level") as NumberControlVM;
            decimal percent = minPerControl.VALUE;
            // Rounds the minimum percentage to a table level and back. The control then shows the
            // percentage that level produces, passed through ReCalPercent.
            int minLevel = GetLevelFromDimmingValue(Convert.ToDouble(percent), dimmingcurve);
            double actualpercent = GetDimmingValueFromLevel(minLevel, dimmingcurve);
            minPerControl.VALUE = Convert.ToDecimal(ReCalPercent(actualpercent));
            ch1MinLevelProperty.Value = minLevel.ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty);

            //添加Dmx addres
            TextControlVM beginVM = GetUserControlVM(dmxAddressProperty.Name) as TextControlVM;
            dmxAddressProperty.Value = beginVM.Value;
            AddWriteArray(writeReadArray, dmxAddressProperty);
            //选择的响应时间
            ComboControlVM dmxTimeVM = GetUserControlVM("Fade Time") as ComboControlVM;
            // The selected fade time is stored in 5 ms steps. For example, 450 ms at index 9
            // stores 90. With no selection (index -1), the previous value is written again.
            int fadeTimeIndex = dmxTimeVM.SELECT_INDEX;
            if (fadeTimeIndex >= 0)
            {
                uint storedFadeTime = Convert.ToUInt32(fadeTimeCollection.Values.ToList()[fadeTimeIndex]) / 5;
                outputResponseTimeProperty.Value = storedFadeTime.ToString();
            }
            AddWriteArray(writeReadArray, outputResponseTimeProperty);


            TextControlVM labelVM = GetUserControlVM("Device Label") as TextControlVM;
            // The label is trimmed and cut to at most 32 characters, and its length is written
            // before the text. For example, a 40-character label stores length 32 and its first 32
            // characters.
            ushort deviceLableLength = Convert.ToUInt16(labelVM.Value.Trim().Length);
            if (deviceLableLength > 32) { deviceLableLength = 32; }
            deviceLableLenProperty.Value = deviceLableLength.ToString();
            AddWriteArray(writeReadArray, deviceLableLenProperty);
            string deviceLabel = labelVM.Value.Trim().Substring(0, deviceLableLength);
            deviceLabelProperty.Value = deviceLabel;
            AddWriteArray(writeReadArray, deviceLabelProperty);
            //开电电平 off|on，各通道相同过程

            int channel = Convert.ToInt32(outputChannelNumber.Value);
            for (int index = 0; index < channel; index++)
            {
                // Power-on level 0% is stored as level 0. Other values are rounded to the nearest
                // table level, and the box is updated to the achievable percentage.
                TextControlVM poLevel = GetUserControlVM("Power On Level" + index.ToString()) as TextControlVM;
                ComboControlVM sysLevel = GetUserControlVM("System Failure Level" + index.ToString()) as ComboControlVM;
                double actualPercent;

                int poLevelBak = CalLevelFromPercent(Convert.ToDouble(poLevel.Value), out actualPercent);
                powerOnLevelPropertyArray[index].Value = poLevelBak.ToString();
                poLevel.Value = actualPercent.ToString("0.0");

                // Hold stores failure action 0 and leaves the failure level property as it was.
                // Any other text must parse as a number and stores action 1 plus the converted
                // level. All three properties are written either way.
                if (sysLevel.Value.Equals("Hold"))
                {
                    failureActionPropertyArray[index].Value = Convert.ToInt32(0).ToString();
                }
                else
                {
                    failureActionPropertyArray[index].Value = Convert.ToInt32(1).ToString();
                    int sysLevelBak = CalLevelFromPercent(Convert.ToDouble(sysLevel.Value), out actualPercent);
                    systemFailureLevelPropertyArray[index].Value = sysLevelBak.ToString();
                    sysLevel.Value = actualPercent.ToString("0.0");
                }
                AddWriteArray(writeReadArray, powerOnLevelPropertyArray[index]);
                AddWriteArray(writeReadArray, failureActionPropertyArray[index]);
                AddWriteArray(writeReadArray, systemFailureLevelPropertyArray[index]);
            }

            //位控制
            ComboControlVM combo = GetUserControlVM(bitControlProperty.Name) as ComboControlVM;
            // The combo's selected index is stored directly as the resolution value.
            bitControlProperty.Value = combo.SELECT_INDEX.ToString();
            AddWriteArray(writeReadArray, bitControlProperty);


            //失效延时时间
            NumberControlVM numberValue = GetUserControlVM(failureDelayTimeProperty.Name) as NumberControlVM;
            // Seconds are converted back to milliseconds. For example, 2.5 s stores 2500. The 65 s
            // upper limit gives 65000, which fits in a UInt16.
            decimal seconds = numberValue.VALUE;
            seconds = seconds * 1000;
            failureDelayTimeProperty.Value = Convert.ToUInt16(seconds).ToString();
            AddWriteArray(writeReadArray, failureDelayTimeProperty);

            //添加RDM模式下的相关信息
            if (DisplayMode == 1)
            {
                // In RDM mode, the UID, manufacturer and description are taken from their
                // controls. ReadOnly is set to false on each before it is added, replacing the
                // flag loaded from configuration.
                TextControlVM rdmVM = GetUserControlVM(rdmUidProperty.Name) as TextControlVM;
                rdmUidProperty.Value = rdmVM.Value;
                rdmUidProperty.ReadOnly = false;
                TextControlVM manufaVM = GetUserControlVM(manufacureNameProperty.Name) as TextControlVM;
                manufacureNameProperty.Value = manufaVM.Value;
                manufacureNameProperty.ReadOnly = false;
                TextControlVM modelVM = GetUserControlVM(deviceDescProperty.Name) as TextControlVM;
                deviceDescProperty.Value = modelVM.Value;
                deviceDescProperty.ReadOnly = false;

                AddWriteArray(writeReadArray, rdmUidProperty);
                AddWriteArray(writeReadArray, manufacureNameProperty);
                AddWriteArray(writeReadArray, deviceDescProperty);
            }
        }
        #endregion
        #region 写入镜像文件
        /// <summary>
        /// Appends the values already held in each property to ReadWriteArray without reading any
        /// control, in the same order as AddDriverWriteContent. Unlike that method, it also appends
        /// minPowerProperty and maximumPower with the extra true argument.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            //添加地址个数
            AddWriteArray(ReadWriteArray, addressCountProperty);
            //添加调光功率
            AddWriteArray(ReadWriteArray, powerScalingProperty);
            AddWriteArray(ReadWriteArray, minPowerProperty, true);
            AddWriteArray(ReadWriteArray, maximumPower, true);

            //添加CH1 Dimming Curve
            AddWriteArray(ReadWriteArray, ch1CurveProperty);
            //添加CH1 Minimum Lelvel
            AddWriteArray(ReadWriteArray, ch1MinLevelProperty);
            //添加Dmx addres
            AddWriteArray(ReadWriteArray, dmxAddressProperty);
            //选择的响应时间
            AddWriteArray(ReadWriteArray, outputResponseTimeProperty);

            // Applies the same 32-character limit as AddDriverWriteContent. The length is taken
            // from the trimmed label, so the cut below happens only for labels longer than 32
            // characters.
            ushort deviceLabelLength = Convert.ToUInt16(deviceLabelProperty.Value.Trim().Length);
            if (deviceLabelLength > 32) { deviceLabelLength = 32; }
            deviceLableLenProperty.Value = deviceLabelLength.ToString();
            AddWriteArray(ReadWriteArray, deviceLableLenProperty);
            string deviceLabel = deviceLabelProperty.Value.Trim();
            if (deviceLabelProperty.Value.Trim().Length > deviceLabelLength)
            {
                deviceLabel = deviceLabelProperty.Value.Trim().Substring(0, deviceLabelLength);
            }
            deviceLabelProperty.Value = deviceLabel;
            AddWriteArray(ReadWriteArray, deviceLabelProperty);
            //开电电平 off|on，各通道相同过程

            int channel = Convert.ToInt32(outputChannelNumber.Value);
            // Writes the three per-channel properties as loaded, for as many channels as
            // outputChannelNumber holds.
            for (int index = 0; index < channel; index++)
            {
                AddWriteArray(ReadWriteArray, powerOnLevelPropertyArray[index]);
                AddWriteArray(ReadWriteArray, failureActionPropertyArray[index]);
                AddWriteArray(ReadWriteArray, systemFailureLevelPropertyArray[index]);
            }

            //位控制
            AddWriteArray(ReadWriteArray, bitControlProperty);
            //失效延时时间
            AddWriteArray(ReadWriteArray, failureDelayTimeProperty);

            //添加RDM模式下的相关信息
            if (DisplayMode == 1)
            {

                // The RDM properties are written only in DisplayMode 1, even though the bank
                // constructor reads them in every mode.
                AddWriteArray(ReadWriteArray, rdmUidProperty);
                AddWriteArray(ReadWriteArray, manufacureNameProperty);
                AddWriteArray(ReadWriteArray, deviceDescProperty);
            }
        }
        #endregion
    }
}
