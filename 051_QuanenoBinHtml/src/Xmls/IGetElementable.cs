/*
 * Builds an XmlElement for the XmlDocument the caller passes in.
 */
using System.Xml;

namespace Quaneno.Bin.Html.Xmls
{
    interface IGetElementable
    {
        XmlElement GetElement(XmlDocument doc);
    }
}
