/*
 * Shows, edits and saves the settings of a two-channel tunable-white driver, loading values from a
 * ConfigureReadWrite source or from RWBankInfo memory banks. Each constructor stores powerEnable,
 * fills the HandleRWContent fields and builds the driver list with InitDimmingStrategyDes. It then
 * allocates four per-strategy setting dictionaries and calls InitDali, then
 * InitSelectDriverParameter for slots 0 to 3. The stored strategy sets SelectIndex, which later
 * decides whether CCT values are written. On save, AddDriverWriteContent reads the user controls
 * back into the same fields, while AddDriverWriteContentFromReadSetting writes the loaded values
 * unchanged. dimmingStrategyDesc maps combo positions to strategy keys throughout.
 */
using Ellatro.TouchSetting.Control;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DimmingAction;
using static Ellatro.TouchSetting.Help.Configure;

namespace Ellatro.TouchSetting.Setting
{
    
    /// <summary>
    /// Each HandleRWContent field below names one byte in bank 2. The constructors set its Value as
    /// a decimal string, and the write methods hand the same object to AddWriteArray, so one field
    /// carries a setting from load through display to save.
    /// </summary>
    public class SettingControlDali2Ch : SettingControl
    {
        #region old Field

        /// <summary>
        /// Maps strategy keys "0" to "3" to the names shown in the driver combo. It stays null
        /// until an InitDimmingStrategyDes overload runs. Its key order turns a combo position into
        /// a key, and GetDriverTypeByDimmingStrategy classifies the driver from its size and first
        /// name.
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc = null;

        /// <summary>
        /// Every constructor sets this before the driver list is built, because both
        /// InitDimmingStrategyDes overloads read it to choose the "With Power" names. It also
        /// decides whether the power combo is shown and whether the power byte is read and written.
        /// </summary>
        private bool powerEnable = false;
        #endregion

