/*
 * Base for voice files carrying one scale table: the file name is fixed at construction, and
 * subclasses fill Data and Scale.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using Quaneno.Core;

    internal abstract class IxbeZoVoiceFile : IIxbeZoVoiceFile
    {
        protected IxbeZoVoiceFile(string fileName)
        {
            this.FileName = fileName;
        }

        public IScale Scale { get; protected set; }

        public abstract FileType GetFileType();

        public string FileName { get; private set; }

        public byte[] Data { get; protected set; }
    }
}
