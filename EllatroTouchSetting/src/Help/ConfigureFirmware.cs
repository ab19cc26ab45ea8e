namespace Ellatro.TouchSetting.Help
{
    /// <summary>
    /// Attribute names of a node in SettingConfig.dat, as the SettingConfig getters take them.
    /// </summary>
    public class ConfigureFirmware
    {
        public const string NAME = "Name";
        public const string BANK_NUMBER = "BankNo";
        public const string ADDRESS = "Address";
        public const string LENGTH = "Length";
        public const string TYPE = "Type";
        public const string READ_ONLY = "ReadOnly";
    }
}
