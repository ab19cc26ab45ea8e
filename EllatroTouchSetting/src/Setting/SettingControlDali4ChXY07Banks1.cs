/*
 * Builds the settings panel for a four-channel DALI driver with colour XY data spread over seven
 * memory banks, and turns that panel back into a write configuration. Either constructor loads the
 * property values, from a saved ConfigureReadWrite or from raw bytes in an RWBankInfo. It then
 * picks the dimming-strategy labels by whether the DALI power output applies. After that it builds
 * the general controls through InitDali and one control set per strategy key 0, 2 and 3 in
 * SelectSettingCollection. Changing the strategy combo rebuilds the general controls and moves
 * SelectIndex to the new key. GenerateWriteArray reads driver values back from the controls, while
 * GenerateWriteArrayFromSettingControl mostly repackages values already held; both attach bank
 * configurations 0 through 6.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DimmingAction;
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using static Ellatro.TouchSetting.Help.Configure;

using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;

#endregion

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    ///     The class for display OPTA dali xy07 channel setting
    /// </summary>
    public class SettingControlDali4ChXY07Banks1 : SettingControl07Banks
    {
        /// <summary>
        ///     The dimming strategy collection
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc;

        /// <summary>
        /// Whether the DALI power output setting is offered. The constructor argument seeds it;
        /// when that is true it survives only if the stored power output value is 0 or 1. It then
        /// selects the label set, adds the Dali Power combo and decides whether the power value is
        /// written from its control or passed with the last AddWriteArray argument set to true.
        /// </summary>
        private bool powerEnable;
        private bool powerOnFailureLevelCtEnable;

        /// <summary>
        /// Fills dimmingStrategyDesc with the keys 0, 2 and 3. Key 1 is absent, so a combo position
        /// and a key differ from position 1 on: position 1 is key 2 and position 2 is key 3. The
        /// labels carry a With Power suffix when powerEnable is true, and
        /// GetDriverTypeByDimmingStrategy tests that exact first label.
        /// </summary>
        private void InitDimmingStrategyDes(bool powerEnable = true)
        {
            if (!powerEnable)
            {
                dimmingStrategyDesc = new Dictionary<string, string>
                {
                    { "0", "DT 8 Driver" },
                    { "2", "DT 6 4Ch Driver" },
                    { "3", "DT 6 Solo Driver" }
                };
            }
            else
            {
                dimmingStrategyDesc = new Dictionary<string, string>
                {
                    { "0", "DT 8 Driver With Power" },
                    { "2", "DT 6 4Ch Driver With Power" },
                    { "3", "DT 6 Solo Driver With Power" }
                };
            }
        }

        /// <summary>
        ///     The bank 4 configure
        /// </summary>
        protected BankConfigure bank4Configure = new BankConfigure { Name = "Bank4", BankNo = 0x04, Address = 0x210, Length = 0xd0 };

        /// <summary>
        ///     The bank 5 configure
        /// </summary>
        protected BankConfigure bank5Configure = new BankConfigure { Name = "Bank5", BankNo = 0x05, Address = 0x2e0, Length = 0x30 };

        /// <summary>
        ///     The bank 6 configure
        /// </summary>
        protected BankConfigure bank6Configure = new BankConfigure { Name = "Bank6", BankNo = 0x06, Address = 0x310, Length = 0x20, BackUpAddress = 0x330 };

        /// <summary>
        ///     The curve collection
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string> { { "0", "Logarithmic" }, { "1", "Linear" } };

        /// <summary>
        /// Labels for the Dali Power combo, in position order. AddDriverWriteContent writes the
        /// combo position itself as the value, so Disable stores 0 and Enable stores 1.
        /// </summary>
        private Dictionary<string, string> powerEnableDesc = new Dictionary<string, string> { { "0", "Disable" }, { "1", "Enable" } };

        /// <summary>
        ///     The dimming strategy property
        /// </summary>
        private HandleRWContent dimmingStrategyProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DIMMING_STRATEGY", "Type")
        };


        /// <summary>
        /// Never loaded from the device here. Both write builders set it from the strategy key:
        /// 0x10 (16) for key 0 and 0 for any other key.
        /// </summary>
        private HandleRWContent dimmingModeDt8Property = new HandleRWContent
        {
            Name = SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DIMMING_MODE_DT8", "Type")
        };

        /// <summary>
        ///     Setting the dali power.
        /// </summary>
        private HandleRWContent dt8PowerEnableProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Type")
        };

        /// <summary>
        /// Four two-byte colour X coordinates in red, green, blue, white order, each described by
        /// its entry in the DT8 multi-colour settings. Every loop indexes the Y array with this
        /// array's counter, so the Y array must hold at least as many entries in the same colour
        /// order.
        /// </summary>
        protected HandleRWContent[] EETriangColorXPropertyArray =
        {
            new HandleRWContent
            {
                // Convert.ToInt16 and bool.Parse run during field initialisation, so a missing or
                // malformed settings entry fails construction before either constructor body runs.
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDX", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDX", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDX", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDX", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDX", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDX", "ReadOnly"))
            },

            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENX", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENX", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENX", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENX", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENX", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENX", "ReadOnly"))
            },
            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEX", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEX", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEX", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEX", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEX", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEX", "ReadOnly"))
            },
            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEX", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEX", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEX", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEX", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEX", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEX", "ReadOnly"))
            }
        };

        /// <summary>
        /// Raw UInt16 Y coordinates paired by index with the X array; SetColorYIcon shows them as
        /// fractions of 65535.
        /// </summary>
        protected HandleRWContent[] EETriangColorYPropertyArray =
        {
            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDY", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDY", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDY", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDY", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDY", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_REDY", "ReadOnly"))
            },

            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENY", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENY", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENY", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENY", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENY", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREENY", "ReadOnly"))
            },
            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEY", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEY", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEY", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEY", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEY", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUEY", "ReadOnly"))
            },
            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEY", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEY", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEY", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEY", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEY", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITEY", "ReadOnly"))
            }
        };

        /// <summary>
        /// Four efficacy values in the same colour order. They are read as UInt16 and shown
        /// unscaled in lm/W, unlike the X and Y coordinates.
        /// </summary>
        protected HandleRWContent[] EETriangleEfficacyPropertyArray =
        {
            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_RED_EFFICACY", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_RED_EFFICACY", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_RED_EFFICACY", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_RED_EFFICACY", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_RED_EFFICACY", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_RED_EFFICACY", "ReadOnly"))
            },

            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREEN_EFFICACY", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREEN_EFFICACY", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREEN_EFFICACY", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREEN_EFFICACY", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREEN_EFFICACY", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_GREEN_EFFICACY", "ReadOnly"))
            },
            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUE_EFFICACY", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUE_EFFICACY", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUE_EFFICACY", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUE_EFFICACY", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUE_EFFICACY", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_BLUE_EFFICACY", "ReadOnly"))
            },
            new HandleRWContent
            {
                Name = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITE_EFFICACY", "Name"),
                BankNo = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITE_EFFICACY", "BankNo")),
                Address = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITE_EFFICACY", "Address")),
                Length = Convert.ToInt16(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITE_EFFICACY", "Length")),
                Type = SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITE_EFFICACY", "Type"),
                ReadOnly = bool.Parse(SettingConfig.GetDaliDT8MultiColourValue("EE_TRIANGLE_WHITE_EFFICACY", "ReadOnly"))
            }
        };

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="SettingControlDali4ChXY07Banks1" />
        ///     class.
        /// </summary>
        /// <param name="configureReadWrite">The configure read write.</param>
        public SettingControlDali4ChXY07Banks1(ConfigureReadWrite configureReadWrite, bool powerEnable = true)
            : base(configureReadWrite)
        {
            this.powerEnable = powerEnable;
            // The stored power output value decides whether the power option really applies. A
            // value of 0 or 1 keeps powerEnable true; anything else, such as 2 or 255, clears it,
            // which also selects the labels without the With Power suffix.
            if (this.powerEnable)
            {
                dt8PowerEnableProperty.Value = GetConfigureValue(configureReadWrite, dt8PowerEnableProperty.Name);
                var temp = Convert.ToUInt16(dt8PowerEnableProperty.Value);
                this.powerEnable = temp == 0 || temp == 1;
            }

            // dimming strategy
            dimmingStrategyProperty.Value = GetConfigureValue(configureReadWrite, dimmingStrategyProperty.Name);
            // Must follow the power check, because the label set depends on the final powerEnable
            // rather than on the constructor argument.
            InitDimmingStrategyDes(this.powerEnable);

            // ntc
            ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);

            // enable auxtemp
            if (SupportEnableAuxFunction())
            {
                // The aux output value is loaded only where the base class reports support; the
                // RWBankInfo constructor loads it whatever that check says.
                var configValue = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
                auxOutputProperty.Value = configValue.ToString();
            }

            // One dictionary per strategy key 0 to 3, indexed by the key value itself rather than
            // the combo position. Slot 1 is never filled because no strategy uses key 1. The
            // dictionaries must exist before InitSelectDriverParameter adds to them.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[]
            {
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>()
            };
                //x y
            for (var i = 0; i < EETriangColorXPropertyArray.Length; i++)
            {
                // X and Y are loaded together in one loop, relying on both arrays having the same
                // length.
                EETriangColorXPropertyArray[i].Value = GetConfigureValue(configureReadWrite, EETriangColorXPropertyArray[i].Name);
                EETriangColorYPropertyArray[i].Value = GetConfigureValue(configureReadWrite, EETriangColorYPropertyArray[i].Name);
            }

            for (var i = 0; i < EETriangleEfficacyPropertyArray.Length; i++)
            {
                EETriangleEfficacyPropertyArray[i].Value = GetConfigureValue(configureReadWrite, EETriangleEfficacyPropertyArray[i].Name);
            }

            // Builds the general controls from the loaded strategy value, so
            // dimmingStrategyProperty must already hold it. The parameterless overload reads it
            // from the property rather than taking a key.
            InitDali();
            // inti select driver parameter
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            // Controls are built for all three strategies, whichever one is stored. Each set lands
            // in SelectSettingCollection under its own key, and InitCurrentIconState then receives
            // the stored key.
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);

            // hisotry information
            IniHistoryInformation();

            InitCurrentIconState(SelectIndex);

            // PWM enable is loaded last, and InitPwmEnable builds its control from this value.
            pwmEnableProperty.Value = GetConfigureValue(configureReadWrite, pwmEnableProperty.Name);
            InitPwmEnable();
        }

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="SettingControlDali4ChXY07Banks1" />
        ///     class.
        /// </summary>
        /// <param name="rwBankInfo">The read write bank info.</param>
        public SettingControlDali4ChXY07Banks1(RWBankInfo rwBankInfo, bool powerEnable = true)
            : base(rwBankInfo)
        {
            this.powerEnable = powerEnable;

            // Here the power byte is read straight from its bank and address, and the same 0-or-1
            // rule then decides powerEnable.
            if (powerEnable)
            {
                byte tempByte = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
                dt8PowerEnableProperty.Value = tempByte.ToString();
                var temp = Convert.ToUInt16(dt8PowerEnableProperty.Value);
                this.powerEnable = temp == 0 || temp == 1;
            }

            // dim index and curve
            byte dimStrategyIndexTemp = rwBankInfo.ReadByteValue(dimmingStrategyProperty.BankNo, dimmingStrategyProperty.Address);
            // A strategy byte above 3 falls back to 3, the Solo key; values 0 to 3 pass through
            // unchanged.
            if (dimStrategyIndexTemp < 0 || dimStrategyIndexTemp > 3)
            {
                dimStrategyIndexTemp = 3;
            }
            dimmingStrategyProperty.Value = dimStrategyIndexTemp.ToString();
            
            // As in the other constructor, the labels are chosen only after powerEnable has its
            // final value.
            InitDimmingStrategyDes(this.powerEnable);
        
            // ntc
            var ntcValue = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address);
            ntcProperty.Value = ntcValue.ToString();

            // Unlike the ConfigureReadWrite constructor, the aux byte is loaded here even when aux
            // is not supported; only EnableAux and the write step consult the support check.
            var auxFunctionValue = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxFunctionValue.ToString();

            for (var i = 0; i < EETriangColorXPropertyArray.Length; i++)
            {
                // Colour coordinates and efficacy are two-byte values read with ReadUInt16Value.
                // The strategy, NTC, aux, power and PWM settings here are single bytes.
                EETriangColorXPropertyArray[i].Value = rwBankInfo.ReadUInt16Value(EETriangColorXPropertyArray[i].BankNo, EETriangColorXPropertyArray[i].Address).ToString();
                EETriangColorYPropertyArray[i].Value = rwBankInfo.ReadUInt16Value(EETriangColorYPropertyArray[i].BankNo, EETriangColorYPropertyArray[i].Address).ToString();
            }
            for (var i = 0; i < EETriangleEfficacyPropertyArray.Length; i++)
            {
                EETriangleEfficacyPropertyArray[i].Value = rwBankInfo.ReadUInt16Value(EETriangleEfficacyPropertyArray[i].BankNo, EETriangleEfficacyPropertyArray[i].Address).ToString();
            }


            // Same four per-key dictionaries as the other constructor; they must exist before the
            // strategy control sets are built.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[]
            {
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>()
            };

            // Same build order as the ConfigureReadWrite constructor, except that no history step
            // runs here.
            InitDali();
            // inti select driver parameter
            SelectIndex = Convert.ToUInt16(dimmingStrategyProperty.Value);
            InitSelectDriverParameter(0);
            InitSelectDriverParameter(2);
            InitSelectDriverParameter(3);
            InitCurrentIconState(SelectIndex);

            pwmEnableProperty.Value = rwBankInfo.ReadByteValue(pwmEnableProperty.BankNo, pwmEnableProperty.Address).ToString();
            InitPwmEnable();
        }

        /// <summary>
        ///     Handles the SelectionChanged event of the DimmingStrategy control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs" /> instance containing the event data.</param>
        protected override void DimmingStrategy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender is taken to be the strategy ComboBox. Its SelectedIndex is a position in
            // dimmingStrategyDesc, not a key.
            var comboBox = sender as ComboBox;

            // Nothing is rebuilt unless a listener is attached to UpdateSettingIconEvent.
            if (UpdateSettingIconEvent != null)
            {
                // Maps position to key through the dictionary's key order: position 0 gives "0",
                // position 1 gives "2", position 2 gives "3".
                var selcetedKey = dimmingStrategyDesc.Keys.ToList()[comboBox.SelectedIndex];
                // The general controls are cleared before InitDali adds them again under the same
                // names, so each name appears once after the rebuild.
                GeneralSettingCollection.Clear();
                InitDali(selcetedKey);
                InitPwmEnable();
               
                // SelectIndex changes before the event fires, so listeners see the new strategy
                // key, which also indexes SelectSettingCollection.
                SelectIndex = Convert.ToUInt16(selcetedKey);
                UpdateSettingIconEvent.Invoke();

                InitCurrentIconState(SelectIndex);
               
            }
        }

        /// <summary>
        /// Builds the general controls for the strategy held in dimmingStrategyProperty: the driver
        /// type combo, the dimming curve and the minimum level, then aux, power and NTC. Strategy
        /// key 2 takes the per-channel inline curve and level controls. Every other key shows one
        /// curve and one minimum level taken from channel 0's stored values.
        /// </summary>
        private void InitDali()
        {
            var dimStrageKey = dimmingStrategyProperty.Value;
            // IndexOf turns the key into a combo position, so key "3" gives 2. A key that is not
            // in the dictionary gives -1.
            var driverIndex = Convert.ToInt32(dimmingStrategyDesc.Keys.ToList().IndexOf(dimStrageKey));

            // Here the current controls are built first; the string overload builds them last.
            InitCurrent();
            SetDriverTypePropertyIcon(driverIndex, dimmingStrategyDesc);

            // The curve decides how the stored min-level byte becomes a percentage: 0 uses the
            // logarithmic conversion and any other value the linear one.
            var curveIndex = Convert.ToInt32(channelDimmingCurvePropertyArray[0].Value);
            if (dimStrageKey != "2")
            {
                SetCurvePropertyIcon(curveIndex, curveCollection);
    
            }
            else
            {
                SetDimmingCurveIconInLine(curveCollection);
            }

            // A stored 255 is shown as 254 before it is converted to a percentage.
            var minLevelValue = Convert.ToByte(channelMinLevelPropertyArray[0].Value);
            if (minLevelValue < 0)
            {
                minLevelValue = 1;
            }
            else if (minLevelValue >= 255)
            {
                minLevelValue = 254;
            }

            double displayMinLevel;
            if (curveIndex == 0)
            {
                displayMinLevel = DimmingValue.GetDaliLogDimValue(minLevelValue);
            }
            else
            {
                displayMinLevel = DimmingValue.GetDaliLinerDimValue(minLevelValue);
            }

            // Only the shared-curve strategies get the single minimum-level control seeded with
            // the converted percentage. Strategy 2's inline version is built from 100 and 0.1
            // alone.
            if (dimStrageKey != "2")
            {
                 SetMinLevelPropertyIcon(Convert.ToDecimal(displayMinLevel), Convert.ToDecimal(100), Convert.ToDecimal(0.1));

            }
            else
            {
                SetMinLevelIconInLine(Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            // The AUX Power combo is added only where the base class reports aux support, matching
            // the check in AddDriverWriteContent that reads it back.
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }

            // The Dali Power combo appears only while powerEnable holds, and AddDriverWriteContent
            // reads it back under the same condition.
            if (powerEnable)
            {
                EnablePowerIcon();
            }

            InitNtcEnable();
        }

        /// <summary>
        /// Rebuilds the general controls for a strategy the user has just chosen, taking the key as
        /// given rather than from dimmingStrategyProperty. That property is updated only when write
        /// content is built. Curve and minimum level still come from channel 0's stored values.
        /// </summary>
        protected virtual void InitDali(string selectedDimmingStrategyKey)
        {
            var dimStrageKey = selectedDimmingStrategyKey;
            // Same key-to-position mapping as the parameterless overload; key "2" gives position
            // 1.
            var driverIndex = Convert.ToInt32(dimmingStrategyDesc.Keys.ToList().IndexOf(dimStrageKey));

            SetDriverTypePropertyIcon(driverIndex, dimmingStrategyDesc);

            var curveIndex = Convert.ToInt32(channelDimmingCurvePropertyArray[0].Value);
            if (selectedDimmingStrategyKey != "2")
            {
                SetCurvePropertyIcon(curveIndex, curveCollection);

            }
            else
            {
                SetDimmingCurveIconInLine(curveCollection);
            }

            var minLevelValue = Convert.ToByte(channelMinLevelPropertyArray[0].Value);
            if (minLevelValue < 0)
            {
                minLevelValue = 1;
            }
            else if (minLevelValue >= 255)
            {
                minLevelValue = 254;
            }

            double displayMinLevel;
            if (curveIndex == 0)
            {
                displayMinLevel = DimmingValue.GetDaliLogDimValue(minLevelValue);
            }
            else
            {
                displayMinLevel = DimmingValue.GetDaliLinerDimValue(minLevelValue);
            }

            if (selectedDimmingStrategyKey != "2")
            {
                
                SetMinLevelPropertyIcon(Convert.ToDecimal(displayMinLevel), Convert.ToDecimal(100), Convert.ToDecimal(0.1));


            }
            else
            {
                SetMinLevelIconInLine(Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            }
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }

            if (powerEnable)
            {
                EnablePowerIcon();
            }

            // Current controls are added after the others here, the reverse of the parameterless
            // overload.
            InitCurrent();

            InitNtcEnable();

            
        }


        /// <summary>
        /// Adds the AUX Power combo to the general controls under the aux property name, which
        /// AddDriverWriteContent uses to read the selection back. A stored value above 1, for
        /// example 7, is shown as position 1.
        /// </summary>
        protected void EnableAux()
        {
            var auxFunctionValue = Convert.ToByte(auxOutputProperty.Value);
            if (auxFunctionValue > 1)
            {
                auxFunctionValue = 1;
            }

            var comboControlParamter = new ComboControlParamter()
            {
                Select = auxFunctionValue,
                DriverCollection = auxEnableDesc,
                KeyName = auxOutputProperty.Name,
                DisplayLabel = "AUX Power"
            };

            ComboControl control = null;

            // The returned combo control is not kept; only the collection is registered.
            var controlCollection = CreatComboControlCollection(comboControlParamter, out control);
            GeneralSettingCollection.Add(auxOutputProperty.Name, controlCollection);
        }

        /// <summary>
        ///     Inis the history information.
        /// </summary>


        private void IniHistoryInformation()
        {
        }

        /// <summary>
        /// Builds one strategy's controls into SelectSettingCollection[selectIndex]. Key 0 gets
        /// colour X, colour Y and efficacy; key 2 gets the address count; key 3 gets the
        /// per-channel solo combos. Any other index adds nothing. A second call for the same key
        /// would throw, because the entries are added with Dictionary.Add under fixed names.
        /// </summary>
        private void InitSelectDriverParameter(int selectIndex)
        {
            switch (selectIndex)
            {
                case 0:
                    InitXYIcon(selectIndex);
                    SetColorEfficacyIconInLine(selectIndex);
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
        /// The address count is an integer entry checked against the range 1 up to outputChannelNumber.Value.
        /// </summary>
        private void Set4ChAddressCountIcon(int selectIndex)
        {
            // The entry name Address Count is also the lookup name AddSelectDimmingStrategy uses
            // when writing key 2.
            TextControl textControl = null;
             var paramter = new TextControlParamter
            {
                Value = fourChModeAddCountProperty.Value,
                MaxValue =outputChannelNumber.Value,
                MinValue = Convert.ToByte(1).ToString(),
                KeyName = "Address Count",
                DisplayLabel = "Address Count",
                DisplayContent = "",
                Check = true,
                type = typeof (int),
                Unit = ""
            };

            var controlCollection = CreatTextControlCollection(paramter, out textControl);
            SelectSettingCollection[selectIndex].Add("Address Count", controlCollection);
        }

        /// <summary>
        /// X and Y become two separate entries, ColorX and ColorY, in the key-0 dictionary.
        /// </summary>
        private void InitXYIcon(int selectIndex)
        {
            SetColorXIcon(selectIndex);
            SetColorYIcon(selectIndex);
        }

        /// <summary>
        /// Shows each raw UInt16 X value as a fraction of 65535 with two decimals, accepted between
        /// 0.01 and 1. For example, 32768 shows as 0.50. On write, 0.50 × 65535 = 32767.5, which
        /// Convert.ToUInt16 rounds to even, giving 32768 back.
        /// </summary>
        private void SetColorXIcon(int selectIndex)
        {
            var controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "ColorX";
            for (var i = 0; i<EETriangColorXPropertyArray.Length; i++)
            {
                var textVM = new TextControlVM()
                {
                    Value =( Convert.ToUInt16(EETriangColorXPropertyArray[i].Value)/ 65535.0).ToString("F2"),
                    Maximum = "1",
                    Minimum = "0.01",
                    type = typeof(double),
                    Check = true,
                };

                var textControl = new TextControl()
                {
                    DisplayContent = EETriangColorXPropertyArray[i].Name,
                    DataContext = textVM,
                    DisplayText = (Convert.ToUInt16(EETriangColorXPropertyArray[i].Value) / 65535.0).ToString("F2"),
                    Unit = ""
                };
                // The two-way binding pushes every keystroke into the view model and reports its
                // validation errors. The value read back on write is therefore whatever the box
                // currently shows.
                var binding = new Binding("Value");
                binding.Source = textVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                textControl.SetBinding(TextControl.DisplayTextProperty, binding);
                // The view model is registered under the property name, the same name
                // AddSelectDimmingStrategy passes to GetUserControlVM when key 0 is written.
                controlCollection.ControlVMArray.Add(EETriangColorXPropertyArray[i].Name, textVM);
                controlCollection.SettingCollection.Add(EETriangColorXPropertyArray[i].Name, textControl);
            }
            SelectSettingCollection[selectIndex].Add("ColorX", controlCollection);
        }


        /// <summary>
        /// Same scaling and range as SetColorXIcon, applied to the Y array. A raw 13107 shows as
        /// 0.20.
        /// </summary>
        private void SetColorYIcon(int selectIndex)
        {
            var controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "ColorY";
            for (var i = 0; i < EETriangColorYPropertyArray.Length; i++)
            {
                var textVM = new TextControlVM()
                {
                    Value = (Convert.ToUInt16(EETriangColorYPropertyArray[i].Value) / 65535.0).ToString("F2"),
                    Maximum = "1",
                    Minimum = "0.01",
                    type = typeof(double),
                    Check = true,
                };

                var textControl = new TextControl()
                {
                    DisplayContent = EETriangColorYPropertyArray[i].Name,
                    DataContext = textVM,
                    DisplayText = (Convert.ToUInt16(EETriangColorYPropertyArray[i].Value) / 65535.0).ToString("F2"),
                    Unit = ""
                };
                var binding = new Binding("Value");
                binding.Source = textVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                textControl.SetBinding(TextControl.DisplayTextProperty, binding);
                controlCollection.ControlVMArray.Add(EETriangColorYPropertyArray[i].Name, textVM);
                controlCollection.SettingCollection.Add(EETriangColorYPropertyArray[i].Name, textControl);
            }
            SelectSettingCollection[selectIndex].Add("ColorY", controlCollection);
        }

        /// <summary>
        /// Efficacy values are shown as stored, with no scaling, and checked against 0 to 65535 in
        /// lm/W.
        /// </summary>
        protected void SetColorEfficacyIconInLine(int selectIndex)
        {
            var controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "ColorEfficacy";
            // SettingCollection is replaced by a fresh dictionary before filling, which the X and
            // Y builders do not do.
            controlCollection.SettingCollection = new Dictionary<string, UserControl>();

            for (var i = 0; i<EETriangleEfficacyPropertyArray.Length; i++)
            {
                var value = Convert.ToUInt16(EETriangleEfficacyPropertyArray[i].Value);
                var textVM = new TextControlVM()
                {
                    Value = EETriangleEfficacyPropertyArray[i].Value , 
                    Maximum = "65535",
                    Minimum = "0",
                    type = typeof(double),
                    Check = true,
                };

                var textControl = new TextControl()
                {
                    DisplayContent = EETriangleEfficacyPropertyArray[i].Name,
                    DataContext = textVM,
                    DisplayText = EETriangleEfficacyPropertyArray[i].Value,
                    Unit = "lm/W"
                };
                var binding = new Binding("Value");
                binding.Source = textVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                textControl.SetBinding(TextControl.DisplayTextProperty, binding);
                controlCollection.ControlVMArray.Add(EETriangleEfficacyPropertyArray[i].Name, textVM);
                controlCollection.SettingCollection.Add(EETriangleEfficacyPropertyArray[i].Name, textControl);
            }
            SelectSettingCollection[selectIndex].Add("ColorEfficacy", controlCollection);
        }

        /// <summary>
        /// Adds the Dali Power combo under the power property's name. A stored value above 1 is
        /// shown as Enable, the same clamping EnableAux uses.
        /// </summary>
        private void EnablePowerIcon()
        {
            byte powerValue = Convert.ToByte(dt8PowerEnableProperty.Value);
            if (powerValue > 1)
            {
                powerValue = 1;
            }

            var comboControlParamter = new ComboControlParamter()
            {
                Select = powerValue,
                DriverCollection = powerEnableDesc,
                KeyName = dt8PowerEnableProperty.Name,
                DisplayLabel = "Dali Power"
            };
            ComboControl control = null;
            var controlCollection = CreatComboControlCollection(comboControlParamter, out control);
            // AddDriverWriteContent looks this combo up by the same property name, so the name
            // must not change between build and write.
            GeneralSettingCollection.Add(dt8PowerEnableProperty.Name, controlCollection);
        }

        /// <summary>
        /// Updates the read bank info from UI setting control.
        /// </summary>
        /// <param name="rwBankInfo"></param>
        /// <param name="cwHandle"></param>
        public override void UpdateDataPreHanldeFunc(RWBankInfo rwBankInfo,
            ConfigureReadWrite cwHandle)
        {
            //update dimm strage
            var dimmStrage = rwBankInfo.ReadByteValue(dimmingStrategyProperty.Name);
            var dimmStrageHandle = rwBankInfo.GetHandleRWContent(dimmingStrategyProperty.Name);
            var dimmStragkeIndex = Convert.ToByte(dimmStrageHandle.Value);
        }

        /// <summary>
        ///     Handles the SelectionChanged event of the ChannelSetting control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs" /> instance containing the event data.</param>
        protected override void ChannelSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first outputChannelNumber.Value entries of CurrentControlCollection pair, in order, with the
            // controls named "Channel Setting0", "Channel Setting1" and so on. The collection must
            // hold at least that many.
            var channelCount = Convert.ToInt32(outputChannelNumber.Value);

            // Disables each channel's current control while its channel setting is at position 0,
            // and enables it for any other position.
            if (CurrentControlCollection != null)
            {
                for (var i = 0; i < channelCount; i++)
                {
                    var currentControlVM = (ComboControlVM)GetUserControlVM("Channel Setting" + i.ToString());
                    // Pairing is by position in CurrentControlCollection.Values, so that
                    // collection's order must follow channel order.
                    var currentControl = CurrentControlCollection.Values.ToList()[i];
                    var index = currentControlVM.SELECT_INDEX;
                    if (index == 0)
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
        ///     Gets the type of the driver by dimming strategy.
        /// </summary>
        /// <returns>Driver type</returns>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            // Recognises only the power variant. With powerEnable true, the first label is "DT 8
            // Driver With Power" and the result is Dali4ChXYWithPower. The plain labels, or a
            // dictionary not yet set, give Uncertain.
            if (dimmingStrategyDesc == null)
            {
                return DriverTypeByDimmingStrategy.Uncertain;
            }
            if (dimmingStrategyDesc.Count == 3)
            {
                if (dimmingStrategyDesc.Values.ToList()[0].Equals("DT 8 Driver With Power"))
                {
                    return DriverTypeByDimmingStrategy.Dali4ChXYWithPower;
                }
            }
            return DriverTypeByDimmingStrategy.Uncertain;
        }

        /// <summary>
        /// Appends the strategy-specific properties for SelectIndex. It reads from the controls
        /// those values that the chosen strategy shows, and passes the others with the last
        /// argument true. A SelectIndex of 1, or any value above 3, adds nothing.
        /// </summary>
        private void AddSelectDimmingStrategy(List<HandleRWContent> writeReadArray)
        {
            var chCount = Convert.ToInt32(outputChannelNumber.Value);

            TextControlVM textVm;
            switch (SelectIndex)
            {
                // Solo: each channel's combo selection is packed with its channel index before
                // writing, while colour, efficacy and address count pass with true.
                case 3: //Solo
                    //add ch setting property for write array
                    for (var i = 0; i < chCount; i++)
                    {
                        var currentControlVM = (ComboControlVM)GetUserControlVM("Channel Setting" + i.ToString(), SelectIndex);
                        // The channel index becomes the high hex digit and the low four bits of
                        // the selection the low digit. For example, channel 2 with selection 5
                        // gives 0x25, stored as "37".
                        soloChSettingPropertyArray[i].Value = Convert.ToByte(i.ToString() + (currentControlVM.SELECT_INDEX & 0x0f).ToString(), 16).ToString();
                        AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], false);
                    }

                    //add x y property for write array
                    for (var i = 0; i < EETriangColorXPropertyArray.Length; i++)
                    {
                        AddWriteArray(writeReadArray, EETriangColorXPropertyArray[i], true);
                        AddWriteArray(writeReadArray, EETriangColorYPropertyArray[i], true);
                    }
                    AddWriteArray(writeReadArray, fourChModeAddCountProperty, true);

                    for (var i = 0; i < EETriangleEfficacyPropertyArray.Length; i++)
                    {
                        AddWriteArray(writeReadArray, EETriangleEfficacyPropertyArray[i], true);
                    }
                    break;
                // 4Ch: the address count comes back as the text in its box and is stored as typed,
                // already range-checked against 1 to the channel count.
                case 2: //4Ch
                    for (var i = 0; i < chCount; i++)
                    {
                        AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], true);
                    }
                    textVm = (TextControlVM)GetUserControlVM("Address Count", SelectIndex);
                    fourChModeAddCountProperty.Value = textVm.Value;
                    AddWriteArray(writeReadArray, fourChModeAddCountProperty, false);

                    //add x y property for write array
                    for (var i = 0; i < EETriangColorXPropertyArray.Length; i++)
                    {
                        AddWriteArray(writeReadArray, EETriangColorXPropertyArray[i], true);
            
                        AddWriteArray(writeReadArray, EETriangColorYPropertyArray[i], true);
                    }


                    for (var i = 0; i < EETriangleEfficacyPropertyArray.Length; i++)
                    {
                        AddWriteArray(writeReadArray, EETriangleEfficacyPropertyArray[i], true);
                    }
                    break;
                // DT8: X and Y are converted from the shown fraction back to UInt16. For example,
                // 0.25 × 65535 = 16383.75, which rounds to 16384.
                case 0:
                    for (var i = 0; i < chCount; i++)
                    {
                        AddWriteArray(writeReadArray, soloChSettingPropertyArray[i], true);
                    }

                    for (var i = 0; i < EETriangColorXPropertyArray.Length; i++)
                    {
                        // GetUserControlVM is called here without SelectIndex, unlike the Solo and
                        // 4Ch lookups.
                        var textVMX = (TextControlVM)GetUserControlVM(EETriangColorXPropertyArray[i].Name);

                        EETriangColorXPropertyArray[i].Value = Convert.ToUInt16(Convert.ToDouble(textVMX.Value) * 65535.0).ToString();
                        AddWriteArray(writeReadArray, EETriangColorXPropertyArray[i], false);
                        var textVMY = (TextControlVM)GetUserControlVM(EETriangColorYPropertyArray[i].Name);
                        EETriangColorYPropertyArray[i].Value = Convert.ToUInt16(Convert.ToDouble(textVMY.Value) * 65535.0).ToString();
                        AddWriteArray(writeReadArray, EETriangColorYPropertyArray[i], false);
                    }

                    for (var i = 0; i< EETriangleEfficacyPropertyArray.Length; i++)
                    {
                        var textVMeff = (TextControlVM) GetUserControlVM(EETriangleEfficacyPropertyArray[i].Name);
                        // Efficacy text is stored as typed, with no scaling, matching how
                        // SetColorEfficacyIconInLine displayed it.
                        EETriangleEfficacyPropertyArray[i].Value = textVMeff.Value.ToString();
                        AddWriteArray(writeReadArray, EETriangleEfficacyPropertyArray[i], false);
                    }
                    AddWriteArray(writeReadArray, fourChModeAddCountProperty, true);
                    break;
            }
        }

        /// <summary>
        /// Makes the same per-strategy choice as the list overload, but appends to the
        /// ReadWriteArray field and reads no control, so it repackages values already held. For key
        /// 0 the colour and efficacy entries pass with false; for the other keys they pass with
        /// true.
        /// </summary>
        private void AddSelectDimmingStrategy()
        {
            var chCount = Convert.ToInt32(outputChannelNumber.Value);

            switch (SelectIndex)
            {
                case 3: //Solo
                    //add ch setting property for write array
                    for (var i = 0; i < chCount; i++)
                    {
                        AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], false);
                    }

                    //add x y property for write array
                    for (var i = 0; i < EETriangColorXPropertyArray.Length; i++)
                    {
                        AddWriteArray(ReadWriteArray, EETriangColorXPropertyArray[i], true);
                        AddWriteArray(ReadWriteArray, EETriangColorYPropertyArray[i], true);
                    }
                    //add efficacy
                    for (var i = 0; i < EETriangleEfficacyPropertyArray.Length; i++)
                    {
                        AddWriteArray(ReadWriteArray, EETriangleEfficacyPropertyArray[i], true);
                    }


                    AddWriteArray(ReadWriteArray, fourChModeAddCountProperty, true);
                    break;
                case 2: //4Ch
                    for (var i = 0; i < chCount; i++)
                    {
                        AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], true);
                    }

                    AddWriteArray(ReadWriteArray, fourChModeAddCountProperty, false);

                    //add x y property for write array
                    for (var i = 0; i < EETriangColorXPropertyArray.Length; i++)
                    {
                        AddWriteArray(ReadWriteArray, EETriangColorXPropertyArray[i], true);
                        AddWriteArray(ReadWriteArray, EETriangColorYPropertyArray[i], true);
                    }
                    //add efficacy
                    for (var i = 0; i < EETriangleEfficacyPropertyArray.Length; i++)
                    {
                        AddWriteArray(ReadWriteArray, EETriangleEfficacyPropertyArray[i], true);
                    }
                 
                    break;
                case 0:
                    for (var i = 0; i < chCount; i++)
                    {
                        AddWriteArray(ReadWriteArray, soloChSettingPropertyArray[i], true);
                    }

                    for (var i = 0; i < EETriangColorXPropertyArray.Length; i++)
                    {
                        AddWriteArray(ReadWriteArray, EETriangColorXPropertyArray[i], false);
                        AddWriteArray(ReadWriteArray, EETriangColorYPropertyArray[i], false);
                    }
                    //add efficacy
                    for (var i = 0; i < EETriangleEfficacyPropertyArray.Length; i++)
                    {
                        AddWriteArray(ReadWriteArray, EETriangleEfficacyPropertyArray[i], false);
                    }

                    AddWriteArray(ReadWriteArray, fourChModeAddCountProperty, true);
                    break;
            }
        }

        /// <summary>
        /// Returns the combo position of the named curve control, which by curveCollection order is
        /// 0 for logarithmic and 1 for linear. A name with no view model throws ArgumentException
        /// and stops the whole write build.
        /// </summary>
        protected int GetDimmingCurveIndex(string dimmingCurveName)
        {
            var comboVM = (ComboControlVM)GetUserControlVM(dimmingCurveName);
            if (comboVM != null)
            {
                return comboVM.SELECT_INDEX;
            }
            throw new ArgumentException("Can not find dimming curve key");

        }

        /// <summary>
        /// Turns the driver controls back into write entries in a fixed order: strategy, DT8 mode,
        /// curves and minimum levels, NTC, power, aux, PWM, then the strategy-specific part. Each
        /// value read from a control is first stored into its property, so the properties keep what
        /// was written.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            int temp = GetDimmingStrategyIndex();
            // The combo position maps to the key through the dictionary order, so position 2
            // writes strategy "3".
            var dimmingStrageKey = dimmingStrategyDesc.Keys.ToList()[temp];
            dimmingStrategyProperty.Value = dimmingStrageKey.ToString();
            AddWriteArray(writeReadArray, dimmingStrategyProperty, false);

            int dt8Mode = 0;
            if (dimmingStrageKey == "0")
            {
                // 0x10 is 16; every key other than "0" writes 0.
                dt8Mode = 0x10;
            }
            dimmingModeDt8Property.Value = dt8Mode.ToString();
            AddWriteArray(writeReadArray, dimmingModeDt8Property, false);
            var allChannelCount = Convert.ToInt32(outputChannelNumber.Value);

            //write curve and min level
            if (dimmingStrageKey != "2")
            {
                // is the same curve
                var ch1Curve = GetDimmingCurveIndex("CH1 Dimming Curve");
                // With a shared curve, only channel 0's curve and minimum level come from the
                // controls. Channels 1 and up pass with true below.
                channelDimmingCurvePropertyArray[0].Value = ch1Curve.ToString();
                AddWriteArray(writeReadArray, channelDimmingCurvePropertyArray[0], false);

                var ch1MinLevel = (NumberControlVM)GetUserControlVM("CH1 Minimum Level");
                var ch1Percent = ch1MinLevel.VALUE;
                int minLevelIndex;
                double dimValue;
                if (ch1Curve == 0)
                {
                    // The typed percentage is snapped to a DALI level index, and that index's
                    // percentage is put back into the box. The control then shows the value that
                    // will actually be stored.
                    minLevelIndex = DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(ch1Percent));
                    dimValue = DimmingValue.GetDaliLogDimValue(minLevelIndex);
                }
                else
                {
                    minLevelIndex = DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(ch1Percent));
                    dimValue = DimmingValue.GetDaliLinerDimValue(minLevelIndex);
                }
                ch1MinLevel.VALUE = Convert.ToDecimal(dimValue);
                channelMinLevelPropertyArray[0].Value = minLevelIndex.ToString();
                AddWriteArray(writeReadArray, channelMinLevelPropertyArray[0], false);

                // diff curve
                for (var i = 1; i < allChannelCount; i++)
                {
                    //ch curve
                    AddWriteArray(writeReadArray, channelDimmingCurvePropertyArray[i], true);

                    //ch min level
                    AddWriteArray(writeReadArray, channelMinLevelPropertyArray[i], true);
                }
            }
            else
            {
                // Strategy 2 reads each channel's own curve and level from controls named with a
                // zero-based suffix, such as CH Dimming Curve0, whereas the shared case reads CH1
                // Dimming Curve.
                for (var i = 0; i < allChannelCount; i++)
                {
                    var curveIndex = GetDimmingCurveIndex("CH Dimming Curve" + i);

                    channelDimmingCurvePropertyArray[i].Value = curveIndex.ToString();
                    AddWriteArray(writeReadArray, channelDimmingCurvePropertyArray[i], false);

                    var chMinLevel = (NumberControlVM)GetUserControlVM("CH Minimum Level" + i.ToString());
                    var chPercent = chMinLevel.VALUE;
                    int minLevelIndex;
                    double dimValue;
                    if (curveIndex == 0)
                    {
                        minLevelIndex = DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(chPercent));
                        dimValue = DimmingValue.GetDaliLogDimValue(minLevelIndex);
                    }
                    else
                    {
                        minLevelIndex = DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(chPercent));
                        dimValue = DimmingValue.GetDaliLinerDimValue(minLevelIndex);
                    }

                    // As in the shared case, the box is overwritten with the snapped percentage so
                    // it matches the stored index.
                    chMinLevel.VALUE = Convert.ToDecimal(dimValue);
      
                    channelMinLevelPropertyArray[i].Value = minLevelIndex.ToString();
                    AddWriteArray(writeReadArray, channelMinLevelPropertyArray[i], false);
                }
            }

            //ntc
            if (ntcEnableValid)
            {
                // The NTC number is taken from its control only when ntcEnableValid holds;
                // otherwise the entry passes with true.
                var ntcTemp = (NumberControlVM) GetUserControlVM("NTC");
                ntcProperty.Value = ntcTemp.VALUE.ToString();
                AddWriteArray(writeReadArray, ntcProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, ntcProperty, true);
            }

            if (powerEnable)
            {
                // The power combo position is written as the value, so position 1 stores 1. The
                // lookup only runs while powerEnable holds, matching when EnablePowerIcon added
                // the combo.
                var comboVM11 = (ComboControlVM)GetUserControlVM(dt8PowerEnableProperty.Name);
                dt8PowerEnableProperty.Value = Convert.ToUInt32(comboVM11.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, dt8PowerEnableProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, dt8PowerEnableProperty, true);
            }

            if (SupportEnableAuxFunction())
            {
                // The aux selection is written the same way as power, as the raw combo position.
                var comboVM3 = (ComboControlVM)GetUserControlVM(auxOutputProperty.Name);
                auxOutputProperty.Value = Convert.ToUInt32(comboVM3.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty, false);
            }

            if (pwmEnableValid)
            {
                // temp is reused here: the PWM position is mapped through disable0Enable1's key
                // order to the stored key.
                temp = GetPwmEnableIndex();
                var pwmEnableKey = disable0Enable1.Keys.ToList()[temp];
                pwmEnableProperty.Value = pwmEnableKey;
                AddWriteArray(writeReadArray, pwmEnableProperty, false);
            }
            else
            {
                AddWriteArray(writeReadArray, pwmEnableProperty, true);
            }


            // Strategy-specific entries are appended last, after every shared driver entry.
            AddSelectDimmingStrategy(writeReadArray);
        }

        /// <summary>
        /// Builds the same kinds of entries as AddDriverWriteContent into ReadWriteArray, from
        /// values already held in the properties and without snapping minimum levels. Only the DT8
        /// mode is recomputed from the key, and the PWM value is still read from its control.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            string temp = dimmingStrategyProperty.Value;
            AddWriteArray(ReadWriteArray, dimmingStrategyProperty, false);

            int dt8Mode = 0;
            // Same rule as AddDriverWriteContent: strategy "0" gives 0x10 and any other key gives
            // 0.
            if (temp == "0")
            {
                dt8Mode = 0x10;
            }
            dimmingModeDt8Property.Value = dt8Mode.ToString();
            AddWriteArray(ReadWriteArray, dimmingModeDt8Property, false);
            var allChannelCount = Convert.ToInt32(outputChannelNumber.Value);

            //write curve and min level
            if (temp != "2")
            {
                // is the same curve
                short ch1Curve = Convert.ToInt16(channelDimmingCurvePropertyArray[0].Value);
                AddWriteArray(ReadWriteArray, channelDimmingCurvePropertyArray[0], false);
                AddWriteArray(ReadWriteArray, channelMinLevelPropertyArray[0], false);

                // diff curve
                for (var i = 1; i < allChannelCount; i++)
                {
                    //ch curve
                    AddWriteArray(ReadWriteArray, channelDimmingCurvePropertyArray[i], true);

                    //ch min level
                    AddWriteArray(ReadWriteArray, channelMinLevelPropertyArray[i], true);
                }
            }
            else
            {
                // Strategy 2 passes every channel's stored curve and level with false, as the UI
                // path does after reading them.
                for (var i = 0; i < allChannelCount; i++)
                {
                    AddWriteArray(ReadWriteArray, channelDimmingCurvePropertyArray[i], false);
                    AddWriteArray(ReadWriteArray, channelMinLevelPropertyArray[i], false);
                }
            }

            //ntc
            AddWriteArray(ReadWriteArray, ntcProperty, false);
            if (ntcEnableValid)
            {
                AddWriteArray(ReadWriteArray, ntcProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, ntcProperty, true);
            }

            // Power is passed with false only while powerEnable holds, mirroring the UI path.
            if (powerEnable)
            {
                AddWriteArray(ReadWriteArray, dt8PowerEnableProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, dt8PowerEnableProperty, true);
            }

            if (SupportEnableAuxFunction())
            {
               AddWriteArray(ReadWriteArray, auxOutputProperty, false);
            }

            if (pwmEnableValid)
            {
                int temp1 = GetPwmEnableIndex();
                var pwmEnableKey = disable0Enable1.Keys.ToList()[temp1];
                pwmEnableProperty.Value = pwmEnableKey;
                AddWriteArray(ReadWriteArray, pwmEnableProperty, false);
            }
            else
            {
                AddWriteArray(ReadWriteArray, pwmEnableProperty, true);
            }


            // The parameterless overload is required here, because it appends to the same
            // ReadWriteArray field.
            AddSelectDimmingStrategy();
        }



        /// <summary>
        ///     Generates the write array from setting control.
        /// </summary>
        /// <returns></returns>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            // Builds a configuration from the current UI state into a local list, so repeated
            // calls share no entries.
            ConfigureReadWrite writeAll = new ConfigureReadWrite();
            HandleRWContent sap = SettingControlBase.firmwareSapNumber;
            string driverType = GetDriverTypeByDimmingStrategy().ToString();
            List<HandleRWContent> readWriteArray = new List<HandleRWContent>();

            //Platform write content
            AddPlatformWriteContent(readWriteArray);
            // Channel current entries are updated after the platform content and before the driver
            // content is appended.
            UpdateChSettingCurrentProperty(readWriteArray);
            //Driver write content
            AddDriverWriteContent(readWriteArray);

            //Bank Configrue
            var bankConfigureIList = new List<BankConfigure>
            {
                bank0Configure,
                bank1Configure,
                bank2Configure,
                bank3Configure,
                bank4Configure,
                bank5Configure,
                bank6Configure
            };

            // Banks 4, 5 and 6 follow one another: 0x210 + 0xd0 = 0x2e0 starts bank 5, 0x2e0 +
            // 0x30 = 0x310 starts bank 6, and 0x310 + 0x20 = 0x330 is bank 6's BackUpAddress.
            writeAll.BankConfigureArray = bankConfigureIList;
            writeAll.Sap = sap;
            // The driver type is stored as the enum name, for example Dali4ChXYWithPower or
            // Uncertain.
            writeAll.DriverTypeByDimmingStrategy = driverType;
            writeAll.WriteReadArray = readWriteArray;
            return writeAll;
        }

        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite writeAll = new ConfigureReadWrite();
            HandleRWContent sap = SettingControlBase.firmwareSapNumber;
            string driverType = GetDriverTypeByDimmingStrategy().ToString();
            // ReadWriteArray is replaced on each call, because the parameterless platform, current
            // and driver helpers all append to this field.
            ReadWriteArray = new List<HandleRWContent>();
            //Platform write content
            AddPlatformWriteContent();
            UpdateChSettingCurrentProperty();
            //Driver write content
            AddDriverWriteContentFromReadSetting();

            //Bank Configrue
            var bankConfigureIList = new List<BankConfigure>
            {
                bank0Configure,
                bank1Configure,
                bank2Configure,
                bank3Configure,
                bank4Configure,
                bank5Configure,
                bank6Configure
            };

            writeAll.BankConfigureArray = bankConfigureIList;
            writeAll.Sap = sap;
            writeAll.DriverTypeByDimmingStrategy = driverType;
            // The returned configuration holds the field's list itself, so a later call replaces
            // the field but leaves this list with the configuration already returned.
            writeAll.WriteReadArray = ReadWriteArray;
            return writeAll;
        }
    }
}
