/*
 * Wraps an encoded audio payload with its scale tables, a QIO index table and any extra RIFF
 * chunks. The data list and QIO table are stored as passed, scales are narrowed to the types
 * listed in ScaleTypes, and a null chunk list becomes an empty one. GetData and GetQioTable each
 * return a new array copy. GetScale falls back to an empty zero scale for types that were not
 * kept.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <inheritdoc />
    public abstract class AbstractQioEncodedAudioSource: IQioEncodedAudioSource
    {
        /// <inheritdoc />
        public abstract FileType FileType { get; }

        /// <inheritdoc />
        public List<IExternalRiffSerializable> ExternChunk { get; } = new List<IExternalRiffSerializable>();

        private readonly List<byte> _datas;
        private readonly Dictionary<ScaleType, Scale> _scales;
        /// <summary>
        /// Kept apart from the payload, so RomSizeInByte counts only _datas and not this table.
        /// </summary>
        private readonly List<byte> _qioTable;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">Voice datas</param>
        /// <param name="scales">scales</param>
        /// <param name="qioTable">QIO index table</param>
        /// <param name="externChunk">all chunks not natively supported by Quaneno library (see spec) </param>
        protected AbstractQioEncodedAudioSource(List<byte> data, IDictionary<ScaleType, Scale> scales, List<byte> qioTable, List<IExternalRiffSerializable> externChunk = null)
        {
            _datas = data;
            _scales = FilterScales(scales);
            _qioTable = qioTable;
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

        /// <inheritdoc />
        public byte[] GetQioTable() => _qioTable.ToArray();

        /// <summary>
        /// Read from the constructor through FilterScales, so an override executes before the
        /// derived constructor body has run.
        /// </summary>
        protected virtual ScaleType[] ScaleTypes => new[] { ScaleType.Default };

        private Dictionary<ScaleType, Scale> FilterScales(IDictionary<ScaleType, Scale> sourceScales)
        {
            Dictionary<ScaleType, Scale> result = new Dictionary<ScaleType, Scale>();

            // Null scales give an empty map, so GetScale then returns the empty scale for every
            // type.
            if (sourceScales == null)
            {
                return result;
            }

            foreach (ScaleType scaleTypeEnumeration in ScaleTypes.Where(sourceScales.ContainsKey))
            {
                result.Add(scaleTypeEnumeration, sourceScales[scaleTypeEnumeration]);
            }
            
            return result;
        }
    }
}
