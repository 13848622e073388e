/*
 * Runs three checks in order and stops at the first that fails, setting result.Ok to false and
 * storing that single message. The installation checks come before the SPI invoker is fetched, so
 * GetSupportFunctions is only called once the SPI encoder is known to be installed. Returning
 * false tells the caller the check failed.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;
using Quaneno.Tools;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    /// <summary>
    /// Stops the conversion early when the NX1 tool chain or the SPI encoder is not installed, or
    /// when the SPI encoder cannot take user sections yet.
    /// </summary>
    class ToolsChecker : IConvertStep
    {
        /// <summary>
        /// A fixed weight of 1, the smallest of the conversion steps shown.
        /// </summary>
        public int ProgressFactor
        {
            get { return 1; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            progress.ProgressChange(0, "Checking tools.");
            if (!ToolInfoManager.CheckToolInstalled(ToolId.DALSAFEN_NX1))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.TOOL_DALSAFEN_NX1_NOT_INSTALLED);
                return false;
            }
            if (!ToolInfoManager.CheckToolInstalled(ToolId.SPI_Encoder))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.TOOL_SPI_ENCODER_NOT_INSTALLED);
                return false;
            }
            ISpiInvoker spiencoder = ServiceProviderHelper.GetService<ISpiInvoker>(provider);
            // Only the AddUserSection function is required; other reported functions are not
            // checked.
            if (!spiencoder.GetSupportFunctions().Contains(ToolFunction.AddUserSection))
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.TOOL_SPI_ENCODER_TOO_OLD);
                return false;
            }
            progress.ProgressChange(100);
            return true;
        }
    }
}
