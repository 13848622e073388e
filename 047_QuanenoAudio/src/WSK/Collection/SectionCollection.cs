/*
 * List of sections in which two sections count as the same when Offset and Length are equal, with
 * FileName and Type ignored. ContainsSection tests for such a match, and GetID returns the index
 * of the first match, or -1 when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.WSK.Core;
using System.Drawing.Design;
using Quaneno.Audio.Nyw;

namespace Quaneno.Audio.WSK.Collection
{
    public class SectionCollection : List<Section>
    {
        public bool ContainsSection(Section Value)
        {
            return this.Any(sec => sec.Offset == Value.Offset && sec.Length == Value.Length);
        }

        public int GetID(Section Value)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Offset == Value.Offset && this[i].Length == Value.Length)
                {
                    return i;
                }
            }

            return -1;
        }


    }
}
