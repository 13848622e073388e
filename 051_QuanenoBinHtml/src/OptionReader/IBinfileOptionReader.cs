/*
 * Produces an XmlDocument of options for a given wrapped bin file.
 */
using System.Xml;

namespace Quaneno.Bin.Html.OptionReader
{
    interface IBinfileOptionReader
    {
        XmlDocument GetXml(IBinFileWrap binfile);
    }
}
