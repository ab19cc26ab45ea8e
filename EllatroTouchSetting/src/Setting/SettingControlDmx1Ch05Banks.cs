/*
 * Builds and saves the settings page for a single-channel DMX driver whose parameters live in
 * memory banks. Each HandleRWContent field describes one device parameter: its bank, address,
 * length and type come from the DMX section of the settings configuration. One constructor fills
 * the values from a configuration object and the other reads raw bytes through RWBankInfo. Both
 * then build controls through base-class helpers, turning stored levels into percentages through
 * the selected dimming curve. On saving, AddDriverWriteContent reads the controls back, converts
 * them to device units and queues the properties. AddDriverWriteContentFromReadSetting queues the
 * stored values without reading any control.
 */
namespace Ellatro.TouchSetting.Setting
{
    using DimmingAction;
    using Ellatro.TouchSetting.Control;
    using Ellatro.TouchSetting.Help;
    using static Ellatro.TouchSetting.Help.Configure;
    using NfcReadWrite.JsonConfigure;
    using NfcReadWrite.NfcHandle;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Adds the DMX parameters on top of SettingControl05Banks. Members such as ntcProperty,
    /// auxOutputProperty, the physical and logical CT properties, firmwareVersion,
    /// soloChanDisableConfigurable and the soloCh disable properties are used here but not declared
    /// in this class.
    /// </summary>
    public class SettingControlDmx1Ch05Banks : SettingControl05Banks
    {
        /// <summary>
        /// Level-to-CT lookup with 256 entries: the index is an 8-bit level and the value is a
        /// colour temperature between the logical warmest and coolest limits. It stays null until
        /// InitCCTTOLevelArray runs. InitDMX does that in both constructors before
        /// InitSelectDriverParameter, whose CT conversion may read the table.
        /// </summary>
        private int[] cctToLevelArray;
        /// <summary>
        /// Display names of the three dimming strategies, keyed by strategy index.
        /// GetDriverTypeByDimmingStrategy looks only at the entry count and the first value, so
        /// changing these entries or their order changes the driver type that method reports.
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc = new Dictionary<string, string>() { 
        { "0", "DMX Dual Driver" }, 
        { "1", "DMX Solo Driver" }, { "2", "DMX Tunable White Driver" }
     };

        /// <summary>
        /// Curve names keyed by the index stored in the CH1 curve byte. The two conversion methods
        /// use the same numbering: 1 is Gamma, 2 Logarithmic and 3 Square, and any other index,
        /// including 0, takes the linear conversion.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>() { { "0", "Linear" }, { "1", "Gamma" }, { "2", "Logarithmic" }, { "3", "Square" } };
        /// <summary>
        /// Bit-control choice used to pick the DMX address maximum: 0 is the "16 Bit" entry and 1
        /// the "8 Bit" entry of the combo built in SetBitControlPropertyIcon. Only the RWBankInfo
        /// constructor loads it from the device. Otherwise it keeps 1 until the user changes the
        /// combo.
        /// </summary>
        private int _bitControlIndex = 1;

