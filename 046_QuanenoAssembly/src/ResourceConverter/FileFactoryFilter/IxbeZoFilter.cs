/*
 * Turns a loaded V5PX voice file into a V5PXFile built with the encoded audio source read from the
 * same path; any other file type is returned as the wrapped factory loaded it.
 */
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// NY5+ family: a V5PX file gets its single scale table.
    /// </summary>
    internal class IxbeZoFilter : AbstractFileFilter
    {
        public IxbeZoFilter(IFileFactory target)
            : base(target)
        {
        }

        protected override IVoiceFile Filter(IVoiceFile file)
        {
            if (file.GetFileType() == FileType.V5PX)
            {
                // ReadEncodedSource yields null when the audio source read is not an
                // IEncodedSource, and that null is passed to the constructor as is.
                return new V5PXFile(file.FileName, ReadEncodedSource(file.FileName));
            }
            return file;
        }
    }
}
