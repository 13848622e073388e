using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// VALRATRA (NY7) family: M7X files, and the M5X files it also plays, become NY7 voice files.
    /// </summary>
    internal class Ny7Filter : AbstractFileFilter
    {
        public Ny7Filter(IFileFactory target)
            : base(target)
        {
        }

        protected override IVoiceFile Filter(IVoiceFile file)
        {
            switch (file.GetFileType())
            {
                case FileType.M5X:
                case FileType.M7X:
                    return new M7XFile(file.FileName);
                default:
                    return file;
            }
        }
    }
}
