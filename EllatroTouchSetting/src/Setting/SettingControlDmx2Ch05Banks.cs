/*
 * Builds and saves the settings page for a two-channel DMX driver whose parameters live in memory
 * banks, with three dimming strategies (dual, solo, tunable white) that each get their own control
 * page. One constructor fills the HandleRWContent fields from a saved configuration by name, and
 * the other decodes raw bytes from an RWBankInfo. Both then build the shared controls with
 * InitDMX, the optional RDM and fade-time controls, and one page per strategy in the three-slot
 * SelectSettingCollection. Percent levels pass through the chosen curve to and from 0-255 levels,
 * and on firmware below 1029 colour temperatures pass through a 256-entry table built from the
 * logical warm and cool points. AddDriverWriteContent reads the controls back, quantizes them into
 * the fields and queues them for writing, while AddDriverWriteContentFromReadSetting queues the
 * values as read without touching controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using DimmingAction;
using NfcReadWrite.NfcHandle;
using NfcReadWrite.JsonConfigure;
using Ellatro.TouchSetting.ViewModel;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// SelectIndex holds the strategy in use: 0, 1 and 2 match the keys of dimmingStrategyDesc. All
    /// three SelectSettingCollection pages are built in the constructors, because a later strategy
    /// change rebuilds only GeneralSettingCollection and keeps the pages.
    /// </summary>
    public class SettingControlDmx2Ch05Banks : SettingControl05Banks
    {
        #region field
        /// <summary>
        /// Loads every field as text by its Name through GetConfigureValue, and parses only the
        /// strategy index here. Two orderings matter. SelectSettingCollection gets its three
        /// dictionaries before InitSelectDriverParameter adds into them. InitDMX builds the
        /// colour-temperature table before the strategy-2 page converts stored CT values through
        /// it.
        /// </summary>
        public SettingControlDmx2Ch05Banks(ConfigureReadWrite configureReadWrite)
            : base(configureReadWrite)
        {
            //dimming strategy
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            // Convert.ToInt16 throws on text that is not a number. Negative values and values
            // above 3 fall back to 0, so a stored "5" opens strategy 0.
            short dimmingStrategyIndex = Convert.ToInt16(dimmingStrategyProperty.Value);
            if (dimmingStrategyIndex < 0 || dimmingStrategyIndex > 3)
            {
                dimmingStrategyIndex = 0;
            }
            // SelectIndex drives which page InitCurrentIconState marks at the end, and which
            // branch the write paths take.
            SelectIndex = dimmingStrategyIndex;

            //ch1 curve
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            //ch1 minimum value
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);

            //ch2 curve
            ch2CurveProperty.Value = GetConfigureValue(configureReadWrite, ch2CurveProperty.Name);
            //ch2 minimum value
            ch2MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2MinLevelProperty.Name);
            //dmx power-on ch2 level
            ch2PowerOnLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2PowerOnLevelProperty.Name);
            //dmx failure ch2 level
            ch2FailureLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2FailureLevelProperty.Name);
            //dmx failure ch2 action
            ch2FailureActionProperty.Value = GetConfigureValue(configureReadWrite, ch2FailureActionProperty.Name);

            // NTC is loaded only when SupportEnableNTC is true, which is every case except one
            // firmwareSapNumber. Otherwise ntcProperty keeps whatever Value it already had, and no
            // NTC control is built.
            if (SupportEnableNTC())
            {
                ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);            
            }

            //dmx power-on ch1 level
            ch1PowerOnLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1PowerOnLevelProperty.Name);
            //dmx failure ch1 level
            ch1FailureLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1FailureLevelProperty.Name);
            //dmx failure ch1 action
            ch1FailureActionProperty.Value = GetConfigureValue(configureReadWrite, ch1FailureActionProperty.Name);

            // The physical and logical colour points must be loaded before InitDMX, because
            // InitCCTTOLevelArray interpolates between the logical warmest and coolest values.
            physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
            physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);

            // Only the logical pair feeds CalCTValue. The physical pair is stored and written back
            // but not used in any calculation in this class.
            logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
            logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);
            //dmx power-on ct
            powerOnCtProperty.Value = GetConfigureValue(configureReadWrite, powerOnCtProperty.Name);
            //dmx failure ct
            failureCtProperty.Value = GetConfigureValue(configureReadWrite, failureCtProperty.Name);
            //failure Delay Time
            failureDelayTimeProperty.Value = GetConfigureValue(configureReadWrite, failureDelayTimeProperty.Name);

            // These three stay as stored text. InitFadeTime later multiplies the response time by
            // 5 to get milliseconds, and the start address is handed unchanged to
            // SetDmxStartAddressIcon.
            dmxAddressProperty.Value = GetConfigureValue(configureReadWrite, dmxAddressProperty.Name);
            bitControlProperty.Value = GetConfigureValue(configureReadWrite, bitControlProperty.Name);
            outputResponseTimeProperty.Value = GetConfigureValue(configureReadWrite, outputResponseTimeProperty.Name);

            // DisplayMode comes from the "DmxMode" display setting, defaulting to 0. Only mode 1
            // loads and shows the RDM UID, manufacturer and device description. The write path
            // uses the same test to choose between writing the RDM fields and writing the aux
            // output.
            DisplayMode = GetDisplayMode("DmxMode", 0);

            if (DisplayMode == 1)
            {
                // In any other display mode these three fields keep their prior values and no
                // controls are created for them.
                rdmUidProperty.Value = GetConfigureValue(configureReadWrite, rdmUidProperty.Name);
                manufacureNameProperty.Value = GetConfigureValue(configureReadWrite, manufacureNameProperty.Name);
                deviceDescProperty.Value = GetConfigureValue(configureReadWrite, deviceDescProperty.Name);
            }

            // The aux output value is loaded only when SupportEnableAuxFunction holds. InitDMX
            // then calls EnableAux under the same test.
            if (SupportEnableAuxFunction())
            {
                string auxOutputValue = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
                auxOutputProperty.Value = auxOutputValue.ToString();
            }


            // One dictionary per strategy, indexed 0-2. InitSelectDriverParameter adds into
            // SelectSettingCollection[index], so without this allocation those calls would hit a
            // null array.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>()};

            //device label            
            deviceLabelProperty.Value = GetConfigureValue(configureReadWrite, deviceLabelProperty.Name);
            // Only the stored text length is taken here. AddDriverWriteContent later recomputes it
            // from the label control and caps it at 32.
            deviceLableLenProperty.Value = GetConfigureValue(configureReadWrite, deviceLableLenProperty.Name);
            // create DMX controls
            InitDMX();
            // The RDM controls go into GeneralSettingCollection after the DMX controls.
            // DimmingStrategy_SelectionChanged repeats the same sequence when it rebuilds.
            if (DisplayMode == 1)
            {
                InitRdmUid();
                InitDirverDesc();
            }


            // create solo DMX controls
            InitSelectDriverParameter(0);
            // All three strategy pages are built whatever strategy is selected, so switching
            // strategies needs no page rebuild. Each call adds fixed keys with Dictionary.Add, so
            // building the same index twice would throw on a duplicate key.
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            //fadetime
            InitFadeTime();
            // Runs after every page exists, so the page for the loaded strategy can be marked as
            // current.
            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Holds 256 colour temperatures indexed by a 0-255 level and filled by
        /// InitCCTTOLevelArray. LevelToCT reads an entry directly and CTToLevel searches the
        /// entries, so the table must be rebuilt whenever the logical points change.
        /// </summary>
        private int[] cctToLevelArray;//CCT

        /// <summary>
        /// Keys are strategy indexes as text. The map is passed to SetDriverTypePropertyIcon for
        /// the driver-type control, and GetDriverTypeByDimmingStrategy inspects its count and first
        /// value.
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc = new Dictionary<string, string>() { { "0", "DMX Dual Driver" },
                                                                                                {"1","DMX Solo Driver"},
                                                                                                {"2","DMX Tunable White Driver"}};
        /// <summary>
        /// Four daisy-chain modes keyed "0" to "3", in the same key-to-label form as the other
        /// choice maps.
        /// </summary>
        private Dictionary<string, string> daisyChainDesc = new Dictionary<string, string>() { { "0", "Auto-addressing mode" },
            { "1", "Forwarding mode" }, 
            { "2", "Manual mode" },
            { "3","Master mode"}};

        /// <summary>
        /// The curve codes match GetLevelFromDimmingValue and GetDimmingValueFromLevel: 1 is gamma,
        /// 2 logarithmic and 3 square. Code 0, and any other code, falls through to linear.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>() { {"0","Linear"},
                                                                                            {"1","Gamma"},
                                                                                            {"2","Logarithmic"},
                                                                                            {"3","Square"}};

        /// <summary>
        /// Keys run from "1" to "32", but the code uses each value's position in Values (0-31), not
        /// the key. Values are milliseconds, and the stored response time is the millisecond value
        /// divided by 5. For example, position 4 is "200" ms and is stored as 40.
        /// </summary>
        private Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>() {{"1","0"},{"2","50"},{"3","100"},
        {"4","150"},{"5","200"},{"6","250"},{"7","300"},{"8","350"},{"9","400"},{"10","450"},{"11","500"},
        {"12","550"},{"13","600"},{"14","650"},{"15","700"},{"16","800"},{"17","900"},{"18","1000"},{"19","1200"},
        {"20","1500"},{"21","2000"},{"22","2800"},{"23","4000"},{"24","5750"},{"25","8000"},{"26","11250"},{"27","16000"},
        {"28","22750"},{"29","32000"},{"30","45250"},{"31","64000"},{"32","90000"}};

        /// <summary>
        /// Each HandleRWContent takes its Name, bank number, address, length and type from
        /// SettingConfig under a fixed key. C# runs these field initializers before the base
        /// constructor, so the fields are populated before any base-class code runs.
        /// Convert.ToInt16 throws if a setting holds non-numeric text.
        /// </summary>
        private HandleRWContent dimmingStrategyProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("DIMMING_STRATEGY", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DIMMING_STRATEGY", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DIMMING_STRATEGY", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("DIMMING_STRATEGY", "Length")),
            Type = SettingConfig.GetDmxSettingValue("DIMMING_STRATEGY", "Type"),
        };
        /// <summary>
        /// Channel-1 curve code. In strategies 1 and 2 it is the only curve, and the
        /// CalLevelFromPercent overload without a curve argument always reads it.
        /// </summary>
        private HandleRWContent ch1CurveProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH1_DIMMING_CURVE", "Type"),
        };
        /// <summary>
        /// The channel-2 curve is edited and sent as a real setting only in strategy 0. The other
        /// strategies queue it with the extra true argument and its current value.
        /// </summary>
        private HandleRWContent ch2CurveProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH2_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DIMMING_CURVE", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH2_DIMMING_CURVE", "Type"),
        };
        /// <summary>
        /// Stored as a 0-255 level. It is shown as a percent through the channel's curve and
        /// converted back by GetLevelFromDimmingValue when written.
        /// </summary>
        private HandleRWContent ch1MinLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH1_MIN_LEVEL", "Type"),
        };
        private HandleRWContent ch2MinLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH2_MIN_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_MIN_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_MIN_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_MIN_LEVEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH2_MIN_LEVEL", "Type"),
        };
        /// <summary>
        /// Stored one below the address the user types. AddDriverWriteContent subtracts 1 from the
        /// control value before queuing it.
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
        /// A 0-255 level, shown as a percent through the ch1 curve. In strategies 1 and 2 it is
        /// also copied into the channel-2 power-on field when written.
        /// </summary>
        private HandleRWContent ch1PowerOnLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH1_DMX_POWERON_LEVEL", "Type")
        };
        private HandleRWContent ch2PowerOnLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH2_DMX_POWERON_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DMX_POWERON_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DMX_POWERON_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DMX_POWERON_LEVEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH2_DMX_POWERON_LEVEL", "Type")
        };
        /// <summary>
        /// A 16-bit field. On firmware below 1029 it holds a 0-255 index into cctToLevelArray, and
        /// otherwise it holds the CT value shown with unit K.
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
        /// A 0-255 failure level. It is ignored in the display when the matching action is 0, which
        /// is shown as Hold.
        /// </summary>
        private HandleRWContent ch1FailureLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH1_DMX_FAILURE_LEVEL", "Type")
        };
        private HandleRWContent ch2FailureLevelProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_LEVEL", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_LEVEL", "Type")
        };
        /// <summary>
        /// The display treats 0 as Hold and any other value as set-level. The write paths store
        /// FailureAction.HOLD or SETLEVEL converted to an integer.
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
        /// In strategy 2 this field carries the Hold state of the failure colour temperature, taken
        /// from the CT combo, rather than a separate channel-2 choice.
        /// </summary>
        private HandleRWContent ch2FailureActionProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_ACTION", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_ACTION", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_ACTION", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_ACTION", "Length")),
            Type = SettingConfig.GetDmxSettingValue("CH2_DMX_FAILURE_ACTION", "Type")
        };
        /// <summary>
        /// Like powerOnCtProperty, this holds a table index on firmware below 1029 and a direct CT
        /// value on later firmware.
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
        /// ReadOnly comes from the settings. AddDriverWriteContent sets it to false on this field
        /// and the two description fields before queuing them in display mode 1.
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
        /// Fixed-length text field. The byte count read comes from Length, and the meaningful part
        /// is cut using deviceLableLenProperty.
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
        /// Number of meaningful label characters. A read of 255 becomes 32, and both write paths
        /// cap it at 32.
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
        /// In strategies 0 and 1 the stored value is the combo position: 0 for "16 Bit", 1 for "8
        /// Bit". Strategy 2 always writes "1".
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
        /// Stored in milliseconds and shown in seconds, clamped to 1-65 s.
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
        /// Stored as the fade time in milliseconds divided by 5.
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
        /// The last known bit-control position. Together with SelectIndex it chooses the DMX
        /// address maximum. It starts at 1 and is overwritten by the bank read and by the
        /// bit-control combo.
        /// </summary>
        private int _bitControlIndex = 1;
        #endregion

        /// <summary>
        /// Allocates a fresh 256-entry table and fills each level through CalCTValue, which reads
        /// the logical points itself. Callers run this after the logical points change and before
        /// LevelToCT or CTToLevel.
        /// </summary>
        private void InitCCTTOLevelArray()
        {
            int logicalWarmestValue = Convert.ToInt32(logicalWarmestProperty.Value);
            int logicalCoolestValue = Convert.ToInt32(logicalCoolestProperty.Value);
            cctToLevelArray = new int[256];
            for (int i = 0; i < cctToLevelArray.Length; i++)
            {
                cctToLevelArray[i] = CalCTValue(i);
            }
        }


        /*1. 读rfid数据，并且给控件设置值*/
        public SettingControlDmx2Ch05Banks(RWBankInfo rwBankInfo)
            : base(rwBankInfo)
        {
            //read DmxDrivingStrategy
            byte dimmingStrategyIndex = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // Raw bank read. A strategy byte above 3, for example 255, falls back to 0 before it
            // becomes both the field text and SelectIndex.
            if (dimmingStrategyIndex > 3)
            {
                dimmingStrategyIndex = 0;
            }
            dimmingStrategyProperty.Value = dimmingStrategyIndex.ToString();
            SelectIndex = dimmingStrategyIndex;
            //read dimming curve
            byte dimmingCurveIndch1 = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            
            // A curve byte greater than curveCollection.Count resets to 0, which is linear.
            // Channel 2 follows the same rule just below.
            if (dimmingCurveIndch1 > curveCollection.Count)
            {
                dimmingCurveIndch1 = 0;
            }
            ch1CurveProperty.Value = dimmingCurveIndch1.ToString();
            //read dimming curve
            byte dimmingCurveIndch2 = rwBankInfo.ReadByteValue(ch2CurveProperty.BankNo, ch2CurveProperty.Address);

            if (dimmingCurveIndch2 > curveCollection.Count)
            {
                dimmingCurveIndch2 = 0;
            }
            ch2CurveProperty.Value = dimmingCurveIndch2.ToString();
            //min level
            byte valuech1 = rwBankInfo.ReadByteValue(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            // Levels are kept as the raw byte text. Conversion to percent happens only when
            // InitDMX and the page builders create controls.
            ch1MinLevelProperty.Value = valuech1.ToString();
            //min level
            byte valuech2 = rwBankInfo.ReadByteValue(ch2MinLevelProperty.BankNo, ch2MinLevelProperty.Address);
            ch2MinLevelProperty.Value = valuech2.ToString();
            //read warmest physical colorpoint
            ushort physicalWarmestValue = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            // The colour points are read as 16-bit values. The logical pair must be in place
            // before InitDMX, which builds the CCT table from it.
            physicalWarmestProperty.Value = physicalWarmestValue.ToString();
            //read coolest physical colorpoint
            ushort physicalCoolestValue = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = physicalCoolestValue.ToString();
            //read warmest logical colorpoint
            ushort logicalWarmestValue = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = logicalWarmestValue.ToString();
            //read coolest logical colorpoint
            ushort logicalCoolestValue = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = logicalCoolestValue.ToString();

            //power on ch1 level
            valuech1 = rwBankInfo.ReadByteValue(ch1PowerOnLevelProperty.BankNo, ch1PowerOnLevelProperty.Address);
            // valuech1 is reused as a scratch byte for each following single-byte read, including
            // the channel-2 ones.
            ch1PowerOnLevelProperty.Value = valuech1.ToString();
            //power on ch2 level
            valuech1 = rwBankInfo.ReadByteValue(ch2PowerOnLevelProperty.BankNo, ch2PowerOnLevelProperty.Address);
            ch2PowerOnLevelProperty.Value = valuech1.ToString();
            //power on ct
            ushort powerOnCtValue = rwBankInfo.ReadUInt16Value(powerOnCtProperty.BankNo, powerOnCtProperty.Address);
            powerOnCtProperty.Value = powerOnCtValue.ToString();
            //Failure level ch1
            valuech1 = rwBankInfo.ReadByteValue(ch1FailureLevelProperty.BankNo, ch1FailureLevelProperty.Address);
            ch1FailureLevelProperty.Value = valuech1.ToString();
            //Failure level ch2
            valuech1 = rwBankInfo.ReadByteValue(ch2FailureLevelProperty.BankNo, ch2FailureLevelProperty.Address);
            ch2FailureLevelProperty.Value = valuech1.ToString();

            //Failure action ch1
            valuech1 = rwBankInfo.ReadByteValue(ch1FailureActionProperty.BankNo, ch1FailureActionProperty.Address);
            ch1FailureActionProperty.Value = valuech1.ToString();
            //Failure action ch2
            valuech1 = rwBankInfo.ReadByteValue(ch2FailureActionProperty.BankNo, ch2FailureActionProperty.Address);
            ch2FailureActionProperty.Value = valuech1.ToString();
            ushort failureCtValue = rwBankInfo.ReadUInt16Value(failureCtProperty.BankNo, failureCtProperty.Address);
            // Failure CT is 16-bit, like power-on CT, so it can hold either a table index or a CT
            // value depending on firmware.
            failureCtProperty.Value = failureCtValue.ToString();

            //NTC
            ntcProperty.Value = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address).ToString();

            // _bitControlIndex mirrors the stored byte, so ValidDmxAddMaximum at the end of the
            // constructor uses the device's own bit-control setting.
            bitControlProperty.Value = rwBankInfo.ReadByteValue(bitControlProperty.BankNo, bitControlProperty.Address).ToString();
            _bitControlIndex = Convert.ToInt16(bitControlProperty.Value);

            //failure delay time
            failureDelayTimeProperty.Value = rwBankInfo.ReadUInt16Value(failureDelayTimeProperty.BankNo, failureDelayTimeProperty.Address).ToString();

            //DMXStartAddr
            dmxAddressProperty.Value = rwBankInfo.ReadUInt16Value(dmxAddressProperty.BankNo, dmxAddressProperty.Address).ToString();
            //outputResponseTime
            outputResponseTimeProperty.Value = rwBankInfo.ReadUInt16Value(outputResponseTimeProperty.BankNo, outputResponseTimeProperty.Address).ToString();

            // Aux output is read regardless of SupportEnableAuxFunction. Only building and writing
            // its control depend on that test.
            byte auxOutputValue = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxOutputValue.ToString();

            // The three per-strategy dictionaries must exist before InitSelectDriverParameter runs
            // below.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[] { new Dictionary<string, ControlCollection>(),
                                                                        new Dictionary<string, ControlCollection>(),
                                                                        new Dictionary<string, ControlCollection>()};
            //device label
            byte deviceLableLen = rwBankInfo.ReadByteValue(deviceLableLenProperty.BankNo, deviceLableLenProperty.Address);
            // Only a length byte of exactly 255 is replaced, with 32, the same cap the write paths
            // apply.
            if (deviceLableLen >= 255)
            {
                deviceLableLen = 32;
            }
            // Reads the whole fixed-length field and trims whitespace. The length is then lowered
            // to the label length so Substring stays in range. For example, a length byte of 10
            // with an 8-character label becomes 8.
            string deviceLabel = rwBankInfo.ReadStringValue(deviceLabelProperty.BankNo, deviceLabelProperty.Address, deviceLabelProperty.Length).Trim();
            if (deviceLabel.Length < deviceLableLen)
            {
                deviceLableLen = Convert.ToByte(deviceLabel.Length);
            }
            // A zero length gives an empty label. Otherwise NUL characters are trimmed from both
            // ends, and the length field is recomputed from the trimmed label, so
            // AddDriverWriteContentFromReadSetting can cut the label again within its length.
            deviceLabelProperty.Value = deviceLableLen == 0 ? string.Empty : deviceLabel.Substring(0, deviceLableLen).Trim('\0');
            deviceLableLenProperty.Value = deviceLabelProperty.Value.Trim().Length.ToString();
            // create DMX controls
            InitDMX();
            // Formats the UID as two-digit uppercase hex with a space after every byte. For
            // example, bytes 0x12 and 0xAB become "12 AB " with a trailing space.
            byte[] rdmUid = rwBankInfo.ReadByteArrayValue(rdmUidProperty.BankNo, rdmUidProperty.Address, rdmUidProperty.Length);
            StringBuilder sb = new StringBuilder();
            foreach (byte item in rdmUid)
            {
                sb.Append(string.Format("{0:X2} ", item));
            }
            rdmUidProperty.Value = sb.ToString();
            // The description strings keep the full field length as read, with no trimming.
            manufacureNameProperty.Value = rwBankInfo.ReadStringValue(manufacureNameProperty.BankNo, manufacureNameProperty.Address, manufacureNameProperty.Length);
            deviceDescProperty.Value = rwBankInfo.ReadStringValue(deviceDescProperty.BankNo, deviceDescProperty.Address, deviceDescProperty.Length);
            // Unlike the configuration constructor, this one reads the RDM values in every display
            // mode. Their controls are still added only in mode 1.
            DisplayMode = GetDisplayMode("DmxMode", 0);

            if (DisplayMode == 1)
            {
                InitRdmUid();
                InitDirverDesc();
            }
            // create DMX controls
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitFadeTime();
            // Needs the DMX start-address control created by InitDMX. It applies the address
            // maximum for the strategy and bit-control values just read.
            ValidDmxAddMaximum(SelectIndex,_bitControlIndex);
            InitCurrentIconState(SelectIndex);
        }


        /// <summary>
        /// Does nothing unless UpdateSettingIconEvent has a subscriber. Otherwise it records the
        /// new strategy, clears the general controls and rebuilds them in the constructor's order.
        /// The clear is required because each Init method adds fixed keys with Dictionary.Add. It
        /// then notifies listeners, revalidates the address maximum and marks the current page. The
        /// strategy pages are kept, since the constructor already built all three.
        /// </summary>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (UpdateSettingIconEvent != null)
            {
                SelectIndex = cb.SelectedIndex;
                dimmingStrategyProperty.Value = SelectIndex.ToString();
                GeneralSettingCollection.Clear();

                // Takes the new index as an argument. It also rebuilds the CCT table from the
                // current logical points.
                InitDMX(SelectIndex);
                if (DisplayMode == 1)
                {
                    InitRdmUid();
                    InitDirverDesc();
                }
                InitFadeTime();
                

                UpdateSettingIconEvent();

                // Runs after the rebuild, so it updates the start-address control that now exists
                // for the new strategy.
                ValidDmxAddMaximum(SelectIndex, _bitControlIndex);
                InitCurrentIconState(SelectIndex);
            }
        }

        /// <summary>
        /// Also gated on UpdateSettingIconEvent. It stores the new combo position and recomputes
        /// the DMX address maximum for the current strategy.
        /// </summary>
        private void BitControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (UpdateSettingIconEvent != null)
            {
                _bitControlIndex = cb.SelectedIndex;
                ValidDmxAddMaximum(SelectIndex,_bitControlIndex);
            }
        }

        /// <summary>
        /// Sets the Maximum of the start-address control from strategy and bit-control position.
        /// Strategy 1 with position 1 gives 512. Strategy 1 with 0, strategy 0 with 1, and strategy
        /// 2 at any position give 511. Strategy 0 with 0 gives 509. Any other pair, such as
        /// strategy 3, leaves Maximum unchanged. The three tests never match together, so their
        /// order has no effect.
        /// </summary>
        private void ValidDmxAddMaximum(int strategyIndex,int bitControlIndex)
        {
            TextControlVM vm = GetUserControlVM(dmxAddressProperty.Name) as TextControlVM;
            if((strategyIndex == 1&& bitControlIndex == 1)){
                vm.Maximum = (512).ToString();
            }
            if((strategyIndex == 1&&bitControlIndex == 0) || (strategyIndex == 0&&bitControlIndex == 1)|| strategyIndex == 2){
                vm.Maximum = (511).ToString();
            }
            if(strategyIndex == 0 && bitControlIndex == 0){
                vm.Maximum = (509).ToString();
            }
            // Reassigns Value to itself so the Value setter runs again under the new Maximum.
            vm.Value = vm.Value;
        }

        /// <summary>
        /// Decides only from dimmingStrategyDesc. Null, one entry or two entries give Uncertain.
        /// Three entries whose first value is "DMX Dual Driver" give DMX, and anything else gives
        /// Uncertain.
        /// </summary>
        public override Help.Configure.DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (dimmingStrategyDesc == null || dimmingStrategyDesc.Count == 1|| dimmingStrategyDesc.Count==2)
            {
                return Help.Configure.DriverTypeByDimmingStrategy.Uncertain;
            }
            if (dimmingStrategyDesc.Count == 3)
            {
                if(dimmingStrategyDesc.Values.ToList()[0].Equals("DMX Dual Driver"))
                {
                    return Help.Configure.DriverTypeByDimmingStrategy.DMX;
                }
            }
            return Help.Configure.DriverTypeByDimmingStrategy.Uncertain;
        }

        

        /// <summary>
        /// Adds one text control under the general key "RDM UID", with both limits set to 6 and the
        /// type byte[]. The text starts from rdmUidProperty.Value.
        /// </summary>
        private void InitRdmUid()
        {
            TextControl label = null;
            TextControlParamter psp = new TextControlParamter() { Value = rdmUidProperty.Value, MaxValue = Convert.ToInt32(6).ToString(), MinValue = Convert.ToInt32((6)).ToString(), KeyName = "RDM UID", DisplayLabel = "RDM UID" ,Check = true,type = typeof(byte[]),Unit = ""};
            ControlCollection cc = CreatTextControlCollection(psp, out label);
            GeneralSettingCollection.Add("RDM UID", cc);

        }

        /// <summary>
        /// Builds the manufacturer and device descriptions as two text controls, each allowing
        /// 1-16. The first ControlCollection is passed into the second CreatTextControlCollection
        /// call, and the result is stored under "Manufacture Name".
        /// </summary>
        private void InitDirverDesc()
        {
            TextControl label = null;
            TextControlParamter psp = new TextControlParamter() { Value = manufacureNameProperty.Value, 
                MaxValue = Convert.ToInt32(16).ToString(),
                MinValue = Convert.ToInt32((1)).ToString(), 
                KeyName = "Manufacture Name",
                DisplayLabel = "Driver Description",
                DisplayContent = "Manufacture",
                Check = true,type = typeof(string),
                Unit = ""};

            ControlCollection cc = CreatTextControlCollection(psp, out label);

            TextControl label1 = null;
            psp = new TextControlParamter()
            {
                Value = deviceDescProperty.Value,
                MaxValue = Convert.ToInt32(16).ToString(),
                MinValue = Convert.ToInt32((1)).ToString(),
                KeyName = "Device Desc",
                DisplayContent = "Device",
                Check = true,type = typeof(string),
                Unit = ""
            };

            cc = CreatTextControlCollection(psp, out label1, cc);
            GeneralSettingCollection.Add("Manufacture Name", cc);
        }

        /// <summary>
        /// Strategy 2 offers only "8 Bit", at position 0. Strategies 0 and 1 offer "16 Bit" at 0
        /// and "8 Bit" at 1, selecting 0 when the stored value is 0 and 1 for any other number. The
        /// handler attached here keeps _bitControlIndex and the address limit in step with the
        /// user's choice.
        /// </summary>
        private void SetBitControlPropertyIcon(int selectIndex)
        {
            ComboControlParamter psp = new ComboControlParamter() { KeyName = bitControlProperty.Name, DisplayLabel = "Bit Control" };
            ComboControl cbc = null;
            
            if (selectIndex == 2)
            {
                psp.DriverCollection = new Dictionary<string, string>() { { "0", "8 Bit" }};
                psp.Select = 0;
            }
            else
            {
                psp.DriverCollection = new Dictionary<string, string>() { { "0", "16 Bit" }, { "1", "8 Bit" } };
                // Convert.ToInt32 throws if the stored bit-control text is not numeric.
                int index = Convert.ToInt32(bitControlProperty.Value);
                if (index == 0)
                {
                    psp.Select = 0;
                }
                else
                {
                    psp.Select = 1;
                }
            }

            ControlCollection cc = CreatComboControlCollection(psp, out cbc);
            cbc.SelectionChanged += BitControl_SelectionChanged;
            // Keyed by the bit-control property name. AddSelectDimmingStrategy finds the view
            // model for this control by that same name.
            SelectSettingCollection[selectIndex].Add(bitControlProperty.Name, cc);
        }

        /// <summary>
        /// Shows the channel-1 power-on level as a percent with one decimal, limited to 0-100,
        /// converted through the ch1 curve. Strategy 0 labels it CH1 and adds a separate CH2 entry.
        /// Strategy 2 appends a CT field to the same collection. The collection is stored under
        /// "Dmx Power On CT" on every page, even when it holds only the level.
        /// </summary>
        private void InitPowerOnLevel(int selectIndex)
        {
            TextControl label = null;
            TextControlParamter psp = new TextControlParamter() { MaxValue = Convert.ToInt32((100)).ToString("0.0"), MinValue = Convert.ToInt32((0)).ToString("0.0"), KeyName = "CH1 Dmx Power On Level",DisplayContent = "Level",Check =true,type = typeof(double),Unit = "%"};
            if (selectIndex == 0)
            {
                psp.DisplayLabel = "Power On (CH1)";
            }
            else
            {
                psp.DisplayLabel = "Power On";
            }
            int dimmingcurve = Convert.ToInt32(ch1CurveProperty.Value);
            byte value = Convert.ToByte(ch1PowerOnLevelProperty.Value);
            // The byte level becomes a percent through the ch1 curve, for example level 0 under
            // the linear curve is whatever GetDmxLinerDimValue returns for 0.
            double percentValue = GetDimmingValueFromLevel(value, dimmingcurve);
            psp.Value = percentValue.ToString("0.0");
            ControlCollection cc = CreatTextControlCollection(psp, out label);
            if (selectIndex == 2)//ct
            {
                TextControl label1 = null;
                string ctValue = string.Empty;
                // Firmware below 1029 stores the CT as a 0-255 index into cctToLevelArray, so the
                // value is looked up there and capped at 255 to stay within 256 entries. With
                // logical points 2700 and 6500, a stored 128 shows as 4607. Later firmware stores
                // the CT directly.
                if (Convert.ToInt16(SettingControlBase.firmwareVersion.Value) < 1029)
                {
                    ctValue = Convert.ToInt32(powerOnCtProperty.Value) > 255 ? LevelToCT(255).ToString() : LevelToCT(Convert.ToInt32(powerOnCtProperty.Value)).ToString();
                }
                else
                {
                    ctValue = powerOnCtProperty.Value;
                }
                psp = new TextControlParamter()
                {
                    Value = ctValue,
                    MaxValue = Convert.ToInt32(6500).ToString(),
                    MinValue = Convert.ToInt32((1500)).ToString(),
                    KeyName = "Dmx Power On CT",
                    Unit = "K",
                    DisplayContent = "CT",
                    type = typeof(int),
                    Check = true
                };

                cc = CreatTextControlCollection(psp, out label1, cc);
            }

            // Strategy 0 still uses this key for the CH1 level collection, and the CH2 level gets
            // its own key below.
            SelectSettingCollection[selectIndex].Add("Dmx Power On CT", cc);

            if (selectIndex == 0)
            {
                TextControl label1 = null;
                psp = new TextControlParamter() { MaxValue = Convert.ToInt32((100)).ToString("0.0"), MinValue = Convert.ToInt32((0)).ToString("0.0"), KeyName = "CH2 Dmx Power On Level",DisplayLabel = "Power On (CH2)",DisplayContent = "Level",Check = true,type = typeof(double),Unit = "%"};

                // Channel 2 converts through its own curve, so the two channels may show different
                // percents for the same byte.
                int dimmingcurveCh2 = Convert.ToInt32(ch2CurveProperty.Value);
                byte valueCh2 = Convert.ToByte(ch2PowerOnLevelProperty.Value);
                double percentValueCh2 = GetDimmingValueFromLevel(valueCh2, dimmingcurveCh2);
                psp.Value = percentValueCh2.ToString("0.0");
                ControlCollection cc1 = CreatTextControlCollection(psp, out label1);
                SelectSettingCollection[selectIndex].Add("CH2 Dmx Power On Level", cc1);
            }
        }
        /// <summary>
        /// Failure levels use editable combos whose only list entry is "Hold", so the user either
        /// picks Hold or types a percent of 0-100. An action value of 0 shows Hold. Anything else
        /// shows the stored level converted through the curve.
        /// </summary>
        private void InitSystemFailureLevel(int selectIndex)
        {
            ComboControl ctrl1 = null;
            ComboControlParamter psp = new ComboControlParamter() { MaxValue = (100).ToString(), MinValue = (0).ToString(), KeyName = ch1FailureLevelProperty.Name,  DisplayContent = "Level" };

            if (selectIndex == 0)
            {
                psp.DisplayLabel = "Failure (CH1)";
            }
            else
            {
                psp.DisplayLabel = "Failure";
            }
            // "Hold" is listed in IgnoreError, so the one non-numeric choice is set apart from the
            // numeric range check.
            psp.IgnoreError = new string[] { "Hold" };
            psp.IsEditable = true;
            psp.Unit = "%";
            psp.type = typeof(double);

            psp.DriverCollection = new Dictionary<string, string>() { { "0", "Hold" } };
            int dimmingcurve = Convert.ToInt32(ch1CurveProperty.Value);
            byte value = Convert.ToByte(ch1FailureLevelProperty.Value);
            double percentValue = GetDimmingValueFromLevel(value, dimmingcurve);

            int action = Convert.ToInt32(ch1FailureActionProperty.Value);
            if (action == 0)
            {
                psp.Value = "Hold";
            }
            else
            {
                psp.Value = percentValue.ToString("0.0");
            }

            ControlCollection cc = CreatComboControlCollection(psp, out ctrl1);
            // For strategy 2 the failure CT combo goes into the same collection, with its own Hold
            // entry and a 1500-6500 K range.
            if (selectIndex == 2)//ct
            {
                ComboControl ctrl = null;
                psp = new ComboControlParamter() { MaxValue = (6500).ToString(), MinValue = (1500).ToString(), KeyName = failureCtProperty.Name,  DisplayContent = "CT" };

                psp.IgnoreError = new string[] { "Hold" };
                psp.IsEditable = true;
                psp.Unit = "K";
                psp.type = typeof(int);
                psp.DriverCollection = new Dictionary<string, string>() { { "0", "Hold" } };

                // The CT combo's Hold state comes from ch2FailureActionProperty, which the
                // strategy-2 write path sets from this combo.
                int actionCh2 = Convert.ToInt32(ch2FailureActionProperty.Value);
                int failureCt = Convert.ToInt32(failureCtProperty.Value);

                if (actionCh2 == 0)
                {
                    psp.Value = "Hold";
                }
                else
                {
                    // As with power-on CT, firmware below 1029 turns a stored table index into a
                    // CT, capped at level 255.
                    if (Convert.ToInt16(SettingControlBase.firmwareVersion.Value) < 1029)
                    {
                        psp.Value = failureCt > 255 ? LevelToCT(255).ToString() : LevelToCT(Convert.ToInt32(failureCtProperty.Value)).ToString();
                    }
                    else
                    {
                        psp.Value = failureCtProperty.Value;
                    }
                }
                cc = CreatComboControlCollection(psp, out ctrl, cc);
            }

            // Every page stores this collection under "Dmx Failure Level". Strategy 0 adds the CH2
            // combo under a separate key.
            SelectSettingCollection[selectIndex].Add("Dmx Failure Level", cc);
            if (selectIndex == 0)
            {
                ComboControl ctrl1Ch2 = null;
                psp = new ComboControlParamter() { MaxValue = (100).ToString(), MinValue = (0).ToString(), KeyName = ch2FailureLevelProperty.Name, DisplayLabel = "Failure (CH2)", DisplayContent = "Level"};

                psp.IgnoreError = new string[] { "Hold" };
                psp.IsEditable = true;
                psp.Unit = "%";
                psp.DriverCollection = new Dictionary<string, string>() { { "0", "Hold" } };
                psp.type = typeof(double);
                int dimmingcurveCh2 = Convert.ToInt32(ch2CurveProperty.Value);
                byte valueCh2 = Convert.ToByte(ch2FailureLevelProperty.Value);
                double percentValueCh2 = GetDimmingValueFromLevel(valueCh2, dimmingcurveCh2);
                int actionCh2 = Convert.ToInt32(ch2FailureActionProperty.Value);
                if (actionCh2 == 0)
                {
                    psp.Value = "Hold";
                }
                else
                {
                    psp.Value = percentValueCh2.ToString("0.0");
                }
                ControlCollection cc1 = CreatComboControlCollection(psp, out ctrl1Ch2);
                SelectSettingCollection[selectIndex].Add("CH2 Dmx Failure Level", cc1);
            }
        }

        /// <summary>
        /// Interpolates linearly with integer arithmetic from the logical warmest value at level 0
        /// to the coolest at level 255 and above. With warmest 2700 and coolest 6500, level 128
        /// gives 128 * 3800 / 255 = 1907 after truncation, so the result is 4607. If coolest is
        /// below warmest, the span is negative and the table descends.
        /// </summary>
        private int CalCTValue(int index)
        {
            int logicalWarmestValue = Convert.ToInt32(logicalWarmestProperty.Value);
            int logicalCoolestValue = Convert.ToInt32(logicalCoolestProperty.Value);
            if (index >= 255)
            {
                return logicalCoolestValue;
            }
            if (index == 0)
            {
                return logicalWarmestValue;
            }
            // The product stays within int: at most 254 times the difference of two values read as
            // 16-bit.
            int span = index * (logicalCoolestValue - logicalWarmestValue) / 255;
            return logicalWarmestValue + span;
        }

        /// <summary>
        /// Indexes the table directly. The level must be 0-255; callers cap stored values above
        /// 255, and those values come from unsigned fields.
        /// </summary>
        int LevelToCT(int level)
        {
            return cctToLevelArray[level];
        }

        /// <summary>
        /// Scans up from level 0 for the largest table CT not above ctValue, returns that level,
        /// and passes the snapped CT out through ct. A value below the first entry returns 0 with
        /// the warmest CT, and a value above every entry returns 255 with the coolest. With points
        /// 2700 and 6500, 4000 lies between level 87 (3996) and level 88 (4011), so it returns 87
        /// and ct 3996. The scan relies on the table ascending.
        /// </summary>
        int CTToLevel(int ctValue, out int ct)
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

        /// <summary>
        /// Builds one strategy page in a fixed order: bit control, then the solo-disable combos for
        /// strategy 1 or the CCT control for strategy 2, then power-on, failure and failure-delay
        /// controls. Every page gets the same set of key names, so each page can be looked up the
        /// same way.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            SetBitControlPropertyIcon(selectIndex);

            if (selectIndex == 1)
            {
                InitSoloDisable(selectIndex);
            }
            if (selectIndex == 2)
            {
                // Must come before the power-on and failure CT fields on the strategy-2 page. The
                // write path reads the "Physical CCT" control to update the colour points.
                InitCCTIcon(selectIndex, true);
            }
            InitPowerOnLevel(selectIndex);
            InitSystemFailureLevel(selectIndex);
            InitFalilureDelayTime(selectIndex);
        }

        /// <summary>
        /// Multiplies the stored response time by 5 to get milliseconds and selects the matching
        /// position among fadeTimeCollection's values. A stored 40 gives "200" ms, at position 4. A
        /// value not in the list makes IndexOf return -1, which is passed on as Select while Value
        /// still shows the computed milliseconds.
        /// </summary>
        private void InitFadeTime()
        {
            int value = Convert.ToUInt16(outputResponseTimeProperty.Value) * 5;
            string select = fadeTimeCollection.Values.ToList().IndexOf(value.ToString()).ToString();
            ComboControlParamter psp = new ComboControlParamter()
            {
                Value = value.ToString(),
                Select = Convert.ToInt32(select),
                DriverCollection = fadeTimeCollection,
                KeyName = "Fade Time",
                Unit = "ms",
                DisplayLabel = "Fade Time"
            };
      
            ComboControl cmbControl = null;
            ControlCollection cc = CreatComboControlCollection(psp, out cmbControl);
            GeneralSettingCollection.Add("Fade Time", cc);
        }

        /// <summary>
        /// Converts stored milliseconds to seconds and clamps the result to 1-65 s. The millisecond
        /// value is first formatted with one decimal and parsed back. For example, 2500 shows as
        /// 2.5 s and 500 shows as 1.0 s. The write path multiplies by 1000, so 65 s becomes 65000,
        /// which fits the UInt16 conversion.
        /// </summary>
        private void InitFalilureDelayTime(int selectIndex)
        {

            NumberUpDownControl numberControl = null;
            var temp = Convert.ToDecimal(failureDelayTimeProperty.Value);
            var value = Convert.ToDouble(temp.ToString("0.0")) / 1000.0d;
            if (value < 1.0d)
            {
                value = 1.0d;
            }
            if (value > 65.0d)
            {
                value = 65.0d;
            }
            NumberControlParameter psp = new NumberControlParameter() { Value = Convert.ToDecimal(value), MaxValue = Convert.ToDecimal(65d), MinValue = Convert.ToDecimal(1d), KeyName = failureDelayTimeProperty.Name, DisplayLabel = "Failure Delay Time",Unit="s" };

            ControlCollection cc = CreatNumberControlCollection(psp, out numberControl);
            SelectSettingCollection[selectIndex].Add(failureDelayTimeProperty.Name, cc);
        }

        /// <summary>
        /// Builds the general controls for the stored strategy. Strategy 0 gets separate curve and
        /// minimum-level controls per channel, and the other strategies share one set based on the
        /// ch1 values. It then adds the NTC and aux controls when supported, plus the start address
        /// and device label. It ends by rebuilding the CCT table, which InitPowerOnLevel and
        /// InitSystemFailureLevel later read.
        /// </summary>
        private void InitDMX()
        {
            int selectIndex = Convert.ToInt32(dimmingStrategyProperty.Value);
            //update driver type
            SetDriverTypePropertyIcon(selectIndex, dimmingStrategyDesc);
            if (selectIndex == 0)
            {
                //update dimming curve
                int dimmingcurve1 = Convert.ToInt32(ch1CurveProperty.Value);
                SetCurvePropertyIcon1(dimmingcurve1, curveCollection);

                int dimmingcurve2 = Convert.ToInt32(ch2CurveProperty.Value);
                SetCurvePropertyIcon2(dimmingcurve2, curveCollection);
                //update min level
                byte valuech1 = Convert.ToByte(ch1MinLevelProperty.Value);
                double percentValuech1 = GetDimmingValueFromLevel(valuech1, dimmingcurve1);
                // A minimum that converts to just under 0.1 percent, between 0.099 and 0.1, is
                // raised to exactly 0.1. This way floating-point error on the lowest level cannot
                // place it below the 0.1 passed as the control's lower bound.
                if (percentValuech1 < 0.1 && percentValuech1 > 0.099) percentValuech1 = 0.1;
                SetMinLevelPropertyIcon1(Convert.ToDecimal(percentValuech1), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
                //update min level
                byte valuech2 = Convert.ToByte(ch2MinLevelProperty.Value);
                double percentValuech2 = GetDimmingValueFromLevel(valuech2, dimmingcurve2);
                if (percentValuech2 < 0.1 && percentValuech2 > 0.099) percentValuech2 = 0.1;
                SetMinLevelPropertyIcon2(Convert.ToDecimal(percentValuech2), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                int dimmingcurve = Convert.ToInt32(ch1CurveProperty.Value);
                SetCurvePropertyIcon(dimmingcurve, curveCollection);
                //update min level
                byte value = Convert.ToByte(ch1MinLevelProperty.Value);
                double percentValue = GetDimmingValueFromLevel(value, dimmingcurve);
                if (percentValue < 0.1 && percentValue > 0.099) percentValue = 0.1;
                SetMinLevelPropertyIcon(Convert.ToDecimal(percentValue), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            if(SupportEnableNTC())
            {
                SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));
            }
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }
            // Convert.ToUInt16 throws if the stored start address is not a number from 0 to 65535,
            // before the address control is created.
            ushort dmxAddress = Convert.ToUInt16(dmxAddressProperty.Value);
            SetDmxStartAddressIcon(dmxAddressProperty.Value);
            SetDmxDeviceLabelIcon(deviceLabelProperty.Value);

            // Rebuilt here so the table matches the logical points just loaded, before the
            // strategy pages read it.
            InitCCTTOLevelArray();
            InitCurrent();
        }

        /// <summary>
        /// Same steps as InitDMX(), but the strategy comes from the argument.
        /// DimmingStrategy_SelectionChanged calls it with the new index. It is virtual, so a
        /// subclass can replace the rebuild.
        /// </summary>
        protected virtual void InitDMX(int dimmingStrategy)
        {
            //update driver type
            SetDriverTypePropertyIcon(dimmingStrategy, dimmingStrategyDesc);
            if (dimmingStrategy == 0)
            {
                //update dimming curve
                int dimmingcurve1 = Convert.ToInt32(ch1CurveProperty.Value);
                SetCurvePropertyIcon1(dimmingcurve1, curveCollection);

                int dimmingcurve2 = Convert.ToInt32(ch2CurveProperty.Value);
                SetCurvePropertyIcon2(dimmingcurve2, curveCollection);
                //update min level
                byte valuech1 = Convert.ToByte(ch1MinLevelProperty.Value);
                double percentValuech1 = GetDimmingValueFromLevel(valuech1, dimmingcurve1);
                if (percentValuech1 < 0.1 && percentValuech1 > 0.099) percentValuech1 = 0.1;
                SetMinLevelPropertyIcon1(Convert.ToDecimal(percentValuech1), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
                //update min level
                byte valuech2 = Convert.ToByte(ch2MinLevelProperty.Value);
                double percentValuech2 = GetDimmingValueFromLevel(valuech2, dimmingcurve2);
                if (percentValuech2 < 0.1 && percentValuech2 > 0.099) percentValuech2 = 0.1;
                SetMinLevelPropertyIcon2(Convert.ToDecimal(percentValuech2), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                int dimmingcurve = Convert.ToInt32(ch1CurveProperty.Value);
                SetCurvePropertyIcon(dimmingcurve, curveCollection);
                //update min level
                byte value = Convert.ToByte(ch1MinLevelProperty.Value);
                double percentValue = GetDimmingValueFromLevel(value, dimmingcurve);
                if (percentValue < 0.1 && percentValue > 0.099) percentValue = 0.1;
                SetMinLevelPropertyIcon(Convert.ToDecimal(percentValue), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }

            if (SupportEnableNTC())
            {
                SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));
            }
            
            if(SupportEnableAuxFunction())
            {
                this.EnableAux();
            }
            ushort dmxAddress = Convert.ToUInt16(dmxAddressProperty.Value);
            SetDmxStartAddressIcon(dmxAddressProperty.Value);
            SetDmxDeviceLabelIcon(deviceLabelProperty.Value);

            InitCCTTOLevelArray();
            InitCurrent();
        }

        /// <summary>
        /// Adds the two solo-channel disable combos only when soloChanDisableConfigurable is set.
        /// Each combo selects the stored value as its position and gets its own SelectionChanged
        /// handler. Strategy 1's write path reads the positions back into the fields.
        /// </summary>
        private void InitSoloDisable(int selectIndex)
        {
            if (soloChanDisableConfigurable)
            {
                short index = Convert.ToInt16(soloCh1DisableProperty.Value);
                ComboControlParamter psp = new ComboControlParamter() { Value = soloCh1DisableProperty.Value, Select = index, DriverCollection = soloEnableDesc, KeyName = soloCh1DisableProperty.Name, DisplayLabel = soloCh1DisableProperty.Name };
                ComboControl cmbControl = null;
                ControlCollection cc = CreatComboControlCollection(psp, out cmbControl);
                SelectSettingCollection[selectIndex].Add(soloCh1DisableProperty.Name, cc);
                cmbControl.SelectionChanged +=SoloChan1_SelectionChanged;

                index = Convert.ToInt16(soloCh2DisableProperty.Value);
                psp = new ComboControlParamter() { Value = soloCh2DisableProperty.Value, Select = index, DriverCollection = soloEnableDesc, KeyName = soloCh2DisableProperty.Name, DisplayLabel = soloCh2DisableProperty.Name };
                ComboControl cmbControl1 = null;
                ControlCollection cc1 = CreatComboControlCollection(psp, out cmbControl1);
                SelectSettingCollection[selectIndex].Add(soloCh2DisableProperty.Name, cc1);
                cmbControl1.SelectionChanged +=SoloChan2_SelectionChanged;
            }
        }

        /// <summary>
        /// Maps a percent to a 0-255 level through the ch1 curve and reports the percent that level
        /// actually gives, so callers can show the quantized value. With enableZero set, an exact 0
        /// returns level 0 and 0 percent without consulting the curve.
        /// </summary>
        private int CalLevelFromPercent(double percent, out double actualPercent, bool enableZero = true)
        {
            int dimmingcurve = Convert.ToInt32(ch1CurveProperty.Value);
            if (enableZero) { if (percent == 0) { actualPercent = 0; return 0; } }
            int index = GetLevelFromDimmingValue(percent, dimmingcurve);
            actualPercent = GetDimmingValueFromLevel(index, dimmingcurve);
            return index;
        }


        /// <summary>
        /// Same as the ch1 overload, but the curve is passed in, so channel 2 can convert through
        /// its own curve.
        /// </summary>
        private int CalLevelFromPercent(double percent, int dimmingcurve, out double actualPercent, bool enableZero = true)
        {
            if (enableZero) { if (percent == 0) { actualPercent = 0; return 0; } }
            int index = GetLevelFromDimmingValue(percent, dimmingcurve);
            actualPercent = GetDimmingValueFromLevel(index, dimmingcurve);
            return index;
        }

        /// <summary>
        /// Reads the strategy page controls back into fields and queues them. Channel-1 power-on
        /// and failure are converted first, and each control gets the quantized percent written
        /// back. A failure combo showing "Hold" stores the HOLD action and leaves the failure level
        /// as it was. Each strategy then queues its own set, and the failure delay is queued last
        /// in every case.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            TextControlVM controlVM = GetUserControlVM(ch1PowerOnLevelProperty.Name) as TextControlVM;
            ComboControlVM ComboControlVM1Ch1 = GetUserControlVM(ch1FailureLevelProperty.Name) as ComboControlVM;
            double actualPercent = 0;
            //这里将PowerOn的值格式化后存储，回去时，可以直接取格式化后的值
            int level = CalLevelFromPercent(Convert.ToDouble(controlVM.Value), out actualPercent, true);
            // The stored value is the curve level, not the typed percent.
            ch1PowerOnLevelProperty.Value = level.ToString();
            //这里将Level Change为格式化后的值以便显示出来
            controlVM.Value = actualPercent.ToString("0.0");
            //这里将Failure的值格式化后存储，回去时，可以直接取格式化后的值
            if (ComboControlVM1Ch1.Value.Equals("Hold"))
            {
                ch1FailureActionProperty.Value = Convert.ToInt32(FailureAction.HOLD).ToString();
            }
            else
            {
                ch1FailureActionProperty.Value = Convert.ToInt32(FailureAction.SETLEVEL).ToString();
                level = CalLevelFromPercent(Convert.ToDouble(ComboControlVM1Ch1.Value), out actualPercent, true);
                ch1FailureLevelProperty.Value = level.ToString();
                //这里将Level Change为格式化后的值以便显示出来
                ComboControlVM1Ch1.Value = actualPercent.ToString("0.0");
            }
            
            ComboControlVM bitControlVm = GetUserControlVM(bitControlProperty.Name) as ComboControlVM;

            // Strategies 0 and 1 queue the colour points and CT fields with the extra true
            // argument and their current values. Strategy 2 first takes them from its controls and
            // queues them without that argument.
            switch (SelectIndex)
            {
                case 0:
                    AddWriteArray(writeReadArray, physicalWarmestProperty,true);
                    AddWriteArray(writeReadArray, physicalCoolestProperty,true);
                    AddWriteArray(writeReadArray, logicalCoolestProperty,true);
                    AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                    AddWriteArray(writeReadArray, powerOnCtProperty,true);
                    AddWriteArray(writeReadArray, failureCtProperty,true);
                    AddWriteArray(writeReadArray, ch1PowerOnLevelProperty);
                    AddWriteArray(writeReadArray, ch1FailureActionProperty);
                    AddWriteArray(writeReadArray, ch1FailureLevelProperty);

                    TextControlVM controlVM1Ch2 = GetUserControlVM(ch2PowerOnLevelProperty.Name) as TextControlVM;
                    ComboControlVM ComboControlVM1Ch2 = GetUserControlVM(ch2FailureLevelProperty.Name) as ComboControlVM;
                    // Channel 2 uses the overload that takes a curve, because the shorter overload
                    // always converts through the ch1 curve.
                    short curveIndexCh2 = Convert.ToInt16(ch2CurveProperty.Value);

                    double actualPercentCh2 = 0;
                    //这里将PowerOn的值格式化后存储，回去时，可以直接取格式化后的值
                    int levelCh2 = CalLevelFromPercent(Convert.ToDouble(controlVM1Ch2.Value), curveIndexCh2, out actualPercentCh2, true);
                    ch2PowerOnLevelProperty.Value = levelCh2.ToString();
                    //这里将Level Change为格式化后的值以便显示出来
                    controlVM1Ch2.Value = actualPercentCh2.ToString("0.0");
                    //这里将Failure的值格式化后存储，回去时，可以直接取格式化后的值
                    if (ComboControlVM1Ch2.Value.Equals("Hold"))
                    {
                        ch2FailureActionProperty.Value = Convert.ToInt32(FailureAction.HOLD).ToString();
                    }
                    else
                    {
                        ch2FailureActionProperty.Value = Convert.ToInt32(FailureAction.SETLEVEL).ToString();
                        levelCh2 = CalLevelFromPercent(Convert.ToDouble(ComboControlVM1Ch2.Value), curveIndexCh2, out actualPercentCh2, true);
                        ch2FailureLevelProperty.Value = levelCh2.ToString();
                        //这里将Level Change为格式化后的值以便显示出来
                        ComboControlVM1Ch2.Value = actualPercentCh2.ToString("0.0");
                    }
                    AddWriteArray(writeReadArray, ch2PowerOnLevelProperty);
                    AddWriteArray(writeReadArray, ch2FailureLevelProperty);
                    AddWriteArray(writeReadArray, ch2FailureActionProperty);

                    // The field stores the combo position, which ValidDmxAddMaximum also works
                    // from.
                    bitControlProperty.Value = bitControlVm.SELECT_INDEX.ToString();
                    AddWriteArray(writeReadArray, bitControlProperty);
                    if (soloChanDisableConfigurable)
                    {
                        AddWriteArray(writeReadArray, soloCh1DisableProperty, true);
                        AddWriteArray(writeReadArray, soloCh2DisableProperty, true);
                    }
                    break;
                case 1:
                    AddWriteArray(writeReadArray, physicalWarmestProperty,true);
                    AddWriteArray(writeReadArray, physicalCoolestProperty,true);
                    AddWriteArray(writeReadArray, logicalCoolestProperty,true);
                    AddWriteArray(writeReadArray, logicalWarmestProperty,true);
                    AddWriteArray(writeReadArray, powerOnCtProperty,true);
                    AddWriteArray(writeReadArray, failureCtProperty,true);
                    AddWriteArray(writeReadArray, ch1PowerOnLevelProperty);
                    // In solo mode, channel 2 copies channel 1's power-on level, failure level and
                    // failure action, so both outputs get identical values.
                    ch2PowerOnLevelProperty.Value = ch1PowerOnLevelProperty.Value;
                    AddWriteArray(writeReadArray, ch2PowerOnLevelProperty);
                    AddWriteArray(writeReadArray, ch1FailureActionProperty);
                    ch2FailureLevelProperty.Value = ch1FailureLevelProperty.Value;
                    AddWriteArray(writeReadArray, ch2FailureLevelProperty);
                    AddWriteArray(writeReadArray, ch1FailureLevelProperty);
                    ch2FailureActionProperty.Value = ch1FailureActionProperty.Value;
                    AddWriteArray(writeReadArray, ch2FailureActionProperty);

                    bitControlProperty.Value = bitControlVm.SELECT_INDEX.ToString();
                    AddWriteArray(writeReadArray, bitControlProperty);
                    if (soloChanDisableConfigurable)
                    {
                        // Only strategy 1 reads the solo-disable combos. Strategies 0 and 2 queue
                        // those fields with the extra true argument and their current values.
                        ComboControlVM comboControl1 = GetUserControlVM(soloCh1DisableProperty.Name) as ComboControlVM;
                        soloCh1DisableProperty.Value = comboControl1.SELECT_INDEX.ToString();
                        AddWriteArray(writeReadArray, soloCh1DisableProperty);
                        ComboControlVM comboControl2 = GetUserControlVM(soloCh2DisableProperty.Name) as ComboControlVM;
                        soloCh2DisableProperty.Value = comboControl2.SELECT_INDEX.ToString();
                        AddWriteArray(writeReadArray, soloCh2DisableProperty);
                    }
                    break;
                case 2:
                    // The colour points come from the "Physical CCT" control. The table is rebuilt
                    // right after, so the CT conversions below use the new logical points.
                    CCTControlVM cctControl1 = GetUserControlVM("Physical CCT") as CCTControlVM;
                    physicalWarmestProperty.Value = cctControl1.PHY_WARM_VALUE.ToString();
                    physicalCoolestProperty.Value = cctControl1.PHY_COOL_VALUE.ToString();
                    logicalCoolestProperty.Value = cctControl1.LOGIC_COOL_VALUE.ToString();
                    logicalWarmestProperty.Value = cctControl1.LOGIC_WARM_VALUE.ToString();
                    AddWriteArray(writeReadArray, physicalWarmestProperty);
                    AddWriteArray(writeReadArray, physicalCoolestProperty);
                    AddWriteArray(writeReadArray, logicalCoolestProperty);
                    AddWriteArray(writeReadArray, logicalWarmestProperty);
                    InitCCTTOLevelArray();

                    AddWriteArray(writeReadArray, ch1PowerOnLevelProperty);
                    ch2PowerOnLevelProperty.Value = ch1PowerOnLevelProperty.Value;
                    AddWriteArray(writeReadArray, ch2PowerOnLevelProperty);
                    AddWriteArray(writeReadArray, ch1FailureActionProperty);
                    AddWriteArray(writeReadArray, ch1FailureLevelProperty);
                    ch2FailureLevelProperty.Value = ch1FailureLevelProperty.Value;
                    AddWriteArray(writeReadArray, ch2FailureLevelProperty);
                    TextControlVM powerOnCT = GetUserControlVM(powerOnCtProperty.Name) as TextControlVM;
                    // On firmware below 1029 the typed CT is snapped down to a table entry: the
                    // control shows the snapped CT and the field stores its level. With points
                    // 2700-6500, 4000 K becomes 3996 K at level 87. Later firmware stores the
                    // typed value as is.
                    if (Convert.ToInt16(SettingControlBase.firmwareVersion.Value) < 1029)
                    {
                        int ct;
                        int index = CTToLevel(Convert.ToInt32(powerOnCT.Value), out ct);
                        powerOnCT.Value = ct.ToString();
                        powerOnCtProperty.Value = index.ToString();
                    }
                    else
                    {
                        powerOnCtProperty.Value = powerOnCT.Value;
                    }
                    AddWriteArray(writeReadArray, powerOnCtProperty);

                    ComboControlVM failureControlVM = GetUserControlVM(failureCtProperty.Name) as ComboControlVM;

                    // In this strategy, the CT failure combo decides channel 2's failure action,
                    // while channel 2's failure level is still copied from channel 1.
                    if (failureControlVM.Value.Equals("Hold"))
                    {
                        ch2FailureActionProperty.Value = Convert.ToInt32(FailureAction.HOLD).ToString();
                    }
                    else
                    {
                        ch2FailureActionProperty.Value = Convert.ToInt32(FailureAction.SETLEVEL).ToString();
                        if (Convert.ToInt16(SettingControlBase.firmwareVersion.Value) < 1029)
                        {
                            int ct;
                            int index = CTToLevel(Convert.ToInt32(failureControlVM.Value), out ct);
                            failureControlVM.Value = ct.ToString();
                            failureCtProperty.Value = index.ToString();
                        }
                        else
                        {
                            failureCtProperty.Value = failureControlVM.Value;
                        }   
                    }
                    AddWriteArray(writeReadArray, ch2FailureActionProperty);
                    AddWriteArray(writeReadArray, failureCtProperty);

                    // Strategy 2 always writes "1" whatever the combo shows, so this field keeps
                    // the value that means 8-bit in the other strategies.
                    bitControlProperty.Value = "1";
                    AddWriteArray(writeReadArray, bitControlProperty);
                    if (soloChanDisableConfigurable)
                    {
                        AddWriteArray(writeReadArray, soloCh1DisableProperty, true);
                        AddWriteArray(writeReadArray, soloCh2DisableProperty, true);
                    }
                    break;
            }

            // Seconds from the number control become milliseconds. Convert.ToUInt16 rounds a
            // fractional decimal to the nearest integer and throws above 65535; the control's
            // maximum of 65 s gives 65000.
            NumberControlVM controlVMFailureDelayTime = GetUserControlVM(failureDelayTimeProperty.Name) as NumberControlVM;
            //这里将FailureDelayTime的值格式化后存储，回去时，可以直接取格式化后的值
            decimal actualValuef = controlVMFailureDelayTime.VALUE;
            actualValuef *= 1000;
            failureDelayTimeProperty.Value = Convert.ToUInt16(actualValuef).ToString();
            AddWriteArray(writeReadArray, failureDelayTimeProperty);
        }

        /// <summary>
        /// Used by the read-setting path: it queues the fields as they stand into ReadWriteArray
        /// without reading any controls. Strategies 1 and 2 still copy channel 1's power-on and
        /// failure values to channel 2 before queuing. Strategy 2 rebuilds the CCT table from the
        /// stored logical points and sets bit control to "1". Strategy 1 queues the solo-disable
        /// fields without the extra true argument.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            switch (SelectIndex)
            {
                case 0:
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty,true);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty,true);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty,true);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty,true);
                    AddWriteArray(ReadWriteArray, powerOnCtProperty,true);
                    AddWriteArray(ReadWriteArray, failureCtProperty,true);

                    AddWriteArray(ReadWriteArray, ch1PowerOnLevelProperty);
                    AddWriteArray(ReadWriteArray, ch1FailureActionProperty);
                    AddWriteArray(ReadWriteArray, ch1FailureLevelProperty);
                    AddWriteArray(ReadWriteArray, ch2PowerOnLevelProperty);
                    AddWriteArray(ReadWriteArray, ch2FailureLevelProperty);
                    AddWriteArray(ReadWriteArray, ch2FailureActionProperty);
                    AddWriteArray(ReadWriteArray, bitControlProperty);
                    if (soloChanDisableConfigurable)
                    {
                        AddWriteArray(ReadWriteArray, soloCh1DisableProperty, true);
                        AddWriteArray(ReadWriteArray, soloCh2DisableProperty, true);
                    }
                    break;
                case 1:
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty,true);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty,true);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty,true);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty,true);
                    AddWriteArray(ReadWriteArray, powerOnCtProperty,true);
                    AddWriteArray(ReadWriteArray, failureCtProperty,true);

                    AddWriteArray(ReadWriteArray, ch1PowerOnLevelProperty);
                    ch2PowerOnLevelProperty.Value = ch1PowerOnLevelProperty.Value;
                    AddWriteArray(ReadWriteArray, ch2PowerOnLevelProperty);
                    AddWriteArray(ReadWriteArray, ch1FailureActionProperty);
                    ch2FailureLevelProperty.Value = ch1FailureLevelProperty.Value;
                    AddWriteArray(ReadWriteArray, ch2FailureLevelProperty);
                    AddWriteArray(ReadWriteArray, ch1FailureLevelProperty);
                    ch2FailureActionProperty.Value = ch1FailureActionProperty.Value;
                    AddWriteArray(ReadWriteArray, ch2FailureActionProperty);
                    AddWriteArray(ReadWriteArray, bitControlProperty);
                    if (soloChanDisableConfigurable)
                    {
                        AddWriteArray(ReadWriteArray, soloCh1DisableProperty);
                        AddWriteArray(ReadWriteArray, soloCh2DisableProperty);
                    }
                    break;
                case 2:
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty);
                    InitCCTTOLevelArray();

                    AddWriteArray(ReadWriteArray, ch1PowerOnLevelProperty);
                    ch2PowerOnLevelProperty.Value = ch1PowerOnLevelProperty.Value;
                    AddWriteArray(ReadWriteArray, ch2PowerOnLevelProperty);
                    AddWriteArray(ReadWriteArray, ch1FailureActionProperty);
                    AddWriteArray(ReadWriteArray, ch1FailureLevelProperty);
                    ch2FailureLevelProperty.Value = ch1FailureLevelProperty.Value;
                    AddWriteArray(ReadWriteArray, ch2FailureLevelProperty);
                    AddWriteArray(ReadWriteArray, powerOnCtProperty);
                    AddWriteArray(ReadWriteArray, ch2FailureActionProperty);
                    AddWriteArray(ReadWriteArray, failureCtProperty);
                    bitControlProperty.Value = "1";
                    AddWriteArray(ReadWriteArray, bitControlProperty);
                    if (soloChanDisableConfigurable)
                    {
                        AddWriteArray(ReadWriteArray, soloCh1DisableProperty, true);
                        AddWriteArray(ReadWriteArray, soloCh2DisableProperty, true);
                    }
                    break;
            }

            AddWriteArray(ReadWriteArray, failureDelayTimeProperty);
        }

        /// <summary>
        /// Selects the percent-to-level lookup by curve code. Codes 1, 2 and 3 select gamma,
        /// logarithmic and square, and any other code, including 0, uses linear.
        /// </summary>
        int GetLevelFromDimmingValue(double percent, int dimmingcurve)
        {
            if (dimmingcurve == 1)
            {
                return DimmingValue.GetGammaIndexByPercent(percent);
            }
            else if (dimmingcurve == 2)
            {
                return DimmingValue.GetDmxLogIndexByPercent(percent);
            }
            else if (dimmingcurve == 3)
            {
                return DimmingValue.GetDmxSquareIndexByPercent(percent);
            }
            else
            {
                return DimmingValue.GetDmxLinerIndexByPercent(percent);
            }
        }

        /// <summary>
        /// The inverse lookup, with the same code-to-curve mapping, so a percent can round-trip to
        /// a level and back.
        /// </summary>
        double GetDimmingValueFromLevel(int level, int dimmingcurve)
        {
            if (dimmingcurve == 1)
            {
                return DimmingValue.GetGammaDimValue(level);
            }
            else if (dimmingcurve == 2)
            {
                return DimmingValue.GetDmxLogDimValue(level);
            }
            else if (dimmingcurve == 3)
            {
                return DimmingValue.GetDmxSquareDimValue(level);
            }
            else
            {
                return DimmingValue.GetDmxLinerDimValue(level);
            }
        }

        /// <summary>
        /// Collects the whole page for writing in a fixed order: strategy, ch1 curve and minimum,
        /// ch2 curve and minimum, NTC, start address, fade time, label length and text. It then
        /// adds the strategy page through AddSelectDimmingStrategy, and last either the RDM fields
        /// in display mode 1 or the aux output when supported.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            int DmxDrivingStrategyDesponValue = GetDimmingStrategyIndex();
            dimmingStrategyProperty.Value = DmxDrivingStrategyDesponValue.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty);

            int DimmingCurveDesponValueCh1 = GetDimmingCurveIndex();
            ch1CurveProperty.Value = DimmingCurveDesponValueCh1.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty);


            NumberControlVM minLevel = GetUserControlVM("CH1 Minimum Level") as NumberControlVM;
            decimal mLevel = minLevel.VALUE;

            // Round-trips percent to level to percent, so the stored byte and the shown minimum
            // agree. The control receives ReCalPercent of the achievable percent.
            int value = GetLevelFromDimmingValue(Convert.ToDouble(mLevel), DimmingCurveDesponValueCh1);
            double percent = GetDimmingValueFromLevel(value, DimmingCurveDesponValueCh1);

            minLevel.VALUE = Convert.ToDecimal(ReCalPercent(percent));

            ch1MinLevelProperty.Value = value.ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty);

            // Only the dual strategy sends a real channel-2 curve and minimum, read from their own
            // controls.
            if (DmxDrivingStrategyDesponValue == 0)
            {
                int DimmingCurveDesponValueCh2 = GetDimmingCurveIndex2();
                ch2CurveProperty.Value = DimmingCurveDesponValueCh2.ToString();
                AddWriteArray(writeReadArray, ch2CurveProperty);

                NumberControlVM minLevelCh2 = GetUserControlVM("CH2 Minimum Level") as NumberControlVM;
                decimal mLevel2 = minLevelCh2.VALUE;

                int value2 = GetLevelFromDimmingValue(Convert.ToDouble(mLevel2), DimmingCurveDesponValueCh2);
                double percent2 = GetDimmingValueFromLevel(value2, DimmingCurveDesponValueCh2);

                minLevelCh2.VALUE = Convert.ToDecimal(ReCalPercent(percent2));

                ch2MinLevelProperty.Value = value2.ToString();
                AddWriteArray(writeReadArray, ch2MinLevelProperty);
            }
            else
            {
                // Outside strategy 0, the channel-2 curve and minimum keep their current values
                // and are queued with the extra true argument.
                AddWriteArray(writeReadArray, ch2CurveProperty,true);
                AddWriteArray(writeReadArray, ch2MinLevelProperty,true);
            }
            if (SupportEnableNTC())
            {
                // The NTC value is read from the control named "NTC" and stored as its decimal
                // text.
                NumberControlVM ntcControl = GetUserControlVM("NTC") as NumberControlVM;
                ntcProperty.Value = ntcControl.VALUE.ToString();
                AddWriteArray(writeReadArray, ntcProperty);
            }

            TextControlVM controlVM = GetUserControlVM(dmxAddressProperty.Name) as TextControlVM;
            // The field stores one less than the typed address: 1 becomes 0 and 512 becomes 511.
            // Convert.ToInt16 throws if the control text is not a number.
            dmxAddressProperty.Value = (Convert.ToInt16(controlVM.Value) - 1).ToString();
            AddWriteArray(writeReadArray, dmxAddressProperty);



            ComboControlVM fadeTimeControlVM = GetUserControlVM("Fade Time") as ComboControlVM;
            int fadeTimeValue = fadeTimeControlVM.SELECT_INDEX;
            // A SELECT_INDEX of -1 keeps the previous response time. Otherwise the chosen
            // millisecond value is divided by 5, so position 31 ("90000") stores 18000.
            if (fadeTimeValue >= 0)
            {
                uint fadeTime = Convert.ToUInt32(fadeTimeCollection.Values.ToList()[fadeTimeValue]) / 5;
                outputResponseTimeProperty.Value = fadeTime.ToString();
            }
            AddWriteArray(writeReadArray, outputResponseTimeProperty);

            TextControlVM deviceLabelControl = GetUserControlVM("Device Label") as TextControlVM;

            // The trimmed label is capped at 32 characters, and both the length field and the
            // written text come from that trimmed, capped string. A 40-character label is written
            // as its first 32 characters with length 32.
            ushort strLen = Convert.ToUInt16(deviceLabelControl.Value.Trim().Length);
            if (strLen > 32)
            {
                strLen = 32;
            }

            deviceLableLenProperty.Value = strLen.ToString();
            AddWriteArray(writeReadArray, deviceLableLenProperty);
            string devLabel = deviceLabelControl.Value.Trim().Substring(0, strLen);
            deviceLabelProperty.Value = devLabel;
            AddWriteArray(writeReadArray, deviceLabelProperty);
            // Runs after the general fields, so the strategy page entries follow them in
            // writeReadArray.
            AddSelectDimmingStrategy(writeReadArray);
            // ReadOnly is cleared on the three RDM fields before they are queued. The aux output
            // is considered only when the display mode is not 1, so the two are never both queued
            // here.
            if(DisplayMode == 1)
            {
                TextControlVM rdmUidControl = GetUserControlVM(rdmUidProperty.Name) as TextControlVM;
                rdmUidProperty.Value = rdmUidControl.Value;
                rdmUidProperty.ReadOnly = false;
                TextControlVM manufacureNameControl = GetUserControlVM(manufacureNameProperty.Name) as TextControlVM;
                manufacureNameProperty.Value = manufacureNameControl.Value;
                manufacureNameProperty.ReadOnly = false;
                TextControlVM deviceDescControl = GetUserControlVM(deviceDescProperty.Name) as TextControlVM;
                deviceDescProperty.Value = deviceDescControl.Value;
                deviceDescProperty.ReadOnly = false;
                AddWriteArray(writeReadArray, rdmUidProperty);
                AddWriteArray(writeReadArray, manufacureNameProperty);
                AddWriteArray(writeReadArray, deviceDescProperty);
            }
            else if(SupportEnableAuxFunction())
            {
                ComboControlVM auxControl = GetUserControlVM(auxOutputProperty.Name) as ComboControlVM;
                auxOutputProperty.Value = Convert.ToUInt32(auxControl.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty);
            }
        }

        /// <summary>
        /// Queues the values the RWBankInfo constructor read into ReadWriteArray, with no controls
        /// involved, in the same order as AddDriverWriteContent. Outside strategy 0, the channel-2
        /// curve and minimum go with the extra true argument.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            short DmxDrivingStrategyDesponValue = Convert.ToInt16(dimmingStrategyProperty.Value);
            AddWriteArray(ReadWriteArray, dimmingStrategyProperty);

            short DimmingCurveDesponValueCh1 = Convert.ToInt16(ch1CurveProperty.Value);
            AddWriteArray(ReadWriteArray, ch1CurveProperty);

            AddWriteArray(ReadWriteArray, ch1MinLevelProperty);

            if (DmxDrivingStrategyDesponValue == 0)
            {
                short DimmingCurveDesponValueCh2 = Convert.ToInt16(ch2CurveProperty.Value);
                AddWriteArray(ReadWriteArray, ch2CurveProperty);

                AddWriteArray(ReadWriteArray, ch2MinLevelProperty);
            }
            else
            {
                AddWriteArray(ReadWriteArray, ch2CurveProperty,true);
                AddWriteArray(ReadWriteArray, ch2MinLevelProperty,true);
            }
            if (SupportEnableNTC())
            {
                AddWriteArray(ReadWriteArray, ntcProperty);
            }

            AddWriteArray(ReadWriteArray, dmxAddressProperty);

            AddWriteArray(ReadWriteArray, outputResponseTimeProperty);

            // Caps the stored length at 32 before cutting. After a bank read, the length was set
            // from this same trimmed label, so Substring gets a length no longer than the text.
            short strLen = Convert.ToInt16(deviceLableLenProperty.Value);
            if (strLen > 32)
            {
                strLen = 32;
            }

            deviceLableLenProperty.Value = strLen.ToString();
            AddWriteArray(ReadWriteArray, deviceLableLenProperty);
            deviceLabelProperty.Value = deviceLabelProperty.Value.Trim().Substring(0, strLen);
            AddWriteArray(ReadWriteArray, deviceLabelProperty);
            AddSelectDimmingStrategy();
            // As in the control path, the RDM fields and the aux output are mutually exclusive,
            // chosen by DisplayMode.
            if(DisplayMode == 1)
            {
                AddWriteArray(ReadWriteArray, rdmUidProperty);
                AddWriteArray(ReadWriteArray, manufacureNameProperty);
                AddWriteArray(ReadWriteArray, deviceDescProperty);
            }
            else if(SupportEnableAuxFunction())
            {
                AddWriteArray(ReadWriteArray, auxOutputProperty);
            }
        }

        /// <summary>
        /// Returns false only when firmwareSapNumber equals this one string. SupportEnableNTC uses
        /// the same test, so aux and NTC support are always both on or both off.
        /// </summary>
        protected override bool SupportEnableAuxFunction()
        {
            return SettingControlBase.firmwareSapNumber.Value != "4529222000945";
        }

        protected override bool SupportEnableNTC()
        {
            return SettingControlBase.firmwareSapNumber.Value != "4529222000945";
        }
    }
}
