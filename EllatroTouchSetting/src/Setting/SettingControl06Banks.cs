/*
 * Builds a settings model for a driver whose memory is split into six banks, filling its values
 * either from a saved ConfigureReadWrite or straight from raw bank data through RWBankInfo. The
 * raw-data path decodes BCD versions, 16-bit words, a signed temperature byte, a two-byte counter
 * and a six-byte GTIN into decimal strings. Both constructors end in Init, which builds the
 * read-only history controls from the values just loaded. For writing, GenerateWriteArray takes
 * channel currents from the UI view models, and GenerateWriteArrayFromSettingControl takes them
 * from stored property values. Each of the two packs the write list, the six bank layouts, the SAP
 * property and the solo-channel flag into a new ConfigureReadWrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellatro.TouchSetting.Help;
using Ellatro.TouchSetting.Control;
using System.Windows.Controls;
using NfcReadWrite.NfcHandle;
using NfcReadWrite.JsonConfigure;

namespace Ellatro.TouchSetting.Setting
{
	/// <summary>
	/// Instance field initializers run before either constructor body, and they read SettingConfig
	/// entries and parse them with Convert and Boolean.Parse. A missing or non-numeric entry
	/// therefore throws while the object is still being created.
	/// </summary>
	public class SettingControl06Banks : SettingControlBase
	{
		#region property
		// 6 Banks Definition
		protected int DisplayMode { get; set; }

		/// <summary>
		/// Reads the SAP string from the given bank data, using the bank, address and length held
		/// in firmwareSapNumber. Length is converted to int for ReadStringValue.
		/// </summary>
		public override string GetSapNumber(RWBankInfo bankInfo)
		{
			return bankInfo.ReadStringValue(firmwareSapNumber.BankNo, firmwareSapNumber.Address, Convert.ToInt32(firmwareSapNumber.Length));
		}

		/// <summary>
		/// The six bank layouts sit end to end: 0+48=48, 48+192=240, 240+48=288, 288+160=448,
		/// 448+48=496 and 496+32=528. Changing one length means shifting every later Address.
		/// </summary>
		protected BankConfigure bank0Configure = new BankConfigure
		{
			Name = "Bank0",
			BankNo = 0,
			Address = 0,
			Length = 48,
		};

		protected BankConfigure bank1Configure = new BankConfigure
		{
			Name = "Bank1",
			BankNo = 1,
			Address = 48,
			Length = 192
		};

		protected BankConfigure bank2Configure = new BankConfigure
		{
			Name = "Bank2",
			BankNo = 2,
			Address = 240,
			Length = 48,
		};

		protected BankConfigure bank3Configure = new BankConfigure
		{
			Name = "Bank3",
			BankNo = 3,
			Address = 288,
			Length = 160
		};

		protected BankConfigure bank4Configure = new BankConfigure
		{
			Name = "Bank4",
			BankNo = 4,
			Address = 448,
			Length = 48
		};

		/// <summary>
		/// This is the only bank with a BackUpAddress. Its value, 528, is the first byte after this
		/// bank's 32 bytes (496+32).
		/// </summary>
		protected BankConfigure bank5Configure = new BankConfigure
		{
			Name = "Bank5",
			BankNo = 5,
			Address = 496,
			Length = 32,
			BackUpAddress = 528,
		};

		

		// Configuration of Current
		protected HandleRWContent[] channelCurrentPropertyArray = new HandleRWContent[] 
		{
			new HandleRWContent
			{
				// Index 0 holds channel 1 and index 1 holds channel 2. The constructors and the
				// current methods index this array from 0 up to the channel count, so that count
				// must not exceed the array's two entries.
				Name = SettingConfig.GetCommonSettingValue("CH1_CURRENT", "Name"),
				BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH1_CURRENT", "BankNo")),
				Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH1_CURRENT", "Address")),
				Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH1_CURRENT", "Length")),
				Type = SettingConfig.GetCommonSettingValue("CH1_CURRENT", "Type"),
				ReadOnly = Boolean.Parse(SettingConfig.GetCommonSettingValue("CH1_CURRENT", "ReadOnly"))
			},
			new HandleRWContent
			{
				Name = SettingConfig.GetCommonSettingValue("CH2_CURRENT", "Name"),
				
				BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH2_CURRENT", "BankNo")),
				Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH2_CURRENT", "Address")),
				Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("CH2_CURRENT", "Length")),		
				Type = SettingConfig.GetCommonSettingValue("CH2_CURRENT", "Type"),		
				ReadOnly = Boolean.Parse(SettingConfig.GetCommonSettingValue("CH2_CURRENT", "ReadOnly"))
			}
		};

		// Configuration of CCT -- Not tuable White
		protected HandleRWContent physicalWarmestProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "Address")),
			Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "Length")),
			Type = SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_WARMEST", "Type")
		};

		/// <summary>
		/// The four CCT properties carry no ReadOnly entry. InitCCTIcon and InitDimToWarmIcon parse
		/// their Value strings as int.
		/// </summary>
		protected HandleRWContent physicalCoolestProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "Address")),
			Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "Length")),
			Type = SettingConfig.GetCommonSettingValue("PHYSICAL_CCT_COOLEST", "Type")
		};

		protected HandleRWContent logicalWarmestProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "Address")),
			Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "Length")),
			Type = SettingConfig.GetCommonSettingValue("LOGICAL_CCT_WARMEST", "Type")
		};

		protected HandleRWContent logicalCoolestProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "Address")),
			Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "Length")),
			Type = SettingConfig.GetCommonSettingValue("LOGICAL_CCT_COOLEST", "Type")
		};
		

		// Configuration of AUX Power
		protected HandleRWContent auxOutputProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Address")),
			Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Length")),
			Type = SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Type")
		};

		/// <summary>
		/// The bank-data constructor decodes this property's byte as a signed value.
		/// SetHistoryInformationIcon then shows it in a disabled text box.
		/// </summary>
		protected HandleRWContent maxTemperatureProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Address")),
			Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Length")),
			Type = SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "Type"),
			ReadOnly = Boolean.Parse(SettingConfig.GetCommonSettingValue("MAX_TEMPERATURE", "ReadOnly"))
		};

		/// <summary>
		/// Spans two bytes, Address and Address+1. The bank-data constructor reads the high byte
		/// first.
		/// </summary>
		protected HandleRWContent lightsOnTimeProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Address")),
			Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Length")),
			Type = SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "Type"),
			ReadOnly = Boolean.Parse(SettingConfig.GetCommonSettingValue("LIGHTS_ON_TIME", "ReadOnly"))
		};


		// Configuration of solo channel enable/disable
		protected bool soloChanDisableConfigurable = false;
		/// <summary>
		/// Uses BitIndex rather than Length, because the value is a single bit read with
		/// ReadBitValue. It is loaded only when soloChanDisableConfigurable is true.
		/// </summary>
		protected HandleRWContent soloCh1EnableProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "Address")),
			BitIndex = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "BitIndex")),
			Type = SettingConfig.GetCommonSettingValue("SOLO_CH1_Enable", "Type")
		};
		protected HandleRWContent soloCh2EnableProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "Address")),
			BitIndex = Convert.ToInt16(SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "BitIndex")),
			Type = SettingConfig.GetCommonSettingValue("SOLO_CH2_Enable", "Type")
		};


		// Configureation for DALI and PWM function
		protected HandleRWContent powerOnTcProgerty = new HandleRWContent
		{
			Name = SettingConfig.GetDaliSettingValue("POWER_ON_TC", "Name"),
			BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_TC", "BankNo")),
			Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_TC", "Address")),
			Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_TC", "Length")),
			Type = SettingConfig.GetDaliSettingValue("POWER_ON_TC", "Type"),
			ReadOnly = Boolean.Parse(SettingConfig.GetDaliSettingValue("POWER_ON_TC", "ReadOnly"))
		};

		/// <summary>
		/// The DALI and PWM properties come from the DALI section of SettingConfig instead of the
		/// common one. Their numbers are parsed as UInt16, except for PWM_ENABLE, which is parsed
		/// as Int16.
		/// </summary>
		protected HandleRWContent powerOnLevelProperty = new HandleRWContent
		{
			Name = SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Name"),
			BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "BankNo")),
			Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Address")),
			Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Length")),
			Type = SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "Type"),
			ReadOnly = Boolean.Parse(SettingConfig.GetDaliSettingValue("POWER_ON_LEVEL", "ReadOnly"))
		};

		protected HandleRWContent systemFailureTcProperty = new HandleRWContent
		{
			Name = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "Name"),
			BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "BankNo")),
			Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "Address")),
			Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "Length")),
			Type = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "Type"),
			ReadOnly = Boolean.Parse(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_TC", "ReadOnly"))
		};

		protected HandleRWContent systemFailureLevelProperty = new HandleRWContent
		{
			Name = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Name"),
			BankNo = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "BankNo")),
			Address = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Address")),
			Length = Convert.ToUInt16(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Length")),
			Type = SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "Type"),
			ReadOnly = Boolean.Parse(SettingConfig.GetDaliSettingValue("SYSTEM_FAILURE_LEVEL", "ReadOnly"))
		};

		protected HandleRWContent pwmEnableProperty = new HandleRWContent()
		{
			Name = SettingConfig.GetDaliSettingValue("PWM_ENABLE", "Name"),
			BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("PWM_ENABLE", "BankNo")),
			Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("PWM_ENABLE", "Address")),
			Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("PWM_ENABLE", "Length")),
			Type = SettingConfig.GetDaliSettingValue("PWM_ENABLE", "Type"),
			ReadOnly = Boolean.Parse(SettingConfig.GetDaliSettingValue("PWM_ENABLE", "ReadOnly"))
		};
		#endregion

		#region constructors

		/// <summary>
		/// Restores the settings from a saved configuration, looking each value up by property name
		/// through GetConfigureValue rather than reading bank memory.
		/// </summary>
		public SettingControl06Banks(ConfigureReadWrite configureReadWrite)
		{
			// Driver Information
			// Get Platform&User Version from configureReadWrite
			platformDesignVersion.Value = GetConfigureValue(configureReadWrite, "Platform Design Version");

			userDesignVersion.Value = GetConfigureValue(configureReadWrite, "User Design Version");

			driverSerialNumber.Value = GetConfigureValue(configureReadWrite, "Driver Serial Number");

			// Get Sap Number from configureReadWrite
			firmwareSapNumber.Value = configureReadWrite.Sap.Value;

			// firmwareSapNumber is assigned before this check, but a null or empty SAP throws a
			// plain Exception, so the constructor never finishes.
			if (string.IsNullOrEmpty(configureReadWrite.Sap.Value))
			{
				throw new Exception("sap number is null");
			}

			// Get FW Version from configureReadWrite
			firmwareVersion.Value = GetConfigureValue(configureReadWrite, firmwareVersion.Name);

			// Dimming Parameter

			// Get Current Resolution from configureReadWrite
			maximumPower.Value = GetConfigureValue(configureReadWrite, maximumPower.Name);

			// Get Max Current from configureReadWrite
			maximumCurrent.Value = GetConfigureValue(configureReadWrite, maximumCurrent.Name);

			// Get Min Current from configureReadWrite
			minimumCurrent.Value = GetConfigureValue(configureReadWrite, minimumCurrent.Name);

			// Get Number of channels from configureReadWrite
			outputChannelNumber.Value = GetConfigureValue(configureReadWrite, outputChannelNumber.Name);

			// The channel count arrives as a string. A non-numeric value throws FormatException
			// here.
			int channelNumber = Convert.ToInt32(outputChannelNumber.Value);
			ushort[] currentArray = new ushort[channelCurrentPropertyArray.Length];

			// Only the first channelNumber entries get a value. Any remaining entry keeps whatever
			// its initializer left.
			for (int i = 0; i < channelNumber; i++)
			{
				// Get Channel # Current from configureReadWrite
				channelCurrentPropertyArray[i].Value = GetConfigureValue(configureReadWrite, channelCurrentPropertyArray[i].Name);
			}

			// Get GTIN from configureReadWrite
			gtin.Value = GetConfigureValue(configureReadWrite, gtin.Name);

			#region ** Advanced Settings **
			// The solo-channel flag is copied from the saved configuration rather than derived
			// from the platform version. Both solo values are read only when it is set.
			soloChanDisableConfigurable = configureReadWrite.SoloChanConfigurable;
			if (configureReadWrite.SoloChanConfigurable)
			{
				// Get Solo Channel #1 ENABLE/DISABLE from configureReadWrite
				soloCh1EnableProperty.Value = GetConfigureValue(configureReadWrite, soloCh1EnableProperty.Name);

				// Get Solo Channel #2 ENABLE/DISABLE from configureReadWrite
				soloCh2EnableProperty.Value = GetConfigureValue(configureReadWrite, soloCh2EnableProperty.Name);
			}

			#endregion
			// Must run last, because SetHistoryInformationIcon reads maxTemperatureProperty,
			// lightsOnTimeProperty and gtin.
			Init();
		}

		/// <summary>
		/// Decodes each setting from raw bank memory and stores it as a decimal string, so the rest
		/// of the class handles both construction paths the same way.
		/// </summary>
		public SettingControl06Banks(RWBankInfo rwBankInfo)
		{
			// Driver Information
			// Get Platform&User Version from rwBankInfo
			platformDesignVersion.Value = rwBankInfo.ReadBCDValue(platformDesignVersion.BankNo, platformDesignVersion.Address).ToString();
			userDesignVersion.Value = rwBankInfo.ReadBCDValue(userDesignVersion.BankNo, userDesignVersion.Address).ToString();

			// Get Serial Number from rwBankInfo
			driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));

			// Get Sap Number from rwBankInfo
			firmwareSapNumber.Value = rwBankInfo.ReadStringValue(firmwareSapNumber.BankNo, firmwareSapNumber.Address, Convert.ToInt32(firmwareSapNumber.Length));

			// Get FW Version from rwBankInfo
			ushort firmwareVersionData = rwBankInfo.ReadUInt16Value(firmwareVersion.BankNo, firmwareVersion.Address);
			// Stores the raw 16-bit word in decimal; GetDriverVersion later splits it into high
			// and low bytes. For example, 0x0205 is stored as "517".
			firmwareVersion.Value = firmwareVersionData.ToString();

			// Dimming Parameter

			// Get Current Resolution from rwBankInfo
			ushort currentResolutionPropertyData = rwBankInfo.ReadUInt16Value(maximumPower.BankNo, maximumPower.Address);
			maximumPower.Value = currentResolutionPropertyData.ToString();

			// Get Max Current from rwBankInfo
			ushort maxCurrentPropertyData = rwBankInfo.ReadUInt16Value(maximumCurrent.BankNo, maximumCurrent.Address);
			maximumCurrent.Value = maxCurrentPropertyData.ToString();

			// Get Min Current from rwBankInfo
			ushort minCurrentPropertyData = rwBankInfo.ReadUInt16Value(minimumCurrent.BankNo, minimumCurrent.Address);
			minimumCurrent.Value = minCurrentPropertyData.ToString();

			// Get Number of channels from rwBankInfo
			byte numberOfChannelsPropertyData = rwBankInfo.ReadByteValue(outputChannelNumber.BankNo, outputChannelNumber.Address);
			// The channel count is a single byte. It bounds the current loop below and is reparsed
			// wherever outputChannelNumber.Value is used.
			outputChannelNumber.Value = numberOfChannelsPropertyData.ToString();

			// Get Channel # Current from rwBankInfo
			ushort[] currentArray = new ushort[channelCurrentPropertyArray.Length];
			// The loop bound comes straight from memory. A stored count above the two entries of
			// channelCurrentPropertyArray and currentArray would index past their end.
			for (int i = 0; i < numberOfChannelsPropertyData; i++)
			{
				currentArray[i] = rwBankInfo.ReadUInt16Value(channelCurrentPropertyArray[i].BankNo, channelCurrentPropertyArray[i].Address);
				channelCurrentPropertyArray[i].Value = currentArray[i].ToString();
			}

			// Get Max Temperature from rwBankInfo
			string maximumTemperature = "";
			byte maximumTemperatureVal = rwBankInfo.ReadByteValue(maxTemperatureProperty.BankNo, maxTemperatureProperty.Address);
			// Treats the byte as two's complement: values 0–127 are shown as they are, and 128–255
			// are negated magnitudes.
			if (maximumTemperatureVal >= 128)
			{
				// Undoes two's complement by subtracting one and inverting the bits. For example,
				// 0xF6 (246) gives 245 ^ 0xFF = 10, shown as "-10", and 128 gives 127 ^ 255 = 128,
				// shown as "-128".
				maximumTemperature = "-" + ((maximumTemperatureVal - 1) ^ 0xFF).ToString();
			}
			else
			{
				maximumTemperature = maximumTemperatureVal.ToString();
			}
			maxTemperatureProperty.Value = maximumTemperature;

			// Get Lights On Time from rwBankInfo
			string lightsOnTime = "";
			byte interger = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address);
			byte fractal = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address + 1);
			// Big-endian: the first byte is the high byte. For example, 0x01 and 0x2C give 256 +
			// 44 = 300, and 0xFF and 0xFF give 65535, which SetHistoryInformationIcon shows as no
			// record.
			int lightsOnTimeVal = interger * 256 + fractal;
			lightsOnTimeProperty.Value = lightsOnTimeVal.ToString();

			// Get GTIN from rwBankInfo
			long gtinPropertyData = 0;
			// Packs six bytes big-endian into a long. The maximum is 2^48 − 1 = 281474976710655,
			// so it cannot overflow. The byte variable from the lights-on-time read is reused.
			for (int i = 0; i < 6; i++)
			{
				// The shift comes before the add, so the first byte read ends up as the most
				// significant. For example, bytes 00 00 00 00 01 02 give 258.
				gtinPropertyData <<= 8;
				interger = rwBankInfo.ReadByteValue(gtin.BankNo, gtin.Address + i);
				gtinPropertyData += interger;

			}
			gtin.Value = gtinPropertyData.ToString();

			#region ** Advanced Settings **
			ushort platformVersion = Convert.ToUInt16(platformDesignVersion.Value);
			// Solo-channel control is allowed for platform versions 21–29 and 31 and up. For
			// example, 25 and 31 qualify, while 20 and 30 do not. A version above 65535 makes
			// Convert.ToUInt16 throw.
			soloChanDisableConfigurable = ((platformVersion >= 21 && platformVersion <= 29) || platformVersion > 30);
			if (soloChanDisableConfigurable)
			{
				// Get Solo Channel #1 ENABLE/DISABLE from ruBankInfo
				byte channel1Enable = rwBankInfo.ReadBitValue(soloCh1EnableProperty.BankNo, soloCh1EnableProperty.Address, soloCh1EnableProperty.BitIndex);
				soloCh1EnableProperty.Value = channel1Enable.ToString();

				// Get Solo Channel #2 ENABLE/DISABLE from ruBankInfo
				byte channel2Enable = rwBankInfo.ReadBitValue(soloCh2EnableProperty.BankNo, soloCh2EnableProperty.Address, soloCh2EnableProperty.BitIndex);
				soloCh2EnableProperty.Value = channel2Enable.ToString();
			}
			#endregion
			// As in the other constructor, Init runs only after the history values are loaded.
			Init();
		}
		#endregion

		#region methods

		/// <summary>
		/// Replaces GeneralSettingCollection with an empty dictionary before rebuilding the history
		/// controls. Calling Init again discards any general settings added earlier, such as by
		/// EnableAux.
		/// </summary>
		protected void Init()
		{
			GeneralSettingCollection = new Dictionary<string, ControlCollection>();

			SetHistoryInformationIcon();
		}

		/// <summary>
		/// Parses the stored strings back into numbers for SetCurrentPropertyIcon. Convert.ToUInt16
		/// throws on negative or non-numeric text. Entries of currentArray beyond the channel count
		/// stay 0.
		/// </summary>
		protected void InitCurrent()
		{
			int channelNumber = Convert.ToInt32(outputChannelNumber.Value);
			ushort maxCurrent = Convert.ToUInt16(maximumCurrent.Value);


			ushort minCurrent = Convert.ToUInt16(minimumCurrent.Value);
			ushort[] currentArray = new ushort[channelCurrentPropertyArray.Length];
			for (int i = 0; i < channelNumber; i++)
			{
				currentArray[i] = Convert.ToUInt16(channelCurrentPropertyArray[i].Value);
			}

			SetCurrentPropertyIcon(channelNumber, maxCurrent, minCurrent, currentArray);
		}

		/// <summary>
		/// Recreates HistoryInformationCollection each call, so the three Add calls below never
		/// collide with keys from an earlier call.
		/// </summary>
		public void SetHistoryInformationIcon()
		{
			HistoryInformationCollection = new Dictionary<string, ControlCollection>();

			// Configuration of Maximum Temperature
			TextControl maximumTemperatureTextControl = null;
			// The range −40 to 80 is passed as strings because TextControlParamter takes every
			// bound as text.
			TextControlParamter maximumTemperaturePara = new TextControlParamter
			{
				Value = maxTemperatureProperty.Value,
				MaxValue = Convert.ToInt32(80).ToString(),
				MinValue = Convert.ToInt32(-40).ToString(),
				KeyName = "Maximum Temperature",
				DisplayLabel = "Maximum Temperature",
				DisplayContent = "",
				Check = true,
				type = typeof(string),
				Unit = "℃"
			};

			ControlCollection maximumTemperatureControlCollection = CreatTextControlCollection(maximumTemperaturePara, out maximumTemperatureTextControl);
			HistoryInformationCollection.Add("Maximum Temperature", maximumTemperatureControlCollection);
			// Disabling the text box after creation leaves the value visible but not editable,
			// which makes this collection display-only.
			maximumTemperatureTextControl.valueTextBox.IsEnabled = false;

			// Configuration of Lights On Time
			TextControl lightsOnTimeTextControl = null;
			TextControlParamter lightsOnTimePara = new TextControlParamter
			{
				Value = lightsOnTimeProperty.Value,
				MaxValue = Convert.ToInt32(65534).ToString(),
				MinValue = Convert.ToInt32(-1).ToString(),
				KeyName = "Lights On Time",
				DisplayLabel = "Lights On Time",
				DisplayContent = "",
				Check = true,
				type = typeof(string),
				Unit = "Hours"
			};

			// 65535 is the value the bank constructor produces from two 0xFF bytes. The comparison
			// is on the exact string, so it is replaced with a no-record text and the unit is
			// cleared.
			if (lightsOnTimePara.Value == "65535")
			{
				lightsOnTimePara.Value = "No record (0xFFFF)";
				lightsOnTimePara.Unit = "";
			}
			ControlCollection lightsOnTimeControlCollection = CreatTextControlCollection(lightsOnTimePara, out lightsOnTimeTextControl);
			HistoryInformationCollection.Add("Lights On Time", lightsOnTimeControlCollection);
			lightsOnTimeTextControl.valueTextBox.IsEnabled = false;

			// Configurtation of GTIN
			TextControl gtinTextControl = null;
			// No MaxValue or MinValue is given for the GTIN, unlike the other two history entries.
			TextControlParamter gtinPara = new TextControlParamter
			{
				Value = gtin.Value,
				KeyName = "GTIN",
				DisplayLabel = "GTIN",
				DisplayContent = "",
				Check = true,
				type = typeof(string),
				Unit = ""
			};


			ControlCollection gtinControlCollection = CreatTextControlCollection(gtinPara, out gtinTextControl);
			// Keyed by KeyName, which holds the same "GTIN" text used as the label.
			HistoryInformationCollection.Add(gtinPara.KeyName, gtinControlCollection);
			gtinTextControl.valueTextBox.IsEnabled = false;
		}

		/// <summary>
		/// Parses the four stored CCT strings as int, which throws on non-numeric text. The range
		/// passed on is 1500–6500 for tunable white and 1500–3200 otherwise.
		/// </summary>
		protected void InitCCTIcon(int selectIndex, bool isTuableWhite)
		{
			// Get CCT value from Driver for physical
			int physicalWarmestColor = Convert.ToInt32(physicalWarmestProperty.Value);
			int physicalCoolestColor = Convert.ToInt32(physicalCoolestProperty.Value);

			// Get CCT value from Driver for logical
			int logicalWarmestColor = Convert.ToInt32(logicalWarmestProperty.Value);
			int logicalCoolestColor = Convert.ToInt32(logicalCoolestProperty.Value);

			// Set the currently CCT limitation
			int minCCT = 1500;
			// This starting value is overwritten in both branches below.
			int maxCCT = 3200;
			if (isTuableWhite)
			{
				maxCCT = 6500;
			}
			else
			{
				maxCCT = 3200;
			}
			SetCCTPropertyIcon(minCCT, maxCCT, physicalWarmestColor, physicalCoolestColor, logicalWarmestColor, logicalCoolestColor, selectIndex);

		}

		/// <summary>
		/// Same inputs as InitCCTIcon, but the range is fixed at 1500–3200 and
		/// SetDimToWarmPropertyIcon is called.
		/// </summary>
		protected void InitDimToWarmIcon(int selectIndex)
		{
			// Get CCT value from Driver for physical
			int physicalWarmestColor = Convert.ToInt32(physicalWarmestProperty.Value);
			int physicalCoolestColor = Convert.ToInt32(physicalCoolestProperty.Value);

			// Get CCT value from Driver for logical
			int logicalWarmestColor = Convert.ToInt32(logicalWarmestProperty.Value);
			int logicalCoolestColor = Convert.ToInt32(logicalCoolestProperty.Value);

			// Set the currently CCT limitation
			int minCCT = 1500;
			int maxCCT = 3200;

			SetDimToWarmPropertyIcon(minCCT, maxCCT, physicalWarmestColor, physicalCoolestColor, logicalWarmestColor, logicalCoolestColor, selectIndex);

		}

		/// <summary>
		/// Keeps at least one channel enabled, where index 1 means enabled. If both combos are at
		/// 0, channel 2 is forced to (0+1)&amp;0x01 = 1. Channel 1's current text box and slider
		/// are then enabled only when its own index is 1. The first value in
		/// CurrentControlCollection's enumeration order is treated as channel 1's control.
		/// </summary>
		protected override void SoloChan1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboControlVM soloCh1EnableVM = (ComboControlVM)GetUserControlVM(soloCh1EnableProperty.Name);
			ComboControlVM soloCh2EnableVM = (ComboControlVM)GetUserControlVM(soloCh2EnableProperty.Name);
			if (soloCh1EnableVM.SELECT_INDEX == 0 && soloCh2EnableVM.SELECT_INDEX == 0)
			{
				soloCh2EnableVM.SELECT_INDEX = (Convert.ToByte(soloCh2EnableVM.SELECT_INDEX) + 1) & 0x01;
			}
			CurrentControlCollection.Values.ToList()[0].currentTextBox.IsEnabled = CurrentControlCollection.Values.ToList()[0].currentSlider.IsEnabled = soloCh1EnableVM.SELECT_INDEX == 1;
		}

		/// <summary>
		/// Mirror of SoloChan1_SelectionChanged. If both are at 0, channel 1 is forced back to 1,
		/// and the second current control follows channel 2's index.
		/// </summary>
		protected override void SoloChan2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboControlVM soloCh2EnableVM = (ComboControlVM)GetUserControlVM(soloCh2EnableProperty.Name);
			ComboControlVM soloCh1EnableVM = (ComboControlVM)GetUserControlVM(soloCh1EnableProperty.Name);
			if (soloCh2EnableVM.SELECT_INDEX == 0 && soloCh1EnableVM.SELECT_INDEX == 0)
			{
				soloCh1EnableVM.SELECT_INDEX = (Convert.ToByte(soloCh1EnableVM.SELECT_INDEX) + 1) & 0x01;
			}
			CurrentControlCollection.Values.ToList()[1].currentTextBox.IsEnabled = CurrentControlCollection.Values.ToList()[1].currentSlider.IsEnabled = soloCh2EnableVM.SELECT_INDEX == 1;
		}

		/// <summary>
		/// Runs only when the solo combo is part of the page for selectIndex. Both handlers are
		/// called with null arguments, which they ignore. Channel 1 goes first, so if both were 0,
		/// channel 2 is forced on and then enabled by its own handler.
		/// </summary>
		protected override void InitCurrentIconState(int selectIndex)
		{
			if (IsUserControlVMIncluded(soloCh1EnableProperty.Name, selectIndex))
			{
				SoloChan1_SelectionChanged(null, null);
				SoloChan2_SelectionChanged(null, null);
			}
		}

		/// <summary>
		/// Builds a fresh list in order: platform content, then currents, then driver content. If
		/// any channel current is out of range, UpdateCurrentProperty throws ArgumentException and
		/// nothing is returned.
		/// </summary>
		public override ConfigureReadWrite GenerateWriteArray()
		{
			ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();

			// Driver other definition
			HandleRWContent sap = firmwareSapNumber;
			string driverTypeByDimmingStrategyName = GetDriverTypeByDimmingStrategy().ToString();

			List<HandleRWContent> rwContentArray = new List<HandleRWContent>();

			AddPlatformWriteContent(rwContentArray);

			UpdateCurrentProperty(rwContentArray);

			AddDriverWriteContent(rwContentArray);


			// The banks are listed in order 0 to 5, matching their ascending addresses.
			List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
			bankConfigureArray.Add(bank0Configure);
			bankConfigureArray.Add(bank1Configure);
			bankConfigureArray.Add(bank2Configure);
			bankConfigureArray.Add(bank3Configure);
			bankConfigureArray.Add(bank4Configure);
			bankConfigureArray.Add(bank5Configure);

			configureReadWrite.BankConfigureArray = bankConfigureArray;
			configureReadWrite.Sap = sap;
			configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingStrategyName;
			configureReadWrite.WriteReadArray = rwContentArray;
			configureReadWrite.SoloChanConfigurable = soloChanDisableConfigurable;
			return configureReadWrite;
		}

		/// <summary>
		/// Unlike GenerateWriteArray, this writes into the ReadWriteArray field. That field must be
		/// reset here before the parameterless helpers append to it. Currents come from the stored
		/// property values rather than from the view models.
		/// </summary>
		public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
		{
			ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();

			// Driver other definition
			HandleRWContent sap = firmwareSapNumber;
			string driverTypeByDimmingStrategyName = GetDriverTypeByDimmingStrategy().ToString();

			ReadWriteArray = new List<HandleRWContent>();

			AddPlatformWriteContent();

			UpdateCurrentProperty();

			AddDriverWriteContentFromReadSetting();

			// Bank0 to Bank5 are listed here, as in GenerateWriteArray.
			List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
			bankConfigureArray.Add(bank0Configure);
			bankConfigureArray.Add(bank1Configure);
			bankConfigureArray.Add(bank2Configure);
			bankConfigureArray.Add(bank3Configure);
			bankConfigureArray.Add(bank4Configure);
			bankConfigureArray.Add(bank5Configure);

			configureReadWrite.BankConfigureArray = bankConfigureArray;
			configureReadWrite.Sap = sap;
			configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingStrategyName;
			configureReadWrite.WriteReadArray = ReadWriteArray;
			configureReadWrite.SoloChanConfigurable = soloChanDisableConfigurable;

			return configureReadWrite;
		}

		/// <summary>
		/// Checks each view-model current against the limits parsed as UInt16, then copies it into
		/// the property so later reads see the new value. For example, with limits 100 and 700, a
		/// value of 750 on channel 1 throws "Channel 1 current should between 100 and 700.".
		/// Channels before the failing one have already been updated and added.
		/// </summary>
		protected void UpdateCurrentProperty(List<HandleRWContent> handleRWContentArray)
		{
			int channelNumber = Convert.ToInt32(outputChannelNumber.Value);
			for (int i = 0; i < channelNumber; i++)
			{
				if (currentVMArray[i].CURRENT < Convert.ToUInt16(minimumCurrent.Value) ||
					currentVMArray[i].CURRENT > Convert.ToUInt16(maximumCurrent.Value))
				{
					throw new ArgumentException("\r\nChannel " + (i + 1).ToString() + " current should between " + Convert.ToUInt16(minimumCurrent.Value).ToString() + " and " + Convert.ToUInt16(maximumCurrent.Value).ToString() + ".");
				}

				channelCurrentPropertyArray[i].Value = currentVMArray[i].CURRENT.ToString();
				AddWriteArray(handleRWContentArray, channelCurrentPropertyArray[i]);
			}
		}

		/// <summary>
		/// Compares as Int16, so any stored value above 32767 makes Convert throw OverflowException
		/// instead of the range ArgumentException. It appends to ReadWriteArray, which the caller
		/// must already have created.
		/// </summary>
		protected virtual void UpdateCurrentProperty()
		{
			int channelNumber = Convert.ToInt32(outputChannelNumber.Value);
			for (int i = 0; i < channelNumber; i++)
			{
				if (Convert.ToInt16(channelCurrentPropertyArray[i].Value) < Convert.ToInt16(minimumCurrent.Value) ||
					Convert.ToInt16(channelCurrentPropertyArray[i].Value) > Convert.ToInt16(maximumCurrent.Value))
				{
					throw new ArgumentException("\r\nChannel " + (i + 1).ToString() + " current should between " + minimumCurrent.Value + " and " + maximumCurrent.Value);
				}
				AddWriteArray(ReadWriteArray, channelCurrentPropertyArray[i]);
			}
		}
		#endregion

		#region other setting control method
		/// <summary>
		/// Any stored value above 1 is clamped to 1, so the combo selection is always 0 or 1; for
		/// example, 0xFF becomes 1. The result is added to GeneralSettingCollection under the
		/// property name, so a second call after the same Init throws from Dictionary.Add.
		/// </summary>
		protected void EnableAux()
		{
			byte enableValue = Convert.ToByte(auxOutputProperty.Value);
			if (enableValue > 1)
			{
				enableValue = 1;
			}
			ComboControlParamter auxEnableComboPara = new ComboControlParamter
			{
				Select = enableValue,
				DriverCollection = auxEnableDesc,
				KeyName = auxOutputProperty.Name,
				DisplayLabel = "AUX Power"
			};
			ComboControl auxEnableControl = null;
			ControlCollection auxEnableControlCollection = CreatComboControlCollection(auxEnableComboPara, out auxEnableControl);
			GeneralSettingCollection.Add(auxOutputProperty.Name, auxEnableControlCollection);
		}
		#endregion

		public override string GetDriverVersion()
		{
			ushort version = Convert.ToUInt16(firmwareVersion.Value);
			// The high byte is the major part and the low byte the minor part, padded to two
			// digits. For example, 517 gives 517>>8 = 2 and 517 & 0xFF = 5, which is "2.05".
			return (version >> 8).ToString() + "." + (version & 0x00FF).ToString("D2");
		}

		/// <summary>
		/// Returns the serial string exactly as it was loaded by whichever constructor ran.
		/// </summary>
		public override string GetSerialNumber()
		{
			return driverSerialNumber.Value;
		}
	}
}
