/*
 * Builds a device-specific settings controller from a tag read through NFCRWProcessDlg or from a
 * saved file, and keeps it in static state shared by all callers. Both CreatSettingControl
 * overloads choose a controller family by bank count, then narrow it by design versions, an
 * identification code or the driver type Configure maps from the SAP number. On success the
 * controller's generated write array is stored in SettingControlParameter and a filtered
 * name-to-value view in NfcSettings. WriteSettings and SaveSettingsToFile copy edited values into
 * that same array before writing it out, so a read or load must come first.
 */
namespace Ellatro.TouchSetting.Setting
{
    using Ellatro.TouchSetting.Help;
    using NfcReadWrite.JsonConfigure;
    using NfcReadWrite.NfcHandle;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Every member is static, so all callers share one current controller, one write array and one
    /// settable-value view; each successful CreatSettingControl call replaces all three.
    /// </summary>
    public class SettingFactory
    {
        /// <summary>
        /// Current controller behind SettingControlParas. It starts null, is replaced by every
        /// CreatSettingControl call (also on failure paths), and SaveSettingsToFile treats null as
        /// "nothing read or loaded yet".
        /// </summary>
        private static SettingControlBase settingControl;
        /// <summary>
        /// Names that GetSettablePara lets through into NfcSettings. Matching uses List.Contains
        /// with the default string comparer, so case and spacing must match exactly ("Ch1 Fade
        /// Time" and "CH1 Current" differ in case). Names repeat across the groups; repeats do not
        /// change the filter result.
        /// </summary>
        private static List<string> WritebaleParas = new List<string>() { "Maximum Power","Maximum Current","Minimum Current","Aux Power","Physical CCT Coolest","Physical CCT Warmest","Logical CCT Coolest",
                                                                                "Logical CCT Warmest","CH1 Current","CH2 Current","Solo CH1 Disable","Solo CH2 Disable","Dimming Strategy","Dimming Mode DT8","DALI Power","Minimum Level","CH1 Minimum Level","CH1 Dimming Curve","CH2 Minimum Level",
                                                                                "CH2 Dimming Curve","CV Voltage","CV Mode Enable","Power On Tc","Power On Level","System Failure Level","System Failure Tc","Logarithm","PWM Enable","RedX","RedY",
                                                                                "GreenX","GreenY","BlueX","BlueY","CH1 Current","CH2 Current","CH3 Current","CH4 Current","CH1 Minimum Level","CH1 Dimming Curve","CH2 Minimum Level","CH2 Dimming Curve","CH3 Minimum Level","CH3 Dimming Curve","CH4 Minimum Level",
                                                                                "CH4 Dimming Curve","Solo CH1 Setting","Solo CH2 Setting","Solo CH3 Setting","Solo CH4 Setting","4Ch Address Count","Dimming Strategy","CH1 Dimming Curve","CH2 Dimming Curve","CH1 Minimum Level","CH2 Minimum Level",
                                                                                "DMX Start Address","CH1 Dmx Power On Level","CH2 Dmx Power On Level","CH1 Dmx Failure Level","CH2 Dmx Failure Level","CH1 Dmx Failure Action",
                                                                                "CH2 Dmx Failure Action","Bit Control","Failure delay time", "Fade Time","Dmx Power On CT","Dmx Failure CT","Device Label",
                                                                                "CV Voltage","CV Mode Enable","Dimming Curve","CH1 Minimum Level","CH1 Dmx Power On Level","CH2 Dmx Power On Level","CH3 Dmx Power On Level",
                                                                                "CH4 Dmx Power On Level","CH1 Dmx Failure Action","CH2 Dmx Failure Action","CH1 Dmx Failure Level","CH2 Dmx Failure Level",
                                                                                "CH3 Dmx Failure Level","CH4 Dmx Failure Level","Network Resolution","Failure delay time","Power Scaling","Address Count",
                                                                                "CH1 Current","CH2 Current","CH3 Current","CH4 Current","CH1 Setting","CH2 Setting","CH3 Setting","CH4 Setting",
                                                                                "DMX Start Address","Fade Time","Device Label","CH1 Dimming Curve","CH1 Minimum Level","CH1 Maximum 0-10V Input Voltage",
                                                                                "CH1 Minimum 0-10V Input Voltage","Ch1 Fade Time","Ch2 Fade Time","Intensity Ratio", "NTC", 
                                                                                "Warmest Level", "Coolest Level"};//30/1/27 add new features

        /// <summary>
        /// Holds no state of its own; an instance adds nothing because every field and method is
        /// static.
        /// </summary>
        public SettingFactory()
        {
        }

        /// <summary>
        /// Write array of the current controller, or of a loaded file. Both CreatSettingControl
        /// overloads set it only on their success paths. LoadSettingsFromFile assigns it before
        /// calling CreatSettingControl, so it stays set to the loaded content even when that call
        /// returns false. WriteSettings and SaveSettingsToFile edit the HandleRWContent entries in
        /// place.
        /// </summary>
        private static ConfigureReadWrite SettingControlParameter { get; set; }

        /// <summary>
        /// Name-to-value view built by GetSettablePara from SettingControlParameter's entries. It
        /// is rebuilt whenever a controller is created, but WriteSettings and SaveSettingsToFile do
        /// not refresh it after changing values.
        /// </summary>
        public static Dictionary<string, string> NfcSettings { get; set; }


