using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <inheritdoc />
    public abstract class AbstractEncodedSource : IEncodedSource
    {
        /// <inheritdoc />
        public abstract FileType FileType { get; }

        /// <inheritdoc />
        public List<IExternalRiffSerializable> ExternChunk { get; }

        /// <summary>
        /// Kept by reference, so the data size follows any later change the caller makes to the
        /// list.
        /// </summary>
        private readonly List<byte> _datas;

        /// <summary>
        /// Build instance
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="externChunk">all chunks not natively supported by Quaneno library (see spec) </param>
        protected AbstractEncodedSource(List<byte> data, List<IExternalRiffSerializable> externChunk = null)
        {
            _datas = data;
            // A null externChunk becomes an empty list, so callers can enumerate ExternChunk
            // without a null check.
            ExternChunk = externChunk ?? new List<IExternalRiffSerializable>();
        }

        /// <inheritdoc />
        public string FilePath { get; internal set; }

        /// <inheritdoc />
        public byte[] GetData()
            => _datas.ToArray();

        /// <inheritdoc />
        public long RomSizeInByte => _datas.Count;
    }
}
