/*
 * Two section kinds, coded Mute = 0 and Voice = 1.
 */
using System.Xml.Serialization;

namespace Quaneno.QSpeech.Core
{
    public enum SectionType
    {
        Mute = 0,
        Voice = 1
    }
}
