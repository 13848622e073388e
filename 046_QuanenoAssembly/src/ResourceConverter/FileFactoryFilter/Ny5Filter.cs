using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// NY5 family: M5X, T5X and Ad5 files become NY5 voice files, with their D and ND scale tables.
    /// </summary>
    internal class Ny5Filter : AbstractFileFilter
    {
        public Ny5Filter(IFileFactory target)
            : base(target)
        {
        }

        protected override IVoiceFile Filter(IVoiceFile file)
        {
            switch (file.GetFileType())
            {
                case FileType.M5X:
                    return new M5XFile(file.FileName);
                case FileType.T5X:
                    return new T5XFile(file.FileName);
                case FileType.Ad5:
                    return new Ad5File(file.FileName, ReadEncodedSource(file.FileName));
                default:
                    return file;
            }
        }
    }
}
