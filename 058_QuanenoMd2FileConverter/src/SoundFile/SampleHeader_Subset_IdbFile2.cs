/*
 * Holds one sample header: name, sample rate, base, minimum and maximum pitch, bits per sample, a
 * list of index lists and a list of audio names.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.SoundFile
{
    internal class SampleHeader_Subset_IdbFile2
    {
        public List<List<int>> AudioIndex { get; set; } = new List<List<int>>();
        public List<string> AudioName { get; set; } = new List<string>();

        public string Name { get; set; }
        public int SampleRate { get; set; }

        public int Base_Pitch { get; set; }

        public int Min_Pitch { get; set; }

        public int Max_Pitch { get; set; }

        public int BitPerSample { get; set; }
    }
}
