/*
 * Section file data with a path, alignment, padding and a size, all left at their type defaults.
 * It is never reserve.
 */
namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public class VoiceTagData : IFileData
    {
        public string FilePath { get; set; }

        public int Alignment { get; set; }

        public int Padding { get; set; }

        public int Size { get; set; }

        public bool IsReserve => false;

        public void SetFilePath(string path)
        {
            FilePath = path;
        }
    }
}
