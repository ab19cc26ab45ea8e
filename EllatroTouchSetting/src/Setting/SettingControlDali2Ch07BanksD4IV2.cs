/*
 * Seven-bank V2 variant of the five-bank DALI control. It declares its own full bank layout in
 * seven new fields and does not change the inherited bank fields, so its constructors only pass
 * through to the base ones. Both write builders collect the platform items, let
 * UpdateCurrentProperty act on them, append the driver items, then pack the list with the seven
 * banks, the SAP, the driver type and the solo-channel flag. GenerateWriteArrayFromSettingControl
 * also keeps the list in ReadWriteArray, while GenerateWriteArray uses a local list.
 */
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System.Collections.Generic;
using Ellatro.TouchSetting.Help;
using System.Security.Cryptography;

namespace Ellatro.TouchSetting.Setting
{
    public class SettingControlDali2Ch07BanksD4iV2 : SettingControlDali2Ch05Banks
    {
        /// <summary>
        /// The banks run back to back from 0: each Address equals the previous Address plus its
        /// Length, e.g. 48 + 192 = 240 for bank2.
        /// </summary>
        protected BankConfigure bank0Configure = new BankConfigure() { Name = "Bank0", BankNo = 0, Address = 0, Length = 48 };
        protected BankConfigure bank1Configure = new BankConfigure() { Name = "Bank1", BankNo = 1, Address = 48, Length = 192 };
        protected BankConfigure bank2Configure = new BankConfigure() { Name = "Bank2", BankNo = 2, Address = 240, Length = 48 };
        protected BankConfigure bank3Configure = new BankConfigure() { Name = "Bank3", BankNo = 3, Address = 288, Length = 160 };
        protected BankConfigure bank4Configure = new BankConfigure() { Name = "Bank4", BankNo = 4, Address = 448, Length = 48 };
        /// <summary>
        /// Bank5 covers 272 bytes, from 496 to 768, so bank6 starts at 768.
        /// </summary>
        protected BankConfigure bank5Configure = new BankConfigure() { Name = "Bank5", BankNo = 5, Address = 496, Length = 272 };
        /// <summary>
        /// Only bank6 has a backup address, at 800, right after its 32 bytes end.
        /// </summary>
        protected BankConfigure bank6Configure = new BankConfigure() { Name = "Bank6", BankNo = 6, Address = 768, Length = 32, BackUpAddress = 800 };

        /// <summary>
        /// The base constructor does all of the loading; no bank change is needed here because the
        /// layout lives in this class's own fields.
        /// </summary>
        public SettingControlDali2Ch07BanksD4iV2(ConfigureReadWrite configureReadWrite, int dimmingStrategy, bool powerEnable) : base(configureReadWrite, dimmingStrategy, powerEnable)
        {
        }

        public SettingControlDali2Ch07BanksD4iV2(ConfigureReadWrite configureReadWrite, bool powerEnable) : base(configureReadWrite, powerEnable)
        {
        }

        public SettingControlDali2Ch07BanksD4iV2(RWBankInfo rwBankInfo, int dimmingStrategyType, bool powerEnable = false) : base(rwBankInfo, dimmingStrategyType, powerEnable)
        {
        }

        public SettingControlDali2Ch07BanksD4iV2(RWBankInfo rwBankInfo, bool powerEnable = false) : base(rwBankInfo, powerEnable)
        {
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

            AddDriverWriteContent(rwArray);

            var bcArray = new List<BankConfigure>();
            // The banks are listed in BankNo order, from bank0 to bank6.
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

            // This is replaced on every call, and because the field and the returned object refer
            // to the same list, later appends to ReadWriteArray also appear in the result.
            ReadWriteArray = new List<HandleRWContent>();

            AddPlatformWriteContent(ReadWriteArray);
            UpdateCurrentProperty(ReadWriteArray);

            // This is a virtual call, so the overrides of the concrete control append their driver
            // items to the shared list here.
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
