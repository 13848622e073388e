/*
 * Section file data whose path starts empty rather than null. Alignment defaults to 4, and padding
 * and the IC size both default to 0.
 */
namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public class RecordData : IFileData
    {
        public string FilePath { get; set; } = string.Empty;

        public int Alignment { get; set; } = 4;

        public int Padding { get; set; } = 0;

        /// <summary>
        /// IC 大小
        /// </summary>
        public int Size { get; set; } = 0;

        public bool IsReserve => false;

        public void SetFilePath(string path)
        {
            FilePath = path;
        }
    }
}
