/*
 * Reads and writes one config type as XML; reading also takes a format version.
 */
using System.Xml.Linq;

namespace Quaneno.MIDIConverter.Core
{
    interface IOptionXmlFile<T> where T : AbstractQMidiConfig
    {
        T Read(XElement xml, int version);

        XElement Write(T config);
    }
}
