/*
 * Builds the HTML checklist from the final target .bin file as the last step in the IxbeZo step
 * order. It runs after CopyResultFiles, which puts the bin file at TargetBinFileName. If the body
 * is MCP, the bin path is empty, or the file does not exist, the step does nothing and reports
 * success. It fails, with a message in result, only when HTML generation itself returns false.
 */
using System;
using System.IO;
using Quaneno.Bin.Html;
using Quaneno.QFan.Converter.Services;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps
{
    class ChecklistGenerator : IConvertStep
    {
        #region IConvertStep 成员

        public int ProgressFactor
        {
            get
            {
                return 10;
            }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IFileService service = ServiceProviderHelper.GetService<IFileService>(provider);
            IConvertConfig config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            progress.ProgressChange(0);

            // Because && short-circuits, generateHtml is called only when every earlier condition
            // holds.
            if (!OtpManager.GetBody(config.Model.IcBody).IsMCP
                && !string.IsNullOrEmpty(service.TargetBinFileName) && File.Exists(service.TargetBinFileName)
                && !this.generateHtml(service.TargetBinFileName, service.TargetHtmlFileName))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_CHECKLIST_FAIL);
                return false;
            }

            progress.ProgressChange(100);
            return true;
        }

        /// <summary>
        /// Passes null as the third argument and returns HtmlManager's success flag unchanged.
        /// </summary>
        private bool generateHtml(string source, string target)
        {
            return HtmlManager.GenerateHtml(source, target, null);
        }
        #endregion
    }
}
