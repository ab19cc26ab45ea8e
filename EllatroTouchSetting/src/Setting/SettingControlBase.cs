/*
 * Builds the WPF editing controls for a driver's settings, groups them into keyed collections, and
 * later reads selections back and commits edits. Descriptors for fixed platform values are loaded
 * from SettingConfig when an instance is created, and AddPlatformWriteContent appends them, marked
 * read-only, to a read/write list. Each Set*Icon method calls one of the Creat*ControlCollection
 * factories, which join a control to a view model with a two-way binding and file both under one
 * key. The factories' groups go into GeneralSettingCollection or into the SelectSettingCollection
 * slot for a selection index. Key lookups search the general groups first and then a selection
 * slot, and DataCommit commits every binding group in the current, general and active selection
 * groups, returning the first error text.
 */
using DimmingAction;
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using static Ellatro.TouchSetting.Help.Configure;
using NfcReadWrite;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Serialization;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Not abstract, but its only constructor is protected, so instances come from subclasses. Each
    /// instance holds its own control collections, while firmwareSapNumber and firmwareVersion are
    /// static and shared by all instances.
    /// </summary>
    public class SettingControlBase
    {

        /// <summary>
        /// Signature of the parameterless callback stored in UpdateSettingIconEvent.
        /// </summary>
        public delegate void UpdateSettingIconEventHandler();

        #region HandleRWContent
        /// <summary>
        /// Maps raw "0"/"1" flag strings to display text. Here "0" means Enable, the reverse of
        /// soloEnableDesc and disable0Enable1, which both map "0" to Disable. Pick the table by the
        /// polarity of the flag being shown, because using the wrong one inverts what the user
        /// sees.
        /// </summary>
        protected Dictionary<string, string> auxEnableDesc = new Dictionary<string, string>() { { "0", "Enable" }, { "1", "Disable" } };
        protected Dictionary<string, string> soloEnableDesc = new Dictionary<string, string>() { { "0", "Disable" }, { "1", "Enable" } };
        protected Dictionary<string, string> disable0Enable1 = new Dictionary<string, string>() { { "0", "Disable" }, { "1", "Enable" } };
        #endregion
        /// <summary>
        /// Each descriptor below reads its Name, BankNo, Address, Length, Type and ReadOnly from
        /// the common-setting section named by its key. Instance field initializers run before the
        /// constructor body, so a non-numeric BankNo, Address or Length, or a ReadOnly that
        /// bool.Parse cannot read, throws while any subclass is being constructed.
        /// </summary>
        protected HandleRWContent platformDesignVersion = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("PLATFORM_DESIGN_VERSION", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PLATFORM_DESIGN_VERSION", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PLATFORM_DESIGN_VERSION", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PLATFORM_DESIGN_VERSION", "Length")),
            Type = SettingConfig.GetCommonSettingValue("PLATFORM_DESIGN_VERSION", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("PLATFORM_DESIGN_VERSION", "ReadOnly"))
        };

        protected HandleRWContent userDesignVersion = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("USER_DESIGN_VERSION", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("USER_DESIGN_VERSION", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("USER_DESIGN_VERSION", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("USER_DESIGN_VERSION", "Length")),
            Type = SettingConfig.GetCommonSettingValue("USER_DESIGN_VERSION", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("USER_DESIGN_VERSION", "ReadOnly"))
        };

        protected HandleRWContent identificationCode = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("IDENTIFICATION_CODE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("IDENTIFICATION_CODE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("IDENTIFICATION_CODE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("IDENTIFICATION_CODE", "Length")),
            Type = SettingConfig.GetCommonSettingValue("IDENTIFICATION_CODE", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("IDENTIFICATION_CODE", "ReadOnly"))
        };

        /// <summary>
        /// Static, unlike most of its neighbours. It is initialized once per process when the type
        /// is first used, and every instance shares it, so a write to its members through one page
        /// is seen by all pages. An exception in this initializer surfaces as a
        /// TypeInitializationException.
        /// </summary>
        public static HandleRWContent firmwareSapNumber = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("FIRMWARE_SAP_NUMBER", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("FIRMWARE_SAP_NUMBER", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("FIRMWARE_SAP_NUMBER", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("FIRMWARE_SAP_NUMBER", "Length")),
            Type = SettingConfig.GetCommonSettingValue("FIRMWARE_SAP_NUMBER", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("FIRMWARE_SAP_NUMBER", "ReadOnly"))
        };

        protected HandleRWContent driverSerialNumber = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("DRIVER_SERIAL_NUMBER", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("DRIVER_SERIAL_NUMBER", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("DRIVER_SERIAL_NUMBER", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("DRIVER_SERIAL_NUMBER", "Length")),
            Type = SettingConfig.GetCommonSettingValue("DRIVER_SERIAL_NUMBER", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("DRIVER_SERIAL_NUMBER", "ReadOnly"))
        };

        /// <summary>
        /// Static like firmwareSapNumber, so one descriptor serves every instance.
        /// </summary>
        protected static HandleRWContent firmwareVersion = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("FIRMWARE_VERSION", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("FIRMWARE_VERSION", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("FIRMWARE_VERSION", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("FIRMWARE_VERSION", "Length")),
            Type = SettingConfig.GetCommonSettingValue("FIRMWARE_VERSION", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("FIRMWARE_VERSION", "ReadOnly"))
        };

        protected HandleRWContent maximumPower = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("MAXIMUM_POWER", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAXIMUM_POWER", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAXIMUM_POWER", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAXIMUM_POWER", "Length")),
            Type = SettingConfig.GetCommonSettingValue("MAXIMUM_POWER", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("MAXIMUM_POWER", "ReadOnly"))
        };

        protected HandleRWContent maximumCurrent = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("MAXIMUM_CURRENT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAXIMUM_CURRENT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAXIMUM_CURRENT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAXIMUM_CURRENT", "Length")),
            Type = SettingConfig.GetCommonSettingValue("MAXIMUM_CURRENT", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("MAXIMUM_CURRENT", "ReadOnly"))
        };

        protected HandleRWContent minimumCurrent = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("MINIMUM_CURRENT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MINIMUM_CURRENT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MINIMUM_CURRENT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MINIMUM_CURRENT", "Length")),
            Type = SettingConfig.GetCommonSettingValue("MINIMUM_CURRENT", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("MINIMUM_CURRENT", "ReadOnly"))
        };

        protected HandleRWContent outputChannelNumber = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("OUTPUT_CH_NUM", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("OUTPUT_CH_NUM", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("OUTPUT_CH_NUM", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("OUTPUT_CH_NUM", "Length")),
            Type = SettingConfig.GetCommonSettingValue("OUTPUT_CH_NUM", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("OUTPUT_CH_NUM", "ReadOnly"))
        };

        protected HandleRWContent gtin = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("GTIN", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("GTIN", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("GTIN", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("GTIN", "Length")),
            Type = SettingConfig.GetCommonSettingValue("GTIN", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("GTIN", "ReadOnly"))
        };

        protected HandleRWContent constantVoltageMaxValue = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "Length")),
            Type = SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MAX_VAL", "ReadOnly"))
        };

        protected HandleRWContent constantVoltageMinValue = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "Length")),
            Type = SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("CONSTANT_VOLTAGE_MIN_VAL", "ReadOnly"))
        };
