/*
 * Adds TELREVAN-only checks on top of the shared voice-file checks: splitting is rejected, and a
 * given factor must be one of Info.SupportedVoiceFactors.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators.VoiceFileRules
{
    class TelrevanValidateRule : CommonValidateRule
    {
        /// <summary>
        /// This rule handles only TELREVAN files; others pass down the chain.
        /// </summary>
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.TELREVAN;
        }
        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target)
        {
            // The shared label, setting and file checks run first, so their errors come before
            // these.
            base.validateFile(ec, provider, target);
            //Split
            if (target.EnableSplit)
            {
                // Splitting is rejected for TELREVAN files.
                ec.Add(target.Location, QCodeErrorId.E_QC_20F);
            }
            //Factor
            if (target.Factor is not null && !Info.SupportedVoiceFactors.Contains(target.FactorValue))
            {
                // The factor is optional; when it is given, the message carries the label and the
                // value formatted with QcText.
                ec.Add(target.Factor.Location, QCodeErrorId.E_QC_203, target.Label, target.FactorValue.QcText());
            }
        }
    }
}
