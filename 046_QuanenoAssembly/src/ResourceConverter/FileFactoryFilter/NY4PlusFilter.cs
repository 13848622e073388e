using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// NY4+ family: it takes the NY5 voice files, with their D and ND scale tables.
    /// </summary>
    internal class NY4PlusFilter : AbstractFileFilter
    {
        public NY4PlusFilter(IFileFactory target)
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