#region SettingPackageMember
        /// <summary>
        /// A public delegate field rather than an event. Assigning it with = replaces any handler
        /// already attached, and any code holding the object can invoke it.
        /// </summary>
        public UpdateSettingIconEventHandler UpdateSettingIconEvent;
        /// <summary>
        /// Per-channel current controls keyed "Channel 1" upward. SetCurrentPropertyIcon rebuilds
        /// it from scratch. It may stay null, which DataCommit tolerates.
        /// </summary>
        public Dictionary<string, CurrentControl> CurrentControlCollection { get; set; }
        /// <summary>
        /// Groups shown regardless of the selection, keyed by group name. Lookups and DataCommit
        /// search these groups first. The Set*Icon methods add to it with Dictionary.Add, so it
        /// must exist before they run and each group key can be added only once.
        /// </summary>
        public Dictionary<string, ControlCollection> GeneralSettingCollection { get; set; }
        public Dictionary<string, ControlCollection> HistoryInformationCollection { get; set; }
        /// <summary>
        /// One dictionary of groups per selection index. SetCCTPropertyIcon and
        /// SetDimToWarmPropertyIcon fill the slot given by their select argument. SelectIndex
        /// chooses which slot DataCommit validates and which slot GetUserControlVM searches by
        /// default.
        /// </summary>
        public Dictionary<string, ControlCollection>[] SelectSettingCollection { get; set; }
        /// <summary>
        /// Target list of the parameterless AddPlatformWriteContent, which needs it assigned before
        /// the call.
        /// </summary>
        protected List<HandleRWContent> ReadWriteArray { get; set; }
        public int SelectIndex { get; set; }
        /// <summary>
        /// View models behind CurrentControlCollection: index i holds channel i + 1. DataCommit
        /// reads their Error text when a current control fails to commit.
        /// </summary>
        public CurrentControlVM[] currentVMArray;
