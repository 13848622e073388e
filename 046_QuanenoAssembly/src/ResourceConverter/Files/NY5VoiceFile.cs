/*
 * Base for voice files carrying two scale tables, ScaleD and ScaleND, which Ny5ObjectFileOutput
 * writes as separate sections; subclasses fill Data and the scales.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using Quaneno.Core;

    internal abstract class NY5VoiceFile : INY5VoiceFile
    {
        protected NY5VoiceFile(string fileName)
        {
            this.FileName = fileName;
        }

        public IScale ScaleD { get; protected set; }

        public IScale ScaleND { get; protected set; }

        public abstract FileType GetFileType();

        public string FileName { get; private set; }

        public byte[] Data { get; protected set; }
    }
}
