/*
 * Builds the settings controls for a two-channel DMX driver and turns them back into write
 * requests for the driver's memory. One constructor takes its values from a saved configuration
 * and the other from memory read off the driver. Both store every value as a string in a
 * HandleRWContent and then call the Init methods. These fill GeneralSettingCollection and the
 * three per-strategy dictionaries in SelectSettingCollection. On writing, AddDriverWriteContent
 * reads each edited value back through GetUserControlVM, converts percentages and colour
 * temperatures to raw levels, and appends the properties with AddWriteArray.
 * AddDriverWriteContentFromReadSetting appends the loaded values without reading the controls.
 */
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using static Ellatro.TouchSetting.Help.Configure;
using NfcReadWrite;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// The dimming strategy index, 0, 1 or 2, chooses which dictionary in SelectSettingCollection
    /// holds its page, and it decides which channel-2 cells are loaded and written.
    /// </summary>
    public class SettingControlDmx2Ch: SettingControl
    {
        /// <summary>
        /// Maps each DMX level 0–255, used as the index, to a colour temperature in kelvin between
        /// logical warmest and coolest. InitDMX rebuilds it, and LevelToCT and CTToLevel read it,
        /// so it must be built before they run.
        /// </summary>
        private int[] cctToLevelArray;

        /// <summary>
        /// Keys are the stored byte values of the Dimming Strategy cell.
        /// GetDriverTypeByDimmingStrategy inspects this dictionary itself.
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc = new Dictionary<string, string>()
        {
            {"0","DMX Dual Driver" },
            {"1","DMX Solo Driver" },
            {"2","DMX Tunable White Driver"}
        };

        private Dictionary<string, string> daisyChainDesc = new Dictionary<string, string>()
        {
            {"0","Auto-addressing mode" },
            {"1","Forwarding mode" },
            {"2","Manual mode" },
            {"3","Master mode" }
        };

        /// <summary>
        /// Each key matches the curve ID used by GetDimmingValueFromLevel and
        /// GetLevelFromDimmingValue: 1 gamma, 2 logarithmic, 3 square, and 0 (or any other ID)
        /// linear.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>()
        {
            {"0","Linear" },
            {"1","Gamma" },
            {"2","Logarithmic" },
            {"3","Square" }
        };

        /// <summary>
        /// Values are fade times in milliseconds, and the stored register holds milliseconds
        /// divided by 5. The selection uses the zero-based position of a value, not its key. For
        /// example, "100" sits at position 2 and is stored as 20.
        /// </summary>
        private Dictionary<string, string> fadeTimeCollection = new Dictionary<string, string>()
        {
            { "1","0"},
            { "2","50"},
            { "3","100"},
            { "4","150"},
            { "5","200"},
            { "6","250"},
            { "7","300"},
            { "8","350"},
            { "9","400"},
            { "10","450"},
            { "11","500"},
            { "12","550"},
            { "13","600"},
            { "14","650"},
            { "15","700"},
            { "16","800"},
            { "17","900"},
            { "18","1000"},
            { "19","1200"},
            { "20","1500"},
            { "21","2000"},
            { "22","2800"},
            { "23","4000"},
            { "24","5750"},
            { "25","8000"},
            { "26","11250"},
            { "27","16000"},
            { "28","22750"},
            { "29","32000"},
            { "30","45250"},
            { "31","64000"},
            { "32","90000"}
        };

        /// <summary>
        /// Each HandleRWContent names one cell in bank 2 by byte address and length. Its Value is
        /// always kept as a string, and "byte" cells are 1 byte long while "ushort" cells are 2.
        /// </summary>
        private HandleRWContent dimmingStrategyProperty = new HandleRWContent()
        {
            Name = "Dimming Strategy",
            BankNo = 2,
            Address = 2,
            Length = 1,
            Type = "byte"
        };

        /// <summary>
        /// The channel-1 curve sits at 18 and the channel-2 curve at 34, and the minimum levels at
        /// 16 and 32. Each channel-2 cell is 16 bytes above its channel-1 cell.
        /// </summary>
        private HandleRWContent ch1CurveProperty = new HandleRWContent()
        {
            Name = "CH1 Dimming Curve",
            BankNo = 2,
            Address = 18,
            Length = 1,
            Type = "byte"
        };
        private HandleRWContent ch2CurveProperty = new HandleRWContent() { Name = "CH2 Dimming Curve", BankNo = 2, Address = 34, Length = 1, Type = "byte" };
        private HandleRWContent ch1MinLevelProperty = new HandleRWContent()
        {
            Name = "CH1 Minimum Level",
            BankNo = 2,
            Address = 16,
            Length = 1,
            Type = "byte"
        };
        private HandleRWContent ch2MinLevelProperty = new HandleRWContent() { Name = "CH2 Minimum Level", BankNo = 2, Address = 32, Length = 1, Type = "byte" };

        /// <summary>
        /// The stored start address is written as the control value minus one.
        /// </summary>
        private HandleRWContent dmxAddressProperty = new HandleRWContent()
        {
            Name = "DMX Start Address",
            BankNo = 2,
            Address = 62,
            Length = 2,
            Type = "ushort"
        };

        /// <summary>
        /// Power-on levels are stored as raw levels 0–255. They are shown as a percentage through
        /// the channel-1 curve or, for channel 2 under strategy 2, as a colour temperature.
        /// </summary>
        private HandleRWContent ch1PowerOnLevelProperty = new HandleRWContent { Name = "CH1 Dmx Power On Level", BankNo = 2, Address = 51, Length = 1, Type = "byte" };
        private HandleRWContent ch2PowerOnLevelProperty = new HandleRWContent { Name = "CH2 Dmx Power On Level", BankNo = 2, Address = 52, Length = 1, Type = "byte" };
        /// <summary>
        /// A failure level only takes effect in the display when its failure action is nonzero.
        /// With action 0 the control shows "Hold" instead.
        /// </summary>
        private HandleRWContent ch1FailureLevelProperty = new HandleRWContent() { Name = "CH1 Dmx Failure Level", BankNo = 2, Address = 68, Length = 1, Type = "byte" };
        private HandleRWContent ch2FailureLevelProperty = new HandleRWContent() { Name = "CH2 Dmx Failure Level", BankNo = 2, Address = 69, Length = 1, Type = "byte" };
        /// <summary>
        /// Failure action 0 is shown and written as "Hold". Entering a level writes 1.
        /// </summary>
        private HandleRWContent ch1FailureActionProperty = new HandleRWContent() { Name = "CH1 Dmx Failure Action", BankNo = 2, Address = 66, Length = 1, Type = "byte" };
        private HandleRWContent ch2FailureActionProperty = new HandleRWContent() { Name = "CH2 Dmx Failure Action", BankNo = 2, Address = 67, Length = 1, Type = "byte" };

        /// <summary>
        /// Six raw bytes, shown as space-separated two-digit hex pairs.
        /// </summary>
        private HandleRWContent rdmUidProperty = new HandleRWContent() { Name = "RDM UID", BankNo = 2, Address = 56, Length = 6, Type = "byte array", ReadOnly = true };
        /// <summary>
        /// The manufacture name is 16 bytes at 144 and the device description 16 bytes at 128.
        /// AddDriverWriteContent clears ReadOnly on both only in display mode 1.
        /// </summary>
        private HandleRWContent manufacureNameProperty = new HandleRWContent() { Name = "Manufacture Name", BankNo = 2, Address = 144, Length = 16, Type = "string",ReadOnly = true };
        private HandleRWContent deviceDescProperty = new HandleRWContent() { Name = "Device Desc", BankNo = 2, Address = 128, Length = 16, Type = "string", ReadOnly = true };

        /// <summary>
        /// A 32-byte string at 80, shown and edited through the "Device Label" control.
        /// </summary>
        private HandleRWContent deviceLabelProperty = new HandleRWContent() { Name = "Device Label", BankNo = 2, Address = 80, Length = 32, Type = "string", ReadOnly = true };

        //BitControl
        private HandleRWContent bitControlProperty = new HandleRWContent() { Name = "Network Resolution", BankNo = 2, Address = 112, Length = 1, Type = "byte" };
        /// <summary>
        /// Stored in milliseconds, while the control shows whole seconds from 1 to 65.
        /// </summary>
        private HandleRWContent failureDelayTimeProperty = new HandleRWContent() { Name = "Failure delay time", BankNo = 2, Address = 70, Length = 2, Type = "ushort" };

        //OutputResponseTime
        private HandleRWContent outputResponseTime = new HandleRWContent() { Name = "Fade Time", BankNo = 2, Address = 54, Length = 2, Type = "ushort" };

        #region Init Part

        /// <summary>
        /// Loads every value by property Name from the saved configuration, then builds the
        /// controls in the same order as the driver-memory constructor.
        /// </summary>
        public SettingControlDmx2Ch(ConfigureReadWrite configureReadWrite):base(configureReadWrite,false)
        {
            // The strategy is loaded first because it decides which channel-2 values are loaded
            // below.
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            // Channel 2 values are loaded from a saved configuration for the dual driver
            // strategy. Tunable white loads only the channel 2 power-on and failure values.
            // For the solo strategy they keep their default values.
            if (dimmingStrategyProperty.Value == "0")
            {
                ch2CurveProperty.Value = GetConfigureValue(configureReadWrite, ch2CurveProperty.Name);
                ch2MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2MinLevelProperty.Name);
                ch2PowerOnLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2PowerOnLevelProperty.Name);
                ch2FailureLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2FailureLevelProperty.Name);
                ch2FailureActionProperty.Value = GetConfigureValue(configureReadWrite, ch2FailureActionProperty.Name);
            }
            else if (dimmingStrategyProperty.Value == "2")
            {
                ch2PowerOnLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2PowerOnLevelProperty.Name);
                ch2FailureLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2FailureLevelProperty.Name);
                ch2FailureActionProperty.Value = GetConfigureValue(configureReadWrite, ch2FailureActionProperty.Name);
            }

            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);

            // The NTC and CCT values are loaded for every strategy, because InitDMX builds
            // cctToLevelArray from the logical warmest and coolest values.
            ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);
            physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
            physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);
            logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
            logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);

            ch1PowerOnLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1PowerOnLevelProperty.Name);
            ch1FailureLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1FailureLevelProperty.Name);
            ch1FailureActionProperty.Value = GetConfigureValue(configureReadWrite, ch1FailureActionProperty.Name);
            failureDelayTimeProperty.Value = GetConfigureValue(configureReadWrite, failureDelayTimeProperty.Name);

            dmxAddressProperty.Value = GetConfigureValue(configureReadWrite, dmxAddressProperty.Name);
            bitControlProperty.Value = GetConfigureValue(configureReadWrite, bitControlProperty.Name);
            outputResponseTime.Value = GetConfigureValue(configureReadWrite, outputResponseTime.Name);

            // A "DmxMode" setting of 1 adds the RDM UID, manufacture name and device description.
            // Only in that mode are these three loaded from the configuration.
            DisplayMode = GetDisplayMode("DmxMode", 0);
            if (DisplayMode == 1)
            {
                rdmUidProperty.Value = GetConfigureValue(configureReadWrite, rdmUidProperty.Name);
                manufacureNameProperty.Value = GetConfigureValue(configureReadWrite, manufacureNameProperty.Name);
                deviceDescProperty.Value = GetConfigureValue(configureReadWrite, deviceDescProperty.Name);
            }
            // The aux output value is kept as text. AddDriverWriteContent later replaces it with
            // the selected index of the aux combo.
            var auxOutputValue = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
            auxOutputProperty.Value = auxOutputValue.ToString();

            // Holds one dictionary per strategy index 0–2. These must exist before
            // InitSelectDriverParameter adds to them.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[3] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };

            var deviceLabelValue = GetConfigureValue(configureReadWrite, deviceLabelProperty.Name);
            deviceLabelProperty.Value = deviceLabelValue;

            // Must run before InitSelectDriverParameter(2), which reads cctToLevelArray through
            // LevelToCT, and InitDMX builds that array.
            InitDMX();

            if (DisplayMode == 1)
            {
                InitRdmUid();
                InitDirverDesc();
            }
            // A page is built for every strategy up front. DimmingStrategy_SelectionChanged then
            // only rebuilds the general controls.
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitFadeTime();
        }

        /// <summary>
        /// Fills all 256 entries from CalCTValue. Index 0 holds the logical warmest value and index
        /// 255 the coolest.
        /// </summary>
        private void InitCCTTOLevelArray()
        {
            int warm = Convert.ToInt32(logicalWarmestProperty.Value);
            int cool = Convert.ToInt32(logicalCoolestProperty.Value);

            cctToLevelArray = new int[256];

            for (int index = 0; index < cctToLevelArray.Length; index++)
            {
                cctToLevelArray[index] = CalCTValue(index);
            }
        }

        /// <summary>
        /// Reads each cell straight from the driver's memory image. Numbers become strings, and the
        /// RDM UID becomes hex text.
        /// </summary>
        public SettingControlDmx2Ch(RWBankInfo rwBankInfo):base(rwBankInfo,false)
        {
            byte dimmingstrategy = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // A byte is never below 0, so this check only replaces values above 3 with 0.
            if (dimmingstrategy < 0 || dimmingstrategy > 3)
                dimmingstrategy = 0;
            dimmingStrategyProperty.Value = dimmingstrategy.ToString();

            byte cuverIndex = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            // Any value above the curve count, 4, is replaced by 0, which is linear.
            if (cuverIndex > (curveCollection.Count))
                cuverIndex = 0;
            ch1CurveProperty.Value = cuverIndex.ToString();
            
            // Unlike the configuration constructor, this one reads the channel-2 curve, minimum
            // level, power-on and failure values whatever the strategy.
            byte cuverIndex2 = rwBankInfo.ReadByteValue(ch2CurveProperty.BankNo, ch2CurveProperty.Address);
            if (cuverIndex2 > (curveCollection.Count))
                cuverIndex2 = 0;
            ch2CurveProperty.Value = cuverIndex2.ToString();

            byte minlevelCh1 = rwBankInfo.ReadByteValue(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            ch1MinLevelProperty.Value = minlevelCh1.ToString();
            byte minlevelCh2 = rwBankInfo.ReadByteValue(ch2MinLevelProperty.BankNo, ch2MinLevelProperty.Address);
            ch2MinLevelProperty.Value = minlevelCh2.ToString();

            ushort physicalWarmestValue = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            physicalWarmestProperty.Value = physicalWarmestValue.ToString();

            ushort physicalCoolestValue = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = physicalCoolestValue.ToString();

            ushort logicalWarmestValue = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = logicalWarmestValue.ToString();

            ushort logicalCoolestValue = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = logicalCoolestValue.ToString();

            // Power-on and failure values stay as raw levels here. InitPowerOnLevel and
            // InitSystemFailureLevel convert them for display.
            byte powerOnTimeCH1 = rwBankInfo.ReadByteValue(ch1PowerOnLevelProperty.BankNo, ch1PowerOnLevelProperty.Address);
            ch1PowerOnLevelProperty.Value = powerOnTimeCH1.ToString();
            byte powerOnTimeCH2 = rwBankInfo.ReadByteValue(ch2PowerOnLevelProperty.BankNo, ch2PowerOnLevelProperty.Address);
            ch2PowerOnLevelProperty.Value = powerOnTimeCH2.ToString();

            byte sysFailureLevelCH1 = rwBankInfo.ReadByteValue(ch1FailureLevelProperty.BankNo, ch1FailureLevelProperty.Address);
            ch1FailureLevelProperty.Value = sysFailureLevelCH1.ToString();
            byte sysFailureLevelCH2 = rwBankInfo.ReadByteValue(ch2FailureLevelProperty.BankNo, ch2FailureLevelProperty.Address);
            ch2FailureLevelProperty.Value = sysFailureLevelCH2.ToString();
            byte sysFailureActionCH1 = rwBankInfo.ReadByteValue(ch1FailureActionProperty.BankNo, ch1FailureActionProperty.Address);
            ch1FailureActionProperty.Value = sysFailureActionCH1.ToString();
            byte sysFailureActionCH2 = rwBankInfo.ReadByteValue(ch2FailureActionProperty.BankNo, ch2FailureActionProperty.Address);
            ch2FailureActionProperty.Value = sysFailureActionCH2.ToString();

            ntcProperty.Value = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address).ToString();
            bitControlProperty.Value = rwBankInfo.ReadByteValue(bitControlProperty.BankNo, bitControlProperty.Address).ToString();
            failureDelayTimeProperty.Value = rwBankInfo.ReadUInt16Value(failureDelayTimeProperty.BankNo, failureDelayTimeProperty.Address).ToString();

            // The raw stored start address is kept as it is. The write path stores the control
            // value minus one.
            dmxAddressProperty.Value = rwBankInfo.ReadUInt16Value(dmxAddressProperty.BankNo, dmxAddressProperty.Address).ToString();
            
            
            outputResponseTime.Value = rwBankInfo.ReadUInt16Value(outputResponseTime.BankNo, outputResponseTime.Address).ToString();

            var auxOutputValue = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxOutputValue.ToString();

            SelectSettingCollection = new Dictionary<string, ControlCollection>[3] { new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>(), new Dictionary<string, ControlCollection>() };

            var deviceLabelValue = rwBankInfo.ReadStringValue(deviceLabelProperty.BankNo, deviceLabelProperty.Address, deviceLabelProperty.Length); ;
            deviceLabelProperty.Value = deviceLabelValue;

            InitDMX();

            // The UID, manufacture name and description are always read here, though their
            // controls appear only in display mode 1. For example, bytes 0x01 and 0xAB become "01
            // AB ", with a trailing space.
            var uidValue = rwBankInfo.ReadByteArrayValue(rdmUidProperty.BankNo, rdmUidProperty.Address, rdmUidProperty.Length);
            StringBuilder sb = new StringBuilder();
            foreach (var uid in uidValue)
            {
                sb.Append(string.Format("{0:X2} ", uid));
            }
            rdmUidProperty.Value = sb.ToString();
            manufacureNameProperty.Value = rwBankInfo.ReadStringValue(manufacureNameProperty.BankNo, manufacureNameProperty.Address, manufacureNameProperty.Length); ;
            deviceDescProperty.Value = rwBankInfo.ReadStringValue(deviceDescProperty.BankNo, deviceDescProperty.Address, deviceDescProperty.Length); ;

            // DisplayMode is set only after all the reads, just before the general RDM controls
            // that depend on it.
            DisplayMode = GetDisplayMode("DmxMode", 0);
            if (DisplayMode == 1)
            {
                InitRdmUid();
                InitDirverDesc();
            }

            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitFadeTime();
        }

        #endregion

        #region Event

        // When the dimming startegy is changing, all the setting option is updated
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The dimming strategy index is the combo's selected index, so items 0, 1 and 2 must
            // stay in the same order as dimmingStrategyDesc.
            var selectvalue = sender as ComboBox;
            // Nothing changes unless a handler is attached to UpdateSettingIconEvent. In that case
            // SelectIndex and the stored strategy stay as they were.
            if (UpdateSettingIconEvent != null)
            {               
                SelectIndex = selectvalue.SelectedIndex;
                dimmingStrategyProperty.Value = SelectIndex.ToString();
                // Only the general controls are cleared and rebuilt from the stored values. The
                // per-strategy pages in SelectSettingCollection are kept as the constructor built
                // them.
                GeneralSettingCollection.Clear();

                InitDMX();
                if (DisplayMode == 1)
                {
                    InitRdmUid();
                    InitDirverDesc();
                }
                InitFadeTime();

                // Called last, so listeners see the rebuilt general controls.
                this.UpdateSettingIconEvent();
            }
        }

        #endregion

        #region Function

        /// <summary>
        /// Decides only from the dimmingStrategyDesc dictionary, not from the current selection.
        /// With the field as initialised (three entries, the first "DMX Dual Driver"), the result
        /// is DMX. A null dictionary, 1 or 2 entries, any other count or another first value gives
        /// Uncertain.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (dimmingStrategyDesc == null || dimmingStrategyDesc.Count == 1 || dimmingStrategyDesc.Count == 2)
                return DriverTypeByDimmingStrategy.Uncertain;
            if (dimmingStrategyDesc.Count == 3)
            {
              if (dimmingStrategyDesc.Values.ToList()[0].Equals("DMX Dual Driver"))
                    return DriverTypeByDimmingStrategy.DMX;
            }
            return DriverTypeByDimmingStrategy.Uncertain;
        }

        

        /// <summary>
        /// Both MaxValue and MinValue are "6", matching the six bytes of the RDM UID cell. The key
        /// "RDM UID" equals the property Name that AddDriverWriteContent passes to
        /// GetUserControlVM.
        /// </summary>
        private void InitRdmUid()
        {
            TextControl tc = null;
            TextControlParamter rdmUid = new TextControlParamter()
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

            ControlCollection cControlRdmUid = CreatTextControlCollection(rdmUid, out tc);
            GeneralSettingCollection.Add("RDM UID", cControlRdmUid);
        }

        /// <summary>
        /// Both text fields accept 1 to 16 characters, the length of their 16-byte string cells.
        /// </summary>
        private void InitDirverDesc()
        {
            TextControl tc1 = null;
            TextControlParamter driverManufacture = new TextControlParamter()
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
            
            ControlCollection cControlManufacture = CreatTextControlCollection(driverManufacture, out tc1);

            TextControl tc2 = null;
            TextControlParamter deviceDesc = new TextControlParamter()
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
            
            // Passing the first collection in appends the device-description field to it, so both
            // fields live under the single key "Manufacture Name".
            cControlManufacture = CreatTextControlCollection(deviceDesc, out tc2, cControlManufacture);
            GeneralSettingCollection.Add("Manufacture Name", cControlManufacture);
        }

        
        /// <summary>
        /// The first CreatComboControlCollection call runs before any option list is set. The
        /// collection that is stored comes from the second call.
        /// </summary>
        private void SetBitControlPropertyIcon(int selectIndex)
        {
            ComboControlParamter bitControl = new ComboControlParamter()
            {
                KeyName = "Network Resolution",
                DisplayLabel = "Bit Control"
            };

            ComboControl resolutionIcon = null;

            ControlCollection cControlResolution = CreatComboControlCollection(bitControl, out resolutionIcon);

            // Strategy 2 offers only "8 Bit" at index 0, and AddSelectDimmingStrategy always
            // writes 1 for it.
            if (selectIndex == 2)
            {
                bitControl.DriverCollection = new Dictionary<string, string>() { { "0", "8 Bit" } };
                bitControl.Select = 0;
            }
            else
            {
                // For strategies 0 and 1 the option index is the stored value, so 16 Bit is 0 and
                // 8 Bit is 1. This matches the write path, which stores SELECT_INDEX.
                bitControl.DriverCollection = new Dictionary<string, string>() { { "0", "16 Bit" }, { "1", "8 Bit" } };

                // Stored 0 selects 16 Bit, and any nonzero value selects 8 Bit.
                int bitControlValue = Convert.ToInt32(bitControlProperty.Value);
                if (bitControlValue == 0)
                    bitControl.Select = 0;
                else
                    bitControl.Select = 1;
            }

            ControlCollection cControlResolution1 = CreatComboControlCollection(bitControl, out resolutionIcon);

            SelectSettingCollection[selectIndex].Add("Network Resolution", cControlResolution1);
        }

        /// <summary>
        /// Shows the channel-1 power-on level as a percentage from 0.0 to 100.0. For strategy 2 it
        /// adds a channel-2 colour temperature field to the same collection.
        /// </summary>
        private void InitPowerOnLevel(int selectIndex)
        {
            TextControl powerontime = null;
            TextControlParamter powerOnTime = new TextControlParamter()
            {
                MaxValue = Convert.ToInt32(100).ToString("0.0"),
                MinValue = Convert.ToInt32(0).ToString("0.0"),
                KeyName = "CH1 Dmx Power On Level",
                DisplayLabel = "Power On",
                DisplayContent = "Level",
                Check = true,
                type = typeof(double),
                Unit = "%"
            };

            // The channel-1 curve converts the level for every strategy, because under strategies
            // 1 and 2 only the channel-1 curve is shown.
            int curveId = Convert.ToInt32(ch1CurveProperty.Value);
            byte level = Convert.ToByte(ch1PowerOnLevelProperty.Value);
            double percent = GetDimmingValueFromLevel(level, curveId);

            powerOnTime.Value = percent.ToString("0.0");


            ControlCollection cControlPowerOnTime = CreatTextControlCollection(powerOnTime, out powerontime);

            if (selectIndex == 2)
            {
                TextControl powerontime2 = null;

                powerOnTime = new TextControlParamter();
                // Uses cctToLevelArray, so InitDMX must already have run. For example, with
                // logical 2700–6500 K, level 255 shows 6500.
                powerOnTime.Value = LevelToCT(Convert.ToInt32(ch2PowerOnLevelProperty.Value)).ToString();
                // The field range is 1500–6500 K whatever the logical warmest and coolest values
                // are.
                powerOnTime.MaxValue = Convert.ToInt32(6500).ToString();
                powerOnTime.MinValue = Convert.ToInt32(1500).ToString();
                powerOnTime.KeyName = "CH2 Dmx Power On Level";
                powerOnTime.Unit = "K";
                powerOnTime.DisplayContent = "CT";
                powerOnTime.type = typeof(int);
                powerOnTime.Check = true;

                cControlPowerOnTime = CreatTextControlCollection(powerOnTime, out powerontime2, cControlPowerOnTime);
            }

            // This key is not a property Name. AddSelectDimmingStrategy looks up the two fields by
            // their KeyNames, "CH1 Dmx Power On Level" and "CH2 Dmx Power On Level".
            SelectSettingCollection[selectIndex].Add("Dmx Power On Level", cControlPowerOnTime);
        }

        /// <summary>
        /// An editable combo that offers "Hold" or accepts a typed percentage. For strategy 2 it
        /// adds a channel-2 combo that takes a colour temperature instead.
        /// </summary>
        private void InitSystemFailureLevel(int selectIndex)
        {
            ComboControl failurelevel = null;
            ComboControlParamter failureLevel = new ComboControlParamter()
            {
                MaxValue = "100",
                MinValue = "0",
                KeyName = this.ch1FailureLevelProperty.Name,
                DisplayLabel = "Failure",
                DisplayContent = "Level",
                IgnoreError = new string[] { "Hold" },
                IsEditable = true,
                Unit = "%",
                type = typeof(double),
                DriverCollection = new Dictionary<string, string>() { { "0", "Hold" } }
            };

            int curveId = Convert.ToInt32(ch1CurveProperty.Value);
            byte level = Convert.ToByte(ch1FailureLevelProperty.Value);
            double percent = GetDimmingValueFromLevel(level, curveId);

            // A failure action of 0 shows "Hold" whatever the stored level is. Any other action
            // shows the level converted through the channel-1 curve.
            int selectvalue = Convert.ToInt32(ch1FailureActionProperty.Value);
            if (selectvalue == 0)
                failureLevel.Value = "Hold";
            else
                failureLevel.Value = percent.ToString("0.0");

            ControlCollection cControlFailureLevel = CreatComboControlCollection(failureLevel, out failurelevel);

            if (selectIndex == 2)
            {
                ComboControl failurelevel2 = null;
                failureLevel = new ComboControlParamter()
                {
                    MaxValue = "6500",
                    MinValue = "1500",
                    KeyName = this.ch2FailureLevelProperty.Name,
                    DisplayContent = "CT",
                    IgnoreError = new string[] { "Hold" },
                    IsEditable = true,
                    Unit = "K",
                    type = typeof(int),
                    DriverCollection = new Dictionary<string, string>() { { "0", "Hold" } }
                };

                // Same rule for channel 2. A nonzero action shows the stored level converted to
                // kelvin through cctToLevelArray.
                var selectvalue2 = Convert.ToInt32(ch2FailureActionProperty.Value);
                if (selectvalue2 == 0)
                    failureLevel.Value = "Hold";
                else
                    failureLevel.Value = LevelToCT(Convert.ToInt32(ch2FailureLevelProperty.Value)).ToString();


                cControlFailureLevel = CreatComboControlCollection(failureLevel, out failurelevel2, cControlFailureLevel);
            }

            SelectSettingCollection[selectIndex].Add("Dmx Failure Level", cControlFailureLevel);
        }
        
        /// <summary>
        /// Spreads levels linearly between logical warmest and coolest, using integer division that
        /// truncates. For example, warm 2700 and cool 6500 at index 128 give 128*3800/255 = 1907,
        /// so the result is 4607 K.
        /// </summary>
        private int CalCTValue(int index)
        {
            int warm = Convert.ToInt32(logicalWarmestProperty.Value);
            int cool = Convert.ToInt32(logicalCoolestProperty.Value);
            // The end points are returned exactly so that level 0 and level 255 hit the configured
            // limits without rounding.
            if (index >= 255)
                return cool;
            else if (index == 0)
                return warm;
            else
            {
                int valueOfBlock = ((index * (cool - warm)) / 255);
                return warm + valueOfBlock;
            }
        }

        /// <summary>
        /// The level must be 0–255, or the array index fails.
        /// </summary>
        private int LevelToCT(int level)
        {
            return cctToLevelArray[level];
        }

        /// <summary>
        /// Finds the level for a colour temperature by scanning cctToLevelArray upward, and returns
        /// the actual temperature at that level through ct. An exact match returns the first equal
        /// index. Otherwise the result rounds down to the entry below. For example, with 2700–6500
        /// K, 4000 falls between 3996 (index 87) and 4011 (index 88), so it returns 87 with ct
        /// 3996.
        /// </summary>
        private int CTToLevel(int ctValue,out int ct)
        {
            for(int index = 0; index < cctToLevelArray.Length; index++)
            {
                if (ctValue == cctToLevelArray[index])
                {
                    ct = ctValue;
                    return index;
                }
                else if (ctValue < cctToLevelArray[index])
                {
                    // A value below the warmest entry clamps to level 0 and that entry's
                    // temperature.
                    if(index == 0)
                    {
                        ct = cctToLevelArray[index];
                        return 0;
                    }
                    ct = cctToLevelArray[index - 1];
                    return index - 1;
                }
            }
            // A value above every entry clamps to level 255.
            ct = cctToLevelArray[255];
            return 255;
        }

        /// <summary>
        /// Initial the settings for specific Driver.
        /// </summary>
        /// <param name="selectIndex">Select of DimmingStratey.</param>
        private void InitSelectDriverParameter(int selectIndex)
        {
            // Every page starts with the bit-resolution combo. The CCT control follows for
            // strategy 2 only, then the power-on, failure-level and failure-delay controls, all
            // added to SelectSettingCollection[selectIndex].
            this.SetBitControlPropertyIcon(selectIndex);
            switch (selectIndex)
            {
                case 2:
                    InitCCTIcon(selectIndex,true);
                    break;
                    
            }
            
            this.InitPowerOnLevel(selectIndex);

            this.InitSystemFailureLevel(selectIndex);

            InitFalilureDelayTime(selectIndex);
        }

        private void InitFadeTime()
        {
            // The register holds milliseconds divided by 5. For example, 20 becomes "100".
            var fadeTimeValue = (Convert.ToUInt16(outputResponseTime.Value) * 5).ToString();

            // Finds the zero-based position of that millisecond string. A stored value missing
            // from the table gives -1, so no item is selected.
            var selectedIndex = fadeTimeCollection.Values.ToList().IndexOf(fadeTimeValue);

            ComboControlParamter fadeTime = new ComboControlParamter()
            {
                Value = fadeTimeValue,
                Select = selectedIndex,
                DriverCollection = fadeTimeCollection,
                KeyName = "Fade Time",
                Unit = "ms",
                DisplayLabel = "Fade Time"
            };

            ComboControl fadeTimeIcon = null;

            ControlCollection cControFadeTime = CreatComboControlCollection(fadeTime, out fadeTimeIcon);

            GeneralSettingCollection.Add("Fade Time", cControFadeTime);
        }

        /// <summary>
        /// Converts the stored milliseconds to seconds and clamps them to 1–65. For example, 5000
        /// gives 5, 0 gives 1 and 65535 gives 65.
        /// </summary>
        private void InitFalilureDelayTime(int selectIndex)
        {
            NumberUpDownControl level = null;
            decimal delayTimeValue = Convert.ToDecimal(failureDelayTimeProperty.Value);
            double actualDelayTime = Convert.ToDouble((delayTimeValue).ToString("0.0")) / 1000;
           
            if (actualDelayTime < 1)
                actualDelayTime = 1;
            else if (actualDelayTime > 65)
                actualDelayTime = 65;

            NumberControlParameter failureDelayTime = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(actualDelayTime),
                MaxValue = Convert.ToDecimal(65),
                MinValue = Convert.ToDecimal(1),
                KeyName = failureDelayTimeProperty.Name,
                DisplayLabel = "Failure Delay Time",
                Unit = "s"
            };

            ControlCollection cControlDelayTime = CreatNumberControlCollection(failureDelayTime, out level);

            SelectSettingCollection[selectIndex].Add(failureDelayTimeProperty.Name, cControlDelayTime);
        }

        /// <summary>
        /// Rebuilds the general controls from the stored values. Strategy 0 gets separate curve and
        /// minimum-level controls for each channel, while the other strategies share one of each
        /// driven by channel 1.
        /// </summary>
        private void InitDMX()
        {
            int dimState = Convert.ToInt32(dimmingStrategyProperty.Value);

            SetDriverTypePropertyIcon(dimState, dimmingStrategyDesc);
            // Only strategy 0 shows both channels' curves and minimum levels.
            // AddDriverWriteContent writes the channel-2 pair only in that case as well.
            if (dimState == 0)
            {
                int ch1CurveIndex = Convert.ToInt32(ch1CurveProperty.Value);
                SetCurvePropertyIcon1(ch1CurveIndex, curveCollection);

                int ch2CurveIndex = Convert.ToInt32(ch2CurveProperty.Value);
                SetCurvePropertyIcon2(ch2CurveIndex, curveCollection);

                byte minLevelCh1 = Convert.ToByte(ch1MinLevelProperty.Value);
                double minValueCh1 = GetDimmingValueFromLevel(minLevelCh1, ch1CurveIndex);
                // A converted minimum just under 0.1 % is raised to 0.1, the lowest value passed
                // to the control along with 100.
                if (minValueCh1 < 0.1 && minValueCh1 > 0.099)
                    minValueCh1 = 0.1;
                SetMinLevelPropertyIcon1(Convert.ToDecimal(minValueCh1), Convert.ToDecimal(100), Convert.ToDecimal(0.1));

                byte minLevelCh2 = Convert.ToByte(ch2MinLevelProperty.Value);
                double minValueCh2 = GetDimmingValueFromLevel(minLevelCh2, ch2CurveIndex);
                if (minValueCh2 < 0.1 && minValueCh2 > 0.099)
                    minValueCh2 = 0.1;
                SetMinLevelPropertyIcon2(Convert.ToDecimal(minValueCh2), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                int curveIndex = Convert.ToInt32(ch1CurveProperty.Value);
                SetCurvePropertyIcon(curveIndex, curveCollection);

                byte minLevel = Convert.ToByte(ch1MinLevelProperty.Value);
                double minValue = GetDimmingValueFromLevel(minLevel, curveIndex);
                if (minValue < 0.1 && minValue > 0.099)
                    minValue = 0.1;
                SetMinLevelPropertyIcon(Convert.ToDecimal(minValue), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }

            // The NTC value must be numeric text, because it is converted to decimal here.
            SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));

            // The aux control is added only when SupportEnableAuxFunction allows it.
            // AddDriverWriteContent writes the aux cell under the same condition, and only outside
            // display mode 1.
            if (SupportEnableAuxFunction())
                EnableAux();

            ushort startAddress = Convert.ToUInt16(dmxAddressProperty.Value);
            SetDmxStartAddressIcon(Convert.ToDecimal(dmxAddressProperty.Value));
            SetDmxDeviceLabelIcon(deviceLabelProperty.Value);

            // Rebuilding here keeps cctToLevelArray in step with the current logical warmest and
            // coolest values. LevelToCT and CTToLevel rely on it afterwards.
            InitCCTTOLevelArray();
            InitCurrent();
        }

        #endregion

        #region

        /// <summary>
        /// Converts a percentage to a level through the channel-1 curve. It also returns, through
        /// actualPercent, the percentage that level really produces, so the control can show the
        /// value the driver will use. With enableZero, 0 % maps straight to level 0 and 0 % without
        /// a curve lookup.
        /// </summary>
        private int CalLevelFromPercent(double percent,out double actualPercent, bool enableZero = true)
        {
            int curveIndex = Convert.ToInt32(ch1CurveProperty.Value);
            if (enableZero)
            {
                if (percent == 0)
                {
                    actualPercent = 0;
                    return 0;
                }
            }
            // The level-to-percent round trip snaps the entry to the nearest value the curve can
            // represent.
            int result = GetLevelFromDimmingValue(percent, curveIndex);
            actualPercent = GetDimmingValueFromLevel(result, curveIndex);
            return result;
        }

        /// <summary>
        /// Reads the power-on, failure and delay controls for the current SelectIndex, converts
        /// them to raw values and appends the matching cells. Snapped values are written back into
        /// the controls.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            // Set to 255 before the strategy-specific cells are appended.
            soloDisable = 255;

            var powerOnTime = (TextControlVM)this.GetUserControlVM(ch1PowerOnLevelProperty.Name);
            var failureTime = (ComboControlVM)this.GetUserControlVM(ch1FailureLevelProperty.Name);

            double actualPercent;

            int levelPower = CalLevelFromPercent(Convert.ToDouble(powerOnTime.Value), out actualPercent); ;
            ch1PowerOnLevelProperty.Value = levelPower.ToString();
            powerOnTime.Value = actualPercent.ToString("0.0");

            // "Hold" stores failure action 0 and leaves the channel-1 failure level as it was. Any
            // other entry must parse as a number and stores action 1 with its converted level.
            if (failureTime.Value.Equals("Hold"))
                ch1FailureActionProperty.Value = Convert.ToInt32(0).ToString();
            else
            {
                ch1FailureActionProperty.Value = Convert.ToInt32(1).ToString();
                int levelFailure = CalLevelFromPercent(Convert.ToDouble(failureTime.Value), out actualPercent);
                ch1FailureLevelProperty.Value = levelFailure.ToString();
                failureTime.Value = actualPercent.ToString("0.0");
            }

            // Strategies 0 and 1 drive both outputs alike, so the channel-2 power-on and failure
            // cells are copies of channel 1. Strategy 2 takes channel 2 from the colour
            // temperature controls.
            switch (SelectIndex)
            {
                case 0:
                case 1:
                    {
                        // Under strategies 0 and 1 the four CCT cells are appended with true and
                        // keep their loaded values. Under strategy 2 they are taken from the CCT
                        // control and appended with false.
                        AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                        AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalWarmestProperty, true);

                        AddWriteArray(writeReadArray, ch1PowerOnLevelProperty, false);
                        ch2PowerOnLevelProperty.Value = ch1PowerOnLevelProperty.Value;
                        AddWriteArray(writeReadArray, ch2PowerOnLevelProperty, false);

                        AddWriteArray(writeReadArray, ch1FailureActionProperty, false);
                        ch2FailureLevelProperty.Value = ch1FailureLevelProperty.Value;
                        AddWriteArray(writeReadArray, ch2FailureLevelProperty, false);

                        AddWriteArray(writeReadArray, ch1FailureLevelProperty, false);
                        AddWriteArray(writeReadArray, ch1FailureActionProperty, false);
                        ch2FailureActionProperty.Value = ch1FailureActionProperty.Value;
                        AddWriteArray(writeReadArray, ch2FailureActionProperty, false);

                        // For strategies 0 and 1, the combo's selected index is the stored
                        // resolution: 0 for 16 Bit and 1 for 8 Bit.
                        var bitControl = (ComboControlVM)this.GetUserControlVM(bitControlProperty.Name);
                        bitControlProperty.Value = bitControl.SELECT_INDEX.ToString();
                        AddWriteArray(writeReadArray, bitControlProperty, false);

                        break;
                    }
                case 2:
                    {
                        // The new CCT limits must be stored before InitCCTTOLevelArray. Channel-2
                        // temperatures are then converted against the range being written, not the
                        // old one.
                        var Physical_CCT = (CCTControlVM)this.GetUserControlVM("Physical CCT");
                        physicalWarmestProperty.Value = Physical_CCT.PHY_WARM_VALUE.ToString();
                        physicalCoolestProperty.Value = Physical_CCT.PHY_COOL_VALUE.ToString();
                        logicalCoolestProperty.Value = Physical_CCT.LOGIC_COOL_VALUE.ToString();
                        logicalWarmestProperty.Value = Physical_CCT.LOGIC_WARM_VALUE.ToString();

                        AddWriteArray(writeReadArray, physicalWarmestProperty, false);
                        AddWriteArray(writeReadArray, physicalCoolestProperty, false);
                        AddWriteArray(writeReadArray, logicalCoolestProperty, false);
                        AddWriteArray(writeReadArray, logicalWarmestProperty, false);

                        InitCCTTOLevelArray();

                        AddWriteArray(writeReadArray, ch1PowerOnLevelProperty, false);
                        AddWriteArray(writeReadArray, ch1FailureActionProperty, false);
                        AddWriteArray(writeReadArray, ch1FailureLevelProperty, false);

                        var power = (TextControlVM)this.GetUserControlVM(ch2PowerOnLevelProperty.Name);

                        int ct_cv;
                        // The entered temperature is rounded down to a level, and the control is
                        // updated to the temperature that level gives. For example, with 2700–6500
                        // K, 4000 becomes level 87 and 3996 K.
                        int ch2Power = CTToLevel(Convert.ToInt32(power.Value), out ct_cv);
                        power.Value = ct_cv.ToString();

                        ch2PowerOnLevelProperty.Value = ch2Power.ToString();

                        var failure = (ComboControlVM)this.GetUserControlVM(ch2FailureLevelProperty.Name);

                        // "Hold" stores action 0 and keeps the old channel-2 level. Any other
                        // entry must parse as an integer and is converted like the power-on value.
                        if (failure.Value.Equals("Hold"))
                            ch2FailureActionProperty.Value = Convert.ToInt32(0).ToString();
                        else
                        {
                            ch2Power = CTToLevel(Convert.ToInt32(failure.Value), out ct_cv);
                            failure.Value = ct_cv.ToString();
                            ch2FailureLevelProperty.Value = ch2Power.ToString();
                            ch2FailureActionProperty.Value = Convert.ToInt32(1).ToString();
                        }

                        AddWriteArray(writeReadArray, ch2PowerOnLevelProperty, false);
                        AddWriteArray(writeReadArray, ch2FailureActionProperty, false);
                        AddWriteArray(writeReadArray, ch2FailureLevelProperty, false);
                        // Strategy 2 offers only 8 Bit, so the resolution is always written as 1.
                        bitControlProperty.Value = Convert.ToInt32(1).ToString();
                        AddWriteArray(writeReadArray, bitControlProperty, false);

                        break;
                    }
            }

            var failureTimeV = (NumberControlVM)this.GetUserControlVM(failureDelayTimeProperty.Name);
            var failureTimeDecimal = failureTimeV.VALUE;
            // Seconds become milliseconds. The control's 1–65 s range gives 1000–65000, which fits
            // the ushort cell. For example, 5 s is stored as 5000.
            failureTimeDecimal = failureTimeDecimal * 1000;
            failureDelayTimeProperty.Value = Convert.ToUInt16(failureTimeDecimal).ToString();
            AddWriteArray(writeReadArray, failureDelayTimeProperty, false);
        }

        /// <summary>
        /// Appends the strategy-specific cells to ReadWriteArray from the values already loaded,
        /// without reading any control, choosing the cells by SelectIndex just as the
        /// control-reading overload does.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            soloDisable = 255;

            switch (SelectIndex)
            {
                case 0:
                case 1:
                    {
                        // As in the control-reading overload, strategies 0 and 1 copy the
                        // channel-1 power-on, failure level and failure action into the channel-2
                        // cells before appending them.
                        AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);

                        AddWriteArray(ReadWriteArray, ch1PowerOnLevelProperty, false);
                        ch2PowerOnLevelProperty.Value = ch1PowerOnLevelProperty.Value;
                        AddWriteArray(ReadWriteArray, ch2PowerOnLevelProperty, false);

                        AddWriteArray(ReadWriteArray, ch1FailureActionProperty, false);
                        ch2FailureLevelProperty.Value = ch1FailureLevelProperty.Value;
                        AddWriteArray(ReadWriteArray, ch2FailureLevelProperty, false);

                        AddWriteArray(ReadWriteArray, ch1FailureLevelProperty, false);
                        AddWriteArray(ReadWriteArray, ch1FailureActionProperty, false);
                        ch2FailureActionProperty.Value = ch1FailureActionProperty.Value;
                        AddWriteArray(ReadWriteArray, ch2FailureActionProperty, false);

                        AddWriteArray(ReadWriteArray, bitControlProperty, false);

                        break;
                    }
                case 2:
                    {
                        AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
                        AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
                        AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
                        AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);

                        // The array is rebuilt from the loaded logical limits, though no
                        // temperature is converted in this overload.
                        InitCCTTOLevelArray();

                        AddWriteArray(ReadWriteArray, ch1PowerOnLevelProperty, false);
                        AddWriteArray(ReadWriteArray, ch1FailureActionProperty, false);
                        AddWriteArray(ReadWriteArray, ch1FailureLevelProperty, false);

                        //power
                        AddWriteArray(ReadWriteArray, ch2PowerOnLevelProperty, false);

                        AddWriteArray(ReadWriteArray, ch2FailureActionProperty, false);
                        AddWriteArray(ReadWriteArray, ch2FailureLevelProperty, false);
                        // Strategy 2 always stores resolution 1, replacing whatever value was
                        // loaded.
                        bitControlProperty.Value = Convert.ToInt32(1).ToString();
                        AddWriteArray(ReadWriteArray, bitControlProperty, false);

                        break;
                    }
            }

            AddWriteArray(ReadWriteArray, failureDelayTimeProperty, false);
        }

        #endregion

        //reverse cal ,level to dimming
        private int GetLevelFromDimmingValue(double percent, int dimmingcurve)
        {
            // Picks the percent-to-level conversion matching curve ID 1, 2 or 3. Any other ID,
            // including 0, uses the linear conversion.
            if (dimmingcurve == 1)
            {
                return DimmingAction.DimmingValue.GetGammaIndexByPercent(percent);
            }
            else if (dimmingcurve == 2)
            {
                return DimmingAction.DimmingValue.GetDmxLogIndexByPercent(percent);
            }
            else if (dimmingcurve == 3)
            {
                return DimmingAction.DimmingValue.GetDmxSquareIndexByPercent(percent);
            }
            else
                return DimmingAction.DimmingValue.GetDmxLinerIndexByPercent(percent);
        }

        /// <summary>
        /// The reverse of GetLevelFromDimmingValue, using the same curve IDs and the same linear
        /// fallback.
        /// </summary>
        private double GetDimmingValueFromLevel(int level, int dimmingcurve)
        {
            if (dimmingcurve == 1)
            {
                return DimmingAction.DimmingValue.GetGammaDimValue(level);
            }
            else if (dimmingcurve == 2)
            {
                return DimmingAction.DimmingValue.GetDmxLogDimValue(level);
            }
            else if (dimmingcurve == 3)
            {
                return DimmingAction.DimmingValue.GetDmxSquareDimValue(level);
            }
            else
                return DimmingAction.DimmingValue.GetDmxLinerDimValue(level);
        }

        /// <summary>
        /// Collects every edited value into writeReadArray: strategy, curve and minimum level
        /// first, then NTC, DMX address, fade time, device label and the per-strategy cells. It
        /// ends with either the RDM strings or the aux output. Values that are snapped to what the
        /// driver can store are written back into their controls.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            // The strategy comes from GetDimmingStrategyIndex, while AddSelectDimmingStrategy
            // further down switches on SelectIndex.
            int dimmingStrategy = GetDimmingStrategyIndex();
            dimmingStrategyProperty.Value = dimmingStrategy.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty, false);

            int curveIndex = GetDimmingCurveIndex();
            ch1CurveProperty.Value = curveIndex.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty, false);

            var minLevel = (NumberControlVM)GetUserControlVM(ch1MinLevelProperty.Name);

            decimal minLevelValue = minLevel.VALUE;
            // Converts the minimum percentage to a level and back through the chosen curve.
            // ReCalPercent's result is shown in the control, so it matches the stored level.
            int percentToStrength1 = GetLevelFromDimmingValue(Convert.ToDouble(minLevelValue), curveIndex);

            //align with new curve
            double percent = GetDimmingValueFromLevel(percentToStrength1, curveIndex);
            minLevel.VALUE = Convert.ToDecimal(ReCalPercent(percent));

            ch1MinLevelProperty.Value = percentToStrength1.ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty, false);

            // The channel-2 curve and minimum level exist only under strategy 0, matching the
            // controls InitDMX builds.
            if (dimmingStrategy == 0)
            {
                int curveIndex2 = GetDimmingCurveIndex2();
                ch2CurveProperty.Value = curveIndex2.ToString();
                AddWriteArray(writeReadArray, ch2CurveProperty, false);

                var minLevel2 = (NumberControlVM)GetUserControlVM(ch2MinLevelProperty.Name);

                decimal minLevelValue2 = minLevel2.VALUE;
                int percentToStrength2 = GetLevelFromDimmingValue(Convert.ToDouble(minLevelValue2), curveIndex2);
                double percent2 = GetDimmingValueFromLevel(percentToStrength2, curveIndex2);
                minLevel2.VALUE = Convert.ToDecimal(ReCalPercent(percent2));
                ch2MinLevelProperty.Value = percentToStrength2.ToString();
                AddWriteArray(writeReadArray, ch2MinLevelProperty, false);
            }


            var ntc = (NumberControlVM)GetUserControlVM("NTC");
            ntcProperty.Value = ntc.VALUE.ToString();
            AddWriteArray(writeReadArray, ntcProperty, false);


            

            var dmxAddress = (NumberControlVM)GetUserControlVM(dmxAddressProperty.Name);
            if (dmxAddress.VALUE == 0)
                dmxAddress.VALUE = 0;
            // The cell stores one less than the control value. For example, address 1 is written
            // as 0.
            dmxAddressProperty.Value = (dmxAddress.VALUE - 1).ToString();
            AddWriteArray(writeReadArray, dmxAddressProperty, false);

            var output = (ComboControlVM)GetUserControlVM("Fade Time");
            int selectIndex = output.SELECT_INDEX;
            // A negative index means no fade time is selected, so the previously loaded value is
            // written unchanged. Otherwise the chosen milliseconds are divided by 5. For example,
            // 8000 ms is stored as 1600.
            if (selectIndex >= 0)
            {
                UInt32 outTime = Convert.ToUInt32(fadeTimeCollection.Values.ToList()[selectIndex]) / 5;
                outputResponseTime.Value = outTime.ToString();
            }
            AddWriteArray(writeReadArray, outputResponseTime, false);


            // The label text is taken from the control as it is and written to the 32-byte string
            // cell.
            var deviceLabel = (TextControlVM)GetUserControlVM("Device Label");
            var deviceLabel1 = deviceLabel.Value;
            deviceLabelProperty.Value = deviceLabel1;
            AddWriteArray(writeReadArray, deviceLabelProperty, false);



            // Runs after the general cells, so the power-on, failure and delay cells follow them
            // in the list.
            AddSelectDimmingStrategy(writeReadArray);

            // In display mode 1 the RDM UID, manufacture name and description are taken from their
            // controls, their ReadOnly flags are set to false and they are appended. Otherwise the
            // aux output is written when supported.
            if (DisplayMode == 1)
            {
                var rdmUid = (TextControlVM)GetUserControlVM(rdmUidProperty.Name);
                rdmUidProperty.Value = rdmUid.Value;
                rdmUidProperty.ReadOnly = false;
                var manufacure = (TextControlVM)GetUserControlVM(manufacureNameProperty.Name);
                manufacureNameProperty.Value = manufacure.Value;
                manufacureNameProperty.ReadOnly = false;
                var deviceDesc = (TextControlVM)GetUserControlVM(deviceDescProperty.Name);
                deviceDescProperty.Value = deviceDesc.Value;
                deviceDescProperty.ReadOnly = false;
                AddWriteArray(writeReadArray, rdmUidProperty, false);
                AddWriteArray(writeReadArray, manufacureNameProperty, false);
                AddWriteArray(writeReadArray, deviceDescProperty, false);

            }
            else if (SupportEnableAuxFunction())
            {
                // The aux cell stores the combo's selected index.
                var auxOutput = (ComboControlVM)GetUserControlVM(auxOutputProperty.Name);
                auxOutputProperty.Value = Convert.ToUInt32(auxOutput.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty, false);
            }
        }

        /// <summary>
        /// Appends the loaded values to ReadWriteArray unchanged, choosing cells by the same rules
        /// as AddDriverWriteContent but without reading any control.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            // The stored strategy value decides the channel-2 curve and minimum level here. The
            // per-strategy cells added below follow SelectIndex instead.
            short dmxMode = Convert.ToInt16(dimmingStrategyProperty.Value);
            AddWriteArray(ReadWriteArray, dimmingStrategyProperty, false);
            AddWriteArray(ReadWriteArray, ch1CurveProperty, false);
            AddWriteArray(ReadWriteArray, ch1MinLevelProperty, false);

            if (dmxMode == 0)
            {
                AddWriteArray(ReadWriteArray, ch2CurveProperty, false);
                AddWriteArray(ReadWriteArray, ch2MinLevelProperty, false);
            }

            AddWriteArray(ReadWriteArray, ntcProperty, false);
            AddWriteArray(ReadWriteArray, dmxAddressProperty, false);
            AddWriteArray(ReadWriteArray, outputResponseTime, false);
            AddWriteArray(ReadWriteArray, deviceLabelProperty, false);


            // The no-argument overload appends the power-on, failure, resolution and delay cells
            // from the loaded values.
            AddSelectDimmingStrategy();

            // Mirrors AddDriverWriteContent: the RDM strings go in display mode 1, otherwise the
            // aux output when supported.
            if (DisplayMode == 1)
            {
                AddWriteArray(ReadWriteArray, rdmUidProperty, false);
                AddWriteArray(ReadWriteArray, manufacureNameProperty, false);
                AddWriteArray(ReadWriteArray, deviceDescProperty, false);
            }
            else if (SupportEnableAuxFunction())
            {
                AddWriteArray(ReadWriteArray, auxOutputProperty, false);
            }
        }

    }
}
