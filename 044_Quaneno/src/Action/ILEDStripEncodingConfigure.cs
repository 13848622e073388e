/*
 * LED strip settings: a color order, and reading the settings from an XML element with a bool
 * result.
 */
using Quaneno.Core;
using System.Xml.Linq;

namespace Quaneno.Action
{
    public interface ILEDStripEncodingConfigure
    {
        ActionEncodingColorOrder LEDColorOrder { get; }
        bool AnalyzeConfigure(XElement element);
    }
}
