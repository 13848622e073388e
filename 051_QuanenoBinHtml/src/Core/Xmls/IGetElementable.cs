/*
 * Anything that can render itself as an element of a given XML document.
 */
using System.Xml;
namespace Quaneno.Bin.Html.Core.Xmls
{
    interface IGetElementable
    {
        XmlElement GetElement(XmlDocument doc);
    }
}
