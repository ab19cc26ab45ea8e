/*
 * Keeps a Configure.dat XML file in the application startup folder that maps SAP numbers to driver
 * dimming strategies. Each strategy is an element under Root/DimmingStrategy whose "add" children
 * carry a sap attribute, and paths such as BothCCT8And6WithPower/ConstantVoltage name nested child
 * elements. OpenXML finds or creates the file, tries to widen its permissions and loads it.
 * GetDimmingStrategy then appends a SAP under a chosen strategy and saves, while GetStrategyBySap
 * checks strategies in a fixed order and returns the first that lists the SAP. The Path property
 * is shared state: ConfigFilePath sets it and loading and saving use it.
 */
using System;
using System.Collections.Generic;

namespace Ellatro.TouchSetting.Help
{
    public class Configure
    {

        /// <summary>
        /// GetStrategyBySap returns Uncertain when no checked element lists the SAP or when the
        /// file could not be parsed.
        /// </summary>
        public enum DriverTypeByDimmingStrategy
        {
            ZeroTenV,
            ZeroTenVForDalnorix,
            DaliOldFirmwareWithPower,
            DaliOldFirmwareWithoutPower,
            DT8CCTWithPower,
            DT8CCTWithoutPower,
            DT6CCTWithPower,
            DT6CCTWithoutPower,
            BothCCT8And6WithPower,
            BothCCT8And6WithoutPower,
            Dali1ChannWithPower,
            Dali1ChannWithoutPower,
            Dali1ChannWithoutPowerPlusCV,
            Dali1ChannWithoutPowerPlusCVNonStandardCurve,
            Dali1ChannWithoutPowerNonStandardCurve,
            DMX,
            BothCCT8And6WithoutPowerPlusCV,
            BothCCT8And6WithPowerPlusCV,
            BothCCT8And6WithoutPowerPlusCVNonStandardCurve,
            BothCCT8And6WithPowerPlusCVNonStandardCurve,
            DMXPlusCV,
            Dali4ChXYWithPower,
            ZeroTenV1Chan,
            ZeroTenV2ChanFor2Ch4ChEEprom,
            ZeroTenV4ChanFor2Ch4ChEEprom,
            DMX1Chan,
            Uncertain

        }

        /// <summary>
        /// Overwritten on every ConfigFilePath read, then used by OpenXML and GetDimmingStrategy to
        /// load and save.
        /// </summary>
        private string Path { get; set; }
        private string FileName
        {
            get { return "Configure.dat"; }
        }
        /// <summary>
        /// Writes Root/DimmingStrategy with one element per listed strategy, each holding a single
        /// "add" child. Strategies not written here, such as ZeroTenVForDalnorix or the
        /// ConstantVoltage children, have no element in a fresh file, so DealSap throws for them
        /// and GetStrategyBySap cannot match them.
        /// </summary>
        private void CreatDefaultXml()
        {
            var doc = new System.Xml.XmlDocument();
            var declare = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(declare);

            System.Xml.XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);




            System.Xml.XmlElement dimmingStrategy = doc.CreateElement("DimmingStrategy");

            System.Xml.XmlElement ZeroTenVtag = doc.CreateElement("ZeroTenV");
            System.Xml.XmlElement ZeroTenVtagadd = doc.CreateElement("add");
            ZeroTenVtagadd.SetAttribute("sap", null);
            ZeroTenVtag.AppendChild(ZeroTenVtagadd);
            dimmingStrategy.AppendChild(ZeroTenVtag);


            System.Xml.XmlElement D8Power = doc.CreateElement("DT8CCTWithPower");
            System.Xml.XmlElement D8PowerAdd = doc.CreateElement("add");
            D8PowerAdd.SetAttribute("sap", null);
            D8Power.AppendChild(D8PowerAdd);
            dimmingStrategy.AppendChild(D8Power);

            System.Xml.XmlElement D8Notpower = doc.CreateElement("DT8CCTWithoutPower");
            System.Xml.XmlElement D8NotAdd = doc.CreateElement("add");
            D8NotAdd.SetAttribute("sap", null);
            D8Notpower.AppendChild(D8NotAdd);
            dimmingStrategy.AppendChild(D8Notpower);