        /// <summary>
        /// Read-only access to the controller that the last CreatSettingControl call left in place;
        /// it can be a fallback controller if that call returned false.
        /// </summary>
        public static SettingControlBase SettingControlParas
        {
            get
            {
                return settingControl;
            }
        }

        /// <summary>
        /// Reads the tag through a dialog and picks a controller from the bank count: 8, 6 and 7
        /// banks use design versions, 5 banks use an identification code and then the SAP lookup,
        /// and any other count uses the SAP lookup with the base SettingControl family. Returns
        /// true only after SettingControlParameter and NfcSettings were rebuilt. On false,
        /// settingControl may still be replaced by a fallback controller, while
        /// SettingControlParameter and NfcSettings keep their previous values.
        /// </summary>
        public static bool CreatSettingControl()
        {
            // The dialog built without arguments performs the read; its ReadBankInfo holds the
            // bank data that every probe and final controller below is built from.
            NFCRWProcessDlg nfcwriteHandle = new NFCRWProcessDlg();

            // A cancelled or failed read stops here and leaves all static state as it was.
            if (nfcwriteHandle.ShowDialog() == false)
                return  false;          
            var readBankInfo = nfcwriteHandle.ReadBankInfo;

            // Eight banks: the read starts with the generic 8-bank controller, which also serves
            // as the probe for the two version numbers.
            if (readBankInfo.updateBankInfoArray.Count() == 8)
            {
                settingControl = new SettingControl08Banks(readBankInfo);
                try
                {
                    ushort? platformDriverVersion = settingControl.GetPlatformDesignVersion();//驱动版本在EEPROM中没有对应的项
                    ushort? downloadVersion = settingControl.GetODMDesignVersion();
                   
                    // If either version is null, nothing is generated and the method falls through
                    // to return false, keeping the 8-bank probe as settingControl.
                    if (platformDriverVersion != null && downloadVersion != null)
                    {
                     
                        // Packs the platform version into the upper byte and ORs in the ODM
                        // version. For example, platform 80 and download 1 give 80 << 8 = 20480,
                        // then 20480 | 1 = 20481. An ODM value of 256 or more would overlap the
                        // platform bits.
                        int? ident = (int?)(platformDriverVersion << 8) | downloadVersion;
                        switch (ident)
                        {
                            // Only this combined value switches to a specific controller; any
                            // other value keeps the generic 8-bank controller and still succeeds.
                            case 20481:
                                settingControl = new SettingControlDmx4Ch08Banks(readBankInfo);
                                break;
                        }
                        // The write array is generated from whichever controller the switch left
                        // in place, and the settable view is filtered from it.
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception)
                {
                    // A throw from a version read or from generation leaves a fresh generic 8-bank
                    // controller, but SettingControlParameter and NfcSettings are not updated.
                    settingControl = new SettingControl08Banks(readBankInfo);
                }
                return false;
            }



            // Six banks are probed with the 5-bank controller class; only ODM versions 50 and 60
            // upgrade it to a 6-bank class.
            if (readBankInfo.updateBankInfoArray.Count() == 6)
            {
                settingControl = new SettingControl05Banks(readBankInfo);
                try
                {
                    ushort? downloadVersion = settingControl.GetODMDesignVersion();
                    if (downloadVersion != null)
                    {
                        // Any other non-null ODM version keeps the 5-bank probe and still returns
                        // true after generation.
                        switch (downloadVersion)
                        {
                            case 50:
                                settingControl = new SettingControlDali1Ch06BanksD4i(readBankInfo, true);
                                break;
                            case 60:
                                settingControl = new SettingControlDali2Ch06BanksD4i(readBankInfo, true);
                                break;
                            default:
                                //Do nothing
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception)
                {
                    // After a throw, settingControl is reset to a fresh 5-bank controller and the
                    // method returns false without touching the write array.
                    settingControl = new SettingControl05Banks(readBankInfo);
                }
                return false;
            }


            // Seven banks take up to two attempts. The second attempt runs only if the first one
            // gets a null ODM version or throws, because a non-null version always returns from
            // the first.
            if (readBankInfo.updateBankInfoArray.Count() == 7)
            {
                try
                {
                    // The generic 7-bank controller is the first probe for the ODM version.
                    settingControl = new SettingControl07Banks(readBankInfo);
                    ushort? downloadVersion = settingControl.GetODMDesignVersion();
                    if (downloadVersion != null)
                    {

                        // Versions 70, 71 and 111 pick a specific 7-bank controller; any other
                        // version keeps the generic one and still returns true.
                        switch (downloadVersion)
                        {
                            case 70:
                                settingControl = new SettingControlDali4ChXY07Banks(readBankInfo, true);
                                break;
                            case 71:
                                settingControl = new SettingControlDali4ChXY07Banks1(readBankInfo, true);
                                break;
                            case 111:
                                settingControl = new SettingControlDali4Ch07Banks5Ch(readBankInfo, true);
                                break;
                            default:
                                //Do nothing
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception){ }
                
                try
                {
                    // Second probe: the two-channel 7-bank controller built with false is used
                    // only to read the ODM version.
                    settingControl = new SettingControlDali2Ch07BanksD4i(readBankInfo, false);
                    ushort? downloadVersion = settingControl.GetODMDesignVersion();
                    if (downloadVersion != null)
                    {
                        // Versions 100 and 110 rebuild with true; any other version keeps the
                        // probe built with false and still succeeds.
                        switch (downloadVersion)
                        {
                            case 100:
                                settingControl = new SettingControlDali2Ch07BanksD4i(readBankInfo, true);
                                break;
                            case 110:
                                settingControl = new SettingControlDali2Ch07BanksD4iV2(readBankInfo, true);
                                break;
                            default:
                                //Do nothing
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception){ }
                // Reached when both probes return a null version or throw; settingControl keeps
                // whatever the last attempt assigned.
                return false;              
            }
     

            // Five banks go through three stages: the identification code, then the SAP lookup
            // with the 5-bank probe, then the SAP lookup with the 2Ch/4Ch probe. The first stage
            // that completes without a throw returns.
            if (readBankInfo.updateBankInfoArray.Count() == 5)
            {
                // Cleared so a throw from the first constructor below does not leave the previous
                // read's controller in place.
                settingControl = null;
                try
                {
                    // Probe built with false, used only to read the identification code.
                    settingControl = new SettingControl0To10VTraic2Ch05Banks(readBankInfo, false);                  
                    ushort? identification = settingControl.GetIdentificationCode();

                    // 0xff skips to the SAP lookup. A null code passes this test too, because a
                    // lifted != on a nullable treats null as not equal to 0xff, so it returns true
                    // with the probe controller.
                    if (identification != 0xff)
                    {

                        switch (identification)
                        {
                            // 0xC0 rebuilds the probe with true and drops the GTIN entry from its
                            // history collection, so GTIN is not shown with the other history
                            // items.
                            case 0xC0:
                                settingControl = new SettingControl0To10VTraic2Ch05Banks(readBankInfo, true);
                                settingControl.HistoryInformationCollection.Remove("GTIN");
                                break;
                            default:
                                //Do nothing
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception) { }
                    // Second stage, reached when the code is 0xff or the first stage threw: the
                    // driver type comes from the SAP number that Configure maps.
                    try
                    {
                        //根据运输包装中的型号结合配置文件识别
                        settingControl = new SettingControl05Banks(readBankInfo);
                        // The SAP number is read through the generic 5-bank controller so the
                        // lookup works before the real driver type is known.
                        string driverSAPNumber = settingControl.GetSapNumber(readBankInfo);
                        Configure configure = new Configure();
                        // Configure maps the SAP number to a dimming-strategy type; an unknown
                        // number ends in the switch's default case.
                        Configure.DriverTypeByDimmingStrategy driverType = configure.GetStrategyBySap(driverSAPNumber);

                        switch (driverType)
                        {
                            case Configure.DriverTypeByDimmingStrategy.ZeroTenV1Chan:
                                settingControl = new SettingControl0To10V1Ch05Banks(readBankInfo, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithoutPower:
                                settingControl = new SettingControlDali2Ch05Banks(readBankInfo, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithoutPowerPlusCV:
                                settingControl = new SettingControlDali2Ch05BanksCV(readBankInfo, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithoutPowerPlusCVNonStandardCurve:
                                settingControl = new SettingControlDali2Ch05BanksCVStandardCurve(readBankInfo, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithPowerPlusCVNonStandardCurve:
                                settingControl = new SettingControlDali2Ch05BanksCVStandardCurve(readBankInfo, true);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DT8CCTWithoutPower:
                                // The extra integer argument (0 here, 1 for the DT6 cases) selects
                                // a constructor variant of the two-channel controller; the
                                // with-power and without-power cases differ only in the final
                                // flag.
                                settingControl = new SettingControlDali2Ch05Banks(readBankInfo, 0, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithPower:
                                settingControl = new SettingControlDali2Ch05Banks(readBankInfo, true);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithPowerPlusCV:
                                settingControl = new SettingControlDali2Ch05BanksCV(readBankInfo, true);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DT8CCTWithPower:
                                settingControl = new SettingControlDali2Ch05Banks(readBankInfo, 0, true);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DT6CCTWithPower:
                                settingControl = new SettingControlDali2Ch05Banks(readBankInfo, 1, true);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DT6CCTWithoutPower:
                                settingControl = new SettingControlDali2Ch05Banks(readBankInfo, 1, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithPower:
                                settingControl = new SettingControlDali1Ch05Banks(readBankInfo, true);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithoutPower:
                                settingControl = new SettingControlDali1Ch05Banks(readBankInfo, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithoutPowerPlusCV:
                                settingControl = new SettingControlDali1Ch05BanksCV(readBankInfo, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithoutPowerPlusCVNonStandardCurve:
                                settingControl = new SettingControlDali1Ch05BanksCVStandardCurve(readBankInfo, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithoutPowerNonStandardCurve:
                                settingControl = new SettingControlDali1Ch05BanksStandardCurve(readBankInfo, false);
                                break;
                            // The DMX and 0-10V 2Ch/4Ch controllers drop GTIN from their history
                            // items, like the identification-code path above.
                            case Configure.DriverTypeByDimmingStrategy.DMX:
                                settingControl = new SettingControlDmx2Ch05Banks(readBankInfo);
                                settingControl.HistoryInformationCollection.Remove("GTIN");
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DMXPlusCV:
                                settingControl = new SettingControlDmx2Ch05BanksCV(readBankInfo);
                                settingControl.HistoryInformationCollection.Remove("GTIN");
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DMX1Chan:
                                settingControl = new SettingControlDmx1Ch05Banks(readBankInfo);
                                settingControl.HistoryInformationCollection.Remove("GTIN");
                                break;
                            case Configure.DriverTypeByDimmingStrategy.ZeroTenV2ChanFor2Ch4ChEEprom:
                                settingControl = new SettingControl0To10V2Ch05Banks2Ch4(readBankInfo, false);
                                settingControl.HistoryInformationCollection.Remove("GTIN");
                                break;
                            // An unrecognised SAP number is reported, but the method still
                            // continues with the generic 5-bank controller and returns true.
                            default:
                                MessageBox.Show($"The SAP number of the driver({driverSAPNumber}) cannot be recognized." +
                                    "You could download the latest Configure.dat from the website,or contact FAE for more information.");
                                settingControl = new SettingControl05Banks(readBankInfo); //使用默认的setting control
                                break;
                        }
                        // Every case here, including the default, leads to generation and a true
                        // result, so the third stage below runs only when this stage threw.
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                    catch (Exception)  
                    {
                    }

                // Cleared so a throw from the next constructor cannot leave the controller from
                // the stage that just failed.
                settingControl = null;
                try
                {
                    // Third stage: the SAP number is read through the 2Ch/4Ch 5-bank controller
                    // instead, for drivers whose memory layout made the previous probe throw.
                    settingControl = new SettingControl05BanksFor2ChAnd4Ch(readBankInfo);
                    string driverSAPNumber = settingControl.GetSapNumber(readBankInfo);
                    Configure configure = new Configure();
                    Configure.DriverTypeByDimmingStrategy driverType = configure.GetStrategyBySap(driverSAPNumber);

                    // Only the two 0-10V 2Ch/4Ch types are matched here; every other type shows
                    // the message and falls back to the generic 5-bank controller with a true
                    // result.
                    switch (driverType)
                    {
                        case Configure.DriverTypeByDimmingStrategy.ZeroTenV2ChanFor2Ch4ChEEprom:
                            settingControl = new SettingControl0To10V2Ch05Banks2Ch4(readBankInfo, false);
                            settingControl.HistoryInformationCollection.Remove("GTIN");
                            break;
                        case Configure.DriverTypeByDimmingStrategy.ZeroTenV4ChanFor2Ch4ChEEprom:
                            settingControl = new SettingControl0To10V4Ch05Banks2Ch4(readBankInfo, false);
                            settingControl.HistoryInformationCollection.Remove("GTIN");
                            break;
                        default:
                            MessageBox.Show($"The SAP number of the driver({driverSAPNumber}) cannot be recognized." +
                                    "You could download the latest Configure.dat from the website,or contact FAE for more information..");
                            settingControl = new SettingControl05Banks(readBankInfo); //使用默认的setting control
                            break;
                    }
                    SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                    NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                    return true;
                }
                catch (Exception)
                {
                    // When all three stages throw, the 2Ch/4Ch probe becomes the controller and
                    // the method returns false with SettingControlParameter unchanged.
                    settingControl = new SettingControl05BanksFor2ChAnd4Ch(readBankInfo);
                }
                return false;
            }
            else
            {
                // Any bank count other than 8, 7, 6 or 5 uses the base SettingControl family.
                // Built with false, it serves as the probe for the SAP number.
                settingControl = new SettingControl(readBankInfo, false);
                try
                {
                    //根据运输包装中的型号结合配置文件识别
                    string driverSAPNumber = settingControl.GetSapNumber(readBankInfo);
                    // Same SAP-to-driver-type lookup as the 5-bank path, feeding a switch over the
                    // base-family controllers.
                    Configure configure = new Configure();
                    Configure.DriverTypeByDimmingStrategy driverType = configure.GetStrategyBySap(driverSAPNumber);

                    // For the four CCT types with or without power, the firmware version chooses
                    // between the old and the current two-channel controller; the DT6 and DMX
                    // types do not check firmware.
                    switch (driverType)
                    {
                        case Configure.DriverTypeByDimmingStrategy.ZeroTenV:
                            settingControl = new SettingControl0To10V(readBankInfo);
                            break;
                        case Configure.DriverTypeByDimmingStrategy.ZeroTenVForDalnorix:
                            settingControl = new SettingControl0To10VForDalnorix(readBankInfo);
                            break;
                        case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithoutPower:
                            // Firmware below 118 selects the old two-channel controller for both
                            // the with-power and the without-power flag; 118 or above selects the
                            // current controller.
                            if(SettingControl.GetFirmwareVersion(readBankInfo) < 118)
                            {
                                settingControl = new SettingControlOldDali2Ch(readBankInfo, false);
                            }
                            else
                            {
                                settingControl = new SettingControlDali2Ch(readBankInfo, false);
                            }
                            break;
                        case Configure.DriverTypeByDimmingStrategy.DT8CCTWithoutPower:
                            if (SettingControl.GetFirmwareVersion(readBankInfo) < 118)
                            {
                                settingControl = new SettingControlOldDali2Ch(readBankInfo, false);
                            }
                            else
                            {
                                settingControl = new SettingControlDali2Ch(readBankInfo, 0, false);
                            }
                            break;
                        case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithPower:
                            if (SettingControl.GetFirmwareVersion(readBankInfo) < 118)
                            {
                                settingControl = new SettingControlOldDali2Ch(readBankInfo, true);
                            }
                            else
                            {
                                settingControl = new SettingControlDali2Ch(readBankInfo, true);
                            }
                            break;
                        case Configure.DriverTypeByDimmingStrategy.DT8CCTWithPower:
                            if (SettingControl.GetFirmwareVersion(readBankInfo) < 118)
                            {
                                settingControl = new SettingControlOldDali2Ch(readBankInfo, true);
                            }
                            else
                            {
                                settingControl = new SettingControlDali2Ch(readBankInfo, 0, true);
                            }
                            break;
                        case Configure.DriverTypeByDimmingStrategy.DT6CCTWithPower:
                            settingControl = new SettingControlDali2Ch(readBankInfo, 1, true);
                            break;
                        case Configure.DriverTypeByDimmingStrategy.DT6CCTWithoutPower:
                            settingControl = new SettingControlDali2Ch(readBankInfo, 1, false);
                            break;
                        case Configure.DriverTypeByDimmingStrategy.DMX:
                            settingControl = new SettingControlDmx2Ch(readBankInfo);
                            break;
                        // An unrecognised SAP number shows the message and keeps a generic
                        // controller, but still generates the write array and returns true.
                        default:
                            MessageBox.Show($"The SAP number of the driver({driverSAPNumber}) cannot be recognized." +
                                            "You could download the latest Configure.dat from the website,or contact FAE for more information.");
                            settingControl = new SettingControl(readBankInfo, false); //使用默认的setting control
                            break;
                    }
                    SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                    NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                    return true;
                }
                catch (Exception)
                {
                    // A throw from the SAP read, the lookup or generation leaves a generic
                    // controller and returns false without updating SettingControlParameter or
                    // NfcSettings.
                    settingControl = new SettingControl(readBankInfo, false);
                }
                return false;
            }
        }

        /// <summary>
        /// Same selection as the NFC overload, but from a loaded ConfigureReadWrite, so no dialog
        /// is shown and every controller is built from the loaded bank configuration. The 8-, 7-
        /// and 6-bank cases return from their own branches. Five banks fall through to the SAP
        /// lookup only when the identification code is 0xff or its probe threw, and every other
        /// count goes straight to that lookup. On success SettingControlParameter is replaced by
        /// the newly generated array rather than kept as loaded.
        /// </summary>
        public static bool CreatSettingControl(ConfigureReadWrite configureReadWrite)
        {
            // Eight banks: generic 8-bank controller as the probe for the platform and ODM
            // versions, as on the NFC path.
            if (configureReadWrite.BankConfigureArray.Count() == 8)
            {
                settingControl = new SettingControl08Banks(configureReadWrite);
                try
                {
                    ushort? platformDriverVersion = settingControl.GetPlatformDesignVersion();//驱动版本在EEPROM中没有对应的项
                    ushort? downloadVersion = settingControl.GetODMDesignVersion();

                    if (platformDriverVersion != null && downloadVersion != null)
                    {

                        // Same packing as on the NFC path: platform 80 and ODM 1 give (80 << 8) |
                        // 1 = 20481.
                        int? ident = (int?)(platformDriverVersion << 8) | downloadVersion;
                        switch (ident)
                        {
                            // Unlike the NFC path, this branch also drops GTIN from the DMX
                            // 4-channel controller's history items.
                            case 20481:
                                settingControl = new SettingControlDmx4Ch08Banks(configureReadWrite);
                                settingControl.HistoryInformationCollection.Remove("GTIN");
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception)
                {
                    // On a throw the generic 8-bank controller is restored and false is returned.
                    settingControl = new SettingControl08Banks(configureReadWrite);
                }
                return false;
            }

            // Seven banks take up to three attempts, each tried only if the one before got a null
            // ODM version or threw.
            if (configureReadWrite.BankConfigureArray.Count() == 7)
            {
                try
                {
                    // First attempt: generic 7-bank probe; versions 70, 71 and 111 pick a specific
                    // controller, and any other version keeps the generic one with a true result.
                    settingControl = new SettingControl07Banks(configureReadWrite);
                    ushort? downloadVersion = settingControl.GetODMDesignVersion();
                    if(downloadVersion != null)
                    {
                        
                        switch (downloadVersion)
                        {
                            case 70:
                                settingControl = new SettingControlDali4ChXY07Banks(configureReadWrite, true);
                                break;
                            case 71:
                                settingControl = new SettingControlDali4ChXY07Banks1(configureReadWrite, true);
                                break;
                            case 111:
                                settingControl = new SettingControlDali4Ch07Banks5Ch(configureReadWrite, true);
                                break;
                            default:
                                //Do nothing
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception) { }
                
                try
                {
                    // Second attempt: unlike the NFC path, the two-channel probe is built with
                    // true, so an unmatched version keeps a true-flag controller.
                    settingControl = new SettingControlDali2Ch07BanksD4i(configureReadWrite, true);
                    ushort? downloadVersion = settingControl.GetODMDesignVersion();
                    if (downloadVersion != null)
                    {
                        switch (downloadVersion)
                        {
                            case 100:
                                settingControl = new SettingControlDali2Ch07BanksD4i(configureReadWrite, true);
                                break;
                            case 110:
                                settingControl = new SettingControlDali2Ch07BanksD4iV2(configureReadWrite, true);
                                break;
                            default:
                                //Do nothing
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception) { }
                
                //xy start
                try
                {
                    // Third attempt repeats the first probe without the 111 case; it is reached
                    // only when both earlier attempts got a null version or threw.
                    settingControl = new SettingControl07Banks(configureReadWrite);
                    ushort? downloadVersion = settingControl.GetODMDesignVersion();
                    if (downloadVersion != null)
                    {
                        switch (downloadVersion)
                        {
                            case 70:
                                settingControl = new SettingControlDali4ChXY07Banks(configureReadWrite, true);
                                break;
                            case 71:
                                settingControl = new SettingControlDali4ChXY07Banks1(configureReadWrite, true);
                                break;
                            default:
                                //Do nothing
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception)
                {
                    // After the last attempt throws, the generic 7-bank controller is left as
                    // settingControl and false is returned.
                    settingControl = new SettingControl07Banks(configureReadWrite);
                   
                }
                
                return false;
               
            }

            // Six banks use the 5-bank probe; ODM 50 and 60 select the 6-bank classes, and any
            // other version keeps the probe with a true result.
            if (configureReadWrite.BankConfigureArray.Count() == 6)
            {
                settingControl = new SettingControl05Banks(configureReadWrite);
                try
                {
                    ushort? downloadVersion = settingControl.GetODMDesignVersion();
                    if (downloadVersion != null)
                    {
                        switch (downloadVersion)
                        {
                            case 50:
                                settingControl = new SettingControlDali1Ch06BanksD4i(configureReadWrite, true);
                                break;
                            case 60:
                                settingControl = new SettingControlDali2Ch06BanksD4i(configureReadWrite, true);
                                break;
                            default:
                                //Do nothing
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                catch (Exception)
                {
                    // A throw resets to a fresh 5-bank controller and returns false.
                    settingControl = new SettingControl05Banks(configureReadWrite);
                }
                return false;
            }

            // Five banks try the identification code first; if it is 0xff or the probe throws,
            // control continues into the SAP block below instead of returning.
            if (configureReadWrite.BankConfigureArray.Count() == 5)
            {
                try
                {
                    // This probe uses the single-argument constructor, unlike the NFC path, which
                    // passes a flag.
                    settingControl = new SettingControl0To10VTraic2Ch05Banks(configureReadWrite); 
                    ushort? identification = settingControl.GetIdentificationCode();

                    // As on the NFC path, a null code also satisfies != 0xff and returns true with
                    // the probe controller.
                    if (identification != 0xff)
                    {

                        switch (identification)
                        {
                            case 0xC0:
                                settingControl = new SettingControl0To10VTraic2Ch05Banks(configureReadWrite);
                                settingControl.HistoryInformationCollection.Remove("GTIN");
                                break;
                            default:
                                //Do nothing
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;

                    }
                }
                catch (Exception)
                {
                
                }

            }
            {   //根据运输包装中的型号结合配置文件识别
                // Reached by 5-bank content that did not match an identification code and by every
                // bank count not handled above; the SAP number comes from the loaded content, not
                // from the banks.
                string driverSAPNumber = configureReadWrite.Sap.Value;
                Configure.DriverTypeByDimmingStrategy driverType = Configure.DriverTypeByDimmingStrategy.Uncertain;
                // The driver type stored in the file must parse as an enum name for this path to
                // continue; otherwise the method returns false at the end.
                bool flag = Enum.TryParse(configureReadWrite.DriverTypeByDimmingStrategy, out driverType);
                Configure configure = new Configure();
                // The parsed value is replaced here, so the stored type only decides the flag, and
                // the controller is chosen from the SAP lookup.
                driverType = configure.GetStrategyBySap(driverSAPNumber);
                if (flag)
                {
                    settingControl = null;
                    configure.GetDimmingStrategy(driverType, driverSAPNumber);
                    // The 5-bank and the base-family switches are split by bank count again
                    // because content of any other count also reaches this block.
                    if (configureReadWrite.BankConfigureArray.Count() == 5)
                    {
                        try
                        {
                            // Every type, including Uncertain and unknown ones, maps to some
                            // controller here, so this try returns true unless a constructor or
                            // generation throws.
                            switch (driverType)
                            {
                                case Configure.DriverTypeByDimmingStrategy.ZeroTenV1Chan:
                                    settingControl = new SettingControl0To10V1Ch05Banks(configureReadWrite);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithoutPower:
                                    settingControl = new SettingControlDali2Ch05Banks(configureReadWrite, false);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithoutPowerPlusCV:
                                    settingControl = new SettingControlDali2Ch05BanksCV(configureReadWrite, false);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithoutPowerPlusCVNonStandardCurve:
                                    settingControl = new SettingControlDali2Ch05BanksCVStandardCurve(configureReadWrite,false);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithPowerPlusCVNonStandardCurve:
                                    settingControl = new SettingControlDali2Ch05BanksCVStandardCurve(configureReadWrite,true);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.DT8CCTWithoutPower:
                                    settingControl = new SettingControlDali2Ch05Banks(configureReadWrite, 0, false);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithPower:
                                    // Unlike the NFC path, the BothCCT8And6 with-power cases pass
                                    // 2 as the extra constructor argument.
                                    settingControl = new SettingControlDali2Ch05Banks(configureReadWrite, 2, true);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithPowerPlusCV:
                                    settingControl = new SettingControlDali2Ch05BanksCV(configureReadWrite, 2, true);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.DT8CCTWithPower:
                                    settingControl = new SettingControlDali2Ch05Banks(configureReadWrite, 0, true);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.DT6CCTWithPower:
                                    settingControl = new SettingControlDali2Ch05Banks(configureReadWrite, 1, true);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.DT6CCTWithoutPower:
                                    settingControl = new SettingControlDali2Ch05Banks(configureReadWrite, 1, false);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithPower:
                                    settingControl = new SettingControlDali1Ch05Banks(configureReadWrite, true);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithoutPower:
                                    settingControl = new SettingControlDali1Ch05Banks(configureReadWrite, false);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithoutPowerPlusCV:
                                    settingControl = new SettingControlDali1Ch05BanksCV(configureReadWrite, false);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.DMX:
                                    settingControl = new SettingControlDmx2Ch05Banks(configureReadWrite);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.DMXPlusCV:
                                    settingControl = new SettingControlDmx2Ch05BanksCV(configureReadWrite);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.DMX1Chan:
                                    settingControl = new SettingControlDmx1Ch05Banks(configureReadWrite);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithoutPowerNonStandardCurve:
                                    settingControl = new SettingControlDali1Ch05BanksStandardCurve(configureReadWrite, false);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.Dali1ChannWithoutPowerPlusCVNonStandardCurve:
                                    settingControl = new SettingControlDali1Ch05BanksCVStandardCurve(configureReadWrite, false);
                                    break;
                                // Uncertain and every type without a case of its own get the
                                // generic 5-bank controller without a message.
                                case Configure.DriverTypeByDimmingStrategy.Uncertain:
                                    settingControl = new SettingControl05Banks(configureReadWrite);
                                    break;
                                default:
                                    settingControl = new SettingControl05Banks(configureReadWrite);
                                    break;
                            }
                            SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                            NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                            return true;
                        }
                        catch (Exception)
                        {
                        }

                        // Reached only when the previous try threw, since every type there ends in
                        // a true result.
                        settingControl = null;
                        try
                        {
                            configure.GetDimmingStrategy(driverType, driverSAPNumber);
                            switch (driverType)
                            {
                                // The 2-channel 0-10V controller keeps its GTIN item here, while
                                // the 4-channel one drops it.
                                case Configure.DriverTypeByDimmingStrategy.ZeroTenV2ChanFor2Ch4ChEEprom:
                                    settingControl = new SettingControl0To10V2Ch05Banks2Ch4(configureReadWrite);
                                    break;
                                case Configure.DriverTypeByDimmingStrategy.ZeroTenV4ChanFor2Ch4ChEEprom:
                                    settingControl = new SettingControl0To10V4Ch05Banks2Ch4(configureReadWrite);
                                    settingControl.HistoryInformationCollection.Remove("GTIN");
                                    break;
                                // Unknown types show the message and continue with the 2Ch/4Ch
                                // 5-bank controller, still returning true.
                                default:
                                    MessageBox.Show($"The SAP number of the driver({driverSAPNumber}) cannot be recognized." +
                                    "You could download the latest Configure.dat from the website,or contact FAE for more information.");
                                    settingControl = new SettingControl05BanksFor2ChAnd4Ch(configureReadWrite);
                                    break;
                            }
                            SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                            NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                            return true;
                        }
                        catch (Exception)
                        {
                            // If this try also throws, the 2Ch/4Ch controller is kept and false is
                            // returned.
                            settingControl = new SettingControl05BanksFor2ChAnd4Ch(configureReadWrite);
                        }
                        return false;
                    }
                    else
                    {
                        // Content with another bank count uses the base family without a
                        // firmware-version check and without a try, so a throw here propagates to
                        // the caller.
                        switch (driverType)
                        {
                            case Configure.DriverTypeByDimmingStrategy.ZeroTenV:
                                settingControl = new SettingControl0To10V(configureReadWrite);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.ZeroTenVForDalnorix:
                                settingControl = new SettingControl0To10VForDalnorix(configureReadWrite);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithoutPower:
                                settingControl = new SettingControlDali2Ch(configureReadWrite, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DT8CCTWithoutPower:
                                settingControl = new SettingControlDali2Ch(configureReadWrite, 0, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithPower:
                                // As on the 5-bank switch, the BothCCT8And6 with-power case passes
                                // 2 as the extra argument.
                                settingControl = new SettingControlDali2Ch(configureReadWrite, 2, true);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DT8CCTWithPower:
                                settingControl = new SettingControlDali2Ch(configureReadWrite, 0, true);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DT6CCTWithPower:
                                settingControl = new SettingControlDali2Ch(configureReadWrite, 1, true);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DT6CCTWithoutPower:
                                settingControl = new SettingControlDali2Ch(configureReadWrite, 1, false);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.DMX:
                                settingControl = new SettingControlDmx2Ch(configureReadWrite);
                                break;
                            case Configure.DriverTypeByDimmingStrategy.Uncertain:
                                settingControl = new SettingControl(configureReadWrite, false);
                                break;
                            default:
                                settingControl = new SettingControl(configureReadWrite, false);
                                break;
                        }
                        SettingControlParameter = settingControl.GenerateWriteArrayFromSettingControl();
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                    }
                }
                // Reached only when the stored driver type did not parse; settingControl and the
                // write array stay as they were before this block.
                return false;
            }
        }

        /// <summary>
        /// Filters a write array down to the entries listed in WritebaleParas and returns them as
        /// name-to-value pairs. A null list yields null, and an empty list yields an empty
        /// dictionary.
        /// </summary>
        private static Dictionary<string, string> GetSettablePara(List<HandleRWContent> allParas)
        {
            if (allParas != null)
            {
                Dictionary<string, string> dictOut = new Dictionary<string, string>();

                for (int i = 0; i < allParas.Count; i++)
                {
                    // If two entries share a name, only the first is kept. For example, entries
                    // "CH1 Current" = "350" and then "CH1 Current" = "500" produce one key holding
                    // "350"; names not in WritebaleParas are skipped.
                    if (WritebaleParas.Contains(allParas[i].Name) && !dictOut.ContainsKey(allParas[i].Name))
                    {
                        dictOut.Add(allParas[i].Name, allParas[i].Value);
                    }
                }

                return dictOut;
            }

            else
            {
                return null;
            }

        }

        /// <summary>
        /// Copies edited values into the current write array and writes it to the tag through the
        /// dialog. Returns true only when the dialog reports a successful write.
        /// </summary>
        public static bool WriteSettings(Dictionary<string, string>  ReadWriteConfigs)
        {
            // Only the write array is checked, so after a failed file load this check can pass
            // while settingControl still holds the controller from an earlier read.
            if (SettingControlParameter == null)
            {
                MessageBox.Show("Please read content or load  content first", "Error", MessageBoxButton.OK);
                return false;
            }
            else
            {
                try
                {
                    // Every entry whose name matches a key receives that value, including all
                    // duplicates of the same name; names without a key keep their current values.
                    // The changes stay in the shared array after the call.
                    foreach (var handleRWContent in SettingControlParameter.WriteReadArray)
                    {
                        if(ReadWriteConfigs.Keys.Contains(handleRWContent.Name))
                        {
                            handleRWContent.Value = ReadWriteConfigs[handleRWContent.Name];
                        }
                    }
                  var  writeReadBankArray = SettingControlParameter;
                    // The controller's UpdateDataPreHanldeFunc is passed along with the array, so
                    // the current settingControl must belong to this array; a null settingControl
                    // would throw here and land in the catch.
                    NFCRWProcessDlg nfcwriteHandle = new NFCRWProcessDlg(writeReadBankArray, settingControl.UpdateDataPreHanldeFunc, null, "test1", false);
                    // The dialog result is ignored; the outcome is read from WriteStopped and
                    // WriteSuccess afterwards.
                    nfcwriteHandle.ShowDialog();
                    // Spins without sleeping until the dialog reports that writing stopped; the
                    // loop ends only when WriteStopped becomes true.
                    while (true)
                    {
                        if (nfcwriteHandle.WriteStopped == true)
                        {
                            break;
                        }
                    }
                    // A stopped but unsuccessful write falls through to return false without a
                    // message.
                    if (nfcwriteHandle.WriteSuccess == true)
                    {
                        return true;
                    }           
                }
                catch (Exception e)
                {

                    // Any exception while copying values, creating the dialog or writing is
                    // reported, and the method returns false.
                    MessageBox.Show("Generate Write Content Error" + e.Message, "Error", MessageBoxButton.OK);
                   
                }
               
                return false;
            }
        }

        /// <summary>
        /// Loads a saved write array and rebuilds the controller from it. Returns true only when
        /// the file loads and CreatSettingControl accepts it.
        /// </summary>
        public static bool LoadSettingsFromFile(string fileName)
        {
            // Assigned before validation, so a loaded but unrecognised file still replaces the
            // previous write array.
            SettingControlParameter = JsonFileHandle.LoadWriteContent(fileName);
            if (SettingControlParameter == null)
            {
                MessageBox.Show("Fail to load "+fileName, "Error", MessageBoxButton.OK);
                return false;
            }
            else
            {
                try
                {
                   // On success this call has already replaced SettingControlParameter with the
                   // controller's freshly generated array and rebuilt NfcSettings.
                   bool flag = CreatSettingControl(SettingControlParameter);
                   if(flag)
                   {
                        // Rebuilds the same view a second time from the array CreatSettingControl
                        // just generated.
                        NfcSettings = GetSettablePara(SettingControlParameter.WriteReadArray);
                        return true;
                   }

                   
                }
                catch (Exception e)
                {

                    // Exceptions from controller selection are shown and end in false, leaving the
                    // loaded array in SettingControlParameter.
                    MessageBox.Show(e.Message, "Error", MessageBoxButton.OK);
                    
                }
                return false;
            }
        }

        /// <summary>
        /// Applies optional edits to the current write array and saves it to the named file.
        /// Returns true once the save call completes without throwing.
        /// </summary>
        public static bool SaveSettingsToFile(string fileName, Dictionary<string, string> readWriteConfigs)
        {
            // Only the controller is checked here; it is set by any earlier CreatSettingControl
            // call, even one that returned false.
            if (settingControl == null)
            {
                MessageBox.Show("Please read content or load  content first", "Error", MessageBoxButton.OK);
                return false;
            }
            else
            {
                try
                {
                    // A null dictionary saves the array unchanged.
                    if (readWriteConfigs != null)
                    {
                        // Matching entries are overwritten in place, so these edits also carry
                        // into a later WriteSettings call; NfcSettings is not refreshed.
                        foreach (var handleRWContent in SettingControlParameter.WriteReadArray)
                        {
                            if (readWriteConfigs.Keys.Contains(handleRWContent.Name))
                            {
                                handleRWContent.Value = readWriteConfigs[handleRWContent.Name];
                            }
                        }
                    }
                    var writeReadBankArray = SettingControlParameter;
                    // Saves the shared array object itself, with the edits just applied.
                    JsonFileHandle.SaveWriteContent(fileName, writeReadBankArray);
                    return true;
                }
                catch (Exception e)
                {

                    MessageBox.Show("Generate Write Content Error" + e.Message, "Error", MessageBoxButton.OK);
                    
                }

                return false;
            }
        }


    }
}
