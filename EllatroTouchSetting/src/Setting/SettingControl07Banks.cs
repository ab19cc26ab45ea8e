/*
 * Turns a driver memory image of seven banks into the setting and history controls for up to four
 * output channels, and turns edits back into a write list. The location of each entry (bank,
 * address, length, type) is looked up in SettingConfig when the object is created. One constructor
 * fills the values from a saved ConfigureReadWrite and the other decodes them from an RWBankInfo
 * image; both keep every value as a string and end by calling Init. Init replaces
 * GeneralSettingCollection and builds the history read-outs, so the per-channel and DMX builders
 * have to run after it. The two Generate methods check each channel current against the minimum
 * and maximum, then add the bank layout and the SAP entry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ellatro.TouchSetting.Control;
using System.Windows.Data;
using System.Windows.Controls;
using Ellatro.TouchSetting.Help;
using Ellatro.TouchSetting.Setting;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using NfcReadWrite;
using DimmingAction;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Uses inherited entries such as outputChannelNumber, maximumCurrent, minimumCurrent,
    /// firmwareSapNumber and gtin next to the fields declared here. Derived classes customise
    /// behaviour through the two virtual selection hooks and the parameterless
    /// UpdateChSettingCurrentProperty.
    /// </summary>
    public class SettingControl07Banks: SettingControlBase
    { 
        #region HandleRWContentCollection

        #region BankInformation

        /// <summary>
        /// The seven banks cover one address range with no gaps, because each Address equals the
        /// previous Address plus its Length. Bank0 covers 0x00–0x2F, Bank1 0x30–0xFF, Bank2
        /// 0x100–0x13F, Bank3 0x140–0x20F, Bank4 528–655, Bank5 656–703 (0x290–0x2BF) and Bank6
        /// 0x2C0–0x2DF. If one Length changes, every later Address has to move to keep that layout.
        /// </summary>
        protected BankConfigure bank0Configure = new BankConfigure { Name = "Bank0", BankNo = 0x0, Address = 0x0, Length = 0x30 };

        protected BankConfigure bank1Configure = new BankConfigure { Name = "Bank1", BankNo = 0x1, Address = 0x30, Length = 0xD0 };

        protected BankConfigure bank2Configure = new BankConfigure { Name = "Bank2", BankNo = 0x2, Address = 0x100, Length = 0x40 };

        protected BankConfigure bank3Configure = new BankConfigure { Name = "Bank3", BankNo = 0x3, Address = 0x140, Length = 0xD0 };

        /// <summary>
        /// These values are written in decimal, unlike the hex above. 528 is 0x210, exactly where
        /// Bank3 ends (0x140 + 0xD0), and 656 is 528 + 128.
        /// </summary>
        protected BankConfigure bank4Configure = new BankConfigure { Name = "Bank4", BankNo = 0x4, Address = 528, Length = 128 };

        protected BankConfigure bank5Configure = new BankConfigure { Name = "Bank5", BankNo = 0x5, Address = 656, Length = 48 };

        /// <summary>
        /// BackUpAddress 0x2E0 starts right after Bank6's 32 bytes (0x2C0 + 0x20), past the end of
        /// the range the seven banks cover.
        /// </summary>
        protected BankConfigure bank6Configure = new BankConfigure { Name = "Bank6", BankNo = 0x6, Address = 0x2C0, Length = 32, BackUpAddress = 0x2E0 };
       
        #endregion

        #region Serial Information
      
        /// <summary>
        /// Each HandleRWContent field is built by a field initializer, so it is built before any
        /// constructor body runs. Convert.ToInt16 throws on text that is not a whole number in the
        /// Int16 range. Boolean.Parse accepts only "True" or "False" in any case. So one malformed
        /// SettingConfig value makes construction of the whole control fail.
        /// </summary>
        protected HandleRWContent maxTemperatureProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDaliXYSettingValue("MAX_TEMPERATURE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("MAX_TEMPERATURE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("MAX_TEMPERATURE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("MAX_TEMPERATURE", "Length")),
            Type = SettingConfig.GetDaliXYSettingValue("MAX_TEMPERATURE", "Type"),
            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("MAX_TEMPERATURE", "ReadOnly"))
        };

        /// <summary>
        /// The RWBankInfo constructor reads two consecutive bytes starting at this entry's Address,
        /// so the configured location must leave room for a second byte.
        /// </summary>
        protected HandleRWContent lightsOnTimeProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDaliXYSettingValue("LIGHTS_ON_TIME", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("LIGHTS_ON_TIME", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("LIGHTS_ON_TIME", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("LIGHTS_ON_TIME", "Length")),
            Type = SettingConfig.GetDaliXYSettingValue("LIGHTS_ON_TIME", "Type"),
            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("LIGHTS_ON_TIME", "ReadOnly"))
        }; 

        #endregion

        #region ConfigSettingInformation

        /// <summary>
        /// Four entries, indexed 0–3 for channels 1–4. Every per-channel loop in this class runs up
        /// to outputChannelNumber. A channel count above four therefore indexes past the end of
        /// this array and the other channel arrays and throws IndexOutOfRangeException.
        /// </summary>
        protected HandleRWContent[] channelCurrentPropertyArray = new HandleRWContent[]{
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH1_CURRENT", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH1_CURRENT", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH1_CURRENT", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH1_CURRENT", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH1_CURRENT", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH1_CURRENT", "ReadOnly"))
                        },
                         new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH2_CURRENT", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH2_CURRENT", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH2_CURRENT", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH2_CURRENT", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH2_CURRENT", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH2_CURRENT", "ReadOnly"))
                        },
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH3_CURRENT", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH3_CURRENT", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH3_CURRENT", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH3_CURRENT", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH3_CURRENT", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH3_CURRENT", "ReadOnly"))
                        },
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH4_CURRENT", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH4_CURRENT", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH4_CURRENT", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH4_CURRENT", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH4_CURRENT", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH4_CURRENT", "ReadOnly"))
                        }
                    };

        /// <summary>
        /// Holds each channel's raw setting byte as decimal text. SetChannelSettingIconInLine uses
        /// only the low four bits of it to pick a combo item.
        /// </summary>
        protected HandleRWContent[] soloChSettingPropertyArray = new HandleRWContent[]{
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("SOLO_CH1_SETTING", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH1_SETTING", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH1_SETTING", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH1_SETTING", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("SOLO_CH1_SETTING", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("SOLO_CH1_SETTING", "ReadOnly"))
                        },
                         new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("SOLO_CH2_SETTING", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH2_SETTING", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH2_SETTING", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH2_SETTING", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("SOLO_CH2_SETTING", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("SOLO_CH2_SETTING", "ReadOnly"))
                        },
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("SOLO_CH3_SETTING", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH3_SETTING", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH3_SETTING", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH3_SETTING", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("SOLO_CH3_SETTING", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("SOLO_CH3_SETTING", "ReadOnly"))
                        },
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("SOLO_CH4_SETTING", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH4_SETTING", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH4_SETTING", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("SOLO_CH4_SETTING", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("SOLO_CH4_SETTING", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("SOLO_CH4_SETTING", "ReadOnly"))
                        }
                    };

        /// <summary>
        /// The RWBankInfo constructor reads this entry as a single byte. The ConfigureReadWrite
        /// constructor copies it by name.
        /// </summary>
        protected HandleRWContent fourChModeAddCountProperty = new HandleRWContent
        {
            Name = SettingConfig.GetDaliXYSettingValue("FourCH_MODE_ADDRESS_COUNT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("FourCH_MODE_ADDRESS_COUNT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("FourCH_MODE_ADDRESS_COUNT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("FourCH_MODE_ADDRESS_COUNT", "Length")),
            Type = SettingConfig.GetDaliXYSettingValue("FourCH_MODE_ADDRESS_COUNT", "Type"),
            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("FourCH_MODE_ADDRESS_COUNT", "ReadOnly"))
        };

        /// <summary>
        /// InitPwmEnable reads this entry and accepts only 0 or 1 as a valid value.
        /// </summary>
        protected HandleRWContent pwmEnableProperty = new HandleRWContent
               {
                   Name = SettingConfig.GetDaliXYSettingValue("PWM_ENABLE", "Name"),
                   BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("PWM_ENABLE", "BankNo")),
                   Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("PWM_ENABLE", "Address")),
                   Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("PWM_ENABLE", "Length")),
                   Type = SettingConfig.GetDaliXYSettingValue("PWM_ENABLE", "Type"),
                   ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("PWM_ENABLE", "ReadOnly"))
               };

        /// <summary>
        /// Each colour array holds the X entry at index 0 and the Y entry at index 1. _xyCount sets
        /// how many of them both constructors fill. When read from a bank image, each entry is
        /// stored as a fraction of 65535 with two decimals.
        /// </summary>
        protected HandleRWContent[] EETriangleRedPropertyArray = new HandleRWContent[]{
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDX", "ReadOnly"))
                        },
                       new HandleRWContent 
                       { 
                        Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_REDY", "ReadOnly"))
                        }
                    };

        /// <summary>
        /// Same X/Y layout as the red array: index 0 is X and index 1 is Y.
        /// </summary>
        protected HandleRWContent[] EETriangleGreenPropertyArray = new HandleRWContent[]{
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENX", "ReadOnly"))
                        },
                       new HandleRWContent 
                       { 
                        Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_GREENY", "ReadOnly"))
                        }
                    };
        /// <summary>
        /// The keys passed here are spelled "EE_TRIANGLE_BlueX" and "EE_TRIANGLE_BlueY", in a
        /// different letter case from the red and green keys.
        /// </summary>
        protected HandleRWContent[] EETriangleBluePropertyArray = new HandleRWContent[]{
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueX", "ReadOnly"))
                        },
                       new HandleRWContent 
                       { 
                        Name = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("EE_TRIANGLE_BlueY", "ReadOnly"))
                        }
                    };

        /// <summary>
        /// Raw minimum-level bytes, one per channel. SetMinLevelIconInLine caps them at 254 and
        /// converts them to a percentage using the same channel's dimming curve entry.
        /// </summary>
        protected HandleRWContent[] channelMinLevelPropertyArray = new HandleRWContent[]{
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH1_MIN_LEVEL", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH1_MIN_LEVEL", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH1_MIN_LEVEL", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH1_MIN_LEVEL", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH1_MIN_LEVEL", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH1_MIN_LEVEL", "ReadOnly"))
                        },
                         new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH2_MIN_LEVEL", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH2_MIN_LEVEL", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH2_MIN_LEVEL", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH2_MIN_LEVEL", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH2_MIN_LEVEL", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH2_MIN_LEVEL", "ReadOnly"))
                        },
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH3_MIN_LEVEL", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH3_MIN_LEVEL", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH3_MIN_LEVEL", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH3_MIN_LEVEL", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH3_MIN_LEVEL", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH3_MIN_LEVEL", "ReadOnly"))
                        },
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH4_MIN_LEVEL", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH4_MIN_LEVEL", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH4_MIN_LEVEL", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH4_MIN_LEVEL", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH4_MIN_LEVEL", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH4_MIN_LEVEL", "ReadOnly"))
                        }
                    };

        /// <summary>
        /// Raw curve bytes, one per channel. In SetMinLevelIconInLine, 0 selects the log conversion
        /// and any other value the linear one. SetDimmingCurveIconInLine uses the same number
        /// directly as the combo index.
        /// </summary>
        protected HandleRWContent[] channelDimmingCurvePropertyArray = new HandleRWContent[]{
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH1_DIMMING_CURVE", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH1_DIMMING_CURVE", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH1_DIMMING_CURVE", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH1_DIMMING_CURVE", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH1_DIMMING_CURVE", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH1_DIMMING_CURVE", "ReadOnly"))
                        },
                        new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH2_DIMMING_CURVE", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH2_DIMMING_CURVE", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH2_DIMMING_CURVE", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH2_DIMMING_CURVE", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH2_DIMMING_CURVE", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH2_DIMMING_CURVE", "ReadOnly"))
                        },
                         new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH3_DIMMING_CURVE", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH3_DIMMING_CURVE", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH3_DIMMING_CURVE", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH3_DIMMING_CURVE", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH3_DIMMING_CURVE", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH3_DIMMING_CURVE", "ReadOnly"))
                        },
                         new HandleRWContent 
                        { 
                            Name = SettingConfig.GetDaliXYSettingValue("CH4_DIMMING_CURVE", "Name"),
                            BankNo = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH4_DIMMING_CURVE", "BankNo")),
                            Address = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH4_DIMMING_CURVE", "Address")),
                            Length = Convert.ToInt16(SettingConfig.GetDaliXYSettingValue("CH4_DIMMING_CURVE", "Length")),
                            Type = SettingConfig.GetDaliXYSettingValue("CH4_DIMMING_CURVE", "Type"),
                            ReadOnly = Boolean.Parse(SettingConfig.GetDaliXYSettingValue("CH4_DIMMING_CURVE", "ReadOnly"))
                        }
                    };

        /// <summary>
        /// Read from the common settings instead of the DaliXY ones. ReadOnly is not set here, so
        /// it keeps the default of HandleRWContent.
        /// </summary>
        protected HandleRWContent auxOutputProperty = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Length")),
            Type = SettingConfig.GetCommonSettingValue("AUX_OUTPUT", "Type"),
        };

        /// <summary>
        /// Also taken from the common settings. InitNtcEnable reads its Value, and a value of 0xFF
        /// leaves ntcEnableValid false.
        /// </summary>
        protected HandleRWContent ntcProperty = new HandleRWContent
        {
            Name = SettingConfig.GetCommonSettingValue("NTC_VALUE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetCommonSettingValue("NTC_VALUE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetCommonSettingValue("NTC_VALUE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetCommonSettingValue("NTC_VALUE", "Length")),
            Type = SettingConfig.GetCommonSettingValue("NTC_VALUE", "Type"),
        };

        /// <summary>
        /// Number of entries filled in each EETriangle array by both constructors. It must not be
        /// larger than the arrays' length of two, or the loops index past the end.
        /// </summary>
        protected int _xyCount = 2;

        /// <summary>
        /// Set only by InitPwmEnable and InitNtcEnable, so both stay false until those methods have
        /// run.
        /// </summary>
        protected bool pwmEnableValid = false;
        protected bool ntcEnableValid = false;

        #endregion ConfigSetting

       
        #endregion HandleRWContentCollection
       
        /// <summary>
        /// Parses the stored text as an unsigned 16-bit number and records whether it is exactly 0
        /// or 1. The PWM control is built only in that case, so a value such as 2 leaves
        /// pwmEnableValid false and adds no control. Convert.ToUInt16 throws on text that is not a
        /// number from 0 to 65535.
        /// </summary>
        protected void InitPwmEnable()
        {
            ushort v = Convert.ToUInt16(pwmEnableProperty.Value);
            pwmEnableValid = ((v == (ushort)0) || (v == (ushort)1));
            if (pwmEnableValid)
            {
                // Passes the checked value together with disable0Enable1, so the control shows the
                // stored 0 or 1.
                SetPWMEnableIcon(v, disable0Enable1);
            }
        }
        /// <summary>
        /// Any value other than 0xFF (255) counts as valid. 255 sets ntcEnableValid to false and
        /// builds no icon. For example, a stored "35" is valid and "255" is not. The parse throws
        /// on text that is not a number or on numbers above 65535.
        /// </summary>
        protected void InitNtcEnable()
        {
            ushort v = Convert.ToUInt16(ntcProperty.Value);
            ntcEnableValid = ( v != (ushort)0xFF);
            if (ntcEnableValid)
            {
                // The icon gets the same stored text converted to decimal, so it shows the number
                // that passed the check.
                SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));
            }
        }

        /// <summary>
        /// Reads the SAP string straight from the given bank image at this control's SAP location
        /// and length. It does not use the value already loaded into this instance.
        /// </summary>
        public override string GetSapNumber(RWBankInfo bankInfo)
        {
            return bankInfo.ReadStringValue(firmwareSapNumber.BankNo, firmwareSapNumber.Address, Convert.ToInt32(firmwareSapNumber.Length));
        }

        /// <summary>
        /// Builds the control from a saved configuration. Values are looked up by entry name, and
        /// only the first outputChannelNumber.Value channels are filled.
        /// </summary>
        public SettingControl07Banks(ConfigureReadWrite configureReadWrite)
            : base()
        {
            #region NameProperty

            // Each value is looked up in the saved configuration by the display name given here,
            // so these literal names must match the saved names.
            platformDesignVersion.Value = GetConfigureValue(configureReadWrite, "Platform Design Version");
            userDesignVersion.Value = GetConfigureValue(configureReadWrite, "User Design Version");
            driverSerialNumber.Value =GetConfigureValue (configureReadWrite, "Driver Serial Number");
            #endregion

            #region Sap Number and Firmware Version

            // The SAP text is copied before it is checked. When it is null or empty the
            // constructor throws, so no half-built control is returned.
            firmwareSapNumber.Value = configureReadWrite.Sap.Value;
            if(string.IsNullOrEmpty(configureReadWrite.Sap.Value) ) 
            {
                throw new Exception("sap number is null");
            }
            firmwareVersion.Value = GetConfigureValue(configureReadWrite, firmwareVersion.Name);
            #endregion

            #region Config Setting

            // The limits stay as text. InitCurrent and the current checks parse them later, when
            // they are needed.
            maximumPower.Value = GetConfigureValue(configureReadWrite, maximumPower.Name);
            maximumCurrent.Value = GetConfigureValue(configureReadWrite, maximumCurrent.Name);
            minimumCurrent.Value = GetConfigureValue(configureReadWrite, minimumCurrent.Name);
            outputChannelNumber.Value = GetConfigureValue(configureReadWrite, outputChannelNumber.Name);

            // Drives the loop below. Text that is not a number throws FormatException, and a null
            // value converts to 0, so no channel entries are filled.
            int chLength = Convert.ToInt32(outputChannelNumber.Value);

            // Channels past the count keep whatever Value their entries held after construction.
            for (int i = 0; i < chLength; i++)
            {
                channelCurrentPropertyArray[i].Value = GetConfigureValue(configureReadWrite, channelCurrentPropertyArray[i].Name);
                soloChSettingPropertyArray[i].Value = GetConfigureValue(configureReadWrite, soloChSettingPropertyArray[i].Name);

                channelMinLevelPropertyArray[i].Value = GetConfigureValue(configureReadWrite, channelMinLevelPropertyArray[i].Name);

                channelDimmingCurvePropertyArray[i].Value = GetConfigureValue(configureReadWrite, channelDimmingCurvePropertyArray[i].Name);
            }

            // Fills the X entry and then the Y entry of each colour, as text copied from the
            // configuration without the fraction conversion the other constructor applies.
            for (int k = 0; k < _xyCount; k++)
            {
                EETriangleRedPropertyArray[k].Value = GetConfigureValue(configureReadWrite, EETriangleRedPropertyArray[k].Name);
                EETriangleGreenPropertyArray[k].Value = GetConfigureValue(configureReadWrite, EETriangleGreenPropertyArray[k].Name);
                EETriangleBluePropertyArray[k].Value = GetConfigureValue(configureReadWrite, EETriangleBluePropertyArray[k].Name);

            }
          
            fourChModeAddCountProperty.Value = GetConfigureValue(configureReadWrite,fourChModeAddCountProperty.Name);
            
            // Here the GTIN is copied as saved text. Only the RWBankInfo constructor decodes it
            // from bytes.
            gtin.Value = GetConfigureValue(configureReadWrite, gtin.Name);
            #endregion
            // Init must come last, because it builds the history controls from values this
            // constructor has just set.
            Init();
        }

        /// <summary>
        /// Decodes every value from a bank image and stores it as text, so the rest of the class
        /// works on strings whichever constructor ran. Each read uses the entry's BankNo and
        /// Address. The width of each read (byte, UInt16, BCD or string) is chosen here, and only
        /// the string reads use the configured Length.
        /// </summary>
        public SettingControl07Banks(RWBankInfo rwBankInfo)
            : base()
        {

            #region NameProperty
            // Both version numbers are read with ReadBCDValue and kept as the text of its result.
            platformDesignVersion.Value = rwBankInfo.ReadBCDValue(platformDesignVersion.BankNo, platformDesignVersion.Address).ToString();
            userDesignVersion.Value = rwBankInfo.ReadBCDValue(userDesignVersion.BankNo, userDesignVersion.Address).ToString(); 
            // The serial number and SAP reads are the only ones that take their size from the
            // configured Length.
            driverSerialNumber.Value = rwBankInfo.ReadStringValue(driverSerialNumber.BankNo, driverSerialNumber.Address, Convert.ToInt32(driverSerialNumber.Length));
          

            #endregion
            #region Sap Number and Firmware Version 
            firmwareSapNumber.Value = rwBankInfo.ReadStringValue(firmwareSapNumber.BankNo, firmwareSapNumber.Address, Convert.ToInt32(firmwareSapNumber.Length));
            
            // Kept as the plain decimal text of the 16-bit value, for example "261".
            // GetDriverVersion later splits that into a high and a low byte.
            UInt16 vresion = rwBankInfo.ReadUInt16Value(firmwareVersion.BankNo, firmwareVersion.Address);
            firmwareVersion.Value = vresion.ToString();
            #endregion

            #region Config Setting

            UInt16 maximumPower_ = rwBankInfo.ReadUInt16Value(maximumPower.BankNo, maximumPower.Address);
            maximumPower.Value = maximumPower_.ToString();
            UInt16 maximumCurrent_ = rwBankInfo.ReadUInt16Value(maximumCurrent.BankNo, maximumCurrent.Address);
            maximumCurrent.Value = maximumCurrent_.ToString();
            UInt16 minimumCurrent_ = rwBankInfo.ReadUInt16Value(minimumCurrent.BankNo, minimumCurrent.Address);
            minimumCurrent.Value = minimumCurrent_.ToString();
            // The channel count is a single byte, so the loop below could ask for up to 255
            // channels. Any count above four runs past the four-entry arrays and throws.
            Byte outputChannelNumber_=rwBankInfo.ReadByteValue(outputChannelNumber.BankNo, outputChannelNumber.Address); 
            outputChannelNumber.Value = outputChannelNumber_.ToString();

            // Sized to the four channel entries, but only the first outputChannelNumber_ slots are
            // written. It only holds each read value before it is turned into text.
            ushort[] tempCurrentValueArray = new ushort[channelCurrentPropertyArray.Length];

            #region ShowSerialInformation

            // The identification code is a single byte stored as decimal text.
            Byte identificationCode_ =rwBankInfo.ReadByteValue(identificationCode.BankNo, identificationCode.Address); 
            identificationCode.Value = identificationCode_.ToString();

            #endregion

            for (int i = 0; i < outputChannelNumber_; i++)
            {
                // Each channel current is a 16-bit read, stored as its decimal text (for example
                // "350").
                tempCurrentValueArray[i] = rwBankInfo.ReadUInt16Value(channelCurrentPropertyArray[i].BankNo, channelCurrentPropertyArray[i].Address);
                channelCurrentPropertyArray[i].Value = tempCurrentValueArray[i].ToString();

                Byte soloChSettingvalue= rwBankInfo.ReadByteValue(soloChSettingPropertyArray[i].BankNo, soloChSettingPropertyArray[i].Address); 
                // Stored as a decimal string. SetChannelSettingIconInLine later parses this string
                // as decimal.
                soloChSettingPropertyArray[i].Value = Convert.ToString(soloChSettingvalue); 

                // Minimum level and dimming curve are single bytes per channel, kept raw as
                // decimal text. The percentage and curve conversions happen in the icon builders.
                channelMinLevelPropertyArray[i].Value = rwBankInfo.ReadByteValue(channelMinLevelPropertyArray[i].BankNo, channelMinLevelPropertyArray[i].Address).ToString();

                channelDimmingCurvePropertyArray[i].Value = rwBankInfo.ReadByteValue(channelDimmingCurvePropertyArray[i].BankNo, channelDimmingCurvePropertyArray[i].Address).ToString();
            }

            for (int k = 0; k < _xyCount; k++)
            {
                // Each coordinate is a 16-bit fraction of 65535 shown with two decimals. Raw 32768
                // gives 0.50000763, stored as "0.50". 65535 gives "1.00" and 0 gives "0.00".
                // ToString("F2") uses the current culture, so the decimal separator can be a
                // comma.
                EETriangleRedPropertyArray[k].Value = ((double)rwBankInfo.ReadUInt16Value(EETriangleRedPropertyArray[k].BankNo, EETriangleRedPropertyArray[k].Address) / ushort.MaxValue).ToString("F2");

                EETriangleGreenPropertyArray[k].Value = ((double)rwBankInfo.ReadUInt16Value(EETriangleGreenPropertyArray[k].BankNo, EETriangleGreenPropertyArray[k].Address) / ushort.MaxValue).ToString("F2");
                EETriangleBluePropertyArray[k].Value = ((double)rwBankInfo.ReadUInt16Value(EETriangleBluePropertyArray[k].BankNo, EETriangleBluePropertyArray[k].Address) / ushort.MaxValue).ToString("F2");

            }
          
            // A single byte, stored as decimal text.
            fourChModeAddCountProperty.Value = rwBankInfo.ReadByteValue(fourChModeAddCountProperty.BankNo, fourChModeAddCountProperty.Address).ToString();
            
            #endregion

            #region Serial information

            string szTemp = "";
            // The temperature byte is read as a signed two's-complement number. From 0x80 up,
            // subtracting one and inverting the low eight bits gives the size of the negative
            // value. For example, 0xF6 (246) becomes 245, ~0xF5 & 0xFF = 10, stored as "-10", and
            // 0x80 gives "-128". Below 0x80 the byte is used as is, so 0x19 gives "25".
            byte tempH = rwBankInfo.ReadByteValue(maxTemperatureProperty.BankNo, maxTemperatureProperty.Address);
            if (tempH >= 0x80)
            {
                szTemp = "-" + ((~(tempH - 0x01)) & 0xff).ToString();
            }
            else
            {
                szTemp = (tempH).ToString();
            }

            maxTemperatureProperty.Value = szTemp;

            // The two bytes at Address and Address + 1 form a big-endian count. A high byte of
            // 0x01 and a low byte of 0x2C give 1 × 256 + 44 = 300. Two 0xFF bytes give 65535,
            // which SetHistoryInformationIcon shows as a "No record" text instead of a number.
            byte lightonTimeH = 0, lightonTimeL = 0;
            int lightonTime = 0;
            lightonTimeH = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address);
            lightonTimeL = rwBankInfo.ReadByteValue(lightsOnTimeProperty.BankNo, lightsOnTimeProperty.Address + 1);
            lightonTime = lightonTimeH * 256 + lightonTimeL;
            lightsOnTimeProperty.Value = lightonTime.ToString();

            #region GTIN

            // Packs the six bytes from gtin.Address onward into one big-endian integer, shifting
            // the total left eight bits before adding each next byte. Bytes 00 00 00 00 01 02 give
            // 258. Six bytes reach at most 2^48 − 1 (281474976710655), well within Int64. ToString
            // does not keep leading zero digits.
            Int64 gtinValue = 0;
            for (int i = 0; i < 6; i++)
            {
                gtinValue = gtinValue << 8;
                byte h = rwBankInfo.ReadByteValue(gtin.BankNo, gtin.Address + i);
                gtinValue = gtinValue + h;
            }

            gtin.Value =  gtinValue.ToString();
            #endregion



            #endregion

            // Runs after every value above is set, because the history controls read those values.
            Init();
        }

        /// <summary>
        /// Replaces GeneralSettingCollection with an empty dictionary, then rebuilds the history
        /// read-outs. Any control added to GeneralSettingCollection before this call is dropped, so
        /// the curve, minimum level and DMX builders must run afterwards. Calling one of them twice
        /// without Init in between throws, because Dictionary.Add rejects a duplicate key.
        /// </summary>
        protected void Init()
        {
            #region History

            GeneralSettingCollection = new Dictionary<string, ControlCollection>();

            SetHistoryInformationIcon();
            #endregion
        }

        /// <summary>
        /// Parses the stored channel count and current limits, then passes the first chLength
        /// channel currents to SetCurrentPropertyIcon. Slots past the channel count stay 0 in the
        /// four-entry array, so with two channels holding "350" and "400" the array is {350, 400,
        /// 0, 0}. Text that is not a number or is out of range throws from the Convert calls.
        /// </summary>
        protected void InitCurrent()
        {
            int chLength = Convert.ToInt32(outputChannelNumber.Value);
            ushort currentMax = Convert.ToUInt16(maximumCurrent.Value);
            ushort currentMin = Convert.ToUInt16(minimumCurrent.Value);
            ushort[] tempCurrentValueArray = new ushort[channelCurrentPropertyArray.Length];
            for (int i = 0; i < chLength; i++)
            {
                tempCurrentValueArray[i] = Convert.ToUInt16(channelCurrentPropertyArray[i].Value);
            }

            SetCurrentPropertyIcon(chLength, currentMax, currentMin, tempCurrentValueArray);
        }

        /// <summary>
        /// Builds one combo per channel, each bound two-way to its own ComboControlVM. Each control
        /// and its view model are registered under "Channel Setting0", "Channel Setting1" and so
        /// on, and the group is added to SelectSettingCollection at selectIndex.
        /// InitCurrentIconState looks for the "Channel Setting0" key, so the key format must stay
        /// in step. A second call with the same selectIndex throws on the duplicate "Channel
        /// Setting" key.
        /// </summary>
        protected void SetChannelSettingIconInLine(int selectIndex, Dictionary<string, string> channelSettingCollection)
        {
            int chLength = Convert.ToInt32(outputChannelNumber.Value);

            ControlCollection chSettingUserControlCollection = new ControlCollection(Visibility.Visible );
            
            chSettingUserControlCollection.displayLabel = "Channel Setting";
            chSettingUserControlCollection.SettingCollection = new System.Collections.Generic.Dictionary<string, UserControl>();
            for (int i = 0; i < chLength; i++)
            {
                // Only the low four bits select the combo item. The string is parsed as
                // decimal, matching how the value is stored.
                int tmpChannelIndex = (( Convert.ToUInt16(soloChSettingPropertyArray[i].Value) )&(0x0F)); //bit3,bit2,bit1,bit0
                
                // Worked case for the masked index: a stored "18" is 0x12, which masks to 2, so
                // item 2 is selected. Stored values from 0 to 15 are used unchanged.
                ComboControlVM settingComboControlVM = new ComboControlVM();
                settingComboControlVM.SELECT_INDEX = tmpChannelIndex;
                ComboControl chSettingUserControl = new ComboControl();
                // The index is set on the control as well as on the view model, before the binding
                // is applied and before the handler is attached.
                chSettingUserControl.SelectedIndex = tmpChannelIndex;
                chSettingUserControl.DisplayContent = "Ch" + (i + 1).ToString();
                chSettingUserControl.ItemsSource = channelSettingCollection;
                chSettingUserControl.DataContext = settingComboControlVM;
                Binding chSettingBind = new Binding("SELECT_INDEX");
                chSettingBind.Source = settingComboControlVM;
                chSettingBind.Mode = BindingMode.TwoWay;
                chSettingBind.ValidatesOnDataErrors = true;
                chSettingBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                chSettingUserControl.SetBinding(Ellatro.TouchSetting.Control.ComboControl.SelectedIndexProperty, chSettingBind);
                chSettingUserControlCollection.ControlVMArray.Add("Channel Setting" + i.ToString(), (ControlVM)settingComboControlVM);
                chSettingUserControlCollection.SettingCollection.Add("Channel Setting" + i.ToString(), (UserControl)chSettingUserControl);
                // The handler is attached last, so setting the first selection above does not
                // reach ChannelSetting_SelectionChanged. InitCurrentIconState raises the hook once
                // for that instead.
                chSettingUserControl.SelectionChanged += ChannelSetting_SelectionChanged;
            }
           
         
            SelectSettingCollection[selectIndex].Add("Channel Setting", chSettingUserControlCollection);
      
        }
        /// <summary>
        /// Works like the channel setting builder, but the stored curve byte is used directly as
        /// the combo index without masking. The group goes into GeneralSettingCollection under "CH
        /// Dimming Curve". It has to run after Init and only once per Init, because of
        /// Dictionary.Add.
        /// </summary>
        protected void SetDimmingCurveIconInLine(Dictionary<string, string> curveCollection)
        {
            int chLength = Convert.ToInt32(outputChannelNumber.Value);

            ControlCollection dimmingCurveSettingControlCollection = new ControlCollection(Visibility.Visible );
            dimmingCurveSettingControlCollection.displayLabel = "Dimming Curve";
            dimmingCurveSettingControlCollection.SettingCollection = new System.Collections.Generic.Dictionary<string, UserControl>();
            for (int i = 0; i < chLength; i++)
            {
                // Parses the stored decimal text, so "1" selects the second item of
                // curveCollection.
                ushort tempcurve = Convert.ToUInt16(channelDimmingCurvePropertyArray[i].Value);
                ComboControlVM curveComboControlVM = new ComboControlVM();
                curveComboControlVM.SELECT_INDEX = tempcurve;
                ComboControl dimmingCurvrSettingUserControl = new ComboControl();
                dimmingCurvrSettingUserControl.SelectedIndex = tempcurve;
                dimmingCurvrSettingUserControl.DisplayContent = "Ch" + (i + 1).ToString();
                dimmingCurvrSettingUserControl.ItemsSource = curveCollection;
                dimmingCurvrSettingUserControl.DataContext = curveComboControlVM;
                Binding dimmingCurrBind = new Binding("SELECT_INDEX");
                dimmingCurrBind.Source = curveComboControlVM;
                dimmingCurrBind.Mode = BindingMode.TwoWay;
                dimmingCurrBind.ValidatesOnDataErrors = true;
                dimmingCurrBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                dimmingCurvrSettingUserControl.SetBinding(Ellatro.TouchSetting.Control.ComboControl.SelectedIndexProperty, dimmingCurrBind);
                // The per-channel keys are "CH Dimming Curve0" and up, separate from the group key
                // added below.
                dimmingCurveSettingControlCollection.ControlVMArray.Add("CH Dimming Curve" + i.ToString(), (ControlVM)curveComboControlVM);
                dimmingCurveSettingControlCollection.SettingCollection.Add("CH Dimming Curve" + i.ToString(), (UserControl)dimmingCurvrSettingUserControl);
                dimmingCurvrSettingUserControl.SelectionChanged += ChannelCurve_SelectionChanged;
            }
            GeneralSettingCollection.Add("CH Dimming Curve", dimmingCurveSettingControlCollection);
        }

        /// <summary>
        /// Shows each channel's minimum level as a percentage. The raw byte is capped at 254 and
        /// converted with DimmingValue: the log conversion when that channel's stored curve value
        /// is 0, the linear one otherwise. The result goes into a number box limited to
        /// minLevel..maxLevel with one decimal. The curve comes from the stored entry, not from a
        /// curve combo, so changing the combo does not redo this conversion.
        /// </summary>
        protected void SetMinLevelIconInLine(decimal maxLevel, decimal minLevel)
        {
            int chLength = Convert.ToInt32(outputChannelNumber.Value);

            ControlCollection lightLevelSettingControlCollection = new ControlCollection(Visibility.Visible );
            lightLevelSettingControlCollection.displayLabel = "Minimum Dimming Level";
            for (int i = 0; i < chLength; i++)
            {
                ushort curvevalue = Convert.ToUInt16(channelDimmingCurvePropertyArray[i].Value);
                byte lightvalue = Convert.ToByte(channelMinLevelPropertyArray[i].Value);
                // 254 is the largest raw value passed to the conversion, so a stored 255 is
                // converted as if it were 254.
                byte maxRawLevel = 254;
                if (lightvalue > maxRawLevel)
                {
                    lightvalue = maxRawLevel;
                }
                double temlightvalue = 0;
                // A curve value of 0 picks GetDaliLogDimValue. Every other stored curve value, not
                // only 1, falls through to GetDaliLinerDimValue.
                if (curvevalue == 0)//LogCurve
                {
                    temlightvalue = DimmingValue.GetDaliLogDimValue(lightvalue);
                }
                else
                {
                    temlightvalue = DimmingValue.GetDaliLinerDimValue(lightvalue);
                }

                // The view model gets the same Maximum and Minimum as the control, so the bounds
                // used for the bound value and the control's bounds agree.
                NumberControlVM lightLevelControlVM = new NumberControlVM()
                {
                    VALUE = Convert.ToDecimal(temlightvalue),
                    Maximum = maxLevel,
                    Minimum = minLevel,
                };
                NumberUpDownControl lightLevelSettingUserControl = new NumberUpDownControl();
                lightLevelSettingUserControl.Maximum = maxLevel;
                lightLevelSettingUserControl.Minimum = minLevel;
                lightLevelSettingUserControl.Unit = "%";
                lightLevelSettingUserControl.DisplayContent = "Ch" + (i + 1).ToString();
                Binding lightLevelBind = new Binding("VALUE");
                lightLevelBind.Source = lightLevelControlVM;
                lightLevelBind.Mode = BindingMode.TwoWay;
                lightLevelBind.ValidatesOnDataErrors = true;
                lightLevelBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                lightLevelSettingUserControl.DataContext = lightLevelControlVM;
                // One decimal place is shown, so a converted value such as 0.1 is still visible
                // rather than rounded to 0.
                lightLevelSettingUserControl.DecimalPlaces = 1;
                lightLevelSettingUserControl.SetBinding(Ellatro.TouchSetting.Control.NumberUpDownControl.NumberProperty, lightLevelBind);
                lightLevelSettingControlCollection.ControlVMArray.Add("CH Minimum Level" + i.ToString(), (ControlVM)lightLevelControlVM);
                lightLevelSettingControlCollection.SettingCollection.Add("CH Minimum Level" + i.ToString(),(UserControl)lightLevelSettingUserControl);
            }
            
            // Added under "CH Minimum Level", with the same rule as the curve group: after Init
            // and only once per Init.
            GeneralSettingCollection.Add("CH Minimum Level", lightLevelSettingControlCollection);
        }

        /// <summary>
        /// Empty hook, called for every channel combo change. InitCurrentIconState also calls it
        /// with a null sender and null arguments, so an override must handle both being null.
        /// </summary>
        protected virtual void ChannelSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Empty hook for changes in a dimming curve combo, which derived classes can override.
        /// </summary>
        protected virtual void ChannelCurve_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// When channel setting combos exist for this selection, checked through the first one's
        /// key, this runs the selection hook once with null arguments. An override can then react
        /// to the first selection, which the handler did not see because it was attached after the
        /// index was set.
        /// </summary>
        protected override void InitCurrentIconState(int selectIndex)
        {
            if (IsUserControlVMIncluded("Channel Setting" + 0.ToString(), selectIndex))
            {
                ChannelSetting_SelectionChanged(null, null); 
            }


        }
        /// <summary>
        /// Builds HistoryInformationCollection again with three text controls, for maximum
        /// temperature, lights-on time and GTIN, from the strings the constructors stored. Each
        /// text box is disabled after it is created, so these values are shown but cannot be
        /// edited. The dictionary is replaced each time, so repeated calls do not collide on keys.
        /// </summary>
        public void SetHistoryInformationIcon()
        {
            HistoryInformationCollection = new Dictionary<string, ControlCollection>();

            #region MaximumTemperature

            TextControl maximumTemperatureUserControl = null;
            // The range of -40 to 80 ℃ and Check = true are passed to CreatTextControlCollection.
            // The decoded text, for example "-10", is shown as is.
            TextControlParamter maximumTempParamter = new TextControlParamter() 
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
            // CreatTextControlCollection returns the created TextControl through the out
            // parameter, and the next lines use it to disable the text box.
            ControlCollection maxTempEditingControlCollection = CreatTextControlCollection(maximumTempParamter, out maximumTemperatureUserControl,null);

            HistoryInformationCollection.Add("Maximum Temperature", maxTempEditingControlCollection);
            maximumTemperatureUserControl.valueTextBox.IsEnabled = false;
            #endregion MaximumTemperature

            #region LightONTime

            TextControl lightOnTimeUserControl = null;

            // Allows -1 to 65534 hours. The value 65535 is handled separately below.
            TextControlParamter lightOntimeParamter =
            new TextControlParamter()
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

            // The check compares the exact text "65535", which the RWBankInfo constructor produces
            // from two 0xFF bytes. The unit is cleared so that "Hours" does not appear after the
            // replacement text.
            if (lightOntimeParamter.Value == "65535")
            {
                lightOntimeParamter.Value = "No record (0xFFFF)";
                lightOntimeParamter.Unit = "";
            }


            ControlCollection lightOnTimeControlCollection = CreatTextControlCollection(lightOntimeParamter, out lightOnTimeUserControl,null);

            HistoryInformationCollection.Add("Lights On Time", lightOnTimeControlCollection);
            lightOnTimeUserControl.valueTextBox.IsEnabled = false;



            #endregion LightOnTime

            #region GTIN

            TextControl gtinControl = null;

            // The GTIN text gets no MaxValue or MinValue, unlike the temperature and lights-on
            // time fields.
            TextControlParamter gtinParamter =
            new TextControlParamter()
            {
                Value = gtin.Value,
                KeyName = "GTIN",
                DisplayLabel = "GTIN",
                DisplayContent = "",
                Check = true,
                type = typeof(string),
                Unit = "",
            };

            ControlCollection gtinControlCollection = CreatTextControlCollection(gtinParamter, out gtinControl,null);

            HistoryInformationCollection.Add("GTIN", gtinControlCollection);
            gtinControl.valueTextBox.IsEnabled = false;



            #endregion
        }

        /// <summary>
        /// Builds the DMX start address as an editable text box, checked against 1..512 and typed
        /// as double, and adds it to GeneralSettingCollection. Like the other general groups, it
        /// must be added after Init and only once per Init.
        /// </summary>
        protected override  void SetDmxStartAddressIcon(string value)
        {
            TextControl dmxStartAddressUserControl = null;
            TextControlParamter dmxStarAddParamter =
            new TextControlParamter()
            {
                Value = value,
                MaxValue = 512.ToString(),
                MinValue = 1.ToString(),

                KeyName = "DMX Start Address",
                DisplayLabel = "DMX Start Address",
                Check = true,
                type = typeof(double),
            };
            ControlCollection dmxStarAddControlCollection = CreatTextControlCollection(dmxStarAddParamter, out dmxStartAddressUserControl, null);
            // Unlike the history fields, this text box is left enabled so the address can be
            // edited.
            dmxStartAddressUserControl.valueTextBox.IsEnabled = true;

            GeneralSettingCollection.Add("DMX Start Address", dmxStarAddControlCollection);
        }

        /// <summary>
        /// Builds a new ConfigureReadWrite whose write list is filled in a fixed order: platform
        /// entries, then channel currents taken from currentVMArray, then driver entries. The
        /// current step throws ArgumentException at the first channel outside
        /// minimumCurrent..maximumCurrent, and then nothing is returned. The bank list holds all
        /// seven banks in order 0 to 6, and the SAP entry is firmwareSapNumber.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();

            HandleRWContent tempSapHandleRWContent = firmwareSapNumber;
         

            // The driver type is stored as the text of the value GetDriverTypeByDimmingStrategy
            // returns.
            string tempDriverType = GetDriverTypeByDimmingStrategy().ToString();

            List<HandleRWContent> tempWriteReadArray = new List<HandleRWContent>();
           
            AddPlatformWriteContent(tempWriteReadArray);

            UpdateChSettingCurrentProperty(tempWriteReadArray);

            AddDriverWriteContent(tempWriteReadArray);


            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            // Added in BankNo order, 0 to 6.
            bankConfigureArray.Add(bank0Configure);
            bankConfigureArray.Add(bank1Configure);
            bankConfigureArray.Add(bank2Configure);
            bankConfigureArray.Add(bank3Configure);

            bankConfigureArray.Add(bank4Configure);
            bankConfigureArray.Add(bank5Configure);
            bankConfigureArray.Add(bank6Configure);

            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = tempSapHandleRWContent;
            configureReadWrite.DriverTypeByDimmingStrategy = tempDriverType;
            configureReadWrite.WriteReadArray = tempWriteReadArray;

            return configureReadWrite;
        }

        /// <summary>
        /// Packages the result the same way as GenerateWriteArray, but fills the ReadWriteArray
        /// field through the parameterless overloads. It takes the channel currents from
        /// channelCurrentPropertyArray instead of currentVMArray. A later call gives the field a
        /// new list, so the list in an earlier result is not changed.
        /// </summary>
        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();

            HandleRWContent tempSapHandleRWContent = firmwareSapNumber;
         

            string tempDriverType = GetDriverTypeByDimmingStrategy().ToString();

           
            // Must be reset before the three calls below, because they add to this field instead
            // of to a local list.
            ReadWriteArray = new List<HandleRWContent>();
     
            AddPlatformWriteContent();
            
            UpdateChSettingCurrentProperty();

            AddDriverWriteContentFromReadSetting();


            List<BankConfigure> bankConfigureArray = new List<BankConfigure>();
            // Same seven banks in the same order as GenerateWriteArray.
            bankConfigureArray.Add(bank0Configure);
            bankConfigureArray.Add(bank1Configure);
            bankConfigureArray.Add(bank2Configure);
            bankConfigureArray.Add(bank3Configure);
            bankConfigureArray.Add(bank4Configure);
            bankConfigureArray.Add(bank5Configure);
            bankConfigureArray.Add(bank6Configure);

            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = tempSapHandleRWContent;
            configureReadWrite.DriverTypeByDimmingStrategy = tempDriverType;
            configureReadWrite.WriteReadArray = ReadWriteArray;

            return configureReadWrite;
        }



        /// <summary>
        /// Copies each channel's current from currentVMArray into channelCurrentPropertyArray and
        /// adds that entry to the given list. When currentVMArray is null, nothing is checked or
        /// added. The bounds are inclusive: with a minimum of 100 and a maximum of 700, 700 passes
        /// and 750 throws "Channel 1 current should between 100 and 700." A throw stops the loop,
        /// but earlier channels stay updated and added.
        /// </summary>
        protected void UpdateChSettingCurrentProperty(List< HandleRWContent> handleRWContentArray)
        {
            int chLength = Convert.ToInt32(outputChannelNumber.Value);
            if (currentVMArray != null)
            {
                for (int i = 0; i < chLength; i++)
                {
                    if ((currentVMArray[i].CURRENT < Convert.ToUInt16(minimumCurrent.Value)) ||(currentVMArray[i].CURRENT > Convert.ToUInt16(maximumCurrent.Value)))
                    {
                        throw new ArgumentException("\r\nChannel " + (i+1).ToString() + " current should between " + Convert.ToUInt16(minimumCurrent.Value).ToString() + " and " + Convert.ToUInt16(maximumCurrent.Value).ToString() + ".");
                    }

                    // Overwrites the stored value, so later reads of channelCurrentPropertyArray
                    // see the edited current.
                    channelCurrentPropertyArray[i].Value = currentVMArray[i].CURRENT.ToString();
                    AddWriteArray(handleRWContentArray, channelCurrentPropertyArray[i],false);
                }
            }

        }


        /// <summary>
        /// Checks the stored channel currents, not values from the view model, and adds them to
        /// ReadWriteArray, which must already be a list. GenerateWriteArrayFromSettingControl
        /// creates it first. The values are parsed as Int16, so text above 32767 throws
        /// OverflowException before the range check. The bounds are inclusive here too.
        /// </summary>
        protected virtual void UpdateChSettingCurrentProperty()
        {
            int chLength = Convert.ToInt32(outputChannelNumber.Value);
            for (int i = 0; i < chLength; i++)
            {
                if ( Convert.ToInt16(channelCurrentPropertyArray[i].Value) < Convert.ToInt16(minimumCurrent.Value) ||
                    Convert.ToInt16(channelCurrentPropertyArray[i].Value) > Convert.ToInt16(maximumCurrent.Value))
                {
                    throw new ArgumentException("\r\nChannel " + (i + 1).ToString() + " current should between " + minimumCurrent.Value + " and " + maximumCurrent.Value + ".");
                }

                AddWriteArray(ReadWriteArray, channelCurrentPropertyArray[i], false);
            }
        }
        /// <summary>
        /// Splits the stored 16-bit version into a high and a low byte. 261 (0x0105) gives "1.05",
        /// and 522 (0x020A) gives "2.10". The low byte is always shown with two digits, and text
        /// above 65535 throws during the parse.
        /// </summary>
        public override string GetDriverVersion()
        {
            UInt16 tempVersion = Convert.ToUInt16(firmwareVersion.Value);
            return ((tempVersion >> 8).ToString() + "." + (tempVersion & 0x0FF).ToString("D2"));
        }

        /// <summary>
        /// Returns the stored serial string as it is, from whichever constructor filled it.
        /// </summary>
        public override string GetSerialNumber()
        {
            return driverSerialNumber.Value;
        }


        /// <summary>
        /// Always returns false for this control.
        /// </summary>
        protected override bool SupportEnableAuxFunction()
        {
            return false;
        }
    }
}
