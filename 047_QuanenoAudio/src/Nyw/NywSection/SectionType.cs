/*
 * Two section kinds, Voice (0) and Mute (1), using default numbering.
 */
#region


#endregion

namespace Quaneno.Audio.Nyw.NywSection
{
    public enum SectionType
    {
        Voice,
        Mute
    }
}
