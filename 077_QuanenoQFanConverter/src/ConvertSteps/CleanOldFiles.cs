/*
 * A conversion step that deletes the result files left by an earlier run, so that stale output
 * cannot be mixed with new output. The paths come from the IFileService in the provider. Progress
 * is reported at 0 and again at 100 once everything is removed. Any exception stops the step and
 * marks the result as failed.
 */
using System;
using Quaneno.Core;
using System.IO;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.ConvertSteps
{
    class CleanOldFiles : IConvertStep
    {
        /// <summary>
        /// Each fixed target path is checked before it is deleted, so a path that is missing is
        /// just skipped.
        /// </summary>
        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IFileService service = provider.GetService<IFileService>();
            progress.ProgressChange(0, "Cleaning old result files.");
            try
            {

                if (File.Exists(service.TargetBinFileName))
                    File.Delete(service.TargetBinFileName);
                if (File.Exists(service.TargetPackBinFileName))
                    File.Delete(service.TargetPackBinFileName);
                if (File.Exists(service.TargetHtmlFileName))
                    File.Delete(service.TargetHtmlFileName);
                if (File.Exists(service.TargetPackHtmlFileName))
                    File.Delete(service.TargetPackHtmlFileName);
                if (File.Exists(service.TargetSpiBinFileName))
                    File.Delete(service.TargetSpiBinFileName);
                if (File.Exists(service.TargetSpiRawFileName))
                    File.Delete(service.TargetSpiRawFileName);
                if (File.Exists(service.TargetSpiHtmlFileName))
                    File.Delete(service.TargetSpiHtmlFileName);
                if (File.Exists(service.TargetSpiProjectFileName))
                    File.Delete(service.TargetSpiProjectFileName);

                // Inside the SPI directory only the Header file and the generated files are
                // removed. The directory itself and any other files in it stay.
                if (Directory.Exists(service.TargetSpiDirectory))
                {
                    string headerFile = Path.Combine(service.TargetSpiDirectory, "Header");
                    if (File.Exists(headerFile))
                        File.Delete(headerFile);
                    // The pattern "Sentence *" matches names that begin with "Sentence " followed
                    // by anything. The two loops below work the same way for their own prefixes.
                    foreach (string s in Directory.GetFiles(service.TargetSpiDirectory, "Sentence *"))
                        File.Delete(s);
                    foreach (string s in Directory.GetFiles(service.TargetSpiDirectory, "Picture *"))
                        File.Delete(s);
                    foreach (string s in Directory.GetFiles(service.TargetSpiDirectory, "Circle Stepping Pattern *"))
                        File.Delete(s);
                }
                progress.ProgressChange(100);
            }
            catch (Exception ex)
            {
                // The message is the fixed prefix "Error cleaning old result files: " followed by
                // the exception's own text.
                result.Message = Messages.Get(MessageId.CONVERT_CLEAN_FAIL) + ex.Message;
                result.Ok = false;
                return false;
            }
            // On success result.Ok is left unchanged; this step only ever sets it to false.
            return true;
        }

        /// <summary>
        /// This step always reports a factor of 1.
        /// </summary>
        public int ProgressFactor
        {
            get { return 1; }
        }
    }
}
