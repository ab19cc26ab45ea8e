/*
 * Keeps two per-user preferences, a run mode and a configuration directory path, in Setting.dat
 * inside a Touch Setting folder under local application data. Each get or save call reopens the
 * file through OpenXML, so no document is cached between calls. OpenXML writes a default file when
 * the file is missing or cannot be parsed. Getters fall back to defaults (mode 0, the
 * Documents\Touch Setting folder) on any exception. The save methods let exceptions through and
 * rewrite the whole file.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Xml;

namespace Ellatro.TouchSetting.Help {
    public class SettingHelp {
        private string FileName { get { return "Setting.dat"; } }
        /// <summary>
        /// Creates the Touch Setting folder on every read if it is absent, so the default file and
        /// later saves have a directory to write into.
        /// </summary>
        private string SettingFilePath {
            get {
                //检测Local目录初始文件
                string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "//Touch Setting";
                if (!Directory.Exists(local)) {
                    Directory.CreateDirectory(local);
                }
                string localSetPath = local + @"\" + FileName;
                return localSetPath;
            }
        }

        /// <summary>
        /// Produces Root with Run mode="0" and Configure Path set to the Documents folder. It
        /// overwrites any existing file, so the contents of an unreadable file are lost when
        /// OpenXML falls back to this.
        /// </summary>
        private void CreatDefaultXml() {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(xmldecl);
            // 创建根元素 
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);
            XmlElement node;
            //Node_Run
            node = doc.CreateElement("Run");
            node.SetAttribute("mode","0");
            root.AppendChild(node);
            //Node_Configure
            node = doc.CreateElement("Configure");
            string path = DefaultConfigureDirPath;
            node.SetAttribute("Path", path);
            root.AppendChild(node);
            doc.Save(SettingFilePath);
        }

        /// <summary>
        /// Adds an allow rule that gives the Everyone group full control, so other accounts on the
        /// machine can also read and rewrite the file.
        /// </summary>
        private void AddAccessRult(string filePath) {
            FileSecurity fileSecurity = System.IO.File.GetAccessControl(filePath);
            fileSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.FullControl, AccessControlType.Allow));
            System.IO.File.SetAccessControl(filePath, fileSecurity);
        }

        /// <summary>
        /// Missing files are created with defaults first. Grant failures are swallowed, and a file
        /// that fails to load is replaced with defaults and loaded again.
        /// </summary>
        private XmlDocument OpenXML() {
            string path = SettingFilePath;
            if (!File.Exists(path)) {
                //create defalut xmlfile
                CreatDefaultXml();
            }
            //VS 2010生成安装目录无权限问题
            try {
                AddAccessRult(path);
            }
            catch (System.Exception) {
            }

            XmlDocument doc = new XmlDocument();
            try {
                doc.Load(path);
            }
            catch (System.Exception) {
                // If the freshly written default also fails to load, this second Load throws to
                // the caller.
                CreatDefaultXml();
                doc = new XmlDocument();
                doc.Load(path);
            }
            return doc;
        }

        /// <summary>
        /// 获取指定节点的属性值
        /// </summary>
        private string GetNodeAttributeValue(XmlNode node, string attKey) {
            XmlAttributeCollection atts = node.Attributes;
            if (atts == null) {
                throw new Exception(attKey + "attribute is null");
            }
            return atts[attKey].Value;
        }

        // 保存属性节点的属性值
        private void SetNodeAttributeValue(XmlNode node, string attKey, string value) {
            XmlAttributeCollection atts = node.Attributes;
            if (atts == null) {
                throw new Exception(attKey + "attribute is null");
            }
            // Only updates an attribute that already exists. If the element lacks attKey, the
            // indexer returns null and assigning Value throws.
            atts[attKey].Value = value;
        }

        /// <summary>
        /// 获取运行模式
        /// </summary>
        public int GetRunMode() {
            // Example: <Run mode="2"/> returns 2. A missing Run node keeps 0. Non-numeric text or
            // an absent mode attribute ends in the catch and also yields 0.
            int mode = 0;
            try {
                XmlDocument configDocument = OpenXML();
                XmlNode modeNode = configDocument.SelectSingleNode("Root/Run");
                if (modeNode != null) {
                    mode = Convert.ToInt32(GetNodeAttributeValue(modeNode, "mode"));
                }
            }
            catch (Exception) {
                return 0;
            }
            return mode;
        }
        /// <summary>
        /// If the file has no Root node, root is null and AppendChild throws. Save then
        /// overwrites the file.
        /// </summary>
        public void SaveRunMode(int runMode) {
            XmlDocument configDocument = OpenXML();
            XmlNode modeNode = configDocument.SelectSingleNode("Root/Run");
            // A missing Run element is created with its mode attribute and appended under Root.
            // Otherwise only the existing attribute changes, and the Configure element is left as
            // it was.
            if (modeNode == null) {
                XmlNode root = configDocument.SelectSingleNode("Root");
                modeNode = configDocument.CreateElement("Run");

                XmlAttribute modeAttribues = configDocument.CreateAttribute("mode");
                modeAttribues.InnerText = runMode.ToString();
                modeNode.Attributes.Append(modeAttribues);
                root.AppendChild(modeNode);
            }
            else {
                SetNodeAttributeValue(modeNode, "mode", runMode.ToString());
            }
            configDocument.Save(SettingFilePath);
        }

        /// <summary>
        /// The current user's Documents folder plus Touch Setting. It serves both as the value in
        /// the default file and as the fallback of GetConfigureDirPath.
        /// </summary>
        private string DefaultConfigureDirPath {
            get {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Touch Setting";
            }
        }
        public string GetConfigureDirPath() {
            // Returns the stored Path when Root/Configure exists. A Configure element without
            // Path, or any load failure, ends in the catch and returns this default as well.
            string dirPath = DefaultConfigureDirPath;
            try {
                XmlDocument configDocument = OpenXML();
                XmlNode modeNode = configDocument.SelectSingleNode("Root/Configure");
                if (modeNode != null) {
                    dirPath = GetNodeAttributeValue(modeNode, "Path");
                }
            }
            catch (Exception) {
                return DefaultConfigureDirPath;
            }
            return dirPath;
        }

        /// <summary>
        /// Mirrors SaveRunMode for the Path attribute of Root/Configure. dirPath is stored as
        /// given, without checking that the folder exists.
        /// </summary>
        public void SaveConfigureDirPath(string dirPath) {
            XmlDocument configDocument = OpenXML();
            XmlNode modeNode = configDocument.SelectSingleNode("Root/Configure");
            if (modeNode == null) {
                XmlNode root = configDocument.SelectSingleNode("Root");
                modeNode = configDocument.CreateElement("Configure");
                XmlAttribute modeAttribues = configDocument.CreateAttribute("Path");
                modeAttribues.InnerText = dirPath;
                modeNode.Attributes.Append(modeAttribues);
                root.AppendChild(modeNode);
            }
            else {
                SetNodeAttributeValue(modeNode, "Path", dirPath);
            }
            configDocument.Save(SettingFilePath);
        }
    }
}
