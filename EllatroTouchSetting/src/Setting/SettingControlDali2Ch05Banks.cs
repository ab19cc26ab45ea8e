/*
 * Builds the settings panel for a two-channel DALI driver and turns the edited settings back into
 * write lists. Each constructor fills the property Value fields, from a JSON configuration
 * (ConfigureReadWrite) or from a device bank image (RWBankInfo), and builds the strategy table. It
 * then allocates one setting collection per strategy code, creates the general icons through
 * InitDali and the per-strategy controls through InitSelectDriverParameter. Picking another
 * strategy in the combo rebuilds the general icons through the virtual InitDali overload. On save,
 * AddDriverWriteContent reads values back from the view models, while
 * AddDriverWriteContentFromReadSetting reuses the stored values; each ends with
 * AddSelectDimmingStrategy for the strategy-specific part.
 */
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using NfcReadWrite;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using DriverTypeByDimmingStrategy = Ellatro.TouchSetting.Help.Configure.DriverTypeByDimmingStrategy;


namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Extends SettingControl05Banks with two-channel DALI controls: a strategy table, per-channel
    /// curve and minimum level, NTC, CCT limits, optional DALI power and AUX combos, and power-on
    /// and system-failure level/Tc groups. The inherited SelectSettingCollection holds one
    /// dictionary per strategy code 0 to 3, and GeneralSettingCollection receives the aux and power
    /// combos this class adds.
    /// </summary>
    public class SettingControlDali2Ch05Banks : SettingControl05Banks
    {
        // dimming strategy (0: 8; 1: 6; 2: 2*6; 3: 2 solo 6)
        private Dictionary<string, string> dimmingStrategyDesc;
        /// <summary>
        /// Chosen by the caller and fixed for the object's life. When true, the strategy labels
        /// gain the "With Power" suffix, dt8PowerEnableProperty is loaded and saved, and InitDali
        /// adds the Dali Power combo.
        /// </summary>
        private bool powerEnable;
        /// <summary>
        /// Set true only by GetPowerOnAndFailLevelCtProperty or PowerOnAndFailLevelCt when the
        /// platform design version is 22 or more. The JSON constructors call the latter only for
        /// strategy "0", so for any other loaded strategy it stays false. In that case
        /// SetPowerOnAndFailureLevelTcIcon builds nothing, and case 0 of AddSelectDimmingStrategy
        /// skips its view-model lookups.
        /// </summary>
        private bool powerOnFailureLevelCtEnable;

        /// <summary>
        /// Fills dimmingStrategyDesc with every strategy the firmware offers. Keys are the strategy
        /// codes written to the device, and their enumeration order is the combo position, so here
        /// key and position coincide ("2" sits at position 2). The old-firmware table has only key
        /// "0".
        /// </summary>
        private void InitDimmingStrategyDes(bool oldFirmware = false) 
        {
            if (oldFirmware)
            {
                // The power flag swaps labels only, and keys stay the same.
                // GetDriverTypeByDimmingStrategy later tells the variants apart by these exact
                // strings, so the label text matters.
                if (!powerEnable)
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "Dali Tunable White Driver" }
                    };
                }
                else
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "Dali Tunable White With Power Supply" }
                    };
                }
            }
            else
            {
                // New firmware lists all four codes in ascending order, so combo position n maps
                // to code n.
                if (!powerEnable)
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "DT 8 Tunable White Driver" },
                        { "1", "DT 6 Tunable White Driver" },
                        { "2", "DT 6 Dual Driver" },
                        { "3", "DT 6 Solo Driver" }
                    };
                }
                else
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "DT 8 Tunable White Driver With Power" },
                        { "1", "DT 6 Tunable White Driver With Power" },
                        { "2", "DT 6 Dual Driver With Power" },
                        { "3", "DT 6 Solo Driver With Power" }
                    };
                }
            }
        }

        /// <summary>
        /// Builds a restricted strategy table. Type 0 offers codes 0, 2 and 3, type 1 offers 1, 2
        /// and 3, and type 2 offers all four. On the new-firmware path any other type leaves
        /// dimmingStrategyDesc untouched, which during construction means it is still null. In the
        /// three-entry tables position and code differ: with type 1, position 0 is code "1" and
        /// position 2 is code "3".
        /// </summary>
        private void InitDimmingStrategyDes(int dimmingStrategyType, bool oldFirmware = false)
        {
            if (oldFirmware)
            {
                if (!powerEnable)
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "Dali Tunable White Driver" }
                    };
                }
                else
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "Dali Tunable White With Power Supply" }
                    };
                }
            }
            else
            {
                // Type 0 drops the DT 6 tunable white entry, so the first label is a DT 8 one,
                // which GetDriverTypeByDimmingStrategy classifies as a DT8 driver.
                if (dimmingStrategyType == 0)
                {
                    if (!powerEnable)
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "0", "DT 8 Tunable White Driver" },
                            { "2", "DT 6 Dual Driver" },
                            { "3", "DT 6 Solo Driver" }
                        };
                    }
                    else
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "0", "DT 8 Tunable White Driver With Power" },
                            { "2", "DT 6 Dual Driver With Power" },
                            { "3", "DT 6 Solo Driver With Power" }
                        };
                    }
                }
                else if (dimmingStrategyType == 1)
                {
                    // Type 1 drops DT 8, so the first label is the DT 6 tunable white one,
                    // classified later as a DT6 driver.
                    if (!powerEnable)
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "1", "DT 6 Tunable White Driver" },
                            { "2", "DT 6 Dual Driver" },
                            { "3", "DT 6 Solo Driver" }
                        };
                    }
                    else
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "1", "DT 6 Tunable White Driver With Power" },
                            { "2", "DT 6 Dual Driver With Power" },
                            { "3", "DT 6 Solo Driver With Power" }
                        };
                    }
                }
                else if (dimmingStrategyType == 2)
                {
                    // Type 2 yields the same four entries as the parameterless overload, which
                    // GetDriverTypeByDimmingStrategy classifies as supporting both DT 8 and DT 6.
                    if (!powerEnable)
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "0", "DT 8 Tunable White Driver" },
                            { "1", "DT 6 Tunable White Driver" },
                            { "2", "DT 6 Dual Driver" },
                            { "3", "DT 6 Solo Driver" }
                        };
                    }
                    else
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "0", "DT 8 Tunable White Driver With Power" },
                            { "1", "DT 6 Tunable White Driver With Power" },
                            { "2", "DT 6 Dual Driver With Power" },
                            { "3", "DT 6 Solo Driver With Power" }
                        };
                    }
                }
            }
        }
        
        // ch1& ch2 curve Desc
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>()
        {
            { "0", "Logarithmic" },
            { "1", "Linear" }
        };
        //enable power output
        private Dictionary<string, string> powerEnableDesc = new Dictionary<string, string>()
        {
            { "0", "Disable"},
            { "1", "Enable" }
        };

        // min leve index and percent table
        private Dictionary<string, string> fadeLevelDesc = new Dictionary<string, string>()
        {
            { "0", "0" },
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
        /// Each HandleRWContent field takes its name, bank number, address, length and type from
        /// the DALI section of SettingConfig under a fixed key. Field initializers run before any
        /// constructor body, so a bank, address or length entry that is not a number makes
        /// Convert.ToInt16 throw while the object is being created. The constructors only fill
        /// Value.
        /// </summary>
        private HandleRWContent dimmingStrategyProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Type")
        };
        /// <summary>
        /// Never loaded by the constructors. Both write-list builders derive its value from the
        /// strategy every time: 32 for code "0", otherwise 0.
        /// </summary>
        private HandleRWContent dimmingModeDt8Property = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Type")
        };
        /// <summary>
        /// Value 0 selects the logarithmic curve and 1 the linear one, matching curveCollection.
        /// Bank reads replace anything above 1 with 0. InitDali and AddDriverWriteContent use this
        /// value to choose the log or linear conversion of the minimum level.
        /// </summary>
        private HandleRWContent ch1CurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "Length")),
            Type = SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "Type")
        };
        /// <summary>
        /// Gets a fresh value and a write with false only when the strategy is "2"; the other
        /// strategies pass it to AddWriteArray with true.
        /// </summary>
        private HandleRWContent ch2CurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("CH2_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH2_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH2_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH2_DIMMING_CURVE", "Length")),
            Type = SettingConfig.GetDaliSettingValue("CH2_DIMMING_CURVE", "Type")
        };
        /// <summary>
        /// Holds the raw DALI level byte, not a percentage. InitDali turns it into a percentage for
        /// display, and AddDriverWriteContent turns the edited percentage back into a level.
        /// </summary>
        private HandleRWContent ch1MinLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "Length")),
            Type = SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "Type")
        };
        /// <summary>
        /// Same level encoding as channel 1, shown and refreshed only for strategy "2".
        /// </summary>
        private HandleRWContent ch2MinLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("CH2_MIN_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH2_MIN_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH2_MIN_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH2_MIN_LEVEL", "Length")),
            Type = SettingConfig.GetDaliSettingValue("CH2_MIN_LEVEL", "Type")
        };
        /// <summary>
        /// Read and written only when powerEnable is true. Otherwise Value keeps whatever it had
        /// and the property is left out of both write lists.
        /// </summary>
        private HandleRWContent dt8PowerEnableProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Type"),
        };

        /// <summary>
        /// Loads from a JSON configuration and limits the offered strategies, passing
        /// dimmingStrategy on as the table type. Values are copied in as strings without range
        /// checks. Then the four strategy collections are allocated, InitDali builds the general
        /// icons, and each strategy collection is filled. The order matters: InitDali and
        /// InitSelectDriverParameter read the Value fields set above and index
        /// SelectSettingCollection.
        /// </summary>
        public SettingControlDali2Ch05Banks(ConfigureReadWrite configureReadWrite, int dimmingStrategy, bool powerEnable)
            : base(configureReadWrite)
        {
            this.powerEnable = powerEnable;
            // Loaded before the table is built and before InitDali looks this code up among the
            // table keys; a code that is not a key gives position -1 there.
            this.dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            // The int argument selects the restricted overload. A type outside 0 to 2 leaves
            // dimmingStrategyDesc null, and the key lookup in InitDali then throws a
            // NullReferenceException.
            InitDimmingStrategyDes(dimmingStrategy);
         
            this.ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            this.ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);

           
            this.ch2CurveProperty.Value = GetConfigureValue(configureReadWrite, ch2CurveProperty.Name);
            this.ch2MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2MinLevelProperty.Name);

            // ntc
            this.ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);

            // physical warmest
            this.physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
            this.physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);
            this.logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
            this.logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);
     
            // enable dali power
            if (powerEnable)
            {
                // Read only when the driver has a power output; EnablePowerIcon later parses this
                // string with Convert.ToByte.
                this.dt8PowerEnableProperty.Value = GetConfigureValue(configureReadWrite, dt8PowerEnableProperty.Name);
            }
            string enableAux = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
            this.auxOutputProperty.Value = enableAux.ToString();

            // One dictionary per strategy code 0 to 3, indexed by that code in
            // InitSelectDriverParameter and SetPowerOnAndFailureLevelTcIcon. It must exist before
            // those calls, since they add into it by index.
            this.SelectSettingCollection = new Dictionary<string, ControlCollection>[]
                {
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>()
                };
            // Power-on and system-failure values come from the configuration only when the stored
            // strategy is "0". Only then can powerOnFailureLevelCtEnable become true on this path.
            if (dimmingStrategyProperty.Value == "0")
            {
                PowerOnAndFailLevelCt(configureReadWrite);
            }
            
            InitDali();
            // SelectIndex holds the strategy code itself, not the combo position, and
            // AddSelectDimmingStrategy switches on it. A non-numeric code makes Convert.ToUInt16
            // throw here.
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            // All four strategy collections are filled now, whatever the loaded strategy: 0 gets
            // InitCCTIcon and the power-on/failure groups, 1 gets InitCCTIcon, 3 gets the
            // solo-disable combos, and 2 gets nothing.
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);
            IniHistoryInformation();
            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Same sequence as the constructor above, but with the full four-strategy table, so combo
        /// position and strategy code are equal.
        /// </summary>
        public SettingControlDali2Ch05Banks(ConfigureReadWrite configureReadWrite, bool powerEnable)
            : base(configureReadWrite)
        {
            this.powerEnable = powerEnable;
            this.dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            // Calling with no argument selects the parameterless overload with oldFirmware left
            // false.
            InitDimmingStrategyDes();

            this.ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            this.ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);


            this.ch2CurveProperty.Value = GetConfigureValue(configureReadWrite, ch2CurveProperty.Name);
            this.ch2MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2MinLevelProperty.Name);

            // ntc
            this.ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);

            // physical warmest
            this.physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
            this.physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);
            this.logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
            this.logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);

            // enable dali power
            if (powerEnable)
            {
                this.dt8PowerEnableProperty.Value = GetConfigureValue(configureReadWrite, dt8PowerEnableProperty.Name);
            }
            string enableAux = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
            this.auxOutputProperty.Value = enableAux.ToString();

            this.SelectSettingCollection = new Dictionary<string, ControlCollection>[]
                {
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>()
                };
            if (dimmingStrategyProperty.Value == "0")
            {
                PowerOnAndFailLevelCt(configureReadWrite);
            }

            InitDali();
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);

            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);
            IniHistoryInformation();

            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Loads from a device bank image, reading each field at its bank number and address, and
        /// restricts the strategy table with dimmingStrategyType. Unlike the JSON path, it bounds
        /// the strategy and curve bytes. Whatever the strategy, it reads the power-on and failure
        /// values whenever the platform version allows.
        /// </summary>
        public SettingControlDali2Ch05Banks(RWBankInfo rwBankInfo, int dimmingStrategyType, bool powerEnable = false)
            : base(rwBankInfo)
        {
            this.powerEnable = powerEnable;
            byte dimming = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // A byte is never below 0, so only codes above 3 are caught. For example, a stored 7
            // becomes 3, and AddDriverWriteContentFromReadSetting would then write 3.
            if (dimming < 0 || dimming > 3)
            {
                dimming = 3;
            }
            this.dimmingStrategyProperty.Value = dimming.ToString();
            // If the restricted table lacks the stored code (say type 0 with code "1"), InitDali
            // finds position -1 for it.
            InitDimmingStrategyDes(dimmingStrategyType);

            // Curve bytes above 1 fall back to 0, the logarithmic curve; the channel 2 byte below
            // is treated the same way.
            byte curve1 = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            if (curve1 > 1)
            {
                curve1 = 0;
            }
            this.ch1CurveProperty.Value = curve1.ToString();
            byte curve2 = rwBankInfo.ReadByteValue(ch2CurveProperty.BankNo, ch2CurveProperty.Address);
            if (curve2 > 1)
            {
                curve2 = 0;
            }
            this.ch2CurveProperty.Value = curve2.ToString();

            // Minimum levels are kept raw here; InitDali clamps 255 down to 254 only for display.
            byte ch1MinLevel = rwBankInfo.ReadByteValue(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            this.ch1MinLevelProperty.Value = ch1MinLevel.ToString();
            byte ch2MinLevel = rwBankInfo.ReadByteValue(ch2MinLevelProperty.BankNo, ch2MinLevelProperty.Address);
            this.ch2MinLevelProperty.Value = ch2MinLevel.ToString();

            // The four CCT limits are 16-bit values read with ReadUInt16Value. The logical pair
            // later becomes the Tc range in SetPowerOnAndFailureLevelTcIcon.
            UInt16 physicalWarmest = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            physicalWarmestProperty.Value = physicalWarmest.ToString();
            UInt16 physicalCoolest = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = physicalCoolest.ToString();
            UInt16 logicalWarmest = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = logicalWarmest.ToString();
            UInt16 logicalCoolest = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = logicalCoolest.ToString();

            ntcProperty.Value = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address).ToString();

            // enable aux
            byte enableAux = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            this.auxOutputProperty.Value = enableAux.ToString();

            // enable power output
            if (powerEnable)
            {
                byte enablePower = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
                this.dt8PowerEnableProperty.Value = enablePower.ToString();
            }

            // Allocated before GetPowerOnAndFailLevelCtProperty and the InitSelectDriverParameter
            // calls that add into it by strategy code.
            this.SelectSettingCollection = new Dictionary<string, ControlCollection>[]
                {
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>()
                };

            // Called for every strategy, unlike in the JSON constructors. It sets
            // powerOnFailureLevelCtEnable, which must be known before InitSelectDriverParameter(0)
            // decides whether to build the power-on/failure groups.
            GetPowerOnAndFailLevelCtProperty(rwBankInfo);

            InitDali();
            // Assigned after InitDali, which takes the strategy from dimmingStrategyProperty
            // rather than from SelectIndex.
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);

            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);

            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Bank-image variant with the full four-strategy table. It assigns SelectIndex from the
        /// bounded byte before the table is built and before InitDali runs.
        /// </summary>
        public SettingControlDali2Ch05Banks(RWBankInfo rwBankInfo, bool powerEnable = false)
            : base(rwBankInfo)
        {
            this.powerEnable = powerEnable;
            byte dimming = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            if (dimming < 0 || dimming > 3)
            {
                dimming = 3;
            }
            this.SelectIndex = (int)dimming;
            this.dimmingStrategyProperty.Value = dimming.ToString();
            InitDimmingStrategyDes();

            byte curve1 = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            if (curve1 > 1)
            {
                curve1 = 0;
            }
            this.ch1CurveProperty.Value = curve1.ToString();
            byte curve2 = rwBankInfo.ReadByteValue(ch2CurveProperty.BankNo, ch2CurveProperty.Address);
            if (curve2 > 1)
            {
                curve2 = 0;
            }
            this.ch2CurveProperty.Value = curve2.ToString();

            byte ch1MinLevel = rwBankInfo.ReadByteValue(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            this.ch1MinLevelProperty.Value = ch1MinLevel.ToString();
            byte ch2MinLevel = rwBankInfo.ReadByteValue(ch2MinLevelProperty.BankNo, ch2MinLevelProperty.Address);
            this.ch2MinLevelProperty.Value = ch2MinLevel.ToString();

            UInt16 physicalWarmest = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            this.physicalWarmestProperty.Value = physicalWarmest.ToString();
            UInt16 physicalCoolest = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            this.physicalCoolestProperty.Value = physicalCoolest.ToString();
            UInt16 logicalWarmest = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            this.logicalWarmestProperty.Value = logicalWarmest.ToString();
            UInt16 logicalCoolest = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            this.logicalCoolestProperty.Value = logicalCoolest.ToString();

            ntcProperty.Value = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address).ToString();

            // enable aux
            byte enableAux = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            this.auxOutputProperty.Value = enableAux.ToString();

            // enable power output
            if (powerEnable)
            {
                byte enablePower = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
                this.dt8PowerEnableProperty.Value = enablePower.ToString();
            }

            this.SelectSettingCollection = new Dictionary<string, ControlCollection>[]
                {
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>(),
                      new Dictionary<string, ControlCollection>()
                };

            GetPowerOnAndFailLevelCtProperty(rwBankInfo);

            InitDali();
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);

            InitCurrentIconState(SelectIndex);
        }

        /// <summary>
        /// Uses the base platform design version to decide whether the power-on and system-failure
        /// fields are read. Version 22 or later sets the flag and reads the levels as bytes and the
        /// Tc values as 16-bit numbers. For example, "21" leaves the flag false and the four
        /// properties untouched. A non-numeric version makes Convert.ToUInt16 throw.
        /// </summary>
        private void GetPowerOnAndFailLevelCtProperty(RWBankInfo rwBankInfo)
        {
            UInt16 platformVersion = Convert.ToUInt16(platformDesignVersion.Value);
            this.powerOnFailureLevelCtEnable = platformVersion >= 22;
            if (powerOnFailureLevelCtEnable)
            {
                powerOnLevelProperty.Value = rwBankInfo.ReadByteValue(powerOnLevelProperty.BankNo, powerOnLevelProperty.Address).ToString();
                powerOnTcProgerty.Value = rwBankInfo.ReadUInt16Value(powerOnTcProgerty.BankNo, powerOnTcProgerty.Address).ToString();
                systemFailureLevelProperty.Value = rwBankInfo.ReadByteValue(systemFailureLevelProperty.BankNo, systemFailureLevelProperty.Address).ToString();
                systemFailureTcProperty.Value = rwBankInfo.ReadUInt16Value(systemFailureTcProperty.BankNo, systemFailureTcProperty.Address).ToString();
            }
        }

        /// <summary>
        /// JSON counterpart of GetPowerOnAndFailLevelCtProperty. It uses the same version test of
        /// 22 or more, but copies the four values as strings by property name.
        /// </summary>
        private void PowerOnAndFailLevelCt(ConfigureReadWrite configureReadWrite)
        {
            UInt16 platformVersion = Convert.ToUInt16(platformDesignVersion.Value);
            this.powerOnFailureLevelCtEnable = platformVersion >= 22;
            if (powerOnFailureLevelCtEnable)
            {
                powerOnLevelProperty.Value = GetConfigureValue(configureReadWrite, powerOnLevelProperty.Name);
                powerOnTcProgerty.Value = GetConfigureValue(configureReadWrite, powerOnTcProgerty.Name);
                systemFailureLevelProperty.Value = GetConfigureValue(configureReadWrite, systemFailureLevelProperty.Name);
                systemFailureTcProperty.Value = GetConfigureValue(configureReadWrite, systemFailureTcProperty.Name);
            }
        }

        /// <summary>
        /// Runs when the user picks another strategy, and acts only when UpdateSettingIconEvent has
        /// a subscriber. The combo position is mapped to a strategy code through the key order of
        /// dimmingStrategyDesc; with the type 1 table (codes 1, 2, 3), position 2 gives "3".
        /// dimmingStrategyProperty is not changed here, because AddDriverWriteContent reads the
        /// choice back from the combo on save.
        /// </summary>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (UpdateSettingIconEvent != null)
            {
                List<string> keyList = new List<string>(dimmingStrategyDesc.Keys);
                string dimmingStrategy = keyList[cb.SelectedIndex];
                // Cleared first so that InitDali rebuilds the aux and power combos under their
                // fixed keys instead of adding them next to the previous set.
                GeneralSettingCollection.Clear();

                InitDali(dimmingStrategy);
                // Set before the event fires, so its handlers already see the new strategy code.
                SelectIndex = Convert.ToUInt16(dimmingStrategy);
                UpdateSettingIconEvent();
                InitCurrentIconState(Convert.ToInt16(dimmingStrategy));
            }

        }

        /// <summary>
        /// Builds the general icons for the strategy stored in dimmingStrategyProperty and is used
        /// by the constructors. Strategy "2" drives two channels, so both channels get the
        /// channel-specific curve and minimum-level setters. Every other strategy gets the
        /// single-channel setters for channel 1 only. Unlike the overload taking a key, this one
        /// calls InitCurrent before the other icons.
        /// </summary>
        private void InitDali()
        {
            string selectedDimmingStrategyKey = dimmingStrategyProperty.Value;
            // Position -1 results when the code is not a key of the table, for example code "1"
            // with the type 0 table.
            int selectedDimmingStrategyIndex = Convert.ToInt32(new List<string>(dimmingStrategyDesc.Keys).IndexOf(selectedDimmingStrategyKey));

            this.InitCurrent();
            this.SetDriverTypePropertyIcon(selectedDimmingStrategyIndex, dimmingStrategyDesc);

            int ch1Curve = Convert.ToInt32(ch1CurveProperty.Value);

            if (selectedDimmingStrategyKey == "2")
            {
                SetCurvePropertyIcon1(ch1Curve, curveCollection);
            }
            else
            {
                this.SetCurvePropertyIcon(ch1Curve, curveCollection);
            }

            // Stays 0 unless the strategy is "2", so channel 2 is never converted for
            // single-channel strategies.
            int curvechan2 = 0;
            if (selectedDimmingStrategyKey == "2")
            {
                curvechan2 = Convert.ToInt32(ch2CurveProperty.Value);
                SetCurvePropertyIcon2(curvechan2, curveCollection);
            }

            // Convert.ToByte throws if the stored level is not a number from 0 to 255.
            byte minLevel = Convert.ToByte(ch1MinLevelProperty.Value);
            // A byte cannot be below 0, so only 255 is changed, to 254. A stored 255 is therefore
            // shown as the percentage of level 254.
            if (minLevel < 0)
            {
                minLevel = 1;
            }
            else if (minLevel >= 255)
            {
                minLevel = 254;
            }
            double minLevelPercent;
            // Curve 0 selects the logarithmic level-to-percent conversion; any other value selects
            // the linear one.
            if (ch1Curve == 0)
            {
                minLevelPercent = DimmingAction.DimmingValue.GetDaliLogDimValue(minLevel);
            }
            else
            {
                minLevelPercent = DimmingAction.DimmingValue.GetDaliLinerDimValue(minLevel);
            }

            // The dual strategy shows channel 1's level through the channel-1 setter, paired with
            // channel 2's below.
            if (selectedDimmingStrategyKey == "2")
            {
                SetMinLevelPropertyIcon1(Convert.ToDecimal(minLevelPercent), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                this.SetMinLevelPropertyIcon(Convert.ToDecimal(minLevelPercent), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }

            if (selectedDimmingStrategyKey == "2")
            {
                byte minLevel2 = Convert.ToByte(ch2MinLevelProperty.Value);
                if (minLevel2 < 0)
                {
                    minLevel2 = 1;
                }
                else if (minLevel2 >= 255)
                {
                    minLevel2 = 254;
                }
                double minLevelPercent2;
                if (curvechan2 == 0)
                {
                    minLevelPercent2 = DimmingAction.DimmingValue.GetDaliLogDimValue(minLevel2);
                }
                else
                {
                    minLevelPercent2 = DimmingAction.DimmingValue.GetDaliLinerDimValue(minLevel2);
                }

                SetMinLevelPropertyIcon2(Convert.ToDecimal(minLevelPercent2), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            // NTC is stored as a number string and shown as a decimal; a non-numeric value makes
            // Convert.ToDecimal throw.
            SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));
            // Aux is offered only when the base reports the function, and the same test gates
            // writing it in both write-list builders.
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }
            // The Dali Power combo joins GeneralSettingCollection only for drivers built with a
            // power output.
            if (this.powerEnable)
            {
                EnablePowerIcon();
            }
            
        }

        /// <summary>
        /// Rebuilds the general icons for a strategy code chosen in the combo, without reading or
        /// changing dimmingStrategyProperty. It mirrors the private InitDali, but InitCurrent runs
        /// last. Being virtual, it lets a subclass replace what a strategy change rebuilds.
        /// </summary>
        protected virtual void InitDali(string selectedDimmingStrategyKey)
        {
            // The key was taken from this same table by DimmingStrategy_SelectionChanged, so the
            // position found equals the combo's SelectedIndex.
            int selectedDimmingStrategyIndex = new List<string>(dimmingStrategyDesc.Keys).IndexOf(selectedDimmingStrategyKey);

            SetDriverTypePropertyIcon(selectedDimmingStrategyIndex, dimmingStrategyDesc);

            int chan1Curve = Convert.ToInt32(ch1CurveProperty.Value);

            if (selectedDimmingStrategyKey == "2")
            {
                SetCurvePropertyIcon1(chan1Curve, curveCollection);
            }
            else
            {
                this.SetCurvePropertyIcon(chan1Curve, curveCollection);
            }

            int curvechan2 = 0;
            if (selectedDimmingStrategyKey == "2")
            {
                curvechan2 = Convert.ToInt32(ch2CurveProperty.Value);
                SetCurvePropertyIcon2(curvechan2, curveCollection);
            }

            // Both branches clamp 255 to 254 and choose the conversion by channel 1's curve. They
            // differ only in whether SetMinLevelPropertyIcon1 or SetMinLevelPropertyIcon shows the
            // result.
            byte minLevel = Convert.ToByte(ch1MinLevelProperty.Value);
            if (selectedDimmingStrategyKey == "2")
            {
                if (minLevel < 0)
                {
                    minLevel = 1;
                }
                else if (minLevel >= 255)
                {
                    minLevel = 254;
                }
                double minLevelPercent1;
                if (chan1Curve == 0)
                {
                    minLevelPercent1 = DimmingAction.DimmingValue.GetDaliLogDimValue(minLevel);
                }
                else
                {
                    minLevelPercent1 = DimmingAction.DimmingValue.GetDaliLinerDimValue(minLevel);
                }
                SetMinLevelPropertyIcon1(Convert.ToDecimal(minLevelPercent1), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            else
            {
                if (minLevel < 0)
                {
                    minLevel = 1;
                }
                else if (minLevel >= 255)
                {
                    minLevel = 254;
                }
                double minLevelPercent;
                if (chan1Curve == 0)
                {
                    minLevelPercent = DimmingAction.DimmingValue.GetDaliLogDimValue(minLevel);
                }
                else
                {
                    minLevelPercent = DimmingAction.DimmingValue.GetDaliLinerDimValue(minLevel);
                }
                this.SetMinLevelPropertyIcon(Convert.ToDecimal(minLevelPercent), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }

            // Channel 2 is converted with its own curve, which is read above only for strategy
            // "2".
            if (selectedDimmingStrategyKey == "2")
            {
                byte minLevel2 = Convert.ToByte(ch2MinLevelProperty.Value);
                if (minLevel2 < 0)
                {
                    minLevel2 = 1;
                }
                else if (minLevel2 >= 255)
                {
                    minLevel2 = 254;
                }
                double minLevelPercent2;
                if (curvechan2 == 0)
                {
                    minLevelPercent2 = DimmingAction.DimmingValue.GetDaliLogDimValue(minLevel2);
                }
                else
                {
                    minLevelPercent2 = DimmingAction.DimmingValue.GetDaliLinerDimValue(minLevel2);
                }
                SetMinLevelPropertyIcon2(Convert.ToDecimal(minLevelPercent2), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            // The NTC icon is rebuilt on every strategy change from the stored value, not from any
            // earlier edit.
            SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }
            if (this.powerEnable)
            {
                EnablePowerIcon();
            }
            // InitCurrent is called last here, after every general icon exists.
            InitCurrent();
        }

        /// <summary>
        /// Adds the two solo-channel disable combos to the collection for selectIndex, but only
        /// when the base enables solo-channel configuration. Each combo is keyed by its property
        /// name, which AddSelectDimmingStrategy later passes to GetUserControlVM to read
        /// SELECT_INDEX. Each combo's SelectionChanged is wired to SoloChan1_SelectionChanged or
        /// SoloChan2_SelectionChanged. The stored value is parsed with Convert.ToInt16 to preselect
        /// the option.
        /// </summary>
        private void InitSoloDisable(int selectIndex)
        {
            if (soloChanDisableConfigurable)
            {
                {
                    short soloCh1DisableValue = Convert.ToInt16(soloCh1DisableProperty.Value);
                    ComboControlParamter comboControlParamter =
                new ComboControlParamter()
                {
                    Value = soloCh1DisableProperty.Value,
                    Select = soloCh1DisableValue,
                    DriverCollection = soloEnableDesc,
                    KeyName = soloCh1DisableProperty.Name,
                    DisplayLabel = soloCh1DisableProperty.Name
                };

                    ComboControl comboControl = null;
                    // CreatComboControlCollection hands the combo back through the out parameter,
                    // and the handler is attached after the collection is registered.
                    ControlCollection controlCollection = CreatComboControlCollection(comboControlParamter, out comboControl, null);
                    // Dictionary.Add throws ArgumentException on a repeated key, so this runs once
                    // per strategy index; the constructors call it only for index 3.
                    this.SelectSettingCollection[selectIndex].Add(soloCh1DisableProperty.Name, controlCollection);
                    comboControl.SelectionChanged += this.SoloChan1_SelectionChanged;
                }

                {
                    short soloCh2DisableValue = Convert.ToInt16(soloCh2DisableProperty.Value);
                    ComboControlParamter comboControlParamter =
                (new ComboControlParamter()
                {
                    Value = soloCh2DisableProperty.Value,
                    Select = soloCh2DisableValue,
                    DriverCollection = soloEnableDesc,
                    KeyName = soloCh2DisableProperty.Name,
                    DisplayLabel = soloCh2DisableProperty.Name
                });
                    ComboControl comboControl = null;
                    ControlCollection controlCollection = CreatComboControlCollection(comboControlParamter, out comboControl, null);
                    this.SelectSettingCollection[selectIndex].Add(soloCh2DisableProperty.Name, controlCollection);
                    comboControl.SelectionChanged += this.SoloChan2_SelectionChanged;
                }
            }
        }

        /// <summary>
        /// Adds the Power On and System Failure groups to the collection of strategy code select,
        /// only when powerOnFailureLevelCtEnable is set. Each group holds a 0 to 255 level spinner
        /// bound two-way to a NumberControlVM and a Tc text field bound two-way to a checked
        /// TextControlVM. The view models are registered as "Power On Level", "Power On Tc",
        /// "System Failure Level" and "System Failure Tc", the names AddSelectDimmingStrategy looks
        /// up on save.
        /// </summary>
        public void SetPowerOnAndFailureLevelTcIcon(int select)
        {
            if (!this.powerOnFailureLevelCtEnable)
            {
                return;
            }
            // The Tc range comes from the logical CCT limits loaded at construction. With warmest
            // 2700 and coolest 6500, each Tc field gets Minimum "2700" and Maximum "6500". A
            // non-numeric limit makes Convert.ToInt32 throw.
            int logWarmest = Convert.ToInt32(logicalWarmestProperty.Value);
            int logCoolest = Convert.ToInt32(logicalCoolestProperty.Value);
            // "65535" is the largest value a 16-bit Tc read can return, and both Tc fields list it
            // in IgnoreError.
            string ignorValue = "65535";
            {
                ControlCollection controlCollection = new ControlCollection(System.Windows.Visibility.Visible);
                controlCollection.displayLabel = "Power On";
                controlCollection.SettingCollection = new Dictionary<string, System.Windows.Controls.UserControl>();

                Ellatro.TouchSetting.Control.NumberUpDownControl nup = new NumberUpDownControl();
                nup.DisplayContent = "Level";
                nup.Maximum = 255;
                nup.Minimum = 0;
                nup.DecimalPlaces = 0;

                NumberControlVM numberControlVM = new NumberControlVM();
                numberControlVM.Maximum = 255;
                numberControlVM.Minimum = 0;
                numberControlVM.VALUE = Convert.ToDecimal(powerOnLevelProperty.Value);
                // PropertyChanged as the trigger pushes each edit into the view model at once, so
                // a save reads the current value even while the spinner still has focus.
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("VALUE");
                binding.Source = numberControlVM;
                binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                nup.DataContext = numberControlVM;
                nup.SetBinding(Ellatro.TouchSetting.Control.NumberUpDownControl.NumberProperty, binding);

                // AddSelectDimmingStrategy asks GetUserControlVM for this exact string, so
                // renaming it here breaks the save for strategy 0.
                controlCollection.ControlVMArray.Add("Power On Level", numberControlVM);
                controlCollection.SettingCollection.Add("Power On Level", nup);
                TextControl textControl = new TextControl();
                textControl.DisplayContent = "Tc";
                textControl.Unit = "K";
                TextControlVM text = new TextControlVM();
                text.Maximum = logCoolest.ToString();
                text.Minimum = logWarmest.ToString();
                text.IgnoreError = new string[] { ignorValue };
                // The Tc text starts from the stored 16-bit value as a string, and is copied back
                // unchanged as a string on save.
                text.Value = powerOnTcProgerty.Value;
                text.Check = true;
                text.type = typeof(int);
                binding = new System.Windows.Data.Binding("Value");
                binding.Source = text;
                binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                textControl.DataContext = text;
                textControl.SetBinding(Ellatro.TouchSetting.Control.TextControl.DisplayTextProperty, binding);

                controlCollection.ControlVMArray.Add("Power On Tc", text);
                controlCollection.SettingCollection.Add("Power On Tc", textControl);
                // Dictionary.Add throws on a repeated key, so this group is built only once per
                // strategy index; the constructors call it only for index 0.
                this.SelectSettingCollection[select].Add("Power On", controlCollection);
            }
            {
                ControlCollection controlCollection = new ControlCollection(System.Windows.Visibility.Visible);
                controlCollection.displayLabel = "System Failure";
                controlCollection.SettingCollection = new Dictionary<string, System.Windows.Controls.UserControl>();

                Ellatro.TouchSetting.Control.NumberUpDownControl nup = new NumberUpDownControl();
                nup.DisplayContent = "Level";
                nup.Maximum = 255;
                nup.Minimum = 0;
                nup.DecimalPlaces = 0;

                NumberControlVM numberControlVM = new NumberControlVM();
                numberControlVM.Maximum = 255;
                numberControlVM.Minimum = 0;
                // The starting level is the stored byte; Convert.ToDecimal throws if it is not a
                // number.
                numberControlVM.VALUE = Convert.ToDecimal(systemFailureLevelProperty.Value);
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("VALUE");
                binding.Source = numberControlVM;
                binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                // binding.Source is numberControlVM itself, so this gives the same data context as
                // the Power On spinner.
                nup.DataContext = binding.Source;
                nup.SetBinding(Ellatro.TouchSetting.Control.NumberUpDownControl.NumberProperty, binding);

                controlCollection.ControlVMArray.Add("System Failure Level", numberControlVM);
                controlCollection.SettingCollection.Add("System Failure Level", nup);
                TextControl textControl = new TextControl();
                textControl.DisplayContent = "Tc";
                textControl.Unit = "K";
                TextControlVM text = new TextControlVM();
                text.Maximum = logCoolest.ToString();
                text.Minimum = logWarmest.ToString();
                text.IgnoreError = new string[] { ignorValue };
                text.Value = systemFailureTcProperty.Value;
                text.type = typeof(int);
                text.Check = true;
                binding = new System.Windows.Data.Binding("Value");
                binding.Source = text;
                binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                textControl.DataContext = text;
                textControl.SetBinding(Ellatro.TouchSetting.Control.TextControl.DisplayTextProperty, binding);

                controlCollection.ControlVMArray.Add("System Failure Tc", text);
                controlCollection.SettingCollection.Add("System Failure Tc", textControl);
                // Registered next to "Power On" in the same strategy collection, under its own
                // key.
                this.SelectSettingCollection[select].Add("System Failure", controlCollection);


            }

        }

        /// <summary>
        /// Adds the AUX Power combo to GeneralSettingCollection under the aux property's name,
        /// which is the key AddDriverWriteContent reads back. Any non-zero stored byte is
        /// preselected as 1. A value that is not a number from 0 to 255 makes Convert.ToByte throw.
        /// </summary>
        protected void EnableAux()
        {
            byte auxValue = Convert.ToByte(auxOutputProperty.Value);
            if (auxValue > 1)
            {
                auxValue = 1;
            }
            ComboControlParamter comboControlParamter =
                new ComboControlParamter()
                {
                    Select = auxValue,
                    DriverCollection = auxEnableDesc,
                    KeyName = auxOutputProperty.Name,
                    DisplayLabel = "AUX Power"
                };

            ComboControl comboControl = null;
            ControlCollection controlCollection = CreatComboControlCollection(comboControlParamter, out comboControl, null);
            this.GeneralSettingCollection.Add(auxOutputProperty.Name, controlCollection);
        }

        private void IniHistoryInformation()
        {
        }

        /// <summary>
        /// Fills the collection of one strategy code. Code 0 gets InitCCTIcon plus, if enabled, the
        /// power-on/failure groups; code 1 gets InitCCTIcon; code 3 gets the solo-disable combos;
        /// code 2 and any other value get nothing. These are the same codes
        /// AddSelectDimmingStrategy reads view models for.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            switch (selectIndex)
            {
                case 0:
                    InitCCTIcon(selectIndex, true);
                    SetPowerOnAndFailureLevelTcIcon(selectIndex);
                    break;
                case 1:
                    InitCCTIcon(selectIndex, true);
                    break;
                case 3:
                    InitSoloDisable(selectIndex);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Adds the Dali Power combo in the same way as EnableAux. Stored values above 1 are
        /// preselected as 1, and the combo is keyed by dt8PowerEnableProperty.Name, which
        /// AddDriverWriteContent uses to read SELECT_INDEX.
        /// </summary>
        private void EnablePowerIcon()
        {
            byte powerEnableValue = Convert.ToByte(dt8PowerEnableProperty.Value);
            if (powerEnableValue > 1)
            {
                powerEnableValue = 1;
            }
            ComboControlParamter comboControlParamter =
                new ComboControlParamter()
                {
                    Select = powerEnableValue,
                    DriverCollection = powerEnableDesc,
                    KeyName = dt8PowerEnableProperty.Name,
                    DisplayLabel = "Dali Power"
                };

            ComboControl comboControl = null;
            ControlCollection controlCollection = CreatComboControlCollection(comboControlParamter, out comboControl, null);
            this.GeneralSettingCollection.Add(dt8PowerEnableProperty.Name, controlCollection);
        }

        public override void PreSaveJson()
        {

        }

        public override void UpdateDataPreHanldeFunc(RWBankInfo rwBankInfo, ConfigureReadWrite cwHandle)
        {
            byte dimningStrategy = rwBankInfo.ReadByteValue(dimmingStrategyProperty.Name);
            HandleRWContent rwSelect = rwBankInfo.GetHandleRWContent(dimmingStrategyProperty.Name);
            byte dimming = Convert.ToByte(rwSelect.Value);
        }

        /// <summary>
        /// Classifies the driver from the size of dimmingStrategyDesc and its first label, so it
        /// depends on the values enumerating in insertion order. One entry means old firmware, told
        /// apart by label. Three entries mean a restricted table, whose first label names DT 8 or
        /// DT 6. Four entries mean both are supported. A null table, another size or an unexpected
        /// label gives Uncertain, so renaming a label in InitDimmingStrategyDes changes the result.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (this.dimmingStrategyDesc == null)
            {
                return DriverTypeByDimmingStrategy.Uncertain;
            }
            else
            {
                // Only the old-firmware tables have a single entry: the plain label or the one
                // ending "With Power Supply".
                if (this.dimmingStrategyDesc.Count == 1)
                {
                    if (new List<string>(this.dimmingStrategyDesc.Values)[0].Equals("Dali Tunable White Driver"))
                    {
                        return DriverTypeByDimmingStrategy.DaliOldFirmwareWithoutPower;
                    }
                    else if (new List<string>(this.dimmingStrategyDesc.Values)[0].Equals("Dali Tunable White With Power Supply"))
                    {
                        return DriverTypeByDimmingStrategy.DaliOldFirmwareWithPower;
                    }
                    else
                    {
                        return DriverTypeByDimmingStrategy.Uncertain;
                    }
                }
                else if (this.dimmingStrategyDesc.Count == 3)
                {
                    // With three entries the first label is a DT 8 one for type 0 and the DT 6
                    // tunable white one for type 1. For example, type 1 with power gives
                    // DT6CCTWithPower.
                    if (new List<string>(this.dimmingStrategyDesc.Values)[0].Equals("DT 8 Tunable White Driver"))
                    {
                        return DriverTypeByDimmingStrategy.DT8CCTWithoutPower;
                    }
                    else if (new List<string>(this.dimmingStrategyDesc.Values)[0].Equals("DT 8 Tunable White Driver With Power"))
                    {
                        return DriverTypeByDimmingStrategy.DT8CCTWithPower;
                    }
                    else if (new List<string>(this.dimmingStrategyDesc.Values)[0].Equals("DT 6 Tunable White Driver"))
                    {
                        return DriverTypeByDimmingStrategy.DT6CCTWithoutPower;
                    }
                    else if (new List<string>(this.dimmingStrategyDesc.Values)[0].Equals("DT 6 Tunable White Driver With Power"))
                    {
                        return DriverTypeByDimmingStrategy.DT6CCTWithPower;
                    }
                    else
                    {
                        return DriverTypeByDimmingStrategy.Uncertain;
                    }
                }
                else if (this.dimmingStrategyDesc.Count == 4)
                {
                    // Four-entry tables always begin with a DT 8 label, whether they come from the
                    // parameterless overload or from type 2.
                    if (new List<string>(this.dimmingStrategyDesc.Values)[0].Equals("DT 8 Tunable White Driver"))
                    {
                        return DriverTypeByDimmingStrategy.BothCCT8And6WithoutPower;
                    }
                    else if (new List<string>(this.dimmingStrategyDesc.Values)[0].Equals("DT 8 Tunable White Driver With Power"))
                    {
                        return DriverTypeByDimmingStrategy.BothCCT8And6WithPower;
                    }
                    else
                    {
                        return DriverTypeByDimmingStrategy.Uncertain;
                    }
                }
                // Any count other than 1, 3 or 4 ends here.
                return DriverTypeByDimmingStrategy.Uncertain;
            }
        }

        /// <summary>
        /// Appends the strategy-specific properties for the code in SelectIndex, reading edited
        /// values from the view models. Properties whose controls InitSelectDriverParameter builds
        /// for that code are refreshed from the UI and passed with false. The others go in with
        /// true and their stored values. Case 0 reads the power-on/failure view models only when
        /// powerOnFailureLevelCtEnable is set, because SetPowerOnAndFailureLevelTcIcon creates them
        /// only then.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            switch (SelectIndex)
            {
                case 3:
                    {
                        // The solo strategy has no CCT or power-on controls, so these eight go in
                        // with true and their stored values.
                        AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                        AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                        AddWriteArray(writeReadArray, powerOnLevelProperty, true);
                        AddWriteArray(writeReadArray, powerOnTcProgerty, true);
                        AddWriteArray(writeReadArray, systemFailureLevelProperty, true);
                        AddWriteArray(writeReadArray, systemFailureTcProperty, true);
                        if (soloChanDisableConfigurable)
                        {
                            {
                                // SELECT_INDEX, the chosen combo position, becomes the stored
                                // disable value.
                                ComboControlVM comboControlVM = (ComboControlVM)this.GetUserControlVM(soloCh1DisableProperty.Name);
                                soloCh1DisableProperty.Value = comboControlVM.SELECT_INDEX.ToString();
                                AddWriteArray(writeReadArray, soloCh1DisableProperty, false);
                            }
                            {
                                ComboControlVM comboControlVM = (ComboControlVM)this.GetUserControlVM(soloCh2DisableProperty.Name);
                                soloCh2DisableProperty.Value = comboControlVM.SELECT_INDEX.ToString();
                                AddWriteArray(writeReadArray, soloCh2DisableProperty, false);
                            }
                        }
                        break;
                    }
                case 2:
                    {
                        // The dual strategy builds no strategy controls of its own, so every
                        // property here, including the solo-disable pair, goes in with true.
                        AddWriteArray(writeReadArray, physicalWarmestProperty, true);
                        AddWriteArray(writeReadArray, physicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalCoolestProperty, true);
                        AddWriteArray(writeReadArray, logicalWarmestProperty, true);
                        AddWriteArray(writeReadArray, powerOnLevelProperty, true);
                        AddWriteArray(writeReadArray, powerOnTcProgerty, true);
                        AddWriteArray(writeReadArray, systemFailureLevelProperty, true);
                        AddWriteArray(writeReadArray, systemFailureTcProperty, true);
                        if (soloChanDisableConfigurable)
                        {
                            AddWriteArray(writeReadArray, soloCh1DisableProperty, true);
                            AddWriteArray(writeReadArray, soloCh2DisableProperty, true);
                        }
                        break;
                    }
                case 0:
                    // Guarded because the four view models exist only when the groups were built.
                    // Without the guard, GetUserControlVM would be asked for names that were never
                    // registered.
                    if (powerOnFailureLevelCtEnable)
                    {
                        NumberControlVM powerOnLevelVM = (NumberControlVM)this.GetUserControlVM("Power On Level");
                        TextControlVM powerOnTcVM = (TextControlVM)this.GetUserControlVM("Power On Tc");
                        NumberControlVM systemFailureLevelVM = (NumberControlVM)this.GetUserControlVM("System Failure Level");
                        TextControlVM systemFailureTcVM = (TextControlVM)this.GetUserControlVM("System Failure Tc");

                        powerOnLevelProperty.Value = powerOnLevelVM.VALUE.ToString();
                        // Tc strings are copied as typed, while the levels come from the spinner's
                        // decimal VALUE.
                        powerOnTcProgerty.Value = powerOnTcVM.Value;
                        systemFailureLevelProperty.Value = systemFailureLevelVM.VALUE.ToString();
                        systemFailureTcProperty.Value = systemFailureTcVM.Value;

                        AddWriteArray(writeReadArray, powerOnLevelProperty, false);
                        AddWriteArray(writeReadArray, powerOnTcProgerty, false);
                        AddWriteArray(writeReadArray, systemFailureLevelProperty, false);
                        AddWriteArray(writeReadArray, systemFailureTcProperty, false);
                    }
                    GetTWWriteContent(writeReadArray);
                    break;
                case 1:
                    // Strategy 1 has InitCCTIcon but no power-on/failure groups, so only the CCT
                    // values below are refreshed from the UI.
                    AddWriteArray(writeReadArray, powerOnLevelProperty, true);
                    AddWriteArray(writeReadArray, powerOnTcProgerty, true);
                    AddWriteArray(writeReadArray, systemFailureLevelProperty, true);
                    AddWriteArray(writeReadArray, systemFailureTcProperty, true);
                    GetTWWriteContent(writeReadArray);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Follows the same per-strategy split as the overload above, but appends to the inherited
        /// ReadWriteArray using the values already stored in the properties, without touching any
        /// view model. Unlike that overload, case 3 passes the solo-disable values exactly as they
        /// were loaded.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            switch (SelectIndex)
            {
                case 3:
                    {
                        AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, powerOnLevelProperty, true);
                        AddWriteArray(ReadWriteArray, powerOnTcProgerty, true);
                        AddWriteArray(ReadWriteArray, systemFailureLevelProperty, true);
                        AddWriteArray(ReadWriteArray, systemFailureTcProperty, true);
                        if (soloChanDisableConfigurable)
                        {
                            AddWriteArray(ReadWriteArray, soloCh1DisableProperty, false);
                            AddWriteArray(ReadWriteArray, soloCh2DisableProperty, false);
                        }
                        break;
                    }
                case 2:
                    {
                        AddWriteArray(ReadWriteArray, physicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, physicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalCoolestProperty, true);
                        AddWriteArray(ReadWriteArray, logicalWarmestProperty, true);
                        AddWriteArray(ReadWriteArray, powerOnLevelProperty, true);
                        AddWriteArray(ReadWriteArray, powerOnTcProgerty, true);
                        AddWriteArray(ReadWriteArray, systemFailureLevelProperty, true);
                        AddWriteArray(ReadWriteArray, systemFailureTcProperty, true);
                        if (soloChanDisableConfigurable)
                        {
                            AddWriteArray(ReadWriteArray, soloCh1DisableProperty, true);
                            AddWriteArray(ReadWriteArray, soloCh2DisableProperty, true);
                        }
                        break;
                    }
                case 0:
                    // The flag was set at construction from the platform version, and no view
                    // model is read here.
                    if (powerOnFailureLevelCtEnable)
                    {
                        AddWriteArray(ReadWriteArray, powerOnLevelProperty, false);
                        AddWriteArray(ReadWriteArray, powerOnTcProgerty, false);
                        AddWriteArray(ReadWriteArray, systemFailureLevelProperty, false);
                        AddWriteArray(ReadWriteArray, systemFailureTcProperty, false);
                    }
                    GetTWWriteContent();
                    break;
                case 1:
                    AddWriteArray(ReadWriteArray, powerOnLevelProperty, true);
                    AddWriteArray(ReadWriteArray, powerOnTcProgerty, true);
                    AddWriteArray(ReadWriteArray, systemFailureLevelProperty, true);
                    AddWriteArray(ReadWriteArray, systemFailureTcProperty, true);
                    GetTWWriteContent();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Adds the CCT limits for the strategies that call InitCCTIcon (codes 0 and 1). The four
        /// values are taken from the "Physical CCT" view model and overwrite the loaded ones before
        /// being added with false. The solo-disable pair is not shown for these strategies, so it
        /// goes in with true.
        /// </summary>
        private void GetTWWriteContent(List<HandleRWContent> writeReadArray)
        {
            if (soloChanDisableConfigurable)
            {
                AddWriteArray(writeReadArray, soloCh1DisableProperty, true);
                AddWriteArray(writeReadArray, soloCh2DisableProperty, true);
            }

            // The cast relies on "Physical CCT" being registered; only codes 0 and 1 reach here,
            // which are the codes InitSelectDriverParameter passes to InitCCTIcon.
            CCTControlVM phyCctVM = (CCTControlVM)this.GetUserControlVM("Physical CCT");
            physicalWarmestProperty.Value = phyCctVM.PHY_WARM_VALUE.ToString();
            physicalCoolestProperty.Value = phyCctVM.PHY_COOL_VALUE.ToString();
            logicalCoolestProperty.Value = phyCctVM.LOGIC_COOL_VALUE.ToString();
            logicalWarmestProperty.Value = phyCctVM.LOGIC_WARM_VALUE.ToString();

            AddWriteArray(writeReadArray, physicalWarmestProperty, false);
            AddWriteArray(writeReadArray, physicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalCoolestProperty, false);
            AddWriteArray(writeReadArray, logicalWarmestProperty, false);    
        }

        /// <summary>
        /// Stored-value counterpart of GetTWWriteContent for ReadWriteArray: the CCT limits go in
        /// exactly as loaded.
        /// </summary>
        private void GetTWWriteContent()
        {
            if (soloChanDisableConfigurable)
            {
                AddWriteArray(ReadWriteArray, soloCh1DisableProperty, true);
                AddWriteArray(ReadWriteArray, soloCh2DisableProperty, true);
            }  
            AddWriteArray(ReadWriteArray, physicalWarmestProperty, false);
            AddWriteArray(ReadWriteArray, physicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalCoolestProperty, false);
            AddWriteArray(ReadWriteArray, logicalWarmestProperty, false);  
        }

        /// <summary>
        /// Builds the write list from the on-screen state. The strategy comes from the combo
        /// position, then the DT8 mode, channel curves, minimum levels, NTC, power and aux follow.
        /// AddSelectDimmingStrategy appends the strategy-specific part last. Minimum levels are
        /// edited as percentages but stored as DALI levels, so each is converted, and the view
        /// model is reset to the percentage of the chosen level.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            int dimmingStrategyIndex = GetDimmingStrategyIndex();
            // With the type 0 table (codes 0, 2, 3), position 2 gives code "3"; with the full
            // table position and code are equal.
            string dimmingStrategy = new List<string>(dimmingStrategyDesc.Keys)[dimmingStrategyIndex];
            this.dimmingStrategyProperty.Value = dimmingStrategy.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty, false);

            // dimming mode dt8
            int dimmingModeDt8 = 0;
            // Only strategy "0" writes 32 to the DT8 mode field; every other strategy writes 0.
            if (dimmingStrategy == "0")
            {
                dimmingModeDt8 = 32;
            }
            this.dimmingModeDt8Property.Value = dimmingModeDt8.ToString();
            AddWriteArray(writeReadArray, dimmingModeDt8Property, false);

            // Channel 1's curve is always refreshed and written, since every strategy uses channel
            // 1.
            int chan1Curve = GetDimmingCurveIndex();
            ch1CurveProperty.Value = chan1Curve.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty, false);

            // Channel 2 gets fresh values only for the dual strategy "2".
            if (dimmingStrategy == "2")
            {
                int chan2Curve = GetDimmingCurveIndex2();
                ch2CurveProperty.Value = chan2Curve.ToString();
                AddWriteArray(writeReadArray, ch2CurveProperty, false);
                NumberControlVM chan2minLevel = (NumberControlVM)this.GetUserControlVM("CH2 Minimum Level");
                decimal minLevelPercent2 = chan2minLevel.VALUE;
                int minLevel2;
                // The percentage is turned into a level on the chosen curve, and that level's own
                // percentage then replaces the typed one. This way the screen shows the value the
                // device will receive.
                if (chan2Curve == 0)
                {
                    minLevel2 = DimmingAction.DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(minLevelPercent2));
                    minLevelPercent2 = Convert.ToDecimal(DimmingAction.DimmingValue.GetDaliLogDimValue(minLevel2));
                }
                else
                {
                    minLevel2 = DimmingAction.DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(minLevelPercent2));
                    minLevelPercent2 = Convert.ToDecimal(DimmingAction.DimmingValue.GetDaliLinerDimValue(minLevel2));
                }
                chan2minLevel.VALUE = Convert.ToDecimal(minLevelPercent2);
                ch2MinLevelProperty.Value = minLevel2.ToString();
                AddWriteArray(writeReadArray, ch2MinLevelProperty, false);

            }
            else
            {
                // Single-channel strategies still list the channel 2 fields, passed with true and
                // with their loaded values.
                AddWriteArray(writeReadArray, ch2CurveProperty, true);
                AddWriteArray(writeReadArray, ch2MinLevelProperty, true);
            }

            NumberControlVM chan1minLevel = (NumberControlVM)this.GetUserControlVM("CH1 Minimum Level");
            decimal minLevelPercent = chan1minLevel.VALUE;
            int minLevel;
            // Same round trip for channel 1: the level found for the typed percentage is stored,
            // and the view model shows that level's percentage.
            if (chan1Curve == 0)
            {
                minLevel = DimmingAction.DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(minLevelPercent));
                minLevelPercent = Convert.ToDecimal(DimmingAction.DimmingValue.GetDaliLogDimValue(minLevel));
            }
            else
            {
                minLevel = DimmingAction.DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(minLevelPercent));
                minLevelPercent = Convert.ToDecimal(DimmingAction.DimmingValue.GetDaliLinerDimValue(minLevel));
            }
            chan1minLevel.VALUE = Convert.ToDecimal(minLevelPercent);
            ch1MinLevelProperty.Value = minLevel.ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty, false);

            // NTC is taken from its view model's decimal VALUE and stored as that decimal's
            // string.
            NumberControlVM ntc = (NumberControlVM)this.GetUserControlVM("NTC");
            ntcProperty.Value = ntc.VALUE.ToString();
            AddWriteArray(writeReadArray, ntcProperty, false);

            if (this.powerEnable)
            {
                ComboControlVM enablePowerVM = (ComboControlVM)this.GetUserControlVM(dt8PowerEnableProperty.Name);
                // SELECT_INDEX is stored as the power value, so the combo position becomes the
                // byte: position 1 writes "1".
                dt8PowerEnableProperty.Value = Convert.ToUInt32(enablePowerVM.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, dt8PowerEnableProperty, false);
            }

            if (SupportEnableAuxFunction())
            {
                ComboControlVM enableAuxVM = (ComboControlVM)this.GetUserControlVM(auxOutputProperty.Name);
                // Aux is stored the same way, as the combo position; the aux property's name is
                // the key EnableAux registered it under.
                auxOutputProperty.Value = Convert.ToUInt32(enableAuxVM.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty, false);
            }

            // Uses SelectIndex, which DimmingStrategy_SelectionChanged keeps in step with the
            // combo, for the strategy-specific part.
            AddSelectDimmingStrategy(writeReadArray);
        }

        /// <summary>
        /// Builds ReadWriteArray from the values already held in the properties, for example those
        /// loaded from a bank image, without consulting any control. The only value computed here
        /// is the DT8 mode, derived from the stored strategy as in AddDriverWriteContent. The
        /// channel 2 fields are added with false only for strategy "2".
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            string dimmingStrategy = dimmingStrategyProperty.Value;
            AddWriteArray(ReadWriteArray, dimmingStrategyProperty, false);

            // dimming mode dt8
            int dimmingModeDt8 = 0;
            if (dimmingStrategy == "0")
            {
                dimmingModeDt8 = 32;
            }
            this.dimmingModeDt8Property.Value = dimmingModeDt8.ToString();
            AddWriteArray(ReadWriteArray, dimmingModeDt8Property, false);

            AddWriteArray(ReadWriteArray, ch1CurveProperty, false);

            if (dimmingStrategy == "2")
            {
                AddWriteArray(ReadWriteArray, ch2CurveProperty, false);
                AddWriteArray(ReadWriteArray, ch2MinLevelProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, ch2CurveProperty, true);
                AddWriteArray(ReadWriteArray, ch2MinLevelProperty, true);
            }

            AddWriteArray(ReadWriteArray, ch1MinLevelProperty, false);
            AddWriteArray(ReadWriteArray, ntcProperty, false);

            if (this.powerEnable)
            {
                AddWriteArray(ReadWriteArray, dt8PowerEnableProperty, false);
            }
            if (SupportEnableAuxFunction())
            {
                AddWriteArray(ReadWriteArray, auxOutputProperty, false);
            }
            // SelectIndex was set from the stored strategy by the constructors, so the
            // strategy-specific part matches dimmingStrategyProperty unless the combo was changed
            // since.
            AddSelectDimmingStrategy();
        }
    }
}
