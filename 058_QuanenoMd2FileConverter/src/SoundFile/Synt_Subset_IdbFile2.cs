/*
 * Holds integer parameters: shdrSubsetIndex, eBagIndex, interval, step, mode, tempo, Rom_Size and
 * factor.
 */
namespace Quaneno.Md2FileConverter.SoundFile
{
    internal class Synt_Subset_IdbFile2
    {
        public int shdrSubsetIndex { get; set; }

        public int eBagIndex { get; set; }
        public int Interval { get; set; }

        public int Step { get; set; }

        public int Mode { get; set; }

        public int Tempo { get; set; }

        public int Rom_Size { get; set; }

        public int Factor { get; set; }
    }
}
