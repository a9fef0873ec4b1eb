using System.Data;
using System.IO;
using System.Linq;
using System.Xml;

namespace Ixranix
{
    /// <summary>
    /// Reads the program's XML configuration files (config.xml, the bin report set, the text
    /// summary parameters). A file that does not exist reads as an empty document, so every query
    /// on it finds nothing.
    /// </summary>
    public class XmlParser
    {
        /// <summary>
        /// The settings of the main window: every child of the Form1 section of config.xml.
        /// </summary>
        public const string Form1Root = "/configuration/Form1/*";

        private XmlDocument document = new XmlDocument();

        public XmlParser(string file)
        {
            if (File.Exists(file))
                document.Load(file);
        }

        public XmlNodeList GetNodesList(string xpath)
        {
            return document.SelectNodes(xpath);
        }

        /// <summary>
        /// Makes an empty table with one text column per child element of the node, named by the
        /// child's text, e.g. &lt;Column&gt;Site&lt;/Column&gt;&lt;Column&gt;BIN1&lt;/Column&gt; gives
        /// the columns Site and BIN1. A node without child elements gives null.
        /// </summary>
        public DataTable ParseXmlTable(XmlNode node)
        {
            DataTable table = new DataTable(node.Name);
            foreach (XmlNode child in node.ChildNodes.OfType<XmlElement>())
            {
                table.Columns.Add(child.InnerText.Trim());
            }
            return table.Columns.Count > 0 ? table : null;
        }

        /// <summary>
        /// The value of the named attribute on every node the xpath selects, in document order;
        /// nodes without that attribute are skipped.
        /// </summary>
        public string[] GetNodesAttributes(string xpath, string attributeName)
        {
            return document.SelectNodes(xpath).OfType<XmlNode>()
                .Select(n => n.Attributes?[attributeName]?.Value)
                .Where(v => v != null)
                .ToArray();
        }
    }
}
