/*
 * Describes where each driver setting sits in three memory banks (bank, byte offset, length, value
 * type). It fills those descriptors either from a saved configuration (ConfigureReadWrite) or from
 * raw bank bytes (RWBankInfo), then calls Init to build the history controls. GenerateWriteArray
 * and GenerateWriteArrayFromSettingControl later gather the platform fields, the range-checked
 * channel currents and the base class's driver contents into a new ConfigureReadWrite with the
 * bank layouts, SAP descriptor and solo flag. The solo-channel combo handlers keep at least one
 * channel selected and switch the matching current inputs on or off. firmwareSapNumber and
 * firmwareVersion are static, so every constructor overwrites values that all instances share.
 */
namespace Ellatro.TouchSetting.Setting
{
    using Control;
    using NfcReadWrite.JsonConfigure;
    using NfcReadWrite.NfcHandle;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Each descriptor's Name is also its lookup key: the configuration constructor, the UI
    /// collections and GetUserControlVM all find values by Name, so a rename must match the saved
    /// configuration and the control keys. Address is a byte offset within the bank given by
    /// BankNo, and Length is a byte count.
    /// </summary>
    public class SettingControl : SettingControlBase
    {
        #region variable declare

        //bank0 define
        protected BankConfigure bank0Configure = new BankConfigure { Name = "Bank0", BankNo = 0, Address = 0, Length = 64, BackUpAddress = 0x100 };

        /// <summary>
        /// Bank 0 fields are packed back to back: the serial number starts at 2 and its 20 bytes
        /// end at 22, where the SAP number starts; 22 + 14 = 36 for the firmware version, then 38,
        /// 40, 42 (one byte), 43 and GTIN at 45, whose six bytes end at 51, inside the 64-byte
        /// bank.
        /// </summary>
        protected HandleRWContent driverSerialNumber = new HandleRWContent
        {
            Name = "Driver Serial Number",
            BankNo = 0,
            Address = 2,
            Length = 20,
            Type = "string",
            ReadOnly = true,
        };
        //firmware sap number
        public static HandleRWContent firmwareSapNumber = new HandleRWContent
        {
            Name = "Firmware Sap Number",
            BankNo = 0,
            Address = 22,
            Length = 14,
            Type = "string",
            ReadOnly = true,
        };

        //firmware version
        protected static HandleRWContent firmwareVersion = new HandleRWContent
        {
            Name = "Firmware Version",
            BankNo = 0,
            Address = 36,
            Length = 2,
            Type = "ushort",
            ReadOnly = true,
        };

        //max power
        protected HandleRWContent maxPowerProperty = new HandleRWContent
        {
            Name = "Maximum Power",
            BankNo = 0,
            Address = 38,
            Length = 2,
            Type = "ushort",
            ReadOnly = true,
        };
        //max current
        protected HandleRWContent maxCurrentProperty = new HandleRWContent
        {
            Name = "Maximum Current",
            BankNo = 0,
            Address = 40,
            Length = 2,
            Type = "ushort",
            ReadOnly = true,
        };

        //channel number
        protected HandleRWContent channelNumberProperty = new HandleRWContent
        {
            Name = "Output Channel Number",
            BankNo = 0,
            Address = 42,
            Length = 1,
            Type = "byte",
            ReadOnly = true,
        };

        //min current
        protected HandleRWContent minCurrentProperty = new HandleRWContent
        {
            Name = "Minimum Current",
            BankNo = 0,
            Address = 43,
            Length = 2,
            Type = "ushort",
            ReadOnly = true,
        };
        //channel current array
        protected HandleRWContent[] channelCurrentPropertyArray = new HandleRWContent[]
        {
            new HandleRWContent 
            {
                // The channel currents sit in bank 1 two bytes apart, at offsets 0, 2, 4 and 6.
                // The loops over channels take entries by index from 0, so CH1 must stay first,
                // and the array length caps the channel count.
                Name = "CH1 Current",
                BankNo = 1,
                Address = 0,
                Length =2,
                Type = "ushort",
                ReadOnly = true,
            },
            new HandleRWContent 
            {
                Name = "CH2 Current",
                BankNo = 1,
                Address = 2,
                Length = 2,
                Type = "ushort",
                ReadOnly = true,
            },
            new HandleRWContent 
            {
                Name = "CH3 Current",
                BankNo = 1,
                Address = 4,
                Length = 2,
                Type = "ushort",
                ReadOnly = true,
            },
            new HandleRWContent 
            {
                Name = "CH4 Current",
                BankNo = 1,
                Address = 6,
                Length = 2,
                Type = "ushort",
                ReadOnly = true,
            },
        };
        //BANK1 define

        protected BankConfigure bank1Configure = new BankConfigure { Name = "Bank1", BankNo = 1, Address = 64, Length = 16, BackUpAddress = 0x140 };
        //physical cct warmest
        protected HandleRWContent physicalWarmestProperty = new HandleRWContent
        {
            Name = "Physical CCT Warmest",
            BankNo = 2,
            Address = 5,
            Length = 2,
            Type = "ushort",
        };

