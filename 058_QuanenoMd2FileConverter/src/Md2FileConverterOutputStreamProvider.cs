/*
 * Supplies writable output streams: one rooted in a directory, and one that sends every request to
 * a fixed name through another provider.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.Md2FileConverter
{
    public class FileOutputStreamProvider : IOutputStreamProvider
    {
        private readonly string _root_dir;
        public FileOutputStreamProvider(string root_dir)
        {
            this._root_dir = root_dir;
        }
        public Stream Open(string fileName)
        {
            var filePath = Path.Combine(_root_dir, fileName);
            // 如果目錄不存在，則建立該目錄;
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }
            // FileMode.Create truncates an existing file of the same name.
            return new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
        }
    }
    internal class ChangeNameOutputStreamProvider : IOutputStreamProvider
    {
        protected internal string Nmae { get; }
        protected IOutputStreamProvider OutputStreamProvider { get; }


        internal ChangeNameOutputStreamProvider(string name, IOutputStreamProvider outputStreamProvider)
        {
            Nmae = name;
            OutputStreamProvider = outputStreamProvider;
        }

        /// <summary>
        /// The requested name is ignored and every call opens Nmae, so all output goes to one
        /// target.
        /// </summary>
        public Stream Open(string fileName)
        {
            return OutputStreamProvider.Open(Nmae);
        }
    }
}
