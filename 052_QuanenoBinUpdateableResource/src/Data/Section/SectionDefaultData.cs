/*
 * Generic section file data with a path, alignment and padding that start at 0. It is never
 * flagged as reserve.
 */
namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public class SectionDefaultData : IFileData
    {
        public string FilePath { get; set; }

        public int Alignment { get; set; } = 0;

        /// <summary>
        /// 0
        /// </summary>
        public int Padding { get; set; } = 0;

        public bool IsReserve => false;

        public void SetFilePath(string path)
        {
            FilePath = path;
        }
    }
}
