/*
 * Seven-bank variant of the five-bank DALI control, with its own layout held in seven bank fields:
 * bank5 is 144 bytes, and bank6 with its backup follows from 640. Both write builders gather the
 * platform items, run UpdateCurrentProperty on them, append the driver items, and pack the list
 * with all seven banks, the SAP, the driver type and the solo-channel flag.
 * GenerateWriteArrayFromSettingControl also keeps the list in ReadWriteArray, while
 * GenerateWriteArray keeps it local.
 */
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System.Collections.Generic;
using Ellatro.TouchSetting.Help;

namespace Ellatro.TouchSetting.Setting
{
    public class SettingControlDali2Ch07BanksD4i : SettingControlDali2Ch05Banks
    {
        /// <summary>
        /// Banks 0 to 4 are contiguous from 0: 0 to 48, 48 to 240, 240 to 288, 288 to 448 and 448
        /// to 496.
        /// </summary>
        protected BankConfigure bank0Configure = new BankConfigure() { Name = "Bank0", BankNo = 0, Address = 0, Length = 48 };
        protected BankConfigure bank1Configure = new BankConfigure() { Name = "Bank1", BankNo = 1, Address = 48, Length = 192 };
        protected BankConfigure bank2Configure = new BankConfigure() { Name = "Bank2", BankNo = 2, Address = 240, Length = 48 };
        protected BankConfigure bank3Configure = new BankConfigure() { Name = "Bank3", BankNo = 3, Address = 288, Length = 160 };
        protected BankConfigure bank4Configure = new BankConfigure() { Name = "Bank4", BankNo = 4, Address = 448, Length = 48 };
        /// <summary>
        /// Bank5 covers 496 to 640 (496 + 144), so bank6 starts at 640.
        /// </summary>
        protected BankConfigure bank5Configure = new BankConfigure() { Name = "Bank5", BankNo = 5, Address = 496, Length = 144 };
        /// <summary>
        /// Bank6 is the only bank with a backup address; since 640 + 32 = 672, the backup starts
        /// right after it.
        /// </summary>
        protected BankConfigure bank6Configure = new BankConfigure() { Name = "Bank6", BankNo = 6, Address = 640, Length = 32, BackUpAddress = 672 };

        public SettingControlDali2Ch07BanksD4i(ConfigureReadWrite configureReadWrite, int dimmingStrategy, bool powerEnable) : base(configureReadWrite, dimmingStrategy, powerEnable)
        {
            RearrangeBanks();
        }

        public SettingControlDali2Ch07BanksD4i(ConfigureReadWrite configureReadWrite, bool powerEnable) : base(configureReadWrite, powerEnable)
        {
            RearrangeBanks();
        }

        public SettingControlDali2Ch07BanksD4i(RWBankInfo rwBankInfo, int dimmingStrategyType, bool powerEnable = false) : base(rwBankInfo, dimmingStrategyType, powerEnable)
        {
            RearrangeBanks();
        }

        public SettingControlDali2Ch07BanksD4i(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo, powerEnable)
        {
            RearrangeBanks();
        }

        private void RearrangeBanks()
        {
        }

        public override ConfigureReadWrite GenerateWriteArray()
        {
            ConfigureReadWrite rwc = new ConfigureReadWrite();
            var sap = firmwareSapNumber;
            var dimmingStrategy = GetDriverTypeByDimmingStrategy().ToString();
            // This local list means that this path, unlike GenerateWriteArrayFromSettingControl,
            // does not touch ReadWriteArray.
            var rwArray = new List<HandleRWContent>();

            AddPlatformWriteContent(rwArray);
            // Runs after the platform items are added and before any driver items are appended.
            UpdateCurrentProperty(rwArray);

            // This is a virtual call, so the concrete control's overrides add their driver items
            // here.
            AddDriverWriteContent(rwArray);

            // The banks are listed in BankNo order, from 0 to 6.
            var bcArray = new List<BankConfigure>();
            bcArray.Add(bank0Configure);
            bcArray.Add(bank1Configure);
            bcArray.Add(bank2Configure);
            bcArray.Add(bank3Configure);
            bcArray.Add(bank4Configure);
            bcArray.Add(bank5Configure);
            bcArray.Add(bank6Configure);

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

            // A new list is made on each call; the returned object and the field share it, so
            // later appends to ReadWriteArray show up in the result.
            ReadWriteArray = new List<HandleRWContent>();

            AddPlatformWriteContent(ReadWriteArray);
            UpdateCurrentProperty(ReadWriteArray);

            AddDriverWriteContent(ReadWriteArray);

            var bcArray = new List<BankConfigure>();
            bcArray.Add(bank0Configure);
            bcArray.Add(bank1Configure);
            bcArray.Add(bank2Configure);
            bcArray.Add(bank3Configure);
            bcArray.Add(bank4Configure);
            bcArray.Add(bank5Configure);
            bcArray.Add(bank6Configure);

            rwc.BankConfigureArray = bcArray;
            rwc.Sap = sap;
            rwc.DriverTypeByDimmingStrategy = dimmingStrategy;
            rwc.WriteReadArray = ReadWriteArray;
            rwc.SoloChanConfigurable = soloChanDisableConfigurable;

            return rwc;
        }
    }
}
