/*
 * Copies whichever of the four working output images exist to their target names. It then removes
 * the working directory unless engineer mode is on. Any exception during copying or deletion
 * becomes a failed ConvertResult carrying the CONVERT_COPY_FAIL text followed by the exception
 * message.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class CopyResultFiles : IConvertStep
    {
        #region IConvertStep members

        public int ProgressFactor
        {
            get { return 2; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IFileService files = ServiceProviderHelper.GetService<IFileService>(provider);
            IConvertConfig config = ServiceProviderHelper.GetService<IConvertConfig>(provider);

            try
            {
                progress.ProgressChange(0, "Preparing result files.");
                // copy result files to root path.
                if (!string.IsNullOrEmpty(files.WorkingBinFileName) && File.Exists(files.WorkingBinFileName)) File.Copy(files.WorkingBinFileName, files.TargetBinFileName);
                // Each copy is skipped when its working name is empty or the file was not
                // produced. File.Copy here does not overwrite, so an existing target throws. The
                // catch below then handles it and the remaining copies are skipped.
                if (!string.IsNullOrEmpty(files.WorkingPackBinFileName) && File.Exists(files.WorkingPackBinFileName)) File.Copy(files.WorkingPackBinFileName, files.TargetPackBinFileName);
                if (!string.IsNullOrEmpty(files.WorkingSpiBinFileName) && File.Exists(files.WorkingSpiBinFileName)) File.Copy(files.WorkingSpiBinFileName, files.TargetSpiBinFileName);
                if (!string.IsNullOrEmpty(files.WorkingSpiRawFileName) && File.Exists(files.WorkingSpiRawFileName)) File.Copy(files.WorkingSpiRawFileName, files.TargetSpiRawFileName);

                // Remove working directory
                if (!config.EngineerMode) Directory.Delete(files.WorkingDirectory, true);

                progress.ProgressChange(100);
            }
            catch (System.Exception ex)
            {
                // ex.Message is appended straight after the localized text with no separator.
                result.Message = Messages.Get(MessageId.CONVERT_COPY_FAIL) + ex.Message;
                result.Ok = false;
                return false;
            }
            return true;
        }

        #endregion
        
    }
}
