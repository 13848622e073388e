using System.IO;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// File operations of a build on the local file system.
    /// </summary>
    internal class FsService : IFsService
    {
        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void FileCopy(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        public bool FileExist(string filename)
        {
            return File.Exists(filename);
        }

        public void MoveOrReplaceFile(string sourceFileName, string destFileName)
        {
            if (File.Exists(destFileName))
            {
                File.Delete(destFileName);
            }
            File.Move(sourceFileName, destFileName);
        }

        /// <summary>
        /// Creates the file; when it cannot be written (open in another program), the name gets a
        /// number, e.g. "report(1).html", until a file can be created. actualFileName is the file
        /// created.
        /// </summary>
        public Stream SafeCreateAndOpenFile(string fileName, out string actualFileName)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            Directory.CreateDirectory(dir);
            var name = Path.GetFileNameWithoutExtension(fileName);
            var ext = Path.GetExtension(fileName);
            actualFileName = fileName;
            for (var i = 1; ; i++)
            {
                try
                {
                    return new FileStream(actualFileName, FileMode.Create, FileAccess.Write);
                }
                catch (IOException)
                {
                    if (i > 99) throw;
                    actualFileName = Path.Combine(dir, string.Format("{0}({1}){2}", name, i, ext));
                }
            }
        }
    }
}
