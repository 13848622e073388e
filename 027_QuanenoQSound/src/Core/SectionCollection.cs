/*
 * Named List<Section> holding a file's sections. The second constructor copies a given sequence,
 * as QSoundFile does with NYW metadata.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using System.Collections.Generic;

namespace Quaneno.QSound.Core
{
    class SectionCollection : List<Section>
    {
        public SectionCollection()
        {
        }

        public SectionCollection(IEnumerable<Section> collection) : base(collection)
        {
        }
    }
}
