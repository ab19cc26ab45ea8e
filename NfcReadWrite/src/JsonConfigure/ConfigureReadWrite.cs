/*
 * Root object of the JSON configuration that JsonFileHandle reads and writes; with no DataContract
 * attribute, every public property here is serialized by name.
 */
using System.Collections.Generic;

namespace NfcReadWrite.JsonConfigure
{
    public class ConfigureReadWrite
    {
        public string Name { get; set; }
        public string DriverTypeByDimmingStrategy { get; set; }
        public HandleRWContent Sap { get; set; }
        public List<HandleRWContent> WriteReadArray { get; set; }
        public List<BankConfigure> BankConfigureArray { get; set; }

        public bool SoloChanConfigurable { get; set; }
    }
}