#endregion
        #region Constructor
        /// <summary>
        /// The field initializers, including the SettingConfig reads above, finish before this body
        /// runs. After them, the gamma curve is initialized on every construction.
        /// </summary>
        protected SettingControlBase()
        {
            DimmingValue.InitGammaCurve();
        }

        #endregion Constructor
        /// <summary>
        ///  Get Sap Number
        /// </summary>
        /// <param name="bankInfo"></param>
        /// <returns></returns>
        public virtual string GetSapNumber(RWBankInfo bankInfo)
        {
            // The base has no SAP number source and returns null, so callers get null unless a
            // subclass overrides this.
            return null;
        }
        /// <summary>
        /// Linear search for the first descriptor whose Name equals keyName, using ordinal,
        /// case-sensitive string equality, and returns its Value. An absent key throws a plain
        /// Exception asking for a newer configuration file, so a renamed key stops loading instead
        /// of yielding a default. A descriptor with a null Name makes the comparison throw
        /// NullReferenceException.
        /// </summary>
        protected string GetConfigureValue(ConfigureReadWrite configureReadWrite, string keyName)
        {
            foreach (HandleRWContent handleRWContent in configureReadWrite.WriteReadArray)
            {
                if (handleRWContent.Name.Equals(keyName))
                {
                    return handleRWContent.Value;
                }
            }
            throw new Exception("Please upgrade your .jason file. The key name " + keyName.ToString() + " isn't included in this .jason file!");
        }
        /// <summary>
        /// Same search and failure rule as GetConfigureValue, but it returns AllByteForBitType
        /// instead of Value.
        /// </summary>
        protected string GetConfigureAllByteForBitType(ConfigureReadWrite configureReadWrite, string keyName)
        {
            foreach (HandleRWContent handleRWContent in configureReadWrite.WriteReadArray)
            {
                if (handleRWContent.Name.Equals(keyName))
                {
                    return handleRWContent.AllByteForBitType;
                }
            }
            throw new Exception("Please upgrade your .jason file. The key name " + keyName.ToString() + " isn't included in this .jason file!");
        }

        /// <summary>
        /// Capability hook that reports the feature as supported in the base; a subclass can
        /// override it to report false. SupportEnableNTC below follows the same pattern.
        /// </summary>
        protected virtual bool SupportEnableAuxFunction()
        {
            return true;
        }

        protected virtual bool SupportEnableNTC()
        {
            return true;
        }

        /// <summary>
        /// Get Platform Productor Design Version;
        /// </summary>
        /// <returns></returns>
        public ushort? GetPlatformDesignVersion()
        {
            // Convert.ToUInt16 on the Value string. Null gives 0, non-numeric text throws
            // FormatException, and numbers outside 0–65535 throw OverflowException. The nullable
            // return therefore always carries a value here.
            return Convert.ToUInt16(platformDesignVersion.Value);
        }

        /// <summary>
        /// Get Driver Design Version
        /// </summary>
        /// <returns></returns>
        public virtual ushort? GetODMDesignVersion()
        {
            // Same conversion rules as GetPlatformDesignVersion, applied to the user design
            // version descriptor.
            return Convert.ToUInt16(userDesignVersion.Value);
        }

        /// <summary>
        /// Get Driver Identification Code
        /// </summary>
        /// <returns></returns>
        public virtual ushort? GetIdentificationCode()
        {
            // Same conversion rules, applied to the identification code descriptor.
            return Convert.ToUInt16(identificationCode.Value);
        }

        public virtual Help.Configure.DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            // Base default when a page does not classify itself by dimming strategy.
            return DriverTypeByDimmingStrategy.Uncertain;
        }

        /// <summary>
        /// Appends the thirteen platform descriptors in a fixed order and forces each one's
        /// ReadOnly to true, whatever the configuration said. Nothing checks for duplicates, so
        /// calling it twice on one list appends them twice.
        /// </summary>
        protected void AddPlatformWriteContent(List<HandleRWContent> writeReadArray)
        {
            AddWriteArray(writeReadArray, platformDesignVersion, true);
            AddWriteArray(writeReadArray, userDesignVersion, true);
            AddWriteArray(writeReadArray, driverSerialNumber, true);
            AddWriteArray(writeReadArray, firmwareSapNumber, true);
            AddWriteArray(writeReadArray, firmwareVersion, true);
            AddWriteArray(writeReadArray, maximumPower, true);
            AddWriteArray(writeReadArray, maximumCurrent, true);
            AddWriteArray(writeReadArray, minimumCurrent, true);
            AddWriteArray(writeReadArray, outputChannelNumber, true);
            AddWriteArray(writeReadArray, gtin, true);
            AddWriteArray(writeReadArray, constantVoltageMaxValue, true);
            AddWriteArray(writeReadArray, constantVoltageMinValue, true);
            AddWriteArray(writeReadArray, identificationCode, true);
        }
        /// <summary>
        /// Same sequence as the overload above, but it targets the ReadWriteArray property. A null
        /// ReadWriteArray makes the first Add throw.
        /// </summary>
        protected void AddPlatformWriteContent()
        {
            AddWriteArray(ReadWriteArray, platformDesignVersion, true);
            AddWriteArray(ReadWriteArray, userDesignVersion, true);
            AddWriteArray(ReadWriteArray, driverSerialNumber, true);
            AddWriteArray(ReadWriteArray, firmwareSapNumber, true);
            AddWriteArray(ReadWriteArray, firmwareVersion, true);
            AddWriteArray(ReadWriteArray, maximumPower, true);
            AddWriteArray(ReadWriteArray, maximumCurrent, true);
            AddWriteArray(ReadWriteArray, minimumCurrent, true);
            AddWriteArray(ReadWriteArray, outputChannelNumber, true);
            AddWriteArray(ReadWriteArray, gtin, true);
            AddWriteArray(ReadWriteArray, constantVoltageMaxValue, true);
            AddWriteArray(ReadWriteArray, constantVoltageMinValue, true);
            AddWriteArray(ReadWriteArray, identificationCode, true);
        }
        /// <summary>
        /// Reads an integer from the executable's appSettings by key. Any failure falls back to
        /// defaultValue: a missing key makes Settings[keyMode] null so .Value throws, and
        /// non-numeric text or an unreadable configuration also throw. Example: the value "2"
        /// returns 2, and "abc" returns defaultValue.
        /// </summary>
        protected int GetDisplayMode(string keyMode, int defaultValue = 0)
        {
            int result = defaultValue;
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                string modeValue = config.AppSettings.Settings[keyMode].Value;
                result = Convert.ToInt32(modeValue);
            }
            catch (System.Exception)
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Add new Write Operation
        /// </summary>
        /// <param name="writeReadArray"></param>
        /// <param name="handleRWContent"></param>
        /// <param name="readOnly"></param>
        protected void AddWriteArray(List<HandleRWContent> writeReadArray, HandleRWContent handleRWContent, bool readOnly = false)
        {
            // readOnly defaults to false, so a call without it overwrites the configured ReadOnly
            // with false. The flag is set before the Add so the list entry carries it.
            handleRWContent.ReadOnly = readOnly;
            writeReadArray.Add(handleRWContent);
        }
        /// <summary>
        /// Empty virtual selection handlers. In this class only DimmingStrategy_SelectionChanged is
        /// attached, by SetDriverTypePropertyIcon. The SoloChan handlers below are not attached
        /// anywhere in this class.
        /// </summary>
        protected virtual void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        protected virtual void SoloChan1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        protected virtual void SoloChan2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        protected virtual void SoloChan3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        protected virtual void SoloChan4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Empty hook taking a selection index; the base does nothing with it.
        /// </summary>
        protected virtual void InitCurrentIconState(int selectIndex)
        {

        }
        /// <summary>
        /// Discards any previous current controls and view models, then builds one control per
        /// channel, numbered from 1. currentValue needs at least channelNumber entries, or the
        /// indexing throws. For channelNumber 2 the keys become "Channel 1" and "Channel 2", backed
        /// by currentVMArray[0] and [1] with ChannelNumber 1 and 2. With zero channels both
        /// collections are left empty.
        /// </summary>
        public void SetCurrentPropertyIcon(int channelNumber, ushort MaxValue, ushort MinValue, ushort[] currentValue)
        {
            currentVMArray = new CurrentControlVM[channelNumber];
            CurrentControlCollection = new Dictionary<string, CurrentControl>();
            for (int i = 1; i <= channelNumber; i++)
            {
                CurrentControl currentIcon = new CurrentControl();
                // The slider range is set directly here and is also fed through the MAXIMUM and
                // MINIMUM bindings below.
                currentIcon.currentSlider.Maximum = MaxValue;
                currentIcon.currentSlider.Minimum = MinValue;
                currentIcon.DisplayLabel = "Channel " + i.ToString();
                currentVMArray[i - 1] = new CurrentControlVM();
                currentVMArray[i - 1].ChannelNumber = i;
                // Three two-way bindings tie the channel view model's CURRENT, MAXIMUM and MINIMUM
                // to the control's dependency properties and update the source on every property
                // change. Only the CURRENT binding reports data errors.
                Binding binding = new Binding("CURRENT");
                binding.Source = currentVMArray[i - 1];
                binding.Mode = BindingMode.TwoWay;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                binding.ValidatesOnDataErrors = true; currentIcon.DataContext = currentVMArray[i - 1];
                currentIcon.SetBinding(CurrentControl.CurrentProperty, binding);

                binding = new Binding("MAXIMUM");
                binding.Source = currentVMArray[i - 1];
                binding.Mode = BindingMode.TwoWay;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                currentIcon.DataContext = currentVMArray[i - 1];
                currentIcon.SetBinding(CurrentControl.MaximumProperty, binding);

                binding = new Binding("MINIMUM");
                binding.Source = currentVMArray[i - 1];
                binding.Mode = BindingMode.TwoWay;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                currentIcon.DataContext = currentVMArray[i - 1];
                currentIcon.SetBinding(CurrentControl.MinimumProperty, binding);

                // The view-model values are assigned after the bindings exist, so the starting
                // numbers reach the control through those bindings. The limits are assigned before
                // CURRENT.
                currentVMArray[i - 1].MAXIMUM = MaxValue;
                currentVMArray[i - 1].MINIMUM = MinValue;
                currentVMArray[i - 1].CURRENT = currentValue[i - 1];
                // A duplicate key cannot occur here, because the dictionary is new and i increases
                // on each pass.
                CurrentControlCollection.Add("Channel " + i.ToString(), currentIcon);
            }
        }

        /// <summary>
        /// Builds the two CCT groups for one selection slot. warmest and coolest set the full
        /// range, and the physical and logical pairs are the editable values, shown with unit "K".
        /// </summary>
        public void SetCCTPropertyIcon(int warmest, int coolest, int phyWarm, int phyCool, int logicWarm, int LogicCool, int select)
        {
            // comboControlVM holds the full CCT range and is registered for both the physical and
            // logical groups. Each text box binds to its own new CCTControlVM, constructed with
            // its property name, which shares the values of comboControlVM made just before it.
            CCTControlVM comboControlVM = new CCTControlVM(string.Empty) { WARMEST = warmest, COOLEST = coolest, PHY_WARM_VALUE = phyWarm, PHY_COOL_VALUE = phyCool, LOGIC_WARM_VALUE = logicWarm, LOGIC_COOL_VALUE = LogicCool };
            // The physical group carries comboControlVM under "Physical CCT", plus text controls
            // keyed "Physical CCT Warmest" and "Physical CCT Coolest". The logical group below
            // mirrors this layout with the logical values.
            ControlCollection control = new ControlCollection(System.Windows.Visibility.Visible);
            control.ControlVMArray.Add("Physical CCT", comboControlVM);
            control.displayLabel = "Physical CCT";
            control.SettingCollection = new Dictionary<string, UserControl>();
            TextControl physicalWarmestICon = new TextControl();
            physicalWarmestICon.DisplayContent = "Warmest";
            physicalWarmestICon.Unit = "K";
            Binding binding = new Binding("PHY_WARM_VALUE");
            binding.Source = new CCTControlVM("PHY_WARM_VALUE");
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            physicalWarmestICon.DataContext = binding.Source;
            physicalWarmestICon.SetBinding(TextControl.DisplayTextProperty, binding);
            control.SettingCollection.Add("Physical CCT Warmest", physicalWarmestICon);
          
            TextControl physicalCoolestIcon = new TextControl();
            physicalCoolestIcon.DisplayContent = "Coolest";
            physicalCoolestIcon.Unit = "K";
            binding = new Binding("PHY_COOL_VALUE");
            binding.Source = new CCTControlVM("PHY_COOL_VALUE");
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            physicalCoolestIcon.DataContext = binding.Source;
            physicalCoolestIcon.SetBinding(TextControl.DisplayTextProperty, binding);
            control.SettingCollection.Add("Physical CCT Coolest", physicalCoolestIcon);

        
            // SelectSettingCollection must already hold a dictionary at index select. Calling this
            // twice for the same select throws on the duplicate "Physical CCT" key.
            SelectSettingCollection[select].Add("Physical CCT", control);

            ControlCollection control2 = new ControlCollection(System.Windows.Visibility.Visible);
            control2.ControlVMArray.Add("Logical CCT", comboControlVM);
            control2.displayLabel = "Logical CCT";
            control2.SettingCollection = new Dictionary<string, UserControl>();
            TextControl logicalWarmestICon = new TextControl();
            logicalWarmestICon.DisplayContent = "Warmest";
            logicalWarmestICon.Unit = "K";
            binding = new Binding("LOGIC_WARM_VALUE");
            binding.Source = new CCTControlVM("LOGIC_WARM_VALUE");
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            logicalWarmestICon.DataContext = binding.Source;
            logicalWarmestICon.SetBinding(TextControl.DisplayTextProperty, binding);
            control2.SettingCollection.Add("Logical CCT Warmest", logicalWarmestICon);
            TextControl logicalCoolestIcon = new TextControl();
            logicalCoolestIcon.DisplayContent = "Coolest";
            logicalCoolestIcon.Unit = "K";
            binding = new Binding("LOGIC_COOL_VALUE");
            binding.Source = new CCTControlVM("LOGIC_COOL_VALUE");
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            logicalCoolestIcon.DataContext = binding.Source;
            logicalCoolestIcon.SetBinding(TextControl.DisplayTextProperty, binding);
            control2.SettingCollection.Add("Logical CCT Coolest", logicalCoolestIcon);

            SelectSettingCollection[select].Add("Logical CCT", control2);
        }

        /// <summary>
        /// Same layout and keys as SetCCTPropertyIcon, but built on DimToWarmCCTControlVM instead
        /// of CCTControlVM. Because the keys match, one select slot cannot take both kinds.
        /// </summary>
        public void SetDimToWarmPropertyIcon(int warmest, int coolest, int phyWarm, int phyCool, int logicWarm, int LogicCool, int select)
        {
            DimToWarmCCTControlVM comboControlVM = new DimToWarmCCTControlVM(string.Empty) { WARMEST = warmest, COOLEST = coolest, PHY_WARM_VALUE = phyWarm, PHY_COOL_VALUE = phyCool, LOGIC_WARM_VALUE = logicWarm, LOGIC_COOL_VALUE = LogicCool };
            ControlCollection control = new ControlCollection(System.Windows.Visibility.Visible);
            control.ControlVMArray.Add("Physical CCT", comboControlVM);
            control.displayLabel = "Physical CCT";
            control.SettingCollection = new Dictionary<string, UserControl>();
            TextControl physicalWarmestICon = new TextControl();
            physicalWarmestICon.DisplayContent = "Warmest";
            physicalWarmestICon.Unit = "K";
            Binding binding = new Binding("PHY_WARM_VALUE");
            binding.Source = new DimToWarmCCTControlVM("PHY_WARM_VALUE");
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            physicalWarmestICon.DataContext = binding.Source;
            physicalWarmestICon.SetBinding(TextControl.DisplayTextProperty, binding);
            control.SettingCollection.Add("Physical CCT Warmest", physicalWarmestICon);

            TextControl physicalCoolestIcon = new TextControl();
            physicalCoolestIcon.DisplayContent = "Coolest";
            physicalCoolestIcon.Unit = "K";
            binding = new Binding("PHY_COOL_VALUE");
            binding.Source = new DimToWarmCCTControlVM("PHY_COOL_VALUE");
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            physicalCoolestIcon.DataContext = binding.Source;
            physicalCoolestIcon.SetBinding(TextControl.DisplayTextProperty, binding);
            control.SettingCollection.Add("Physical CCT Coolest", physicalCoolestIcon);


            SelectSettingCollection[select].Add("Physical CCT", control);

            ControlCollection control2 = new ControlCollection(System.Windows.Visibility.Visible);
            control2.ControlVMArray.Add("Logical CCT", comboControlVM);
            control2.displayLabel = "Logical CCT";
            control2.SettingCollection = new Dictionary<string, UserControl>();
            TextControl logicalWarmestICon = new TextControl();
            logicalWarmestICon.DisplayContent = "Warmest";
            logicalWarmestICon.Unit = "K";
            binding = new Binding("LOGIC_WARM_VALUE");
            binding.Source = new DimToWarmCCTControlVM("LOGIC_WARM_VALUE");
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            logicalWarmestICon.DataContext = binding.Source;
            logicalWarmestICon.SetBinding(TextControl.DisplayTextProperty, binding);
            control2.SettingCollection.Add("Logical CCT Warmest", logicalWarmestICon);

            TextControl logicalCoolestIcon = new TextControl();
            logicalCoolestIcon.DisplayContent = "Coolest";
            logicalCoolestIcon.Unit = "K";
            binding = new Binding("LOGIC_COOL_VALUE");
            binding.Source = new DimToWarmCCTControlVM("LOGIC_COOL_VALUE");
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            logicalCoolestIcon.DataContext = binding.Source;
            logicalCoolestIcon.SetBinding(TextControl.DisplayTextProperty, binding);
            control2.SettingCollection.Add("Logical CCT Coolest", logicalCoolestIcon);

            SelectSettingCollection[select].Add("Logical CCT", control2);
        }

        /// <summary>
        /// Adds a combo under key "CH1 Dimming Curve" with the label "Dimming Curve".
        /// SetCurvePropertyIcon1 uses the same key with a channel-specific label, so only one of
        /// the two can be called per build. GetDimmingCurveIndex reads whichever one was added.
        /// </summary>
        public void SetCurvePropertyIcon(int select, Dictionary<string, string> curveCollection)
        {
            ComboControlParamter comboControlParamter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = curveCollection,
                KeyName = "CH1 Dimming Curve",
                DisplayLabel = "Dimming Curve"
            };

            ComboControl comboControlIcon = null;
            ControlCollection control = CreatComboControlCollection(comboControlParamter, out comboControlIcon);
            this.GeneralSettingCollection.Add("CH1 Dimming Curve", control);
        }

        /// <summary>
        /// Two-channel variant of the CH1 curve combo, meant to pair with SetCurvePropertyIcon2 for
        /// CH2.
        /// </summary>
        public void SetCurvePropertyIcon1(int select, Dictionary<string, string> curveCollection)
        {
            ComboControlParamter comboControlParamter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = curveCollection,
                KeyName = "CH1 Dimming Curve",
                DisplayLabel = "Dimming Curve  (CH1)"
            };

            ComboControl comboControlIcon = null;
            ControlCollection control = CreatComboControlCollection(comboControlParamter, out comboControlIcon);
            this.GeneralSettingCollection.Add("CH1 Dimming Curve", control);
        }

        /// <summary>
        /// The key "CH2 Dimming Curve" is the one GetDimmingCurveIndex2 looks up.
        /// </summary>
        public void SetCurvePropertyIcon2(int select, Dictionary<string, string> curveCollection)
        {
            ComboControlParamter comboControlParamter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = curveCollection,
                KeyName = "CH2 Dimming Curve",
                DisplayLabel = "Dimming Curve  (CH2)"
            };

            ComboControl comboControlIcon = null;
            ControlCollection control = CreatComboControlCollection(comboControlParamter, out comboControlIcon);
            this.GeneralSettingCollection.Add("CH2 Dimming Curve", control);
        }
        /// <summary>
        /// Shows the "Slave Count" box only when the daisy chain combo's selection index is 3, and
        /// collapses it otherwise. The control search uses the default selectIndex, so only the
        /// general groups are searched; SetDaisyChainModeIcon puts both controls there. The
        /// view-model lookup runs first and throws if "Daisy Chain Mode" is in neither the general
        /// groups nor the current selection slot.
        /// </summary>
        protected void DaisyChain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboControlVM curveComboVM = (ComboControlVM)GetUserControlVM("Daisy Chain Mode");
            System.Windows.Controls.UserControl slaveCount = GetUserControlFromKeyName("Slave Count");
            if (slaveCount == null)
            {
                return;
            }
            if ((curveComboVM.SELECT_INDEX == 3))
            {
                slaveCount.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                slaveCount.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Builds one group holding the mode combo and the slave count box, which
        /// CreatNumberControlCollection appends to the same ControlCollection. The count is an
        /// integer from 0 to maxSlaveCount. Its starting visibility mirrors
        /// DaisyChain_SelectionChanged: select 3 shows it, and select 1, for example, hides it.
        /// </summary>
        protected void SetDaisyChainModeIcon(int select, Dictionary<string, string> chainCollection, int slaveCount, int maxSlaveCount)
        {
            ComboControlParamter comboControlParamter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = chainCollection,
                KeyName = "Daisy Chain Mode",
                DisplayContent = "Mode",
                DisplayLabel = "Daisy Chain"
            };
            ComboControl comboControlIcon = null;
            ControlCollection control = CreatComboControlCollection(comboControlParamter, out comboControlIcon);
            // The handler is attached after the combo's starting selection was bound, so the
            // visibility for that starting selection is set explicitly below.
            comboControlIcon.SelectionChanged += DaisyChain_SelectionChanged;

            NumberUpDownControl numberUpDownControl = null;
            NumberControlParameter NumberControlParameter = new NumberControlParameter()
            {
                Value = slaveCount,
                MaxValue = maxSlaveCount,
                MinValue = 0,
                KeyName = "Slave Count",
                DisplayContent = "Slave Count",
                DecimalPlaces = 0
            };
            // The count box joins the combo's group rather than forming its own, and the group
            // returned is the same object that was passed in.
            control = CreatNumberControlCollection(NumberControlParameter, out numberUpDownControl, control);
            if (select == 3)
            {
                numberUpDownControl.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                numberUpDownControl.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Both controls live under the group key "Daisy Chain Mode", which is also the combo's
            // own key inside the group.
            this.GeneralSettingCollection.Add("Daisy Chain Mode", control);
        }

        /// <summary>
        /// Get combo control
        /// </summary>
        /// <param name="comboControlParamter"></param>
        /// <param name="comboIcon"></param>
        /// <param name="driverControl"></param>
        /// <returns></returns>
        protected ControlCollection CreatComboControlCollection(ComboControlParamter comboControlParamter, out ComboControl comboIcon, ControlCollection driverControl = null)
        {
            // Passing an existing driverControl appends this combo to that group; otherwise a new
            // visible group is created. The combo and its ComboControlVM are filed under the same
            // KeyName in SettingCollection and in ControlVMArray, which the key-based lookups
            // further down depend on. A KeyName already present in the group throws on Add.
            if (driverControl == null)
            {
                driverControl = new ControlCollection(System.Windows.Visibility.Visible);
            }
            comboIcon = new ComboControl();
            // The view model receives every parameter field, but IsEditable below decides which
            // property the control binds to.
            ComboControlVM comboVM = new ComboControlVM()
            {
                SELECT_INDEX = comboControlParamter.Select,
                Maximum = comboControlParamter.MaxValue,
                Minimum = comboControlParamter.MinValue,
                Value = comboControlParamter.Value,
                type = comboControlParamter.type,
                IgnoreError = comboControlParamter.IgnoreError
            };
            comboIcon.DisplayContent = comboControlParamter.DisplayContent;
            comboIcon.Unit = comboControlParamter.Unit;
            comboIcon.DisplayContent = comboControlParamter.DisplayContent;
            comboIcon.ItemsSource = comboControlParamter.DriverCollection;
            comboIcon.DataContext = comboVM;
            // Editable combos bind free text to Value and set NumberCheck to 1. Fixed combos bind
            // the selected index to SELECT_INDEX. Both bindings are two-way and report data
            // errors. GetIndex and the other index readers use SELECT_INDEX, which only the fixed
            // kind keeps in step with the control.
            if (comboControlParamter.IsEditable)
            {
                comboIcon.IsEditable = true;
                comboVM.NumberCheck = 1;
                Binding binding = new Binding("Value");
                binding.Source = comboVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                comboIcon.SetBinding(ComboControl.TextProperty, binding);
            }
            else
            {
                Binding binding = new Binding("SELECT_INDEX");
                binding.Source = comboVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                comboIcon.SetBinding(ComboControl.SelectedIndexProperty, binding);
            }
            if (driverControl.SettingCollection == null)
            {
                driverControl.SettingCollection = new Dictionary<string, UserControl>();
                driverControl.SettingCollection.Add(comboControlParamter.KeyName, comboIcon);
            }
            else
            {
                driverControl.SettingCollection.Add(comboControlParamter.KeyName, comboIcon);
            }
            driverControl.ControlVMArray.Add(comboControlParamter.KeyName, comboVM);
            // The group label is overwritten only by a non-empty DisplayLabel. In
            // SetDaisyChainModeIcon the count box has no label, so "Daisy Chain" stays.
            if (!string.IsNullOrEmpty(comboControlParamter.DisplayLabel))
            {
                driverControl.displayLabel = comboControlParamter.DisplayLabel;
            }
            return driverControl;
        }

        /// <summary>
        /// Set the setting control information
        /// </summary>
        /// <param name="select"></param>
        /// <param name="driverCollection"></param>
        public void SetDriverTypePropertyIcon(int select, Dictionary<string, string> driverCollection)
        {
            // The key "Dimming Strategy" is read back by GetDimmingStrategyIndex. The
            // SelectionChanged subscription below routes changes to the virtual
            // DimmingStrategy_SelectionChanged.
            ComboControlParamter comboControlParamter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = driverCollection,
                KeyName = "Dimming Strategy",
                DisplayLabel = "Dimming Strategy"
            };

            ComboControl comboControlIcon = null;
            ControlCollection control = CreatComboControlCollection(comboControlParamter, out comboControlIcon);
            comboControlIcon.SelectionChanged += DimmingStrategy_SelectionChanged;
            this.GeneralSettingCollection.Add("Dimming Strategy", control);
        }

        /// <summary>
        /// Crread Number Control Collection
        /// </summary>
        /// <param name="numberControlParameter"></param>
        /// <param name="numberIcon"></param>
        /// <param name="driverControl"></param>
        /// <returns></returns>
        protected ControlCollection CreatNumberControlCollection(NumberControlParameter numberControlParameter, out NumberUpDownControl numberIcon, ControlCollection driverControl = null)
        {
            // The view model gets the value and limits. The control gets the same limits plus
            // unit, label text, increment and decimal places directly. Only the number itself
            // flows through the two-way VALUE binding.
            NumberControlVM numberVM = new NumberControlVM()
            {
                VALUE = numberControlParameter.Value,
                Maximum = numberControlParameter.MaxValue,
                Minimum = numberControlParameter.MinValue
            };
            if (driverControl == null)
            {
                driverControl = new ControlCollection(System.Windows.Visibility.Visible);
            }
            numberIcon = new NumberUpDownControl();

            numberIcon.Maximum = numberControlParameter.MaxValue;
            numberIcon.Minimum = numberControlParameter.MinValue;
            numberIcon.Unit = numberControlParameter.Unit;
            numberIcon.DisplayContent = numberControlParameter.DisplayContent;
            numberIcon.Increment = numberControlParameter.Increment;

            Binding binding = new Binding("VALUE");
            binding.Source = numberVM;
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            numberIcon.DataContext = numberVM;
            numberIcon.DecimalPlaces = numberControlParameter.DecimalPlaces;
            numberIcon.SetBinding(NumberUpDownControl.NumberProperty, binding);

            // Filed under KeyName in both ControlVMArray and SettingCollection, so a lookup by
            // that key finds either the view model or the control. A key already in the group
            // throws.
            driverControl.ControlVMArray.Add(numberControlParameter.KeyName, numberVM);
            driverControl.SettingCollection.Add(numberControlParameter.KeyName, numberIcon);
            if (!string.IsNullOrEmpty(numberControlParameter.DisplayLabel))
            {
                driverControl.displayLabel = numberControlParameter.DisplayLabel;
            }
            return driverControl;
        }

        protected ControlCollection CreatTextControlCollection(TextControlParamter textControlParamter, out TextControl textIcon, ControlCollection driverControl = null)
        {
            // Text counterpart of CreatNumberControlCollection. The limits, type, IgnoreError and
            // Check settings go to TextControlVM, and the two-way Value binding reports that view
            // model's data errors.
            TextControlVM textVM = new TextControlVM()
            {
                Value = textControlParamter.Value,
                Maximum = textControlParamter.MaxValue,
                Minimum = textControlParamter.MinValue,
                type = textControlParamter.type,
                IgnoreError = textControlParamter.IgnoreError,
                Check = textControlParamter.Check
            };
            if (driverControl == null)
            {
                driverControl = new ControlCollection(System.Windows.Visibility.Visible);
            }
            textIcon = new TextControl();

            textIcon.Unit = textControlParamter.Unit;
            textIcon.DisplayContent = textControlParamter.DisplayContent;

            Binding binding = new Binding("Value");
            binding.Source = textVM;
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            textIcon.DataContext = textVM;
            textIcon.SetBinding(TextControl.DisplayTextProperty, binding);

            driverControl.ControlVMArray.Add(textControlParamter.KeyName, textVM);
            driverControl.SettingCollection.Add(textControlParamter.KeyName, textIcon);
            if (!string.IsNullOrEmpty(textControlParamter.DisplayLabel))
            {
                driverControl.displayLabel = textControlParamter.DisplayLabel;
            }
            return driverControl;
        }


        /// <summary>
        /// Empty in the base; a subclass can override it to act on the bank info and configuration
        /// handle it receives.
        /// </summary>
        public virtual void UpdateDataPreHanldeFunc(RWBankInfo rsBankInfo, ConfigureReadWrite cwHandle)
        {

        }

        /// <summary>
        /// Rounds to one decimal place. If the remainder beyond the tenths exceeds 0.05, 0.05 is
        /// added first; then Convert.ToInt32 rounds precent × 10 to the nearest integer, with ties
        /// to even, and the result is divided by 10. Example: 12.36 becomes 12.41, 124.1 rounds to
        /// 124, giving 12.4. For 12.34 the remainder is about 0.04, so 123.4 rounds to 123, giving
        /// 12.3.
        /// </summary>
        protected double ReCalPercent(double precent)
        {
            double remainder = precent % 0.1;
            if (remainder > 0.05)
            {
                precent += 0.05;
            }
            precent = (Convert.ToDouble(Convert.ToInt32(precent * 10))) / 10;
            return precent;
        }
        


        /// <summary>
        /// All three CH1 minimum-level setters use the key "CH1 Minimum Level", so a build calls
        /// just one of them. They differ only in label, plus the rounding and change handler in the
        /// 10V variant. Values are percentages with one decimal place.
        /// </summary>
        public void SetMinLevelPropertyIcon1(Decimal level, Decimal maxLevel, Decimal minLevel)
        {
            NumberUpDownControl numberIcon = null;
            NumberControlParameter numberControlParameter = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(level),
                MaxValue = maxLevel,
                MinValue = minLevel,
                KeyName = "CH1 Minimum Level",
                DisplayLabel = "Minimum Dimming Level  (CH1)",
                Unit = "%",
                DecimalPlaces = 1
            };

            ControlCollection control = CreatNumberControlCollection(numberControlParameter, out numberIcon);
            this.GeneralSettingCollection.Add("CH1 Minimum Level", control);
        }
        public void SetMinLevelPropertyIcon(Decimal level, Decimal maxLevel, Decimal minLevel)
        {
            NumberUpDownControl numberIcon = null;
            NumberControlParameter numberControlParameter = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(level),
                MaxValue = maxLevel,
                MinValue = minLevel,
                KeyName = "CH1 Minimum Level",
                DisplayLabel = "Minimum Dimming Level",
                Unit = "%",
                DecimalPlaces = 1
            };

            ControlCollection control = CreatNumberControlCollection(numberControlParameter, out numberIcon);
            this.GeneralSettingCollection.Add("CH1 Minimum Level", control);
        }

        protected virtual void numericUpDown_ValueChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Rounds the level with ReCalPercent before display: 9.96 becomes 10.01, then 100.1 rounds
        /// to 100, giving 10.0. It also subscribes numericUpDown_ValueChanged, so an override can
        /// react to edits.
        /// </summary>
        public void SetMinLevelPropertyIcon10V(Decimal level, Decimal maxLevel, Decimal minLevel)
        {
            NumberUpDownControl numberIcon = null;
            level = Convert.ToDecimal(ReCalPercent(Convert.ToDouble(level)));
            NumberControlParameter numberControlParameter = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(level),
                MaxValue = maxLevel,
                MinValue = minLevel,
                KeyName = "CH1 Minimum Level",
                DisplayLabel = "Minimum Dimming Level",
                Unit = "%",
                DecimalPlaces = 1
            };
            ControlCollection control = CreatNumberControlCollection(numberControlParameter, out numberIcon);
            numberIcon.NumberChanged += new System.Windows.Controls.TextChangedEventHandler(numericUpDown_ValueChanged);
            this.GeneralSettingCollection.Add("CH1 Minimum Level", control);
        }

        /// <summary>
        /// CH2 counterpart of the minimum level entry, under the key "CH2 Minimum Level".
        /// </summary>
        public void SetMinLevelPropertyIcon2(Decimal level, Decimal maxLevel, Decimal minLevel)
        {
            NumberUpDownControl numberIcon = null;
            NumberControlParameter numberControlParameter = new NumberControlParameter()
            {
                Value = Convert.ToDecimal(level),
                MaxValue = maxLevel,
                MinValue = minLevel,
                KeyName = "CH2 Minimum Level",
                DisplayLabel = "Minimum Dimming Level  (CH2)",
                Unit = "%",
                DecimalPlaces = 1
            };

            ControlCollection control = CreatNumberControlCollection(numberControlParameter, out numberIcon);
            this.GeneralSettingCollection.Add("CH2 Minimum Level", control);
        }

        /// <summary>
        /// Set NTC IIcon
        /// </summary>
        /// <param name="value"></param>
        protected void SetNTCPropertyIcon(decimal value)
        {
            // Integer entry limited to 25–125 under the key "NTC". The value is shown as given,
            // with no scaling.
            NumberUpDownControl numberIcon = null;
            NumberControlParameter numberControlParameter = new NumberControlParameter()
            {
                Value = value,
                MaxValue = 125,
                MinValue = 25,
                KeyName = "NTC",
                DisplayLabel = "NTC",
                DecimalPlaces = 0
            };

            ControlCollection control = CreatNumberControlCollection(numberControlParameter, out numberIcon);
            this.GeneralSettingCollection.Add("NTC", control);
        }
        /// <summary>
        /// Shows value + 1 within a 1–512 range, so a passed 0 appears as 1 and 511 as 512.
        /// </summary>
        protected void SetDmxStartAddressIcon(decimal value)
        {
            NumberUpDownControl numberIcon = null;
            NumberControlParameter numberControlParameter = new NumberControlParameter()
            {
                Value = value + 1,
                MaxValue = 512,
                MinValue = 1,
                KeyName = "DMX Start Address",
                DisplayLabel = "DMX Start Address",
                DecimalPlaces = 0
            };

            ControlCollection control = CreatNumberControlCollection(numberControlParameter, out numberIcon);
            this.GeneralSettingCollection.Add("DMX Start Address", control);
        }
        /// <summary>
        /// Text-box form of the same +1 offset: "0" shows as "1". Convert.ToUInt16 throws
        /// FormatException on non-numeric text and OverflowException outside 0–65535. The limits
        /// are passed as strings, with Check on and type double, for TextControlVM to validate.
        /// Both overloads use the key "DMX Start Address", so only one can be added per build.
        /// </summary>
        protected virtual void SetDmxStartAddressIcon(string value)
        {
            TextControl textIcon = null;
            TextControlParamter textControlParamter = new TextControlParamter
            {

                Value = (Convert.ToUInt16(value) + 1).ToString(),
                MaxValue = 512.ToString(),
                MinValue = 1.ToString(),
                KeyName = "DMX Start Address",
                DisplayLabel = "DMX Start Address",
                Check = true,
                type = typeof(double)
            };


            ControlCollection control = CreatTextControlCollection(textControlParamter, out textIcon);
            textIcon.valueTextBox.IsEnabled = true;
            this.GeneralSettingCollection.Add("DMX Start Address", control);
        }

        protected void SetDmxDeviceLabelIcon(string deviceLabel)
        {
            // Free-text device label typed as string, with Check on, no limits and a blank unit.
            TextControl textIcon = null;
            TextControlParamter textControlParamter = new TextControlParamter
            {
                Value = deviceLabel,
                KeyName = "Device Label",
                DisplayLabel = "Device Label",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "",
            };


            ControlCollection control = CreatTextControlCollection(textControlParamter, out textIcon);
            this.GeneralSettingCollection.Add("Device Label", control);
            textIcon.valueTextBox.IsEnabled = true;
        }
        /// <summary>
        /// Set Maximum Input Voltage IIcon
        /// </summary>
        /// <param name="voltage"></param>
        /// <param name="maxVoltate"></param>
        /// <param name="minVoltage"></param>
        public void SetMaxVolPropertyIcon(Decimal voltage, Decimal maxVoltate, Decimal minVoltage)
        {
            // DecimalPlaces and Increment are left at NumberControlParameter's defaults, unlike
            // the level setters, which fix DecimalPlaces.
            NumberUpDownControl numberIcon = null;
            NumberControlParameter numberControlParameter = new NumberControlParameter()
            {
                Value = voltage,
                MaxValue = maxVoltate,
                MinValue = minVoltage,
                KeyName = "CH1 Maximum 0-10V Input Voltage",
                DisplayLabel = "Maximum 0-10V Input Voltage",
                Unit = "V"
            };

            ControlCollection control = CreatNumberControlCollection(numberControlParameter, out numberIcon);
            this.GeneralSettingCollection.Add("CH1 Maximum 0-10V Input Voltage", control);
        }


        /// <summary>
        /// The key "CV Mode Enable" is the one GetConstantVolFlagIndex reads.
        /// </summary>
        public void SetConstantVolFlagIcon(int select, Dictionary<string, string> volFlagCollection)
        {
            ComboControlParamter comboControlParamter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = volFlagCollection,
                KeyName = "CV Mode Enable",
                DisplayLabel = "CV Mode Enable"
            };
            ComboControl comboControlIcon = null;
            ControlCollection control = CreatComboControlCollection(comboControlParamter, out comboControlIcon);
            this.GeneralSettingCollection.Add("CV Mode Enable", control);
        }

        protected void SetConstantVoltageIcon(string value, string maxValue, string minValue)
        {
            // The raw value is in hundredths of a volt: "2400" shows as 24 and "1250" as 12.5,
            // with the text formatted in the current culture. maxValue and minValue are passed
            // through without the /100 scaling.
            TextControl textIcon = null;
            TextControlParamter textControlParamter = new TextControlParamter
            {
                Value = (Convert.ToUInt16(value) / 100.0).ToString(),
                MaxValue = maxValue,
                MinValue = minValue,
                KeyName = "CV Voltage",
                DisplayLabel = "CV Voltage",
                Check = true,
                type = typeof(double),
                Unit = "V"
            };

            ControlCollection control = CreatTextControlCollection(textControlParamter, out textIcon);
            textIcon.valueTextBox.IsEnabled = true;
            this.GeneralSettingCollection.Add("CV Voltage", control);
        }

        /// <summary>
        /// The key "Logarithm" is the one GetStandardCurveIndex reads.
        /// </summary>
        public void SetStandardCurveIcon(int select, Dictionary<string, string> standardCurveCollection)
        {
            ComboControlParamter comboControlParamter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = standardCurveCollection,
                KeyName = "Logarithm",
                DisplayLabel = "Logarithm"
            };
            ComboControl comboControlIcon = null;
            ControlCollection control = CreatComboControlCollection(comboControlParamter, out comboControlIcon);
            this.GeneralSettingCollection.Add("Logarithm", control);
        }

        /// <summary>
        /// The key "PWM Enable" is the one GetPwmEnableIndex reads.
        /// </summary>
        public void SetPWMEnableIcon(int select, Dictionary<string, string> pwmEnableCollection)
        {
            ComboControlParamter comboControlParamter = new ComboControlParamter()
            {
                Select = select,
                DriverCollection = pwmEnableCollection,
                KeyName = "PWM Enable",
                DisplayLabel = "PWM Enable"
            };
            ComboControl comboControlIcon = null;
            ControlCollection control = CreatComboControlCollection(comboControlParamter, out comboControlIcon);
            this.GeneralSettingCollection.Add("PWM Enable", control);
        }

        /// <summary>
        /// Integer level under the key "Power On Level". SetFailureLevelIcon below builds the same
        /// shape under "System Failure Level".
        /// </summary>
        public void SetPowerOnLevelIcon(decimal level, decimal maxLevel, decimal minLevel)
        {
            NumberUpDownControl numberIcon = null;
            NumberControlParameter numberControlParameter = new NumberControlParameter()
            {
                Value = level,
                MaxValue = maxLevel,
                MinValue = minLevel,
                DecimalPlaces = 0,
                KeyName = "Power On Level",
                DisplayLabel = "Power On Level"
            };

            ControlCollection control = CreatNumberControlCollection(numberControlParameter, out numberIcon);
            this.GeneralSettingCollection.Add("Power On Level", control);
        }
        public void SetFailureLevelIcon(decimal level, decimal maxLevel, decimal minLevel)
        {
            NumberUpDownControl numberIcon = null;
            NumberControlParameter numberControlParameter = new NumberControlParameter()
            {
                Value = level,
                MaxValue = maxLevel,
                MinValue = minLevel,
                DecimalPlaces = 0,
                KeyName = "System Failure Level",
                DisplayLabel = "System Failure Level"
            };

            ControlCollection control = CreatNumberControlCollection(numberControlParameter, out numberIcon);
            this.GeneralSettingCollection.Add("System Failure Level", control);
        }

        #region 数据下载相关函数
        /// <summary>
        /// Commit the edited values of the current and setting controls
        /// </summary>
        public string DataCommit()
        {
            //commit current;
            int i = 0;
            // Returns the first error found, or an empty string when every binding group commits.
            // Current controls are checked first, then every general group, then only the groups
            // in SelectSettingCollection[SelectIndex], so SelectSettingCollection must be set and
            // SelectIndex in range. Each successful CommitEdit is followed by BeginEdit, which
            // reopens editing for later changes.
            if (CurrentControlCollection != null)
            {
                // i counts entries in enumeration order and picks currentVMArray[i] for the error
                // text. It pairs each control with the view model that SetCurrentPropertyIcon
                // created at the same position.
                foreach (KeyValuePair<string, CurrentControl> kv in CurrentControlCollection)
                {
                    if (kv.Value.BindingGroup.CommitEdit())
                    {
                        kv.Value.BindingGroup.BeginEdit();
                    }
                    else
                    {
                        // The channel view model's own error text is preferred; without one, a
                        // generic current message is returned.
                        if (!string.IsNullOrEmpty(currentVMArray[i].Error))
                        {
                            return currentVMArray[i].Error;
                        }
                        return "There is some error about current setting";
                    }
                    i++;
                }
            }

            foreach (KeyValuePair<string, ControlCollection> kv in GeneralSettingCollection)
            {
                foreach (KeyValuePair<string, UserControl> ctrlKV in kv.Value.SettingCollection)
                {
                    // Controls without a binding group are skipped, so they never block a commit.
                    if (ctrlKV.Value.BindingGroup == null)
                    {
                        continue;
                    }
                    if (ctrlKV.Value.BindingGroup.CommitEdit())
                    {
                        ctrlKV.Value.BindingGroup.BeginEdit();
                    }
                    else
                    {
                        // ControlVM.ErrorMessage is read through the type, not from this control's
                        // view model, so the same shared message is returned for any failing
                        // control. When it is empty, the failing control's key is named instead.
                        if (!string.IsNullOrEmpty(ControlVM.ErrorMessage))
                        {
                            return ControlVM.ErrorMessage;
                        }
                        return "There is some error about " + ctrlKV.Key + " setting";
                    }
                }
            }

            // Only the active selection slot is validated; groups in other slots are not committed
            // here.
            foreach (KeyValuePair<string, ControlCollection> kv in SelectSettingCollection[SelectIndex])
            {
                foreach (KeyValuePair<string, UserControl> item in kv.Value.SettingCollection)
                {
                    if (item.Value.BindingGroup == null)
                    {
                        continue;
                    }
                    if (item.Value.BindingGroup.CommitEdit())
                    {
                        item.Value.BindingGroup.BeginEdit();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(ControlVM.ErrorMessage))
                        {
                            return ControlVM.ErrorMessage;
                        }
                        return "There is some error about " + item.Key + " setting";
                    }
                }
            }
            return string.Empty;
        }
        #endregion

        #region 控件数值比较函数
        /// <summary>
        /// Exact-key scan of one group's controls, returning null when the key is absent.
        /// </summary>
        protected System.Windows.Controls.UserControl GetUserControlFromCollection(string keyName, ControlCollection controlCollection)
        {
            foreach (KeyValuePair<string, System.Windows.Controls.UserControl> kv in controlCollection.SettingCollection)
            {
                if (kv.Key.Equals(keyName))
                {
                    return kv.Value;
                }
            }
            return null;
        }
        /// <summary>
        /// Get control view model from setting control collection according to key name
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="controlCollection"></param>
        /// <returns></returns>
        protected ControlVM GetUserControlVMFromCollection(string keyName, ControlCollection controlCollection)
        {
            // Same scan over the group's view models; null means the key is not in this group.
            foreach (KeyValuePair<string, ControlVM> kv in controlCollection.ControlVMArray)
            {
                if (kv.Key.Equals(keyName))
                {
                    return kv.Value;
                }
            }
            return null;
        }
        /// <summary>
        /// Get control from setting control collection according to key name
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="selectIndex"></param>
        /// <returns></returns>
        protected UserControl GetUserControlFromKeyName(string keyName, int selectIndex = -1)
        {
            // Searches the general groups first, so a general key shadows the same key in a
            // selection slot. A selection slot is searched only when selectIndex is given
            // explicitly and is below SelectSettingCollection.Length. Unlike GetUserControlVM, it
            // does not fall back to SelectIndex, and it returns null instead of throwing.
            UserControl userControl = null;
            foreach (KeyValuePair<string, ControlCollection> item in GeneralSettingCollection)
            {
                userControl = GetUserControlFromCollection(keyName, item.Value);
                if (userControl != null)
                {
                    return userControl;
                }
            }

            if (selectIndex == -1 || SelectSettingCollection == null)
            {
                return null;
            }
            if (selectIndex >= SelectSettingCollection.Length)
            {
                return null;
            }
            foreach (KeyValuePair<string, ControlCollection> item in this.SelectSettingCollection[selectIndex])
            {
                userControl = GetUserControlFromCollection(keyName, item.Value);
                if (userControl != null)
                {
                    return userControl;
                }
            }

            return userControl;
        }
        /// <summary>
        ///  Get control view model from setting control collection according to key name.We don't need to manipluate the userControl directly.
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="selectIndex"></param>
        /// <returns></returns>
        protected ControlVM GetUserControlVM(string keyName, int selectIndex = -1)
        {
            // Searches the general groups first. An omitted selectIndex (-1) falls back to the
            // SelectIndex property. The lookup throws rather than returning null when SelectIndex
            // is also -1, SelectSettingCollection is null, the index is too large, or the key is
            // absent. Callers cast the result to the view model type they expect.
            foreach (KeyValuePair<string, ControlCollection> item in GeneralSettingCollection)
            {
                ControlVM controlVM = GetUserControlVMFromCollection(keyName, item.Value);
                if (controlVM != null)
                {
                    return controlVM;
                }
            }
            if (selectIndex == -1)
            {
                selectIndex = SelectIndex;
            }
            if (selectIndex == -1 || SelectSettingCollection == null)
            {
                throw new System.Exception("Can not find " + keyName + " vm");
            }
            if (selectIndex >= SelectSettingCollection.Length)
            {
                throw new System.Exception("Can not find " + keyName + " vm");
            }
            foreach (KeyValuePair<string, ControlCollection> item in SelectSettingCollection[selectIndex])
            {
                ControlVM controlVM = GetUserControlVMFromCollection(keyName, item.Value);
                if (controlVM != null)
                {
                    return controlVM;
                }
            }
            throw new System.Exception("Can not find " + keyName + " vm");
        }
        /// <summary>
        /// Judge whether VM is included in groups
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="selectIndex"></param>
        /// <returns></returns>
        protected bool IsUserControlVMIncluded(string keyName, int selectIndex)
        {
            // Checks only the selection slot, never the general groups. A null
            // SelectSettingCollection or an out-of-range index throws inside the try and is
            // reported as false.
            try
            {
                foreach (KeyValuePair<string, ControlCollection> item in SelectSettingCollection[selectIndex])
                {
                    ControlVM controlVM = GetUserControlVMFromCollection(keyName, item.Value);
                    if (controlVM != null)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {

            }

            return false;
        }

        /// <summary>
        /// Get the index of dimming strategy
        /// </summary>
        /// <returns></returns>
        protected int GetDimmingStrategyIndex()
        {
            // The cast throws InvalidCastException if the key holds a different kind of view
            // model. A missing key surfaces as the exception from GetUserControlVM, which searches
            // the general groups and then the SelectIndex slot.
            ComboControlVM curveComboVM = (ComboControlVM)GetUserControlVM("Dimming Strategy");
            if (curveComboVM != null)
            {
                return curveComboVM.SELECT_INDEX;
            }
            throw new System.ArgumentException("Can not find dimming strategy key");
        }
        /// <summary>
        /// Get the index of constant voltage flag index
        /// </summary>
        /// <returns></returns>
        protected int GetConstantVolFlagIndex()
        {
            // Reads the combo that SetConstantVolFlagIcon creates, with the same lookup and
            // failure rules as GetDimmingStrategyIndex.
            ComboControlVM curveComboVM = (ComboControlVM)GetUserControlVM("CV Mode Enable");
            if (curveComboVM != null)
            {
                return curveComboVM.SELECT_INDEX;
            }
            throw new System.ArgumentException("Can not find constant voltage flag key");
        }
        /// <summary>
        /// Get the index of pwm enable index
        /// </summary>
        /// <returns></returns>
        protected int GetPwmEnableIndex()
        {
            // Reads the combo that SetPWMEnableIcon creates, with the same lookup rules.
            ComboControlVM curveComboVM = (ComboControlVM)GetUserControlVM("PWM Enable");
            if (curveComboVM != null)
            {
                return curveComboVM.SELECT_INDEX;
            }
            throw new System.ArgumentException("Can not find constant voltage flag key");
        }
        protected int GetStandardCurveIndex()
        {
            // Reads the combo that SetStandardCurveIcon creates, with the same lookup rules.
            ComboControlVM curveComboVM = (ComboControlVM)GetUserControlVM("Logarithm");
            if (curveComboVM != null)
            {
                return curveComboVM.SELECT_INDEX;
            }
            throw new System.ArgumentException("Can not find Standard Curve key");
        }
        /// <summary>
        /// Get Combo Control INdex
        /// </summary>
        /// <returns></returns>
        protected int GetIndex(string indexName)
        {
            // General form of the index readers above for any key. The key must name a
            // ComboControlVM, or the cast throws.
            ComboControlVM curveComboVM = (ComboControlVM)GetUserControlVM(indexName);
            if (curveComboVM != null)
            {
                return curveComboVM.SELECT_INDEX;
            }
            throw new System.ArgumentException(string.Format("Can not find {0} key",indexName));
        }
        /// <summary>
        /// Get the index of driver curve
        /// </summary>
        /// <returns></returns>
        protected virtual int GetDimmingCurveIndex()
        {
            // Virtual, so a subclass can read the curve another way; the base reads the "CH1
            // Dimming Curve" combo.
            ComboControlVM curveComboVM = (ComboControlVM)GetUserControlVM("CH1 Dimming Curve");
            if (curveComboVM != null)
            {
                return curveComboVM.SELECT_INDEX;
            }
            throw new System.ArgumentException("Can not find dimming curve key");
        }
        /// <summary>
        /// Get the index of driver curve
        /// </summary>
        /// <returns></returns>
        protected int GetDimmingCurveIndex2()
        {
            // Reads the combo that SetCurvePropertyIcon2 creates.
            ComboControlVM curveComboVM = (ComboControlVM)GetUserControlVM("CH2 Dimming Curve");
            if (curveComboVM != null)
            {
                return curveComboVM.SELECT_INDEX;
            }
            throw new System.ArgumentException("Can not find dimming curve key");
        }

        #endregion

        /// <summary>
        /// Empty in the base; a subclass can override it to append its own descriptors, much as
        /// AddPlatformWriteContent does for the platform ones.
        /// </summary>
        protected virtual void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {

        }
        /// <summary>
        /// Empty in the base; a subclass can override it to build its write content from values
        /// that were read.
        /// </summary>
        protected virtual void AddDriverWriteContentFromReadSetting()
        {

        }
        /// <summary>
        /// Generate special writre content while download from driver
        /// </summary>
        public virtual void PreSaveJson()
        {

        }
        public virtual string GetDriverVersion()
        {
            // The base returns null here and from GetSerialNumber below, so callers must handle
            // null unless a subclass overrides them.
            return null;
        }
        public virtual string GetSerialNumber()
        {
            return null;
        }
        public virtual ConfigureReadWrite GenerateWriteArray()
        {
            // The base returns null, meaning no write bundle was produced.
            return null;
        }
        /// <summary>
        /// While user click the write button, generate the write bundle
        /// </summary>
        /// <returns></returns>
        public virtual ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            // The base returns null here as well, so nothing is written unless a subclass
            // overrides this.
            return null;
        }
    }

}