        /// <summary>
        /// Fade time choices in milliseconds. Both InitFadeTime and AddDriverWriteContent find
        /// entries by their position in the Values list, not by key, so position i holds the entry
        /// under key i+1. For example, position 2 is "100" under key "3". Reordering or inserting
        /// entries shifts every stored selection.
        /// </summary>
        private Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>() { { "1", "0" }, 
        { "2", "50" }, { "3", "100" }, { "4", "150" }, { "5", "200" }, { "6", "250" }, { "7", "300" }, { "8", "350" }, { "9", "400" }, { "10", "450" }, 
        { "11", "500" }, { "12", "550" }, { "13", "600" }, { "14", "650" }, { "15", "700" }, { "16", "800" }, { "17", "900" }, { "18", "1000" }, { "19", "1200" }, { "20", "1500" }, 
        { "21", "2000" }, { "22", "2800" }, { "23", "4000" }, { "24", "5750" }, { "25", "8000" }, { "26", "11250" }, { "27", "16000" }, { "28", "22750" }, { "29", "32000" }, { "30", "45250" }, 
        { "31", "64000" }, { "32", "90000" } };
        /// <summary>
        /// Each descriptor is built during field initialisation from the DMX settings
        /// configuration, looked up by a fixed setting name. Its Value is filled as text by the
        /// constructors and written back through AddWriteArray. The Name is also the key used by
        /// GetConfigureValue and, for several properties, by GetUserControlVM.
        /// </summary>
        private HandleRWContent ch1CurveProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "Type")
        };
        /// <summary>
        /// Holds a raw level byte rather than a percentage. InitDMX converts it to percent through
        /// the current curve, and AddDriverWriteContent converts the edited percent back through
        /// the same curve.
        /// </summary>
        private HandleRWContent ch1MinLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "Type")
        };
        /// <summary>
        /// AddDriverWriteContent stores the displayed start address minus one, so a displayed 1 is
        /// written as 0 and a displayed 512 as 511.
        /// </summary>
        private HandleRWContent dmxAddressProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("DMX_START_ADDRESS", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DMX_START_ADDRESS", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DMX_START_ADDRESS", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DMX_START_ADDRESS", "Length")),
            Type = SettingConfig.GetDmxSettingValue("DMX_START_ADDRESS", "Type")
        };
        /// <summary>
        /// Raw level byte for power-on. It is shown as a percentage through the CH1 curve, and on
        /// saving CalLevelFromPercent turns the edited percentage back into a level.
        /// </summary>
        private HandleRWContent ch1PowerOnLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "Type")
        };

        /// <summary>
        /// Holds either a level index into cctToLevelArray or a kelvin value, depending on
        /// firmwareVersion. Below 1029 it is converted through the table in both directions. From
        /// 1029 on the number is shown and written unchanged.
        /// </summary>
        private HandleRWContent powerOnCtProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("DMX_POWERON_CT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DMX_POWERON_CT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DMX_POWERON_CT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DMX_POWERON_CT", "Length")),
            Type = SettingConfig.GetDmxSettingValue("DMX_POWERON_CT", "Type")
        };

        /// <summary>
        /// Raw failure level byte. It is shown as a percentage only while the failure action is
        /// non-zero; action 0 is shown as "Hold".
        /// </summary>
        private HandleRWContent ch1FailureLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "Type")
        };
        /// <summary>
        /// Failure action flag: 0 means hold and 1 means go to the failure level.
        /// AddSelectDimmingStrategy sets it from whether the failure combo reads "Hold".
        /// </summary>
        private HandleRWContent ch1FailureActionProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_ACTION", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_ACTION", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_ACTION", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_ACTION", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_ACTION", "Type")
        };

        /// <summary>
        /// Like powerOnCtProperty, it holds a level index below firmware 1029 and kelvin from 1029
        /// on. A "Hold" selection in the CCT branch leaves it unchanged.
        /// </summary>
        private HandleRWContent failureCtProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("DMX_FAILURE_CT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DMX_FAILURE_CT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DMX_FAILURE_CT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DMX_FAILURE_CT", "Length")),
            Type = SettingConfig.GetDmxSettingValue("DMX_FAILURE_CT", "Type")
        };
        /// <summary>
        /// RDM UID, manufacturer name, device description and the device label fields take their
        /// ReadOnly flag from configuration. AddDriverWriteContent clears ReadOnly on the three RDM
        /// properties before queuing them in display mode 1.
        /// </summary>
        private HandleRWContent rdmUidProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("RDM_UID", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("RDM_UID", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("RDM_UID", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("RDM_UID", "Length")),
            Type = SettingConfig.GetDmxSettingValue("RDM_UID", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmxSettingValue("RDM_UID", "ReadOnly"))
        };
        private HandleRWContent manufacureNameProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("MANUFACTURE_DESC", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("MANUFACTURE_DESC", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("MANUFACTURE_DESC", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("MANUFACTURE_DESC", "Length")),
            Type = SettingConfig.GetDmxSettingValue("MANUFACTURE_DESC", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmxSettingValue("MANUFACTURE_DESC", "ReadOnly"))
        };
        private HandleRWContent deviceDescProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("DEVICE_DESC", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DEVICE_DESC", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DEVICE_DESC", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DEVICE_DESC", "Length")),
            Type = SettingConfig.GetDmxSettingValue("DEVICE_DESC", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmxSettingValue("DEVICE_DESC", "ReadOnly"))
        };
        /// <summary>
        /// Device label text. Both write paths trim it and cut it to the stored label length before
        /// it is queued.
        /// </summary>
        private HandleRWContent deviceLabelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("DEVICE_LABEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DEVICE_LABEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DEVICE_LABEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DEVICE_LABEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("DEVICE_LABEL", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmxSettingValue("DEVICE_LABEL", "ReadOnly"))
        };
        /// <summary>
        /// Number of label characters in use. On read, 0xff is replaced by 32. Both write paths cap
        /// it at 32 and at the trimmed label length, so it never exceeds the text written beside
        /// it.
        /// </summary>
        private HandleRWContent deviceLableLenProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("DEVICE_LABEL_LENGTH", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DEVICE_LABEL_LENGTH", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DEVICE_LABEL_LENGTH", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DEVICE_LABEL_LENGTH", "Length")),
            Type = SettingConfig.GetDmxSettingValue("DEVICE_LABEL_LENGTH", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDmxSettingValue("DEVICE_LABEL_LENGTH", "ReadOnly"))
        };
        /// <summary>
        /// Stored bit control, where 0 is 16-bit and 1 is 8-bit as listed in
        /// SetBitControlPropertyIcon. The CCT branches force it to 1.
        /// </summary>
        private HandleRWContent bitControlProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("BIT_CONTROL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("BIT_CONTROL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("BIT_CONTROL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("BIT_CONTROL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("BIT_CONTROL", "Type")
        };
        /// <summary>
        /// Failure delay in milliseconds as a 16-bit value. The UI shows it in seconds, clamped
        /// from 1 to 65, and saving multiplies the seconds by 1000.
        /// </summary>
        private HandleRWContent failureDelayTimeProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("FAILURE_DELAY_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("FAILURE_DELAY_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("FAILURE_DELAY_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("FAILURE_DELAY_TIME", "Length")),
            Type = SettingConfig.GetDmxSettingValue("FAILURE_DELAY_TIME", "Type")
        };
        /// <summary>
        /// Fade time in units of 5 ms: InitFadeTime multiplies by 5 to find the millisecond entry,
        /// and AddDriverWriteContent divides the chosen entry by 5. A stored 20 therefore means 100
        /// ms.
        /// </summary>
        private HandleRWContent outputResponseTimeProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("OUTPUT_RESPONSE_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("OUTPUT_RESPONSE_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("OUTPUT_RESPONSE_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("OUTPUT_RESPONSE_TIME", "Length")),
            Type = SettingConfig.GetDmxSettingValue("OUTPUT_RESPONSE_TIME", "Type")
        };
        /// <summary>
        /// Builds the page from a ConfigureReadWrite source, fetching every value as text by
        /// property name. The RDM identity fields are loaded, and their controls created, only when
        /// the DmxMode display mode is 1. Unlike the RWBankInfo constructor, this one does not load
        /// _bitControlIndex and does not call ValidDmxAddMaximum.
        /// </summary>
        public SettingControlDmx1Ch05Banks(ConfigureReadWrite configureReadWrite) : base(configureReadWrite)
        {
            this.ch1CurveProperty.Value = this.GetConfigureValue(configureReadWrite, this.ch1CurveProperty.Name);
            this.ch1MinLevelProperty.Value = this.GetConfigureValue(configureReadWrite, this.ch1MinLevelProperty.Name);
            this.ch1PowerOnLevelProperty.Value = this.GetConfigureValue(configureReadWrite, this.ch1PowerOnLevelProperty.Name);
            this.ch1FailureLevelProperty.Value = this.GetConfigureValue(configureReadWrite, this.ch1FailureLevelProperty.Name);
            this.ch1FailureActionProperty.Value = this.GetConfigureValue(configureReadWrite, this.ch1FailureActionProperty.Name);
            this.powerOnCtProperty.Value = this.GetConfigureValue(configureReadWrite, this.powerOnCtProperty.Name);
            this.failureCtProperty.Value = this.GetConfigureValue(configureReadWrite, this.failureCtProperty.Name);
            this.failureDelayTimeProperty.Value = this.GetConfigureValue(configureReadWrite, this.failureDelayTimeProperty.Name);
            this.dmxAddressProperty.Value = this.GetConfigureValue(configureReadWrite, this.dmxAddressProperty.Name);
            this.bitControlProperty.Value = this.GetConfigureValue(configureReadWrite, this.bitControlProperty.Name);
            this.outputResponseTimeProperty.Value = this.GetConfigureValue(configureReadWrite, this.outputResponseTimeProperty.Name);
            this.DisplayMode = this.GetDisplayMode("DmxMode", 0);
            // The RDM fields are read only in display mode 1, matching the later InitRdmUid and
            // InitDirverDesc calls that are guarded the same way.
            if (this.DisplayMode == 1)
            {
                this.rdmUidProperty.Value = this.GetConfigureValue(configureReadWrite, this.rdmUidProperty.Name);
                this.manufacureNameProperty.Value = this.GetConfigureValue(configureReadWrite, this.manufacureNameProperty.Name);
                this.deviceDescProperty.Value = this.GetConfigureValue(configureReadWrite, this.deviceDescProperty.Name);
            }
            // One control dictionary per strategy index 0 to 2. It must exist before
            // InitSelectDriverParameter adds the strategy controls to slot 1.
            this.SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };
            // The label and its length are fetched before InitDMX, which builds the Device Label
            // control from deviceLabelProperty.Value.
            string deviceLabel = this.GetConfigureValue(configureReadWrite, this.deviceLabelProperty.Name);
            this.deviceLabelProperty.Value = deviceLabel;
            string deviceLabelLength = this.GetConfigureValue(configureReadWrite, this.deviceLableLenProperty.Name);
            this.deviceLableLenProperty.Value = deviceLabelLength;
            // InitDMX builds the CT table that InitSelectDriverParameter's CT conversion reads, so
            // it must run first.
            this.InitDMX();
            if (this.DisplayMode == 1)
            {
                this.InitRdmUid();
                this.InitDirverDesc();
            }
            // Only strategy slot 1 is populated here, which matches the SelectIndex of 1 that both
            // save paths force.
            this.InitSelectDriverParameter(1);            
            this.InitFadeTime();
            
            // Runs last so the icon state reflects controls already added to both collections.
            this.InitCurrentIconState(this.SelectIndex);
        }

        /// <summary>
        /// Builds the page from raw bank contents. Each byte or 16-bit word is read at its
        /// property's bank and address and stored in Value as decimal text, so the rest of the
        /// class works on text values whichever constructor ran.
        /// </summary>
        public SettingControlDmx1Ch05Banks(RWBankInfo rwBankInfo) : base(rwBankInfo)
        {
            byte curveIndex = rwBankInfo.ReadByteValue(this.ch1CurveProperty.BankNo, this.ch1CurveProperty.Address);
            // A stored curve byte above the number of curve names is replaced by 0, the key of
            // "Linear", before any level-to-percent conversion uses it.
            if (curveIndex > this.curveCollection.Count)
            {
                curveIndex = 0;
            }
            this.ch1CurveProperty.Value = curveIndex.ToString();
            byte minLevel = rwBankInfo.ReadByteValue(this.ch1MinLevelProperty.BankNo, this.ch1MinLevelProperty.Address);
            this.ch1MinLevelProperty.Value = minLevel.ToString();
            byte levelValue = rwBankInfo.ReadByteValue(ch1PowerOnLevelProperty.BankNo, this.ch1PowerOnLevelProperty.Address);
            this.ch1PowerOnLevelProperty.Value = levelValue.ToString();
            // Power-on and failure CT are read as 16-bit words, wide enough for kelvin values such
            // as 6500 as well as 8-bit levels.
            ushort powerOnCt = rwBankInfo.ReadUInt16Value(this.powerOnCtProperty.BankNo, this.powerOnCtProperty.Address);
            this.powerOnCtProperty.Value = powerOnCt.ToString();
            levelValue = rwBankInfo.ReadByteValue(this.ch1FailureLevelProperty.BankNo, this.ch1FailureLevelProperty.Address);
            this.ch1FailureLevelProperty.Value = levelValue.ToString();
            levelValue = rwBankInfo.ReadByteValue(this.ch1FailureActionProperty.BankNo, this.ch1FailureActionProperty.Address);
            this.ch1FailureActionProperty.Value = levelValue.ToString();
            ushort failureCt = rwBankInfo.ReadUInt16Value(this.failureCtProperty.BankNo, this.failureCtProperty.Address);
            this.failureCtProperty.Value = failureCt.ToString();
            this.ntcProperty.Value = rwBankInfo.ReadByteValue(this.ntcProperty.BankNo, this.ntcProperty.Address).ToString();
            this.bitControlProperty.Value = rwBankInfo.ReadByteValue(this.bitControlProperty.BankNo, this.bitControlProperty.Address).ToString();
            // Copying the stored byte here lets ValidDmxAddMaximum at the end of this constructor
            // use the device's own bit-control setting.
            this._bitControlIndex = Convert.ToInt16(this.bitControlProperty.Value);
            this.failureDelayTimeProperty.Value = rwBankInfo.ReadUInt16Value(this.failureDelayTimeProperty.BankNo, this.failureDelayTimeProperty.Address).ToString();
            this.dmxAddressProperty.Value = rwBankInfo.ReadUInt16Value(this.dmxAddressProperty.BankNo, this.dmxAddressProperty.Address).ToString();
            this.outputResponseTimeProperty.Value = rwBankInfo.ReadUInt16Value(this.outputResponseTimeProperty.BankNo, this.outputResponseTimeProperty.Address).ToString();
            byte auxOutputValue = rwBankInfo.ReadByteValue(this.auxOutputProperty.BankNo, this.auxOutputProperty.Address);
            this.auxOutputProperty.Value = auxOutputValue.ToString();
            // Created before InitDMX and InitSelectDriverParameter, which add controls into slot
            // 1.
            this.SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };
            byte deviceLabelLength = rwBankInfo.ReadByteValue(this.deviceLableLenProperty.BankNo, this.deviceLableLenProperty.Address);
            // A byte can be at most 0xff, so only the value 255 is replaced, by 0x20 (32), the
            // same cap the write paths apply.
            if (deviceLabelLength >= 0xff)
            {
                deviceLabelLength = 0x20;
            }
            this.deviceLableLenProperty.Value = deviceLabelLength.ToString();
            string deviceLabel = rwBankInfo.ReadStringValue(this.deviceLabelProperty.BankNo, this.deviceLabelProperty.Address, this.deviceLabelProperty.Length).Trim();
            // The length is clipped to the trimmed text, so a stored length of 32 with a
            // 12-character label gives 12 and Substring never runs past the end. A length of 0
            // yields an empty label, and NUL characters left at either end are stripped.
            if (deviceLabel.Length < deviceLabelLength)
            {
                deviceLabelLength = Convert.ToByte(deviceLabel.Length);
            }
            this.deviceLabelProperty.Value = (deviceLabelLength == 0) ? string.Empty : deviceLabel.Substring(0, deviceLabelLength).Trim(new char[] { '\0' });
            this.InitDMX();
            // Each UID byte becomes two uppercase hex digits followed by a space, so the bytes
            // 0x0A and 0xFF give "0A FF " with a trailing space. All three RDM values are read
            // regardless of display mode, but their controls are created only in mode 1.
            byte[] rdmUid = rwBankInfo.ReadByteArrayValue(this.rdmUidProperty.BankNo, this.rdmUidProperty.Address, this.rdmUidProperty.Length);
            StringBuilder builder = new StringBuilder();
            foreach (byte item in rdmUid)
            {
                builder.Append(string.Format("{0:X2} ", item));
            }
            this.rdmUidProperty.Value = builder.ToString();
            this.manufacureNameProperty.Value = rwBankInfo.ReadStringValue(this.manufacureNameProperty.BankNo, this.manufacureNameProperty.Address, this.manufacureNameProperty.Length);
            this.deviceDescProperty.Value = rwBankInfo.ReadStringValue(this.deviceDescProperty.BankNo, this.deviceDescProperty.Address, this.deviceDescProperty.Length);
            // Display mode is decided after the RDM values are read, so they are filled in even
            // when no RDM control is shown.
            this.DisplayMode = this.GetDisplayMode("DmxMode", 0);
            if (this.DisplayMode == 1)
            {
                this.InitRdmUid();
                this.InitDirverDesc();
            }
            this.InitSelectDriverParameter(1);
            this.InitFadeTime();
            // Runs after InitDMX has called SetDmxStartAddressIcon, because ValidDmxAddMaximum
            // fetches the DMX start address control by name and casts it to TextControlVM.
            this.ValidDmxAddMaximum(this.SelectIndex, this._bitControlIndex);

            this.InitCurrentIconState(this.SelectIndex);
        }

        /// <summary>
        /// Keeps _bitControlIndex in step with the Bit Control combo and reapplies the address
        /// maximum for the current SelectIndex. No update happens while UpdateSettingIconEvent is
        /// null.
        /// </summary>
        private void BitControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox combox = sender as System.Windows.Controls.ComboBox;
            if (this.UpdateSettingIconEvent != null)
            {
                this._bitControlIndex = combox.SelectedIndex;
                this.ValidDmxAddMaximum(SelectIndex, this._bitControlIndex);
            }
        }

        /// <summary>
        /// Sets the upper limit of the DMX start address from the strategy and bit control (0 = 16
        /// Bit, 1 = 8 Bit). Strategy 1 with 8 Bit allows 512. Strategy 1 with 16 Bit, strategy 0
        /// with 8 Bit, and strategy 2 with either setting allow 511. Strategy 0 with 16 Bit allows
        /// 509. Any other pair leaves the previous Maximum unchanged.
        /// </summary>
        private void ValidDmxAddMaximum(int strategyIndex, int bitControlIndex)
        {
            TextControlVM dmxAddress = (TextControlVM)GetUserControlVM(dmxAddressProperty.Name, -1);
            if (strategyIndex == 1 && bitControlIndex == 1)
            {
                dmxAddress.Maximum = 512.ToString();
            }

            if (((strategyIndex == 1) && (bitControlIndex == 0)) ||
                ((strategyIndex == 0) && (bitControlIndex == 1)) ||
                (strategyIndex == 2))
            {
                dmxAddress.Maximum = 511.ToString();
            }

            if (strategyIndex == 0 && bitControlIndex == 0)
            {
                dmxAddress.Maximum = 509.ToString();
            }
            // Assigning the value to itself passes it through the view model's setter again once
            // the new Maximum is in place.
            dmxAddress.Value = dmxAddress.Value;
        }

        /// <summary>
        /// Returns DMX only when the strategy table holds exactly three entries and its first value
        /// is "DMX Dual Driver". A null table, any other count, or any other first value gives
        /// Uncertain. With the table as initialised in this class the result is DMX.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (dimmingStrategyDesc == null || dimmingStrategyDesc.Count == 1 || dimmingStrategyDesc.Count == 2)
            {
                return DriverTypeByDimmingStrategy.Uncertain;
            }

            if (dimmingStrategyDesc.Count == 3)
            {
                if (dimmingStrategyDesc.Values.ToList<string>()[0].Equals("DMX Dual Driver"))
                {
                    return DriverTypeByDimmingStrategy.DMX;
                }
            }

            return DriverTypeByDimmingStrategy.Uncertain;
        }
        /// <summary>
        /// Adds the RDM UID as a text control in the general settings. It is typed as a byte array
        /// with 6 as both minimum and maximum, and it starts from the hex text built in the
        /// RWBankInfo constructor or the configured value.
        /// </summary>
        private void InitRdmUid()
        {
            TextControl control = null;
            TextControlParamter paramter = new TextControlParamter
            {
                Value = this.rdmUidProperty.Value,
                MaxValue = Convert.ToInt32(6).ToString(),
                MinValue = Convert.ToInt32(6).ToString(),
                KeyName = "RDM UID",
                DisplayLabel = "RDM UID",
                Check = true,
                type = typeof(byte[]),
                Unit = ""
            };
            // The created control itself is not used further; only the returned collection is
            // stored, under the fixed key "RDM UID".
            ControlCollection collection = this.CreatTextControlCollection(paramter, out control, null);
            this.GeneralSettingCollection.Add("RDM UID", collection);
        }

        /// <summary>
        /// Shows the manufacturer name and device description as two string controls, each limited
        /// from 1 to 16. The first collection is passed into the second CreatTextControlCollection
        /// call, so both end up in the single entry added under "Manufacture Name".
        /// </summary>
        private void InitDirverDesc()
        {
            TextControl control = null;
            TextControlParamter paramter = new TextControlParamter
            {
                Value = this.manufacureNameProperty.Value,
                MaxValue = Convert.ToInt32(16).ToString(),
                MinValue = Convert.ToInt32(1).ToString(),
                KeyName = "Manufacture Name",
                DisplayLabel = "Driver Description",
                DisplayContent = "Manufacture",
                Check = true,
                type = typeof(string),
                Unit = ""
            };
            ControlCollection collection = this.CreatTextControlCollection(paramter, out control, null);
            TextControl control2 = null;
            paramter = new TextControlParamter
            {
                Value = this.deviceDescProperty.Value,
                MaxValue = Convert.ToInt32(16).ToString(),
                MinValue = Convert.ToInt32(1).ToString(),
                KeyName = "Device Desc",
                DisplayContent = "Device",
                Check = true,
                type = typeof(string),
                Unit = ""
            };
            collection = this.CreatTextControlCollection(paramter, out control2, collection);
            this.GeneralSettingCollection.Add("Manufacture Name", collection);
        }

        /// <summary>
        /// Builds the Bit Control combo for the given strategy slot. Slot 2 offers only "8 Bit" at
        /// position 0. Other slots offer "16 Bit" and "8 Bit", selecting position 0 only when the
        /// stored value is 0, so any non-zero stored value shows as 8 Bit.
        /// </summary>
        private void SetBitControlPropertyIcon(int selectIndex)
        {
            ComboControlParamter paramter = new ComboControlParamter
            {
                KeyName = this.bitControlProperty.Name,
                DisplayLabel = "Bit Control"
            };
            ComboControl control = null;
            if (selectIndex == 2)
            {
                paramter.DriverCollection = new Dictionary<string, string>() { { "0", "8 Bit" } };
                paramter.Select = 0;
            }
            else
            {
                paramter.DriverCollection = new Dictionary<string, string> { { "0", "16 Bit" }, { "1", "8 Bit" } };
                int index = Convert.ToInt32(this.bitControlProperty.Value);
                if (index == 0)
                {
                    paramter.Select = 0;
                }
                else
                {
                    paramter.Select = 1;
                }
            }

            ControlCollection collection = this.CreatComboControlCollection(paramter, out control, null);
            // The handler keeps the DMX address maximum in step with later selections in this
            // combo.
            control.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.BitControl_SelectionChanged);
            // Keyed by the property name because AddSelectDimmingStrategy fetches this control's
            // view model by that name to read SELECT_INDEX.
            this.SelectSettingCollection[selectIndex].Add(this.bitControlProperty.Name, collection);
        }

        /// <summary>
        /// Shows the power-on level as a percentage from 0 to 100 with one decimal, converted from
        /// the stored level through the CH1 curve. For slot 2 a colour temperature field from 1500
        /// to 6500 K is appended to the same collection, and the result is added under "Dmx Power
        /// On CT".
        /// </summary>
        private void InitPowerOnLevel(int selectIndex)
        {
            TextControl control = null;
            TextControlParamter paramter = new TextControlParamter();
            paramter.MaxValue = Convert.ToInt32(100).ToString("0.0");
            paramter.MinValue = Convert.ToInt32(0).ToString("0.0");
            paramter.KeyName = "CH1 Dmx Power On Level";
            // Slot 0 labels the field with "(CH1)"; every other slot uses the plain label.
            paramter.DisplayLabel = selectIndex != 0 ? "Power On" : "Power On (CH1)";
            paramter.DisplayContent = "Level";
            paramter.Check = true;
            paramter.type = typeof(double);
            paramter.Unit = "%";
            int curveIndex = Convert.ToInt32(this.ch1CurveProperty.Value);
            byte levelValue = Convert.ToByte(this.ch1PowerOnLevelProperty.Value);
            double dimmingValue = this.GetDimmingValueFromLevel(levelValue, curveIndex);
            paramter.Value = dimmingValue.ToString("0.0");
            ControlCollection collection = this.CreatTextControlCollection(paramter, out control, null);
            if (selectIndex == 2)
            {
                TextControl control2 = null;
                string ctValue = string.Empty;

                // Below firmware 1029 the stored number is a level, so it is clamped to 255 before
                // indexing cctToLevelArray and shown as the matching kelvin. For example, with
                // limits 2700 and 6500, a stored 128 shows 4607. From 1029 on, the stored number
                // is shown as kelvin unchanged.
                if (Convert.ToInt16(firmwareVersion.Value) < 1029)
                {
                    ctValue = Convert.ToInt32(this.powerOnCtProperty.Value) > 255 ? this.LevelToCT(255).ToString() : this.LevelToCT(Convert.ToInt32(this.powerOnCtProperty.Value)).ToString();
                }
                else 
                {
                    ctValue = this.powerOnCtProperty.Value;
                }

                paramter = new TextControlParamter();
                paramter.Value = ctValue;
                paramter.MaxValue = Convert.ToInt32(6500).ToString();
                paramter.MinValue = Convert.ToInt32(1500).ToString();
                paramter.KeyName = "Dmx Power On CT";
                paramter.Unit = "K";
                paramter.DisplayContent = "CT";
                paramter.type = typeof(int);
                paramter.Check = true;
                collection = this.CreatTextControlCollection(paramter, out control2, collection);
            }
            this.SelectSettingCollection[selectIndex].Add("Dmx Power On CT", collection);
        }
        /// <summary>
        /// Builds an editable combo whose only listed item is "Hold", with a 0 to 100 percent range
        /// and "Hold" given in IgnoreError. The user can therefore pick Hold or type a level. The
        /// stored level is converted to percent through the CH1 curve.
        /// </summary>
        private void InitSystemFailureLevel(int selectIndex)
        {
            ComboControl control = null;
            ComboControlParamter paramter = new ComboControlParamter();
            paramter.MaxValue = "100";
            paramter.MinValue = "0";
            paramter.KeyName = this.ch1FailureLevelProperty.Name;
            paramter.DisplayLabel = selectIndex != 0 ? "Failure" : "Failure (CH1)";
            paramter.DisplayContent = "Level";
            paramter.IgnoreError = new string[] { "Hold" };
            paramter.IsEditable = true;
            paramter.Unit = "%";
            paramter.type = typeof(double);
            paramter.DriverCollection = new Dictionary<string, string> { { "0", "Hold" } };
            int curveIndex = Convert.ToInt32(this.ch1CurveProperty.Value);
            byte levelValue = Convert.ToByte(this.ch1FailureLevelProperty.Value);
            double value = this.GetDimmingValueFromLevel(levelValue, curveIndex);
            int indexbyHold = Convert.ToInt32(this.ch1FailureActionProperty.Value);
            // Failure action 0 shows "Hold" whatever level is stored. Any other action shows the
            // converted level, for example "50.0".
            if (indexbyHold == 0)
            {
                paramter.Value = "Hold";
            }
            else
            {
                paramter.Value = value.ToString("0.0");
            }
            ControlCollection collection = this.CreatComboControlCollection(paramter, out control, null);
            this.SelectSettingCollection[selectIndex].Add("Dmx Failure Level", collection);
        }
        /// <summary>
        /// Fills the level-to-CT table, one CT per 8-bit level, from the logical warmest and
        /// coolest values. It must run again whenever those values change.
        /// </summary>
        private void InitCCTTOLevelArray()
        {
            this.cctToLevelArray = new int[256];
            // Every entry is computed independently by CalCTValue, so the table is ascending
            // whenever the logical coolest limit is at least the warmest.
            for (int i = 0; i < this.cctToLevelArray.Length; i++)
            {
                this.cctToLevelArray[i] = this.CalCTValue(i);
            }
        }

        /// <summary>
        /// Interpolates linearly between the logical warmest limit at index 0 and the coolest at
        /// index 255. Index 255 or above returns the coolest limit, and index 0 returns the
        /// warmest.
        /// </summary>
        private int CalCTValue(int index)
        {
            int warmestValue = Convert.ToInt32(this.logicalWarmestProperty.Value);
            int coolestValue = Convert.ToInt32(this.logicalCoolestProperty.Value);
            if (index >= 0xff)
            {
                return coolestValue;
            }
            else if (index == 0)
            {
                return warmestValue;
            }

            // Integer arithmetic truncates. With warmest 2700 and coolest 6500, index 128 gives
            // 128 * 3800 / 255 = 1907, so the entry is 4607. Index 127 gives 1892, so the entry is
            // 4592.
            int varyCt = (index * (coolestValue - warmestValue)) / 0xff;
            return (warmestValue + varyCt);
        }

        /// <summary>
        /// A direct table read with no bounds handling. Callers must pass 0 to 255 after the table
        /// is built, which is why InitPowerOnLevel clamps larger stored values to 255.
        /// </summary>
        private int LevelToCT(int level)
        {
            return this.cctToLevelArray[level];
        }

        /// <summary>
        /// Scans the ascending table for the first entry that matches or exceeds ctValue. An exact
        /// match returns its index. A larger entry returns the previous index, rounding down,
        /// together with that lower entry's kelvin in ct. A value below entry 0 returns 0, and a
        /// value above every entry returns 255 with the coolest limit. Example with limits 2700 and
        /// 6500: 4600 first falls below entry 128 (4607), so the result is level 127 with ct 4592.
        /// </summary>
        private int CTToLevel(int ctValue, out int ct)
        {
            for (int counter = 0; counter < cctToLevelArray.Length; counter++)
            {
                if (ctValue == this.cctToLevelArray[counter])
                {
                    ct = ctValue;
                    return counter;
                }
                else if (ctValue < this.cctToLevelArray[counter])
                {
                    if (counter == 0)
                    {
                        ct = cctToLevelArray[counter];
                        return 0;
                    }
                    ct = cctToLevelArray[counter - 1];
                    return counter - 1;
                }

            }
            ct = cctToLevelArray[0xff];
            return 0xff;
        }

        /// <summary>
        /// Adds the strategy-specific controls to SelectSettingCollection[selectIndex] in a fixed
        /// order: bit control, power-on level, failure level and failure delay. Each uses
        /// Dictionary.Add with a fixed key, so building the same slot twice would throw on the
        /// duplicate key.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            this.SetBitControlPropertyIcon(selectIndex);

            switch (selectIndex)
            {
                case 1:
                    break;
                case 2:
                    break;

            }
            this.InitPowerOnLevel(selectIndex);
            this.InitSystemFailureLevel(selectIndex);
            this.InitFalilureDelayTime(selectIndex);
        }

        /// <summary>
        /// Turns the stored 5 ms count into milliseconds and selects the matching entry by its
        /// position in the Values list. A stored 20 becomes "100", which is position 2. A product
        /// not in the list, such as 7 giving "35", makes IndexOf return -1, which is passed as
        /// Select while Value still reads "35".
        /// </summary>
        private void InitFadeTime()
        {
            string fadeTimeValue = (System.Convert.ToUInt16(this.outputResponseTimeProperty.Value) * 5).ToString();
            int index = fadeTimeCollection.Values.ToList<string>().IndexOf(fadeTimeValue);
            ComboControlParamter parameter = new ComboControlParamter() { Value = fadeTimeValue, Select = index, DriverCollection = this.fadeTimeCollection, KeyName = "Fade Time", Unit = "ms", DisplayLabel = "Fade Time" };
            ComboControl control = null;
            ControlCollection collection = this.CreatComboControlCollection(parameter, out control, null);
            this.GeneralSettingCollection.Add("Fade Time", collection);
        }

        /// <summary>
        /// Shows the stored millisecond delay in seconds, clamped to 1 through 65. For example,
        /// 2500 ms shows 2.5 s, 500 ms rises to 1 s, and the 16-bit maximum 65535 ms, which would
        /// be 65.535 s, is cut to 65 s.
        /// </summary>
        private void InitFalilureDelayTime(int selectIndex)
        {
            NumberUpDownControl numberUpDownControl = null;

            decimal num = Convert.ToDecimal(this.failureDelayTimeProperty.Value);
            double v = System.Convert.ToDouble(num.ToString("0.0")) / 1000;
            if (v < 1)
            {
                v = 1;
            }
            else if (v > 65)
            {
                v = 65;
            }
            NumberControlParameter paramter = new NumberControlParameter { Value = Convert.ToDecimal(v), MaxValue = Convert.ToDecimal(65), MinValue = Convert.ToDecimal(1), KeyName = this.failureDelayTimeProperty.Name, DisplayLabel = "Failure Delay Time", Unit = "s" };
            ControlCollection collection = this.CreatNumberControlCollection(paramter, out numberUpDownControl, null);
            this.SelectSettingCollection[selectIndex].Add(this.failureDelayTimeProperty.Name, collection);
        }

        /// <summary>
        /// Creates the curve, minimum level, DMX start address and device label controls from the
        /// current property values, then rebuilds the CT table and calls InitCurrent. Both
        /// constructors call it after loading values and before InitSelectDriverParameter.
        /// </summary>
        private void InitDMX()
        {
            // Curve
            int curveIndex = Convert.ToInt32(this.ch1CurveProperty.Value);
            this.SetCurvePropertyIcon(curveIndex, this.curveCollection);
            // MinLevel
            byte minLevelIndex = Convert.ToByte(this.ch1MinLevelProperty.Value);
            double minDoubleValue = GetDimmingValueFromLevel(minLevelIndex, curveIndex);
            // A converted minimum just below 0.1, as curve rounding can produce, is raised to 0.1,
            // the same value passed as the last argument of SetMinLevelPropertyIcon. Lower results
            // are left as they are.
            if (minDoubleValue < 0.1 && minDoubleValue > 0.099)
                minDoubleValue = 0.1;
            this.SetMinLevelPropertyIcon(Convert.ToDecimal(minDoubleValue), Convert.ToDecimal(100), Convert.ToDecimal(0.1));

            ushort dmxAdd = Convert.ToUInt16(this.dmxAddressProperty.Value);
            this.SetDmxStartAddressIcon(this.dmxAddressProperty.Value);

            this.SetDmxDeviceLabelIcon(this.deviceLabelProperty.Value);

            this.InitCCTTOLevelArray();
            this.InitCurrent();
        }

        /// <summary>
        /// Same set-up as the parameterless InitDMX, plus the NTC control and the aux function when
        /// the firmware checks at the end of this class allow them. The dimmingStrategy argument is
        /// not read.
        /// </summary>
        protected virtual void InitDMX(int dimmingStrategy)
        {
            // Curve
            int curveIndex = Convert.ToInt32(this.ch1CurveProperty.Value);
            this.SetCurvePropertyIcon(curveIndex, this.curveCollection);
            // MinLevel
            byte minLevelIndex = Convert.ToByte(this.ch1MinLevelProperty.Value);
            double minDoubleValue = GetDimmingValueFromLevel(minLevelIndex, curveIndex);
            if (minDoubleValue < 0.1 && minDoubleValue > 0.099)
                minDoubleValue = 0.1;
            this.SetMinLevelPropertyIcon(Convert.ToDecimal(minDoubleValue), Convert.ToDecimal(100), Convert.ToDecimal(0.1));

            if (this.SupportEnableNTC())
            {
                this.SetNTCPropertyIcon(Convert.ToDecimal(this.ntcProperty.Value));
            }

            if (this.SupportEnableAuxFunction())
            {
                this.EnableAux();
            }

            ushort dmxAdd = Convert.ToUInt16(this.dmxAddressProperty.Value);
            this.SetDmxStartAddressIcon(this.dmxAddressProperty.Value);

            this.SetDmxDeviceLabelIcon(this.deviceLabelProperty.Value);

            this.InitCCTTOLevelArray();
            this.InitCurrent();

        }

        /// <summary>
        /// Turns a percentage into a curve level and reports through actualPercent the percentage
        /// that level really gives, so callers can show the rounded value. With enableZero set, as
        /// it is by default, 0 percent bypasses the curve and returns level 0 with 0 percent
        /// exactly.
        /// </summary>
        private int CalLevelFromPercent(double percent, out double actualPercent, bool enableZero = true)
        {
            int curveIndex = Convert.ToInt32(this.ch1CurveProperty.Value);
            if (enableZero)
            {
                if (percent == 0)
                {
                    actualPercent = 0;
                    return 0;
                }
            }
            int levelValue = this.GetLevelFromDimmingValue(percent, curveIndex);
            actualPercent = this.GetDimmingValueFromLevel(levelValue, curveIndex);
            return levelValue;
        }

        /// <summary>
        /// Reads the power-on level, failure level, bit control and failure delay controls,
        /// converts them to device units and queues them. The strategy branch decides which CT and
        /// CCT properties are queued as well.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            // SelectIndex is set to 1 before the switch, so the strategy-1 branch is the one that
            // runs here.
            this.SelectIndex = 1;

            TextControlVM powerOnLevel = (TextControlVM)this.GetUserControlVM(this.ch1PowerOnLevelProperty.Name);
            ComboControlVM failureLevel = (ComboControlVM)this.GetUserControlVM(this.ch1FailureLevelProperty.Name);
            double actual_value;
            // The rounded percentage is written back to the control, so after saving the field
            // shows the level the device will actually use.
            int powerOnByLevel = CalLevelFromPercent(System.Convert.ToDouble(powerOnLevel.Value), out actual_value);
            this.ch1PowerOnLevelProperty.Value = powerOnByLevel.ToString();
            powerOnLevel.Value = actual_value.ToString("0.0");
            // "Hold" stores action 0 and leaves the stored failure level untouched. Anything else
            // stores action 1 and converts the text as a percentage.
            if (failureLevel.Value.Equals("Hold"))
            {
                this.ch1FailureActionProperty.Value = Convert.ToInt32(0).ToString();
            }
            else
            {
                this.ch1FailureActionProperty.Value = Convert.ToInt32(1).ToString();
                int failureByLevel = CalLevelFromPercent(Convert.ToDouble(failureLevel.Value), out actual_value);
                this.ch1FailureLevelProperty.Value = failureByLevel.ToString();
                failureLevel.Value = actual_value.ToString("0.0");
            }

            ComboControlVM bitControl = (ComboControlVM)this.GetUserControlVM(this.bitControlProperty.Name);
            switch (this.SelectIndex)
            {
                case 0:
                    break;
                case 1:
                    this.AddWriteArray(writeReadArray, this.powerOnCtProperty, true);
                    this.AddWriteArray(writeReadArray, this.failureCtProperty, true);
                    this.AddWriteArray(writeReadArray, this.ch1PowerOnLevelProperty);
                    this.AddWriteArray(writeReadArray, this.ch1FailureActionProperty);
                    this.AddWriteArray(writeReadArray, this.ch1FailureLevelProperty);
                    // SELECT_INDEX maps straight to the stored byte: position 0 is "16 Bit" and is
                    // stored as 0, position 1 is "8 Bit" and is stored as 1.
                    this.bitControlProperty.Value = bitControl.SELECT_INDEX.ToString();
                    this.AddWriteArray(writeReadArray, this.bitControlProperty);
                    break;
                case 2:
                    {
                        // The CCT branch copies the four physical and logical limits from the
                        // "Physical CCT" control and queues them. The table must be rebuilt from
                        // these new limits before the CT fields are converted.
                        CCTControlVM cctControl = (CCTControlVM)this.GetUserControlVM("Physical CCT");
                        physicalWarmestProperty.Value = cctControl.PHY_WARM_VALUE.ToString();
                        physicalCoolestProperty.Value = cctControl.PHY_COOL_VALUE.ToString();
                        logicalCoolestProperty.Value = cctControl.LOGIC_COOL_VALUE.ToString();
                        logicalWarmestProperty.Value = cctControl.LOGIC_WARM_VALUE.ToString();

                        this.AddWriteArray(writeReadArray, this.physicalWarmestProperty);
                        this.AddWriteArray(writeReadArray, this.physicalCoolestProperty);
                        this.AddWriteArray(writeReadArray, this.logicalCoolestProperty);
                        this.AddWriteArray(writeReadArray, this.logicalWarmestProperty);
                        // The table is rebuilt from the logical limits just taken from the CCT
                        // control, so CTToLevel below uses the new range.
                        this.InitCCTTOLevelArray();
                        this.AddWriteArray(writeReadArray, this.ch1PowerOnLevelProperty);
                        this.AddWriteArray(writeReadArray, this.ch1FailureActionProperty);
                        this.AddWriteArray(writeReadArray, this.ch1FailureLevelProperty);
                        TextControlVM powerOnCtProperty = (TextControlVM)this.GetUserControlVM(this.powerOnCtProperty.Name);
                        // Below firmware 1029, the kelvin typed by the user is snapped down to a
                        // table level. The control then shows the snapped kelvin and the property
                        // stores the level. From 1029 on, the kelvin text is stored unchanged.
                        if (Convert.ToInt16(firmwareVersion.Value) < 1029)
                        {
                            int ct_value;
                            int lv = this.CTToLevel(Convert.ToInt32(powerOnCtProperty.Value), out ct_value);
                            powerOnCtProperty.Value = ct_value.ToString();
                            this.powerOnCtProperty.Value = lv.ToString();
                        }
                        else
                        {
                            this.powerOnCtProperty.Value = powerOnCtProperty.Value;
                        }

                        this.AddWriteArray(writeReadArray, this.powerOnCtProperty);

                        ComboControlVM failureCtProperty = (ComboControlVM)this.GetUserControlVM(this.failureCtProperty.Name);
                        // A "Hold" failure CT keeps the previously stored value, which is still
                        // queued below.
                        if (failureCtProperty.Value.Equals("Hold"))
                        {
                        }
                        else
                        {
                            if (Convert.ToInt16(firmwareVersion.Value) < 1029)
                            {
                                int ct_value;
                                int lv = this.CTToLevel(Convert.ToInt32(failureCtProperty.Value), out ct_value);
                                failureCtProperty.Value = ct_value.ToString();
                                this.failureCtProperty.Value = lv.ToString();
                            }
                            else
                            {
                                this.failureCtProperty.Value = failureCtProperty.Value;
                            }
                        }
                        this.AddWriteArray(writeReadArray, this.failureCtProperty);

                        // CCT mode always writes bit control 1, which is the "8 Bit" entry.
                        this.bitControlProperty.Value = 1.ToString(); // the control mode of cct are 8-bit only
                        this.AddWriteArray(writeReadArray, this.bitControlProperty);
                        if (soloChanDisableConfigurable)
                        {
                            this.AddWriteArray(writeReadArray, soloCh1DisableProperty, true);
                            this.AddWriteArray(writeReadArray, soloCh2DisableProperty, true);
                        }
                    }
                    break;

            }

            // Seconds become milliseconds before the 16-bit conversion. For example, 2.5 becomes
            // 2500, and the UI maximum of 65 becomes 65000, which still fits in a UInt16.
            NumberControlVM failureDelayTimeControl = (NumberControlVM)this.GetUserControlVM(this.failureDelayTimeProperty.Name);
            decimal value = failureDelayTimeControl.VALUE;
            value *= 1000;
            this.failureDelayTimeProperty.Value = Convert.ToUInt16(value).ToString();
            this.AddWriteArray(writeReadArray, this.failureDelayTimeProperty);
        }
        /// <summary>
        /// Queues the stored property values into ReadWriteArray without reading any control, for
        /// the path that writes back settings just read. SelectIndex is set to 1 here as well, so
        /// the strategy-1 branch is the one taken.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            this.SelectIndex = 1;

            switch (this.SelectIndex)
            {
                case 0:
                    // CCT mode
                    this.AddWriteArray(ReadWriteArray, this.physicalWarmestProperty, true);
                    this.AddWriteArray(ReadWriteArray, this.physicalCoolestProperty, true);
                    this.AddWriteArray(ReadWriteArray, this.logicalCoolestProperty, true);
                    this.AddWriteArray(ReadWriteArray, this.logicalWarmestProperty, true);
                    this.AddWriteArray(ReadWriteArray, this.powerOnCtProperty, true);
                    this.AddWriteArray(ReadWriteArray, this.failureCtProperty, true);
                    this.AddWriteArray(ReadWriteArray, this.ch1PowerOnLevelProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.ch1FailureActionProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.ch1FailureLevelProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.bitControlProperty, false);

                    if (this.soloChanDisableConfigurable)
                    {
                        this.AddWriteArray(ReadWriteArray, this.soloCh1DisableProperty, true);
                        this.AddWriteArray(ReadWriteArray, this.soloCh2DisableProperty, true);
                    }

                    break;
                case 1:
                    this.AddWriteArray(ReadWriteArray, this.powerOnCtProperty, true);
                    this.AddWriteArray(ReadWriteArray, this.failureCtProperty, true);
                    this.AddWriteArray(ReadWriteArray, this.ch1PowerOnLevelProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.ch1FailureActionProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.ch1FailureLevelProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.bitControlProperty, false);
                    break;
                case 2:
                    // CCT mode
                    this.AddWriteArray(ReadWriteArray, this.physicalWarmestProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.physicalCoolestProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.logicalCoolestProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.logicalWarmestProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.ch1PowerOnLevelProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.ch1FailureActionProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.ch1FailureLevelProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.powerOnCtProperty, false);
                    this.AddWriteArray(ReadWriteArray, this.failureCtProperty, false);
                    this.bitControlProperty.Value = 1.ToString(); // the control mode of cct are 8-bit only
                    this.AddWriteArray(ReadWriteArray, this.bitControlProperty, false);
                    
                    if (soloChanDisableConfigurable)
                    {
                        this.AddWriteArray(ReadWriteArray, this.soloCh1DisableProperty, true);
                        this.AddWriteArray(ReadWriteArray, this.soloCh2DisableProperty, true);
                    }

                    break;

            }

            // Failure delay is queued after every strategy branch, in the same position as in the
            // UI-driven save.
            this.AddWriteArray(ReadWriteArray, this.failureDelayTimeProperty, false);
        }
        /// <summary>
        /// Percent-to-level conversion through the DimmingValue table chosen by the curve index.
        /// Indices 1, 2 and 3 select Gamma, Log and Square, and every other index falls back to
        /// linear, matching the keys of curveCollection.
        /// </summary>
        private int GetLevelFromDimmingValue(double percent, int dimmingcurve)
        {
            if (dimmingcurve == 1)
            {//Gamma
                return DimmingValue.GetGammaIndexByPercent(percent);
            }
            else if (dimmingcurve == 2)
            {//Log
                return DimmingValue.GetDmxLogIndexByPercent(percent);
            }
            else if (dimmingcurve == 3)
            {//Square
                return DimmingValue.GetDmxSquareIndexByPercent(percent);
            }
            else
            {
                return DimmingValue.GetDmxLinerIndexByPercent(percent);
            }
        }

        /// <summary>
        /// Inverse of GetLevelFromDimmingValue, with the same curve selection. Feeding a level back
        /// through both methods gives the percentage that level actually produces.
        /// </summary>
        private double GetDimmingValueFromLevel(int level, int dimmingcurve)
        {
            if (dimmingcurve == 1)
            {//Gamma
                return DimmingValue.GetGammaDimValue(level);
            }
            else if (dimmingcurve == 2)
            {//Log
                return DimmingValue.GetDmxLogDimValue(level);
            }
            else if (dimmingcurve == 3)
            {//Square
                return DimmingValue.GetDmxSquareDimValue(level);
            }
            else
            {
                return DimmingValue.GetDmxLinerDimValue(level);
            }
        }

        /// <summary>
        /// Collects every DMX parameter from the controls into writeReadArray. The curve is read
        /// first because the minimum, power-on and failure conversions that follow all use it.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            int curveIndex = GetDimmingCurveIndex();
            this.ch1CurveProperty.Value = curveIndex.ToString();
            this.AddWriteArray(writeReadArray, this.ch1CurveProperty);

            // The minimum level goes from percent to level and back. The control is then set to
            // the rounded result through ReCalPercent, and the level is what gets stored.
            NumberControlVM minLevel = (NumberControlVM)this.GetUserControlVM("CH1 Minimum Level");
            decimal doubleMinLevel = minLevel.VALUE;
            int levelValue = GetLevelFromDimmingValue(Convert.ToDouble(doubleMinLevel), curveIndex);
            double roundDouble = GetDimmingValueFromLevel(levelValue, curveIndex);
            minLevel.VALUE = Convert.ToDecimal(ReCalPercent(roundDouble));
            this.ch1MinLevelProperty.Value = levelValue.ToString();
            this.AddWriteArray(writeReadArray, this.ch1MinLevelProperty);

            TextControlVM dmxAdd = (TextControlVM)this.GetUserControlVM(this.dmxAddressProperty.Name);
            // The displayed start address is reduced by one, so a displayed 1 becomes 0.
            this.dmxAddressProperty.Value = (Convert.ToInt16(dmxAdd.Value) - 1).ToString();
            this.AddWriteArray(writeReadArray, this.dmxAddressProperty);

            ComboControlVM fadeTime = (ComboControlVM)this.GetUserControlVM("Fade Time");
            int index = fadeTime.SELECT_INDEX;
            // A negative SELECT_INDEX means nothing is selected. The fade time then keeps its
            // stored value, which is still queued. Otherwise the entry is divided by 5: position
            // 2, "100" ms, is stored as 20.
            if (index >= 0)
            {
                uint fadeTimeValue = Convert.ToUInt32(fadeTimeCollection.Values.ToList<string>()[index]);
                uint v = fadeTimeValue / 5;
                this.outputResponseTimeProperty.Value = v.ToString();
            }
            this.AddWriteArray(writeReadArray, this.outputResponseTimeProperty);

            TextControlVM deviceLabel = (TextControlVM)this.GetUserControlVM("Device Label");
            // The trimmed label is capped at 32 characters. The length is stored first and the
            // text is cut to that length, so a 40-character label writes 32 and a length of 32.
            ushort len = Convert.ToUInt16(deviceLabel.Value.Trim().Length);
            if (len > 32) // defult length is 32
            {
                len = 32;
            }
            this.deviceLableLenProperty.Value = len.ToString();
            this.AddWriteArray(writeReadArray, this.deviceLableLenProperty);

            string lableValue = deviceLabel.Value.Trim().Substring(0, len);

            this.deviceLabelProperty.Value = lableValue;
            this.AddWriteArray(writeReadArray, this.deviceLabelProperty);
            // Runs after the label is queued, so the strategy parameters follow it in the write
            // list.
            this.AddSelectDimmingStrategy(writeReadArray);

            // Only in display mode 1 are the RDM UID, manufacturer name and device description
            // taken from their controls. ReadOnly is cleared on each before it is queued.
            if (this.DisplayMode == 1)
            {
                TextControlVM rdmUid = (TextControlVM)this.GetUserControlVM(this.rdmUidProperty.Name);
                this.rdmUidProperty.Value = rdmUid.Value;
                this.rdmUidProperty.ReadOnly = false;
                TextControlVM manufacureName = (TextControlVM)this.GetUserControlVM(this.manufacureNameProperty.Name);
                this.manufacureNameProperty.Value = manufacureName.Value;
                this.manufacureNameProperty.ReadOnly = false;
                TextControlVM deviceDesc = (TextControlVM)this.GetUserControlVM(this.deviceDescProperty.Name);
                this.deviceDescProperty.Value = deviceDesc.Value;
                this.deviceDescProperty.ReadOnly = false;
                this.AddWriteArray(writeReadArray, this.rdmUidProperty);
                this.AddWriteArray(writeReadArray, this.manufacureNameProperty);
                this.AddWriteArray(writeReadArray, this.deviceDescProperty);
            }

        }

        /// <summary>
        /// Queues the values already held in the properties, in the same order as
        /// AddDriverWriteContent, without any unit conversion. The values remain in their stored
        /// units, such as the zero-based address and the 5 ms fade count.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            short curveIndex = Convert.ToInt16(this.ch1CurveProperty.Value);
            this.AddWriteArray(ReadWriteArray, this.ch1CurveProperty);

            this.AddWriteArray(ReadWriteArray, this.ch1MinLevelProperty);

            this.AddWriteArray(ReadWriteArray, this.dmxAddressProperty);

            this.AddWriteArray(ReadWriteArray, this.outputResponseTimeProperty);

            // The label length is capped at 32 and then at the trimmed label length. This keeps
            // the Substring below within range: a stored 32 with a 10-character label becomes 10.
            short len = Convert.ToInt16(deviceLableLenProperty.Value);
            if (len > 32) // defult length is 32
            {
                len = 32;
            }
            if (len > this.deviceLabelProperty.Value.Trim().Length)
            {
                len = Convert.ToInt16(this.deviceLabelProperty.Value.Trim().Length);
            }
            this.deviceLableLenProperty.Value = len.ToString();
            this.AddWriteArray(ReadWriteArray, this.deviceLableLenProperty);
            this.deviceLabelProperty.Value = this.deviceLabelProperty.Value.Trim().Substring(0, len);

            this.AddWriteArray(ReadWriteArray, this.deviceLabelProperty);
            this.AddSelectDimmingStrategy();

            // The RDM properties are queued only in display mode 1, using whatever was read at
            // construction.
            if (this.DisplayMode == 1)
            {
                this.AddWriteArray(ReadWriteArray, this.rdmUidProperty);
                this.AddWriteArray(ReadWriteArray, this.manufacureNameProperty);
                this.AddWriteArray(ReadWriteArray, this.deviceDescProperty);
            }
        }

        /// <summary>
        /// Returns false only when the base firmwareSapNumber equals the one part number compared
        /// here, and true for every other value. This controls whether InitDMX(int) enables the aux
        /// function.
        /// </summary>
        protected override bool SupportEnableAuxFunction()
        {
            return SettingControlBase.firmwareSapNumber.Value != "4529222000945";
        }

        /// <summary>
        /// Uses the same part-number comparison as SupportEnableAuxFunction, here deciding whether
        /// InitDMX(int) creates the NTC control.
        /// </summary>
        protected override bool SupportEnableNTC()
        {
            return SettingControlBase.firmwareSapNumber.Value != "4529222000945";
        }
    }
}
