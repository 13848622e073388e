/*
 * Compiles the firmware in the working directory with NX1ToolChainInvoker, which receives the
 * progress handler directly. On a failed build the result is marked not ok with
 * CONVERT_BUILD_FAIL. Progress is still reported as complete, and the build's return value becomes
 * the step's.
 */
using System;
using Quaneno.Core;
using Quaneno.QFan.Converter.NX1.ConvertSteps.Converters;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class InvokeDALSAFEN : IConvertStep
    {
        #region IConvertStep members

        public int ProgressFactor
        {
            get { return 30; }
        }

        public bool Execute(IServiceProvider provider, Quaneno.Core.IProgressHandler progress, ConvertResult result)
        {
            IFileService files = ServiceProviderHelper.GetService<IFileService>(provider);

            progress.ProgressChange(0, "Compiling.");

            NX1ToolChainInvoker dalsafen = new NX1ToolChainInvoker();
            bool ret = dalsafen.Build(files.WorkingDirectory, provider, progress);
            if (!ret)
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_BUILD_FAIL);
            }

            progress.ProgressChange(100);

            return ret;
        }
        #endregion
    }
}
