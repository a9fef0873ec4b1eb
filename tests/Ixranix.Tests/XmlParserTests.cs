using System;
using System.IO;
using System.Linq;
using System.Data;
using Xunit;

namespace Ixranix.Tests
{
    public class XmlParserTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "xml-" + Guid.NewGuid().ToString("N") + ".xml");

        public XmlParserTests()
        {
            // Format A has columns, B has none, and the third has no name attribute, giving the
            // tests one node for each case.
            File.WriteAllText(file,
                "<BinReportSet>" +
                "<Format name='A'><Column>Site</Column><Column>BIN1</Column><Column>BIN3</Column></Format>" +
                "<Format name='B'/>" +
                "<Format/>" +
                "</BinReportSet>");
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void ParseXmlTableGivesTheFormatNodesColumns()
        {
            var parser = new XmlParser(file);
            // Header and tail wrap the name into a query that the fixture matches exactly once.
            var nodes = parser.GetNodesList(PropertyDictionary.STR_BinXmlSetNodeHeader + "A" + PropertyDictionary.STR_BinXmlSetNodeTail);

            Assert.Equal(1, nodes.Count);
            DataTable table = parser.ParseXmlTable(nodes[0]);
            Assert.Equal(new[] { "Site", "BIN1", "BIN3" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(0, table.Rows.Count);
        }

        [Fact]
        public void NodeWithoutColumnsGivesNoTableAndMissingFileFindsNothing()
        {
            var parser = new XmlParser(file);
            // A node without Column children gives null, not an empty table.
            Assert.Null(parser.ParseXmlTable(parser.GetNodesList("/BinReportSet/Format[@name='B']")[0]));

            // A file that does not exist yields empty results rather than an exception.
            var missing = new XmlParser(file + ".none");
            Assert.Equal(0, missing.GetNodesList(XmlParser.Form1Root).Count);
            Assert.Empty(missing.GetNodesAttributes("/BinReportSet/Format", "name"));
        }

        [Fact]
        public void GetNodesAttributesListsTheAttributeOfEachNodeThatHasIt()
        {
            Assert.Equal(new[] { "A", "B" }, new XmlParser(file).GetNodesAttributes("/BinReportSet/Format", "name"));
        }
    }
}