        //physical cct coolest
        protected HandleRWContent physicalCoolestProperty = new HandleRWContent
        {
            Name = "Physical CCT Coolest",
            BankNo = 2,
            Address = 3,
            Length = 2,
            Type = "ushort",
        };

        //logical cct warmest
        protected HandleRWContent logicalWarmestProperty = new HandleRWContent
        {
            Name = "Logical CCT Warmest",
            BankNo = 2,
            Address = 11,
            Length = 2,
            Type = "ushort",
        };


        //logical cct coolest
        protected HandleRWContent logicalCoolestProperty = new HandleRWContent
        {
            Name = "Logical CCT Coolest",
            BankNo = 2,
            Address = 9,
            Length = 2,
            Type = "ushort",
        };


        //aux power
        protected HandleRWContent auxOutputProperty = new HandleRWContent
        {
            Name = "Aux Power",
            BankNo = 2,
            Address = 15,
            Length = 1,
            Type = "byte",
        };

        //NTC
        protected HandleRWContent ntcProperty = new HandleRWContent
        {
            Name = "NTC",
            BankNo = 2,
            Address = 0,
            Length = 1,
            Type = "byte",
        };

        //BANK2 define

        protected BankConfigure bank2Configure = new BankConfigure
        {
            Name = "Bank2",
            BankNo = 2,
            Address = 80,
            Length = 176,
            BackUpAddress = 0x150,
        };

        //max temperature
        protected HandleRWContent maxTemperatureProperty = new HandleRWContent
        {
            Name = "Maximum Temperature",
            BankNo = 2,
            Address = 169,
            Length = 1,
            Type = "byte",
            ReadOnly = true,
        };

        //lights on hours
        protected HandleRWContent lightsOnTimeProperty = new HandleRWContent
        {
            Name = "Lights On Time",
            BankNo = 2,
            Address = 170,
            Length = 2,
            Type = "byte",
            ReadOnly = true,
        };

        //GTIN
        protected HandleRWContent gtinProperty = new HandleRWContent
        {
            Name = "GTIN",
            BankNo = 0,
            Address = 45,
            Length = 6,
            Type = "byte",
            ReadOnly = true,
        };

        /// <summary>
        /// A single bit, index 2, of byte 52 in bank 2. The RWBankInfo constructor also reads this
        /// whole byte into soloDisable, so this descriptor decides whether the solo controls appear
        /// at all.
        /// </summary>
        protected HandleRWContent soloCh1DisableProperty = new HandleRWContent
        {
            Name = "Solo CH1 Enable",
            BankNo = 2,
            Address = 52,
            Length = 1,
            Type = "bit",
            BitIndex = 2,
        };
        /// <summary>
        /// Same bit index as CH1 but in byte 116 of bank 2, 64 bytes further on; only the CH1 byte
        /// feeds soloDisable.
        /// </summary>
        protected HandleRWContent soloCh2DisableProperty = new HandleRWContent
        {
            Name = "Solo CH2 Enable",
            BankNo = 2,
            Address = 116,
            Length = 1,
            Type = "bit",
            BitIndex = 2,
        };

        /// <summary>
        /// Holds 0xFF when the solo channel settings are not configurable: InitSoloDisable then
        /// adds no combos, and both write-array builders set SoloChanConfigurable to false. Any
        /// other value, including the default 0 left by the configuration constructor, counts as
        /// configurable.
        /// </summary>
        protected byte soloDisable;

        #endregion

        #region properties declare

        protected int DisplayMode
        {
            get;set;
        }

        #endregion

        #region Event Handle

        #endregion

