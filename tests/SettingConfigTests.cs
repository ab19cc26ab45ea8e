/*
 * Checks that the shipped SettingConfig.dat answers every setting read that the application's
 * sources make. The sources are scanned with regexes, and each call found is replayed against
 * SettingConfig by reflection. Reads that the source wraps in a conversion are converted the same
 * way. The static constructor copies the data file into the startup folder before any test reads
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Ellatro.TouchSetting.Help;
using Xunit;

namespace Ellatro.TouchSetting.Tests
{
    /// <summary>
    /// SettingConfig and Configure read their files from Application.StartupPath, which under dotnet test is the
    /// test host's folder. The build ships the files beside the exe, and from there beside this assembly.
    /// </summary>
    internal static class ShippedFiles
    {
        public static void CopyToStartupPath(string fileName)
        {
            // Configure builds its path from the startup folder: StartupPath + "/Configure.dat".
            string startupPath = Path.GetDirectoryName(new Configure().ConfigFilePath);
            // Copies from the test assembly's folder and overwrites any copy already there.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(ShippedFiles).Assembly.Location), fileName), Path.Combine(startupPath, fileName), true);
        }

        public static string SourceFolder([CallerFilePath] string testFile = null)
        {
            // CallerFilePath fills in this file's compile-time path, so the source tree must still
            // be at that path when the tests run.
            return Path.Combine(Path.GetDirectoryName(testFile), "..", "EllatroTouchSetting", "src");
        }
    }

    public class SettingConfigTests
    {
        /// <summary>
        /// The static constructor runs before any test in this class, so every test finds the data
        /// file in place.
        /// </summary>
        static SettingConfigTests()
        {
            ShippedFiles.CopyToStartupPath("SettingConfig.dat");
        }

        [Fact]
        public void EveryNodeAndAttributeTheSourcesReadParsesAsTheyParseIt()
        {
            // Group 1 holds an optional conversion or bool parse. Group 2 is Int16 or UInt16,
            // group 3 the Get method, and group 4 the node. The attribute is either a string
            // literal (group 5) or a ConfigureFirmware field name (group 6).
            var call = new Regex(@"(Convert\.To(U?Int16)\(|(?:bool|Boolean)\.Parse\()?\s*(?:[\w.]+\.)?SettingConfig\.(Get\w+)\(\s*""(\w+)""\s*,\s*(?:""(\w+)""|ConfigureFirmware\.(\w+))\s*\)");
            var failures = new List<string>();
            int count = 0;
            foreach (string file in Directory.GetFiles(ShippedFiles.SourceFolder(), "*.cs", SearchOption.AllDirectories))
            {
                foreach (Match m in call.Matches(File.ReadAllText(file)))
                {
                    // A ConfigureFirmware field is read as a static with a null target, which
                    // gives the attribute string the source would pass.
                    string attribute = m.Groups[5].Success ? m.Groups[5].Value : (string)typeof(ConfigureFirmware).GetField(m.Groups[6].Value).GetValue(null);
                    string read = m.Groups[3].Value + "(" + m.Groups[4].Value + ", " + attribute + ")";
                    count++;
                    try
                    {
                        // Invoke with a null target calls the static method. If that method
                        // throws, the exception arrives wrapped, which is why the catch unwraps
                        // InnerException.
                        string value = (string)typeof(SettingConfig).GetMethod(m.Groups[3].Value).Invoke(null, new object[] { m.Groups[4].Value, attribute });
                        if (m.Groups[2].Value == "Int16") Convert.ToInt16(value);
                        else if (m.Groups[2].Value == "UInt16") Convert.ToUInt16(value);
                        else if (m.Groups[1].Success) bool.Parse(value);
                        else if (value == null) failures.Add(read);
                    }
                    catch (Exception e)
                    {
                        failures.Add(read + ": " + (e.InnerException ?? e).Message);
                    }
                }
            }

            // Guards against the regex matching nothing, which would leave failures empty and let
            // the test pass.
            Assert.NotEqual(0, count);
            Assert.Empty(failures);
        }

        [Fact]
        public void NodesAskedForByGetSettingPropertyAreThere()
        {
            var call = new Regex(@"GetSettingProperty\(""(\w+)""\)");
            foreach (string file in Directory.GetFiles(ShippedFiles.SourceFolder(), "*.cs", SearchOption.AllDirectories))
            {
                foreach (Match m in call.Matches(File.ReadAllText(file)))
                {
                    Assert.NotNull(new SettingConfig().GetSettingProperty(m.Groups[1].Value).Name);
                }
            }
        }

        /// <summary>
        /// NFCRWProcessDlg identifies a driver by the bank type byte (bank 0, byte 0) and the id code (byte 0x2B of
        /// bank 0), and every layout it builds reads the SAP at bank 0, offset 22.
        /// </summary>
        [Theory]
        [InlineData("PLATFORM_DESIGN_VERSION", 0)]
        [InlineData("FIRMWARE_SAP_NUMBER", 22)]
        [InlineData("IDENTIFICATION_CODE", 0x2B)]
        public void PlacesOtherCodeFixesAreKept(string node, int address)
        {
            Assert.Equal("0", SettingConfig.GetCommonSettingValue(node, "BankNo"));
            // The address is compared in decimal, so 0x2B must be stored as "43".
            Assert.Equal(address.ToString(), SettingConfig.GetCommonSettingValue(node, "Address"));
        }
    }
}
