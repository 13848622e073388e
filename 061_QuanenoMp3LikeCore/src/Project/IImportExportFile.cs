/*
 * Declares importing from a file path, exporting a ProjectConfig to a file, and parsing a file
 * that reports problems through an out error message.
 */
using Quaneno.Mp3Like.Core.Data;

namespace Quaneno.Mp3Like.Core.Project
{
    public interface IImportExportFile
    {
        bool Import(string filePath);

        ExportProjectResult Export(ProjectConfig config, string filePath);

        bool Parser(string filePath, out string errorMsg);

        void SetConfigPath(string path);

        void SetProjectDirectory(string path);
    }
}
