/*
 * Represents a v5px encoded voice file, built either from caller-supplied data, scales and QIO
 * table or from a V5pxFileReader. The reader's single scale becomes the Default entry of the scale
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno v5px encoded voice file (.v5px).
    /// </summary>
    public class V5pxFile : AbstractQioEncodedAudioSource
    {
        public V5pxFileInfo FileInfo { get; internal set; } = new V5pxFileInfo();

        public V5pxFile(List<byte> data, IDictionary<ScaleType, Scale> scales, List<byte> qioTable, V5pxFileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, qioTable, externChunk)
        {
            // A null fileInfo is replaced by a new V5pxFileInfo, so FileInfo is never null after
            // this constructor.
            FileInfo = fileInfo ?? new V5pxFileInfo();
        }

        /// <summary>
        /// A null reader scale gives an empty scale dictionary rather than a null entry.
        /// </summary>
        internal V5pxFile(V5pxFileReader reader)
            : this(reader.Data.ToList(), SingleScale(reader.Scale), reader.QioTable.ToList(), reader.FileInfo, reader.ExternChunk)
        {
            FilePath = reader.FilePath;
        }

        /// <summary>
        /// V5pwFile inherits everything else and overrides only this.
        /// </summary>
        public override FileType FileType => FileType.V5PX;

        /// <summary>
        /// The reader holds one scale; it is the default scale of the file.
        /// </summary>
        private static IDictionary<ScaleType, Scale> SingleScale(Scale scale)
            => scale == null ? new Dictionary<ScaleType, Scale>() : new Dictionary<ScaleType, Scale> { { ScaleType.Default, scale } };
    }
}
