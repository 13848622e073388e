/*
 * Section file data whose alignment and padding are fixed at 0 with no setters, so only the path
 * can change.
 */
namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public class QmdData : IFileData
    {
        public string FilePath { get; set; }

        public int Alignment => 0;

        public int Padding => 0;

        public bool IsReserve => false;

        public void SetFilePath(string path)
        {
            FilePath = path;
        }
    }
}
