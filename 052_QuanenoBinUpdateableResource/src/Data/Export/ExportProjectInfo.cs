/*
 * Plain settings holder with a project path, a destination folder and a flag for checking that the
 * source exists.
 */
namespace Quaneno.Bin.UpdateableResource.Data.Export
{
    public class ExportProjectInfo
    {
        public string ProjectPath { get; set; }

        public string DestinationFolder { get; set; }

        public bool IsCheckSourceExist { get; set; }
    }
}
