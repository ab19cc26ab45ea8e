/*
 * Builds, loads and saves the settings screen for a DALI driver whose dimming strategy can be DT8
 * XY (key "0"), DT6 four-channel (key "2") or DT6 solo (key "3"). One constructor reads stored
 * values by property name from a ConfigureReadWrite source and the other reads raw bytes by bank
 * and address from an RWBankInfo; both then build the shared controls and the per-strategy
 * controls. Each HandleRWContent field keeps its current value as a string, and that value is both
 * what the screen shows and what gets written back. The screen is held in GeneralSettingCollection
 * and in SelectSettingCollection, which has one slot per strategy key, and the strategy combo box
 * rebuilds the general part when it changes. On save, AddDriverWriteContent and
 * AddDriverWriteContentFromReadSetting collect the property entries into a write list, with the
 * strategy-specific entries added last.
 */
using DimmingAction;
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using static Ellatro.TouchSetting.Help.Configure;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Adds to the banked settings control the strategy choice, the DT8 mode byte, the DALI power
    /// switch and the constant-voltage flag, and makes the channel controls depend on the chosen
    /// strategy.
    /// </summary>
    public class SettingControlDali4ChXY07Banks : SettingControl07Banks
    {
        /// <summary>
        /// Maps each stored strategy code to its display text. A key's position in Keys.ToList() is
        /// used as the combo box index, so with power enabled index 1 maps to "2", and without
        /// power index 0 maps to "2".
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc;
        /// <summary>
        /// Set from the constructor argument, then kept true only if the stored power byte is 0 or
        /// 1. It decides which description map is used, whether the power combo is shown, and how
        /// the power entry is flagged on save.
        /// </summary>
        private bool powerEnable;
        private bool powerOnFailureLevelCtEnable;

        /// <summary>
        /// Picks between two description maps. Without power the map has only the DT6 keys "2" and
        /// "3". With power it has three entries and starts with the DT8 entry, and
        /// GetDriverTypeByDimmingStrategy checks for exactly that shape.
        /// </summary>
        private void InitDimmingStrategyDes(bool powerEnable = true)
        {
            if (!powerEnable)
            {
                dimmingStrategyDesc = new Dictionary<string, string>()
                {
                    {"2" , "DT 6 4Ch Driver" },
                    {"3", "DT 6 Solo Driver" },
                };
            }
            else
            {
                dimmingStrategyDesc = new Dictionary<string, string>()
                {
                    { "0", "DT 8 XY Driver With Power" },
                    { "2" , "DT 6 4Ch Driver With Power" },
                    { "3", "DT 6 Solo Driver With Power" },
                };
            }
        }

        /// <summary>
        /// Curve choices for the combo box. Key "0" is Logarithmic, which matches the dimmingCurve
        /// == 0 branches that call the log conversion functions, and any other index uses the
        /// linear ones.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>()
        {
             { "0", "Logarithmic" },
             { "1", "Linear" },
        };

        /// <summary>
        /// Labels for the DALI power combo. The stored power byte is clamped to 0 or 1 before it is
        /// used as the selected index.
        /// </summary>
        private Dictionary<string, string> powerEnableDesc = new Dictionary<string, string>()
        {
             { "0", "Disable" },
             { "1", "Enable" },
        };

        /// <summary>
        /// MIN_LEVEL_COLLECTION
        /// The Minimum Level property is used to enforce a minimum output during constant-voltage operation only. 
        /// In future versions of the standard, this restriction may be lifted and the Minimum Level property will then be used for constant-current operation as well.
        /// If the Fade Level falls below the Minimum Level, the output level is set to zero.
        /// </summary>
        private Dictionary<string, string> fadeLevelDesc = new Dictionary<string, string>()
        {
            { "0", "0"},
            { "0.7", "358" },
            { "1.0", "253" },
            { "1.4", "179" },
            { "2.0", "127" },
            { "2.8", "89.4" },
            { "4.0", "63.3" },
            { "5.7", "44.7" },
            { "8.0", "31.6" },
            { "11.3", "22.4" },
            { "16.0", "15.8" },
            { "22.6", "11.2" },
            { "32.0", "7.9" },
            { "45.3", "5.6" },
            { "64.0", "4.0" },
            { "90.5", "2.8" },
        };

        /// <summary>
        /// Bank, address, length and type of the strategy byte, read from the DALI settings
        /// configuration under the DIMMING_STRATEGY entry. The Convert.ToInt16 calls run when the
        /// object is created, so a non-numeric configuration value throws from the constructor.
        /// </summary>
        HandleRWContent dimmingStrategyProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Type"),
        };

        /// <summary>
        /// The DT8 mode byte is never shown on screen. It is only computed on save: 0x10 (16) when
        /// the strategy key is "0", otherwise 0.
        /// </summary>
        HandleRWContent dimmingModeDt8Property = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Type"),
        };

        /// <summary>
        /// The DALI power output byte. Its stored value decides powerEnable, and the power combo
        /// reads and writes this value.
        /// </summary>
        HandleRWContent dt8PowerEnableProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Type"),
        };

        /// <summary>
        /// Read from the XY-specific settings section, unlike the other three, and it also carries
        /// a ReadOnly flag parsed with bool.Parse. When its value is "1", InitDali skips
        /// InitCurrent, and on save it is always passed with the true flag.
        /// </summary>
        HandleRWContent constantVolFlagProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliXYSettingValue("CONSTANT_VOLTAGE_ENABLE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CONSTANT_VOLTAGE_ENABLE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CONSTANT_VOLTAGE_ENABLE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CONSTANT_VOLTAGE_ENABLE", "Length")),
            Type = SettingConfig.GetDaliXYSettingValue("CONSTANT_VOLTAGE_ENABLE", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetDaliXYSettingValue("CONSTANT_VOLTAGE_ENABLE", "ReadOnly")),
        };

        #region Constructor
        /// <summary>
        /// Loads stored values by property name. The power flag must be settled before
        /// InitDimmingStrategyDes, because that call picks the description map that the strategy
        /// index lookups in InitDali depend on.
        /// </summary>
        public SettingControlDali4ChXY07Banks(ConfigureReadWrite configureReadWrite, bool powerEnable = true)
            : base(configureReadWrite)
        {
            this.powerEnable = powerEnable;
            if (this.powerEnable)
            {
                // Any stored power value other than 0 or 1 turns power handling off. For example,
                // 2 gives powerEnable false, so the map without the DT8 entry is used and no power
                // combo is built.
                dt8PowerEnableProperty.Value = GetConfigureValue(configureReadWrite, dt8PowerEnableProperty.Name);
                ushort powerEnableValue = Convert.ToUInt16(dt8PowerEnableProperty.Value);
                this.powerEnable = powerEnableValue == 0 || powerEnableValue == 1;
            }
            constantVolFlagProperty.Value = GetConfigureValue(configureReadWrite, constantVolFlagProperty.Name);
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            InitDimmingStrategyDes(this.powerEnable);
            ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);

            // This constructor loads the aux value only when the aux function is supported, while
            // the bank constructor always reads it.
            if (SupportEnableAuxFunction())
            {
                var value = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
                auxOutputProperty.Value = value.ToString();
            }

            // One dictionary for each strategy code from 0 to 3, so that SelectIndex can index the
            // array directly. These must exist before InitSelectDriverParameter adds to slots 2
            // and 3.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[] {
                new Dictionary<string , ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>()
            };

            InitDali();
            // SelectIndex is the strategy code itself (0, 2 or 3), not the combo box position.
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            // Builds controls for every strategy up front, not just the selected one, so that
            // switching strategies does not need a rebuild. Case 0 adds nothing.
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);
            IniHistoryInformation();
            InitCurrentIconState(SelectIndex);

            // The PWM value is loaded and its control built after everything else, including the
            // icon state for the selected strategy.
            pwmEnableProperty.Value = GetConfigureValue(configureReadWrite, pwmEnableProperty.Name);
            InitPwmEnable();
        }

        /// <summary>
        /// Same sequence as the configuration constructor, but every value comes from a byte at the
        /// property's bank number and address, converted to a decimal string.
        /// </summary>
        public SettingControlDali4ChXY07Banks(RWBankInfo rwBankInfo, bool powerEnable = true)
            : base(rwBankInfo)
        {
            this.powerEnable = powerEnable;
            if (powerEnable)
            {
                var value = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
                dt8PowerEnableProperty.Value = value.ToString();
                ushort powerEnableValue = Convert.ToUInt16(dt8PowerEnableProperty.Value);
                this.powerEnable = powerEnableValue == 0 || powerEnableValue == 1;
            }

            constantVolFlagProperty.Value = rwBankInfo.ReadByteValue(constantVolFlagProperty.BankNo, constantVolFlagProperty.Address).ToString();

            // A stored strategy outside 0 to 3 falls back to 0x03 (solo). For example, a byte of 9
            // is stored as "3" before the description map is built.
            var strategyValue = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            if (strategyValue < 0 || strategyValue > 3)
            {
                strategyValue = 0x03;
            }
            dimmingStrategyProperty.Value = strategyValue.ToString();
            InitDimmingStrategyDes(this.powerEnable);
            ntcProperty.Value = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address).ToString();

            // Read without checking SupportEnableAuxFunction. EnableAux later clamps this value to
            // 0 or 1 for display.
            var auxOutputValue = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxOutputValue.ToString();

            SelectSettingCollection = new Dictionary<string, ControlCollection>[] {
                new Dictionary<string , ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>()
            };

            InitDali();
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);
            InitCurrentIconState(SelectIndex);

            pwmEnableProperty.Value = rwBankInfo.ReadByteValue(pwmEnableProperty.BankNo, pwmEnableProperty.Address).ToString();
            InitPwmEnable();
        }
        #endregion

        /// <summary>
        /// Does nothing unless UpdateSettingIconEvent has a subscriber. Otherwise it maps the combo
        /// position to a strategy key, clears the general controls, and rebuilds DALI and PWM
        /// controls for that key before raising the event and refreshing the icon state.
        /// </summary>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            if (UpdateSettingIconEvent != null)
            {
                string dimmingStrategyKey = dimmingStrategyDesc.Keys.ToList()[combox.SelectedIndex];
                // Cleared first because InitDali(string) and InitPwmEnable add their controls
                // again under the same keys.
                GeneralSettingCollection.Clear();
                // Update Dali
                InitDali(dimmingStrategyKey);
                // Update PwmEnable
                InitPwmEnable();
                SelectIndex = Convert.ToUInt16(dimmingStrategyKey);
                UpdateSettingIconEvent();
                InitCurrentIconState(SelectIndex);
            }
        }

        #region Deal DALI

        /// <summary>
        /// Builds the general DALI controls from the stored strategy value. It shows the curve and
        /// minimum level once for all channels unless the strategy is "2" (four-channel), which
        /// gets per-channel in-line controls instead. It then adds the aux, power and NTC controls.
        /// </summary>
        private void InitDali()
        {
            var dimmingStrategyKey = dimmingStrategyProperty.Value;
            // Position of the stored key in the description map, used as the combo selection. For
            // example, stored "3" with power enabled gives 2.
            int dimmingStrategyIndex = Convert.ToInt32(dimmingStrategyDesc.Keys.ToList().IndexOf(dimmingStrategyKey));

            if (!string.Equals(constantVolFlagProperty.Value, "1"))
            {
                InitCurrent();
            }
            // The driver-type combo receives the key list, so its positions line up with
            // dimmingStrategyDesc.
            SetDriverTypePropertyIcon(dimmingStrategyIndex, dimmingStrategyDesc);

            // dimming curve
            int dimmingCurve = Convert.ToInt32(channelDimmingCurvePropertyArray[0].Value);
            if (dimmingStrategyKey != "2")
            {
                SetCurvePropertyIcon(dimmingCurve, curveCollection);
            }
            else
            {
                SetDimmingCurveIconInLine(curveCollection);
            }


            // Deal MinLevel
            byte minDimmingValue = Convert.ToByte(channelMinLevelPropertyArray[0].Value);
            // Only the top of the byte range is adjusted: 255 becomes 0xFE (254), so the value
            // stays a valid level for the curve conversion.
            if (minDimmingValue < 0)
            {
                minDimmingValue = 0x01;
            }
            else if (minDimmingValue >= 255)
            {
                minDimmingValue = 0xFE;
            }
            double dimmingValue;
            // Converts the stored level byte to a percentage with the curve taken from channel 0.
            // Curve 0 uses the logarithmic conversion and any other value uses the linear one.
            if (dimmingCurve == 0)
            {
                dimmingValue = DimmingValue.GetDaliLogDimValue(minDimmingValue);
            }
            else
            {
                dimmingValue = DimmingValue.GetDaliLinerDimValue(minDimmingValue);
            }

            if (dimmingStrategyKey != "2")
            {
                // The single minimum-level box gets the converted value, with 100 as the upper
                // bound and 0.1 as the step or minimum passed to the helper.
                SetMinLevelPropertyIcon(Convert.ToDecimal(dimmingValue), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                SetMinLevelIconInLine(Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }

            #region Disable Aux
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }
            #endregion

            if (powerEnable)
            {
                EnablePowerIcon();
            }

            #region DIMMING_NTCEnable
            InitNtcEnable();
            #endregion
        }

        /// <summary>
        /// Rebuilds the general DALI controls for a key picked on screen. It reads the curve and
        /// minimum level from the stored channel-0 values, as InitDali() does, but skips re-reading
        /// the stored strategy, and it runs InitCurrent after the power control rather than before
        /// the driver-type icon.
        /// </summary>
        protected virtual void InitDali(string selectedDimmingStrategyKey)
        {
            var dimmingStrategyKey = selectedDimmingStrategyKey;
            int dimmingStrategyIndex = Convert.ToInt32(dimmingStrategyDesc.Keys.ToList().IndexOf(dimmingStrategyKey));
            SetDriverTypePropertyIcon(dimmingStrategyIndex, dimmingStrategyDesc);

            // dimming curve
            int dimmingCurve = Convert.ToInt32(channelDimmingCurvePropertyArray[0].Value);
            if (selectedDimmingStrategyKey != "2")
            {
                SetCurvePropertyIcon(dimmingCurve, curveCollection);
            }
            else
            {
                SetDimmingCurveIconInLine(curveCollection);
            }


            // Deal MinLevel
            byte minDimmingValue = Convert.ToByte(channelMinLevelPropertyArray[0].Value);
            if (minDimmingValue < 0)
            {
                minDimmingValue = 0x01;
            }
            else if (minDimmingValue >= 255)
            {
                minDimmingValue = 0xFE;
            }
            double dimmingValue;
            if (dimmingCurve == 0)
            {
                dimmingValue = DimmingValue.GetDaliLogDimValue(minDimmingValue);
            }
            else
            {
                dimmingValue = DimmingValue.GetDaliLinerDimValue(minDimmingValue);
            }

            if (selectedDimmingStrategyKey != "2")
            {
                SetMinLevelPropertyIcon(Convert.ToDecimal(dimmingValue), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                SetMinLevelIconInLine(Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }

            #region Disable Aux
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }
            #endregion

            if (powerEnable)
            {
                EnablePowerIcon();
            }

            if (!string.Equals(constantVolFlagProperty.Value, "1"))
            {
                InitCurrent();
            }
            InitNtcEnable();
        }

        /// <summary>
        /// Adds the aux power combo to the general controls under the aux property name. Any stored
        /// value above 1 shows as index 1, the enabled entry of auxEnableDesc.
        /// </summary>
        protected void EnableAux()
        {
            byte dataIndex = Convert.ToByte(auxOutputProperty.Value);
            if (dataIndex > 1)
            {
                dataIndex = 1;
            }
            ComboControlParamter paramter = new ComboControlParamter()
            {
                Select = dataIndex,
                DriverCollection = auxEnableDesc,
                KeyName = auxOutputProperty.Name,
                DisplayLabel = "AUX Power",
            };
            ComboControl comboControl = null;
            var controlCollection = CreatComboControlCollection(paramter, out comboControl);
            GeneralSettingCollection.Add(auxOutputProperty.Name, controlCollection);
        }

        private void IniHistoryInformation()
        {

        }

        /// <summary>
        /// Fills the per-strategy slot for one strategy code. Code 2 gets the address-count box,
        /// code 3 gets in-line channel settings from soloEnableDesc, and code 0 gets nothing.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            switch (selectIndex)
            {
                case 0:
                    break;
                case 2:
                    Set4ChAddressCountIcon(selectIndex);
                    break;
                case 3:
                    SetChannelSettingIconInLine(selectIndex, soloEnableDesc);
                    break;
            }
        }

        /// <summary>
        /// 四通道地址个数
        /// </summary>
        /// <param name="selectIndex"></param>
        private void Set4ChAddressCountIcon(int selectIndex)
        {
            TextControl textControl;

            TextControlParamter paramter = new TextControlParamter()
            {
                Value = fourChModeAddCountProperty.Value,
                MaxValue = outputChannelNumber.Value,
                MinValue = Convert.ToByte(1).ToString(),
                KeyName = "Address Count",
                DisplayLabel = "Address Count",
                DisplayContent = "",
                Check = true,
                type = typeof(int),
                Unit = "",
            };

            var controlCollection = CreatTextControlCollection(paramter, out textControl);
            SelectSettingCollection[selectIndex].Add("Address Count", controlCollection);
        }


        /// <summary>
        /// Adds the red, green and blue groups to one strategy slot. Each group holds two editable
        /// entries.
        /// </summary>
        private void InitXYIcon(int selectIndex)
        {
            SetRedXYIcon(selectIndex);
            SetGreenXYIcon(selectIndex);
            SetBlueXYIcon(selectIndex);
        }

        /// <summary>
        /// Builds two text boxes from the first two red property entries, each limited to values
        /// from 0.01 to 1. Each box and its view model are stored under the property name, so the
        /// two entries need distinct names or the Add calls collide.
        /// </summary>
        private void SetRedXYIcon(int selectIndex)
        {
            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "Red";
            int redXYIconCount = 2;
            for (int i = 0; i < redXYIconCount; i++)
            {
                TextControlVM textControlVm = new TextControlVM()
                {
                    Value = EETriangleRedPropertyArray[i].Value,
                    Maximum = "1",
                    Minimum = "0.01",
                    type = typeof(double),
                    Check = true,
                };
                TextControl textControl = new TextControl();
                textControl.DisplayContent = EETriangleRedPropertyArray[i].Name;
                textControl.DataContext = textControlVm;
                textControl.DisplayText = EETriangleRedPropertyArray[i].Value;
                textControl.Unit = "";
                // Two-way binding that updates the view model on every keystroke and validates
                // through the data-error interface, so an entry outside the limits is flagged
                // while typing.
                System.Windows.Data.Binding text_valid_Binding = new System.Windows.Data.Binding("Value");
                text_valid_Binding.Source = textControlVm;
                text_valid_Binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                text_valid_Binding.ValidatesOnDataErrors = true;
                text_valid_Binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                textControl.SetBinding(TextControl.DisplayTextProperty, text_valid_Binding);

                controlCollection.ControlVMArray.Add(EETriangleRedPropertyArray[i].Name, textControlVm);
                controlCollection.SettingCollection.Add(EETriangleRedPropertyArray[i].Name, textControl);
            }
            SelectSettingCollection[selectIndex].Add("Red", controlCollection);
        }

        /// <summary>
        /// Same as the red group but for the first two green property entries. It is stored under
        /// "Green" in the given slot.
        /// </summary>
        private void SetGreenXYIcon(int selectIndex)
        {
            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "Green";
            int greenXYIconCount = 2;
            for (int i = 0; i < greenXYIconCount; i++)
            {
                TextControlVM textControlVm = new TextControlVM()
                {
                    Value = EETriangleGreenPropertyArray[i].Value,
                    Maximum = "1",
                    Minimum = "0.01",
                    type = typeof(double),
                    Check = true,
                };
                TextControl textControl = new TextControl();
                textControl.DisplayContent = EETriangleGreenPropertyArray[i].Name;
                textControl.DataContext = textControlVm;
                textControl.DisplayText = EETriangleGreenPropertyArray[i].Value;
                textControl.Unit = "";
                System.Windows.Data.Binding text_valid_Binding = new System.Windows.Data.Binding("Value");
                text_valid_Binding.Source = textControlVm;
                text_valid_Binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                text_valid_Binding.ValidatesOnDataErrors = true;
                text_valid_Binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                textControl.SetBinding(TextControl.DisplayTextProperty, text_valid_Binding);

                controlCollection.ControlVMArray.Add(EETriangleGreenPropertyArray[i].Name, textControlVm);
                controlCollection.SettingCollection.Add(EETriangleGreenPropertyArray[i].Name, textControl);
            }
            SelectSettingCollection[selectIndex].Add("Green", controlCollection);
        }

        /// <summary>
        /// Same as the red group but for the first two blue property entries. It is stored under
        /// "Blue" in the given slot.
        /// </summary>
        private void SetBlueXYIcon(int selectIndex)
        {
            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "Blue";
            int blueXYIconCount = 2;
            for (int i = 0; i < blueXYIconCount; i++)
            {
                TextControlVM textControlVm = new TextControlVM()
                {
                    Value = EETriangleBluePropertyArray[i].Value,
                    Maximum = "1",
                    Minimum = "0.01",
                    type = typeof(double),
                    Check = true,
                };
                TextControl textControl = new TextControl();
                textControl.DisplayContent = EETriangleBluePropertyArray[i].Name;
                textControl.DataContext = textControlVm;
                textControl.DisplayText = EETriangleBluePropertyArray[i].Value;
                textControl.Unit = "";
                System.Windows.Data.Binding text_valid_Binding = new System.Windows.Data.Binding("Value");
                text_valid_Binding.Source = textControlVm;
                text_valid_Binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                text_valid_Binding.ValidatesOnDataErrors = true;
                text_valid_Binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                textControl.SetBinding(TextControl.DisplayTextProperty, text_valid_Binding);

                controlCollection.ControlVMArray.Add(EETriangleBluePropertyArray[i].Name, textControlVm);
                controlCollection.SettingCollection.Add(EETriangleBluePropertyArray[i].Name, textControl);
            }
            SelectSettingCollection[selectIndex].Add("Blue", controlCollection);
        }

        /// <summary>
        /// Shows the power combo with the stored value as its selection. A value above 1 is shown
        /// as 1 (Enable), and a stored string that is not a byte makes Convert.ToByte throw.
        /// </summary>
        private void EnablePowerIcon()
        {
            var dataIndex = Convert.ToByte(dt8PowerEnableProperty.Value);
            if (dataIndex > 1)
            {
                dataIndex = 1;
            }
            ComboControlParamter paramter = new ComboControlParamter()
            {
                Select = dataIndex,
                DriverCollection = powerEnableDesc,
                KeyName = dt8PowerEnableProperty.Name,
                DisplayLabel = "Dali Power",
            };
            ComboControl comboControl = null;
            var controlCollection = CreatComboControlCollection(paramter, out comboControl);
            GeneralSettingCollection.Add(dt8PowerEnableProperty.Name, controlCollection);
        }
        #endregion

        public override void UpdateDataPreHanldeFunc(RWBankInfo rwBankInfo, ConfigureReadWrite cwHandle)
        {
            var dimmingStrategyValue = rwBankInfo.ReadByteValue(dimmingStrategyProperty.Name);
            HandleRWContent handleRWContent = rwBankInfo.GetHandleRWContent(dimmingStrategyProperty.Name);
            byte readDimmingStrategyValue = Convert.ToByte(handleRWContent.Value);
        }

        /// <summary>
        /// For each output channel, disables the matching current control when that channel's
        /// setting combo is at index 0 and enables it otherwise. Channel i is paired with the i-th
        /// value of CurrentControlCollection, so its order has to follow channel order.
        /// </summary>
        protected override void ChannelSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);

            // Enum all channel setting combobox to get its index.
            if (CurrentControlCollection != null)
            {
                for (int i = 0; i < channelCount; i++)
                {
                    var comboVM = (ComboControlVM)GetUserControlVM("Channel Setting" + i.ToString());
                    CurrentControl currentControl = CurrentControlCollection.Values.ToList()[i];
                    int iconIndex = comboVM.SELECT_INDEX;
                    if (iconIndex == 0x00)
                    {
                        currentControl.IsEnabled = false;
                    }
                    else
                    {
                        currentControl.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reports Dali4ChXYWithPower only when the map is the power-enabled one, that is, three
        /// entries with the DT8 text first. A null map or the two-entry map gives Uncertain.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (dimmingStrategyDesc == null)
            {
                return DriverTypeByDimmingStrategy.Uncertain;
            }
            if (dimmingStrategyDesc.Count == 3)
            {
                if (dimmingStrategyDesc.Values.ToList()[0].Equals("DT 8 XY Driver With Power"))
                {
                    return DriverTypeByDimmingStrategy.Dali4ChXYWithPower;
                }
            }
            return DriverTypeByDimmingStrategy.Uncertain;
        }

        /// <summary>
        /// Adds the entries that depend on the selected strategy code. In every case all solo
        /// channel settings, two entries per colour and the address count are added. What differs
        /// is which values are refreshed from the screen and the flag each entry gets.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            int colorCoordIndexCount = 2;
            int soloNumber = Convert.ToInt32(outputChannelNumber.Value);

            switch (SelectIndex)
            {
                case 0x03: // solo
                    for (int i = 0; i < soloNumber; i++)
                    {
                        // In solo mode each channel's setting byte packs the channel number and
                        // the selection into one hex value. For example, channel 1 with selection
                        // 2 gives "12", which parsed as hex is 18.
                        ComboControlVM comboControlVM = (ComboControlVM)GetUserControlVM("Channel Setting" + i.ToString(), SelectIndex);
                        soloChSettingPropertyArray[i].Value = Convert.ToByte(i.ToString() + (comboControlVM.SELECT_INDEX & 0x0F).ToString(), 16).ToString();
                        AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], false);
                    }
                    for (int i = 0; i < colorCoordIndexCount; i++)
                    {
                        AddWriteArray(writeReadArray, EETriangleRedPropertyArray[i], true);
                        AddWriteArray(writeReadArray, EETriangleGreenPropertyArray[i], true);
                        AddWriteArray(writeReadArray, EETriangleBluePropertyArray[i], true);
                    }

                    AddWriteArray(writeReadArray, fourChModeAddCountProperty, true);
                    break;
                case 0x02: // dim 4 CH
                    for (int i = 0; i < soloNumber; i++)
                    {
                        AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], true);
                    }

                    // In four-channel mode the address count comes from the text box in slot 2 and
                    // is added with the default flag.
                    TextControlVM textControlVM = (TextControlVM)GetUserControlVM("Address Count", SelectIndex);
                    fourChModeAddCountProperty.Value = textControlVM.Value;
                    AddWriteArray(writeReadArray, fourChModeAddCountProperty);
                    for (int i = 0; i < colorCoordIndexCount; i++)
                    {
                        AddWriteArray(writeReadArray, EETriangleRedPropertyArray[i], true);
                        AddWriteArray(writeReadArray, EETriangleGreenPropertyArray[i], true);
                        AddWriteArray(writeReadArray, EETriangleBluePropertyArray[i], true);
                    }
                    break;
                // The DT8 case adds the same entries as solo, but all with the true flag and
                // without reading the screen.
                case 0x00:
                    for (int i = 0; i < soloNumber; i++)
                    {
                        AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], true);
                    }

                    for (int i = 0; i < colorCoordIndexCount; i++)
                    {
                        AddWriteArray(writeReadArray, EETriangleRedPropertyArray[i], true);
                        AddWriteArray(writeReadArray, EETriangleGreenPropertyArray[i], true);
                        AddWriteArray(writeReadArray, EETriangleBluePropertyArray[i], true);
                    }

                    AddWriteArray(writeReadArray, fourChModeAddCountProperty, true);
                    break;
            }
        }

        /// <summary>
        /// Same three cases as the list-based overload, but it writes into ReadWriteArray and only
        /// uses stored values. Only the flags differ between cases here.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            int colorCoordIndexCount = 2;
            int soloNumber = Convert.ToInt32(outputChannelNumber.Value);

            switch (SelectIndex)
            {
                case 0x03: // solo
                    for (int i = 0; i < soloNumber; i++)
                    {
                        AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], false);
                    }
                    for (int i = 0; i < colorCoordIndexCount; i++)
                    {
                        AddWriteArray(ReadWriteArray, EETriangleRedPropertyArray[i], true);
                        AddWriteArray(ReadWriteArray, EETriangleGreenPropertyArray[i], true);
                        AddWriteArray(ReadWriteArray, EETriangleBluePropertyArray[i], true);
                    }

                    AddWriteArray(ReadWriteArray, fourChModeAddCountProperty, true);
                    break;
                case 0x02: // dim 4 CH
                    for (int i = 0; i < soloNumber; i++)
                    {
                        AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], true);
                    }

                    AddWriteArray(ReadWriteArray, fourChModeAddCountProperty);
                    for (int i = 0; i < colorCoordIndexCount; i++)
                    {
                        AddWriteArray(ReadWriteArray, EETriangleRedPropertyArray[i], true);
                        AddWriteArray(ReadWriteArray, EETriangleGreenPropertyArray[i], true);
                        AddWriteArray(ReadWriteArray, EETriangleBluePropertyArray[i], true);
                    }
                    break;
                case 0x00:
                    for (int i = 0; i < soloNumber; i++)
                    {
                        AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], true);
                    }

                    for (int i = 0; i < colorCoordIndexCount; i++)
                    {
                        AddWriteArray(ReadWriteArray, EETriangleRedPropertyArray[i], true);
                        AddWriteArray(ReadWriteArray, EETriangleGreenPropertyArray[i], true);
                        AddWriteArray(ReadWriteArray, EETriangleBluePropertyArray[i], true);
                    }

                    AddWriteArray(ReadWriteArray, fourChModeAddCountProperty, true);
                    break;
            }
        }

        /// <summary>
        /// Returns the selected index of the named curve combo. It throws ArgumentException when no
        /// view model is registered under that name, which happens when the name does not match
        /// what the icon builders used for the current strategy.
        /// </summary>
        protected int GetDimmingCurveIndex(string dimmingCurveName)
        {
            ComboControlVM comboControlVM = (ComboControlVM)GetUserControlVM(dimmingCurveName);
            if (comboControlVM != null)
            {
                return comboControlVM.SELECT_INDEX;
            }
            throw new ArgumentException("Can not find dimming curve key");
        }

        /// <summary>
        /// 当前读取界面图标情况，将图标值存储到各individual thrid floor对象中
        /// </summary>
        /// <param name="writeReadArray"></param>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            //1.dimmingStrategyProperty
            int newDimmingStrategyIndex = GetDimmingStrategyIndex();
            // Maps the on-screen position to the stored code through the same key order used to
            // build the combo.
            string newDimmingStrategyKey = dimmingStrategyDesc.Keys.ToList()[newDimmingStrategyIndex];
            dimmingStrategyProperty.Value = newDimmingStrategyKey.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty, false);

            // 2.Dimming strategy 下的一些细分的驱动特性
            int value = 0x00;
            if (newDimmingStrategyKey == "0")
            {
                value = 0x10;
            }
            dimmingModeDt8Property.Value = value.ToString();
            AddWriteArray(writeReadArray, dimmingModeDt8Property, false);

            // 2.MinLevel Property
            int chNumber = Convert.ToInt32(outputChannelNumber.Value);

            // Outside four-channel mode only CH1's curve and minimum level are read from the
            // screen. The other channels' stored entries are added with the true flag.
            if (newDimmingStrategyKey != "2")
            {
                // dimming curve
                int dimmingCurveIndex = GetDimmingCurveIndex("CH1 Dimming Curve");
                channelDimmingCurvePropertyArray[0].Value = dimmingCurveIndex.ToString();
                AddWriteArray(writeReadArray, channelDimmingCurvePropertyArray[0], false);


                var minLevelVM = (NumberControlVM)GetUserControlVM("CH1 Minimum Level");
                var minLevelDecimalValue = minLevelVM.VALUE;
                int minLevelIndex;
                double percentValue;
                // Turns the typed percentage into a level index on the chosen curve, then turns
                // the index back into a percentage and writes it to the box. The user thus sees
                // the value the driver will actually use, for example a typed 5.3 replaced by the
                // nearest representable percentage.
                if (dimmingCurveIndex == 0)
                {
                    minLevelIndex = DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(minLevelDecimalValue));
                    percentValue = DimmingValue.GetDaliLogDimValue(minLevelIndex);
                }
                else
                {
                    minLevelIndex = DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(minLevelDecimalValue));
                    percentValue = DimmingValue.GetDaliLinerDimValue(minLevelIndex);
                }

                minLevelVM.VALUE = Convert.ToDecimal(percentValue);
                channelMinLevelPropertyArray[0].Value = minLevelIndex.ToString();
                AddWriteArray(writeReadArray, channelMinLevelPropertyArray[0], false);

                for (int i = 1; i < chNumber; i++)
                {
                    AddWriteArray(writeReadArray, channelDimmingCurvePropertyArray[i], true);
                    AddWriteArray(writeReadArray, channelMinLevelPropertyArray[i], true);
                }
            }
            else
            {
                // In four-channel mode every channel has its own curve and minimum-level controls,
                // looked up by name with the channel number appended, starting at 0.
                for (int i = 0; i < chNumber; i++)
                {
                    int dimmingCurveIndex = GetDimmingCurveIndex("CH Dimming Curve" + i.ToString());
                    channelDimmingCurvePropertyArray[i].Value = dimmingCurveIndex.ToString();
                    AddWriteArray(writeReadArray, channelDimmingCurvePropertyArray[i], false);


                    var minLevelVM = (NumberControlVM)GetUserControlVM("CH Minimum Level" + i.ToString());
                    var minLevelDecimalValue = minLevelVM.VALUE;
                    int minLevelIndex;
                    double percentValue;
                    if (dimmingCurveIndex == 0)
                    {
                        minLevelIndex = DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(minLevelDecimalValue));
                        percentValue = DimmingValue.GetDaliLogDimValue(minLevelIndex);
                    }
                    else
                    {
                        minLevelIndex = DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(minLevelDecimalValue));
                        percentValue = DimmingValue.GetDaliLinerDimValue(minLevelIndex);
                    }

                    minLevelVM.VALUE = Convert.ToDecimal(percentValue);
                    channelMinLevelPropertyArray[i].Value = minLevelIndex.ToString();
                    AddWriteArray(writeReadArray, channelMinLevelPropertyArray[i], false);
                }
            }

            // NTC
            if (ntcEnableValid)
            {
                var ntcNumber = (NumberControlVM)GetUserControlVM("NTC");
                ntcProperty.Value = ntcNumber.VALUE.ToString();
                AddWriteArray(writeReadArray, ntcProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, ntcProperty, true);
            }

            // Dali-Power Enable
            if (powerEnable)
            {
                // The power byte is the combo index, 0 or 1, matching the keys of powerEnableDesc.
                ComboControlVM comboControlVM = (ComboControlVM)GetUserControlVM(dt8PowerEnableProperty.Name);
                dt8PowerEnableProperty.Value = Convert.ToUInt32(comboControlVM.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, dt8PowerEnableProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, dt8PowerEnableProperty, true);
            }

            // Aux
            if (SupportEnableAuxFunction())
            {
                ComboControlVM comboControlVM = (ComboControlVM)GetUserControlVM(auxOutputProperty.Name);
                auxOutputProperty.Value = Convert.ToUInt32(comboControlVM.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty);
            }

            // Pwm-Enable Enable
            if (pwmEnableValid)
            {
                // Reuses newDimmingStrategyIndex to hold the PWM combo position, which is mapped
                // to a key of disable0Enable1 by position.
                newDimmingStrategyIndex = GetPwmEnableIndex();
                string enableKey = disable0Enable1.Keys.ToList()[newDimmingStrategyIndex];
                pwmEnableProperty.Value = enableKey;
                AddWriteArray(writeReadArray, pwmEnableProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, pwmEnableProperty, true);
            }

            AddWriteArray(writeReadArray, constantVolFlagProperty, true);
            // Strategy-specific entries go last, after all general entries.
            AddSelectDimmingStrategy(writeReadArray);
        }

        /// <summary>
        /// 直接读取写入界面数据，不验证用户操作
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            //1.dimmingStrategyProperty
            string dimmingStrategyKey = dimmingStrategyProperty.Value;
            // Uses the stored strategy value rather than the combo, so the DT8 mode byte and the
            // channel layout follow what was loaded.
            AddWriteArray(ReadWriteArray, dimmingStrategyProperty);

            // 2.Dimming strategy 下的一些细分的驱动特性
            int value = 0x00;
            if (dimmingStrategyKey == "0")
            {
                value = 0x10;
            }
            dimmingModeDt8Property.Value = value.ToString();
            AddWriteArray(ReadWriteArray, dimmingModeDt8Property);

            // 2.MinLevel Property
            int chNumber = Convert.ToInt32(outputChannelNumber.Value);

            // Same channel split as AddDriverWriteContent, but with the stored curve and level
            // values and no conversion or screen update.
            if (dimmingStrategyKey != "2")
            {
                int dimmingCurveIndex = Convert.ToInt16(channelDimmingCurvePropertyArray[0].Value);
                AddWriteArray(ReadWriteArray, channelDimmingCurvePropertyArray[0], false);
                AddWriteArray(ReadWriteArray, channelMinLevelPropertyArray[0], false);

                for (int i = 1; i < chNumber; i++)
                {
                    AddWriteArray(ReadWriteArray, channelDimmingCurvePropertyArray[i], true);
                    AddWriteArray(ReadWriteArray, channelMinLevelPropertyArray[i], true);
                }
            }
            else
            {
                for (int i = 0; i < chNumber; i++)
                {
                    AddWriteArray(ReadWriteArray, channelDimmingCurvePropertyArray[i], false);
                    AddWriteArray(ReadWriteArray, channelMinLevelPropertyArray[i], false);
                }
            }

            AddWriteArray(ReadWriteArray, ntcProperty, false);
            // NTC
            if (ntcEnableValid)
            {
                AddWriteArray(ReadWriteArray, ntcProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, ntcProperty, true);
            }

            // Dali-Power Enable
            if (powerEnable)
            {
                AddWriteArray(ReadWriteArray, dt8PowerEnableProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, dt8PowerEnableProperty, true);
            }
            // Aux
            if (SupportEnableAuxFunction())
            {
                AddWriteArray(ReadWriteArray, auxOutputProperty);
            }

            #region Pwm-Enable Enable
            // PWM is the one setting here still read from its combo position, so it needs the PWM
            // control to exist.
            if (pwmEnableValid)
            {
                int pwmEnableIndex = GetPwmEnableIndex();
                string enableKey = disable0Enable1.Keys.ToList()[pwmEnableIndex];
                pwmEnableProperty.Value = enableKey;
                AddWriteArray(ReadWriteArray, pwmEnableProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, pwmEnableProperty, true);
            }
            #endregion

            AddWriteArray(ReadWriteArray, constantVolFlagProperty, true);
            // Adds the strategy-specific entries from stored values into ReadWriteArray.
            AddSelectDimmingStrategy();
        }
    }
}
