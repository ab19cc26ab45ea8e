/*
 * Six-bank variant of the five-bank DALI control: it reuses the inherited banks 0 to 4, moves and
 * resizes banks 1 to 4, and appends a sixth bank. Both write builders collect the platform items,
 * let UpdateCurrentProperty act on them, append the driver items, then pack the item list with the
 * six bank layouts, the SAP, the driver type and the solo-channel flag. They differ in that
 * GenerateWriteArrayFromSettingControl stores the list in ReadWriteArray, while GenerateWriteArray
 * keeps it local.
 */
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System.Collections.Generic;
using Ellatro.TouchSetting.Help;

namespace Ellatro.TouchSetting.Setting
{
    public class SettingControlDali2Ch06BanksD4i : SettingControlDali2Ch05Banks
    {
        /// <summary>
        /// This bank holds 32 bytes from 496 to 528, and its backup copy starts at 528, right where
        /// the bank ends.
        /// </summary>
        protected BankConfigure bank5Configure = new BankConfigure() { Name = "Bank5", BankNo = 5, Address = 496, Length = 32, BackUpAddress = 528 };

        public SettingControlDali2Ch06BanksD4i(ConfigureReadWrite configureReadWrite, int dimmingStrategy, bool powerEnable) : base(configureReadWrite, dimmingStrategy, powerEnable)
        {
            // Runs after the base constructor, so the new layout replaces the inherited bank
            // settings.
            RearrangeBanks();
        }

        public SettingControlDali2Ch06BanksD4i(ConfigureReadWrite configureReadWrite, bool powerEnable) : base(configureReadWrite, powerEnable)
        {
            RearrangeBanks();
        }

        public SettingControlDali2Ch06BanksD4i(RWBankInfo rwBankInfo, int dimmingStrategyType, bool powerEnable = false) : base(rwBankInfo, dimmingStrategyType, powerEnable)
        {
            RearrangeBanks();
        }

        public SettingControlDali2Ch06BanksD4i(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo, powerEnable)
        {
            RearrangeBanks();
        }

        private void RearrangeBanks()
        {
            // The new layout is contiguous: bank2 covers 240 to 288, bank3 288 to 448 and bank4
            // 448 to 496, which ends where bank5 begins at 496.
            bank1.Length = 192;

            bank2.Address = 240;
            bank2.Length = 48;

            bank3.Address = 288;
            bank3.Length = 160;

            bank4.Address = 448;
            bank4.Length = 48;
            bank4.BackUpAddress = 0;
        }

        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite rwc = new ConfigureReadWrite();
            var sap = firmwareSapNumber;
            var dimmingStrategy = GetDriverTypeByDimmingStrategy().ToString();
            var rwArray = new List<HandleRWContent>();

            AddPlatformWriteContent(rwArray);
            // Runs after the platform items are added and before the driver items are appended.
            UpdateCurrentProperty(rwArray);

            // This is a virtual call, so the concrete control's overrides add their driver items
            // here.
            AddDriverWriteContent(rwArray);

            var bcArray = new List<BankConfigure>();
            bcArray.Add(bank0);
            bcArray.Add(bank1);
            bcArray.Add(bank2);
            bcArray.Add(bank3);
            bcArray.Add(bank4);
            bcArray.Add(bank5Configure);

            rwc.BankConfigureArray = bcArray;
            rwc.Sap = sap;
            rwc.DriverTypeByDimmingStrategy = dimmingStrategy;
            rwc.WriteReadArray = rwArray;
            rwc.SoloChanConfigurable = soloChanDisableConfigurable;

            return rwc;
        }

        public override ConfigureReadWrite GenerateWriteArrayFromSettingControl()
        {
            ConfigureReadWrite rwc = new ConfigureReadWrite();
            var sap = firmwareSapNumber;
            var dimmingStrategy = GetDriverTypeByDimmingStrategy().ToString();

            // A fresh list replaces ReadWriteArray on each call, and the returned object shares
            // this list with the field.
            ReadWriteArray = new List<HandleRWContent>();

            AddPlatformWriteContent(ReadWriteArray);
            UpdateCurrentProperty(ReadWriteArray);

            AddDriverWriteContent(ReadWriteArray);

            var bcArray = new List<BankConfigure>();
            bcArray.Add(bank0);
            bcArray.Add(bank1);
            bcArray.Add(bank2);
            bcArray.Add(bank3);
            bcArray.Add(bank4);
            bcArray.Add(bank5Configure);

            rwc.BankConfigureArray = bcArray;
            rwc.Sap = sap;
            rwc.DriverTypeByDimmingStrategy = dimmingStrategy;
            rwc.WriteReadArray = ReadWriteArray;
            rwc.SoloChanConfigurable = soloChanDisableConfigurable;

            return rwc;
        }
    }
}
