/*
 * Writes a bin file to a path by dispatching on its runtime type. A BaseBinFile goes through the
 * writer from WriterFactory, and an NX1DebugBinFile through NX1DebugBinFileWriter; each writer
 * runs over a newly created file stream and is closed at once. Execute returns true only when one
 * of these cases ran. Any exception deletes whatever file is at the path and returns false.
 */
namespace Quaneno.Bin.Core
{
    using System.IO;
    using Quaneno.Bin.Factory;
    using Quaneno.Util;

    internal class WriteBinFileAction : IBinFileAction<bool>
    {
        protected string FilePath { get; }
        protected IRiffBinFile BinFile { get; }

        internal WriteBinFileAction(string filePath, IRiffBinFile binFile)
        {
            FilePath = filePath;
            BinFile = binFile;
        }

        public bool Execute()
        {
            var result = false;
            try
            {
                result = false;
                ObjectUtils.Switch(
                    ObjectUtils.Case<BaseBinFile>(localBinFile =>
                    {
                        // FileMode.Create creates the target or truncates an existing one before
                        // the writer runs.
                        WriterFactory.GetBinFileWriter(localBinFile, new FileStream(FilePath, FileMode.Create, FileAccess.ReadWrite)).Close();
                        result = true;
                    }),
                    ObjectUtils.Case<NX1DebugBinFile>(localBinFile =>
                    {
                        new NX1DebugBinFileWriter(new FileStream(FilePath, FileMode.Create, FileAccess.ReadWrite), localBinFile).Close();
                        result = true;
                    })
                )(BinFile);

                return result;

            }
            catch
            {
                // Errors during cleanup are swallowed, so the method still returns false.
                try
                {
                    if (File.Exists(FilePath))
                    {
                        File.Delete(FilePath);
                    }
                }
                catch
                {
                }

                return false;
            }
        }
    }
}
