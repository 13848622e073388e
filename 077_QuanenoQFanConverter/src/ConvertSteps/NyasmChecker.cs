/*
 * A conversion step that stops the conversion when ToolInfoManager reports that NYASM is not
 * installed. In that case it sets the failure and its message. Otherwise it reports full progress
 * and marks the result Ok.
 */
using System;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.QFan.Converter.ConvertSteps
{
    class NyasmChecker : IConvertStep
    {
        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            progress.ProgressChange(0);

            if (!ToolInfoManager.CheckToolInstalled(ToolId.Nyasm))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.TOOL_NYASM_NOT_INSTALLED);
                return false;
            }
            progress.ProgressChange(100);
            result.Ok = true;
            return true;
        }

        public int ProgressFactor
        {
            get { return 1; }
        }
    }
}
