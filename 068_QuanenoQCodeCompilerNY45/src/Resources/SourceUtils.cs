/*
 * Extension methods that turn voice and MD2 file descriptions into source resource objects,
 * resolving each file name through the find-user-file service first. Voice files choose a resource
 * class by file type and throw ArgumentException for any other type.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Resources;
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
    internal static class SourceUtils
    {
        public static Quaneno.Resources.Resource GetResource(this IQCodeVoiceFile file, BuildEnvironmentOld context)
        {
            // Voice files pass FileName.Text while the MD2 overload passes FileName directly; the
            // lookup runs even when the type turns out to be unsupported.
            String filename = context.ServiceProvider.GetService<Service.IFindUserFileService>().FindUserFile(file.FileName.Text);
            switch (file.FileType)
            {
                case QCodeVoiceFileType.Telrevan:
                    return new Compiler.Resources.SingleTelrevanResource(filename);
                case QCodeVoiceFileType.Nyw:
                    return new Compiler.Resources.SingleNywResource(filename);
                case QCodeVoiceFileType.V5x:
                    // Only V5x uses this assembly's class; the other types use Compiler.Resources
                    // classes.
                    return new SingleV5xResource(filename);
                case QCodeVoiceFileType.Wav:
                    return new Compiler.Resources.SingleWavResource(filename);
                default:
                    throw new ArgumentException("not supported voice file type");
            }
        }

        public static Resource GetResource(this QCodeMd2File mdb, BuildEnvironmentOld context)
        {
            return new SingleMd2Resource(context.ServiceProvider.GetService<Service.IFindUserFileService>().FindUserFile(mdb.FileName));
        }
    }
}
