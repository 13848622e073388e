using System;
using System.IO;

namespace AutoUpdate.Model
{
    /// <summary>
    /// A file name in the temporary folder (prefix + unique part + extension), deleted on dispose.
    /// </summary>
    internal class TempFile : IDisposable
    {
        public string FileName { get; }

        public TempFile(string prefix, string extension)
        {
            FileName = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N") + "." + extension);
        }

        public void Dispose()
        {
            try
            {
                if (File.Exists(FileName)) File.Delete(FileName);
            }
            catch (Exception)
            {
            }
        }
    }
}
