/*
 * Builds the write configuration for a one-channel DALI device with a sixth bank. Each constructor
 * calls the base constructor and then re-lays out banks 1 to 4, so the base layout is replaced
 * before any write array is built. The two generators package the same six banks, the firmware SAP
 * content and the driver type. GenerateWriteArray fills a new local list, while
 * GenerateWriteArrayFromSettingControl rebuilds the shared ReadWriteArray field. Both force the
 * solo-channel flag to false.
 */
using System.Collections.Generic;
using System.Windows;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;

namespace Ellatro.TouchSetting.Setting
{
    /// <summary>
    /// 协议为Dali总线，路数1路，不校验Dali的总线电压，需要全部支持（D4i 静态调光）：
    /// D4i的处理功能
    /// D4i能量统计
    /// D4i生命统计
    /// 转折电流
    /// 1-10V
    /// 0-10V
    /// PWM
    /// 空调模式更改
    /// Bank:5,32（Bank大小扩充）
    /// </summary>
    public class SettingControlDali1Ch06BanksD4i : SettingControlDali1Ch05Banks
    {
        /// <summary>
        /// The extra bank occupies 400 to 432, directly after bank4 (352 + 48 = 400). Its backup copy
        /// starts at 432, right where the bank ends.
        /// </summary>
        protected BankConfigure bank5Configure = new BankConfigure
        {
            Name = "Bank5",
            BankNo = 5,
            Address = 400,
            Length = 32,
            BackUpAddress = 432
        };

        public SettingControlDali1Ch06BanksD4i(ConfigureReadWrite configureReadWrite, bool powerEnable)
            : base(configureReadWrite, powerEnable)
        {
            // Runs after the base constructor has finished, so these addresses and lengths
            // override the ones set there.
            RearrangeBanks();
        }


        public SettingControlDali1Ch06BanksD4i(RWBankInfo rwBankInfo, bool powerEnable)
            : base(rwBankInfo, powerEnable)
        {
            RearrangeBanks();
        }


        private void RearrangeBanks()
        {
            // 64 * 3 gives bank1 a length of 192.
            bank1.Length = 64 * 3;

            // bank2 spans 240 to 288, bank3 spans 288 to 352, and bank4 spans 352 to 400. Each bank starts
            // where the previous one ends, so changing one length means moving every bank after
            // it.
            bank2.Address = 240;
            bank2.Length = 48;

            bank3.Address = 288;
            bank3.Length = 64;

            bank4.Address = 352;
            bank4.Length = 48;
            bank4.BackUpAddress = 0;
        }


        // Write 标签
        public override ConfigureReadWrite GenerateWriteArray()
        {
            // A new object is created on each call, so results returned earlier are not changed by
            // later calls.
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            HandleRWContent sap = firmwareSapNumber;
            // The dimming-strategy driver type is converted to a string once here and stored as
            // text in the result.
            string driverTypeByDimmingStrategy = GetDriverTypeByDimmingStrategy().ToString();

            // This list is passed to each Add/Update call in turn, so the order of those calls
            // decides the order of its entries.
            List<HandleRWContent> writeReadArray = new List<HandleRWContent>();
            AddPlatformWriteContent(writeReadArray);
            UpdateCurrentProperty(writeReadArray);
            AddDriverWriteContent(writeReadArray);

            // bank5Configure comes after bank4 so that the extra 32-long bank at 400 is included
            // along with the rearranged banks.
            List<BankConfigure> bankConfigureArray = new List<BankConfigure>
            {
                bank0,
                bank1,
                bank2,
                bank3,
                bank4,
                bank5Configure
            };

            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = sap;
            configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingStrategy;
            configureReadWrite.WriteReadArray = writeReadArray;
            // The field is reset to false on every call, so SoloChanConfigurable in the result is
            // always false, whatever the field held before.
            this.soloChanDisableConfigurable = false;
            configureReadWrite.SoloChanConfigurable = this.soloChanDisableConfigurable;

            return configureReadWrite;
        }


        // Read后 Write 标签
        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite configureReadWrite = new ConfigureReadWrite();
            HandleRWContent sap = firmwareSapNumber;
            string driverTypeByDimmingStrategy = GetDriverTypeByDimmingStrategy().ToString();

            // Replaces the field with an empty list before the parameterless calls below. A
            // ConfigureReadWrite returned by an earlier call keeps its reference to the old list.
            ReadWriteArray = new List<HandleRWContent>();
            AddPlatformWriteContent();
            UpdateCurrentProperty();
            AddDriverWriteContentFromReadSetting();

            List<BankConfigure> bankConfigureArray = new List<BankConfigure>
            {
                bank0,
                bank1,
                bank2,
                bank3,
                bank4,
                bank5Configure
            };

            configureReadWrite.BankConfigureArray = bankConfigureArray;
            configureReadWrite.Sap = sap;
            configureReadWrite.DriverTypeByDimmingStrategy = driverTypeByDimmingStrategy;
            // Hands out the field's list itself, not a copy, so later changes to the contents of
            // ReadWriteArray show up in this result until the field is replaced.
            configureReadWrite.WriteReadArray = ReadWriteArray;
            this.soloChanDisableConfigurable = false;
            configureReadWrite.SoloChanConfigurable = this.soloChanDisableConfigurable;

            return configureReadWrite;
        }

    }
}
