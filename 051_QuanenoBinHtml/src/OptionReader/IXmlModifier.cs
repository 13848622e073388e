/*
 * Changes the passed XmlDocument in place, returning nothing, using the bin file.
 */
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader
{
    interface IXmlModifier
    {
        void ModifyXml(XmlDocument xml, IBinFileWrap binfile);
    }
}