        #region function declare
        /// <summary>
        /// Loads each descriptor's Value by its Name from the saved configuration through
        /// GetConfigureValue, except the SAP number, which comes straight from
        /// configureReadWrite.Sap. Maximum temperature and lights-on time are not assigned here, so
        /// the history controls built by Init show whatever Value those descriptors already hold.
        /// </summary>
        public SettingControl(ConfigureReadWrite configureReadWrite, bool isDalnorix = false)
        {
            platformDesignVersion.Value = GetConfigureValue(configureReadWrite, "Platform Design Version");
            userDesignVersion.Value = GetConfigureValue(configureReadWrite, "User Design Version");
            driverSerialNumber.Value = GetConfigureValue(configureReadWrite, "Driver Serial Number");
            firmwareSapNumber.Value = configureReadWrite.Sap.Value;
            // An empty or null SAP number stops construction with an exception before Init runs,
            // after the shared static field has already been assigned.
            if (String.IsNullOrEmpty(configureReadWrite.Sap.Value))
            {
                throw new Exception("sap number is null");
            }
            firmwareVersion.Value = GetConfigureValue(configureReadWrite, firmwareVersion.Name);
            maxPowerProperty.Value = GetConfigureValue(configureReadWrite, maxPowerProperty.Name);
            maxCurrentProperty.Value = GetConfigureValue(configureReadWrite, maxCurrentProperty.Name);
            minCurrentProperty.Value = GetConfigureValue(configureReadWrite, minCurrentProperty.Name);
            channelNumberProperty.Value = GetConfigureValue(configureReadWrite, channelNumberProperty.Name);

            // When isDalnorix is set, every entry of channelCurrentPropertyArray is loaded whatever
            // channel count the configuration gives; otherwise the stored channel number bounds
            // the loop, and a value above the array length would index past its end.
            int channelNumber = isDalnorix ? channelCurrentPropertyArray.Length : Convert.ToInt32(channelNumberProperty.Value);

            UInt16[] curentArray = new UInt16[channelCurrentPropertyArray.Length];
            //group4:current
            for (int index = 0; index < channelNumber; index++)
            {
                // Only the first channelNumber entries get a value from the configuration; the
                // rest keep the Value they held before.
                channelCurrentPropertyArray[index].Value = GetConfigureValue(configureReadWrite, channelCurrentPropertyArray[index].Name);
            }

            gtinProperty.Value = GetConfigureValue(configureReadWrite, gtinProperty.Name);
            // The solo channel values are only loaded when the saved configuration marks them as
            // configurable; otherwise soloDisable is set to 0xFF, from which InitSoloDisable and
            // GenerateWriteArray derive the flag.
            if (configureReadWrite.SoloChanConfigurable)
            {
                soloCh1DisableProperty.Value = GetConfigureValue(configureReadWrite, soloCh1DisableProperty.Name);
                soloCh2DisableProperty.Value = GetConfigureValue(configureReadWrite, soloCh2DisableProperty.Name);
            }
            else
            {
                soloDisable = 0xFF;
            }

            // Init must come last, because it parses the channel number and currents set above and
            // replaces GeneralSettingCollection.
            Init();
        }

        /// <summary>
        /// Builds a combo for the aux output and adds it to GeneralSettingCollection under the
        /// descriptor's Name. The stored value becomes the combo index, clamped to 0 or 1, so a
        /// stored 5 selects entry 1; a value outside 0 to 255 makes Convert.ToByte throw. It must
        /// run after Init, which replaces the dictionary, and only once per dictionary, because a
        /// second Add with the same key throws ArgumentException.
        /// </summary>
        protected void EnableAux()
        {
            Byte selectIndex = Convert.ToByte(auxOutputProperty.Value);
            if (selectIndex > 1)
            {
                selectIndex = 01;
            }
            
            //create aux ouput
            ComboControlParamter auxComboControlParamter = new ComboControlParamter()
            {
                Select = selectIndex,
                DriverCollection = auxEnableDesc,
                KeyName = auxOutputProperty.Name,
                DisplayLabel = "AUX Power",
            };
            Ellatro.TouchSetting.Control.ComboControl auxComboControl = null;
            // CreatComboControlCollection hands back the created ComboControl through the out
            // argument; here only the returned collection is kept.
            var auxComboControlCollection = CreatComboControlCollection(auxComboControlParamter, out auxComboControl);
            GeneralSettingCollection.Add(auxOutputProperty.Name, auxComboControlCollection);
        }

        /// <summary>
        /// Decodes the raw bank bytes: BCD for the design versions, fixed-length strings, 16-bit
        /// words, signed and big-endian bytes for history, and single bits for the solo channels.
        /// Unlike the configuration constructor, it also fills maximum temperature, lights-on time
        /// and soloDisable.
        /// </summary>
        public SettingControl(NfcReadWrite.NfcHandle.RWBankInfo rwBankInfo , bool isDalnorix = false)
        {
            platformDesignVersion.Value = rwBankInfo.ReadBCDValue(platformDesignVersion.BankNo, platformDesignVersion.Address).ToString();
            userDesignVersion.Value = rwBankInfo.ReadBCDValue(userDesignVersion.BankNo, userDesignVersion.Address).ToString();
            driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));
            firmwareSapNumber.Value = rwBankInfo.ReadStringValue(firmwareSapNumber.BankNo, firmwareSapNumber.Address, Convert.ToInt32(firmwareSapNumber.Length));
            // temp is reused for each 16-bit field. Each value is turned into its decimal string,
            // which Init and GetDriverVersion parse back.
            var temp = rwBankInfo.ReadUInt16Value(firmwareVersion.BankNo, firmwareVersion.Address);
            firmwareVersion.Value = temp.ToString();
            temp = rwBankInfo.ReadUInt16Value(maxPowerProperty.BankNo, maxPowerProperty.Address);
            maxPowerProperty.Value = temp.ToString();
            temp = rwBankInfo.ReadUInt16Value(maxCurrentProperty.BankNo, maxCurrentProperty.Address);
            maxCurrentProperty.Value = temp.ToString();
            temp = rwBankInfo.ReadUInt16Value(minCurrentProperty.BankNo, minCurrentProperty.Address);
            minCurrentProperty.Value = temp.ToString();

