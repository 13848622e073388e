/*
 * Collects named in-memory streams: each Open call creates a new MemoryStream, records it with the
 * given name in FileList, and returns it for writing.
 */
namespace Quaneno.Bin.UpdateableResource.Build
{
    using Quaneno.Core;
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class OutputStream : IOutputStreamProvider
    {
        #region Property

        public List<Tuple<string, MemoryStream>> FileList { get; } = new List<Tuple<string, MemoryStream>>();

        #endregion Property

        #region Function

        public Stream Open(string fileName)
        {
            var stream = new MemoryStream();

            // Names are not checked, so opening the same name twice adds two entries.
            FileList.Add(new Tuple<string, MemoryStream>(fileName, stream));

            return stream;
        }

        #endregion Function
    }
}
