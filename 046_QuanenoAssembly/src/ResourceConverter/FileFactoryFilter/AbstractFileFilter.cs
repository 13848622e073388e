using System;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Audio;
using Quaneno.Audio.Core;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// Base of the chip-family filters: loads the file with the wrapped factory, then lets the
    /// family turn it into its own voice file (with the scale tables that family needs). A file the
    /// family has no form for is passed on as loaded.
    /// </summary>
    internal abstract class AbstractFileFilter : IFileFactory
    {
        private readonly IFileFactory _target;

        protected AbstractFileFilter(IFileFactory target)
        {
            _target = target;
        }

        public IVoiceFile LoadVoiceFile(string filename)
        {
            var file = _target.LoadVoiceFile(filename);
            try
            {
                return Filter(file);
            }
            catch (FormatException)
            {
                throw new AssemblingException(MessageCode.E11268);
            }
        }

        /// <summary>
        /// Returns the family's voice file for the loaded one.
        /// </summary>
        protected virtual IVoiceFile Filter(IVoiceFile file)
        {
            return file;
        }

        /// <summary>
        /// Reads the encoded audio source of a voice file, for the forms that take their scales
        /// from it.
        /// </summary>
        protected static IEncodedSource ReadEncodedSource(string filename)
        {
            return AudioManager.Read(filename, null).AudioSource as IEncodedSource;
        }
    }
}
