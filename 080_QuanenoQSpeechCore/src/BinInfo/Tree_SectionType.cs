/*
 * Maps SectionType to an integer code, Voice to 0 and Mute to 1; other types have no key.
 */
namespace Quaneno.QSpeech.Core.BinInfo
{
    using System.Collections.Generic;

    internal class Tree_SectionType : Dictionary<SectionType, int>
    {
        public Tree_SectionType()
        {
            this[SectionType.Voice] = 0;
            this[SectionType.Mute] = 1;
        }
    }
}
