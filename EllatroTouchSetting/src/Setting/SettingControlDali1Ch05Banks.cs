/*
 * Loads a single-channel DALI driver's settings into HandleRWContent string values, either from a
 * ConfigureReadWrite configuration or from raw bytes in an RWBankInfo, and then builds the panel
 * controls from them. Both constructors fill the values first, then allocate
 * SelectSettingCollection and call InitDali to build the curve, minimum level, NTC, optional aux
 * and DALI power controls. They finish by adding power-on and failure levels when the platform
 * design version allows. On save, AddDriverWriteContent reads the controls back, converts the
 * minimum-level percent into a DALI index and appends each property to the write list.
 * AddDriverWriteContentFromReadSetting appends the loaded values unchanged. The powerEnable flag
 * is set first in each constructor and gates the DALI power property at every step.
 */
using Ellatro.TouchSetting.Control;
using Ellatro.TouchSetting.Help;
using static Ellatro.TouchSetting.Help.Configure;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// Adds the dimming curve, channel-1 minimum level and DALI power output to the 05-bank base.
    /// Each HandleRWContent takes its name, bank, address, length and type from the DALI settings
    /// configuration when the instance is created.
    /// </summary>
    public class SettingControlDali1Ch05Banks : SettingControl05Banks
    {
        /// <summary>
        /// Assigned by InitDimmingStrategyDes to a one-entry map chosen by oldFirmware and
        /// powerEnable. GetDriverTypeByDimmingStrategy only checks it for null.
        /// </summary>
        private Dictionary<string, string> dimmingStrategyDesc;
        /// <summary>
        /// Curve choices: key "0" is logarithmic and "1" is linear. This is why curve index 0
        /// selects the log tables in InitDali and AddDriverWriteContent.
        /// </summary>
        private Dictionary<string, string> curveCollection = new Dictionary<string, string>() {
            {"0","Logarithmic" },{"1","Linear" }
        };
        /// <summary>
        /// Choices for the DALI power combo. The selected position 0 or 1 is written back as the
        /// same digit string.
        /// </summary>
        private Dictionary<string, string> powerEnableDesc = new Dictionary<string, string>() {
            { "0","Disable"},{ "1","Enable"}
        };
        /// <summary>
        /// Curve byte. After the bank constructor clamps it, Value holds "0" or "1" as a string.
        /// </summary>
        HandleRWContent ch1CurveProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "Length")),
            Type = SettingConfig.GetDaliSettingValue("CH1_DIMMING_CURVE", "Type")
        };
        /// <summary>
        /// Raw DALI byte for the minimum level. The panel shows it as a percent, and the write path
        /// turns the percent back into this byte.
        /// </summary>
        HandleRWContent ch1MinLevelProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "Length")),
            Type = SettingConfig.GetDaliSettingValue("CH1_MIN_LEVEL", "Type")
        };

        /// <summary>
        /// Loaded, shown and written only when powerEnable is true.
        /// </summary>
        HandleRWContent dt8PowerEnableProperty = new HandleRWContent()
        {
            Name = SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Name"),
            BankNo = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "BankNo")),
            Address = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Address")),
            Length = Convert.ToInt16(SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Length")),
            Type = SettingConfig.GetDaliSettingValue("DALI_POWER_OUTPUT", "Type")
        };
        private bool powerEnable;
        /// <summary>
        /// Set by PowerOnAndFailLevel or GetPowerOnAndFailLevelProperty from the platform design
        /// version. It gates the power-on and failure level icons and writes, here and in
        /// subclasses.
        /// </summary>
        protected bool powerOnFailureLevelEnable;
        /// <summary>
        /// Configuration-based constructor. powerEnable must be stored before
        /// InitDimmingStrategyDes, which reads it.
        /// </summary>
        public SettingControlDali1Ch05Banks(ConfigureReadWrite configureReadWrite, bool powerEnable) : base(configureReadWrite)
        {
            this.powerEnable = powerEnable;
            // Calls the helper with oldFirmware left false, so only the "Dali Solo" descriptions
            // are produced here. The constructor that reads from banks calls it the same way.
            InitDimmingStrategyDes(true);

            // InitDali parses these strings, so they have to be filled before it runs.
            ch1CurveProperty.Value = GetConfigureValue(configureReadWrite, ch1CurveProperty.Name);
            ch1MinLevelProperty.Value = GetConfigureValue(configureReadWrite, ch1MinLevelProperty.Name);
            ntcProperty.Value = GetConfigureValue(configureReadWrite, ntcProperty.Name);
            // Without power support the DALI power value is left unset, and every later step skips
            // it as well.
            if (powerEnable)
            {
                dt8PowerEnableProperty.Value = GetConfigureValue(configureReadWrite, dt8PowerEnableProperty.Name);
            }
            var auxOutput = GetConfigureValue(configureReadWrite, auxOutputProperty.Name);
            auxOutputProperty.Value = auxOutput.ToString();

            // Four empty dictionaries are allocated here, before InitDali and the level icons are
            // built.
            SelectSettingCollection = new Dictionary<string, ControlCollection>[]{
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>()
            };
            InitDali();
            // Reads the power-on and failure levels from the configuration; the bank constructor
            // uses GetPowerOnAndFailLevelProperty instead.
            PowerOnAndFailLevel(configureReadWrite);
            // Must follow the level loader, which sets the flag this method checks.
            InitPowerOnSysteFailureIcon();
        }

        /// <summary>
        /// Bank-based constructor. Each byte is read at the BankNo and Address taken from the
        /// settings configuration.
        /// </summary>
        public SettingControlDali1Ch05Banks(RWBankInfo rwBankInfo, bool powerEnable) : base(rwBankInfo)
        {
            this.powerEnable = powerEnable;
            InitDimmingStrategyDes(true);
            byte curveIndex = rwBankInfo.ReadByteValue(ch1CurveProperty.BankNo, ch1CurveProperty.Address);
            // Only 0 and 1 are known curves. Any other byte, such as 2 or 255, is treated as 0
            // (logarithmic).
            if (curveIndex > 1)
            {
                curveIndex = 0;
            }
            ch1CurveProperty.Value = curveIndex.ToString();
            byte ch1MinLevel = rwBankInfo.ReadByteValue(ch1MinLevelProperty.BankNo, ch1MinLevelProperty.Address);
            ch1MinLevelProperty.Value = ch1MinLevel.ToString();
            ntcProperty.Value = rwBankInfo.ReadByteValue(ntcProperty.BankNo, ntcProperty.Address).ToString();

            byte auxPower = rwBankInfo.ReadByteValue(auxOutputProperty.BankNo, auxOutputProperty.Address);
            auxOutputProperty.Value = auxPower.ToString();

            if (powerEnable)
            {
                byte dt8PowerValue = rwBankInfo.ReadByteValue(dt8PowerEnableProperty.BankNo, dt8PowerEnableProperty.Address);
                dt8PowerEnableProperty.Value = dt8PowerValue.ToString();
            }


            SelectSettingCollection = new Dictionary<string, ControlCollection>[]{
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>(),
                new Dictionary<string, ControlCollection>()
            };

            InitDali();
            GetPowerOnAndFailLevelProperty(rwBankInfo);
            InitPowerOnSysteFailureIcon();
        }

        /// <summary>
        /// Picks one of four one-entry descriptions from oldFirmware and powerEnable; isOneChann is
        /// not read. Every branch assigns dimmingStrategyDesc, so it is never null after this call.
        /// </summary>
        private void InitDimmingStrategyDes(bool isOneChann, bool oldFirmware = false)
        {
            if (oldFirmware)
            {
                if (!powerEnable)
                {
                    dimmingStrategyDesc = new Dictionary<string, string>() {
                    { "0","Dali Tunable White Driver"},
                };
                }
                else
                {
                    dimmingStrategyDesc = new Dictionary<string, string>() {
                    { "0","Dali Tunable White With Power Supply"}
                };
                }
            }
            else
            {
                if (!powerEnable)
                {
                    dimmingStrategyDesc = new Dictionary<string, string>() {
                    { "0","Dali Solo Without Power"},
                };
                }
                else
                {
                    dimmingStrategyDesc = new Dictionary<string, string>() {
                    { "0","Dali Solo With Power"}
                };
                }
            }
        }

        /// <summary>
        /// Builds the channel controls from the string values the constructors loaded. Each must
        /// hold a number, because the Convert calls throw on non-numeric text.
        /// </summary>
        protected void InitDali()
        {
            var curveIndex = Convert.ToInt32(ch1CurveProperty.Value);
            SetCurvePropertyIcon(curveIndex, curveCollection);
            // Convert.ToByte throws on values outside 0 to 255. A stored 255 is shown as if it
            // were 254.
            var ch1minLevel = Convert.ToByte(ch1MinLevelProperty.Value);
            if (ch1minLevel < 0)
            {
                ch1minLevel = 1;
            }
            else if ((ch1minLevel >= (byte)255))
            {
                ch1minLevel = 254;
            }
            double minLevel;
            // Curve 0 maps the byte through the DALI logarithmic table, and any other curve
            // through the linear table. Either way the result is a percent.
            if (curveIndex == 0)
            {
                minLevel = DimmingAction.DimmingValue.GetDaliLogDimValue(ch1minLevel);
            }
            else
            {
                minLevel = DimmingAction.DimmingValue.GetDaliLinerDimValue(ch1minLevel);
            }

            // The control edits the level as a percent; AddDriverWriteContent converts it back to
            // a byte.
            SetMinLevelPropertyIcon(Convert.ToDecimal(minLevel), Convert.ToDecimal(100), Convert.ToDecimal(0.1));
            SetNTCPropertyIcon(Convert.ToDecimal(ntcProperty.Value));

            // Aux output is offered only when the base class reports support, and both write
            // methods use the same check.
            if (SupportEnableAuxFunction())
            {
                EnableAux();
            }

            if (powerEnable)
            {
                EnablePowerIcon();
            }
            InitCurrent();
        }

        /// <summary>
        /// Returns Uncertain whenever dimmingStrategyDesc is null.
        /// </summary>
        public override DriverTypeByDimmingStrategy GetDriverTypeByDimmingStrategy()
        {
            if (dimmingStrategyDesc == null)
            {
                return DriverTypeByDimmingStrategy.Uncertain;
            }
            else if (powerEnable)
            {
                return DriverTypeByDimmingStrategy.Dali1ChannWithPower;
            }
            else
                return DriverTypeByDimmingStrategy.Dali1ChannWithoutPower;
        }
        /// <summary>
        /// Builds the DALI power combo and registers it in GeneralSettingCollection under the
        /// property name. AddDriverWriteContent later passes that same name to GetUserControlVM.
        /// </summary>
        private void EnablePowerIcon()
        {
            var powerValue = Convert.ToByte(dt8PowerEnableProperty.Value);
            // A stored value above 1, such as 5, is shown as Enable.
            if (powerValue > 1)
            {
                powerValue = 1;
            }
            var cmPower = new ComboControlParamter()
            {
                Select = powerValue,
                DriverCollection = powerEnableDesc,
                KeyName = dt8PowerEnableProperty.Name,
                DisplayLabel = "Dali Power"
            };
            ComboControl powerCombo = null;
            var powerControlCollection = CreatComboControlCollection(cmPower, out powerCombo);
            GeneralSettingCollection.Add(dt8PowerEnableProperty.Name, powerControlCollection);
        }

        /// <summary>
        /// Bank counterpart of PowerOnAndFailLevel. Platform design version 23 or higher enables
        /// the levels; for example, 22 leaves them unread, without icons and out of the write list.
        /// </summary>
        protected void GetPowerOnAndFailLevelProperty(RWBankInfo rwBankInfo)
        {
            ushort platformVersion = Convert.ToUInt16(platformDesignVersion.Value);
            powerOnFailureLevelEnable = platformVersion >= 23;
            if (powerOnFailureLevelEnable)
            {
                powerOnLevelProperty.Value = rwBankInfo.ReadByteValue(
                    powerOnLevelProperty.BankNo, powerOnLevelProperty.Address).ToString();
                systemFailureLevelProperty.Value = rwBankInfo.ReadByteValue(
                    systemFailureLevelProperty.BankNo, systemFailureLevelProperty.Address).ToString();
            }
        }

        /// <summary>
        /// Uses the same version test as GetPowerOnAndFailLevelProperty, but takes the values from
        /// the configuration.
        /// </summary>
        protected void PowerOnAndFailLevel(ConfigureReadWrite configureReadWrite)
        {
            ushort platformVersion = Convert.ToUInt16(platformDesignVersion.Value);
            powerOnFailureLevelEnable = platformVersion >= 23;
            if (powerOnFailureLevelEnable)
            {
                powerOnLevelProperty.Value = GetConfigureValue(configureReadWrite, powerOnLevelProperty.Name);
                systemFailureLevelProperty.Value = GetConfigureValue(configureReadWrite, systemFailureLevelProperty.Name);
            }
        }
        /// <summary>
        /// Shows the two levels only when one of the two loaders above set
        /// powerOnFailureLevelEnable.
        /// </summary>
        protected void InitPowerOnSysteFailureIcon()
        {
            if (powerOnFailureLevelEnable)
            {
                SetPowerOnLevelIcon(Convert.ToDecimal(powerOnLevelProperty.Value), Convert.ToDecimal(255), Convert.ToDecimal(0));
                SetFailureLevelIcon(Convert.ToDecimal(systemFailureLevelProperty.Value), Convert.ToDecimal(255), Convert.ToDecimal(0));
            }
        }

        /// <summary>
        /// Copies the panel's current choices into the properties and appends them in a fixed
        /// order: curve, minimum level, NTC, then the optional power, aux and level entries.
        /// Subclasses call this first and append their own entries after it.
        /// </summary>
        protected override void AddDriverWriteContent(List<HandleRWContent> writeReadArray)
        {
            // The curve is read first because it decides which table converts the minimum-level
            // percent.
            int curveIndex = GetDimmingCurveIndex();
            ch1CurveProperty.Value = curveIndex.ToString();
            AddWriteArray(writeReadArray, ch1CurveProperty, false);

            // The control is found by its display label, so this text must match the label the
            // minimum-level control was registered under.
            var minLevelSetting = GetUserControlVM("CH1 Minimum Level") as NumberControlVM;
            decimal curMinLevelPercent = minLevelSetting.VALUE;
            int dimValue;
            double naturalValue;
            if (curveIndex == 0)
            {
                dimValue = DimmingAction.DimmingValue.GetDaliLogIndexByPercent(Convert.ToDouble(curMinLevelPercent));
                naturalValue = DimmingAction.DimmingValue.GetDaliLogDimValue(dimValue);
            }
            else
            {
                dimValue = DimmingAction.DimmingValue.GetDaliLinerIndexByPercent(Convert.ToDouble(curMinLevelPercent));
                naturalValue = DimmingAction.DimmingValue.GetDaliLinerDimValue(dimValue);
            }
            minLevelSetting.VALUE = Convert.ToDecimal(naturalValue);
            // The byte written is the index, not the percent.
            ch1MinLevelProperty.Value = dimValue.ToString();
            AddWriteArray(writeReadArray, ch1MinLevelProperty, false);

            var ntcSetVM = GetUserControlVM("NTC") as NumberControlVM;
            ntcProperty.Value = ntcSetVM.VALUE.ToString();
            AddWriteArray(writeReadArray, ntcProperty, false);

            if (powerEnable)
            {
                var powerSetVM = GetUserControlVM(dt8PowerEnableProperty.Name) as ComboControlVM;
                // The selected combo position is written as a digit, matching the keys of
                // powerEnableDesc.
                dt8PowerEnableProperty.Value = Convert.ToUInt32(powerSetVM.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, dt8PowerEnableProperty, false);
            }

            if (SupportEnableAuxFunction())
            {
                var auxSetVM = GetUserControlVM(auxOutputProperty.Name) as ComboControlVM;
                auxOutputProperty.Value = Convert.ToUInt32(auxSetVM.SELECT_INDEX).ToString();
                AddWriteArray(writeReadArray, auxOutputProperty, false);
            }

            if (powerOnFailureLevelEnable)
            {
                var powerOnLevelSetVM = GetUserControlVM("Power On Level") as NumberControlVM;
                var failureLevelSetVM = GetUserControlVM("System Failure Level") as NumberControlVM;
                powerOnLevelProperty.Value = powerOnLevelSetVM.VALUE.ToString();
                systemFailureLevelProperty.Value = failureLevelSetVM.VALUE.ToString();
                AddWriteArray(writeReadArray, powerOnLevelProperty, false);
                AddWriteArray(writeReadArray, systemFailureLevelProperty, false);
            }
        }

        /// <summary>
        /// Re-sends the values as loaded, without reading any control. It applies the same
        /// powerEnable, aux and version checks as AddDriverWriteContent.
        /// </summary>
        protected override void AddDriverWriteContentFromReadSetting()
        {
            AddWriteArray(ReadWriteArray, ch1CurveProperty, false);
            AddWriteArray(ReadWriteArray, ch1MinLevelProperty, false);
            AddWriteArray(ReadWriteArray, ntcProperty, false);
            {
                if (powerEnable)
                {
                    AddWriteArray(ReadWriteArray, dt8PowerEnableProperty, false);
                }
                if (SupportEnableAuxFunction())
                {
                    AddWriteArray(ReadWriteArray, auxOutputProperty, false);
                }

                if (powerOnFailureLevelEnable)
                {
                    AddWriteArray(ReadWriteArray, powerOnLevelProperty, false);
                    AddWriteArray(ReadWriteArray, systemFailureLevelProperty, false);
                }
            }
        }
    }
}
