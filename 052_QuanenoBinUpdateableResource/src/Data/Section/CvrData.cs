/*
 * Section file data whose alignment defaults to 4 and padding to 0. IsVrAdapt is an extra flag,
 * and IsReserve is always false.
 */
namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public class CvrData : IFileData
    {
        public string FilePath { get; set; }

        public int Alignment { get; set; } = 4;

        public bool IsVrAdapt { get; set; }

        public int Padding { get; set; } = 0;

        public bool IsReserve => false;

        public void SetFilePath(string path)
        {
            FilePath = path;
        }
    }
}