        /// <summary>
        /// Init DimmingStrategyDes
        /// </summary>
        /// <param name="oldFirmware">old firmware without Changing Dimming Strategy funtion</param>
        void InitDimmingStrategyDes(bool oldFirmware = false)
        {
            // The one-entry lists under key "0" are what GetDriverTypeByDimmingStrategy matches by
            // exact text to return one of its DaliOldFirmware results, so these names must stay
            // equal to the strings compared there.
            if (oldFirmware)
            {
                if (powerEnable == false)
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "Dali Tunable White Driver" },
                    };
                }
                else
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "Dali Tunable White With Power Supply" },
                    };
                }
            }
            else
            {
                // Without oldFirmware all four keys are offered, so any stored strategy from 0 to
                // 3 finds a position, and that position equals the key: position 2 is key "2".
                if (powerEnable == false)
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "DT 8 Tunable White Driver" },
                        { "1", "DT 6 Tunable White Driver" },
                        { "2", "DT 6 Dual Driver" },
                        { "3", "DT 6 Solo Driver" },
                    };
                }else
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "DT 8 Tunable White Driver With Power" },
                        { "1", "DT 6 Tunable White Driver With Power" },
                        { "2", "DT 6 Dual Driver With Power" },
                        { "3", "DT 6 Solo Driver With Power" },
                    };
                }
            }
            ;
        }

        /// <summary>
        /// Init DimmingStrategyDes by dimming strategy type
        /// </summary>
        /// <param name="dimmingStrategyType"></param>
        /// <param name="oldFirmware">old firmware without Changing Dimming Strategy funtion</param>
        void InitDimmingStrategyDes(int dimmingStrategyType, bool oldFirmware = false)
        {
            // These are the same one-entry lists as in the other overload; dimmingStrategyType is
            // not consulted when oldFirmware is set.
            if (oldFirmware)
            {
                if (powerEnable == false)
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "Dali Tunable White Driver" },
                    };
                }
                else
                {
                    dimmingStrategyDesc = new Dictionary<string, string>()
                    {
                        { "0", "Dali Tunable White With Power Supply" },
                    };
                }
            }
            else
            {
                // Type 0 drops key "1" and type 1 drops key "0", so combo positions no longer
                // equal keys: with type 1 the list is "1", "2", "3" and position 0 selects key
                // "1". Type 2 offers all four. Any other type leaves dimmingStrategyDesc as it
                // was, which is null on a first call.
                if (dimmingStrategyType == 0)
                {
                    if (powerEnable == false)
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "0", "DT 8 Tunable White Driver" },
                            { "2", "DT 6 Dual Driver" },
                            { "3", "DT 6 Solo Driver" },
                        };
                    }
                    else
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "0", "DT 8 Tunable White Driver With Power" },
                            { "2", "DT 6 Dual Driver With Power" },
                            { "3", "DT 6 Solo Driver With Power" },
                        };
                    }
                }
                else if (dimmingStrategyType == 1)
                {
                    if (powerEnable == false)
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "1", "DT 6 Tunable White Driver" },
                            { "2", "DT 6 Dual Driver" },
                            { "3", "DT 6 Solo Driver" },
                        };
                    }
                    else
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "1", "DT 6 Tunable White Driver With Power" },
                            { "2", "DT 6 Dual Driver With Power" },
                            { "3", "DT 6 Solo Driver With Power" },
                        };
                    }
                }
                else if (dimmingStrategyType == 2)
                {
                    if (powerEnable == false)
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "0", "DT 8 Tunable White Driver" },
                            { "1", "DT 6 Tunable White Driver" },
                            { "2", "DT 6 Dual Driver" },
                            { "3", "DT 6 Solo Driver" },
                        };
                    }
                    else
                    {
                        dimmingStrategyDesc = new Dictionary<string, string>()
                        {
                            { "0", "DT 8 Tunable White Driver With Power" },
                            { "1", "DT 6 Tunable White Driver With Power" },
                            { "2", "DT 6 Dual Driver With Power" },
                            { "3", "DT 6 Solo Driver With Power" },
                        };
                    }
                }
            }
            ;
        }

        /// <summary>
        /// These are the curve choices. Their keys match the 0 to 1 range that the bank
        /// constructors force the stored curve bytes into. In InitDali, key 0 selects the log level
        /// conversion and any other key selects the linear one.
        /// </summary>
        Dictionary<string, string> curveCollection = new Dictionary<string, string>()
        {
            { "0" , "Logarithmic"},
            { "1" , "Linear"},
        };

        /// <summary>
        /// These are the power combo choices. EnablePowerIcon caps the stored byte at 1 so it lands
        /// on one of these two keys. On save the combo position is written back as 0 or 1.
        /// </summary>
        Dictionary<string, string> powerEnableDesc = new Dictionary<string, string>()
        {
            { "0" ,"Disable"},
            { "1" ,"Enable"},
        };

        /// <summary>
        /// These are the choices for the fade combos built by InitFadeTime, which shows them with
        /// the unit "s".
        /// </summary>
        Dictionary<string, string> fadeLevelDesc=new Dictionary<string, string>()
        {
            { "0" , "0" },
            { "0.7" , "358" },
            { "1.0" , "253" },
            { "1.4" , "179" },
            { "2.0" , "127" },
            { "2.8" , "89.4" },
            { "4.0" , "63.3" },
            { "5.7" , "44.7" },
            { "8.0" , "31.6" },
            { "11.3" , "22.4" },
            { "16.0" , "15.8" },
            { "22.6" , "11.2" },
            { "32.0" , "7.9" },
            { "45.3" , "5.6" },
            { "64.0" , "4.0" },
            { "90.5" , "2.8" }

        };

        /// <summary>
        /// The strategy byte's value, "0" to "3", selects the driver list entry and SelectIndex. It
        /// also decides which channel 2 and CCT fields are loaded, shown and written.
        /// </summary>
        HandleRWContent dimmingStrategyProperty = new HandleRWContent()
        {
            Name = "Dimming Strategy",
            BankNo = 2,
            Address = 8,
            Length = 1,
            Type = "byte",
        };

        /// <summary>
        /// This value is derived from the strategy in both write methods rather than loaded, so it
        /// has no Value until one of them sets it.
        /// </summary>
        HandleRWContent dimmingModeDt8Property = new HandleRWContent()
        {
            Name = "Dimming Mode DT8",
            BankNo = 2,
            Address = 2,
            Length = 1,
            Type = "byte",
        };
        /// <summary>
        /// This flag starts read-only with "0". PreSaveJson or UpdateDataPreHanldeFunc make it
        /// writable with "1", and both write methods append it after the other driver fields.
        /// </summary>
        HandleRWContent dimmingStrategyChangeProperty = new HandleRWContent()
        {
            Name = "Dimming Change",
            BankNo = 2,
            Address = 7,
            Length = 1,
            Value = "0",
            ReadOnly = true,
            Type = "byte",
        };

        /// <summary>
        /// The channel 1 curve is used by every strategy. The channel 2 curve and level below are
        /// only shown and written when the strategy key is "2".
        /// </summary>
        HandleRWContent ch1CurveProperty = new HandleRWContent()
        {
            Name = "CH1 Dimming Curve",
            BankNo = 2,
            Address = 18,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch2CurveProperty = new HandleRWContent()
        {
            Name = "CH2 Dimming Curve",
            BankNo = 2,
            Address = 34,
            Length = 1,
            Type = "byte",
        };

        /// <summary>
        /// This holds a stored level index, not a percentage. InitDali converts it to a display
        /// value, and AddDriverWriteContent converts the edited value back to an index.
        /// </summary>
        HandleRWContent ch1MinLevelProperty = new HandleRWContent()
        {
            Name = "CH1 Minimum Level",
            BankNo = 2,
            Address = 17,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch2MinLevelProperty = new HandleRWContent()
        {
            Name = "CH2 Minimum Level",
            BankNo = 2,
            Address = 33,
            Length = 1,
            Type = "byte",
        };
        /// <summary>
        /// This byte is read, shown and written only when powerEnable is true.
        /// </summary>
        HandleRWContent dt8PowerEnableProperty = new HandleRWContent()
        {
            Name = "DALI Power",
            BankNo = 2,
            Address = 13,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch1PowerOnLevelProperty = new HandleRWContent()
        {
            Name = "CH1 Dmx Power On Level",
            BankNo = 2,
            Address = 51,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch2PowerOnLevelProperty = new HandleRWContent()
        {
            Name = "CH2 Dmx Power On Level",
            BankNo = 2,
            Address = 52,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch1FailureLevelProperty = new HandleRWContent()
        {
            Name = "CH1 Dmx Failure Level",
            BankNo = 2,
            Address = 68,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch2FailureLevelProperty = new HandleRWContent()
        {
            Name = "CH2 Dmx Failure Level",
            BankNo = 2,
            Address = 69,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch1FailureActionProperty = new HandleRWContent()
        {
            Name = "CH1 Dmx Failure Action",
            BankNo = 2,
            Address = 66,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch2FailureActionProperty = new HandleRWContent()
        {
            Name = "CH2 Dmx Failure Action",
            BankNo = 2,
            Address = 67,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch1FadeLevelProperty = new HandleRWContent()
        {
            Name = "Ch1 Fade Level",
            BankNo = 2,
            Address = 54,
            Length = 1,
            Type = "byte",
        };

        HandleRWContent ch2FadeLevelProperty = new HandleRWContent()
        {
            Name = "Ch2 Fade Level",
            BankNo = 2,
            Address = 102,
            Length = 1,
            Type = "byte",
        };
        /// <summary>
        /// Builds the panel from a configuration source, with a driver list narrowed by
        /// dimmingStrategy, then sets SelectIndex from the stored strategy. powerEnable and the
        /// strategy value must be set before InitDimmingStrategyDes and InitDali run, since both
        /// read them.
        /// </summary>
        public SettingControlDali2Ch(ConfigureReadWrite configureReadWrite,int dimmingStrategy,bool powerEnable)
            : base(configureReadWrite, false)
        {
            this.powerEnable= powerEnable;
            //Init DimmingStrategy Property
            dimmingStrategyProperty.Address = 8;
            // No range check follows in this overload, so a stored value outside "0" to "3"
            // reaches SelectIndex unchanged, and a non-numeric one makes Convert.ToUInt16 throw a
            // FormatException.
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            //Init DimmingStrategies
            InitDimmingStrategyDes(dimmingStrategy);
            //Init  Curve Property
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);

            //Init  Level Property
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);

            // Channel 2 curve and level are loaded only for strategy "2", the one strategy whose
            // controls read them.
            if (dimmingStrategyProperty.Value == "2")
            {
                //Init  Curve Property
                ch2CurveProperty.Value = GetConfigureValue(configureReadWrite, ch2CurveProperty.Name);

                //Init  Level Property
                ch2MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2MinLevelProperty.Name);
            }
            ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);
            // CCT limits are loaded only for strategies "0" and "1", the slots for which
            // InitSelectDriverParameter builds CCT controls and AddSelectDimmingStrategy writes
            // CCT values.
            if (dimmingStrategyProperty.Value == "0" || dimmingStrategyProperty.Value == "1")
            {
                //  Physical CCT
                physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
                physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);
                
                //  Logical CCT
                logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
                logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);
            }
            if (powerEnable)
            {
            //Power On 
            dt8PowerEnableProperty.Value = GetConfigureValue(configureReadWrite, dt8PowerEnableProperty.Name);
            }

            string v = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
            auxOutputProperty.Value = v.ToString();

            // One setting dictionary is created per strategy slot, 0 to 3, matching the four
            // InitSelectDriverParameter calls below and the largest strategy value.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[]
                {
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>()
                };

            //Init User Control 
            InitDali();

            // The numeric key itself becomes SelectIndex, e.g. "2" gives 2. This is the key, not
            // its position in dimmingStrategyDesc, and the two differ with a narrowed list.
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            // All four slots are prepared at once, not only the selected one, so a later strategy
            // change finds its slot already built. Slots 2 and 3 get nothing here.
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);

            IniHistoryInformation();
        }

        /// <summary>
        /// This is the same as the constructor above, except the driver list always holds all four
        /// keys, so combo position equals strategy key.
        /// </summary>
        public SettingControlDali2Ch(ConfigureReadWrite configureReadWrite,bool powerEnable)
          : base(configureReadWrite, false)
        {
            this.powerEnable = powerEnable;

            //Init DimmingStrategy Property
            dimmingStrategyProperty.Address = 8;
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            //Init DimmingStrategies
            InitDimmingStrategyDes();
            //Init  Curve Property
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);

            //Init  Level Property
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);

            if (dimmingStrategyProperty.Value == "2")
            {
                //Init  Curve Property
                ch2CurveProperty.Value = GetConfigureValue(configureReadWrite, ch2CurveProperty.Name);

                //Init  Level Property
                ch2MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch2MinLevelProperty.Name);
            }
            ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);
            if (dimmingStrategyProperty.Value == "0" || dimmingStrategyProperty.Value == "1")
            {
                //  Physical CCT
                physicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, physicalWarmestProperty.Name);
                physicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, physicalCoolestProperty.Name);

                //  Logical CCT
                logicalWarmestProperty.Value = GetConfigureValue(configureReadWrite, logicalWarmestProperty.Name);
                logicalCoolestProperty.Value = GetConfigureValue(configureReadWrite, logicalCoolestProperty.Name);
            }
            if (powerEnable)
            {
            //Power On 
            dt8PowerEnableProperty.Value = GetConfigureValue(configureReadWrite, dt8PowerEnableProperty.Name);
            }
          

            string v = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
            auxOutputProperty.Value = v.ToString();

            SelectSettingCollection = new Dictionary<string, ControlCollection>[]
                {
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>()
                };

            //Init User Control 
            InitDali();

            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);

            IniHistoryInformation();
        }


        /// <summary>
        /// Builds the panel from bytes read out of the device banks. Unlike the configuration
        /// constructors, it reads every field whatever the strategy, and it range-limits the
        /// strategy and curve bytes before storing them. powerEnable defaults to false.
        /// </summary>
        public SettingControlDali2Ch(RWBankInfo rwBankInfo,int dimmingStrategyType,bool powerEnable=false)
            : base(rwBankInfo, false)
        {
            this.powerEnable = powerEnable;
            
            //Init DimmingStrategy Property
            dimmingStrategyProperty.Address = 8;
            byte v1 = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // Strategy bytes above 3 are stored as 3, so SelectIndex stays within the four slots;
            // e.g. a read value of 7 becomes "3".
            if (v1 < 0 || v1 > 3) v1 = 3;
            dimmingStrategyProperty.Value = v1.ToString();
            //Init DimmingStrategies
            InitDimmingStrategyDes(dimmingStrategyType);

            // Curve Property
            byte dimmingCurveVal1 = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            // Any curve byte other than 0 or 1 is treated as 0, so the key exists in
            // curveCollection and InitDali picks the log conversion; e.g. 5 becomes "0".
            if (dimmingCurveVal1 > 1) dimmingCurveVal1 = 0;
            ch1CurveProperty.Value = dimmingCurveVal1.ToString();

            // Curve
            byte dimmingCurveVal2 = rwBankInfo.ReadByteValue(ch2CurveProperty.BankNo, ch2CurveProperty.Address);
            if (dimmingCurveVal2 > 1) dimmingCurveVal2 = 0;
            ch2CurveProperty.Value = dimmingCurveVal2.ToString();

            // Level
            byte minLevelVal1 = rwBankInfo.ReadByteValue(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            // Level bytes are kept raw here; InitDali moves 255 to 254 before converting the level
            // for display.
            ch1MinLevelProperty.Value = minLevelVal1.ToString();

            // Level
            byte minLevelVal2 = rwBankInfo.ReadByteValue(ch2MinLevelProperty.BankNo, ch2MinLevelProperty.Address);
            ch2MinLevelProperty.Value = minLevelVal2.ToString();

            // Physical Warmest
            ushort phWarmestVal = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            physicalWarmestProperty.Value = phWarmestVal.ToString();

            // Physical Coolest
            ushort phCoolestVal = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = phCoolestVal.ToString();

            // Logical Warmest
            ushort lgWarmestVal = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = lgWarmestVal.ToString();

            // Logical Coolest
            ushort lgCoolestVal = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = lgCoolestVal.ToString();

            // NTC Property
            byte ntcVal = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address);
            ntcProperty.Value = ntcVal.ToString();

            // Aux Power Property
            byte auxPower = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxPower.ToString();
            // The power byte is read only when the driver has the power option, matching the
            // display in InitDali and the write in AddDriverWriteContent.
            if (powerEnable) {
                byte powerEnableVal = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
                dt8PowerEnableProperty.Value = powerEnableVal.ToString();
            }
            SelectSettingCollection = new Dictionary<string, ControlCollection>[]
                {
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>()
                };

            //Init User Control 
            InitDali();

            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);
        }

        /// <summary>
        /// Same as the bank constructor above, with the full four-key driver list. It sets
        /// SelectIndex from the strategy read from the device.
        /// </summary>
        public SettingControlDali2Ch(RWBankInfo rwBankInfo,bool powerEnable = false)
            : base(rwBankInfo, false)
        {
            this.powerEnable = powerEnable;
            
            //Init DimmingStrategy Property
            dimmingStrategyProperty.Address = 8;
            byte v1 = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            if (v1 < 0 || v1 > 3) v1 = 3;
            dimmingStrategyProperty.Value = v1.ToString();
            //Init DimmingStrategies
            InitDimmingStrategyDes();

            // Curve Property
            byte dimmingCurveVal1 = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            if (dimmingCurveVal1 > 1) dimmingCurveVal1 = 0;
            ch1CurveProperty.Value = dimmingCurveVal1.ToString();

            // Curve
            byte dimmingCurveVal2 = rwBankInfo.ReadByteValue(ch2CurveProperty.BankNo, ch2CurveProperty.Address);
            if (dimmingCurveVal2 > 1) dimmingCurveVal2 = 0;
            ch2CurveProperty.Value = dimmingCurveVal2.ToString();

            // Level
            byte minLevelVal1 = rwBankInfo.ReadByteValue(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            ch1MinLevelProperty.Value = minLevelVal1.ToString();

            // Level
            byte minLevelVal2 = rwBankInfo.ReadByteValue(ch2MinLevelProperty.BankNo, ch2MinLevelProperty.Address);
            ch2MinLevelProperty.Value = minLevelVal2.ToString();

            // Physical Warmest
            ushort phWarmestVal = rwBankInfo.ReadUInt16Value(physicalWarmestProperty.BankNo, physicalWarmestProperty.Address);
            physicalWarmestProperty.Value = phWarmestVal.ToString();

            // Physical Coolest
            ushort phCoolestVal = rwBankInfo.ReadUInt16Value(physicalCoolestProperty.BankNo, physicalCoolestProperty.Address);
            physicalCoolestProperty.Value = phCoolestVal.ToString();

            // Logical Warmest
            ushort lgWarmestVal = rwBankInfo.ReadUInt16Value(logicalWarmestProperty.BankNo, logicalWarmestProperty.Address);
            logicalWarmestProperty.Value = lgWarmestVal.ToString();

            // Logical Coolest
            ushort lgCoolestVal = rwBankInfo.ReadUInt16Value(logicalCoolestProperty.BankNo, logicalCoolestProperty.Address);
            logicalCoolestProperty.Value = lgCoolestVal.ToString();

            // NTC Property
            byte ntcVal = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address);
            ntcProperty.Value = ntcVal.ToString();

            // Aux Power Property
            byte auxPower = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxPower.ToString();
            if (powerEnable)
            {
                byte powerEnableVal = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
                dt8PowerEnableProperty.Value = powerEnableVal.ToString();
            }
            SelectSettingCollection = new Dictionary<string, ControlCollection>[]
                {
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>(),
                    new Dictionary<string, ControlCollection>()
                };

            //Init User Control 
            InitDali();

            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(1);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);

        }

        /// <summary>
        /// Handles a user pick in the driver combo. The combo position is turned into a key through
        /// dimmingStrategyDesc, e.g. position 0 with the type 1 list gives key "1". That key
        /// rebuilds the general controls and becomes SelectIndex. dimmingStrategyProperty keeps its
        /// loaded value until AddDriverWriteContent sets it from the combo. Nothing happens unless
        /// UpdateSettingIconEvent has a handler.
        /// </summary>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (UpdateSettingIconEvent != null)
            {
                // A SelectedIndex of -1, when the combo has no selection, makes this list index
                // throw ArgumentOutOfRangeException.
                string selectedKey = (dimmingStrategyDesc.Keys.ToList())[comboBox.SelectedIndex];

                // Remove Setting Collection
                GeneralSettingCollection.Clear();

                // The general controls were cleared just before because InitDali adds them again
                // by name, for example the power combo under its property name.
                InitDali(selectedKey);

                SelectIndex = Convert.ToUInt16(selectedKey);
                // The event is raised only after SelectIndex changes, so its handler sees the new
                // slot.
                UpdateSettingIconEvent();
            }
        }

        #region Update View Model

        /// <summary>
        /// Builds the general controls for the strategy loaded into dimmingStrategyProperty;
        /// InitDali(string) does the same for a key picked in the combo. Strategy "2" gets separate
        /// channel 1 and channel 2 curve and level controls, and every other strategy gets the
        /// single-channel ones.
        /// </summary>
        private void InitDali()
        {
            string driverKey = dimmingStrategyProperty.Value;
            // IndexOf gives -1 when the stored key is absent from a narrowed list, e.g. stored "1"
            // with the type 0 list, and that -1 is passed on as the selected driver entry.
            int dirverSelectIndex = Convert.ToInt32((dimmingStrategyDesc.Keys.ToList()).IndexOf(driverKey));
            SetDriverTypePropertyIcon(dirverSelectIndex, dimmingStrategyDesc);

            // Init Current Property
            InitCurrent();

            // Curve key 0 selects the log conversion for the channel 1 level below; any other key
            // selects the linear one.
            int selectedCurveKey1 = Convert.ToInt32(ch1CurveProperty.Value);
            if (driverKey == "2")
            {
                SetCurvePropertyIcon1(selectedCurveKey1, curveCollection);
            }
            else
            {
                SetCurvePropertyIcon(selectedCurveKey1, curveCollection);
            }
            double minLevelValue1;
            int selectedCurveKey2 = 0;
            if (driverKey == "2")
            {
                selectedCurveKey2 = Convert.ToInt32(ch2CurveProperty.Value);
                SetCurvePropertyIcon2(selectedCurveKey2, curveCollection);
            }

            // Convert.ToByte throws on text outside 0 to 255. A stored 255 is moved to 254 before
            // conversion, and other values pass as they are.
            byte min1 = Convert.ToByte(ch1MinLevelProperty.Value);
            if(min1 < 0) min1 = (byte)1;
            else if (min1 >= 255) min1 = (byte)254;
            if (selectedCurveKey1 == 0)
            {
                minLevelValue1 = DimmingValue.GetDaliLogDimValue((int)min1);
            }
            else
            {
                minLevelValue1 = DimmingValue.GetDaliLinerDimValue((int)min1);
            }
            // The converted level, not the raw index, is shown. AddDriverWriteContent reverses
            // this on save.
            if(driverKey == "2") { 
                SetMinLevelPropertyIcon1(Convert.ToDecimal(minLevelValue1), 100, (Decimal)0.1);
            }
            else
            { 
                SetMinLevelPropertyIcon(Convert.ToDecimal(minLevelValue1), 100, (Decimal)0.1);
            }
            if (driverKey == "2") { 
                double minLevelValue2;
                byte min2 = Convert.ToByte(ch2MinLevelProperty.Value);
                if (min2 < 0) min2 = (byte)1;
                else if (min2 >= 255) min2 = (byte)254;
                if (selectedCurveKey2 == 0)
                {
                    minLevelValue2 = DimmingValue.GetDaliLogDimValue((int)min2);
                }
                else
                {
                    minLevelValue2 = DimmingValue.GetDaliLinerDimValue((int)min2);
                }
                SetMinLevelPropertyIcon2(Convert.ToDecimal(minLevelValue2), 100, (Decimal)0.1);
            }
            // NTC and aux follow for every strategy. The aux control is added only when
            // SupportEnableAuxFunction allows it.
            SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));

            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }
            if (powerEnable)
            {
                EnablePowerIcon();
            }
        }

        /// <summary>
        /// Follows the same steps as InitDali(), but driven by the key passed from
        /// DimmingStrategy_SelectionChanged. The controls follow the new choice, while the loaded
        /// curve and level values are reused.
        /// </summary>
        private void InitDali(string selectedDimmingStrategyKey)
        {
            string driverKey = selectedDimmingStrategyKey;
            // IndexOf already returns an int here, and -1 when the key is absent.
            int dirverSelectIndex = (dimmingStrategyDesc.Keys.ToList()).IndexOf(driverKey);
            SetDriverTypePropertyIcon(dirverSelectIndex, dimmingStrategyDesc);

            // Init Current Property
            InitCurrent();

            int selectedCurveKey1 = Convert.ToInt32(ch1CurveProperty.Value);
            if (selectedDimmingStrategyKey == "2")
            {
                SetCurvePropertyIcon1(selectedCurveKey1, curveCollection);
            }
            else
            {
                SetCurvePropertyIcon(selectedCurveKey1, curveCollection);
            }

            int selectedCurveKey2 = 0;
            if (selectedDimmingStrategyKey == "2")
            {
                selectedCurveKey2 = Convert.ToInt32(ch2CurveProperty.Value);
                SetCurvePropertyIcon2(selectedCurveKey2, curveCollection);
            }
            byte min1 = Convert.ToByte(ch1MinLevelProperty.Value);
            double minLevelValue1;
            // Both branches limit and convert the channel 1 level alike; they differ only in
            // whether the channel 1 or the single-channel level control receives the result.
            if (selectedDimmingStrategyKey == "2")
            {
                if (min1 < 0) min1 = (byte)1;
                else if (min1 >= 255) min1 = (byte)254;
                if(selectedCurveKey1 == 0)
                {
                    minLevelValue1 = DimmingValue.GetDaliLogDimValue((int)min1);
                }
                else
                {
                    minLevelValue1 = DimmingValue.GetDaliLinerDimValue((int)min1);
                }

                SetMinLevelPropertyIcon1(Convert.ToDecimal(minLevelValue1), 100, (Decimal)0.1);
            }
            else
            {
                if (min1 < 0) min1 = (byte)1;
                else if (min1 >= 255) min1 = (byte)254;
                if (selectedCurveKey1 == 0)
                {
                    minLevelValue1 = DimmingValue.GetDaliLogDimValue((int)min1);
                }
                else
                {
                    minLevelValue1 = DimmingValue.GetDaliLinerDimValue((int)min1);
                }
                SetMinLevelPropertyIcon(Convert.ToDecimal(minLevelValue1), 100, (Decimal)0.1);
            }

            if (selectedDimmingStrategyKey == "2")
            {
                byte min2 = Convert.ToByte(ch2MinLevelProperty.Value);
                double minLevelValue2;
                if (min2 < 0) min2 = (byte)1;
                else if (min2 >= 255) min2 = (byte)254;
                if(selectedCurveKey2 == 0)
                {
                    minLevelValue2 = DimmingValue.GetDaliLogDimValue((int)min2);
                }
                else
                {
                    minLevelValue2 = DimmingValue.GetDaliLinerDimValue((int)min2);
                }
                SetMinLevelPropertyIcon2(Convert.ToDecimal(minLevelValue2), 100, (Decimal)0.1);
            }
            SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));

            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }
            if (powerEnable)
            {
                EnablePowerIcon();
            }
           
        }
        private void IniHistoryInformation()
        {
        }

        /// <summary>
        /// Slots 0 and 1, the tunable-white strategies, get CCT controls; slots 2 and 3 get none.
        /// This matches the CCT writes in AddSelectDimmingStrategy, which reads the "Physical CCT"
        /// control for those two slots.
        /// </summary>
        void InitSelectDriverParameter(int selectIndex)
        {
            switch (selectIndex)
            {
                case 0:
                    InitCCTIcon(selectIndex, true);
                    break;
                case 1:
                    InitCCTIcon(selectIndex, true);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Adds fade time combos to the slot given by selectIndex, so SelectSettingCollection must
        /// be allocated first. Strategy "3" gets one combo per channel; other strategies get one
        /// combo for channel 1. The dictionary keys differ between the branches: channel 1 sits
        /// under its property name for "3" but under "Ch1 Fade Time" otherwise, so any lookup must
        /// follow the same branch.
        /// </summary>
        private void InitFadeTime(int selectIndex)
        {
            string driverKey = dimmingStrategyProperty.Value;
            int dirverSelectIndex = Convert.ToInt32((dimmingStrategyDesc.Keys.ToList()).IndexOf(driverKey));
            if (driverKey == "3")
            {
                // Fading Time
                byte ch1FadeLevel = Convert.ToByte(ch1FadeLevelProperty.Value);
                ComboControlParamter fadeTimeComboParamter = new ComboControlParamter()
                {
                    Select = ch1FadeLevel,
                    DriverCollection = fadeLevelDesc,
                    KeyName = ch1FadeLevelProperty.Name,
                    Unit = "s",
                    DisplayLabel = "Fade Time(CH1)"
                };
                Control.ComboControl fadeTimeCombo;
                ControlCollection FadeTimeControlCollection = CreatComboControlCollection(fadeTimeComboParamter, out fadeTimeCombo);
                SelectSettingCollection[selectIndex].Add(ch1FadeLevelProperty.Name, FadeTimeControlCollection);

                // Fading Time
                byte ch2FadeLevel = Convert.ToByte(ch2FadeLevelProperty.Value);
                ComboControlParamter fadeTimeComboParamter2 = new ComboControlParamter()
                {
                    Select = ch2FadeLevel,
                    DriverCollection = fadeLevelDesc,
                    KeyName = ch2FadeLevelProperty.Name,
                    Unit = "s",
                    DisplayLabel = "Fade Time(CH2)"
                };
                Control.ComboControl fadeTimeCombo2;
                ControlCollection FadeTimeControlCollection2 = CreatComboControlCollection(fadeTimeComboParamter2, out fadeTimeCombo2);
                SelectSettingCollection[selectIndex].Add("Ch2 Fade Time", FadeTimeControlCollection2);
            }
            else
            {
                // Fading Time
                byte ch1FadeLevel = Convert.ToByte(ch1FadeLevelProperty.Value);
                ComboControlParamter fadeTimeComboParamter = new ComboControlParamter()
                {
                    Select = ch1FadeLevel,
                    DriverCollection = fadeLevelDesc,
                    KeyName = ch1FadeLevelProperty.Name,
                    Unit = "s",
                    DisplayLabel = "Fade Time"
                };
                Control.ComboControl fadeTimeCombo;
                ControlCollection FadeTimeControlCollection = CreatComboControlCollection(fadeTimeComboParamter, out fadeTimeCombo);
                SelectSettingCollection[selectIndex].Add("Ch1 Fade Time", FadeTimeControlCollection);
            }
        }
        /// <summary>
        /// Adds the power combo to the general controls under the power property's name.
        /// AddDriverWriteContent uses the same name to read the combo back.
        /// </summary>
        private void EnablePowerIcon()
        {
            byte dselect = Convert.ToByte(dt8PowerEnableProperty.Value);
            // Stored values above 1 are shown as Enable; e.g. 3 becomes 1.
            if (dselect > 1)
            {
                dselect = 1;
            }
            ComboControlParamter dt8PowerEnablePropertySelect = new ComboControlParamter()
            {
                Select = dselect,
                DriverCollection = powerEnableDesc,
                KeyName = dt8PowerEnableProperty.Name
                ,DisplayLabel="Dali Power"
            };
            Control.ComboControl dcomboCtrl;
            ControlCollection dt8PowerEnablePropertyControlCollection = CreatComboControlCollection(dt8PowerEnablePropertySelect, out dcomboCtrl);
            GeneralSettingCollection.Add(dt8PowerEnableProperty.Name, dt8PowerEnablePropertyControlCollection);
        }

        #endregion

        #region Save Write JSON

        /// <summary>
        /// Sets the change flag writable with "1" before JSON is saved, so the flag added by the
        /// write methods is set whatever the strategy.
        /// </summary>
        public override void PreSaveJson()
        {
            dimmingStrategyChangeProperty.ReadOnly = false;
            dimmingStrategyChangeProperty.Value = "1";
        }

        /// <summary>
        /// Decides the change flag from the strategy the device holds now and the value about to be
        /// written. It works on the flag object held by rwBankInfo, found by name, not on this
        /// class's field. The flag becomes writable with "1" only when the write crosses between
        /// strategy 0 and a non-zero strategy.
        /// </summary>
        public override void UpdateDataPreHanldeFunc(RWBankInfo rwBankInfo, ConfigureReadWrite cwHandle)
        {
            // The current byte is read from the bank, while the new value comes from the
            // HandleRWContent holding the edit. Both are looked up by the strategy property's
            // name.
            byte dimmingStrategyOrigin = rwBankInfo.ReadByteValue(dimmingStrategyProperty.Name);
            HandleRWContent dimmingStrategyModify = rwBankInfo.GetHandleRWContent(dimmingStrategyProperty.Name);
            byte dimmingStrategyModifyVal = Convert.ToByte(dimmingStrategyModify.Value);

            HandleRWContent dimmingStrategyChange = rwBankInfo.GetHandleRWContent(dimmingStrategyChangeProperty.Name);
            // Worked cases: 0 to 2 and 3 to 0 set the flag, while 2 to 3 and 0 to 0 leave it
            // read-only.
            if ((dimmingStrategyOrigin == 0 && dimmingStrategyModifyVal != 0) || (dimmingStrategyOrigin != 0 && dimmingStrategyModifyVal == 0))
            {
                // Need send new locked cmd
                dimmingStrategyChange.ReadOnly = false;
                dimmingStrategyChange.Value = "1";
            }
            else
            {
                // Clear cmmand
                dimmingStrategyChange.ReadOnly = true;
            }
        }

        /// <summary>
        /// Classifies the driver from dimmingStrategyDesc alone, using its size and the exact text
        /// of its first entry. One entry means an old firmware list, three a narrowed list, and
        /// four the full list. Any other size, or an unmatched first name, gives Uncertain. Editing
        /// a name in InitDimmingStrategyDes therefore changes this result.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (dimmingStrategyDesc == null) { 
                return DriverTypeByDimmingStrategy.Uncertain;
            }
            else if(dimmingStrategyDesc.Count == 1)
            {
                if (dimmingStrategyDesc.Values.ToList()[0].Equals("Dali Tunable White Driver"))
                {
                    return DriverTypeByDimmingStrategy.DaliOldFirmwareWithoutPower;
                }
                else if (dimmingStrategyDesc.Values.ToList()[0].Equals("Dali Tunable White With Power Supply"))
                {
                    return DriverTypeByDimmingStrategy.DaliOldFirmwareWithPower;
                }
            }
            else if (dimmingStrategyDesc.Count == 3){
                if (dimmingStrategyDesc.Values.ToList()[0].Equals("DT 8 Tunable White Driver"))
                {
                    return DriverTypeByDimmingStrategy.DT8CCTWithoutPower;
                }
                else if (dimmingStrategyDesc.Values.ToList()[0].Equals("DT 8 Tunable White Driver With Power"))
                {
                    return DriverTypeByDimmingStrategy.DT8CCTWithPower;
                }else if (dimmingStrategyDesc.Values.ToList()[0].Equals("DT 6 Tunable White Driver"))
                {
                    return DriverTypeByDimmingStrategy.DT6CCTWithoutPower;
                }
                else if (dimmingStrategyDesc.Values.ToList()[0].Equals("DT 6 Tunable White Driver With Power"))
                {
                    return DriverTypeByDimmingStrategy.DT6CCTWithPower;
                }
            }
            else if (dimmingStrategyDesc.Count == 4)
            {
                if (dimmingStrategyDesc.Values.ToList()[0].Equals("DT 8 Tunable White Driver"))
                {
                    return DriverTypeByDimmingStrategy.BothCCT8And6WithoutPower;
                }
                else if (dimmingStrategyDesc.Values.ToList()[0].Equals("DT 8 Tunable White Driver With Power"))
                {
                    return DriverTypeByDimmingStrategy.BothCCT8And6WithPower;
                }
            }
            return DriverTypeByDimmingStrategy.Uncertain;
        }

        /// <summary>
        /// Called at the end of AddDriverWriteContent. For slots 0 and 1 it copies the edited
        /// limits from the "Physical CCT" control, built by InitSelectDriverParameter for those
        /// slots, into the four CCT fields and adds them. Slots 2 and 3 write no CCT values.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            switch (SelectIndex)
            {
                case 0:
                case 1:
                    // One view model holds both the physical and the logical limits, so all four
                    // fields are filled from it.
                    CCTControlVM cctVm = (CCTControlVM)GetUserControlVM("Physical CCT");
                    physicalWarmestProperty.Value = cctVm.PHY_WARM_VALUE.ToString();
                    physicalCoolestProperty.Value = cctVm.PHY_COOL_VALUE.ToString();
                    logicalCoolestProperty.Value = cctVm.LOGIC_COOL_VALUE.ToString();
                    logicalWarmestProperty.Value = cctVm.LOGIC_WARM_VALUE.ToString();
                    AddWriteArray(writeReadArray, physicalWarmestProperty);
                    AddWriteArray(writeReadArray, physicalCoolestProperty);
                    AddWriteArray(writeReadArray, logicalCoolestProperty);
                    AddWriteArray(writeReadArray, logicalWarmestProperty);
                    break;
                case 2:
                case 3:
                    break;
                default:
                    break;
            }

        }
   
        /// <summary>
        /// This variant adds the CCT fields for slots 0 and 1 with the values the constructor
        /// loaded, without consulting any control.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            switch (SelectIndex)
            {
                case 0:
                case 1:
                    AddWriteArray(ReadWriteArray, physicalWarmestProperty);
                    AddWriteArray(ReadWriteArray, physicalCoolestProperty);
                    AddWriteArray(ReadWriteArray, logicalCoolestProperty);
                    AddWriteArray(ReadWriteArray, logicalWarmestProperty);
                    break;
                case 2:
                case 3:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Collects the edited settings into writeReadArray in this order: strategy, DT8 mode,
        /// channel 1 curve, channel 2 curve and level for "2", then channel 1 level, NTC, power,
        /// aux, the change flag and finally CCT. Each value is read from its control, stored back
        /// into the matching field and then added.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            soloDisable = 0xff;

            // The combo position is turned into a strategy key through dimmingStrategyDesc, so
            // with a narrowed list position 0 can mean key "1". The key is written, not the
            // position.
            int selectedDriverIndex = GetDimmingStrategyIndex();
            string selectedDriverkey = (dimmingStrategyDesc.Keys.ToList())[selectedDriverIndex];
            dimmingStrategyProperty.Value = selectedDriverkey.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty);

            int dimmingModeDT8 = 0;
            // Only strategy "0" writes the non-zero mode value. Every other strategy writes 0, so
            // the byte is reset when switching away.
            if (selectedDriverkey == "0")
            {
                //CCT
                dimmingModeDT8 = 0x20;
            }

            dimmingModeDt8Property.Value = dimmingModeDT8.ToString();
            AddWriteArray(writeReadArray, dimmingModeDt8Property);

            int dimmingCurveIndex = GetDimmingCurveIndex();
            ch1CurveProperty.Value = dimmingCurveIndex.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty);
            // Channel 2 curve and level are written only for strategy "2", matching the controls
            // InitDali builds.
            if (selectedDriverkey == "2")
            {
                int dimmingCurveIndex2 = GetDimmingCurveIndex2();
                ch2CurveProperty.Value = dimmingCurveIndex2.ToString();
                AddWriteArray(writeReadArray, ch2CurveProperty);

                // Level Property
                NumberControlVM ch2MinLevelVm = (NumberControlVM)GetUserControlVM("CH2 Minimum Level");
                // The control holds a display level. The curve's helper turns it into an index,
                // the control is then set to that index's value, and the index itself is what gets
                // written. The curve index just written decides log or linear.
                decimal minLevel2 = ch2MinLevelVm.VALUE;
                double logDimmingValue2;
                int logDimmingIndex2;
                if (dimmingCurveIndex2 == 0)
                {
                    logDimmingIndex2 = DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(minLevel2));
                    logDimmingValue2 = DimmingValue.GetDaliLogDimValue(logDimmingIndex2);
                }
                else
                {
                    logDimmingIndex2 = DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(minLevel2));
                    logDimmingValue2 = DimmingValue.GetDaliLinerDimValue(logDimmingIndex2);
                }
                // Updating the control keeps the shown level in step with the index that is
                // written.
                ch2MinLevelVm.VALUE = Convert.ToDecimal(logDimmingValue2);
                ch2MinLevelProperty.Value = logDimmingIndex2.ToString();
                AddWriteArray(writeReadArray, ch2MinLevelProperty);
            }

            // Level Property
            NumberControlVM ch1MinLevelVm = (NumberControlVM)GetUserControlVM("CH1 Minimum Level");
            // Channel 1 follows the same level-to-index round trip for every strategy.
            decimal minLevel1 = ch1MinLevelVm.VALUE;
            double logDimmingValue;
            int logDimmingIndex;
            if (dimmingCurveIndex == 0)
            {
                logDimmingIndex = DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(minLevel1));
                logDimmingValue = DimmingValue.GetDaliLogDimValue(logDimmingIndex);
            }
            else
            {
                logDimmingIndex = DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(minLevel1));
                logDimmingValue = DimmingValue.GetDaliLinerDimValue(logDimmingIndex);
            }
            ch1MinLevelVm.VALUE = Convert.ToDecimal(logDimmingValue);
            ch1MinLevelProperty.Value = logDimmingIndex.ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty);

            NumberControlVM ntcVm = (NumberControlVM)GetUserControlVM("NTC");
            ntcProperty.Value = ntcVm.VALUE.ToString();
            AddWriteArray(writeReadArray, ntcProperty);

            if (powerEnable) { 
                    // The power combo is read by the same property name EnablePowerIcon added it
                    // under, and only when powerEnable is true.
                    ComboControlVM comb = (ComboControlVM)GetUserControlVM(dt8PowerEnableProperty.Name);
                    // Power Enable value
                    dt8PowerEnableProperty.Value = Convert.ToUInt32(comb.SELECT_INDEX).ToString();
                    AddWriteArray(writeReadArray, dt8PowerEnableProperty);
            }
           
            if (SupportEnableAuxFunction())
            {
                // Aux Power Enable value
                ComboControlVM auxCm = (ComboControlVM)GetUserControlVM(auxOutputProperty.Name);
                auxOutputProperty.Value = Convert.ToUInt32(auxCm.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty);
            }

            // The flag is always added. Its ReadOnly and Value come from PreSaveJson or
            // UpdateDataPreHanldeFunc, or from the field's initial read-only "0".
            AddWriteArray(writeReadArray, dimmingStrategyChangeProperty);

            // CCT values go last, and only for SelectIndex 0 or 1.
            AddSelectDimmingStrategy(writeReadArray);
        }

        /// <summary>
        /// Adds the values loaded by the constructor to ReadWriteArray without reading any control,
        /// in the same order as AddDriverWriteContent. The strategy stays the loaded one, and the
        /// DT8 mode is recomputed from it rather than loaded.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            soloDisable = 0xff;

            string driverKey = dimmingStrategyProperty.Value;

            AddWriteArray(ReadWriteArray, dimmingStrategyProperty);

            int dimmingModeDT8 = 0;
            if (driverKey == "0")
            {
                //CCT
                dimmingModeDT8 = 0x20;
            }

            dimmingModeDt8Property.Value = dimmingModeDT8.ToString();
            AddWriteArray(ReadWriteArray, dimmingModeDt8Property);

            // Curve and level fields hold indices, as InitDali treats them, so they are written
            // without conversion.
            AddWriteArray(ReadWriteArray, ch1CurveProperty);
            if (driverKey == "2"){
                AddWriteArray(ReadWriteArray, ch2CurveProperty);

                AddWriteArray(ReadWriteArray, ch2MinLevelProperty);
            }

            AddWriteArray(ReadWriteArray, ch1MinLevelProperty);

            AddWriteArray(ReadWriteArray, ntcProperty);

            if (powerEnable)
            {
                    AddWriteArray(ReadWriteArray, dt8PowerEnableProperty);
            }
            
           

            if (SupportEnableAuxFunction())
            {
                AddWriteArray(ReadWriteArray, auxOutputProperty);
            }

            AddWriteArray(ReadWriteArray, dimmingStrategyChangeProperty);

            AddSelectDimmingStrategy();
        }
        #endregion
        }
}
