/*
 * Checks that SqliteBurnDB sets up its tables in a new file, keeps one history row per serial
 * number but keeps every repetition, and reuses the id of identical content. Also checks that
 * SettingHelp gives defaults, keeps saved values across instances and recovers from a corrupt
 * file.
 */
using System;
using System.IO;
using Ellatro.TouchSetting.Help;
using Xunit;

namespace Ellatro.TouchSetting.Tests
{
    public class SqliteBurnDBTests
    {
        private static SqliteBurnDB NewDatabase(out string path)
        {
            path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            return new SqliteBurnDB(path);
        }

        [Fact]
        public void NewFileGetsItsThreeTables()
        {
            var db = NewDatabase(out _);
            string message = string.Empty;

            foreach (string table in new[] { "SnHistory", "SnRepetitionHistory" })
            {
                // A zero count with the message still empty shows each table exists in the new
                // file.
                Assert.Equal(0, db.GetCountFromContentID("id", table, ref message));
                Assert.Equal(string.Empty, message);
            }
            // A non-empty id shows the content table is there too.
            Assert.False(string.IsNullOrEmpty(db.InsertBurnContent("content", ref message)));
            Assert.Equal(string.Empty, message);
        }

        [Fact]
        public void HistoryKeepsOneRowPerSerialNumberAndRepetitionsKeepEvery()
        {
            var db = NewDatabase(out string path);
            string message = string.Empty;
            db.InsertResult("SN1", "Fail", "a.json", "id1", ref message);
            // A second result for SN1 replaces the first: only one row, holding the later Pass, is
            // found below.
            db.InsertResult("SN1", "Pass", "a.json", "id1", ref message);
            db.InsertResult("SN2", "Pass", "a.json", "id1", ref message);
            db.InsertResult("SN3", "Pass", "a.json", "id2", ref message);
            db.InsertEveryResult("SN1", "Pass", "a.json", "id1", ref message);
            db.InsertEveryResult("SN1", "Pass", "a.json", "id1", ref message);

            // id1 counts SN1 and SN2 once each in SnHistory, while SnRepetitionHistory keeps both
            // SN1 inserts.
            Assert.Equal(2, db.GetCountFromContentID("id1", "SnHistory", ref message));
            Assert.Equal(1, db.GetCountFromContentID("id2", "SnHistory", ref message));
            Assert.Equal(2, db.GetCountFromContentID("id1", "SnRepetitionHistory", ref message));
            Assert.Equal("Pass", Assert.Single(db.GetHistoryByPn("SN='SN1'", "SnHistory", ref message)).Result);
            Assert.Equal(string.Empty, message);
            // A second SqliteBurnDB on the same path sees the rows, so opening an existing file
            // keeps them.
            Assert.Equal(2, new SqliteBurnDB(path).GetCountFromContentID("id1", "SnHistory", ref message));
        }

        [Fact]
        public void SameContentGetsSameId()
        {
            var db = NewDatabase(out _);
            string message = string.Empty;
            string first = db.InsertBurnContent("{\"Name\":\"A\"}", ref message);

            Assert.Equal(first, db.InsertBurnContent("{\"Name\":\"A\"}", ref message));
            Assert.NotEqual(first, db.InsertBurnContent("{\"Name\":\"B\"}", ref message));
            Assert.Equal(string.Empty, message);
        }
    }

    /// <summary>
    /// xUnit runs the tests of one collection one at a time; these tests change the process-wide
    /// XDG_DATA_HOME, under which the corrupt-file test places SettingHelp's file.
    /// </summary>
    [Collection("User settings")]
    public class SettingHelpTests : IDisposable
    {
        private readonly string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public SettingHelpTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", this.oldDataHome);
        }

        [Fact]
        public void DefaultsWhenNoFileExists()
        {
            var settingHelp = new SettingHelp();

            Assert.Equal(0, settingHelp.GetRunMode());
            // With no file, the run mode is 0 and the folder is Touch Setting under the personal
            // folder.
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Touch Setting", settingHelp.GetConfigureDirPath());
        }

        [Fact]
        public void RunModeAndConfigurationFolderAreKept()
        {
            // Every call uses a separate instance, and the second save must keep the first value,
            // so both values pass through the file.
            new SettingHelp().SaveRunMode(1);
            new SettingHelp().SaveConfigureDirPath("/tmp/configs");

            Assert.Equal(1, new SettingHelp().GetRunMode());
            Assert.Equal("/tmp/configs", new SettingHelp().GetConfigureDirPath());
        }

        [Fact]
        public void CorruptFileIsReplacedWithDefaultsAndSavedAgain()
        {
            string folder = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Touch Setting");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Setting.dat"), "not a settings file");

            // Saving over an unreadable file must not throw, and the rewritten file reads back.
            new SettingHelp().SaveRunMode(1);

            Assert.Equal(1, new SettingHelp().GetRunMode());
        }
    }
}
