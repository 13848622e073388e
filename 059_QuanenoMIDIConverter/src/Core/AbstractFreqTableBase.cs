/*
 * Defines an abstract frequency table whose equality depends only on its ordered frequency groups,
 * not on Name or Index. Subclasses supply the chip family and a per-pitch time-counter
 * calculation. A static property builds one six-character column label per source pitch slot.
 */
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractFreqTableBase
    {
        public string Name { get; set; }

        public static IEnumerable<string> FieldNames
        {
            get
            {
                var fields = new List<string>();

                for (int i = 0; i < Services.GetPitchCount; i++)
                {
                    int pitch = Services.GetSourcePitch(i);
                    // A source pitch of -1 gives six spaces, so every column keeps the same width.
                    fields.Add(pitch != -1 ? $"{Services.GetPitchText(pitch),-6}" : $"{string.Empty,-6}");
                }

                return fields;
            }
        }

        internal int Index { get; set; }

        public FreqGroupCollection FreqGroups { get; protected set; } = new FreqGroupCollection();

        protected abstract ChipFamily ChipFamily { get; }

        protected abstract int CalculateTimeCounterValueOfFreqTable(int pitch, bool usePitchBend, SubPatchDataBase subPatch);

        public static bool operator ==(AbstractFreqTableBase a, AbstractFreqTableBase b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            // Unequal counts return false here, so the loop below always walks both lists in step.
            if (a.FreqGroups.Count != b.FreqGroups.Count)
            {
                return false;
            }

            for (int i = 0; i < a.FreqGroups.Count && i < b.FreqGroups.Count; i++)
            {
                // Groups are compared pairwise by position, so the same groups in another order
                // make the tables unequal.
                if (a.FreqGroups[i] != b.FreqGroups[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A non-table argument becomes null through the cast, so Equals returns false.
        /// </summary>
        public override bool Equals(object obj) => this == (obj as AbstractFreqTableBase);

        /// <summary>
        /// Like ==, the hash reads only FreqGroups and ignores Name and Index.
        /// </summary>
        public override int GetHashCode() => ObjectUtils.GetDeterministicHashCode(FreqGroups.ToArray());

        public static bool operator !=(AbstractFreqTableBase a, AbstractFreqTableBase b) => !(a == b);
    }
}
