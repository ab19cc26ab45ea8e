/*
 * Builds and reads back the settings screen for a multi-channel DALI driver whose configuration is
 * spread over seven banks, offering the three dimming strategies listed in dimmingStrategyDesc.
 * Either constructor loads the current values, from a saved configuration or straight from bank
 * bytes, then builds the shared controls through InitDali and prebuilds one control set per
 * strategy into SelectSettingCollection, indexed by strategy value. Picking another strategy in
 * the combo rebuilds the shared controls and switches SelectIndex. GenerateWriteArray copies
 * edited values from the control view models into the property descriptors and appends them to a
 * write list. GenerateWriteArrayFromSettingControl replays the loaded values into the
 * ReadWriteArray field without reading the UI, and both package the list with the bank layout, the
 * SAP entry and a driver-type string.
 */
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using static Ellatro.TouchSetting.Help.Configure;
using DimmingAction;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace Ellatro.TouchSetting.Setting
{
    public class SettingControlDali4Ch07Banks5Ch : SettingControl07Banks5Ch
    {
        /// <summary>
        /// Maps a strategy value, the DimmingStrategyTCEnum number as a string, to the label shown
        /// in the driver-type combo. Its key order doubles as the combo's item order, so a combo
        /// position is turned back into a strategy by its position in Keys.
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc;
        /// <summary>
        /// Curve options keyed by the stored curve value; the same table feeds both the single
        /// shared curve combo and the per-channel inline curve combos.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>()
        {
            {"0","Logarithmic"},
            {"1","Linear"},

        };
        /// <summary>
        /// Options for the Dali Power combo. The combo's selected position is written back as the
        /// value, so position 0 must stay "0" and position 1 must stay "1".
        /// </summary>
        private Dictionary<string, string> powerEnableDesc = new Dictionary<string, string>()
        {
            {"0","Disable"},
            {"1","Enable"},
        };
        /// <summary>
        /// True only when the caller asked for the power option and the stored DALI power value
        /// read as 0 or 1; it decides whether the Dali Power combo is built and whether its entry
        /// is written from the UI or with the true flag.
        /// </summary>
        private bool powerEnable;
        private bool powerOnFailureLevelCtEnable;
        //调压相关参数
        protected bool _voltAdjustable;

        /// <summary>
        /// Bank number, address, length and type come from the Dali 5CH configuration section in a
        /// field initializer, so they are set before the base constructor runs; a configured number
        /// that isn't numeric makes Convert.ToInt16 throw while the object is being created.
        /// </summary>
        private HandleRWContent dimmingStrategyProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDali5CHSettingValue("DIMMING_STRATEGY", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DIMMING_STRATEGY", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DIMMING_STRATEGY", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DIMMING_STRATEGY", "Length")),
            Type = SettingConfig.GetDali5CHSettingValue("DIMMING_STRATEGY", "Type"),
        };
        /// <summary>
        /// Descriptor for the DT8 dimming mode. Its value is never loaded, only computed at write
        /// time: 16 for the default strategy and 0 for every other one.
        /// </summary>
        private HandleRWContent dimmingModeDt8Property = new HandleRWContent()
        {
            Name = SettingConfig.GetDali5CHSettingValue("DIMMING_MODE_DT8", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DIMMING_MODE_DT8", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DIMMING_MODE_DT8", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DIMMING_MODE_DT8", "Length")),
            Type = SettingConfig.GetDali5CHSettingValue("DIMMING_MODE_DT8", "Type"),
        };
        /// <summary>
        /// Descriptor for the DALI power output setting; its value is loaded only when the caller
        /// passes powerEnable as true.
        /// </summary>
        private HandleRWContent dt8PowerEnableProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDali5CHSettingValue("DALI_POWER_OUTPUT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DALI_POWER_OUTPUT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DALI_POWER_OUTPUT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DALI_POWER_OUTPUT", "Length")),
            Type = SettingConfig.GetDali5CHSettingValue("DALI_POWER_OUTPUT", "Type"),
        };


        /// <summary>
        /// Loads current values from a saved configuration by property name, then builds the
        /// controls. The order matters: dimmingStrategyDesc must exist before InitDali looks the
        /// stored strategy up in it, and SelectSettingCollection must be allocated before
        /// InitSelectDriverParameter adds to its slots.
        /// </summary>
        public SettingControlDali4Ch07Banks5Ch(ConfigureReadWrite configureReadWrite, bool powerEnable = true)
            : base(configureReadWrite)
        {
            this.powerEnable = powerEnable;
            // A value other than 0 or 1 turns the option off even when requested; for example a
            // stored "2" hides the Dali Power combo and later writes the entry with the true flag.
            // Convert.ToUInt16 throws if the stored text isn't a number from 0 to 65535.
            if (this.powerEnable)
            {
                dt8PowerEnableProperty.Value = GetConfigureValue(configureReadWrite, dt8PowerEnableProperty.Name); ;
                ushort powerEnableValue = Convert.ToUInt16(dt8PowerEnableProperty.Value);
                this.powerEnable = powerEnableValue == 0 || powerEnableValue == 1;//如果dali power输出不是0或者1，则认为不支持此项功能
            }
            // No range check is applied here, unlike the bank-reading constructor; the value is
            // used as it is for SelectIndex below.
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            InitDimmingStrategyDes(this.powerEnable);
            this.ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);
            this.physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
            this.physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);
            this.logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
            this.logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);

            constantVolFlagProperty.Value = GetConfigureValue(configureReadWrite, constantVolFlagProperty.Name);
            constantVolProperty.Value = GetConfigureValue(configureReadWrite, constantVolProperty.Name);
            var voltValue = Convert.ToUInt16(constantVolProperty.Value);
            // Only 65535 disables the CV Voltage control; any other value, for example 2400,
            // leaves it available to CV drivers.
            _voltAdjustable = voltValue == UInt16.MaxValue ? false : true;
            // Aux is read here only when the driver supports it, whereas the bank-reading
            // constructor reads the aux byte unconditionally.
            if (SupportEnableAuxFunction())
            {
                string auxValue = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
                auxOutputProperty.Value = auxValue.ToString();

            }
            // One slot per strategy value, so every DimmingStrategyTCEnum value passed to
            // InitSelectDriverParameter must be below 5 or adding to its slot throws.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[5];

            SelectSettingCollection[0] = new Dictionary<string, ControlCollection>();
            SelectSettingCollection[1] = new Dictionary<string, ControlCollection>();
            SelectSettingCollection[2] = new Dictionary<string, ControlCollection>();
            SelectSettingCollection[3] = new Dictionary<string, ControlCollection>();
            SelectSettingCollection[4] = new Dictionary<string, ControlCollection>();

            // InitDali fills GeneralSettingCollection with the controls every strategy shares. It
            // reads channelDimmingCurvePropertyArray[0] and channelMinLevelPropertyArray[0], which
            // this constructor doesn't load itself.
            InitDali();
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            // Controls for all three strategies are built up front, each into its own slot, so
            // switching strategy only changes which slot is in use rather than building new
            // controls.
            InitSelectDriverParameter((int)DimmingStrategyTCEnum.DT6_2);
            InitSelectDriverParameter((int)DimmingStrategyTCEnum.SOLO_1);
            InitSelectDriverParameter((int)DimmingStrategyTCEnum.DT8_4);

            IniHistoryInformation();

            InitCurrentIconState(SelectIndex);

            // PWM is read and its control built last, after the strategy controls exist.
            pwmEnableProperty.Value = GetConfigureValue(configureReadWrite, pwmEnableProperty.Name);
            InitPwmEnable();
        }

        /// <summary>
        /// Same construction as the configuration-based constructor, but each value is read
        /// directly from bank bytes at the descriptor's bank and address; 8-bit values use
        /// ReadByteValue, 16-bit ones ReadUInt16Value, and each is stored in its descriptor as a
        /// decimal string.
        /// </summary>
        public SettingControlDali4Ch07Banks5Ch(RWBankInfo rwBankInfo, bool powerEnable = true)
            : base(rwBankInfo)
        {
            this.powerEnable = powerEnable;
            if (powerEnable)
            {
                // The byte goes through its string form into the descriptor, so the 0-or-1 test
                // below sees values from 0 to 255; for example 0xFF turns the power option off.
                byte dt8PowerEnableValue = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
                dt8PowerEnableProperty.Value = dt8PowerEnableValue.ToString();
                ushort powerEnableValue = Convert.ToUInt16(dt8PowerEnableProperty.Value);
                this.powerEnable = powerEnableValue == 0 || powerEnableValue == 1;//如果dali power输出不是0或者1，则认为不支持此项功能
            }
            byte dimmingStrategyValue = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // Any strategy byte above 4, such as 0xFF, is replaced with 4, the highest index of
            // the five SelectSettingCollection slots.
            if (dimmingStrategyValue < 0 || dimmingStrategyValue > 4)
            {
                dimmingStrategyValue = 4;
            }
            dimmingStrategyProperty.Value = dimmingStrategyValue.ToString();
            InitDimmingStrategyDes(this.powerEnable);
            byte ntcValue = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address);
            ntcProperty.Value = ntcValue.ToString();

            // Read unconditionally here; EnableAux only builds the control when
            // SupportEnableAuxFunction is true, and only then is it written from the UI.
            byte auxValue = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxValue.ToString();

            ushort physicalWarmestValue = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            physicalWarmestProperty.Value = physicalWarmestValue.ToString();

            ushort physicalCoolestValue = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = physicalCoolestValue.ToString();

            ushort logicalWarmestduetoPhysicalValue = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = logicalWarmestduetoPhysicalValue.ToString();

            ushort logicalCoolestduetoPhysicalValue = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = logicalCoolestduetoPhysicalValue.ToString();

            byte constantFlagValue = rwBankInfo.ReadByteValue(constantVolFlagProperty.BankNo, constantVolFlagProperty.Address);
            constantVolFlagProperty.Value = constantFlagValue.ToString();

            ushort constantVolValue = rwBankInfo.ReadUInt16Value(constantVolProperty.BankNo, constantVolProperty.Address);
            constantVolProperty.Value = constantVolValue.ToString();
            // Same 65535 test as in the configuration-based constructor.
            _voltAdjustable = constantVolValue == UInt16.MaxValue ? false : true;

            SelectSettingCollection = new Dictionary<string, ControlCollection>[5];

            SelectSettingCollection[0] = new Dictionary<string, ControlCollection>();
            SelectSettingCollection[1] = new Dictionary<string, ControlCollection>();
            SelectSettingCollection[2] = new Dictionary<string, ControlCollection>();
            SelectSettingCollection[3] = new Dictionary<string, ControlCollection>();
            SelectSettingCollection[4] = new Dictionary<string, ControlCollection>();

            InitDali();
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            InitSelectDriverParameter((int)DimmingStrategyTCEnum.DT6_2);
            InitSelectDriverParameter((int)DimmingStrategyTCEnum.SOLO_1);
            InitSelectDriverParameter((int)DimmingStrategyTCEnum.DT8_4);


            InitCurrentIconState(SelectIndex);

            byte pwmEnableValue = rwBankInfo.ReadByteValue(pwmEnableProperty.BankNo, pwmEnableProperty.Address);
            pwmEnableProperty.Value = pwmEnableValue.ToString();
            InitPwmEnable();
        }

        #region 4通道imming strategy不同模式下的设定控件函数
        /// <summary>
        /// Builds the constant-voltage controls: the on/off flag only for drivers that are both CC
        /// and CV, and the voltage text only for CV drivers whose stored voltage isn't 65535.
        /// AddDriverWriteContent uses the same two conditions to decide whether these entries are
        /// read from the UI.
        /// </summary>
        private void InitConstantVoltage()
        {
            if (IsCCDriver && IsCvDriver)
            {
                SetConstantVolFlagIcon(Convert.ToUInt16(constantVolFlagProperty.Value), disable0Enable1);
            }
            if (IsCvDriver && _voltAdjustable)
            {
                SetConstantVoltageIcon(constantVolProperty.Value, constantVoltageMinValue.Value, constantVoltageMaxValue.Value);
            }
        }
        /// <summary>
        /// Runs only when something subscribes to UpdateSettingIconEvent; otherwise the selection
        /// change leaves every control as it was.
        /// </summary>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboControl = sender as ComboBox;
            if (this.UpdateSettingIconEvent != null)
            {
                // The combo position is mapped back to a strategy value by position in the
                // description keys, relying on Keys listing entries in the order they were added;
                // position 2, for example, gives the DT8_4 key.
                string dimmingStrategyKey = dimmingStrategyDesc.Keys.ToList()[comboControl.SelectedIndex];
                // The shared controls are cleared and rebuilt for the new strategy; InitDali
                // doesn't call InitPwmEnable, so that is called again after the clear.
                this.GeneralSettingCollection.Clear();
                InitDali(dimmingStrategyKey);

                InitPwmEnable();

                // SelectIndex changes before UpdateSettingIconEvent fires and before
                // InitCurrentIconState receives it.
                SelectIndex = Convert.ToUInt16(dimmingStrategyKey);
                this.UpdateSettingIconEvent();
                InitCurrentIconState(SelectIndex);
            }
        }

        /// <summary>
        /// Fills the strategy table with three entries keyed by enum value; the order DT6_2,
        /// SOLO_1, DT8_4 fixes the combo order, and GetDriverTypeByDimmingStrategy checks the first
        /// label.
        /// </summary>
        private void InitDimmingStrategyDes(bool powerEnable = true)
        {
            //设定值实际上是dimmingStrategy的index, 而不是直接写入Tag

            dimmingStrategyDesc = new Dictionary<string, string>()
            {
              {((int)DimmingStrategyTCEnum.DT6_2).ToString(),"DT 6 4Ch Driver"},
              {((int)DimmingStrategyTCEnum.SOLO_1).ToString(),"DT 6 Solo Driver"},
              {((int)DimmingStrategyTCEnum.DT8_4).ToString(),"DT 8 Double TC Driver"},

            };

        }
        /// <summary>
        /// Builds the shared controls during construction, from the strategy value held in
        /// dimmingStrategyProperty.
        /// </summary>
        private void InitDali()
        {
            string selectedDimmingStrategyKey = dimmingStrategyProperty.Value;
            // IndexOf yields -1 when the stored strategy isn't one of the three keys, and that -1
            // is passed on as the driver-type combo's selection.
            int selectDimmingStrategyIndex = Convert.ToInt32(dimmingStrategyDesc.Keys.ToList().IndexOf(selectedDimmingStrategyKey));

            #region ui显示
            // Current controls are added before the other shared controls here, but after them in
            // the string overload used on a strategy change.
            if (!IsCvDriver && IsCCDriver)
            {
                InitCurrent();
            }

            // The driver-type combo starts at selectDimmingStrategyIndex among the three labels.
            SetDriverTypePropertyIcon(selectDimmingStrategyIndex, dimmingStrategyDesc);


            // Channel 0's stored curve drives both the shared curve combo and the percent
            // conversion of the minimum level below.
            int selectedDimmingCurve = Convert.ToInt32(this.channelDimmingCurvePropertyArray[0].Value);
            // DT6_2 keeps a curve and a minimum level per channel, shown inline; the other
            // strategies show one pair that applies to every channel.
            if (selectedDimmingStrategyKey != ((int)DimmingStrategyTCEnum.DT6_2).ToString())
            {
                SetCurvePropertyIcon(selectedDimmingCurve, curveCollection);

            }
            else
            {
                SetDimmingCurveIconInLine(curveCollection);
            }

            //这个min level 00000001 to 11111110 (1-254)
            byte minLevelValue = Convert.ToByte(this.channelMinLevelPropertyArray[0].Value);
            // A stored 255 is shown as 254; Convert.ToByte above throws for text above 255, so
            // larger numbers never reach this check.
            if (minLevelValue < 0)
            {
                minLevelValue = 1;
            }
            else if (minLevelValue > 254)
            {
                minLevelValue = 254;
            }
            double minLevel;
            // Only LOG1000 uses the logarithmic DALI table; any other curve value uses the linear
            // one.
            if (selectedDimmingCurve == (int)PublicConstant.DimmingCurve.LOG1000)
            {
                minLevel = DimmingValue.GetDaliLogDimValue(minLevelValue);


            }
            else
            {
                minLevel = DimmingValue.GetDaliLinerDimValue(minLevelValue);

            }

            if (selectedDimmingStrategyKey != ((int)DimmingStrategyTCEnum.DT6_2).ToString())
            {
                // The converted percentage seeds the single minimum-level control, while DT6_2's
                // inline controls receive only the 100 and 0.1 arguments here.
                SetMinLevelPropertyIcon(Convert.ToDecimal(minLevel), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                SetMinLevelIconInLine(Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }

            InitConstantVoltage();

            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }

            // The Dali Power combo appears only when the power option survived the 0-or-1 check in
            // the constructor.
            if (powerEnable)
            {
                EnablePowerIcon();
            }
            InitNtcEnable();


            #endregion ui显示

        }
        /// <summary>
        /// Rebuilds the shared controls for a strategy picked in the combo, taking the key as an
        /// argument instead of reading dimmingStrategyProperty, which keeps its loaded value until
        /// the write path updates it. Curve and minimum level still come from the stored channel 0
        /// properties, not from edits made in the controls that were just cleared.
        /// </summary>
        protected virtual void InitDali(string selectedDimmingStrategyKey)
        {
            int selectDimmingStrategyIndex = dimmingStrategyDesc.Keys.ToList().IndexOf(selectedDimmingStrategyKey);

            #region ui显示
            SetDriverTypePropertyIcon(selectDimmingStrategyIndex, dimmingStrategyDesc);

            int selectedDimmingCurve = Convert.ToInt32(this.channelDimmingCurvePropertyArray[0].Value);
            if (selectedDimmingStrategyKey != ((int)DimmingStrategyTCEnum.DT6_2).ToString())
            {
                SetCurvePropertyIcon(selectedDimmingCurve, curveCollection);

            }
            else
            {
                SetDimmingCurveIconInLine(curveCollection);
            }

            //这个min level 00000001 to 11111110 (1-254)
            byte minLevelValue = Convert.ToByte(this.channelMinLevelPropertyArray[0].Value);
            if (minLevelValue < 0)
            {
                minLevelValue = 1;
            }
            else if (minLevelValue > 254)
            {
                minLevelValue = 254;
            }
            double minLevel;
            if (selectedDimmingCurve == (int)PublicConstant.DimmingCurve.LOG1000)
            {
                minLevel = DimmingValue.GetDaliLogDimValue(minLevelValue);


            }
            else
            {
                minLevel = DimmingValue.GetDaliLinerDimValue(minLevelValue);

            }

            if (selectedDimmingStrategyKey != ((int)DimmingStrategyTCEnum.DT6_2).ToString())
            {
                SetMinLevelPropertyIcon(Convert.ToDecimal(minLevel), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                SetMinLevelIconInLine(Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }

            InitConstantVoltage();

            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }

            if (powerEnable)
            {
                EnablePowerIcon();
            }

            // Current controls are added last in this overload.
            if (!IsCvDriver && IsCCDriver)
            {
                InitCurrent();
            }

            InitNtcEnable();


            #endregion ui显示

        }
        private void IniHistoryInformation()
        {
        }
        /// <summary>
        /// Builds the AUX Power combo among the shared controls, keyed by the aux property name;
        /// AddDriverWriteContent reads the choice back under that same key.
        /// </summary>
        protected void EnableAux()
        {
            //aux输出 20150716
            byte auxIndex = Convert.ToByte(auxOutputProperty.Value);
            // Any stored value above 1 selects position 1; for example 5 is shown at position 1.
            if (auxIndex > 1)
            {
                auxIndex = 1;
            }
            ComboControlParamter paramter = new ComboControlParamter()
            {
                Select = auxIndex,
                DriverCollection = auxEnableDesc,
                KeyName = auxOutputProperty.Name,
                DisplayLabel = "AUX Power",

            };

            ComboControl control = null;
            // The created control is handed back through control, but only the collection is kept.
            ControlCollection collection = CreatComboControlCollection(paramter, out control);
            GeneralSettingCollection.Add(auxOutputProperty.Name, collection);

        }
        /// <summary>
        /// Builds the controls specific to one strategy into SelectSettingCollection at that
        /// strategy's value; a value matching none of the three cases adds nothing.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            switch (selectIndex)
            {
                #region 2CH DT6
                // DT6_2 gets per-channel power-on and failure levels plus the address count, and
                // no channel-setting combos.
                case (int)DimmingStrategyTCEnum.DT6_2:
                    {
                        //PowerOn Level 1 Tag Bit 位flash 00000001 
                        //System Level 1 Tag Bit 位 EPROM  00000001 to 11111110  

                        //直接写为对应的0-100,线性灯光输出(0.1% step)
                        InitPowerOnLevelInLine(selectIndex);
                        InitSystemFailureLevelInLine(selectIndex);
                        Set4ChAddressCountIcon(selectIndex);
                        break;

                    }
                #endregion 2CH DT6
                #region 1CH 8Bit
                // SOLO_1 gets a channel-setting combo per channel and a single power-on and
                // failure level.
                case (int)DimmingStrategyTCEnum.SOLO_1:
                    {
                        //通道设定
                        SetChannelSettingIconInLine(selectIndex, this.soloEnableDesc);

                        //PowerOn Level 1 Tag Bit 位flash 00000001 
                        //System Level 1 Tag Bit 位 EPROM  00000001 to 11111110  00000000 2-255
                        //直接写为对应的0-100,线性灯光输出(0.1% step)
                        InitPowerOnLevel(selectIndex);
                        InitSystemFailureLevel(selectIndex);
                        break;
                    }
                #endregion 1CH 8Bit
                #region 4CH
                // DT8_4 adds the CCT range controls, one channel-setting combo per channel pair,
                // single power-on and failure levels, and the power-on and failure Tc controls.
                case (int)DimmingStrategyTCEnum.DT8_4:
                    {
                        //显示 PowerOn Tc  systemFailure Tc   Physical CCT Range   CCT区域
                        //通道设定
                        InitCCTIcon(selectIndex, true);
                        SetChannelSettingIconInLineForDbtc(selectIndex, this.soloEnableDesc);

                        //PowerOn Level 1 Tag Bit 位flash 00000001 
                        //System Level 1 Tag Bit 位 EPROM  00000001 to 11111110  00000000 2-255
                        //直接写为对应的0-100,线性灯光输出(0.1% step)
                        InitPowerOnLevel(selectIndex);
                        InitSystemFailureLevel(selectIndex);
                        SetPowerOnTcAndFailureTcIcon(selectIndex);
                        break;
                    }
                    #endregion 4CH

            }
        }

        /// <summary>
        /// Builds one channel-setting combo per pair of channels for DT8_4 and stores the group
        /// under "Channel Setting" in that strategy's slot.
        /// </summary>
        protected void SetChannelSettingIconInLineForDbtc(int selectIndex, Dictionary<string, string> channelSettingCollection)
        {
            //界面图标显示C1C2,C3C4
            int selectedChannelCount = Convert.ToInt32(this.outputChannelNumber.Value);
            // Visible group labelled "Channel Setting" that holds the pair combos and, in
            // ControlVMArray, their view models under the same keys.
            ControlCollection collection = new ControlCollection(Visibility.Visible);
            collection.displayLabel = "Channel Setting";
            collection.SettingCollection = new Dictionary<string, UserControl>();

            // Only even indexes create a control, so four channels give two combos, for channels
            // 1/2 and 3/4; with an odd count the last combo is still labelled as a pair.
            for (int i = 0; i < selectedChannelCount; i++)
            {
                if (i % 2 == 0)
                {//0 1; 2 3
                    // Only the low nibble holds the chosen option; the high nibble holds the
                    // channel index, so it is masked off. For example, "33" gives 0x21 & 0x0F = 1.
                    int value = Convert.ToUInt16(this.soloChSettingPropertyArray[i].Value) & 0x0F;
                    ComboControlVM vm = new ComboControlVM();
                    vm.SELECT_INDEX = value;

                    ComboControl comControl = new ComboControl();
                    comControl.SelectedIndex = value;
                    // For example i = 2 gives "Ch3/4".
                    comControl.DisplayContent = string.Format("Ch{0}/{1}", (i + 1), (i + 2));
                    comControl.ItemsSource = channelSettingCollection;
                    comControl.DataContext = vm;

                    // The two-way binding keeps vm.SELECT_INDEX in step with the combo, and the
                    // write path reads the choice from that view model.
                    var indexBinding = new Binding("SELECT_INDEX");
                    indexBinding.Source = vm;
                    indexBinding.Mode = BindingMode.TwoWay;

                    indexBinding.ValidatesOnDataErrors = true;
                    indexBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    comControl.SetBinding(ComboControl.SelectedIndexProperty, indexBinding);

                    // Keys carry the even index only, "Channel Setting0" and "Channel Setting2",
                    // matching the keys AddSelectDimmingStrategy looks up for DT8_4.
                    collection.ControlVMArray.Add("Channel Setting" + i.ToString(), vm);
                    collection.SettingCollection.Add("Channel Setting" + i.ToString(), comControl);
                }
            }

            SelectSettingCollection[selectIndex].Add("Channel Setting", collection);
        }

        /// <summary>
        /// Adds an Address Count text control for DT6_2 with 1 as minimum and the output channel
        /// count as maximum, for example 1 to 4 on four channels; the DT6_2 write path reads it
        /// back under the same key.
        /// </summary>
        private void Set4ChAddressCountIcon(int selectIndex)
        {
            TextControl control = null;
            TextControlParamter paramter = new TextControlParamter();
            paramter.Value = fourChModeAddCountProperty.Value;
            paramter.MaxValue = outputChannelNumber.Value;
            paramter.MinValue = Convert.ToByte(1).ToString();
            paramter.KeyName = "Address Count";
            paramter.DisplayLabel = "Address Count";
            paramter.DisplayContent = "";
            paramter.Check = true;
            paramter.type = typeof(int);
            paramter.Unit = "";
            ControlCollection collection = CreatTextControlCollection(paramter, out control);
            SelectSettingCollection[selectIndex].Add("Address Count", collection);
        }
        #region dt8 with power 特定的函数
        /// <summary>
        /// Builds the Dali Power combo the same way EnableAux builds the aux one, keyed by the
        /// power property name that AddDriverWriteContent looks up.
        /// </summary>
        private void EnablePowerIcon()
        {
            //select index 表示 从下拉菜单中弹出的索引（disable enenble）
            byte powerEnableIndex = Convert.ToByte(dt8PowerEnableProperty.Value);
            // Values above 1 are shown at position 1, although the constructors already turn the
            // option off for such values.
            if (powerEnableIndex > 1)
            {
                powerEnableIndex = 1;
            }

            ComboControlParamter paramter = new ComboControlParamter()
            {
                Select = powerEnableIndex,
                DriverCollection = powerEnableDesc,
                KeyName = dt8PowerEnableProperty.Name,
                DisplayLabel = "Dali Power",

            };

            ComboControl control = null;
            ControlCollection collection = CreatComboControlCollection(paramter, out control);
            GeneralSettingCollection.Add(dt8PowerEnableProperty.Name, collection);
        }
        #endregion dt8 with power 特定的函数
        #endregion 4通道imming strategy不同模式下的设定控件函数
        /// <summary>
        /// 更新设定控件相关的值
        /// </summary>
        /// <param name="rwBankInfo"></param>
        /// <param name="cwHandle"></param>
        public override void UpdateDataPreHanldeFunc(RWBankInfo rwBankInfo, ConfigureReadWrite cwHandle)
        {
            byte dimmingStrategyValue = rwBankInfo.ReadByteValue(dimmingStrategyProperty.Name);
            HandleRWContent content = rwBankInfo.GetHandleRWContent(dimmingStrategyProperty.Name);
            byte section = Convert.ToByte(content.Value);
        }


        /// <summary>
        /// Enables or disables each channel's current control from its channel-setting choice:
        /// option 0 disables it and any other option enables it.
        /// </summary>
        protected override void ChannelSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedChannelCount = Convert.ToInt32(this.outputChannelNumber.Value);
            if (this.CurrentControlCollection != null)
            {
                for (int i = 0; i < selectedChannelCount; i++)
                {
                    // The view model is looked up with -1 here, whereas the write path uses
                    // SelectIndex for the same keys.
                    ComboControlVM vm = GetUserControlVM("Channel Setting" + i.ToString(), -1) as ComboControlVM;

                    // The i-th value of CurrentControlCollection is paired with channel i, so that
                    // collection must hold one control per channel, in channel order.
                    CurrentControl control = this.CurrentControlCollection.Values.ToList()[i];
                    int selectValue = vm.SELECT_INDEX;
                    if (selectValue == 0)
                    {
                        control.IsEnabled = false;
                    }
                    else
                    {
                        control.IsEnabled = true;
                    }
                }

            }

        }
        /// <summary>
        /// Uncertain is returned only before the strategy table exists; GenerateWriteArray stores
        /// the result as a string in the builder.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (dimmingStrategyDesc == null)
            {
                return DriverTypeByDimmingStrategy.Uncertain;
            }
            else
            {
                // dimmingStrategyDesc is only ever filled by InitDimmingStrategyDes with three
                // names, the first of which is checked here.
                if (dimmingStrategyDesc.Count == 3)
                {
                    if ((dimmingStrategyDesc.Values.ToList())[0].Equals("DT 6 4Ch Driver"))
                    {//带power
                        return DriverTypeByDimmingStrategy.Dali4ChXYWithPower;
                    }
                }

                return DriverTypeByDimmingStrategy.Uncertain;
            }
        }
        /// <summary>
        /// Appends the strategy-specific entries for a write built from the UI. The last argument
        /// is false for entries the chosen strategy uses and true for those it doesn't; entries the
        /// strategy lets the user edit are first refreshed from their view models.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            // Two entries of each triangle array are appended for every strategy, always with the
            // true flag.
            int colorCoordIndexCount = 2;
            int selectedChannelCount = Convert.ToInt32(this.outputChannelNumber.Value);
            switch (SelectIndex)
            {
                #region 4Ch写入
                case (int)DimmingStrategyTCEnum.DT8_4:
                    {
                        #region 通过界面取回设定界面的值
                        //因为进入 dt8控件就全部体现到界面上了，所以直接取界面的值代替原有的固定读取方式

                        CCTControlVM cctvm = GetUserControlVM("Physical CCT", -1) as CCTControlVM;
                        physicalWarmestProperty.Value = cctvm.PHY_WARM_VALUE.ToString();
                        physicalCoolestProperty.Value = cctvm.PHY_COOL_VALUE.ToString();
                        logicalCoolestProperty.Value = cctvm.LOGIC_COOL_VALUE.ToString();
                        logicalWarmestProperty.Value = cctvm.LOGIC_WARM_VALUE.ToString();
                        AddWriteArray(writeReadArray, physicalWarmestProperty, false);
                        AddWriteArray(writeReadArray, physicalCoolestProperty, false);
                        AddWriteArray(writeReadArray, logicalCoolestProperty, false);
                        AddWriteArray(writeReadArray, logicalWarmestProperty, false);
                        // Power-on and failure Tc are copied as text from their controls.
                        TextControlVM vM = GetUserControlVM("Power On Tc", -1) as TextControlVM;
                        powerOnTcProgerty.Value = vM.Value;
                        TextControlVM vm7 = GetUserControlVM("System Failure Tc", -1) as TextControlVM;
                        systemFailureTcProperty.Value = vm7.Value;
                        AddWriteArray(writeReadArray, powerOnTcProgerty, false);
                        AddWriteArray(writeReadArray, systemFailureTcProperty, false);

                        for (int i = 0; i < selectedChannelCount; i++)
                        {
                            // Channels are handled in pairs, the pair's one combo setting both
                            // entries.
                            if (i % 2 == 0)
                            {//0 1; 2 3
                                ComboControlVM cVM = GetUserControlVM("Channel Setting" + i.ToString(), SelectIndex) as ComboControlVM;
                                // The byte is built as two hex digits, channel index then option;
                                // for example i = 2 with option 1 parses "21" as 0x21 and stores
                                // "33".
                                soloChSettingPropertyArray[i].Value = (Convert.ToByte(i.ToString() + (cVM.SELECT_INDEX & 0x0F).ToString(), 16)).ToString();
                                AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], false);
                                // The odd channel gets the same value, so its high digit carries
                                // the even channel's index; channels 2 and 3 both store 33 in that
                                // example.
                                soloChSettingPropertyArray[i + 1].Value = soloChSettingPropertyArray[i].Value;
                                AddWriteArray(writeReadArray, soloChSettingPropertyArray[i + 1], false);

                            }

                            // Only channel 0's power-on and failure levels come from the UI; the
                            // other channels are appended with the true flag.
                            if (i == 0)
                            {
                                NumberControlVM vm4 = GetUserControlVM("Power On Level", SelectIndex) as NumberControlVM;
                                powerOnLevelPropertyArray[i].Value = vm4.VALUE.ToString();
                                AddWriteArray(writeReadArray, powerOnLevelPropertyArray[i], false);
                                NumberControlVM vm5 = GetUserControlVM("System Failure Level", SelectIndex) as NumberControlVM;
                                systemFailureLevelPropertyArray[i].Value = vm5.VALUE.ToString();
                                AddWriteArray(writeReadArray, systemFailureLevelPropertyArray[i], false);
                            }
                            else
                            {
                                AddWriteArray(writeReadArray, powerOnLevelPropertyArray[i], true);
                                AddWriteArray(writeReadArray, systemFailureLevelPropertyArray[i], true);
                            }

                        }
                        // DT8_4 doesn't use the address count, so it gets the true flag; only
                        // DT6_2 reads it from the UI.
                        AddWriteArray(writeReadArray, fourChModeAddCountProperty, true);


                        for (int i = 0; i < colorCoordIndexCount; i++)
                        {
                            AddWriteArray(writeReadArray, EETriangleRedPropertyArray[i], true);
                            AddWriteArray(writeReadArray, EETriangleGreenPropertyArray[i], true);
                            AddWriteArray(writeReadArray, EETriangleBluePropertyArray[i], true);

                        }
                        #endregion 通过界面取回设定界面的值
                        break;
                    }

                #endregion 4Ch写入
                #region Soloch写入
                // SOLO_1 reads a channel-setting combo per channel, keyed by the channel index,
                // and encodes each the same way; channel 1 with option 0 parses "10" and stores
                // 16.
                case (int)DimmingStrategyTCEnum.SOLO_1:
                    {
                        #region  通过界面取回设定界面的值
                        //因为进入 solo控件就全部体现到界面上了，所以直接取界面的值代替原有的固定读取方式

                        AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                        AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                        AddWriteArray(writeReadArray, powerOnTcProgerty, true);
                        AddWriteArray(writeReadArray, systemFailureTcProperty, true);
                        for (int i = 0; i < selectedChannelCount; i++)
                        {
                            ComboControlVM cVM = GetUserControlVM("Channel Setting" + i.ToString(), SelectIndex) as ComboControlVM;
                            soloChSettingPropertyArray[i].Value = (Convert.ToByte(i.ToString() + (cVM.SELECT_INDEX & 0x0F).ToString(), 16)).ToString();
                            AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], false);


                            if (i == 0)
                            {
                                NumberControlVM vm4 = GetUserControlVM("Power On Level", SelectIndex) as NumberControlVM;
                                powerOnLevelPropertyArray[i].Value = vm4.VALUE.ToString();
                                AddWriteArray(writeReadArray, powerOnLevelPropertyArray[i], false);
                                NumberControlVM vm5 = GetUserControlVM("System Failure Level", SelectIndex) as NumberControlVM;
                                systemFailureLevelPropertyArray[i].Value = vm5.VALUE.ToString();
                                AddWriteArray(writeReadArray, systemFailureLevelPropertyArray[i], false);
                            }
                            else
                            {
                                AddWriteArray(writeReadArray, powerOnLevelPropertyArray[i], true);
                                AddWriteArray(writeReadArray, systemFailureLevelPropertyArray[i], true);
                            }
                        }

                        for (int i = 0; i < colorCoordIndexCount; i++)
                        {
                            AddWriteArray(writeReadArray, EETriangleRedPropertyArray[i], true);
                            AddWriteArray(writeReadArray, EETriangleGreenPropertyArray[i], true);
                            AddWriteArray(writeReadArray, EETriangleBluePropertyArray[i], true);
                        }
                        AddWriteArray(writeReadArray, fourChModeAddCountProperty, true);
                        #endregion  通过界面取回设定界面的值
                        break;
                    }
                #endregion Solo写入

                #region DT6 4Ch写入
                // DT6_2 keeps each channel's setting as loaded but reads power-on and failure
                // levels for every channel from keys ending in the channel index.
                case (int)DimmingStrategyTCEnum.DT6_2:
                    {
                        #region  通过界面取回设定界面的值

                        //因为进入 dt6控件就全部体现到界面上了，所以直接取界面的值代替原有的固定读取方式
                        AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                        AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                        AddWriteArray(writeReadArray, powerOnTcProgerty, true);
                        AddWriteArray(writeReadArray, systemFailureTcProperty, true);
                        for (int i = 0; i < selectedChannelCount; i++)
                        {
                            AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], true);

                            NumberControlVM PowerOnLevelVm = GetUserControlVM("Power On Level" + i.ToString(), SelectIndex) as NumberControlVM;
                            powerOnLevelPropertyArray[i].Value = PowerOnLevelVm.VALUE.ToString();
                            AddWriteArray(writeReadArray, powerOnLevelPropertyArray[i], false);

                            NumberControlVM SystemFailureLevelVm = GetUserControlVM("System Failure Level" + i.ToString(), SelectIndex) as NumberControlVM;
                            systemFailureLevelPropertyArray[i].Value = SystemFailureLevelVm.VALUE.ToString();
                            AddWriteArray(writeReadArray, systemFailureLevelPropertyArray[i], false);

                        }
                        // The address count is copied as text from its control.
                        TextControlVM tControl = GetUserControlVM("Address Count", SelectIndex) as TextControlVM;
                        fourChModeAddCountProperty.Value = tControl.Value;
                        AddWriteArray(writeReadArray, fourChModeAddCountProperty, false);
                        for (int i = 0; i < colorCoordIndexCount; i++)
                        {
                            AddWriteArray(writeReadArray, EETriangleRedPropertyArray[i], true);
                            AddWriteArray(writeReadArray, EETriangleGreenPropertyArray[i], true);
                            AddWriteArray(writeReadArray, EETriangleBluePropertyArray[i], true);

                        }

                        #endregion  通过界面取回设定界面的值
                        break;
                    }
                #endregion DT6 4Ch写入

                #region 默认值
                // The default strategy has no controls, so nothing is read from the UI; only
                // channel settings and the address count are appended, all with the true flag.
                case (int)DimmingStrategyTCEnum.DefaultChannel_0:
                    {
                        for (int i = 0; i < selectedChannelCount; i++)
                        {
                            AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], true);
                        }
                        AddWriteArray(writeReadArray, fourChModeAddCountProperty, true);
                        break;
                    }
                    #endregion 默认值
            }
        }


        /// <summary>
        /// Appends the same strategy-specific entries to the ReadWriteArray field, using values
        /// already held in the descriptors instead of any view model. It follows the list-taking
        /// overload case by case, except that its default case also appends the CCT range and Tc
        /// entries.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            int colorCoordIndexCount = 2;
            int selectedChannelCount = Convert.ToInt32(this.outputChannelNumber.Value);
            switch (SelectIndex)
            {
                #region 4Ch写入
                case (int)DimmingStrategyTCEnum.DT8_4:
                    {
                        #region 通过界面取回设定界面的值
                        // DT8_4 marks the CCT range and Tc entries false here too, but with the
                        // loaded values rather than values from the controls.
                        AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
                        AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
                        AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
                        AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);
                        AddWriteArray(ReadWriteArray, powerOnTcProgerty, false);
                        AddWriteArray(ReadWriteArray, systemFailureTcProperty, false);

                        for (int i = 0; i < selectedChannelCount; i++)
                        {
                            if (i % 2 == 0)
                            {//0 1; 2 3

                                AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], false);
                                AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i + 1], false);


                            }
                            if (i == 0)
                            {

                                AddWriteArray(ReadWriteArray, powerOnLevelPropertyArray[i], false);
                                AddWriteArray(ReadWriteArray, systemFailureLevelPropertyArray[i], false);
                            }
                            else
                            {
                                AddWriteArray(ReadWriteArray, powerOnLevelPropertyArray[i], true);
                                AddWriteArray(ReadWriteArray, systemFailureLevelPropertyArray[i], true);
                            }
                        }
                        AddWriteArray(ReadWriteArray, fourChModeAddCountProperty, true);


                        for (int i = 0; i < colorCoordIndexCount; i++)
                        {
                            AddWriteArray(ReadWriteArray, EETriangleRedPropertyArray[i], true);
                            AddWriteArray(ReadWriteArray, EETriangleGreenPropertyArray[i], true);
                            AddWriteArray(ReadWriteArray, EETriangleBluePropertyArray[i], true);

                        }
                        #endregion 通过界面取回设定界面的值
                        break;
                    }

                #endregion 4Ch写入
                #region Soloch写入
                case (int)DimmingStrategyTCEnum.SOLO_1:
                    {
                        #region  通过界面取回设定界面的值
                        AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, powerOnTcProgerty, true);
                        AddWriteArray(ReadWriteArray, systemFailureTcProperty, true);
                        for (int i = 0; i < selectedChannelCount; i++)
                        {
                            AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], false);

                            if (i == 0)
                            {
                                AddWriteArray(ReadWriteArray, powerOnLevelPropertyArray[i], false);
                                AddWriteArray(ReadWriteArray, systemFailureLevelPropertyArray[i], false);
                            }
                            else
                            {
                                AddWriteArray(ReadWriteArray, powerOnLevelPropertyArray[i], true);
                                AddWriteArray(ReadWriteArray, systemFailureLevelPropertyArray[i], true);
                            }
                        }

                        for (int i = 0; i < colorCoordIndexCount; i++)
                        {
                            AddWriteArray(ReadWriteArray, EETriangleRedPropertyArray[i], true);
                            AddWriteArray(ReadWriteArray, EETriangleGreenPropertyArray[i], true);
                            AddWriteArray(ReadWriteArray, EETriangleBluePropertyArray[i], true);
                        }
                        AddWriteArray(ReadWriteArray, fourChModeAddCountProperty, true);
                        #endregion  通过界面取回设定界面的值
                        break;
                    }
                #endregion Solo写入

                #region DT6 4Ch写入
                case (int)DimmingStrategyTCEnum.DT6_2:
                    {
                        #region  通过界面取回设定界面的值
                        AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, powerOnTcProgerty, true);
                        AddWriteArray(ReadWriteArray, systemFailureTcProperty, true);
                        for (int i = 0; i < selectedChannelCount; i++)
                        {
                            AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], true);
                            AddWriteArray(ReadWriteArray, powerOnLevelPropertyArray[i], false);
                            AddWriteArray(ReadWriteArray, systemFailureLevelPropertyArray[i], false);
                        }
                        AddWriteArray(ReadWriteArray, fourChModeAddCountProperty, false);
                        for (int i = 0; i < colorCoordIndexCount; i++)
                        {
                            AddWriteArray(ReadWriteArray, EETriangleRedPropertyArray[i], true);
                            AddWriteArray(ReadWriteArray, EETriangleGreenPropertyArray[i], true);
                            AddWriteArray(ReadWriteArray, EETriangleBluePropertyArray[i], true);

                        }

                        #endregion  通过界面取回设定界面的值
                        break;
                    }
                #endregion DT6 4Ch写入

                #region 默认值
                case (int)DimmingStrategyTCEnum.DefaultChannel_0:
                    {
                        //dali 默认写死
                        AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, powerOnTcProgerty, true);
                        AddWriteArray(ReadWriteArray, systemFailureTcProperty, true);
                        for (int i = 0; i < selectedChannelCount; i++)
                        {
                            AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], true);
                        }
                        AddWriteArray(ReadWriteArray, fourChModeAddCountProperty, true);
                        break;
                    }
                    #endregion 默认值
            }
        }
        /// <summary>
        /// 通过曲线名称从dictionary中获得相应的索引，这种数据格式重用性较高
        /// </summary>
        /// <param name="dimmingCurveName"></param>
        /// <returns></returns>
        protected int GetDimmingCurveIndex(string dimmingCurveName)
        {
            ComboControlVM vm = GetUserControlVM(dimmingCurveName, -1) as ComboControlVM;
            if (vm != null)
            {
                return vm.SELECT_INDEX;
            }
            else
            {
                throw new ArgumentException("Can not find dimming curve key");
            }
        }
        /// <summary>
        /// Appends the driver entries for a write from the UI: strategy, DT8 mode, curves and
        /// minimum levels, NTC, DALI power, aux, PWM and constant voltage, then the
        /// strategy-specific entries. Each value the UI can edit is copied from its view model into
        /// its descriptor before being appended.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            // The strategy combo's position is mapped back to a strategy value by key order, the
            // same mapping DimmingStrategy_SelectionChanged uses.
            int dimmingStrategyIndex = GetDimmingStrategyIndex();
            string dimmingStrategy = dimmingStrategyDesc.Keys.ToList()[dimmingStrategyIndex];

            dimmingStrategyProperty.Value = dimmingStrategy.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty, false);
            int dimmingModeDt8Value = 0;
            // Only the default strategy sets the DT8 mode to 16; every other strategy writes 0.
            if (dimmingStrategy == ((int)DimmingStrategyTCEnum.DefaultChannel_0).ToString())
            {
                dimmingModeDt8Value = 16;
            }
            dimmingModeDt8Property.Value = dimmingModeDt8Value.ToString();
            AddWriteArray(writeReadArray, dimmingModeDt8Property, false);

            int channelCount = Convert.ToInt32(this.outputChannelNumber.Value);


            //曲线与最低百分比
            //2权重的所有通道一致的
            if (dimmingStrategy != ((int)DimmingStrategyTCEnum.DT6_2).ToString())
            {
                //01 所有的通道对应第一个通道的曲线和最低百分比，只写第一个项

                #region 曲线
                int dimmingCurveIndex = GetDimmingCurveIndex("CH1 Dimming Curve");
                // Outside DT6_2, one curve and one minimum level are read from the CH1 controls
                // and written to channel 0 only.
                channelDimmingCurvePropertyArray[0].Value = dimmingCurveIndex.ToString();
                AddWriteArray(writeReadArray, channelDimmingCurvePropertyArray[0], false);
                #endregion 曲线

                #region 最低百分比
                #region min level ：灯光百分比到dali 电平(1-254)的转换 2015.7.6日修改
                // The percentage from the control is turned into a DALI level index with the table
                // for the chosen curve, then back into a percentage, and the control is updated
                // with it, so the UI shows the percentage the written index stands for rather than
                // the value typed.
                NumberControlVM control = GetUserControlVM("CH1 Minimum Level", -1) as NumberControlVM;
                decimal percentValue = control.VALUE;
                int index;
                double optimizeMinValue;
                if (dimmingCurveIndex == (int)PublicConstant.DimmingCurve.LOG1000)
                {
                    index = DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(percentValue));
                    optimizeMinValue = DimmingAction.DimmingValue.GetDaliLogDimValue(index);
                }
                else
                {
                    index = DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(percentValue));
                    optimizeMinValue = DimmingAction.DimmingValue.GetDaliLinerDimValue(index);
                }
                control.VALUE = Convert.ToDecimal(optimizeMinValue);
                // The index, not the percentage, is stored; the constructors convert it back to a
                // percentage for display.
                channelMinLevelPropertyArray[0].Value = index.ToString();
                AddWriteArray(writeReadArray, channelMinLevelPropertyArray[0], false);

                // Channels 1 onward are appended with the true flag, so on four channels only
                // channel 0 carries the shared curve and level.
                for (int i = 1; i < channelCount; i++)//剩余的与第一个相同
                {
                    AddWriteArray(writeReadArray, channelDimmingCurvePropertyArray[i], true);
                    AddWriteArray(writeReadArray, channelMinLevelPropertyArray[i], true);

                }
                #endregion min level ：灯光百分比到dali 电平(1-254)的转换 2015.7.6日修改
                #endregion 最低百分比
            }
            else
            {
                // DT6_2 repeats the curve and minimum-level conversion for each channel, using
                // controls keyed "CH Dimming Curve" and "CH Minimum Level" plus the channel index.
                for (int i = 0; i < channelCount; i++)
                {
                    double optimizeMinValue;
                    #region 曲线
                    int dimmingCurveIndex = GetDimmingCurveIndex("CH Dimming Curve" + i.ToString());//CH Dimming Curve
                    channelDimmingCurvePropertyArray[i].Value = dimmingCurveIndex.ToString();
                    AddWriteArray(writeReadArray, channelDimmingCurvePropertyArray[i], false);
                    #endregion 曲线

                    #region 最低百分比
                    NumberControlVM control = GetUserControlVM("CH Minimum Level" + i.ToString(), -1) as NumberControlVM;
                    decimal percentValue = control.VALUE;
                    int index;
                    if (dimmingCurveIndex == (int)PublicConstant.DimmingCurve.LOG1000)
                    {
                        index = DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(percentValue));
                        optimizeMinValue = DimmingAction.DimmingValue.GetDaliLogDimValue(index);
                    }
                    else
                    {
                        index = DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(percentValue));
                        optimizeMinValue = DimmingAction.DimmingValue.GetDaliLinerDimValue(index);
                    }
                    control.VALUE = Convert.ToDecimal(optimizeMinValue);
                    channelMinLevelPropertyArray[i].Value = index.ToString();
                    AddWriteArray(writeReadArray, channelMinLevelPropertyArray[i], false);
                    #endregion 最低百分比
                }
            }

            // The NTC value comes from its control only when ntcEnableValid holds; otherwise the
            // loaded value is appended with the true flag.
            if (ntcEnableValid)
            {
                NumberControlVM vm = GetUserControlVM("NTC", -1) as NumberControlVM;
                ntcProperty.Value = vm.VALUE.ToString();
                AddWriteArray(writeReadArray, ntcProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, ntcProperty, true);
            }

            if (powerEnable)
            {
                ComboControlVM vm = GetUserControlVM(dt8PowerEnableProperty.Name, -1) as ComboControlVM;
                // The combo position is written directly as the value, matching the "0" and "1"
                // keys of powerEnableDesc.
                dt8PowerEnableProperty.Value = (Convert.ToUInt32(vm.SELECT_INDEX)).ToString();
                AddWriteArray(writeReadArray, dt8PowerEnableProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, dt8PowerEnableProperty, true);
            }
            // There is no else branch, so the aux entry is left out of the list altogether when
            // aux isn't supported.
            if (SupportEnableAuxFunction())
            {
                ComboControlVM vm = GetUserControlVM(auxOutputProperty.Name, -1) as ComboControlVM;
                auxOutputProperty.Value = (Convert.ToUInt32(vm.SELECT_INDEX)).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty, false);
            }

            if (pwmEnableValid)
            {
                // dimmingStrategyIndex is reused to hold the PWM combo position, which is mapped
                // to a value through the key order of disable0Enable1.
                dimmingStrategyIndex = GetPwmEnableIndex();
                string pwmEnableValue = disable0Enable1.Keys.ToList()[dimmingStrategyIndex];
                pwmEnableProperty.Value = pwmEnableValue;
                AddWriteArray(writeReadArray, pwmEnableProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, pwmEnableProperty, true);
            }
            if (IsCvDriver && _voltAdjustable)
            {
                TextControlVM vm = GetUserControlVM("CV Voltage", -1) as TextControlVM;
                string value = vm.Value;
                constantVolProperty.Value = ((Convert.ToDouble(value)) * 100d).ToString();
                AddWriteArray(writeReadArray, constantVolProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, constantVolProperty, true);
            }

            if (IsCCDriver && IsCvDriver)
            {
                // The constant-voltage flag position is mapped through disable0Enable1 the same
                // way as PWM.
                int constantIndex = GetConstantVolFlagIndex();
                string constantVolFlagValue = disable0Enable1.Keys.ToList()[constantIndex];

                constantVolFlagProperty.Value = constantVolFlagValue;
                AddWriteArray(writeReadArray, constantVolFlagProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, constantVolFlagProperty, true);
            }

            // Strategy-specific entries go last, after every shared entry.
            AddSelectDimmingStrategy(writeReadArray);
        }
        /// <summary>
        /// 如果读取到保护方式为通过设定参数，则需要更改待写入的数据区，不检查界面的变更值
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {//这个值不存在界面变更的情况，所以没必要读界面
            // Uses the loaded strategy value rather than the combo and appends the loaded
            // descriptors with the same flag decisions as AddDriverWriteContent; nothing is
            // converted, so minimum levels stay as stored indexes.
            string dimmingStrategy = dimmingStrategyProperty.Value;

            AddWriteArray(ReadWriteArray, dimmingStrategyProperty, false);
            int dimmingModeDt8Value = 0;
            if (dimmingStrategy == ((int)DimmingStrategyTCEnum.DefaultChannel_0).ToString())
            {
                dimmingModeDt8Value = 16;
            }
            dimmingModeDt8Property.Value = dimmingModeDt8Value.ToString();
            AddWriteArray(ReadWriteArray, dimmingModeDt8Property, false);

            #region NTC,Buck,DCC,CC（modeA）
            // NTC and DALI power are appended before the curves here, whereas
            // AddDriverWriteContent appends them after.
            if (ntcEnableValid)
            {
                AddWriteArray(ReadWriteArray, ntcProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, ntcProperty, true);
            }
            


            if (powerEnable)
            {
                AddWriteArray(ReadWriteArray, dt8PowerEnableProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, dt8PowerEnableProperty, true);
            }

            int channelCount = Convert.ToInt32(this.outputChannelNumber.Value);


            //曲线与最低百分比
            //2权重的所有通道一致的
            if (dimmingStrategy != ((int)DimmingStrategyTCEnum.DT6_2).ToString())
            {
                //01 所有的通道对应第一个通道的曲线和最低百分比，只写第一个项


                #region 曲线
                AddWriteArray(ReadWriteArray, channelDimmingCurvePropertyArray[0], false);
                #endregion 曲线






                #region 最低百分比
                AddWriteArray(ReadWriteArray, channelMinLevelPropertyArray[0], false);

                for (int i = 1; i < channelCount; i++)//剩余的与第一个相同
                {
                    AddWriteArray(ReadWriteArray, channelDimmingCurvePropertyArray[i], true);
                    AddWriteArray(ReadWriteArray, channelMinLevelPropertyArray[i], true);

                }

                #endregion 最低百分比
            }
            else
            {
                for (int i = 0; i < channelCount; i++)
                {
                    #region 曲线
                    AddWriteArray(ReadWriteArray, channelDimmingCurvePropertyArray[i], false);
                    #endregion 曲线



                    #region 最低百分比

                    AddWriteArray(ReadWriteArray, channelMinLevelPropertyArray[i], false);
                    #endregion 最低百分比
                }
            }





            // As in the UI path, aux is left out entirely when unsupported.
            if (SupportEnableAuxFunction())
            {
                AddWriteArray(ReadWriteArray, auxOutputProperty, false);
            }
            if (pwmEnableValid)
            {
                AddWriteArray(ReadWriteArray, pwmEnableProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, pwmEnableProperty, true);
            }
            if (IsCvDriver && _voltAdjustable)
            {
                AddWriteArray(ReadWriteArray, constantVolProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, constantVolProperty, true);
            }

            if (IsCCDriver && IsCvDriver)
            {

                AddWriteArray(ReadWriteArray, constantVolFlagProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, constantVolFlagProperty, true);
            }


            #endregion NTC,Buck,DCC,CC（modeA）

            // Strategy-specific entries are appended last, into the ReadWriteArray field.
            AddSelectDimmingStrategy();
        }


        /// <summary>
        /// Builds the write package from the UI: a fresh local list is filled with platform
        /// entries, channel-setting current entries and driver entries, in that order, and handed
        /// to the builder with banks 0 through 6, the SAP descriptor and the driver-type string.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite builder = new ConfigureReadWrite();

            HandleRWContent firmwareSap = firmwareSapNumber;

            string driveTypeByDimmingStrategyValue = GetDriverTypeByDimmingStrategy().ToString();



            #region Write
            //配置平台读写列表
            List<HandleRWContent> writeReadArray = new List<HandleRWContent>();

            // The order of these calls sets the order of entries in WriteReadArray.
            AddPlatformWriteContent(writeReadArray);
            UpdateChSettingCurrentProperty(writeReadArray);
            AddDriverWriteContent(writeReadArray);

            #endregion Write
            #region Bank
            //配置平台Bank结果
            List<BankConfigure> listBank = new List<BankConfigure>();
            // Seven bank configurations, 0 to 6, added in order.
            listBank.Add(bank0Configure);
            listBank.Add(bank1Configure);
            listBank.Add(bank2Configure);
            listBank.Add(bank3Configure);
            listBank.Add(bank4Configure);
            listBank.Add(bank5Configure);
            listBank.Add(bank6Configure);
            #endregion Bank

            #region Builder
            builder.BankConfigureArray = listBank;
            builder.Sap = firmwareSap;
            // The driver type is stored as the enum member's name, for example
            // "Dali4ChXYWithPower".
            builder.DriverTypeByDimmingStrategy = driveTypeByDimmingStrategyValue;
            builder.WriteReadArray = writeReadArray;
            #endregion Builder

            return builder;

        }
        /// <summary>
        /// Builds the same package from the loaded values instead of the UI, using the
        /// parameterless helpers, of which at least AddDriverWriteContentFromReadSetting appends to
        /// the ReadWriteArray field.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite builder = new ConfigureReadWrite();

            HandleRWContent firmwareSap = firmwareSapNumber;

            string driveTypeByDimmingStrategyValue = GetDriverTypeByDimmingStrategy().ToString();

            #region Write
            // ReadWriteArray is replaced with a new list first, so entries from an earlier call
            // don't carry over into this package.
            ReadWriteArray = new List<HandleRWContent>();
            AddPlatformWriteContent();
            UpdateChSettingCurrentProperty();
            AddDriverWriteContentFromReadSetting();

            #endregion Write
            #region Bank
            //配置平台Bank结果
            List<BankConfigure> listBank = new List<BankConfigure>();
            listBank.Add(bank0Configure);
            listBank.Add(bank1Configure);
            listBank.Add(bank2Configure);
            listBank.Add(bank3Configure);
            listBank.Add(bank4Configure);
            listBank.Add(bank5Configure);
            listBank.Add(bank6Configure);
            #endregion Bank

            #region Builder
            builder.BankConfigureArray = listBank;
            builder.Sap = firmwareSap;
            builder.DriverTypeByDimmingStrategy = driveTypeByDimmingStrategyValue;
            // The builder gets the field's list itself; a later call replaces the field with a new
            // list and leaves this returned list as it is.
            builder.WriteReadArray = ReadWriteArray;
            #endregion Builder

            return builder;

        }


    }
}