            // In the isDalnorix case the channel number written back into channelNumberProperty is
            // the array length, not the byte read from the bank; otherwise the byte is bounded by
            // that length, so Init and later loops stay inside the array.
            int channelNumber = isDalnorix ? channelCurrentPropertyArray.Length : Math.Min(rwBankInfo.ReadByteValue(channelNumberProperty.BankNo, channelNumberProperty.Address), channelCurrentPropertyArray.Length);
            channelNumberProperty.Value = channelNumber.ToString();

            UInt16[] curentArray = new UInt16[channelCurrentPropertyArray.Length];
            //group4:current
            for (int index = 0; index < channelNumber; index++)
            {
                curentArray[index] = rwBankInfo.ReadUInt16Value(channelCurrentPropertyArray[index].BankNo, channelCurrentPropertyArray[index].Address);
                channelCurrentPropertyArray[index].Value = curentArray[index].ToString();					
            }

            // group5:history	

            string strValue = "";
            // only one byte : TEMPER_MAX_TEMPERATURE
            Byte value = rwBankInfo.ReadByteValue(maxTemperatureProperty.BankNo, maxTemperatureProperty.Address);
            // The byte is two's complement: from 0x80 up it is negative, and (value - 1) ^ 0xFF
            // gives its magnitude. So 0xF6 (246) becomes 245 ^ 255 = 10 and is stored as "-10",
            // while 0x80 gives "-128".
            if (value >= 0x80)
            {
                strValue = "-" + ((value - 0x01) ^ 0xFF).ToString();
            }
            else
            {
                strValue = value.ToString();
            }
            maxTemperatureProperty.Value = strValue;

