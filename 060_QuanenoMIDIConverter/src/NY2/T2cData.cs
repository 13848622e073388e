using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
    /// <summary>
    /// Byte sequence type for converted output data.
    /// </summary>
    public class T2cData : List<byte>
    {
    }
}
