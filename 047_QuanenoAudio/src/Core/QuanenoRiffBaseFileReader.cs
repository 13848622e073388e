/*
 * A QuanenoRiffFileReader whose Init does nothing, so only what the base reader parses itself is
 * available.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    internal class QuanenoRiffBaseFileReader : QuanenoRiffFileReader
    {
        public QuanenoRiffBaseFileReader(string fileName) : base(fileName) {}

        public QuanenoRiffBaseFileReader(Stream inStream) : base(inStream, false) {}

        protected override void Init() {}
    }
}