            System.Xml.XmlElement D6Power = doc.CreateElement("DT6CCTWithPower");
            System.Xml.XmlElement D6PowerAdd = doc.CreateElement("add");
            D6PowerAdd.SetAttribute("sap", null);
            D6Power.AppendChild(D6PowerAdd);
            dimmingStrategy.AppendChild(D6Power);

            System.Xml.XmlElement D6Notpower = doc.CreateElement("DT6CCTWithoutPower");
            System.Xml.XmlElement D6NotAdd = doc.CreateElement("add");
            D6NotAdd.SetAttribute("sap", null);
            D6Notpower.AppendChild(D6NotAdd);
            dimmingStrategy.AppendChild(D6Notpower);

            System.Xml.XmlElement BothPower = doc.CreateElement("BothCCT8And6WithPower");
            System.Xml.XmlElement BothPowerAdd = doc.CreateElement("add");
            BothPowerAdd.SetAttribute("sap", null);
            BothPower.AppendChild(BothPowerAdd);
            dimmingStrategy.AppendChild(BothPower);

            System.Xml.XmlElement BothNotpower = doc.CreateElement("BothCCT8And6WithoutPower");
            System.Xml.XmlElement BothNotAdd = doc.CreateElement("add");
            BothNotAdd.SetAttribute("sap", null);
            BothNotpower.AppendChild(BothNotAdd);
            dimmingStrategy.AppendChild(BothNotpower);

            System.Xml.XmlElement DAli1ChannPower = doc.CreateElement("Dali1ChannWithPower");
            System.Xml.XmlElement DAli1ChannPowerAdd = doc.CreateElement("add");
            DAli1ChannPowerAdd.SetAttribute("sap", null);
            DAli1ChannPower.AppendChild(DAli1ChannPowerAdd);
            dimmingStrategy.AppendChild(DAli1ChannPower);


            System.Xml.XmlElement DAli1ChannNotpower = doc.CreateElement("Dali1ChannWithoutPower");
            System.Xml.XmlElement DAli1ChannNotAdd = doc.CreateElement("add");
            DAli1ChannNotAdd.SetAttribute("sap", null);
            DAli1ChannNotpower.AppendChild(DAli1ChannNotAdd);
            dimmingStrategy.AppendChild(DAli1ChannNotpower);

            System.Xml.XmlElement DMX = doc.CreateElement("DMX");
            System.Xml.XmlElement DMXAdd = doc.CreateElement("add");
            DMXAdd.SetAttribute("sap", null);
            DMX.AppendChild(DMXAdd);
            dimmingStrategy.AppendChild(DMX);



            root.AppendChild(dimmingStrategy);

            // Saving through ConfigFilePath also resets the shared Path.
            doc.Save(ConfigFilePath);

        }

