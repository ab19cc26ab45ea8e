/*
 * Holds fixed display names of driver settings, and names of value types, as string constants.
 * They are grouped by feature: versions and identifiers, currents and power, colour temperature,
 * dimming, fades, DALI and DMX levels, voltages and colour points. Because they are const, each
 * value is compiled into every assembly that uses it, so changing one means rebuilding those
 * callers. An identifier can be renamed freely, but the text is what any string comparison sees.
 */
using System;

namespace NfcReadWrite.JsonConfigure
{
    public class NfcPropertyName
    {
        /// <summary>
        /// Version, serial number and firmware identifiers of the driver.
        /// </summary>
        public const string PLATFORM_DESIGN_VERSION = "Platform Design Version";
        public const string USER_DESIGN_VERSION = "User Design Version";
        public const string DRIVER_SERIAL_NUMBER = "Driver Serial Number";
        public const string FIRMWARE_SAP_NUMBER = "Firmware Sap Number";
        public const string FIRMWARE_VERSION = "Firmware Version";
        public const string MAXIMUM_POWER = "Maximum Power";
        public const string MAXIMUM_CURRENT = "Maximum Current";
        public const string MINIMUM_CURRENT = "Minimum Current";
        public const string OUTPUT_CH_NUM = "Output Channel Number";
        public const string CH1_CURRENT = "CH1 Current";
        public const string CH2_CURRENT = "CH2 Current";
        public const string CH3_CURRENT = "CH3 Current";
        public const string CH4_CURRENT = "CH4 Current";
        /// <summary>
        /// Physical and logical colour temperature each have a warmest bound, a coolest bound and a
        /// single current value.
        /// </summary>
        public const string PHYSICAL_CCT_WARMEST = "Physical CCT Warmest";
        public const string PHYSICAL_CCT_COOLEST = "Physical CCT Coolest";
        public const string LOGICAL_CCT_WARMEST = "Logical CCT Warmest";
        public const string LOGICAL_CCT_COOLEST = "Logical CCT Coolest";
        public const string PHYSICAL_CCT = "Physical CCT";
        public const string LOGICAL_CCT = "Logical CCT";
        public const string DIMMING_STRATEGY = "Dimming Strategy";
        public const string DIMMING_MODE_DT8 = "Dimming Mode DT8";
        public const string DIMMING_CHANGE_STRATEGY = "Dimming Change";
        /// <summary>
        /// INTENSITY_RATIO and CCT_INTENSITY_RATIO hold the same text, so a comparison cannot tell
        /// them apart.
        /// </summary>
        public const string INTENSITY_RATIO = "Intensity Ratio";
        public const string DTW_WARMEST_LEVEL = "DTW Warmest Level";
        public const string DTW_COOLEST_LEVEL = "DTW Coolest Level";
        public const string DTW_LEVEL = "DTW Level";
        /// <summary>
        /// Per-channel names differ only in their CH1, CH2, DT8 or CH prefix, so each channel gets
        /// a distinct string.
        /// </summary>
        public const string CH1_DIMMING_CURVE = "CH1 Dimming Curve";
        public const string CH2_DIMMING_CURVE = "CH2 Dimming Curve";
        public const string DT8_DIMMING_CURVE = "DT8 Dimming Curve";
        public const string CH_DIMMING_CURVE = "CH Dimming Curve";
        public const string CH1_MIN_LEVEL = "CH1 Minimum Level";
        public const string CH2_MIN_LEVEL = "CH2 Minimum Level";
        public const string DT8_MIN_LEVEL = "DT8 Minimum Level";
        public const string CH_MIN_LEVEL = "CH Minimum Level";
        public const string FAST_FADE_TIME = "Fast Fade Time";
        public const string CH1_FAST_FADE_TIME = "CH1 Fast Fade Time";
        public const string CH2_FAST_FADE_TIME = "CH2 Fast Fade Time";
        /// <summary>
        /// Three single EEPROM addresses are named alongside the EEPROM DATA entry.
        /// </summary>
        public const string EEPROM_DATA = "EEPROM DATA";
        public const string EEPROM_ADDR_0x34 = "EEPROM Address 0x34";
        public const string EEPROM_ADDR_0x35 = "EEPROM Address 0x35";
        public const string EEPROM_ADDR_0x36 = "EEPROM Address 0x36";
        public const string CH1_DALI_POWERON_LEVEL = "CH1 DALI Power On Level";
        public const string CH2_DALI_POWERON_LEVEL = "CH2 DALI Power On Level";
        /// <summary>
        /// These values start with Ch rather than CH, and ordinal string comparison is
        /// case-sensitive, so they must be matched with that exact spelling.
        /// </summary>
        public const string CH1_FADE_LEVEL = "Ch1 Fade Level";
        public const string CH2_FADE_LEVEL = "Ch2 Fade Level";
        public const string CH1_DALI_SYS_FAIL_LEVEL = "CH1 DALI System Fail Level";
        public const string CH2_DALI_SYS_FAIL_LEVEL = "CH2 DALI System Fail Level";
        public const string MAX_TEMPERATURE = "Maximum Temperature";
        public const string LIGHTS_ON_TIME = "Lights On Time";
        public const string GTIN = "GTIN";
        public const string DALI_POWER_OUTPUT = "DALI Power";
        public const string CCT_INTENSITY_RATIO = "Intensity Ratio";
        /// <summary>
        /// These use the same Ch spelling as the fade levels.
        /// </summary>
        public const string CH1_FADE_TIME = "Ch1 Fade Time";
        public const string CH2_FADE_TIME = "Ch2 Fade Time";
        public const string CH1_MAX_VOLTAGE = "CH1 Maximum 0-10V Input Voltage";
        public const string CH2_MAX_VOLTAGE = "CH2 Maximum 0-10V Input Voltage";
        public const string CH_MIN_VOLTAGE = "CH1 Minimum 0-10V Input Voltage";
        public const string VOLTAGE_LIMIT = "0-10V Input Voltage Limit";
        public const string SOLO_CH1_Disable = "Solo CH1 Enable";
        public const string SOLO_CH2_Disable = "Solo CH2 Enable";
        /// <summary>
        /// These differ from DTW_WARMEST_LEVEL and DTW_COOLEST_LEVEL: their text has no DTW prefix.
        /// </summary>
        public const string DTW_COOL_LEVEL = "Coolest Level";
        public const string DTW_WARM_LEVEL = "Warmest Level";
        /// <summary>
        /// DMX power-on and failure settings exist per channel and also as single level and CT
        /// values.
        /// </summary>
        public const string CH1_DMX_POWERON_LEVEL = "CH1 Dmx Power On Level";
        public const string CH2_DMX_POWERON_LEVEL = "CH2 Dmx Power On Level";
        public const string DMX_POWERON_LEVEL = "Dmx Power On Level";
        public const string DMX_POWERON_CT = "Dmx Power On CT";
        public const string CH1_DMX_FAILURE_LEVEL = "CH1 Dmx Failure Level";
        public const string CH2_DMX_FAILURE_LEVEL = "CH2 Dmx Failure Level";
        public const string CH1_DMX_FAILURE_ACTION = "CH1 Dmx Failure Action";
        public const string CH2_DMX_FAILURE_ACTION = "CH2 Dmx Failure Action";
        public const string DMX_FAILURE_LEVEL = "Dmx Failure Level";
        public const string DMX_FAILURE_CT = "Dmx Failure CT";
        public const string DMX_START_ADDRESS = "DMX Start Address";
        public const string NTC_VALUE = "NTC";
        public const string RDM_UID = "RDM UID";
        public const string MANUFACTURE_DESC = "Manufacture Name";
        public const string DEVICE_DESC = "Device Desc";
        /// <summary>
        /// Its text, Network Resolution, does not repeat the identifier; comparisons see only the
        /// text.
        /// </summary>
        public const string BIT_CONTROL = "Network Resolution";
        public const string FAILURE_DELAY_TIME = "Failure delay time";
        public const string DAISY_CHAIN_MODE = "Daisy Chain Mode";
        public const string SLAVE_COUNT = "Slave Count";
        /// <summary>
        /// Its text is Fade Time, which differs from Fast Fade Time and from the per-channel Ch1
        /// and Ch2 Fade Time strings.
        /// </summary>
        public const string OUTPUT_RESPONSE_TIME = "Fade Time";
        public const string DEVICE_LABEL = "Device Label";
        /// <summary>
        /// From here the constants name value types, in lower case, rather than settings; byte
        /// array contains a space.
        /// </summary>
        public const string BOOLEAN_TYPE = "boolean";
        public const string BYTE_TYPE = "byte";
        public const string USHORT_TYPE = "ushort";
        public const string SHORT_TYPE = "short";
        public const string INT_TYPE = "int";
        public const string UINT_TYPE = "uint";
        public const string STRING_TYPE = "string";
        public const string BYTEARRAY_TYPE = "byte array";
        public const string BIT_TYPE = "bit";
        public const string AUX_OUTPUT = "Aux Power";
        public const string CONSTANTVOLENABLE = "CV Mode Enable";
        public const string CONSTANTVOLTAGE = "CV Voltage";

