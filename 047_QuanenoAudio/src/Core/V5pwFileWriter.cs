/*
 * Writes the same chunks as V5pxFileWriter but views the source as a V5pwFile. Its path
 * constructor goes through V5pxFileWriter's, so the extension swap still happens.
 */
using System.IO;
using Quaneno.Audio;

namespace Quaneno.Audio.Core
{
    internal class V5pwFileWriter : V5pxFileWriter
    {
        protected override V5pxFile AudioFile => EncodedSource as V5pwFile;

        public V5pwFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public V5pwFileWriter(string path, IEncodedSource encodedSource) : base(path, encodedSource)
        {
        }
    }
}
