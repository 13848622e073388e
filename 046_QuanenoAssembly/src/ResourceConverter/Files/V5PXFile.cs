/*
 * V5PX voice file built from a decoded source, holding its data and one scale table read as
 * ScaleType.Default.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System;
    using Quaneno.Audio.Core;
    using Quaneno.Core;

    internal class V5PXFile : IxbeZoVoiceFile
    {
        public V5PXFile(string fileName, IEncodedSource audioSource)
            : base(fileName)
        {
            var source = audioSource as IEncodedAudioSource;

            // Only an IEncodedAudioSource reporting V5PX is accepted; null or any other type
            // throws FormatException.
            if (source == null || source.FileType != FileType.V5PX)
            {
                throw new FormatException();
            }

            this.Data = source.GetData();
            this.Scale = new ScaleWrapper(source.GetScale(ScaleType.Default));
        }

        public override FileType GetFileType()
        {
            return FileType.V5PX;
        }
    }
}
