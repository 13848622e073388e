/*
 * Produces HTML checklists for the built images, chosen by whether the configured IC body is MCP.
 * MCP bodies get one for the pack bin only; other bodies get one for the bin and one for the SPI
 * bin. A target path that is unset or not on disk is skipped without error. The first failed
 * generation sets result.Ok to false with the checklist failure message and returns false, which
 * makes Nx1Converter stop the conversion.
 */
using System;
using System.IO;
using Quaneno.Bin;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class ChecklistGenerator : IConvertStep
    {
        public int ProgressFactor { get { return 10; } }

        public bool Execute(System.IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IFileService fileService = ServiceProviderHelper.GetService<IFileService>(provider);
            var config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            var body = OtpManager.GetBody(config.Model.IcBody);

            bool isMCP = body.IsMCP;

            // Progress moves to 30, 60 and 100 after each of the three checks, whether or not a
            // checklist was written.
            progress.ProgressChange(0, "Generating Checklist.");
            if (isMCP == false && !string.IsNullOrEmpty(fileService.TargetBinFileName) && File.Exists(fileService.TargetBinFileName) && !generateHtml(fileService.TargetBinFileName, fileService.TargetHtmlFileName))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_CHECKLIST_FAIL);
                return false;
            }
            progress.ProgressChange(30);
            if (isMCP == true && !string.IsNullOrEmpty(fileService.TargetPackBinFileName) && File.Exists(fileService.TargetPackBinFileName) && !generateHtml(fileService.TargetPackBinFileName, fileService.TargetPackHtmlFileName))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_CHECKLIST_FAIL);
                return false;
            }
            progress.ProgressChange(60);
            if (isMCP == false && !string.IsNullOrEmpty(fileService.TargetSpiBinFileName) && File.Exists(fileService.TargetSpiBinFileName) && !generateHtml(fileService.TargetSpiBinFileName, fileService.TargetSpiHtmlFileName))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_CHECKLIST_FAIL);
                return false;
            }
            progress.ProgressChange(100);
            return true;
        }
        private bool generateHtml(string source, string target)
        {
            // Passes null as the third argument; success is whatever HtmlManager reports.
            return HtmlManager.GenerateHtml(source, target, null);
        }
    }
}
