/*
 * Builds an XML document describing the options of one wrapped bin file.
 */
using System.Xml;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Xmls;
namespace Quaneno.Bin.Html.Core.OptionReader
{
    interface IBinfileOptionReader
    {
        XmlDocument GetXml(IBinFileWarp binfile);
    }
}
