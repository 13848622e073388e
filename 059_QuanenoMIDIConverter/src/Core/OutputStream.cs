/*
 * Collects output in memory: each opened name maps to a new MemoryStream kept in FileList.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    internal class OutputStream : IOutputStreamProvider
    {
        public Stream Open(string fileName)
        {
            MemoryStream stream = new MemoryStream();
            // Opening a name twice adds a second entry rather than reusing the first.
            FileList.Add(new KeyValuePair<string, MemoryStream>(fileName,stream));
            return stream;
        }
        internal List<KeyValuePair<string, MemoryStream>> FileList { get; } = new List<KeyValuePair<string, MemoryStream>>();
    }
}