        /// <summary>
        /// STANDARDCURVE's text is Logarithm, not a form of its identifier.
        /// </summary>
        public const string STANDARDCURVE = "Logarithm";
        public const string DIMMINGTOMIN = "Dimming To Minimum";
        public const string COLOURTOOFF = "Dimming Color To Off";
        public const string PWMENABLE = "PWM Enable";

        /// <summary>
        /// Power-on and system-failure settings each have a base name plus Level and Tc variants.
        /// </summary>
        public const string POWER_ON = "Power On";
        public const string POWER_ON_LEVEL = "Power On Level";
        public const string POWER_ON_TC = "Power On Tc";
        public const string SYSTEM_FAILURE = "System Failure";
        public const string SYSTEM_FAILURE_LEVEL = "System Failure Level";
        public const string SYSTEM_FAILURE_TC = "System Failure Tc";
        public const string CH_SETTING = "Channel Setting";
        public const string ADDRESS_COUNT = "Address Count";
        public const string POWER_LIMIT = "Power Limit";
        /// <summary>
        /// The XY_ prefix appears only in the identifiers; the text is just the colour word.
        /// </summary>
        public const string XY_RED = "Red";
        public const string XY_GREEN = "Green";
        public const string XY_BLUE = "Blue";
        public const string XY_WHITE = "White";

        /// <summary>
        /// Unlike the rest, these identifiers match their text exactly.
        /// </summary>
        public const string ColorX = "ColorX";
        public const string ColorY = "ColorY";
        public const string ColorEfficacy = "ColorEfficacy";
    }
}
