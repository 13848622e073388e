/*
 * Runs every rule from a fresh ValidateRuleCollection against the model, in order, and stops at
 * the first failure. Rules receive result by reference and set its message themselves. On success
 * this step marks the result ok.
 */
using System;
using Quaneno.Core;
using Quaneno.Library;
using Quaneno.QFan.Converter.NX1.ConvertSteps.ValidateRules;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class ModelValidator : IConvertStep
    {
        #region IConvertStep members

        public int ProgressFactor
        {
            get { return 1; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            QFanModel model = ServiceProviderHelper.GetService<IConvertConfig>(provider).Model;
            progress.ProgressChange(0, "Validating project.");
            foreach(IValidateRule rule in new ValidateRuleCollection().Rules)
            {
                // A failing rule ends the step before progress reaches 100.
                if(!rule.Validate(model, ref result)) return false;
            }
            progress.ProgressChange(100);
            result.Ok = true;
            return true;
        }

        #endregion
    }
}
