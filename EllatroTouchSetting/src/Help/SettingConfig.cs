/*
 * Reads fixed settings from an XML file named SettingConfig.dat in the application's startup
 * folder. The static constructor loads that file once into Document. If the file is absent or
 * malformed, the first use of the class throws a TypeInitializationException, and every later
 * lookup reuses the same in-memory tree. Each public getter selects the element
 * Root/SettingConfig/<section>/<nodeName> for its own section and hands it to
 * GetNodeAttributeValue, which returns one attribute as a string. Callers convert that text
 * themselves, as GetSettingProperty does for DALI entries.
 */
using System;
using System.Xml;
using System.IO;
using NfcReadWrite.JsonConfigure;

namespace Ellatro.TouchSetting.Help
{
    public class SettingConfig
    {
        /// <summary>
        /// Shared parsed tree, set once by the static constructor; no code here writes it back to
        /// disk.
        /// </summary>
        public readonly static XmlDocument Document;
        static SettingConfig()
        {
            if (Document == null)
            {
                Document = OpenXML();
            }
        }

        /// <summary>
        /// Full file path, built by OpenXML on first load and then kept.
        /// </summary>
        private static string Path { get; set; }
        private static string FileName { get { return "SettingConfig.dat"; } }
        /// <summary>
        /// Unlike the other getters, this one checks the node first, so a missing node gives an
        /// exception naming nodeName instead of failing later inside GetNodeAttributeValue.
        /// Example: nodeName "Port" selects Root/SettingConfig/CommonSetting/Port.
        /// </summary>
        public static string GetCommonSettingValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/CommonSetting/" + nodeName);
            if (configNode == null)
            {
                throw new Exception(nodeName + " configNode is null");
            }
            return GetNodeAttributeValue(configNode, attributeName);
        }
        /// <summary>
        /// Same lookup under DALISetting. This getter and the ones below pass an unmatched node on
        /// as null, which fails when its Attributes are read.
        /// </summary>
        public static string GetDaliSettingValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/DALISetting/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }
        public static string GetDaliXYSettingValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/DALIXYSetting/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }
        public static string GetDali5CHSettingValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/DALI5CHSetting/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }
        public static string GetDaliDT8MultiColourValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/DALIDT8MultiColour/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }
        public static string GetDmxSettingValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/DMXSetting/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }
        public static string GetDmx4CHSettingValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/DMX4CHSetting/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }
        public static string Get0To10VSettingValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/ZeroToTenSetting/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }
        public static string Get0To10V2CHSettingValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/ZeroToTen2CHSetting/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }
        public static string Get2_4CHSettingValue(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/Ch2And4/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }
        public static string GetTraic0To10V(string nodeName, string attributeName)
        {
            XmlNode configNode = Document.SelectSingleNode("Root/" + "SettingConfig" + "/Traic0To10V/" + nodeName);
            return GetNodeAttributeValue(configNode, attributeName);
        }

        /// <summary>
        /// Builds the HandleRWContent of a DALISetting node, as the field initialisers do.
        /// </summary>
        public HandleRWContent GetSettingProperty(string nodeName)
        {
            // BankNo, Address and Length go through Convert.ToInt16, so non-numeric text or values
            // outside -32768..32767 throw. ReadOnly must be "true" or "false" in any letter case
            // for bool.Parse.
            return new HandleRWContent
            {
                Name = GetDaliSettingValue(nodeName, "Name"),
                BankNo = Convert.ToInt16(GetDaliSettingValue(nodeName, "BankNo")),
                Address = Convert.ToInt16(GetDaliSettingValue(nodeName, "Address")),
                Length = Convert.ToInt16(GetDaliSettingValue(nodeName, "Length")),
                Type = GetDaliSettingValue(nodeName, "Type"),
                ReadOnly = bool.Parse(GetDaliSettingValue(nodeName, "ReadOnly"))
            };
        }

        /// <summary>
        /// On first call the path becomes the startup folder plus a backslash plus
        /// SettingConfig.dat, for example C:\App\SettingConfig.dat. Absence throws before
        /// XmlDocument.Load is tried.
        /// </summary>
        private static XmlDocument OpenXML()
        {
            if (string.IsNullOrWhiteSpace(Path))
            {
                Path = System.Windows.Forms.Application.StartupPath;
                Path.TrimEnd('/');
                Path = Path+"\\" + FileName;
            }
            if (!File.Exists(Path))
            {
                throw new Exception("Configure file not exits");
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(Path);
            return doc;
        }

        /// <summary>
        /// 获取指定节点的属性值
        /// </summary>
        private static string GetNodeAttributeValue(XmlNode node, string attKey)
        {
            // Attributes is null only for node kinds that cannot carry attributes. An element
            // lacking attKey passes this check, and the indexer then returns null, so reading
            // Value throws.
            XmlAttributeCollection atts = node.Attributes;
            if (atts == null)
            {
                throw new Exception(attKey + "attribute is null");
            }
            return atts[attKey].Value;
        }
    }
}
