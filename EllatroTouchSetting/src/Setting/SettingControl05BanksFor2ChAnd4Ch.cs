/*
 * Holds the settings for a driver with two or four output channels, whose memory is laid out as
 * five consecutive banks. An instance is filled either from a stored ConfigureReadWrite or by
 * decoding raw bytes through RWBankInfo. Both constructors load the same HandleRWContent fields
 * and then call Init, which builds the read-only history panel. The Init* and Set* helpers turn
 * those values into editor controls, and ChannelSetting_SelectionChanged keeps the per-channel
 * current editors in step with the channel combo boxes. The two Generate* methods check the
 * currents and pack the bank layout, SAP entry, driver type and write entries into a new
 * ConfigureReadWrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System.Windows;
using System.Windows.Controls;
using Ellatro.TouchSetting.Control;
using System.Windows.Data;
using Ellatro.TouchSetting.Help;


namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Every field initializer below calls SettingConfig when an instance is created, before either
    /// constructor body runs. A missing or malformed config entry therefore makes construction
    /// throw from Convert or bool.Parse before any device data is read.
    /// </summary>
    public class SettingControl05BanksFor2ChAnd4Ch : SettingControlBase
    {
        protected int DisplayMode
        {
            get;
            set;
        }

        /// <summary>
        /// Reads the SAP string directly from the given bank data, using the location held by the
        /// static SettingControlBase.firmwareSapNumber. It does not store the result in the field's
        /// Value.
        /// </summary>
        public override string GetSapNumber(RWBankInfo bankInfo)
        {
            return bankInfo.ReadStringValue(SettingControlBase.firmwareSapNumber.BankNo, SettingControlBase.firmwareSapNumber.Address, Convert.ToInt32(SettingControlBase.firmwareSapNumber.Length));
        }

        /// <summary>
        /// The five bank descriptors lie back to back. Bank0 covers 0–47, Bank1 48–239, Bank2
        /// 240–311, Bank3 312–479 and Bank4 480–511. Changing any Length means every later Address
        /// must be shifted by the same amount.
        /// </summary>
        protected BankConfigure bank0Configure = new BankConfigure()
        {
            Name = "Bank0",
            BankNo = 0,
            Address = 0,
            Length = 48
        };

        protected BankConfigure bank1Configure = new BankConfigure()
        {
            Name = "Bank1",
            BankNo = 1,
            Address = 48,
            Length = 192
        };

        protected BankConfigure bank2Configure = new BankConfigure()
        {
            Name = "Bank2",
            BankNo = 2,
            Address = 48 + 192,
            Length = 72
        };

        protected BankConfigure bank3Configure = new BankConfigure()
        {
            Name = "Bank3",
            BankNo = 3,
            Address = 48 + 192 + 72,
            Length = 168
        };

        /// <summary>
        /// Bank4 ends at 480 + 32 = 512, which is the value given as BackUpAddress.
        /// </summary>
        protected BankConfigure bank4Configure = new BankConfigure()
        {
            Name = "Bank4",
            BankNo = 4,
            Address = 48 + 192 + 72 + 168,
            Length = 32,
            BackUpAddress = 512
        };

        /// <summary>
        /// One descriptor per channel, in channel order. Both constructors and the Update methods
        /// index this array with 0 to channelQty-1, so the channel count must not exceed these four
        /// entries.
        /// </summary>
        protected HandleRWContent[] currentPropertyArray = new HandleRWContent[]
        {
            new HandleRWContent()//通道电流配置
             {
             Name=SettingConfig.Get2_4CHSettingValue("CH1_CURRENT", "Name"),
             BankNo=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_CURRENT", "BankNo")),
             Address=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_CURRENT", "Address")),
             Length=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH1_CURRENT", "Length")),
             Type=SettingConfig.Get2_4CHSettingValue("CH1_CURRENT", "Type"),
             ReadOnly=bool.Parse(SettingConfig.Get2_4CHSettingValue("CH1_CURRENT", "ReadOnly"))
             },
              new HandleRWContent()
             {
             Name=SettingConfig.Get2_4CHSettingValue("CH2_CURRENT", "Name"),
             BankNo=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_CURRENT", "BankNo")),
             Address=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_CURRENT", "Address")),
             Length= Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH2_CURRENT", "Length")),
             Type=SettingConfig.Get2_4CHSettingValue("CH2_CURRENT", "Type"),
             ReadOnly=bool.Parse(SettingConfig.Get2_4CHSettingValue("CH2_CURRENT", "ReadOnly"))
             },
              new HandleRWContent()
             {
             Name=SettingConfig.Get2_4CHSettingValue("CH3_CURRENT", "Name"),
             BankNo=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH3_CURRENT", "BankNo")),
             Address=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH3_CURRENT", "Address")),
             Length=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH3_CURRENT", "Length")),
             Type=SettingConfig.Get2_4CHSettingValue("CH3_CURRENT", "Type"),
             ReadOnly=bool.Parse(SettingConfig.Get2_4CHSettingValue("CH3_CURRENT", "ReadOnly"))
             },
              new HandleRWContent()
             {
             Name=SettingConfig.Get2_4CHSettingValue("CH4_CURRENT", "Name"),
             BankNo=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH4_CURRENT", "BankNo")),
             Address= Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH4_CURRENT", "Address")),
             Length=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("CH4_CURRENT", "Length")),
             Type=SettingConfig.Get2_4CHSettingValue("CH4_CURRENT", "Type"),
             ReadOnly=bool.Parse(SettingConfig.Get2_4CHSettingValue("CH4_CURRENT", "ReadOnly"))
             }
        };

        /// <summary>
        /// Same channel order as currentPropertyArray. Each entry also carries a BitIndex, because
        /// the RWBankInfo constructor reads these settings as single bits rather than whole bytes.
        /// </summary>
        protected HandleRWContent[] soloChSettingPropertyArray = new HandleRWContent[]//复用通道配置
        {
            new HandleRWContent()
            {
                Name=SettingConfig.Get2_4CHSettingValue("SOLO_CH1_Enable", "Name"),
                BankNo=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH1_Enable", "BankNo")),
                Address=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH1_Enable", "Address")),
                Length=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH1_Enable", "Length")),
                Type=SettingConfig.Get2_4CHSettingValue("SOLO_CH1_Enable", "Type"),
                BitIndex=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH1_Enable", "BitIndex")),
                ReadOnly=bool.Parse(SettingConfig.Get2_4CHSettingValue("SOLO_CH1_Enable", "ReadOnly"))
            },
            new HandleRWContent()
            {
                Name=SettingConfig.Get2_4CHSettingValue("SOLO_CH2_Enable", "Name"),
                BankNo=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH2_Enable", "BankNo")),
                Address=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH2_Enable", "Address")),
                Length=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH2_Enable", "Length")),
                Type=SettingConfig.Get2_4CHSettingValue("SOLO_CH2_Enable", "Type"),
                BitIndex=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH2_Enable", "BitIndex")),
                ReadOnly=bool.Parse(SettingConfig.Get2_4CHSettingValue("SOLO_CH2_Enable", "ReadOnly"))
            },
            new HandleRWContent()
            {
                Name=SettingConfig.Get2_4CHSettingValue("SOLO_CH3_Enable", "Name"),
                BankNo=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH3_Enable", "BankNo")),
                Address=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH3_Enable", "Address")),
                Length=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH3_Enable", "Length")),
                Type=SettingConfig.Get2_4CHSettingValue("SOLO_CH3_Enable", "Type"),
                BitIndex=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH3_Enable", "BitIndex")),
                ReadOnly=bool.Parse(SettingConfig.Get2_4CHSettingValue("SOLO_CH3_Enable", "ReadOnly"))
            },
            new HandleRWContent()
            {
                Name=SettingConfig.Get2_4CHSettingValue("SOLO_CH4_Enable", "Name"),
                BankNo=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH4_Enable", "BankNo")),
                Address=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH4_Enable", "Address")),
                Length=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH4_Enable", "Length")),
                Type=SettingConfig.Get2_4CHSettingValue("SOLO_CH4_Enable", "Type"),
                BitIndex=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("SOLO_CH4_Enable", "BitIndex")),
                ReadOnly=bool.Parse(SettingConfig.Get2_4CHSettingValue("SOLO_CH4_Enable", "ReadOnly"))
            }
        };

        /// <summary>
        /// The four CCT descriptors set no ReadOnly, so they keep the HandleRWContent default.
        /// Their Values are parsed with Convert.ToInt32 in InitCCTIcon and InitDimToWarmIcon.
        /// </summary>
        protected HandleRWContent physicalWarmestProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_WARMEST", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_WARMEST", "BankNo")),
            Address= Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_WARMEST", "Address")),
            Length=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_WARMEST", "Length")),
            Type=SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_WARMEST", "Type")
        };

        protected HandleRWContent physicalCoolestProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_COOLEST", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_COOLEST", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_COOLEST", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_COOLEST", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("PHYSICAL_CCT_COOLEST", "Type")
        };

        protected HandleRWContent logicalWarmestProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_WARMEST", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_WARMEST", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_WARMEST", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_WARMEST", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_WARMEST", "Type")
        };

        protected HandleRWContent logicalCoolestProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_COOLEST", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_COOLEST", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_COOLEST", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_COOLEST", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("LOGICAL_CCT_COOLEST", "Type")
        };

        protected HandleRWContent auxOutputProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("AUX_OUTPUT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("AUX_OUTPUT", "BankNo")),
            Address= Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("AUX_OUTPUT", "Address")),
            Length=Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("AUX_OUTPUT", "Length")),
            Type=SettingConfig.Get2_4CHSettingValue("AUX_OUTPUT", "Type")
        };

        protected HandleRWContent ntcProperty = new HandleRWContent()
        {
            Name = SettingConfig.Get2_4CHSettingValue("NTC_VALUE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("NTC_VALUE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("NTC_VALUE", "Address")),
            Length = Convert.ToInt16(SettingConfig.Get2_4CHSettingValue("NTC_VALUE", "Length")),
            Type = SettingConfig.Get2_4CHSettingValue("NTC_VALUE", "Type")
        };

        /// <summary>
        /// Unlike the channel entries, these two descriptors come from the common settings table
        /// rather than the 2/4-channel table.
        /// </summary>
        protected HandleRWContent maxTemperatureProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE","Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE","BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE","Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE","Length")),
            Type = SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE","Type"),
            ReadOnly=bool.Parse(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE","ReadOnly"))
        };

        protected HandleRWContent lightsOnTimeProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Length")),
            Type = SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Type"),
            ReadOnly = bool.Parse(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "ReadOnly"))
        };

        /// <summary>
        /// Decides whether the per-channel solo values are loaded at all. It is copied from the
        /// ConfigureReadWrite in one constructor, derived from the platform design version in the
        /// other, and passed back out by both Generate* methods.
        /// </summary>
        protected bool soloChanDisableConfigurable = false;

        public SettingControl05BanksFor2ChAnd4Ch(ConfigureReadWrite configureReadWrite)
        {
            // These values come by name from the stored configuration. Channel count, currents and
            // limits stay strings here and are converted later by InitCurrent and the Update
            // methods.
            platformDesignVersion.Value = GetConfigureValue(configureReadWrite, "Platform Design Version");
            userDesignVersion.Value = GetConfigureValue(configureReadWrite, "User Design Version");
            driverSerialNumber.Value = GetConfigureValue(configureReadWrite, "Driver Serial Number");
            // firmwareSapNumber is static on SettingControlBase, so this value is shared by every
            // instance. It is assigned before the empty check below, so a throwing call still
            // leaves the shared field holding the null or empty value.
            SettingControlBase.firmwareSapNumber.Value = configureReadWrite.Sap.Value;
            if (string.IsNullOrEmpty(configureReadWrite.Sap.Value))
            {
                throw new Exception("sap number is null");
            }
            SettingControlBase.firmwareVersion.Value = GetConfigureValue(configureReadWrite, SettingControlBase.firmwareVersion.Name);
            maximumPower.Value = GetConfigureValue(configureReadWrite, maximumPower.Name);
            maximumCurrent.Value = GetConfigureValue(configureReadWrite, maximumCurrent.Name);
            minimumCurrent.Value = GetConfigureValue(configureReadWrite, minimumCurrent.Name);
            outputChannelNumber.Value = GetConfigureValue(configureReadWrite, outputChannelNumber.Name);
            soloChanDisableConfigurable = configureReadWrite.SoloChanConfigurable;
            // Convert.ToInt32 returns 0 for a null string and throws on non-numeric text. A count
            // above 4 would index past the four-entry arrays and throw IndexOutOfRangeException.
            int channelNum = Convert.ToInt32(outputChannelNumber.Value);

            identificationCode.Value = GetConfigureValue(configureReadWrite, identificationCode.Name);

            for (int i = 0; i < channelNum; i++)
            {
                currentPropertyArray[i].Value = GetConfigureValue(configureReadWrite, currentPropertyArray[i].Name);
                // Solo values are loaded only when the stored configuration says they are
                // configurable. Otherwise those entries keep whatever Value their initializer gave
                // them.
                if (configureReadWrite.SoloChanConfigurable)
                    soloChSettingPropertyArray[i].Value = GetConfigureValue(configureReadWrite, soloChSettingPropertyArray[i].Name);
            }

            gtin.Value = GetConfigureValue(configureReadWrite, gtin.Name);

            // Init has to come last, because the history panel it builds reads
            // maxTemperatureProperty, lightsOnTimeProperty and gtin, so they must already hold their
            // values.
            Init();
        }

        public SettingControl05BanksFor2ChAnd4Ch(RWBankInfo rwBankInfo)
        {
            // Decodes each header value from its raw bank encoding and stores it as text: BCD for
            // the two design versions, a string for the serial number, and 16-bit words for
            // firmware version, power and current limits.
            platformDesignVersion.Value = rwBankInfo.ReadBCDValue(platformDesignVersion.BankNo, platformDesignVersion.Address).ToString();
            userDesignVersion.Value = rwBankInfo.ReadBCDValue(userDesignVersion.BankNo, userDesignVersion.Address).ToString();
            driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));
            SettingControlBase.firmwareSapNumber.Value = rwBankInfo.ReadStringValue(SettingControlBase.firmwareSapNumber.BankNo, SettingControlBase.firmwareSapNumber.Address, Convert.ToInt32(SettingControlBase.firmwareSapNumber.Length));
            ushort firmwareVersionShort = rwBankInfo.ReadUInt16Value(SettingControlBase.firmwareVersion.BankNo, SettingControlBase.firmwareVersion.Address);
            SettingControlBase.firmwareVersion.Value = firmwareVersionShort.ToString();
            ushort maxPowerShort = rwBankInfo.ReadUInt16Value(maximumPower.BankNo, maximumPower.Address);
            maximumPower.Value = maxPowerShort.ToString();
            ushort maxcurrentShort = rwBankInfo.ReadUInt16Value(maximumCurrent.BankNo, maximumCurrent.Address);
            maximumCurrent.Value = maxcurrentShort.ToString();
            ushort mincurrentShort = rwBankInfo.ReadUInt16Value(minimumCurrent.BankNo, minimumCurrent.Address);
            minimumCurrent.Value = mincurrentShort.ToString();
            // The channel count is a single byte, so up to 255 can be read. Values above 4 make
            // the loop below overrun the four-entry descriptor arrays.
            byte channelQty = rwBankInfo.ReadByteValue(outputChannelNumber.BankNo, outputChannelNumber.Address);
            outputChannelNumber.Value = channelQty.ToString();

            ushort[] currentTempArray = new ushort[(int)channelQty];

            byte idCode = rwBankInfo.ReadByteValue(identificationCode.BankNo, identificationCode.Address);
            identificationCode.Value = idCode.ToString();


            // Parses the BCD-decoded platform design version back into a number to decide
            // solo-channel support.
            ushort pdv = Convert.ToUInt16(platformDesignVersion.Value);
            // True for 21 through 29 and for 31 upward. False for 20 and below and for exactly 30.
            // For example, pdv 25 enables solo values and pdv 30 does not.
            soloChanDisableConfigurable = (pdv > 20 && pdv < 30) || pdv > 30;

            for (int i = 0; i < channelQty; i++)
            {
                currentTempArray[i] = rwBankInfo.ReadUInt16Value(currentPropertyArray[i].BankNo, currentPropertyArray[i].Address);
                currentPropertyArray[i].Value = currentTempArray[i].ToString();
                if (soloChanDisableConfigurable)
                    soloChSettingPropertyArray[i].Value = rwBankInfo.ReadBitValue(soloChSettingPropertyArray[i].BankNo, soloChSettingPropertyArray[i].Address, soloChSettingPropertyArray[i].BitIndex).ToString();
            }

            string maxTempValue = "";
            byte maxTemperatureValue = rwBankInfo.ReadByteValue(maxTemperatureProperty.BankNo, maxTemperatureProperty.Address);
            // The stored byte is a signed two's-complement temperature. Bytes from 0x00 to 0x7F
            // are used as they are. For 0xFF, (0xFF - 1) ^ 0xFF gives 1, so the result is -1. For
            // 0x80 the result is -128.
            if (maxTemperatureValue >= 0x80)
            {
                maxTempValue = (0 - ((maxTemperatureValue - 1) ^ 0xFF)).ToString();
            }
            else
            {
                maxTempValue = maxTemperatureValue.ToString();
            }
            maxTemperatureProperty.Value = maxTempValue;

            // Lights-on time is a big-endian 16-bit value: high byte at Address and low byte at
            // Address + 1. For example, 0x01 and 0x2C give 1 * 256 + 44 = 300. Two 0xFF bytes give
            // 65535, which the history panel shows as no record.
            byte HoundValue = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address);
            byte residualTime = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address + 1);
            int lightOnTimeValue = HoundValue * 256 + residualTime;
            lightsOnTimeProperty.Value = lightOnTimeValue.ToString();

            // Six GTIN bytes are folded big-endian into a long by shifting left 8 bits before each
            // add. For example, bytes 00 00 00 00 01 02 give 258. At most 48 bits are used, so the
            // long cannot overflow. HoundValue is reused here only as a scratch byte.
            long GTINValue = 0;
            for (int i = 0; i < 6; i++)
            {
                GTINValue = GTINValue << 8;
                HoundValue = rwBankInfo.ReadByteValue(gtin.BankNo, gtin.Address + i);
                GTINValue += HoundValue;
            }
            gtin.Value = GTINValue.ToString();
            // As in the other constructor, Init runs after the history values are set, because it
            // reads them.
            Init();
        }

        protected void Init()
        {
            // Replaces GeneralSettingCollection with an empty dictionary. EnableAux adds into it
            // with Dictionary.Add, so it must run after Init, and running it twice without a new
            // Init throws on the duplicate key.
            this.GeneralSettingCollection = new Dictionary<string, ControlCollection>();

            SetHistoryInformationIcon();

        }

        /// <summary>
        /// Gathers the per-channel currents and the min/max limits for the current editor.
        /// outputChannelNumber, maximumCurrent and minimumCurrent must hold numeric strings, or the conversions throw.
        /// </summary>
        protected void InitCurrent()
        {
            // Convert.ToUInt16 throws if the stored limits are negative or larger than 65535.
            int channelQty = Convert.ToInt32(outputChannelNumber.Value);
            ushort maxCurrent = Convert.ToUInt16(maximumCurrent.Value);
            ushort minCurrent = Convert.ToUInt16(minimumCurrent.Value);
            // The array is sized to all four descriptors rather than the channel count. With
            // channelQty 2 and currents 350 and 500 it becomes [350, 500, 0, 0].
            ushort[] currentArray = new ushort[currentPropertyArray.Length];
            for (int i = 0; i < channelQty; i++)
            {
                currentArray[i] = Convert.ToUInt16(currentPropertyArray[i].Value);
            }
            SetCurrentPropertyIcon(channelQty, maxCurrent, minCurrent, currentArray);
        }

        /// <summary>
        /// Rebuilds HistoryInformationCollection from scratch on every call, so repeated calls do
        /// not hit duplicate keys. Each of the three entries gets a text control whose box is then
        /// disabled, making the panel display-only.
        /// </summary>
        public void SetHistoryInformationIcon()//设置元件历史信息
        {
            this.HistoryInformationCollection = new Dictionary<string, ControlCollection>();

            // The 80 and -40 bounds are passed as strings to the control parameter. Whether they
            // are enforced is up to the text control, since the box is disabled below.
            var tB = new TextControlParamter()//历史最高温度
            {
                Value = maxTemperatureProperty.Value,
                MaxValue = Convert.ToInt32(80).ToString(),
                MinValue = Convert.ToInt32(-40).ToString(),
                KeyName = "Maximum Temperature",
                DisplayLabel = "Maximum Temperature",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "℃",
            };
            Ellatro.TouchSetting.Control.TextControl textBox = null;
            ControlCollection textBoxCollection = CreatTextControlCollection(tB, out textBox);
            this.HistoryInformationCollection.Add("Maximum Temperature", textBoxCollection);
            // The out parameter is only assigned by CreatTextControlCollection. Disabling it here
            // assumes that call always returns a control.
            textBox.valueTextBox.IsEnabled = false;

            tB = new TextControlParamter()//历史点灯时间
            {
                Value = lightsOnTimeProperty.Value,
                MaxValue = Convert.ToInt32(65534).ToString(),
                MinValue = Convert.ToInt32(-1).ToString(),
                KeyName = "Lights On Time",
                DisplayLabel = "Lights On Time",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "Hours",
            };
            // 65535 is the value decoded when both lights-on bytes read 0xFF. It is replaced by a
            // readable text and the Hours unit is dropped so it is not shown after that text.
            if (tB.Value == "65535")//  history lighting time 0xffff 
            {
                tB.Value = "No record (0xFFFF)";
                tB.Unit = "";
            }
            Ellatro.TouchSetting.Control.TextControl textBox1 = null;
            ControlCollection textBoxCollection1 = CreatTextControlCollection(tB, out textBox1);
            this.HistoryInformationCollection.Add("Lights On Time", textBoxCollection1);
            textBox1.valueTextBox.IsEnabled = false;

            // The GTIN entry sets no MaxValue or MinValue, unlike the two numeric entries above.
            tB = new TextControlParamter()//历史GTIN
            {
                Value = gtin.Value,
                KeyName = "GTIN",
                DisplayLabel = "GTIN",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "",
            };
            Ellatro.TouchSetting.Control.TextControl textBox2 = null;
            ControlCollection textBoxCollection2 = CreatTextControlCollection(tB, out textBox2);
            this.HistoryInformationCollection.Add("GTIN", textBoxCollection2);
            textBox2.valueTextBox.IsEnabled = false;
        }

        /// <summary>
        /// Picks the CCT axis range and hands it to SetCCTPropertyIcon with the four parsed CCT
        /// values. The range is 1500–3200 by default and 1500–6500 when isTuableWhite is true.
        /// Convert.ToInt32 returns 0 for a null Value and throws on non-numeric text.
        /// </summary>
        protected void InitCCTIcon(int selectIndex, bool isTuableWhite)
        {
            int physicalWarmest = Convert.ToInt32(physicalWarmestProperty.Value);
            int physicalCoolest = Convert.ToInt32(physicalCoolestProperty.Value);
            int logicalWarmest = Convert.ToInt32(logicalWarmestProperty.Value);
            int logicalCoolest = Convert.ToInt32(logicalCoolestProperty.Value);
            int x_warmestCCT = 1500;
            int x_coolestCCT = 3200;
            if (isTuableWhite)
            {
                x_coolestCCT = 6500;
            }
            SetCCTPropertyIcon(x_warmestCCT, x_coolestCCT, physicalWarmest, physicalCoolest, logicalWarmest, logicalCoolest, selectIndex);
        }

        /// <summary>
        /// Same parsing as InitCCTIcon, but the axis is always 1500–3200 and the result goes to
        /// SetDimToWarmPropertyIcon.
        /// </summary>
        protected void InitDimToWarmIcon(int selectIndex)
        {
            int physicalWarmest = Convert.ToInt32(physicalWarmestProperty.Value);
            int physicalCoolest = Convert.ToInt32(physicalCoolestProperty.Value);
            int logicalWarmest = Convert.ToInt32(logicalWarmestProperty.Value);
            int logicalCoolest = Convert.ToInt32(logicalCoolestProperty.Value);
            int x_warmestCCT = 1500;
            int x_coolestCCT = 3200;
            SetDimToWarmPropertyIcon(x_warmestCCT, x_coolestCCT, physicalWarmest, physicalCoolest, logicalWarmest, logicalCoolest, selectIndex);
        }

        /// <summary>
        /// Builds one combo box per channel, grouped under "Channel Setting" in the
        /// SelectSettingCollection entry for selectIndex. A second call for the same selectIndex
        /// throws on the duplicate key.
        /// </summary>
        protected void SetChannelSettingIconInLine(int selectIndex, Dictionary<string, string> channelSettingCollection)                 // 设置复用通道通断
        {
            int channelQty = Convert.ToInt32(outputChannelNumber.Value);

            ControlCollection channelEnable = new ControlCollection(Visibility.Visible);
            channelEnable.displayLabel = "Channel Setting";
            channelEnable.SettingCollection = new Dictionary<string, UserControl>();
            for (int i = 0; i < channelQty; i++)
            {
                // The stored text is parsed as base 16 and only the low four bits are kept. For
                // example, "1" gives 1, "A" gives 10 and "13" gives 0x13 & 0xF = 3. The result is
                // used directly as the combo index, so it must be a valid position in
                // channelSettingCollection.
                int b = Convert.ToUInt16(soloChSettingPropertyArray[i].Value, 16)&0xF;//如果设置里含有复用通道则设置0xF的bit0-bit3

                ComboControlVM chanVM = new ComboControlVM() { SELECT_INDEX = b };
                Ellatro.TouchSetting.Control.ComboControl channelEnabled = new Ellatro.TouchSetting.Control.ComboControl()
                {
                    SelectedIndex = b,
                    DisplayContent = "Ch" + (i + 1),
                    ItemsSource = channelSettingCollection,
                    DataContext = chanVM
                };
                // The two-way binding keeps chanVM.SELECT_INDEX equal to the combo's selection,
                // which is what ChannelSetting_SelectionChanged reads.
                Binding channelbinding = new Binding("SELECT_INDEX") { Source = chanVM, Mode = BindingMode.TwoWay, ValidatesOnDataErrors = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                channelEnabled.SetBinding(Ellatro.TouchSetting.Control.ComboControl.SelectedIndexProperty, channelbinding);
                // Registering the view model under the property name is how
                // ChannelSetting_SelectionChanged finds it again through GetUserControlVM.
                channelEnable.ControlVMArray.Add(soloChSettingPropertyArray[i].Name, chanVM);
                channelEnable.SettingCollection.Add(soloChSettingPropertyArray[i].Name, channelEnabled);
                channelEnabled.SelectionChanged += new SelectionChangedEventHandler(this.ChannelSetting_SelectionChanged);
            }
            this.SelectSettingCollection[selectIndex].Add("Channel Setting", channelEnable);
        }

        /// <summary>
        /// Re-checks every channel, not only the sender, whenever any channel combo changes. Each
        /// combo at index 0 disables its current editor and any other index enables it.
        /// </summary>
        protected void ChannelSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)//通道只有一个发生了变化，改变其他节点的状态
        {
            int channelQty = Convert.ToInt32(outputChannelNumber.Value);
            for (int i = 0; i < channelQty; i++)
            {
                ComboControlVM channelEnabled = (ComboControlVM)GetUserControlVM(soloChSettingPropertyArray[i].Name);
                // Pairs channel i with the i-th value of CurrentControlCollection. The current
                // controls must therefore be added in channel order, and there must be at least
                // channelQty of them.
                CurrentControl currentControl = this.CurrentControlCollection.Values.ToList()[i];
                int index = channelEnabled.SELECT_INDEX;
                if (index == 0)//如果“Not available”禁用current control
                    currentControl.IsEnabled = false;
                else
                    currentControl.IsEnabled = true;
            }

        }

        /// <summary>
        /// Packs the current editor state for writing. Currents come from currentVMArray through
        /// the list-taking UpdateCurrentProperty, which throws ArgumentException if any channel is
        /// outside the limits. Entries are collected in a local list in the order platform,
        /// currents, driver.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            HandleRWContent handleRWContent = SettingControlBase.firmwareSapNumber;
            string driverType = GetDriverTypeByDimmingStrategy().ToString();
            List<HandleRWContent> readWriteArray = new List<HandleRWContent>();

            AddPlatformWriteContent(readWriteArray);
            UpdateCurrentProperty(readWriteArray);
            AddDriverWriteContent(readWriteArray);

            // The banks are listed in bank-number order, 0 to 4.
            List<BankConfigure> bankList = new List<BankConfigure>();
            bankList.Add(bank0Configure);
            bankList.Add(bank1Configure);
            bankList.Add(bank2Configure);
            bankList.Add(bank3Configure);
            bankList.Add(bank4Configure);

            configureReadWrite.BankConfigureArray = bankList;
            // Sap is the shared static firmwareSapNumber descriptor itself, not a new one, so it
            // carries whatever Value was last assigned to it by any instance.
            configureReadWrite.Sap = handleRWContent;
            configureReadWrite.DriverTypeByDimmingStrategy = driverType;
            configureReadWrite.WriteReadArray = readWriteArray;
            configureReadWrite.SoloChanConfigurable = soloChanDisableConfigurable;
            return configureReadWrite;
        }

        /// <summary>
        /// Like GenerateWriteArray, but it fills the instance ReadWriteArray, which is reset at the
        /// start of every call. Currents are checked against the stored currentPropertyArray values
        /// through the overridable parameterless UpdateCurrentProperty.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            HandleRWContent handleRWContent = SettingControlBase.firmwareSapNumber;
            string driverType = GetDriverTypeByDimmingStrategy().ToString();
            this.ReadWriteArray = new List<HandleRWContent>();

            AddPlatformWriteContent();
            UpdateCurrentProperty();
            AddDriverWriteContentFromReadSetting();

            List<BankConfigure> bankList = new List<BankConfigure>();
            bankList.Add(bank0Configure);
            bankList.Add(bank1Configure);
            bankList.Add(bank2Configure);
            bankList.Add(bank3Configure);
            bankList.Add(bank4Configure);

            configureReadWrite.BankConfigureArray = bankList;
            configureReadWrite.Sap = handleRWContent;
            configureReadWrite.DriverTypeByDimmingStrategy = driverType;
            configureReadWrite.WriteReadArray = this.ReadWriteArray;
            configureReadWrite.SoloChanConfigurable = soloChanDisableConfigurable;
            return configureReadWrite;
        }

        protected void UpdateCurrentProperty(List<HandleRWContent> handleRWContentArray)
        {
            int channelQty = Convert.ToInt32(outputChannelNumber.Value);

            for (int i = 0; i < channelQty; i++)
            {
                // Each channel current must lie within [min, max] inclusive, using the limits read
                // into minimumCurrent and maximumCurrent. One channel out of range throws before anything else is added, so
                // no partial current set is produced for this request.
                if (currentVMArray[i].CURRENT < Convert.ToUInt16(minimumCurrent.Value) || currentVMArray[i].CURRENT > Convert.ToUInt16(maximumCurrent.Value))
                {
                    throw new ArgumentException("\r\nChannel " + (i + 1) + " current should between " + Convert.ToUInt16(minimumCurrent.Value) + " and " + Convert.ToUInt16(maximumCurrent.Value) + ".");
                }
                // The accepted editor value is copied back into the descriptor so later reads and
                // the written entry agree. For example, with limits 100 and 700, a CURRENT of 750
                // throws "Channel 1 current should between 100 and 700." and 600 is stored as
                // "600".
                currentPropertyArray[i].Value = currentVMArray[i].CURRENT.ToString();
                AddWriteArray(handleRWContentArray, currentPropertyArray[i]);
            }
        }

        protected virtual void UpdateCurrentProperty()
        {
            int channelQty = Convert.ToInt32(outputChannelNumber.Value);

            for (int i = 0; i < channelQty; i++)
            {
                // Compares as Int16, so a stored current or limit above 32767 makes
                // Convert.ToInt16 throw OverflowException before the range check itself.
                if (Convert.ToInt16(currentPropertyArray[i].Value) < Convert.ToInt16(minimumCurrent.Value) || Convert.ToInt16(currentPropertyArray[i].Value) > Convert.ToInt16(maximumCurrent.Value))
                {
                    throw new ArgumentException("\r\nChannel " + (i + 1) + " current should between " + minimumCurrent.Value + " and " + maximumCurrent.Value);
                }
                AddWriteArray(ReadWriteArray, currentPropertyArray[i]);
            }
        }

        /// <summary>
        /// Builds the AUX Power combo from the stored value, clamped to 0 or 1. For example, 0
        /// stays 0 and 5 becomes 1. Convert.ToByte throws on text that is not a number from 0 to
        /// 255.
        /// </summary>
        protected void EnableAux()
        {
            byte temp = Convert.ToByte(auxOutputProperty.Value);
            temp = temp > (byte)1 ? (byte)1 : temp;
            ComboControlParamter auxCBCParamter = new ComboControlParamter
            {
                Select = temp,
                DriverCollection = auxEnableDesc,
                KeyName = auxOutputProperty.Name,
                DisplayLabel = "AUX Power"
            };
            Ellatro.TouchSetting.Control.ComboControl auxComboBox = null;
            ControlCollection SettingCC = CreatComboControlCollection(auxCBCParamter, out auxComboBox);
            this.GeneralSettingCollection.Add(auxOutputProperty.Name, SettingCC);
        }

        public override string GetDriverVersion()
        {
            // The high byte is printed as the major number and the low byte as a two-digit minor
            // number. For example, 0x0105 (261) gives "1.05" and 0x0A14 gives "10.20".
            ushort versionShort = Convert.ToUInt16(SettingControlBase.firmwareVersion.Value);
            return ((versionShort & 0xFF00) >> 8) + "." + (versionShort & 0x00FF).ToString("D2");
        }

        public override string GetSerialNumber()
        {
            return this.driverSerialNumber.Value;
        }
    }
}
