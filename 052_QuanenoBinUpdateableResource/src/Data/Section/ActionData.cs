/*
 * Section file data with a path that can be set directly or through SetFilePath. Alignment and
 * padding both start at 0, and IsReserve is always false.
 */
namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public class ActionData : IFileData
    {
        public string FilePath { get; set; }

        public string Label { get; set; }

        public void SetFilePath(string path)
        {
            FilePath = path;
        }

        public int Alignment { get; set; } = 0;

        /// <summary>
        /// 0
        /// </summary>
        public int Padding { get; set; } = 0;

        public bool IsReserve => false;
    }
}
