/*
 * Writes a project's NY2 binary file and reports its ROM usage, choosing the EV and OTP builders
 * by chip series. Build runs the project rules, checks write access, deletes any old output, and
 * has the EV builder check the project. It then builds the OTP image before the EV image and
 * passes both, with the OTP builder, to the EV builder to make the file. After writing, it can
 * produce an HTML check list and reports progress 99. The cancellation token is checked between
 * stages, and each check throws an exception carrying the E011D message.
 */
using System;
using System.IO;
using System.Threading;
using Quaneno.Bin;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Util;
using Quaneno.Windows;

namespace Quaneno.QTone.Core
{
    internal class NY2BinFileGenerater : IBinFileGenerate
    {
        /// <summary>
        /// Both collections are static and read-only, so all generator instances share one set of
        /// builders.
        /// </summary>
        private static readonly EVBuilderColleciton EVBuilders = new EVBuilderColleciton();
        private static readonly OTPBuilderColleciton OTPBuilders = new OTPBuilderColleciton();

        #region IBinFileGenerate Members

        public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChanged;

        public void Build(String path, QToneProject project, bool generatecheckList = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (cancellationToken.IsCancellationRequested)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E011D));
            }
            // The rule table runs only when RuleEnable is false.
            if (!project.RuleEnable)
            {
                project.RuleTable.RunAllRule.Excuse();    
            }
            
            if (cancellationToken.IsCancellationRequested)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E011D));
            }
            // The output path keeps the given name and swaps in the NY2 extension; any file
            // already there is deleted before writing.
            var file = Path.ChangeExtension(path, FileType.NY2.GetFileTypeExtension());

            // Access is checked on the given path, not on the changed output path. The message for
            // a protected path names the output file.
            if (SystemInfo.AreAccessRulesProtected(path) && !SystemInfo.IsUserAdministrator)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0057, file));
            }
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            var otpBuilder = OTPBuilders.GetBuilder(project.Chip.ICSeries);
            var evBuilder = EVBuilders.GetBuilder(project.Chip.ICSeries);

            if (cancellationToken.IsCancellationRequested)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E011D));
            }

            // Runs the EV builder's project check before anything is built, so it can stop the
            // build early by throwing.
            evBuilder.CheckProjectForBuild(project);

            if (cancellationToken.IsCancellationRequested)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E011D));
            }

            // The OTP image is built first because the EV builder's GenerateBinFile takes both
            // images and the OTP builder as inputs.
            var otp = otpBuilder.Build(project);
            var ev = evBuilder.Build(project);

            if (cancellationToken.IsCancellationRequested)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E011D));
            }
            if (cancellationToken.IsCancellationRequested)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E011D));
            } 
            BinFileManager.Write(Path.ChangeExtension(path, FileType.NY2.GetFileTypeExtension()),
                                 evBuilder.GenerateBinFile(project, ev, otp, otpBuilder));
            if (cancellationToken.IsCancellationRequested)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E011D));
            }
            // The check list is made only when the binary was actually written and it was
            // requested; it goes next to the binary with an htm extension.
            if (File.Exists(Path.ChangeExtension(path, FileType.NY2.GetFileTypeExtension())) & generatecheckList)
            {
                HtmlManager.GenerateHtml(Path.ChangeExtension(path, FileType.NY2.GetFileTypeExtension()),
                        Path.ChangeExtension(path, "htm"), null);
                
            }
            if (cancellationToken.IsCancellationRequested)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E011D));
            } 
            var handler = ProgressChanged;
            if (handler != null)
            {
                // Progress is reported once, at 99, with a null sender, and only after every stage
                // has succeeded.
                handler(null, new System.ComponentModel.ProgressChangedEventArgs(99, null));
            }
        }

        public RomsizeResult CalculateTotalROMSize(QToneProject project)
        {
            var evBuilder = EVBuilders.GetBuilder(project.Chip.ICSeries);
            var otpBuilder = OTPBuilders.GetBuilder(project.Chip.ICSeries);
            return new RomsizeResult
                    {EV_ROMUsed = evBuilder.CaculateTotalROMSize(project), OTP_ROMUsed = otpBuilder.CaculateTotalROMSize(project)};
        }

        public RomsizeResult CalculateVoiceSize(ListRuleOption_Chip chip, NY2Section section)
        {
            var result = new RomsizeResult();
            var evBuilder = EVBuilders.GetBuilder(chip.ICSeries);
            var otpBuilder = OTPBuilders.GetBuilder(chip.ICSeries);
            // OTP chips measure EV size against the recommended IC and OTP size against the chip
            // itself; other chips swap the two.
            if (chip.IsOTP)
            {
                result.EV_ROMUsed = evBuilder.CaculateVoiceSize(chip.RecommedIC, section);
                result.OTP_ROMUsed = otpBuilder.CaculateVoiceSize(chip.Value, section);
            }
            else
            {
                result.EV_ROMUsed = evBuilder.CaculateVoiceSize(chip.Value, section);
                result.OTP_ROMUsed = otpBuilder.CaculateVoiceSize(chip.RecommedIC, section);
            }
            return result;
        }

        #endregion
    }
}