        /// <summary>
        /// Adds an Allow rule that gives the "Everyone" account FullControl of the file through the
        /// Windows access-control API.
        /// </summary>
        private void AddAccessRult(string filePath)
        {
            System.Security.AccessControl.FileSecurity fileSecurity = System.IO.File.GetAccessControl(filePath);
            fileSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule("Everyone", System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
            System.IO.File.SetAccessControl(filePath, fileSecurity);
        }
        /// <summary>
        /// Resolves the path, creates the default file if it is absent, tries to grant permissions,
        /// then loads; the returned document is empty if loading failed.
        /// </summary>
        private System.Xml.XmlDocument OpenXML()
        {
            Path = ConfigFilePath;
            if (string.IsNullOrWhiteSpace(Path))
            {
                Path = System.Windows.Forms.Application.StartupPath;
                Path.TrimEnd('/');
                Path = Path + "/" + FileName;
            }
            // A missing file is replaced by the default layout before loading.
            if (!System.IO.File.Exists(Path))
            {
                this.CreatDefaultXml();
            }
            // Permission errors are ignored, and loading goes ahead with the permissions the file
            // already has.
            try
            {
                AddAccessRult(Path);

            }
            catch (Exception)
            {
            }

            var doc = new System.Xml.XmlDocument();
            // With no resolver, external entities or DTDs that the file refers to are not fetched.
            doc.XmlResolver = null;

            // On a parse failure the file is deleted and the empty document is returned. Callers
            // then find no Root/DimmingStrategy, so GetDimmingStrategy does nothing and
            // GetStrategyBySap returns Uncertain, and the next OpenXML recreates the default file.
            try
            {
                doc.Load(Path);
            }
            catch (Exception)
            {
                if (System.IO.File.Exists(Path))
                {
                    System.IO.File.Delete(Path);
                }
            }



            return doc;
        }
        /// <summary>
        /// Records sapNum under the element for deviceType and saves the file; a SAP already listed
        /// there is not added twice. Types without a case here, e.g. Dali1ChannWithoutPowerPlusCV,
        /// add nothing, but the file is still saved.
        /// </summary>
        public void GetDimmingStrategy(DriverTypeByDimmingStrategy deviceType, string sapNum)
        {

            var doc = this.OpenXML();
            // All lookups are relative to Root/DimmingStrategy; without that element nothing is
            // added and the file is not saved.
            System.Xml.XmlNode node = doc.SelectSingleNode("Root/DimmingStrategy");
            if (node != null)
            {

                // DealSap throws if the chosen element is missing, so the save below is skipped
                // and the exception reaches the caller.
                switch (deviceType)
                {
                    case DriverTypeByDimmingStrategy.ZeroTenV:

                        this.DealSap(doc, node, sapNum, "ZeroTenV");
                        break;
                    case DriverTypeByDimmingStrategy.ZeroTenVForDalnorix:

                        this.DealSap(doc, node, sapNum, "ZeroTenVForDalnorix");
                        break;
                    case DriverTypeByDimmingStrategy.DT8CCTWithPower:

                        this.DealSap(doc, node, sapNum, "DT8CCTWithPower");
                        break;
                    case DriverTypeByDimmingStrategy.DT8CCTWithoutPower:

                        this.DealSap(doc, node, sapNum, "DT8CCTWithoutPower");
                        break;
                    case DriverTypeByDimmingStrategy.DT6CCTWithPower:

                        this.DealSap(doc, node, sapNum, "DT6CCTWithPower");
                        break;
                    case DriverTypeByDimmingStrategy.DT6CCTWithoutPower:
                        this.DealSap(doc, node, sapNum, "DT6CCTWithoutPower");
                        break;
                    case DriverTypeByDimmingStrategy.BothCCT8And6WithPower:

                        this.DealSap(doc, node, sapNum, "BothCCT8And6WithPower");
                        break;
                    case DriverTypeByDimmingStrategy.BothCCT8And6WithoutPower:
                        this.DealSap(doc, node, sapNum, "BothCCT8And6WithoutPower");
                        break;
                    case DriverTypeByDimmingStrategy.BothCCT8And6WithoutPowerPlusCV:
                        // The path selects the ConstantVoltage child of the strategy element,
                        // which DealSap requires to exist.
                        this.DealSap(doc, node, sapNum, "BothCCT8And6WithoutPower/ConstantVoltage");
                        break;
                    case DriverTypeByDimmingStrategy.BothCCT8And6WithPowerPlusCV:
                        this.DealSap(doc, node, sapNum, "BothCCT8And6WithPower/ConstantVoltage");
                        break;

                    case DriverTypeByDimmingStrategy.Dali1ChannWithPower:
                        this.DealSap(doc, node, sapNum, "Dali1ChannWithPower");
                        break;
                    case DriverTypeByDimmingStrategy.Dali1ChannWithoutPower:
                        this.DealSap(doc, node, sapNum, "Dali1ChannWithoutPower");
                        break;
                    case DriverTypeByDimmingStrategy.DMX:
                        this.DealSap(doc, node, sapNum, "DMX");
                        break;

                    case DriverTypeByDimmingStrategy.ZeroTenV2ChanFor2Ch4ChEEprom:
                        this.DealSap(doc, node, sapNum, "ZeroTenV2ChanFor2Ch4ChEEprom");
                        break;

                }
                // Saves to Path, which OpenXML set to the file just loaded.
                doc.Save(Path);
            }
        }

        /// <summary>
        /// Checks strategies in the order below and returns the first whose element lists sap, so a
        /// SAP listed under several strategies resolves to the earliest. E.g. a SAP listed under
        /// both DMX and DMX/ConstantVoltage returns DMX.
        /// </summary>
        public DriverTypeByDimmingStrategy GetStrategyBySap(string sap)
        {

            var doc = this.OpenXML();
            // Without this element, e.g. after a failed load, Uncertain is returned.
            System.Xml.XmlNode node = doc.SelectSingleNode("Root/DimmingStrategy");
            if (node != null)
            {
                if (this.GetDriverTypeBySap(sap, node, "ZeroTenV"))
                {
                    return DriverTypeByDimmingStrategy.ZeroTenV;
                }
                else if (GetDriverTypeBySap(sap, node, "ZeroTenV1Chan"))
                {
                    return DriverTypeByDimmingStrategy.ZeroTenV1Chan;
                }
                else if (GetDriverTypeBySap(sap, node, "ZeroTenVForDalnorix"))
                {
                    return DriverTypeByDimmingStrategy.ZeroTenVForDalnorix;
                }

                else if (GetDriverTypeBySap(sap, node, "DT8CCTWithPower"))
                {
                    return DriverTypeByDimmingStrategy.DT8CCTWithPower;
                }
                else if (GetDriverTypeBySap(sap, node, "DT8CCTWithoutPower"))
                {
                    return DriverTypeByDimmingStrategy.DT8CCTWithoutPower;
                }
                else if (GetDriverTypeBySap(sap, node, "DT6CCTWithPower"))
                {
                    return DriverTypeByDimmingStrategy.DT6CCTWithPower;
                }
                else if (GetDriverTypeBySap(sap, node, "DT6CCTWithoutPower"))
                {
                    return DriverTypeByDimmingStrategy.DT6CCTWithoutPower;
                }
                else if (GetDriverTypeBySap(sap, node, "BothCCT8And6WithPower"))
                {
                    return DriverTypeByDimmingStrategy.BothCCT8And6WithPower;
                }
                else if (GetDriverTypeBySap(sap, node, "BothCCT8And6WithoutPower"))
                {
                    return DriverTypeByDimmingStrategy.BothCCT8And6WithoutPower;
                }
                else if (GetDriverTypeBySap(sap, node, "Dali1ChannWithPower"))
                {
                    return DriverTypeByDimmingStrategy.Dali1ChannWithPower;
                }
                else if (GetDriverTypeBySap(sap, node, "Dali1ChannWithoutPower"))
                {
                    return DriverTypeByDimmingStrategy.Dali1ChannWithoutPower;
                }
                else if (GetDriverTypeBySap(sap, node, "DMX"))
                {
                    return DriverTypeByDimmingStrategy.DMX;
                }
                else if (GetDriverTypeBySap(sap, node, "BothCCT8And6WithoutPower/ConstantVoltage"))
                {
                    return DriverTypeByDimmingStrategy.BothCCT8And6WithoutPowerPlusCV;

                }
                else if (GetDriverTypeBySap(sap, node, "BothCCT8And6WithoutPower/ConstantVoltage/NonStandardCurve"))
                {
                    return DriverTypeByDimmingStrategy.BothCCT8And6WithoutPowerPlusCVNonStandardCurve;

                }
                else if (GetDriverTypeBySap(sap, node, "BothCCT8And6WithPower/ConstantVoltage"))
                {
                    return DriverTypeByDimmingStrategy.BothCCT8And6WithPowerPlusCV;
                }
                else if (GetDriverTypeBySap(sap, node, "BothCCT8And6WithPower/ConstantVoltage/NonStandardCurve"))
                {
                    return DriverTypeByDimmingStrategy.BothCCT8And6WithPowerPlusCVNonStandardCurve;
                }
                else if (GetDriverTypeBySap(sap, node, "DMX/ConstantVoltage"))
                {
                    return DriverTypeByDimmingStrategy.DMXPlusCV;
                }
                else if (GetDriverTypeBySap(sap, node, "DMX/DMX1Chan"))
                {
                    return DriverTypeByDimmingStrategy.DMX1Chan;
                }
                else if (GetDriverTypeBySap(sap, node, "Dali1ChannWithoutPower/ConstantVoltage"))
                {
                    return DriverTypeByDimmingStrategy.Dali1ChannWithoutPowerPlusCV;
                }
                else if (GetDriverTypeBySap(sap, node, "Dali1ChannWithoutPower/ConstantVoltage/NonStandardCurve"))
                {
                    return DriverTypeByDimmingStrategy.Dali1ChannWithoutPowerPlusCVNonStandardCurve;
                }
                else if (GetDriverTypeBySap(sap, node, "Dali1ChannWithoutPower/NonStandardCurve"))
                {
                    return DriverTypeByDimmingStrategy.Dali1ChannWithoutPowerNonStandardCurve;
                }

                else if (GetDriverTypeBySap(sap, node, "ZeroTenV2ChanFor2Ch4ChEEprom"))
                {
                    return DriverTypeByDimmingStrategy.ZeroTenV2ChanFor2Ch4ChEEprom;

                }
                else if (GetDriverTypeBySap(sap, node, "ZeroTenV4ChanFor2Ch4ChEEprom"))
                {
                    return DriverTypeByDimmingStrategy.ZeroTenV4ChanFor2Ch4ChEEprom;
                }



            }

            return DriverTypeByDimmingStrategy.Uncertain;
        }
        /// <summary>
        /// True when the element at nodePath exists, has children, and one child's sap attribute
        /// equals sap exactly (List.Contains, case-sensitive).
        /// </summary>
        private bool GetDriverTypeBySap(string sap, System.Xml.XmlNode nodes, string nodePath)
        {

            var node = nodes.SelectSingleNode(nodePath);
            if (node != null && node.HasChildNodes)
            {
                var sapNode = node.ChildNodes;
                var sapList = GetSapNodes(sapNode, nodePath);
                if (sapList.Contains(sap))
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Collects the sap attribute of each child that has attributes; a child with attributes
        /// but no sap makes Attributes["sap"] null, the .Value access throws, and the empty catch
        /// skips that child.
        /// </summary>
        private List<string> GetSapNodes(System.Xml.XmlNodeList node, string driverTypeByStrategy)
        {
            if (node == null)
            {
                // Throws with the strategy name in the message when given no node list.
                throw new Exception(driverTypeByStrategy + "'s SAP  is null");
            }
            List<string> sapList = new List<string>();


            for (int i = 0; i < node.Count; i++)
            {
                if (node[i].Attributes != null && node[i].Attributes.Count != 0)
                {
                    try
                    {
                        sapList.Add(node[i].Attributes["sap"].Value);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return sapList;

        }

        /// <summary>
        /// Appends an add element with sap set to sapNum under the strategy element, unless that
        /// SAP is already present; the caller saves. Throws "…is not supported" when the element is
        /// absent.
        /// </summary>
        private void DealSap(System.Xml.XmlDocument doc, System.Xml.XmlNode strategyNodes,
            string sapNum, string strategy)
        {

            var node = strategyNodes.SelectSingleNode(strategy);

            if (node != null)
            {
                var sapNode = node.ChildNodes;
                var sapList = GetSapNodes(sapNode, strategy);


                // Checking existing values first keeps each SAP once per strategy.
                if (sapList.Contains(sapNum))
                {
                    return;
                }
                else
                {
                    var Tag = doc.CreateElement("add");
                    var tagAttr = doc.CreateAttribute("sap");
                    tagAttr.Value = sapNum;
                    Tag.Attributes.Append(tagAttr);
                    node.AppendChild(Tag);
                }

            }
            else
            {
                throw new Exception(strategy + "is not supported");
            }
        }

        /// <summary>
        /// Builds the startup folder + "/" + "Configure.dat", e.g. a startup folder of C:\App gives
        /// "C:\App/Configure.dat", and also stores the result in Path.
        /// </summary>
        public string ConfigFilePath
        {
            get
            {


                Path = System.Windows.Forms.Application.StartupPath;
                Path.TrimEnd('/');
                Path = Path + "/" + FileName;

                string file = Path;
                return file;
            }
        }

    }
}
