using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// NY4 family: a V4X file gets its 4-bit and 5-bit scale tables.
    /// </summary>
    internal class Ny4Filter : AbstractFileFilter
    {
        public Ny4Filter(IFileFactory target)
            : base(target)
        {
        }

        protected override IVoiceFile Filter(IVoiceFile file)
        {
            if (file.GetFileType() == FileType.V4X)
            {
                return new V4XFile(file.FileName, ReadEncodedSource(file.FileName));
            }
            return file;
        }
    }
}
