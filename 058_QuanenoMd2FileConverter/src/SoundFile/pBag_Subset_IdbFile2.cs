/*
 * Holds a start and end index pair for Syn entries.
 */
namespace Quaneno.Md2FileConverter.SoundFile
{
    internal class pBag_Subset_IdbFile2
    {
        public int Syn_StartIndex { get; set; }
        public int Syn_EndIndex { get; set; }
    }
}
