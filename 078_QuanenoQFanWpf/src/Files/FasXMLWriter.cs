/*
 * Writes one FasData as an XML document. The document has a header, a single Product root, and one
 * picture node built by XMLWriter under that root.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Files.XML;
using Quaneno.QFan.Wpf.Util;
using Quaneno.QFan.Wpf.Files.Project;
using Quaneno.QFan.Wpf.Model;
using Quaneno.Tools;
using Quaneno.QFan.Wpf.Properties;

namespace Quaneno.QFan.Wpf.Files
{
    class FasXMLWriter
    {

        public void Write(string path, FasData graphic)
        {
            XmlUtil xml = new XmlUtil();
            // The header is created before the root is added, and the picture node is appended
            // last. The file on disk is written only by the final Save call.
            xml.CreateHead();
            var product = xml.CreateNode(NodeType.Product);
            xml.AddRoot(product);
            product.AppendChild(XMLWriter.CreatePictureNode(xml, graphic));

            xml.Save(path);
        }
    }
}
