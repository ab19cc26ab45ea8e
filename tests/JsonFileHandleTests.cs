/*
 * Exercises JsonFileHandle against real files: a saved configuration must load back with the same
 * fields and match WriteContentToString exactly, a save to a device that rejects writes must raise
 * IOException, and a file whose entry lacks Name must load as null.
 */
using System.Collections.Generic;
using System.IO;
using NfcReadWrite.JsonConfigure;
using Xunit;

namespace Ellatro.TouchSetting.Tests
{
    public class JsonFileHandleTests
    {
        [Fact]
        public void SavedConfigurationLoadsWithItsValues()
        {
            var cw = new ConfigureReadWrite
            {
                Name = "Driver",
                DriverTypeByDimmingStrategy = "DALI",
                SoloChanConfigurable = true,
                WriteReadArray = new List<HandleRWContent>
                {
                    new HandleRWContent { Name = "Current", BankNo = 2, Address = 4, Length = 2, Type = "ushort", Value = "700", ReadOnly = true }
                },
                BankConfigureArray = new List<BankConfigure>
                {
                    new BankConfigure { Name = "Bank2", BankNo = 2, Address = 64, Length = 32, BackUpAddress = 96 }
                }
            };
            string file = Path.GetTempFileName();
            JsonFileHandle.SaveWriteContent(file, cw);

            var loaded = JsonFileHandle.LoadWriteContent(file);

            Assert.Equal("Driver", loaded.Name);
            Assert.Equal("DALI", loaded.DriverTypeByDimmingStrategy);
            Assert.True(loaded.SoloChanConfigurable);
            var entry = Assert.Single(loaded.WriteReadArray);
            // Tuple comparison checks all seven entry fields at once, so a mismatch in any one
            // fails this assertion.
            Assert.Equal(("Current", 2, 4, 2, "ushort", "700", true), (entry.Name, entry.BankNo, entry.Address, entry.Length, entry.Type, entry.Value, entry.ReadOnly));
            var bank = Assert.Single(loaded.BankConfigureArray);
            Assert.Equal(("Bank2", 2, 64, 32, 96), (bank.Name, bank.BankNo, bank.Address, bank.Length, bank.BackUpAddress));
            // The file text must equal the in-memory serialization exactly, so SaveWriteContent
            // writes nothing beyond that string.
            Assert.Equal(JsonFileHandle.WriteContentToString(cw), File.ReadAllText(file));
        }

        [Fact]
        public void SaveToAFullDiskTellsTheCaller()
        {
            var cw = new ConfigureReadWrite { Name = "Driver", WriteReadArray = new List<HandleRWContent>() };

            // On Linux, /dev/full fails every write for lack of space, so this passes only if the
            // save lets that error reach the caller.
            Assert.Throws<IOException>(() => JsonFileHandle.SaveWriteContent("/dev/full", cw));
        }

        [Fact]
        public void EntryWithoutNameLoadsAsNull()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"Name\":\"Driver\",\"WriteReadArray\":[{\"BankNo\":1,\"Value\":\"3\"}]}");

            // Only Name is missing, yet the whole load returns null rather than an object holding
            // a nameless entry.
            Assert.Null(JsonFileHandle.LoadWriteContent(file));
        }
    }
}