            // two bytes : lights on time MSB, LSB
            strValue = "";
            Byte value1 = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address);
            Byte value2 = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address + 1);
            // MSB first: bytes 0x01, 0x2C give 1 * 256 + 44 = 300. Two 0xFF bytes give 65535,
            // which SetHistoryInformationIcon shows as no record.
            int value10 = (value1 * 256) + value2;
            lightsOnTimeProperty.Value = value10.ToString();

            //for gtin
            long gtinValue = 0;
            // The six GTIN bytes are read most significant first, and shifting before each add
            // keeps that order, so 00 00 00 00 01 02 gives 258. Forty-eight bits always fit in a
            // long, so the result is never negative.
            for (int index = 0; index < 6; index++)
            {
                gtinValue <<= 8;
                value1 = rwBankInfo.ReadByteValue(gtinProperty.BankNo, gtinProperty.Address + index);
                gtinValue += value1;
            }
            gtinProperty.Value = gtinValue.ToString();

            // The bit values become strings that InitSoloDisable later parses with Convert.ToInt16
            // to pick the combo entry.
            soloCh1DisableProperty.Value = rwBankInfo.ReadBitValue(soloCh1DisableProperty.BankNo, soloCh1DisableProperty.Address, soloCh1DisableProperty.BitIndex).ToString();
            soloCh2DisableProperty.Value = rwBankInfo.ReadBitValue(soloCh2DisableProperty.BankNo, soloCh2DisableProperty.Address, soloCh2DisableProperty.BitIndex).ToString();
            // The whole byte, not the bit, is kept, so the solo controls are hidden only when byte
            // 52 of bank 2 reads exactly 0xFF.
            soloDisable = rwBankInfo.ReadByteValue(soloCh1DisableProperty.BankNo, soloCh1DisableProperty.Address);
            Init();
        }

        /// <summary>
        /// Appends the read-only platform fields to the given list, each with true as the third
        /// argument, whereas the edited currents go in with false. The parameterless overload adds
        /// the same fields in the same order to ReadWriteArray, so a change here belongs in both.
        /// </summary>
        protected void AddPlatformWriteContent(List<HandleRWContent> writeReadArray)
        {
            AddWriteArray(writeReadArray, platformDesignVersion, true);
            AddWriteArray(writeReadArray, userDesignVersion, true);
            AddWriteArray(writeReadArray, driverSerialNumber, true);
            AddWriteArray(writeReadArray, firmwareSapNumber, true);
            AddWriteArray(writeReadArray, firmwareVersion, true);
            AddWriteArray(writeReadArray, maxPowerProperty, true);
            AddWriteArray(writeReadArray, maxCurrentProperty, true);


            AddWriteArray(writeReadArray, minCurrentProperty, true);
            AddWriteArray(writeReadArray, channelNumberProperty, true);

            AddWriteArray(writeReadArray, gtinProperty, true);

        }

        /// <summary>
        /// Same fields and order as the list overload, written into the base ReadWriteArray, which
        /// GenerateWriteArrayFromSettingControl resets first.
        /// </summary>
        protected void AddPlatformWriteContent()
        {
            AddWriteArray(ReadWriteArray, platformDesignVersion, true);
            AddWriteArray(ReadWriteArray, userDesignVersion, true);
            AddWriteArray(ReadWriteArray, driverSerialNumber, true);
            AddWriteArray(ReadWriteArray, firmwareSapNumber, true);
            AddWriteArray(ReadWriteArray, firmwareVersion, true);
            AddWriteArray(ReadWriteArray, maxPowerProperty, true);
            AddWriteArray(ReadWriteArray, maxCurrentProperty, true);


            AddWriteArray(ReadWriteArray, minCurrentProperty, true);
            AddWriteArray(ReadWriteArray, channelNumberProperty, true);

            AddWriteArray(ReadWriteArray, gtinProperty, true);
        }

        /// <summary>
        /// Starts GeneralSettingCollection over as an empty dictionary, discarding any controls
        /// added before, and then rebuilds the history controls. The parses below throw when a
        /// channel number or current string is not numeric, which stops either constructor.
        /// </summary>
        protected void Init()
        {
            GeneralSettingCollection = new Dictionary<string, ControlCollection>();

            var channelNumber = Convert.ToInt32(channelNumberProperty.Value);
            UInt16 maxCurrent = Convert.ToUInt16(maxCurrentProperty.Value);
            UInt16 minCurrent = Convert.ToUInt16(minCurrentProperty.Value);
            UInt16[] curentArray = new UInt16[channelCurrentPropertyArray.Length];
            for (int index = 0; index < channelNumber; index++)
            {
                curentArray[index] = Convert.ToUInt16(this.channelCurrentPropertyArray[index].Value);
            }

            //set history information icon
            SetHistoryInformationIcon();
        }

        /// <summary>
        /// Rebuilds HistoryInformationCollection from scratch with three display-only text
        /// controls, keyed by the same strings as the descriptor Names. Each text box is disabled
        /// after creation through the control handed back by the out argument. Being public, it can
        /// be called again to refresh these values without touching the general settings.
        /// </summary>
        public void SetHistoryInformationIcon()
        {
            HistoryInformationCollection = new Dictionary<string, ControlCollection>();

            //max temp
            Ellatro.TouchSetting.Control.TextControl maxTempTextControl = null;
            TextControlParamter maxTempTextControlParamter = null;
            maxTempTextControlParamter = new TextControlParamter();
            maxTempTextControlParamter.Value = maxTemperatureProperty.Value;
            // The limits go in as strings: -40 to 80 ℃ here, and -1 to 65534 hours for lights-on
            // time.
            maxTempTextControlParamter.MaxValue = Convert.ToInt32(80).ToString();
            maxTempTextControlParamter.MinValue = Convert.ToInt32(-40).ToString();
            maxTempTextControlParamter.KeyName = "Maximum Temperature";
            maxTempTextControlParamter.DisplayLabel = "Maximum Temperature";
            maxTempTextControlParamter.DisplayContent = "";
            maxTempTextControlParamter.Check = true;
            maxTempTextControlParamter.type = typeof(string);
            maxTempTextControlParamter.Unit = "℃";
            var maxTempTextControlCollection = CreatTextControlCollection(maxTempTextControlParamter, out maxTempTextControl);
            HistoryInformationCollection.Add("Maximum Temperature", maxTempTextControlCollection);
            maxTempTextControl.valueTextBox.IsEnabled = false;

            //lights on hours
            Ellatro.TouchSetting.Control.TextControl lightsOnHoursTextControl = null;
            TextControlParamter lightsOnHoursTextControlParamter;
            lightsOnHoursTextControlParamter = new TextControlParamter();
            lightsOnHoursTextControlParamter.Value = lightsOnTimeProperty.Value;
            lightsOnHoursTextControlParamter.MaxValue = Convert.ToInt32(65534).ToString();
            lightsOnHoursTextControlParamter.MinValue = Convert.ToInt32(-1).ToString();
            lightsOnHoursTextControlParamter.KeyName = "Lights On Time";
            lightsOnHoursTextControlParamter.DisplayLabel = "Lights On Time";
            lightsOnHoursTextControlParamter.DisplayContent = "";
            lightsOnHoursTextControlParamter.Check = true;
            lightsOnHoursTextControlParamter.type = typeof(string);
            lightsOnHoursTextControlParamter.Unit = "Hours";
            // 65535 arises only when both bytes read 0xFF. The exact string match works because
            // the constructor formats the number with a plain ToString, and the unit is cleared so
            // the replacement text stands alone.
            if (lightsOnHoursTextControlParamter.Value == "65535")
            {
                lightsOnHoursTextControlParamter.Value = "No record (0xFFFF)";
                lightsOnHoursTextControlParamter.Unit = "";
            }


            var lightsOnHoursTextControlCollection = CreatTextControlCollection(lightsOnHoursTextControlParamter, out lightsOnHoursTextControl);
            HistoryInformationCollection.Add("Lights On Time", lightsOnHoursTextControlCollection);
            lightsOnHoursTextControl.valueTextBox.IsEnabled = false;

            //gtin
            Ellatro.TouchSetting.Control.TextControl gtinTextControl = null;
            TextControlParamter gtinTextControlParamter = null;
            gtinTextControlParamter = new TextControlParamter();
            gtinTextControlParamter.Value = gtinProperty.Value;
            gtinTextControlParamter.KeyName = "GTIN";
            gtinTextControlParamter.DisplayLabel = "GTIN";
            gtinTextControlParamter.DisplayContent = "";
            gtinTextControlParamter.Check = true;
            gtinTextControlParamter.type = typeof(string);
            gtinTextControlParamter.Unit = "";
            var gtinTextControlCollection = CreatTextControlCollection(gtinTextControlParamter, out gtinTextControl);
            HistoryInformationCollection.Add("GTIN", gtinTextControlCollection);
            gtinTextControl.valueTextBox.IsEnabled = false;
        }

        /// <summary>
        /// Adds the CH1 and CH2 solo combos to the settings page at selectIndex, each preselected
        /// by its stored bit (0 or 1), and hooks their selection handlers. Nothing is added when
        /// soloDisable is 0xFF, which in turn keeps InitCurrentIconState from calling the handlers.
        /// </summary>
        protected void InitSoloDisable(int selectIndex)
        {
            if (!(soloDisable == 0xFF))
            {
                var temp = Convert.ToInt16(soloCh1DisableProperty.Value);

                ComboControlParamter comboControl = new ComboControlParamter()
                {
                    Value = soloCh1DisableProperty.Value,
                    Select = temp,
                    DriverCollection = soloEnableDesc,
                    KeyName = soloCh1DisableProperty.Name,
                    DisplayLabel = soloCh1DisableProperty.Name,
                };

                Ellatro.TouchSetting.Control.ComboControl soloChan1DisableComboControl = null;
                var soloChan1DisableComboControlCollection = CreatComboControlCollection(comboControl, out soloChan1DisableComboControl);
                SelectSettingCollection[selectIndex].Add(soloCh1DisableProperty.Name, soloChan1DisableComboControlCollection);

                soloChan1DisableComboControl.SelectionChanged += SoloChan1_SelectionChanged;

                temp = Convert.ToInt16(soloCh2DisableProperty.Value);

                comboControl = new ComboControlParamter()
                {
                    Value = soloCh2DisableProperty.Value,
                    Select = temp,
                    DriverCollection = soloEnableDesc,
                    KeyName = soloCh2DisableProperty.Name,
                    DisplayLabel = soloCh2DisableProperty.Name,
                };

                Ellatro.TouchSetting.Control.ComboControl soloChan2DisableComboControl = null;
                var soloChan2DisableComboControlCollection = CreatComboControlCollection(comboControl, out soloChan2DisableComboControl);
                SelectSettingCollection[selectIndex].Add(soloCh2DisableProperty.Name, soloChan2DisableComboControlCollection);

                soloChan2DisableComboControl.SelectionChanged += SoloChan2_SelectionChanged;
            }
        }

        /// <summary>
        /// Packs the limits and the active channel currents into a four-slot array for
        /// SetCurrentPropertyIcon. With a channel count of 2, the array is [CH1, CH2, 0, 0].
        /// </summary>
        protected void InitCurrent()
        {
            int channelNumber = Convert.ToInt32(channelNumberProperty.Value);
            UInt16 maxCurrent = Convert.ToUInt16(maxCurrentProperty.Value);
            UInt16 minCurrent = Convert.ToUInt16(minCurrentProperty.Value);
            UInt16[] curentArray = new UInt16[channelCurrentPropertyArray.Length];
            for (int index = 0; index < channelNumber; index++)
            {
                curentArray[index] = Convert.ToUInt16(channelCurrentPropertyArray[index].Value);
            }

            this.SetCurrentPropertyIcon(channelNumber, maxCurrent, minCurrent, curentArray);
        }

        /// <summary>
        /// Passes the fixed outer range 1500 to 6500, together with the physical and logical limits
        /// from bank 2, to SetCCTPropertyIcon for the page at selectIndex.
        /// </summary>
        protected void InitCCTIcon(int selectIndex, bool isTuableWhite)
        {
            // In bank 2, each coolest value sits two bytes before its warmest partner: physical at
            // 3 and 5, logical at 9 and 11.
            int physicalCoolest = Convert.ToInt32(physicalCoolestProperty.Value);
            int physicalWarmest = Convert.ToInt32(physicalWarmestProperty.Value);
            int logicalCoolest = Convert.ToInt32(logicalCoolestProperty.Value);
            int logicalWarmest = Convert.ToInt32(logicalWarmestProperty.Value);

            int warmest = 1500;
            int coolest = 6500;
            this.SetCCTPropertyIcon(warmest, coolest, physicalWarmest, physicalCoolest, logicalWarmest, logicalCoolest, selectIndex);
        }

        /// <summary>
        /// Checks each active channel's edited current from currentVMArray against the stored
        /// minimum and maximum, both parsed as Int16, then copies it into the descriptor and
        /// appends it with false. With limits 100 and 700 and CH2 at 800, it throws "Channel 2
        /// current should between 100 and 700". Channels before the failing one are already updated
        /// and appended by then.
        /// </summary>
        protected virtual void UpdateCurrentProperty(List<HandleRWContent> handleRWContentArray)
        {
            int channelNumber = Convert.ToInt32(channelNumberProperty.Value);
            for (int channelIndex = 0; channelIndex < channelNumber; channelIndex++)
            {
                if (currentVMArray[channelIndex].CURRENT < Convert.ToInt16(minCurrentProperty.Value) ||
                    currentVMArray[channelIndex].CURRENT > Convert.ToInt16(maxCurrentProperty.Value))
                {
                    throw new ArgumentException("\r\nChannel " + (channelIndex + 1) + " current should between " +
                        minCurrentProperty.Value + " and " + maxCurrentProperty.Value);
                }
                channelCurrentPropertyArray[channelIndex].Value = currentVMArray[channelIndex].CURRENT.ToString();
                AddWriteArray(handleRWContentArray, channelCurrentPropertyArray[channelIndex], false);
            }
        }

        /// <summary>
        /// Same rule as the list overload, but it appends to ReadWriteArray, so a failure leaves
        /// that list partly filled.
        /// </summary>
        protected virtual void UpdateCurrentProperty()
        {
            int channelNumber = Convert.ToInt32(channelNumberProperty.Value);
            for (int channelIndex = 0; channelIndex < channelNumber; channelIndex++)
            {
                // The edited current from currentVMArray is checked, as in the other overload, before
                // it is written into the property.
                if (currentVMArray[channelIndex].CURRENT < Convert.ToInt16(minCurrentProperty.Value) ||
                    currentVMArray[channelIndex].CURRENT > Convert.ToInt16(maxCurrentProperty.Value))
                {
                    throw new ArgumentException("\r\nChannel " + (channelIndex + 1) + " current should between " +
                        minCurrentProperty.Value + " and " + maxCurrentProperty.Value);
                }
                channelCurrentPropertyArray[channelIndex].Value = currentVMArray[channelIndex].CURRENT.ToString();
                AddWriteArray(this.ReadWriteArray, channelCurrentPropertyArray[channelIndex], false);
            }
        }

        /// <summary>
        /// The high byte is the major number and the low byte the two-digit minor, so 0x0205 (517)
        /// gives "2.05". The class name is needed because the local variable hides the static
        /// field.
        /// </summary>
        public override string GetDriverVersion()
        {
            UInt16 firmwareVersion = Convert.ToUInt16(SettingControl.firmwareVersion.Value);
            return (firmwareVersion >> 8) + "." + ((firmwareVersion & 0xFF).ToString("D2"));
        }

        /// <summary>
        /// Returns the serial string as loaded by the constructor, without reading the device
        /// again.
        /// </summary>
        public override string GetSerialNumber()
        {
            return driverSerialNumber.Value;
        }

        /// <summary>
        /// Builds a new configuration in a fixed order: platform fields, validated currents, then
        /// the base class's driver contents. A current out of range throws before any of it is
        /// returned. The Sap entry is the static firmwareSapNumber object itself, not a copy.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            var sapHandleRWContent = firmwareSapNumber;
            var dimmingDriverTypeStr = GetDriverTypeByDimmingStrategy().ToString();

            var writeReadArray = new List<HandleRWContent>();
            //productCapacity
            this.AddPlatformWriteContent(writeReadArray);
            //add current
            this.UpdateCurrentProperty(writeReadArray);
            //add Grounp4 => add driver power write

            this.AddDriverWriteContent(writeReadArray);
            // The bank layouts cover one area in bank order: bank 0 at 0 for 64 bytes, bank 1 at
            // 64 for 16, and bank 2 at 80 for 176, ending at 256.
            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            bankConfigureArray.Add(bank0Configure);
            bankConfigureArray.Add(bank1Configure);
            bankConfigureArray.Add(bank2Configure);
            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = sapHandleRWContent;
            configureReadWrite.DriverTypeByDimmingStrategy = dimmingDriverTypeStr;

            configureReadWrite.WriteReadArray = writeReadArray;
            // Carries the solo flag into the saved configuration. The configuration constructor
            // reads it back as SoloChanConfigurable and sets soloDisable to 0xFF when it is false,
            // so the state survives a save and reload.
            configureReadWrite.SoloChanConfigurable = !(soloDisable == 0xFF);
            return configureReadWrite;
        }

        /// <summary>
        /// Works like GenerateWriteArray, but collects into the base ReadWriteArray, reset first,
        /// and takes driver contents from AddDriverWriteContentFromReadSetting. The returned
        /// WriteReadArray is that same list, so later appends to ReadWriteArray also show in the
        /// result.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            var sapHandleRWContent = firmwareSapNumber;
            var dimmingDriverTypeStr = GetDriverTypeByDimmingStrategy().ToString();

            this.ReadWriteArray = new List<HandleRWContent>();
            //productCapacity
            this.AddPlatformWriteContent();
            //add current
            this.UpdateCurrentProperty();
            //add Grounp4 => add driver power write

            this.AddDriverWriteContentFromReadSetting();
            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            bankConfigureArray.Add(bank0Configure);
            bankConfigureArray.Add(bank1Configure);
            bankConfigureArray.Add(bank2Configure);
            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = sapHandleRWContent;
            configureReadWrite.DriverTypeByDimmingStrategy = dimmingDriverTypeStr;
            configureReadWrite.WriteReadArray = this.ReadWriteArray;
            configureReadWrite.SoloChanConfigurable = !(soloDisable == 0xFF);
            return configureReadWrite;
        }

        /// <summary>
        /// Reads the SAP string directly from the bank bytes at the descriptor's place, leaving the
        /// shared static field unchanged.
        /// </summary>
        public override string GetSapNumber(RWBankInfo bankInfo)
        {
            return bankInfo.ReadStringValue(firmwareSapNumber.BankNo, firmwareSapNumber.Address, Convert.ToInt32(firmwareSapNumber.Length));
        }

        /// <summary>
        /// Static, so the version can be read from raw bank data before any SettingControl exists.
        /// The raw word is returned, which GetDriverVersion would format as major.minor.
        /// </summary>
        public static UInt16 GetFirmwareVersion(RWBankInfo bankInfo)
        {
            return bankInfo.ReadUInt16Value(firmwareVersion.BankNo, firmwareVersion.Address);
        }

        /// <summary>
        /// Wraps the saved configuration in an RWBankInfo and looks the version up by the
        /// descriptor's Name, so it depends on that Name matching the stored entry.
        /// </summary>
        public static UInt16 GetFirmwareVersion(ConfigureReadWrite configureReadWrite)
        {
            var rwBankInfo = new RWBankInfo(configureReadWrite);
            var firmwareVersionHandleRWContent = rwBankInfo.GetHandleRWContent(firmwareVersion.Name);
            return Convert.ToUInt16(firmwareVersionHandleRWContent.Value);
        }

        /// <summary>
        /// The handlers run only when the CH1 solo combo is on the page at selectIndex, which
        /// InitSoloDisable ensures only when soloDisable is not 0xFF. Passing a null sender and
        /// null arguments is fine because neither handler reads them; the call applies the starting
        /// enable state to the current inputs.
        /// </summary>
        protected override void InitCurrentIconState(int selectIndex)
        {
            if (IsUserControlVMIncluded(soloCh1DisableProperty.Name, selectIndex))
            {
                SoloChan1_SelectionChanged(null, null);
                SoloChan2_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// Keeps at least one solo channel at index 1: when both are 0, (0 + 1) &amp; 0x01 sets CH2
        /// to 1. CH1's current text box and slider are then enabled only while CH1 is at index 1.
        /// The first value of CurrentControlCollection is taken as CH1's control, so that
        /// collection's order must match the channel order.
        /// </summary>
        protected override void SoloChan1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var ch1 = (Ellatro.TouchSetting.Control.ComboControlVM)GetUserControlVM(soloCh1DisableProperty.Name);
            var ch2 = (Ellatro.TouchSetting.Control.ComboControlVM)GetUserControlVM(soloCh2DisableProperty.Name);
            if ((ch1.SELECT_INDEX == 0) && (ch2.SELECT_INDEX == 0))
            {
                ch2.SELECT_INDEX = (byte)((Convert.ToByte(ch2.SELECT_INDEX) + 1) & 0x01);
            }

            CurrentControlCollection.Values.ToList()[0].currentTextBox.IsEnabled = CurrentControlCollection.Values.ToList()[0].currentSlider.IsEnabled = (ch1.SELECT_INDEX == 1);
        }

        /// <summary>
        /// Mirror of the CH1 handler: when both are 0 it sets CH1 to 1, and the second current
        /// control, CH2's, follows CH2's index.
        /// </summary>
        protected override void SoloChan2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var ch2 = (Ellatro.TouchSetting.Control.ComboControlVM)GetUserControlVM(soloCh2DisableProperty.Name);
            var ch1 = (Ellatro.TouchSetting.Control.ComboControlVM)GetUserControlVM(soloCh1DisableProperty.Name);
            if ((ch2.SELECT_INDEX == 0) && (ch1.SELECT_INDEX == 0))
            {
                ch1.SELECT_INDEX = (byte)((Convert.ToByte(ch1.SELECT_INDEX)+ 1) & 0x01);
            }

            CurrentControlCollection.Values.ToList()[1].currentTextBox.IsEnabled = CurrentControlCollection.Values.ToList()[1].currentSlider.IsEnabled = (ch2.SELECT_INDEX == 1);
        }
        #endregion
    }
}
