/*
 * Base for project file entries, holding their type, label, name and full path.
 */
namespace Quaneno.QCode.Core
{
    public class QCodeFileBase : IQCodeFile
    {
        public FileType FileType { get; set; }

        public string Label { get; set; }

        public string FileName { get; set; }

        public string FullPath { get; set; }
    }
}
