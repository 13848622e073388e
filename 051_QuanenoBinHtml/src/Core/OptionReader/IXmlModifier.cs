/*
 * Alters a given XML document using the bin file as context, and returns nothing.
 */
using System.Xml;
namespace Quaneno.Bin.Html.Core.OptionReader
{
    interface IXmlModifier
    {
        void ModifyXml(XmlDocument xml, IBinFileWarp binfile);
    }
}
