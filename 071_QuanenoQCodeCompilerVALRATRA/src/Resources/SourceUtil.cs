/*
 * Extension methods that turn the voice and Mdb file entries of a QCode program into resource
 * objects, resolving each entry's file name to a user file through the build environment.
 */
using Quaneno.Resources;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
    /// <summary>
    /// QCode内のIQCodeVoiceFileから、Resourceを生成する。
    /// </summary>
    static class SourceUtil
    {
        /// <summary>
        /// Picks the resource class by the voice file's runtime type: a Vnx file yields a V7x
        /// resource and a Nyw file a Nyw resource.
        /// </summary>
        public static Quaneno.Resources.Resource GetResource(this IQCodeVoiceFile file, BuildEnvironment context)
        {
            // Wav and Telrevan files both become a wav resource.
            if (file is QCodeWavFile || file is QCodeTelrevanFile)
            {
                return new SingleWavResource(context.FindUserFile(file.FileName.Text));
            }
            else if (file is QCodeVnxFile)
            {
                return new SingleV7xResource(context.FindUserFile(file.FileName.Text));
            }
            else if (file is QCodeNywFile)
            {
                return new SingleNywResource(context.FindUserFile(file.FileName.Text));
            }
            else
            {
                // Any other voice file type ends here, and so does a null file, since every "is"
                // test fails on null.
                throw new System.ArgumentException("not supported voice file");
            }
        }

        /// <summary>
        /// Mdb entries always map to an Md3 resource, and FileName is passed directly rather than
        /// through the .Text used for voice files.
        /// </summary>
        public static Quaneno.Resources.Resource GetResource(this IQCodeMdbFile file, BuildEnvironment context)
        {
            return new SingleMd3Resource(context.FindUserFile(file.FileName));
        }

    }
}
