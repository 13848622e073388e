/*
 * Copies the assembled bin file from the working directory to the target location, then removes
 * the working directory unless engineer mode is on. Any exception from the copy or the delete is
 * caught. It turns into a failed result whose message is the copy-failure text followed by the
 * exception message.
 */
using System;
using Quaneno.QFan.Converter.Services;
using System.IO;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps
{
    class CopyResultFiles : IConvertStep
    {
        public int ProgressFactor
        {
            get { return 2; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IFileService service = ServiceProviderHelper.GetService<IFileService>(provider);
            IConvertConfig config = ServiceProviderHelper.GetService<IConvertConfig>(provider);

            try
            {
                progress.ProgressChange( 0 );

                // When the working bin file is missing, nothing is copied and the step still
                // continues to the cleanup.
                if ( !string.IsNullOrEmpty(service.WorkingBinFileName) && File.Exists( service.WorkingBinFileName ) )
                {
                    // File.Copy without the overwrite flag throws if the target already exists;
                    // the catch below turns that into a failed result.
                    File.Copy( service.WorkingBinFileName, service.TargetBinFileName );
                }
                // delete the working directory except in engineer mode.
                if(!config.EngineerMode)
                    Directory.Delete( service.WorkingDirectory, recursive: true );

                progress.ProgressChange( 100 );
            }
            catch ( Exception ex )
            {
                result.Message = Messages.Get( MessageId.CONVERT_COPY_FAIL ) + ex.Message;
                result.Ok = false;
                return false;
            }
            return true;
        }
    }
}
