using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// Output stream provider that keeps every extracted entry in memory. MemoryStream is the last
    /// stream opened; FileList holds all of them by entry name.
    /// </summary>
    internal class OutputMemoryStream : IOutputStreamProvider
    {
        internal MemoryStream MemoryStream { get; private set; }

        internal List<Tuple<string, MemoryStream>> FileList { get; } = new List<Tuple<string, MemoryStream>>();

        public Stream Open(string fileName)
        {
            var memoryStream = new MemoryStream();
            FileList.Add(Tuple.Create(fileName, memoryStream));
            MemoryStream = memoryStream;
            return memoryStream;
        }
    }
}
