/*
 * A percussion patch: a PatchBase with an added name and number.
 */
using System.Xml.Serialization;

namespace Quaneno.Audio.Idb2
{
    internal class Percussion : PatchBase
    {
        internal string Name { get; set; }

        internal int Number { get; set; }
    }
}
