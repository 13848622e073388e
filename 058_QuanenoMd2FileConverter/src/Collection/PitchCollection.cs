/*
 * Maps each of the twelve pitch-class numbers 0 to 11 to a pair of an integer and a note name,
 * from C for 0 up to B for 11. The integers run from 1 to 15 and skip 4, 8 and 12, so they are not
 * consecutive. The dictionary indexer throws KeyNotFoundException for any key outside 0 to 11.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.Collection
{
    class PitchCollection : Dictionary<int, KeyValuePair<int, string>>
    {
        internal PitchCollection() : base()
        {
            this[0] = new KeyValuePair<int, string>(1, "C");
            this[1] = new KeyValuePair<int, string>(2, "Db");
            this[2] = new KeyValuePair<int, string>(3, "D");
            this[3] = new KeyValuePair<int, string>(5, "Eb");
            this[4] = new KeyValuePair<int, string>(6, "E");
            this[5] = new KeyValuePair<int, string>(7, "F");
            this[6] = new KeyValuePair<int, string>(9, "F#");
            this[7] = new KeyValuePair<int, string>(10, "G");
            this[8] = new KeyValuePair<int, string>(11, "G#");
            this[9] = new KeyValuePair<int, string>(13, "A");
            this[10] = new KeyValuePair<int, string>(14, "Bb");
            this[11] = new KeyValuePair<int, string>(15, "B");

        }
    }
}
