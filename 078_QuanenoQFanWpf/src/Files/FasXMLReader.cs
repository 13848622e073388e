/*
 * Loads a FasData from an XML document. It finds the Product element among the document roots,
 * then takes the first child that is a Picture2 or Picture3 node. That node is handed to the
 * matching XMLReader routine. Any failure returns false with an empty FasData.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files.XML;
using Quaneno.QFan.Wpf.Util;
using Quaneno.Util;
using System.Xml;

using Quaneno.QFan.Wpf.Properties;

namespace Quaneno.QFan.Wpf.Files
{
    class FasXMLReader
    {
        public bool Read(string path, out FasData graphic)
        {
            FasData temp = new FasData();
            XmlUtil xml = new XmlUtil();
            if (!xml.Open(path))
            {
                // Every exit path assigns graphic, as the out parameter requires. Failures always
                // hand back the same empty temp instance.
                graphic = temp;
                return false;
            }

            XmlNode product = null;
            // The loop does not stop at the first match, so if several roots are Product nodes,
            // the last one is used.
            foreach (XmlNode item in xml.Roots)
            {
                if (XMLFactory.GetNodeType(item.Name) == NodeType.Product)
                    product = item;
            }

            if (product == null)
            {
                graphic = temp;
                return false;
            }

            // Children are scanned in document order. The first Picture2 or Picture3 node ends the
            // search, and any later picture nodes are ignored.
            foreach (XmlNode item in product.ChildNodes)
            {
                if (XMLFactory.GetNodeType(item.Name) == NodeType.Picture2)
                {
                    graphic = XMLReader.ReadPictureNode2(item);
                    return true;
                }
                else if(XMLFactory.GetNodeType(item.Name) == NodeType.Picture3)
                {
                    graphic = XMLReader.ReadPictureNode3(item);
                    return true;
                }
            }
            graphic = temp;
            return false;
        }
    }
}
