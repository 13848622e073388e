/*
 * Wraps an encoded audio payload together with its scale tables and any extra RIFF chunks. The
 * constructor stores the byte list as passed, keeps only the scales whose types appear in
 * ScaleTypes, and replaces a null chunk list with an empty one. GetData returns a new array copy
 * on each call, while RomSizeInByte reads the list's current count. GetScale returns an empty zero
 * scale for any type that was not kept.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <inheritdoc />
    public abstract class AbstractEncodedAudioSource : IEncodedAudioSource
    {
        /// <inheritdoc />
        public abstract FileType FileType { get; }

        /// <inheritdoc />
        public List<IExternalRiffSerializable> ExternChunk { get; } = new List<IExternalRiffSerializable>();

        private readonly List<byte> _datas;
        private readonly Dictionary<ScaleType, Scale> _scales;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">Voice datas</param>
        /// <param name="scales">scales</param>
        /// <param name="externChunk">all chunks not natively supported by Quaneno library (see spec) </param>
        protected AbstractEncodedAudioSource(List<byte> data, IDictionary<ScaleType, Scale> scales, 
            List<IExternalRiffSerializable> externChunk = null)
        {
            _datas = data;
            _scales = FilterScales(scales);
            ExternChunk = externChunk ?? new List<IExternalRiffSerializable>();
        }

        /// <inheritdoc />
        public string FilePath { get; internal set; }

        /// <inheritdoc />
        public byte[] GetData()
            => _datas.ToArray();

        /// <inheritdoc />
        public long RomSizeInByte => _datas.Count;

        /// <inheritdoc />
        public Scale GetScale(ScaleType scaleType = ScaleType.Default) => _scales.ContainsKey(scaleType) ? _scales[scaleType] : new Scale(0, new byte[0]);

        /// <summary>
        /// Types accepted from the constructor's scales. The base constructor reads this through
        /// FilterScales, so an override runs before the derived constructor body and cannot rely on
        /// its parameters.
        /// </summary>
        protected virtual ScaleType[] ScaleTypes => new[] { ScaleType.Default };

        private Dictionary<ScaleType, Scale> FilterScales(IDictionary<ScaleType, Scale> sourceScales)
        {
            Dictionary<ScaleType, Scale> result = new Dictionary<ScaleType, Scale>();

            if (sourceScales == null)
            {
                return result;
            }

            // Walks the accepted types rather than the source keys. With the base list, a source
            // holding Default and one other type keeps only Default.
            foreach (ScaleType scaleTypeEnumeration in ScaleTypes.Where(sourceScales.ContainsKey))
            {
                result.Add(scaleTypeEnumeration, sourceScales[scaleTypeEnumeration]);
            }
            
            return result;
        }
    }
}
