/*
 * Holds the memory map and setting values for a driver with up to five output channels stored
 * across seven banks, and turns those values into bound WPF editors and back into a write model.
 * Each descriptor field gives one setting's bank, address, length and type, looked up by key from
 * the settings configuration when an instance is created. Either constructor fills the
 * descriptors' Value text, from a saved configuration or by decoding raw bank bytes, and then
 * calls Init to reset the general collection and build the read-only history display. Builder
 * methods then parse those Value strings to create controls bound to per-control view models.
 * GenerateWriteArray or GenerateWriteArrayFromSettingControl gathers the values into a
 * ConfigureReadWrite with all seven bank ranges. The SAP number and firmware version are reached
 * through the base type name, so they are static and each new instance overwrites them for every
 * other instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using NfcReadWrite;
using NfcReadWrite.NfcHandle;
using NfcReadWrite.JsonConfigure;
using System.ComponentModel;
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using DimmingAction;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Settings model for the seven-bank, five-channel layout. Subclasses can override the two
    /// SelectionChanged hooks to react when a channel setting or dimming curve combo changes, and
    /// can override UpdateChSettingCurrentProperty to change how stored channel currents are
    /// queued.
    /// </summary>
    public class SettingControl07Banks5Ch : SettingControlBase
    {
        /// <summary>
        /// True unless the CV version reads 0xFF. Both constructors set it, and it is left for
        /// callers and subclasses to branch on.
        /// </summary>
        protected bool IsCvDriver;
        // Pwm enable
        protected bool pwmEnableValid;
        // NTC enable
        protected bool ntcEnableValid;

        /// <summary>
        /// True unless the minimum current reads 0xFFFF (65535). The parameterless
        /// UpdateChSettingCurrentProperty uses it to decide whether stored channel currents are
        /// range-checked before being queued for writing.
        /// </summary>
        protected bool IsCCDriver = false;

        #region 灯具：PWMEnable

        /// <summary>
        /// Parses the PWM enable value as an unsigned 16-bit number and accepts only 0 or 1. Any
        /// other value, for example 2 or 255, leaves pwmEnableValid false and builds no icon, so
        /// code that looks for that icon should test the flag first.
        /// </summary>
        protected void InitPwmEnable()
        {
            UInt16 enable = Convert.ToUInt16(pwmEnableProperty.Value);
            pwmEnableValid = (enable == 0 || enable == 1);
            if(pwmEnableValid)
            {
                SetPWMEnableIcon(enable, disable0Enable1);
            }
        }
              
        #endregion

        #region 灯具：NTC温度        

        /// <summary>
        /// A reading of 0xFF (255) leaves ntcEnableValid false and builds no temperature icon. Any
        /// other value, such as 45, is passed on as a decimal to SetNTCPropertyIcon, so the flag
        /// tells later code whether that icon exists.
        /// </summary>
        protected void InitNtcEnable()
        {
            UInt16 temperature = Convert.ToUInt16(ntcProperty.Value);
            ntcEnableValid = !(temperature == 0xff);
            if(ntcEnableValid)
            {  
                SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));
            }
           
        }

        #endregion

        /// <summary>
        /// Reads the SAP text straight from the supplied bank data at the shared descriptor's bank,
        /// address and length, and leaves the stored Value alone. The RWBankInfo constructor does
        /// the same read but also stores the result.
        /// </summary>
        public override string GetSapNumber(RWBankInfo bankInfo)
        {
            return bankInfo.ReadStringValue(firmwareSapNumber.BankNo, firmwareSapNumber.Address, Convert.ToInt32(firmwareSapNumber.Length));
        }

        /// <summary>
        /// The seven bank ranges are contiguous: each Address equals the previous Address plus its
        /// Length. For example, Bank1 starts at 0x30 and 0x30 + 0xD0 = 0x100 is where Bank2 starts.
        /// Both write-model builders attach all seven ranges in bank order.
        /// </summary>
        protected BankConfigure bank0Configure = new BankConfigure { Name = "Bank0", BankNo = 0, Address = 0x00, Length = 0x30 };

        protected BankConfigure bank1Configure = new BankConfigure { Name = "Bank1", BankNo = 1, Address = 0x30, Length = 0xD0 };

        protected BankConfigure bank2Configure = new BankConfigure { Name = "Bank2", BankNo = 2, Address = 0x0100, Length = 0x80 };

        /// <summary>
        /// Bank3 is the largest range, 0x100 bytes from 0x180 up to 0x280, where Bank4 starts.
        /// </summary>
        protected BankConfigure bank3Configure = new BankConfigure { Name = "Bank3", BankNo = 3, Address = 0x0180, Length = 0x100 };

        protected BankConfigure bank4Configure = new BankConfigure { Name = "Bank4", BankNo = 4, Address = 0x0280, Length = 0xD0 };

        protected BankConfigure bank5Configure = new BankConfigure { Name = "Bank5", BankNo = 5, Address = 0x0350, Length = 0x30 };

        /// <summary>
        /// Bank6 ends at 0x380 + 0x30 = 0x3B0, the highest address covered by these seven ranges.
        /// </summary>
        protected BankConfigure bank6Configure = new BankConfigure { Name = "Bank6", BankNo = 6, Address = 0x0380, Length = 0x30 };

        /// <summary>
        /// Every descriptor below is built the same way during instance field initialization,
        /// before either constructor body runs. The key selects a settings entry, and its Name,
        /// BankNo, Address, Length, Type and ReadOnly texts are read one by one. Non-numeric bank,
        /// address or length text makes Convert throw FormatException. ReadOnly must parse as a
        /// boolean. A bad entry therefore stops construction of the whole control.
        /// </summary>
        protected HandleRWContent maxTemperatureProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("MAX_TEMPERATURE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("MAX_TEMPERATURE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("MAX_TEMPERATURE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("MAX_TEMPERATURE", "Length")), Type = SettingConfig.GetDali5CHSettingValue("MAX_TEMPERATURE", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("MAX_TEMPERATURE", "ReadOnly")) };

        /// <summary>
        /// Covers two bytes. The RWBankInfo constructor reads them separately, high byte first, and
        /// combines them into one hour count.
        /// </summary>
        protected HandleRWContent lightsOnTimeProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("LIGHTS_ON_TIME", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("LIGHTS_ON_TIME", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("LIGHTS_ON_TIME", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("LIGHTS_ON_TIME", "Length")), Type = SettingConfig.GetDali5CHSettingValue("LIGHTS_ON_TIME", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("LIGHTS_ON_TIME", "ReadOnly")) };

        /// <summary>
        /// When loaded from bank data, this holds the decimal text of a single byte.
        /// </summary>
        protected HandleRWContent driverModeProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("DRIVER_MODE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DRIVER_MODE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DRIVER_MODE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("DRIVER_MODE", "Length")), Type = SettingConfig.GetDali5CHSettingValue("DRIVER_MODE", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("DRIVER_MODE", "ReadOnly")) };

        /// <summary>
        /// A value of 0xFF clears IsCvDriver in both constructors. Any other value sets it.
        /// </summary>
        protected HandleRWContent cvVersionProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CV_VERSION", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CV_VERSION", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CV_VERSION", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CV_VERSION", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CV_VERSION", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CV_VERSION", "ReadOnly")) };

        #region Channel Setting Property

        #region Channel Setting

        /// <summary>
        /// Index i holds channel i + 1. Every per-channel array here has five entries, and the
        /// loops that fill or read them run up to the driver's channel count, so that count must
        /// not exceed five.
        /// </summary>
        protected HandleRWContent[] channelCurrentPropertyArray = new HandleRWContent[]
        {
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH1_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH1_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH1_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH1_CURRENT", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH1_CURRENT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH1_CURRENT", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH2_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH2_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH2_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH2_CURRENT", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH2_CURRENT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH2_CURRENT", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH3_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH3_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH3_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH3_CURRENT", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH3_CURRENT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH3_CURRENT", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH4_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH4_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH4_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH4_CURRENT", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH4_CURRENT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH4_CURRENT", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH5_CURRENT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH5_CURRENT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH5_CURRENT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH5_CURRENT", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH5_CURRENT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH5_CURRENT", "ReadOnly")) }
        };
            
        /// <summary>
        /// Both constructors store the solo setting as decimal text of a single byte.
        /// SetChannelSettingIconInLine later picks the combo index from this text.
        /// </summary>
        protected HandleRWContent[] soloChSettingPropertyArray = new HandleRWContent[]
        {
             new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("SOLO_CH1_SETTING", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH1_SETTING", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH1_SETTING", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH1_SETTING", "Length")), Type = SettingConfig.GetDali5CHSettingValue("SOLO_CH1_SETTING", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("SOLO_CH1_SETTING", "ReadOnly")) },
             new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("SOLO_CH2_SETTING", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH2_SETTING", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH2_SETTING", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH2_SETTING", "Length")), Type = SettingConfig.GetDali5CHSettingValue("SOLO_CH2_SETTING", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("SOLO_CH2_SETTING", "ReadOnly")) },
             new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("SOLO_CH3_SETTING", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH3_SETTING", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH3_SETTING", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH3_SETTING", "Length")), Type = SettingConfig.GetDali5CHSettingValue("SOLO_CH3_SETTING", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("SOLO_CH3_SETTING", "ReadOnly")) },
             new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("SOLO_CH4_SETTING", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH4_SETTING", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH4_SETTING", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH4_SETTING", "Length")), Type = SettingConfig.GetDali5CHSettingValue("SOLO_CH4_SETTING", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("SOLO_CH4_SETTING", "ReadOnly")) },
             new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("SOLO_CH5_SETTING", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH5_SETTING", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH5_SETTING", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("SOLO_CH5_SETTING", "Length")), Type = SettingConfig.GetDali5CHSettingValue("SOLO_CH5_SETTING", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("SOLO_CH5_SETTING", "ReadOnly")) }
        };
            
        /// <summary>
        /// The bank constructor loads this as one byte. The configuration constructor copies it by
        /// name.
        /// </summary>
        protected HandleRWContent fourChModeAddCountProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("FourCH_MODE_ADDRESS_COUNT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("FourCH_MODE_ADDRESS_COUNT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("FourCH_MODE_ADDRESS_COUNT", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("FourCH_MODE_ADDRESS_COUNT", "Length")), Type = SettingConfig.GetDali5CHSettingValue("FourCH_MODE_ADDRESS_COUNT", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("FourCH_MODE_ADDRESS_COUNT", "ReadOnly")) };

        /// <summary>
        /// InitPwmEnable reads this and treats only 0 or 1 as a valid setting.
        /// </summary>
        protected HandleRWContent pwmEnableProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("PWM_ENABLE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("PWM_ENABLE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("PWM_ENABLE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("PWM_ENABLE", "Length")), Type = SettingConfig.GetDali5CHSettingValue("PWM_ENABLE", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("PWM_ENABLE", "ReadOnly")) };

        /// <summary>
        /// Each colour array holds two entries, X at index 0 and Y at index 1, matching _xyCount.
        /// These entries use the XY settings lookup rather than the five-channel one.
        /// </summary>
        protected HandleRWContent[] EETriangleRedPropertyArray = new HandleRWContent[]
        {
            new HandleRWContent { Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "Address")), Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "Length")), Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "Address")), Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "Length")), Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "ReadOnly")) }
        };

        /// <summary>
        /// Same two-entry X then Y layout as the red point, indexed by the same loops.
        /// </summary>
        protected HandleRWContent[] EETriangleGreenPropertyArray = new HandleRWContent[]
        {
            new HandleRWContent { Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "Address")), Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "Length")), Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "Address")), Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "Length")), Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "ReadOnly")) }
        };

        /// <summary>
        /// Same two-entry X then Y layout as the red and green points.
        /// </summary>
        protected HandleRWContent[] EETriangleBluePropertyArray = new HandleRWContent[]
       {
            new HandleRWContent { Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "Address")), Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "Length")), Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "Address")), Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "Length")), Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "ReadOnly")) }
        };

        /// <summary>
        /// Holds the raw byte for each channel. SetMinLevelIconInLine turns it into a percentage,
        /// using the same channel's dimming curve to pick the conversion.
        /// </summary>
        protected HandleRWContent[] channelMinLevelPropertyArray = new HandleRWContent[]
       {
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH1_MIN_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH1_MIN_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH1_MIN_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH1_MIN_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH1_MIN_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH1_MIN_LEVEL", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH2_MIN_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH2_MIN_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH2_MIN_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH2_MIN_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH2_MIN_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH2_MIN_LEVEL", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH3_MIN_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH3_MIN_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH3_MIN_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH3_MIN_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH3_MIN_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH3_MIN_LEVEL", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH4_MIN_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH4_MIN_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH4_MIN_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH4_MIN_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH4_MIN_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH4_MIN_LEVEL", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH5_MIN_LEVEL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH5_MIN_LEVEL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH5_MIN_LEVEL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH5_MIN_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH5_MIN_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH5_MIN_LEVEL", "ReadOnly"))}
        };

        /// <summary>
        /// Holds the raw curve code for each channel, used directly as a combo index. Code 0
        /// selects the logarithmic conversion for the minimum level, and any other code selects the
        /// linear one.
        /// </summary>
        protected HandleRWContent[] channelDimmingCurvePropertyArray = new HandleRWContent[]
        {
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH1_DIMMING_CURVE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH1_DIMMING_CURVE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH1_DIMMING_CURVE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH1_DIMMING_CURVE", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH1_DIMMING_CURVE", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH1_DIMMING_CURVE", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH2_DIMMING_CURVE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH2_DIMMING_CURVE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH2_DIMMING_CURVE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH2_DIMMING_CURVE", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH2_DIMMING_CURVE", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH2_DIMMING_CURVE", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH3_DIMMING_CURVE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH3_DIMMING_CURVE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH3_DIMMING_CURVE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH3_DIMMING_CURVE", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH3_DIMMING_CURVE", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH3_DIMMING_CURVE", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH4_DIMMING_CURVE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH4_DIMMING_CURVE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH4_DIMMING_CURVE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH4_DIMMING_CURVE", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH4_DIMMING_CURVE", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH4_DIMMING_CURVE", "ReadOnly"))},
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH5_DIMMING_CURVE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH5_DIMMING_CURVE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH5_DIMMING_CURVE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CH5_DIMMING_CURVE", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH5_DIMMING_CURVE", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH5_DIMMING_CURVE", "ReadOnly"))}
        };

        //AUX output配置

        protected HandleRWContent auxOutputProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Address")),Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Length")), Type = SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Type") };
        //NTC value property 如果是255，就不支持NTC
        protected HandleRWContent ntcProperty = new HandleRWContent { Name = SettingConfig.GetCommonSettingValue("NTC_VALUE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("NTC_VALUE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("NTC_VALUE", "Address")), Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("NTC_VALUE", "Length")), Type = SettingConfig.GetCommonSettingValue("NTC_VALUE", "Type") };
        //Constant Voltage        
        protected HandleRWContent constantVolProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_VAL", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_VAL", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_VAL", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_VAL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_VAL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_VAL", "ReadOnly")) }; 
        protected HandleRWContent constantVolFlagProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_ENABLE", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_ENABLE", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_ENABLE", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_ENABLE", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_ENABLE", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CONSTANT_VOLTAGE_ENABLE", "ReadOnly")) };

        #endregion

        #region Level Property        

        /// <summary>
        /// These descriptors are parsed with Convert.ToUInt16. Negative or oversized bank, address
        /// or length text therefore throws OverflowException rather than FormatException.
        /// </summary>
        protected HandleRWContent[] powerOnLevelPropertyArray = new HandleRWContent[]
        {            
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH1_POWER_ON_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH1_POWER_ON_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH1_POWER_ON_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH1_POWER_ON_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH1_POWER_ON_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH1_POWER_ON_LEVEL", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH2_POWER_ON_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH2_POWER_ON_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH2_POWER_ON_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH2_POWER_ON_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH2_POWER_ON_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH2_POWER_ON_LEVEL", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH3_POWER_ON_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH3_POWER_ON_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH3_POWER_ON_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH3_POWER_ON_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH3_POWER_ON_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH3_POWER_ON_LEVEL", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH4_POWER_ON_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH4_POWER_ON_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH4_POWER_ON_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH4_POWER_ON_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH4_POWER_ON_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH4_POWER_ON_LEVEL", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH5_POWER_ON_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH5_POWER_ON_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH5_POWER_ON_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH5_POWER_ON_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH5_POWER_ON_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH5_POWER_ON_LEVEL", "ReadOnly")) }
        };

        /// <summary>
        /// Holds a raw value from 0 to 255 for each channel. InitSystemFailureLevelInLine edits all
        /// channels, while InitSystemFailureLevel shows only channel 1.
        /// </summary>
        protected HandleRWContent[] systemFailureLevelPropertyArray = new HandleRWContent[]
        {
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH1_SYSTEM_FAILURE_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH1_SYSTEM_FAILURE_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH1_SYSTEM_FAILURE_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH1_SYSTEM_FAILURE_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH1_SYSTEM_FAILURE_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH1_SYSTEM_FAILURE_LEVEL", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH2_SYSTEM_FAILURE_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH2_SYSTEM_FAILURE_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH2_SYSTEM_FAILURE_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH2_SYSTEM_FAILURE_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH2_SYSTEM_FAILURE_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH2_SYSTEM_FAILURE_LEVEL", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH3_SYSTEM_FAILURE_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH3_SYSTEM_FAILURE_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH3_SYSTEM_FAILURE_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH3_SYSTEM_FAILURE_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH3_SYSTEM_FAILURE_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH3_SYSTEM_FAILURE_LEVEL", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH4_SYSTEM_FAILURE_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH4_SYSTEM_FAILURE_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH4_SYSTEM_FAILURE_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH4_SYSTEM_FAILURE_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH4_SYSTEM_FAILURE_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH4_SYSTEM_FAILURE_LEVEL", "ReadOnly")) },
            new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("CH5_SYSTEM_FAILURE_LEVEL", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH5_SYSTEM_FAILURE_LEVEL", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH5_SYSTEM_FAILURE_LEVEL", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("CH5_SYSTEM_FAILURE_LEVEL", "Length")), Type = SettingConfig.GetDali5CHSettingValue("CH5_SYSTEM_FAILURE_LEVEL", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("CH5_SYSTEM_FAILURE_LEVEL", "ReadOnly")) }
        };

        //系统故障色温
        protected HandleRWContent systemFailureTcProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("SYSTEM_FAILURE_TC", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("SYSTEM_FAILURE_TC", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("SYSTEM_FAILURE_TC", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("SYSTEM_FAILURE_TC", "Length")), Type = SettingConfig.GetDali5CHSettingValue("SYSTEM_FAILURE_TC", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("SYSTEM_FAILURE_TC", "ReadOnly")) };
        //上电色温
        protected HandleRWContent powerOnTcProgerty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("POWER_ON_TC", "Name"), BankNo = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("POWER_ON_TC", "BankNo")), Address = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("POWER_ON_TC", "Address")), Length = Convert.ToUInt16(SettingConfig.GetDali5CHSettingValue("POWER_ON_TC", "Length")), Type = SettingConfig.GetDali5CHSettingValue("POWER_ON_TC", "Type"), ReadOnly = Boolean.Parse(SettingConfig.GetDali5CHSettingValue("POWER_ON_TC", "ReadOnly")) };
        
        /// <summary>
        /// Number of coordinates per colour point, X and Y. It bounds the loops over the three
        /// EETriangle arrays in both constructors, so it must not exceed their two entries.
        /// </summary>
        int _xyCount = 0x02;

        /// <summary>
        /// The physical and logical CCT limits must hold numeric text by the time InitCCTIcon or
        /// SetPowerOnTcAndFailureTcIcon parses them with Convert.ToInt32.
        /// </summary>
        protected HandleRWContent physicalWarmestProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_WARMEST", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_WARMEST", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_WARMEST", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_WARMEST", "Length")), Type = SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_WARMEST", "Type") };

        protected HandleRWContent physicalCoolestProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_COOLEST", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_COOLEST", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_COOLEST", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_COOLEST", "Length")), Type = SettingConfig.GetDali5CHSettingValue("PHYSICAL_CCT_COOLEST", "Type") };

        protected HandleRWContent logicalWarmestProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_WARMEST", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_WARMEST", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_WARMEST", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_WARMEST", "Length")), Type = SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_WARMEST", "Type") };

        protected HandleRWContent logicalCoolestProperty = new HandleRWContent { Name = SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_COOLEST", "Name"), BankNo = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_COOLEST", "BankNo")), Address = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_COOLEST", "Address")), Length = Convert.ToInt16(SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_COOLEST", "Length")), Type = SettingConfig.GetDali5CHSettingValue("LOGICAL_CCT_COOLEST", "Type") };

        #endregion

        #endregion

        /// <summary>
        /// Loads every value from a saved configuration by descriptor name through
        /// GetConfigureValue, then calls Init. Values keep the configuration's text, except the
        /// solo channel settings, which are round-tripped through a byte. The minimum current and
        /// CV version texts also set IsCCDriver and IsCvDriver.
        /// </summary>
        public SettingControl07Banks5Ch(ConfigureReadWrite configureReadWrite)
        {
            // Version and serial texts are copied as they appear in the configuration. No BCD
            // decoding happens on this path.
            this.platformDesignVersion.Value = GetConfigureValue(configureReadWrite, "Platform Design Version");
            this.userDesignVersion.Value = GetConfigureValue(configureReadWrite, "User Design Version");
            this.driverSerialNumber.Value = GetConfigureValue(configureReadWrite, "Driver Serial Number");
            // The shared SAP descriptor is assigned before the check below. When construction
            // fails there, the base value has already been replaced.
            SettingControlBase.firmwareSapNumber.Value = configureReadWrite.Sap.Value;
            if (string.IsNullOrEmpty(configureReadWrite.Sap.Value))
            {
                // Stops construction with a plain Exception when the configuration carries a null
                // or empty SAP, so Init never runs for this instance.
                throw new Exception("sap number is null");
            }
            // The firmware version, power and current limits are looked up by each descriptor's
            // own Name. The firmware version is shared across instances through the base type.
            SettingControlBase.firmwareVersion.Value = GetConfigureValue(configureReadWrite, SettingControlBase.firmwareVersion.Name);
            maximumPower.Value = GetConfigureValue(configureReadWrite, maximumPower.Name);
            maximumCurrent.Value = GetConfigureValue(configureReadWrite, maximumCurrent.Name);
            minimumCurrent.Value = GetConfigureValue(configureReadWrite, minimumCurrent.Name);
            // Compares the parsed text with 0xFFFF. A minimum current of "65535" marks a driver
            // that is not constant-current, while "350" sets IsCCDriver true. Negative or
            // non-numeric text makes Convert.ToUInt16 throw.
            this.IsCCDriver = (Convert.ToUInt16(minimumCurrent.Value) != 0xffff);
            // Driver mode and CV version are read by name. The CV version text decides IsCvDriver
            // next.
            driverModeProperty.Value = GetConfigureValue(configureReadWrite, driverModeProperty.Name);
            cvVersionProperty.Value = GetConfigureValue(configureReadWrite, cvVersionProperty.Name);
            // The text is parsed as Int16, so "255" equals 0xFF and clears IsCvDriver. Any other
            // value, including "0", sets it.
            this.IsCvDriver = (Convert.ToInt16(cvVersionProperty.Value) != 0xff);
            outputChannelNumber.Value = GetConfigureValue(configureReadWrite, outputChannelNumber.Name);
            // The configured channel count drives the per-channel loop below. Entries past that
            // count keep whatever Value they already had.
            int chCount = Convert.ToInt32(outputChannelNumber.Value);
            UInt16[] chCurrentArray = new UInt16[this.channelCurrentPropertyArray.Length];
            // For each channel, reads the current, solo setting, minimum level, curve, power-on
            // level and failure level. The solo setting goes through Convert.ToByte and back, so
            // "026" becomes "26" and text above 255 throws OverflowException.
            for (int i = 0; i < chCount; i++)
            {
                //ch current
                this.channelCurrentPropertyArray[i].Value = GetConfigureValue(configureReadWrite, this.channelCurrentPropertyArray[i].Name);
                //solo ch setting
                this.soloChSettingPropertyArray[i].Value = Convert.ToString(Convert.ToByte(GetConfigureValue(configureReadWrite, this.soloChSettingPropertyArray[i].Name)));
                //min dimming setting
                this.channelMinLevelPropertyArray[i].Value = GetConfigureValue(configureReadWrite, this.channelMinLevelPropertyArray[i].Name);                    
                //dim curve
                this.channelDimmingCurvePropertyArray[i].Value = GetConfigureValue(configureReadWrite, this.channelDimmingCurvePropertyArray[i].Name);                    
                //power on 
                this.powerOnLevelPropertyArray[i].Value = GetConfigureValue(configureReadWrite, this.powerOnLevelPropertyArray[i].Name);                    
                //system failure level
                this.systemFailureLevelPropertyArray[i].Value = GetConfigureValue(configureReadWrite, this.systemFailureLevelPropertyArray[i].Name);
            }

            // Copies the X and Y texts for red, green and blue exactly as the configuration holds
            // them, with no scaling. The bank constructor instead produces two-decimal fractions.
            for (int i = 0; i < this._xyCount; i++)
            {
                this.EETriangleRedPropertyArray[i].Value = GetConfigureValue(configureReadWrite, this.EETriangleRedPropertyArray[i].Name);
                this.EETriangleGreenPropertyArray[i].Value = GetConfigureValue(configureReadWrite, this.EETriangleGreenPropertyArray[i].Name);
                this.EETriangleBluePropertyArray[i].Value = GetConfigureValue(configureReadWrite, this.EETriangleBluePropertyArray[i].Name);
            }

            // The remaining single-value settings and the GTIN are copied by descriptor name.
            this.fourChModeAddCountProperty.Value = GetConfigureValue(configureReadWrite, this.fourChModeAddCountProperty.Name);
            this.powerOnTcProgerty.Value = GetConfigureValue(configureReadWrite, this.powerOnTcProgerty.Name);
            this.systemFailureTcProperty.Value = GetConfigureValue(configureReadWrite, this.systemFailureTcProperty.Name);
            this.gtin.Value = GetConfigureValue(configureReadWrite, this.gtin.Name);
            // Runs after all values are loaded, because SetHistoryInformationIcon reads the
            // maximum temperature, lights-on time and GTIN values while building its controls.
            Init();
        }

        /// <summary>
        /// Decodes every value from raw bank bytes at each descriptor's bank and address, stores it
        /// as text, then calls Init. This path also fills the maximum temperature and lights-on
        /// time. It has no empty-SAP check.
        /// </summary>
        public SettingControl07Banks5Ch(RWBankInfo rwBankInfo)
        {
            // Platform and user design versions are read as BCD and stored through ToString. The
            // driver serial is read as a string, using the descriptor's Length as the read length.
            this.platformDesignVersion.Value = rwBankInfo.ReadBCDValue(platformDesignVersion.BankNo, platformDesignVersion.Address).ToString();
            this.userDesignVersion.Value = rwBankInfo.ReadBCDValue(userDesignVersion.BankNo, userDesignVersion.Address).ToString();
            this.driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));

            SettingControlBase.firmwareSapNumber.Value = rwBankInfo.ReadStringValue(SettingControlBase.firmwareSapNumber.BankNo, SettingControlBase.firmwareSapNumber.Address, Convert.ToInt32(SettingControlBase.firmwareSapNumber.Length));
            // Keeps the firmware version as the decimal form of the raw 16-bit word.
            // GetDriverVersion later splits that word into major and minor bytes.
            UInt16 driverVersion = rwBankInfo.ReadUInt16Value(SettingControlBase.firmwareVersion.BankNo, SettingControlBase.firmwareVersion.Address); ;
            SettingControlBase.firmwareVersion.Value = driverVersion.ToString();
            UInt16 maxPower = rwBankInfo.ReadUInt16Value(maximumPower.BankNo, maximumPower.Address);
            maximumPower.Value = maxPower.ToString();
            UInt16 maxCC = rwBankInfo.ReadUInt16Value(maximumCurrent.BankNo, maximumCurrent.Address);
            maximumCurrent.Value = maxCC.ToString();
            UInt16 minCC = rwBankInfo.ReadUInt16Value(minimumCurrent.BankNo, minimumCurrent.Address);
            minimumCurrent.Value = minCC.ToString();
            // Same 0xFFFF test as the configuration constructor, applied here directly to the raw
            // word.
            this.IsCCDriver = (minCC != 0xffff);
            driverModeProperty.Value = rwBankInfo.ReadByteValue(driverModeProperty.BankNo, driverModeProperty.Address).ToString();
            byte cvVersion = rwBankInfo.ReadByteValue(cvVersionProperty.BankNo, cvVersionProperty.Address);
            cvVersionProperty.Value = cvVersion.ToString();
            // A raw byte of 0xFF clears IsCvDriver. Any other byte sets it.
            this.IsCvDriver = (cvVersion != 0xff);
            // Read as one byte, so the count can range from 0 to 255. The loop below indexes
            // five-entry arrays, so the count must not exceed five.
            byte chCount = rwBankInfo.ReadByteValue(outputChannelNumber.BankNo, outputChannelNumber.Address);
            outputChannelNumber.Value = chCount.ToString();
            // Temporary buffer sized to the five current descriptors. Only its first chCount slots
            // are written.
            UInt16[] chCurrentArray = new UInt16[this.channelCurrentPropertyArray.Length];
            for (int i = 0; i < chCount; i++)
            {
                // Each channel current is a 16-bit word. All other per-channel settings in this
                // loop are single bytes.
                chCurrentArray[i] = rwBankInfo.ReadUInt16Value(this.channelCurrentPropertyArray[i].BankNo,this.channelCurrentPropertyArray[i].Address); 
                this.channelCurrentPropertyArray[i].Value = chCurrentArray[i].ToString();
                //solo channel setting
                byte soloChSettingValue = rwBankInfo.ReadByteValue(this.soloChSettingPropertyArray[i].BankNo,this.soloChSettingPropertyArray[i].Address);
                // Stored as decimal text, as the write paths store it, for example 0x1A becomes
                // "26".
                this.soloChSettingPropertyArray[i].Value = Convert.ToString(soloChSettingValue);
                //channel min dimming level
                this.channelMinLevelPropertyArray[i].Value = rwBankInfo.ReadByteValue(this.channelMinLevelPropertyArray[i].BankNo,this.channelMinLevelPropertyArray[i].Address).ToString();
                //channel dimming curve
                this.channelDimmingCurvePropertyArray[i].Value = rwBankInfo.ReadByteValue(channelDimmingCurvePropertyArray[i].BankNo,channelDimmingCurvePropertyArray[i].Address).ToString();
                //power on level 
                this.powerOnLevelPropertyArray[i].Value = rwBankInfo.ReadByteValue(powerOnLevelPropertyArray[i].BankNo,powerOnLevelPropertyArray[i].Address).ToString();
                //system failure level 
                this.systemFailureLevelPropertyArray[i].Value = rwBankInfo.ReadByteValue(systemFailureLevelPropertyArray[i].BankNo,systemFailureLevelPropertyArray[i].Address).ToString();
                
            }
                   
            // Each coordinate word is scaled into 0..1 by dividing by 65535 and kept to two
            // decimals. For example, 45875 / 65535 = 0.7000 gives "0.70", and 65535 gives "1.00".
            for (int i = 0; i < this._xyCount; i++)
            {
                this.EETriangleRedPropertyArray[i].Value = (rwBankInfo.ReadUInt16Value(this.EETriangleRedPropertyArray[i].BankNo, this.EETriangleRedPropertyArray[i].Address) / 65535.0).ToString("F2");
                this.EETriangleGreenPropertyArray[i].Value = (rwBankInfo.ReadUInt16Value(this.EETriangleGreenPropertyArray[i].BankNo, this.EETriangleGreenPropertyArray[i].Address) / 65535.0).ToString("F2");
                this.EETriangleBluePropertyArray[i].Value = (rwBankInfo.ReadUInt16Value(this.EETriangleBluePropertyArray[i].BankNo, this.EETriangleBluePropertyArray[i].Address) / 65535.0).ToString("F2");

            }

            // The four-channel address count is one byte. The power-on and failure colour
            // temperatures are 16-bit words stored as decimal text.
            this.fourChModeAddCountProperty.Value = rwBankInfo.ReadByteValue(fourChModeAddCountProperty.BankNo, fourChModeAddCountProperty.Address).ToString();
            this.powerOnTcProgerty.Value = rwBankInfo.ReadUInt16Value(powerOnTcProgerty.BankNo, powerOnTcProgerty.Address).ToString();
            this.systemFailureTcProperty.Value = rwBankInfo.ReadUInt16Value(systemFailureTcProperty.BankNo, systemFailureTcProperty.Address).ToString();

            // The maximum temperature byte is a signed two's-complement value, with bit 7 marking
            // a negative reading.
            string maxTemperatureStr = "";
            byte maxTemperature = rwBankInfo.ReadByteValue(this.maxTemperatureProperty.BankNo,this.maxTemperatureProperty.Address);
            // When the top bit is set, the magnitude is recovered by subtracting one and flipping
            // all eight bits, and a minus sign is prefixed.
            if ((maxTemperature & 0x80) != 0x00)
            {
                // For 0xF6 (246), 245 ^ 0xFF = 10 gives "-10". For 0x80, 127 ^ 0xFF = 128 gives
                // "-128".
                maxTemperatureStr = "-" + ((byte)(((maxTemperature - 1) ^ 0xFF))).ToString();//负数取反加1：mod 256
            }
            else
            {
                // With bit 7 clear, the byte is already the positive reading. For example, 0x37
                // gives "55".
                maxTemperatureStr = maxTemperature.ToString();
            }
            this.maxTemperatureProperty.Value = maxTemperatureStr;

            // The lights-on time spans two bytes, with the high byte at Address and the low byte
            // at Address + 1.
            string lightsOnTimeStr = "";
            byte lightsOnTime = rwBankInfo.ReadByteValue(this.lightsOnTimeProperty.BankNo,this.lightsOnTimeProperty.Address);
            byte lightsOnTime2 = rwBankInfo.ReadByteValue(this.lightsOnTimeProperty.BankNo,this.lightsOnTimeProperty.Address+1);
            // Combines the bytes high byte first. For example, 0x01 then 0x2C gives 1 * 256 + 44 =
            // 300. Bytes 0xFF, 0xFF give 65535, which SetHistoryInformationIcon shows as no
            // record.
            int lightsOn = lightsOnTime * 256 + lightsOnTime2;
            this.lightsOnTimeProperty.Value = lightsOn.ToString();

            // The GTIN is six bytes read most significant first and accumulated into a long. Each
            // pass shifts the total left eight bits and adds the next byte, so bytes 00 00 00 00
            // 01 02 give 258. Six bytes reach at most 2^48 - 1, well inside a long.
            long gtin = 0L;
            for (int i = 0; i < 6; i++)
            {
                gtin <<= 8;
                byte gtinByte = rwBankInfo.ReadByteValue(this.gtin.BankNo, this.gtin.Address + i);
                gtin += gtinByte;
            }
            this.gtin.Value = gtin.ToString();
            // Called last so the history controls show the decoded values.
            Init();
        }

        /// <summary>
        /// Replaces GeneralSettingCollection with an empty dictionary and rebuilds
        /// HistoryInformationCollection. Builders that add to GeneralSettingCollection with
        /// Dictionary.Add must run after this, and each only once per Init, because a repeated key
        /// throws ArgumentException.
        /// </summary>
        protected void Init()
        {
            GeneralSettingCollection = new Dictionary<string, ControlCollection>();
            SetHistoryInformationIcon();
        }

        /// <summary>
        /// Parses each channel current from its stored text into a five-slot array, leaving unused
        /// slots at 0. It hands the channel count and the minimum and maximum limits to
        /// SetCurrentPropertyIcon. Negative text or text above 65535 throws OverflowException.
        /// </summary>
        protected void InitCurrent()
        {
            int chCount = Convert.ToInt32(outputChannelNumber.Value);
            UInt16 maxCC = Convert.ToUInt16(maximumCurrent.Value);
            UInt16 minCC = Convert.ToUInt16(minimumCurrent.Value);

            UInt16[] chCurrentArray = new UInt16[this.channelCurrentPropertyArray.Length];
            for (int i = 0; i < chCount; i++)
            {
                chCurrentArray[i] = Convert.ToUInt16(this.channelCurrentPropertyArray[i].Value);
            }
            SetCurrentPropertyIcon(chCount, maxCC, minCC, chCurrentArray);
        }

        /// <summary>
        /// Builds one combo per channel, each bound two-way to its own ComboControlVM through
        /// SELECT_INDEX. The group is registered under "Channel Setting" in the collection for
        /// selectIndex. Keys use the zero-based index, so the control labelled Ch1 has the key
        /// "Channel Setting0", which InitCurrentIconState looks for.
        /// </summary>
        protected void SetChannelSettingIconInLine(int selectIndex, Dictionary<string, string> channelSettingCollection)
        {
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);

            // SettingCollection is created fresh, so each call starts with an empty group.
            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "Channel Setting";
            controlCollection.SettingCollection = new Dictionary<string, UserControl>();
            for (int i = 0; i < channelCount; i++)
            {
                // Only the low nibble selects the combo entry. For example, "26" gives 0x1A & 0x0F
                // = 10, so the upper nibble is ignored for display.
                int channelValue = Convert.ToUInt16(soloChSettingPropertyArray[i].Value) & 0x0f;

                // The view model starts at the same index as the control, so attaching the binding
                // below does not move the selection.
                ComboControlVM comboControlVM = new ComboControlVM();
                comboControlVM.SELECT_INDEX = channelValue;

                #region UI
                ComboControl comboBoxControl = new ComboControl();
                comboBoxControl.SelectedIndex = channelValue;
                comboBoxControl.DisplayContent = "Ch" + ((i + 1).ToString());
                comboBoxControl.ItemsSource = channelSettingCollection;
                // The two-way binding with the PropertyChanged trigger pushes each selection into
                // SELECT_INDEX at once. Code that reads ControlVMArray then sees the current
                // choice without waiting for focus to leave the combo.
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("SELECT_INDEX");

                comboBoxControl.DataContext = comboControlVM;
                binding.Source = comboControlVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                comboBoxControl.SetBinding(ComboControl.SelectedIndexProperty, binding);
                #endregion

                // ControlVMArray and SettingCollection use the same key, so a view model and its
                // control can be found together.
                controlCollection.ControlVMArray.Add("Channel Setting" + i.ToString(), comboControlVM);
                controlCollection.SettingCollection.Add("Channel Setting" + i.ToString(), comboBoxControl);
                // The handler is attached after SelectedIndex and the binding are set, so setting
                // them up never reaches ChannelSetting_SelectionChanged.
                comboBoxControl.SelectionChanged += new SelectionChangedEventHandler(ChannelSetting_SelectionChanged);
            }
            // The group is stored per selection index, so SelectSettingCollection must already
            // hold an entry for selectIndex.
            SelectSettingCollection[selectIndex].Add("Channel Setting", controlCollection);
        }

        /// <summary>
        /// Passes the four stored CCT limits to SetCCTPropertyIcon, together with a physical range
        /// of 1500 to 3200. The upper bound widens to 6500 when isTuableWhite is true.
        /// </summary>
        protected void InitCCTIcon(int selectIndex, bool isTuableWhite)
        {
            Int32 physicalWarmest = Convert.ToInt32(physicalWarmestProperty.Value);
            Int32 physicalCoolest = Convert.ToInt32(physicalCoolestProperty.Value);
            Int32 logicalWarmest = Convert.ToInt32(logicalWarmestProperty.Value);
            Int32 logicalCoolest = Convert.ToInt32(logicalCoolestProperty.Value);
            Int32 physicalCCTMin = 1500;
            Int32 physicalCCTMax = 3200;
            if (isTuableWhite)
            {
                physicalCCTMax = 6500;
            }
            SetCCTPropertyIcon(physicalCCTMin, physicalCCTMax, physicalWarmest, physicalCoolest, logicalWarmest, logicalCoolest, selectIndex);
        }

        /// <summary>
        /// Creates one curve combo per channel, using the stored curve code as the selected index.
        /// The order of curveCollection must therefore match the stored codes: code 1 selects the
        /// second entry. The group goes into GeneralSettingCollection, so a second call after one
        /// Init throws on the repeated key.
        /// </summary>
        protected void SetDimmingCurveIconInLine(Dictionary<string, string> curveCollection)
        {
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);
           
            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "Dimming Curve";
            controlCollection.SettingCollection = new Dictionary<string, UserControl>();
            for (int i = 0; i < channelCount; i++)
            {
                UInt16 curveValue = Convert.ToUInt16(channelDimmingCurvePropertyArray[i].Value);

                ComboControlVM comboControlVM = new ComboControlVM();
                comboControlVM.SELECT_INDEX = curveValue;


                #region UI
                ComboControl comboBoxControl = new ComboControl();
                comboBoxControl.SelectedIndex = curveValue;
                comboBoxControl.DisplayContent = "Ch" + ((i + 1).ToString());
                comboBoxControl.ItemsSource = curveCollection;
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("SELECT_INDEX");

                comboBoxControl.DataContext = comboControlVM;
                binding.Source = comboControlVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                comboBoxControl.SetBinding(ComboControl.SelectedIndexProperty, binding);
                #endregion

                // Keys are zero-based, so the combo labelled Ch1 has the key "CH Dimming Curve0".
                controlCollection.ControlVMArray.Add("CH Dimming Curve" + i.ToString(), comboControlVM);
                controlCollection.SettingCollection.Add("CH Dimming Curve" + i.ToString(), comboBoxControl);
                // Subscribed after setup, so only later selection changes reach
                // ChannelCurve_SelectionChanged.
                comboBoxControl.SelectionChanged += new SelectionChangedEventHandler(ChannelCurve_SelectionChanged);
               
            }
            GeneralSettingCollection.Add("CH Dimming Curve", controlCollection);
        }

        /// <summary>
        /// Converts each channel's raw minimum level byte into a dimming percentage and shows it in
        /// a one-decimal editor bounded by maxLevel and minLevel. The conversion depends on the
        /// same channel's curve code, so curves and minimum levels must both be loaded first.
        /// </summary>
        protected void SetMinLevelIconInLine(decimal maxLevel, decimal minLevel)
        {
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);
            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "Minimum Dimming Level";
            for (int i = 0; i < channelCount; i++)
            {
                // The curve code decides which conversion applies to this channel below.
                UInt16 curveValue = Convert.ToUInt16(channelDimmingCurvePropertyArray[i].Value);
                // Convert.ToByte throws OverflowException for stored text above 255.
                Byte minValue = Convert.ToByte(channelMinLevelPropertyArray[i].Value);
                if (minValue < 0)
                {
                    minValue = 1;
                }
                else if (minValue >= 255)
                {
                    // A raw 255 is lowered to 254 before conversion.
                    minValue = 254;
                }
                double minDimValue;
                // Curve code 0 calls GetDaliLogDimValue, and any other code calls
                // GetDaliLinerDimValue. The same raw byte can therefore show different percentages
                // depending on the curve.
                if (curveValue == 0)
                {
                    minDimValue = DimmingAction.DimmingValue.GetDaliLogDimValue(minValue);
                }
                else
                {
                    minDimValue = DimmingAction.DimmingValue.GetDaliLinerDimValue(minValue);
                }
                // The view model is given the same bounds as the editor created below.
                NumberControlVM numberControlVM = new NumberControlVM { VALUE = Convert.ToDecimal(minDimValue), Maximum = maxLevel, Minimum = minLevel };

                #region UI
                NumberUpDownControl numberUpDownControl = new NumberUpDownControl();
                numberUpDownControl.Maximum = maxLevel;
                numberUpDownControl.Minimum = minLevel;
                numberUpDownControl.Unit = "%";
                numberUpDownControl.DisplayContent = "Ch" + ((i + 1).ToString());

                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("VALUE");
                binding.Source = numberControlVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                numberUpDownControl.DataContext = numberControlVM;
                numberUpDownControl.DecimalPlaces = 1;
                numberUpDownControl.SetBinding(NumberUpDownControl.NumberProperty, binding);
                #endregion

                // Keys are zero-based, so the editor labelled Ch1 has the key "CH Minimum Level0".
                controlCollection.ControlVMArray.Add("CH Minimum Level" + i.ToString(), numberControlVM);
                controlCollection.SettingCollection.Add("CH Minimum Level" + i.ToString(), numberUpDownControl);
            }
            // Added with Dictionary.Add, so this must run once per Init.
            GeneralSettingCollection.Add("CH Minimum Level", controlCollection);
        }

        /// <summary>
        /// Builds one integer editor per channel, ranging from 0 to 255 and showing the raw
        /// power-on level. Unlike SetMinLevelIconInLine, it applies no percentage conversion. The
        /// group is stored for the given selection index under "Power On Level".
        /// </summary>
        protected void InitPowerOnLevelInLine(int select)
        {
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);

            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "Power On Level";
            for (int i = 0; i < channelCount; i++)
            {
                // The stored text is parsed as Int16 and then widened into the decimal VALUE.
                short powerOnLevelValue = Convert.ToInt16(powerOnLevelPropertyArray[i].Value);
                NumberControlVM numberControlVM = new NumberControlVM ();
                
                numberControlVM.VALUE = powerOnLevelValue;
                numberControlVM.Minimum = Decimal.Zero;
                numberControlVM.Maximum = 255;
               
                #region UI
                NumberUpDownControl numberUpDownControl = new NumberUpDownControl();
                numberUpDownControl.Unit = "";
                numberUpDownControl.DecimalPlaces = 0;
                numberUpDownControl.Maximum = 255;
                numberUpDownControl.Minimum = Decimal.Zero;
                numberUpDownControl.DisplayContent = "Ch" + ((i + 1).ToString());

                numberUpDownControl.DataContext = numberControlVM;
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("VALUE");
                binding.Source = numberControlVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                numberUpDownControl.SetBinding(NumberUpDownControl.NumberProperty, binding);
                #endregion

                controlCollection.ControlVMArray.Add("Power On Level" + i.ToString(), numberControlVM);
                controlCollection.SettingCollection.Add("Power On Level" + i.ToString(), numberUpDownControl);
            }            
            // InitPowerOnLevel adds under the same "Power On Level" key, so the two methods give
            // alternative forms of one entry for a selection index.
            this.SelectSettingCollection[select].Add("Power On Level", controlCollection);
        }


        /// <summary>
        /// Follows the same per-channel pattern as the power-on editors, using the raw failure
        /// level. Convert.ToByte throws for stored text above 255.
        /// </summary>
        protected void InitSystemFailureLevelInLine(int selectIndex)
        {
            int channelCount = Convert.ToInt32(outputChannelNumber.Value);

            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "System Failure Level";
            for (int i = 0; i < channelCount; i++)
            {
                NumberControlVM numberControlVM = new NumberControlVM ();
                Byte systemFailureLevelValue = Convert.ToByte(systemFailureLevelPropertyArray[i].Value);

                numberControlVM.VALUE = systemFailureLevelValue;
                numberControlVM.Minimum = Decimal.Zero;
                numberControlVM.Maximum = 255;
                

                #region UI
                NumberUpDownControl numberUpDownControl = new NumberUpDownControl();
                numberUpDownControl.Unit = "";
                numberUpDownControl.DisplayContent = "Ch" + ((i + 1).ToString());
                numberUpDownControl.DecimalPlaces = 0;
                numberUpDownControl.Maximum = 255;
                numberUpDownControl.Minimum = Decimal.Zero;
                numberUpDownControl.DataContext = numberControlVM;
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("VALUE");
                binding.Source = numberControlVM;
                binding.Mode = BindingMode.TwoWay;
                binding.ValidatesOnDataErrors = true;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                numberUpDownControl.SetBinding(NumberUpDownControl.NumberProperty, binding);
                #endregion

                controlCollection.ControlVMArray.Add("System Failure Level" + i.ToString(), numberControlVM);
                controlCollection.SettingCollection.Add("System Failure Level" + i.ToString(), numberUpDownControl);               
            }
            // InitSystemFailureLevel uses the same "System Failure Level" key for its
            // single-editor form.
            this.SelectSettingCollection[selectIndex].Add("System Failure Level", controlCollection);
        }


        /// <summary>
        /// Single-editor form that shows only channel 1's power-on level, at index 0. It is built
        /// through the CreatNumberControlCollection helper with a range from 0 to 255.
        /// </summary>
        protected void InitPowerOnLevel(int selectIndex)
        {
            NumberUpDownControl containerControl = null;
            Decimal powerOnLevel = Convert.ToInt32(this.powerOnLevelPropertyArray[0].Value);
            NumberControlParameter powerOnLevelControlParameter = new NumberControlParameter
            {
                Value = powerOnLevel,
                MaxValue = 255,
                MinValue = Decimal.Zero,
                KeyName = "Power On Level",
                DisplayLabel = "Power On Level",
                Unit = "",
                DecimalPlaces = 0
            };
            ControlCollection powerOnLevelControlCollection = CreatNumberControlCollection(powerOnLevelControlParameter, out containerControl);
            this.SelectSettingCollection[selectIndex].Add("Power On Level", powerOnLevelControlCollection);
        }

        /// <summary>
        /// Single-editor form for channel 1's system failure level, with the same 0 to 255 range
        /// and no unit.
        /// </summary>
        protected void InitSystemFailureLevel(int selectIndex)
        {
            NumberUpDownControl containerControl = null;
            NumberControlParameter systemFailureLevelControlParameter = new NumberControlParameter
            {
                MaxValue = 255,
                MinValue = Decimal.Zero,
                KeyName = "System Failure Level",
                DisplayLabel = "System Failure Level",
                DisplayContent = "",
                DecimalPlaces = 0,
                Unit = ""
            };
            // Convert.ToByte throws OverflowException for stored text above 255.
            Byte value = Convert.ToByte(this.systemFailureLevelPropertyArray[0].Value);    
            systemFailureLevelControlParameter.Value = value;
            ControlCollection systemFailureLevelControlCollection = CreatNumberControlCollection(systemFailureLevelControlParameter, out containerControl);
            this.SelectSettingCollection[selectIndex].Add("System Failure Level", systemFailureLevelControlCollection);
        }

        /// <summary>
        /// Adds two text editors, one for the power-on colour temperature and one for the
        /// system-failure colour temperature, with the unit K. Both are checked as Int32 against
        /// the logical warmest as minimum and the logical coolest as maximum. Both logical limits
        /// must already hold numeric text.
        /// </summary>
        protected void SetPowerOnTcAndFailureTcIcon(int select)
        {
            
            int warmest = Convert.ToInt32(this.logicalWarmestProperty.Value);
            int coolest = Convert.ToInt32(this.logicalCoolestProperty.Value);
            // Listed as IgnoreError for both editors. A 16-bit word of all ones reads as 65535
            // from the bank constructor.
            String ignoreError = "65535";



            ControlCollection controlCollection = new ControlCollection(Visibility.Visible);
            controlCollection.displayLabel = "Power On Tc";
            controlCollection.SettingCollection = new Dictionary<string, UserControl>();
            TextControl colorIconControl = new TextControl();
            colorIconControl.DisplayContent = "";
            colorIconControl.Unit = "K";
            TextControlVM colorIconControlVM = new TextControlVM
                    {
                        Maximum = coolest.ToString(),
                        Minimum = warmest.ToString(),
                        IgnoreError = new string[] { ignoreError },
                        Value = this.powerOnTcProgerty.Value,
                        Check = true,
                        type = typeof(Int32)
                    };

            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Value");
            binding.Source = colorIconControlVM;
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            colorIconControl.DataContext = colorIconControlVM;
            colorIconControl.SetBinding(TextControl.DisplayTextProperty, binding);

            controlCollection.ControlVMArray.Add("Power On Tc", colorIconControlVM);
            controlCollection.SettingCollection.Add("Power On Tc", colorIconControl);

            // Stored under the outer key "Power On", while the group's label and inner key are
            // "Power On Tc". Lookups of this group must use "Power On".
            this.SelectSettingCollection[select].Add("Power On", controlCollection);

            ControlCollection controlCollectionFaiture = new ControlCollection(Visibility.Visible);
            controlCollectionFaiture.displayLabel = "System Failure Tc";
            controlCollectionFaiture.SettingCollection = new Dictionary<string, UserControl>();
            TextControl colorIconControlFailure = new TextControl();
            colorIconControlFailure.DisplayContent = "";
            colorIconControlFailure.Unit = "K";
            TextControlVM colorIconControlVMFailure = new TextControlVM
            {
                Maximum = coolest.ToString(),
                Minimum = warmest.ToString(),
                IgnoreError = new string[] { ignoreError },
                Value = this.systemFailureTcProperty.Value,
                type = typeof(Int32),
                Check = true
                
            };

            binding = new System.Windows.Data.Binding("Value");
            binding.Source = colorIconControlVMFailure;
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnDataErrors = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            colorIconControlFailure.DataContext = colorIconControlVMFailure;
            colorIconControlFailure.SetBinding(TextControl.DisplayTextProperty, binding);

            controlCollectionFaiture.ControlVMArray.Add("System Failure Tc", colorIconControlVMFailure);
            controlCollectionFaiture.SettingCollection.Add("System Failure Tc", colorIconControlFailure);

            // The failure group uses "System Failure Tc" both as its outer key and as its inner
            // key.
            this.SelectSettingCollection[select].Add("System Failure Tc", controlCollectionFaiture); 

        }

        /// <summary>
        /// Empty hook that subclasses override to react to a channel setting change.
        /// InitCurrentIconState calls it with a null sender and null arguments, so overrides must
        /// handle both being null.
        /// </summary>
        protected virtual void ChannelSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Empty hook raised by every dimming curve combo after setup. The sender is the
        /// ComboControl whose selection changed.
        /// </summary>
        protected virtual void ChannelCurve_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Checks whether channel setting controls exist for this selection index by looking for
        /// the first channel's key, "Channel Setting0". If they exist, it runs the channel setting
        /// hook once so a subclass can align dependent controls with the initial selections.
        /// </summary>
        protected override void InitCurrentIconState(int selectIndex)
        {
            if (IsUserControlVMIncluded("Channel Setting" + 0.ToString(), selectIndex))
            {
                ChannelSetting_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// Rebuilds HistoryInformationCollection with three display-only text controls: maximum
        /// temperature, lights-on time and GTIN. Each text box is disabled after creation, so these
        /// values are shown but cannot be edited.
        /// </summary>
        public void SetHistoryInformationIcon()
        {
            HistoryInformationCollection = new Dictionary<string, ControlCollection>();

            #region Maximum Temperature

            TextControl maxTemperatureTextControl = null;
            // Uses a range from -40 to 80 with the unit ℃. The value is the signed decoding
            // produced by the bank constructor.
            TextControlParamter maxTemperatureParameter = new TextControlParamter
            {
                Value = maxTemperatureProperty.Value,
                MaxValue = Convert.ToInt32(80).ToString(),
                MinValue = Convert.ToInt32(-40).ToString(),
                KeyName = "Maximum Temperature",
                DisplayLabel = "Maximum Temperature",
                DisplayContent = "",
                Check = true,
                type = typeof(String),
                Unit = "℃",
            };
            ControlCollection maxTemperatureControlCollection = CreatTextControlCollection(maxTemperatureParameter, out maxTemperatureTextControl);
            HistoryInformationCollection.Add("Maximum Temperature", maxTemperatureControlCollection);
            // The helper returns the control through its out parameter, which is what lets the
            // text box be disabled here.
            maxTemperatureTextControl.valueTextBox.IsEnabled = false;
            #endregion

            #region Lights On Time

            TextControl lightsOnTimeTextControl = null;
            // Uses a range from -1 to 65534 hours. 65535 is handled separately below.
            TextControlParamter lightsOnTimeParameter = new TextControlParamter
            {
                Value = lightsOnTimeProperty.Value,
                MaxValue = Convert.ToInt32(65534).ToString(),
                MinValue = Convert.ToInt32(-1).ToString(),
                KeyName = "Lights On Time",
                DisplayLabel = "Lights On Time",
                DisplayContent = "",
                Check = true,
                type = typeof(String),
                Unit = "Hours",
            };
            // The all-ones value 65535 is replaced by readable text and the unit is dropped, so
            // the display reads "No record (0xFFFF)" instead of an hour count.
            if (lightsOnTimeParameter.Value == "65535")
            {
                lightsOnTimeParameter.Value = "No record (0xFFFF)";
                lightsOnTimeParameter.Unit = "";
            }
            ControlCollection lightsOnTimeControlCollection = CreatTextControlCollection(lightsOnTimeParameter, out lightsOnTimeTextControl);
            HistoryInformationCollection.Add("Lights On Time", lightsOnTimeControlCollection);
            lightsOnTimeTextControl.valueTextBox.IsEnabled = false;
            #endregion

            #region Original GTIN
            TextControl originalGTINTextControl = null;
            // Only the GTIN's decimal text is set, with no range bounds.
            TextControlParamter originalGTINParameter = new TextControlParamter
            {
                Value = gtin.Value,
                KeyName = "GTIN",
                DisplayLabel = "GTIN",
                DisplayContent = "",
                Check = true,
                type = typeof(String),
                Unit = "",
            };
            ControlCollection originalGTINControlCollection = CreatTextControlCollection(originalGTINParameter, out originalGTINTextControl);
            HistoryInformationCollection.Add("GTIN", originalGTINControlCollection);
            originalGTINTextControl.valueTextBox.IsEnabled = false;
            #endregion
        }

        /// <summary>
        /// Adds an editable text field that is checked as a number between 1 and 512 and stored in
        /// GeneralSettingCollection under "DMX Start Address". It must run after Init and only once
        /// per Init.
        /// </summary>
        protected override void SetDmxStartAddressIcon(string value)
        {
            TextControl dmxStartAddressControl = null;
            TextControlParamter dmxStartAddressParameter = new TextControlParamter
            {
                Value = value,
                MaxValue = 512.ToString(),
                MinValue = 1.ToString(),
                KeyName = "DMX Start Address",
                DisplayLabel = "DMX Start Address",
                Check = true,
                type = typeof(double)
            };

            ControlCollection dmxStartAddressControlCollection = CreatTextControlCollection(dmxStartAddressParameter, out dmxStartAddressControl);
            dmxStartAddressControl.valueTextBox.IsEnabled = true;
            GeneralSettingCollection.Add("DMX Start Address", dmxStartAddressControlCollection);
        }

        /// <summary>
        /// nfc write all
        /// </summary>
        /// <returns></returns>
        public override ConfigureReadWrite GenerateWriteArray()
        {

            // Collects write entries into a local list in a fixed order: platform content, then
            // channel currents, then driver content. Channel current validation can throw
            // ArgumentException, in which case no model is returned. The result also carries all
            // seven bank ranges, the shared SAP descriptor and the driver type text.
            ConfigureReadWrite model = new ConfigureReadWrite();
            HandleRWContent sapNumber = SettingControlBase.firmwareSapNumber;
            // The dimming-strategy driver type is converted to text for the model.
            string driver = GetDriverTypeByDimmingStrategy().ToString();
            List<HandleRWContent> writeReadArray = new List<HandleRWContent>();
            AddPlatformWriteContent(writeReadArray);
            // Validates and queues the channel currents between the platform and driver content.
            UpdateChSettingCurrentProperty(writeReadArray);
            AddDriverWriteContent(writeReadArray);
            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            // Banks are added in order from 0 to 6, matching their ascending address ranges.
            bankConfigureArray.Add(bank0Configure);
            bankConfigureArray.Add(bank1Configure);
            bankConfigureArray.Add(bank2Configure);
            bankConfigureArray.Add(bank3Configure);
            bankConfigureArray.Add(bank4Configure);
            bankConfigureArray.Add(bank5Configure);
            bankConfigureArray.Add(bank6Configure);
            model.BankConfigureArray = bankConfigureArray;
            model.Sap = sapNumber;
            model.DriverTypeByDimmingStrategy = driver;
            model.WriteReadArray = writeReadArray;
            return model;
        }

        /// <summary>
        /// Builds the same model as GenerateWriteArray, but in the ReadWriteArray field, which is
        /// replaced at the start so entries from an earlier call are dropped. The parameterless
        /// helpers append to that field. Driver values come from
        /// AddDriverWriteContentFromReadSetting.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite model = new ConfigureReadWrite();
            HandleRWContent sapNumber = SettingControlBase.firmwareSapNumber;
            string driver = GetDriverTypeByDimmingStrategy().ToString();
            // Must be reset before the helpers below, because they append to this field.
            ReadWriteArray = new List<HandleRWContent>();        
            AddPlatformWriteContent();            
            UpdateChSettingCurrentProperty();
            AddDriverWriteContentFromReadSetting();
            
            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            bankConfigureArray.Add(bank0Configure);
            bankConfigureArray.Add(bank1Configure);
            bankConfigureArray.Add(bank2Configure);
            bankConfigureArray.Add(bank3Configure);
            bankConfigureArray.Add(bank4Configure);
            bankConfigureArray.Add(bank5Configure);
            bankConfigureArray.Add(bank6Configure);
            model.BankConfigureArray = bankConfigureArray;
            model.Sap = sapNumber;
            model.DriverTypeByDimmingStrategy = driver;
            // The model keeps this list instance. A later call replaces the field with a new list
            // and leaves a model already returned unchanged.
            model.WriteReadArray = ReadWriteArray;
            return model;
        }

        /// <summary>
        /// When currentVMArray exists, each channel's CURRENT must lie between the minimum and
        /// maximum current inclusive, or an ArgumentException names the one-based channel. For
        /// example, with limits 100 and 1050, a Ch2 value of 1200 throws "Channel 2 current should
        /// between 100 and 1050.". Without view models, the stored descriptors are queued with the
        /// last AddWriteArray argument set to true instead of false.
        /// </summary>
        protected void UpdateChSettingCurrentProperty(List<HandleRWContent> handleRWContentArray)
        {
            int chCount = Convert.ToInt32(outputChannelNumber.Value);
            for (int i = 0; i < chCount; i++)
            {
                if (this.currentVMArray != null)
                {
                    // currentVMArray must have an entry for every channel up to the count. The
                    // limits are parsed from their text on each comparison.
                    if (this.currentVMArray[i].CURRENT < Convert.ToUInt16(minimumCurrent.Value) || this.currentVMArray[i].CURRENT > Convert.ToUInt16(maximumCurrent.Value))
                    {
                        throw new ArgumentException("\r\n" + "Channel " + (i + 1).ToString() + " current should between " + Convert.ToUInt16(minimumCurrent.Value).ToString() + " and " + Convert.ToUInt16(maximumCurrent.Value).ToString() + ".");
                    }
                    // Written back before queuing, so the stored text matches the value being
                    // written.
                    this.channelCurrentPropertyArray[i].Value = this.currentVMArray[i].CURRENT.ToString();
                    AddWriteArray(handleRWContentArray, this.channelCurrentPropertyArray[i], false);
                }
                else
                {
                    AddWriteArray(handleRWContentArray, this.channelCurrentPropertyArray[i], true);
                }
            }
        }

        /// <summary>
        /// Checks the stored descriptor text instead of view models, and only when IsCCDriver is
        /// true. Values are compared as Int16, so text above 32767 makes Convert.ToInt16 throw
        /// OverflowException before the range test. Out-of-range values throw ArgumentException
        /// with the one-based channel. For other drivers, every channel is queued with the last
        /// argument set to true.
        /// </summary>
        protected virtual void UpdateChSettingCurrentProperty()
        {
            int chCount = Convert.ToInt32(outputChannelNumber.Value);
            for (int i = 0; i < chCount; i++)
            {
                if (this.IsCCDriver)
                {
                    if (Convert.ToInt16(this.channelCurrentPropertyArray[i].Value) < Convert.ToInt16(minimumCurrent.Value) || Convert.ToInt16(this.channelCurrentPropertyArray[i].Value) > Convert.ToInt16(maximumCurrent.Value))
                    {
                        throw new ArgumentException("\r\n" + "Channel " + (i + 1).ToString() + " current should between " + minimumCurrent.Value + " and " + maximumCurrent.Value + ".");
                    }
                    AddWriteArray(this.ReadWriteArray, this.channelCurrentPropertyArray[i], false);
                }
                else
                {
                    AddWriteArray(this.ReadWriteArray, this.channelCurrentPropertyArray[i], true);
                }
            }
        }

        /// <summary>
        /// Formats the stored 16-bit firmware word as major.minor, using the high byte as the major
        /// number and the low byte as the minor number padded to two digits. For 0x0305 (773) it
        /// gives "3.05", and for 0x0312 (786) it gives "3.18".
        /// </summary>
        public override string GetDriverVersion()
        {
            UInt16 driverVersion = Convert.ToUInt16(SettingControlBase.firmwareVersion.Value);
            return (driverVersion >> 8).ToString() + "." + ((driverVersion & 0xff).ToString("D2"));
        }

        /// <summary>
        /// Returns the serial text exactly as either constructor stored it.
        /// </summary>
        public override string GetSerialNumber()
        {
            return driverSerialNumber.Value;
        }

        /// <summary>
        /// Tells the base type that this driver layout has no auxiliary function support.
        /// </summary>
        protected override bool SupportEnableAuxFunction()
        {
            return false;
        }
    }
}
