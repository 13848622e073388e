/*
 * Warns about output-state values of the ShortChange and ShortRandom types, which are reported as
 * formula output states. It checks both the states declared in IOutputStateService and the values
 * carried by each port-output step, which a model walker finds in the program. Each flagged value
 * is reported at its own location with its type text.
 */
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.QcConverter.Validators
{
    class OutputStateValidateRule : IQcConvertValidateRule
    {
        public void Validate(IQcConvertMessageCollector ec, Quaneno.Core.IMaskRom targetBody, System.IServiceProvider provider)
        {
            validateOutputState(ec, provider);
            validatePortOutput(ec, provider);
        }

        private void validateOutputState(IQcConvertMessageCollector ec, IServiceProvider provider)
        {
            var service = provider.GetService<IOutputStateService>();
            foreach (var item in service.Items)
            {
                // Only these two value types are flagged; Path values and any other types pass.
                foreach (var state in item.Paths.Where(o => o.Type == QCodeOutputStateValueType.ShortChange || o.Type == QCodeOutputStateValueType.ShortRandom))
                {
                    ec.Add(state.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.OutputStateFomula, state.Type.QcText());
                }
            }
        }

        private void validatePortOutput(IQcConvertMessageCollector ec, IServiceProvider provider)
        {
            var walker = new MyWalker();
            // The handler captures ec, so the walker itself knows nothing about message
            // collection.
            walker.Handler = o =>
                {
                    foreach (var state in o.Paths)
                    {
                        if (state.Type == QCodeOutputStateValueType.ShortChange || state.Type == QCodeOutputStateValueType.ShortRandom)
                        {
                            ec.Add(state.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.OutputStateFomula, state.Type.QcText());
                        }
                    }
                };

            provider.GetService<QCodeProgramOld>().Accept(walker);
        }

        class MyWalker : NY45ModelWalker
        {
           /// <summary>
           /// Handler must be set before Accept, because VisitStep calls it for each StepPortOutput
           /// without a null check.
           /// </summary>
           public Action<StepPortOutput> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                // The base call comes first, so the handler runs only after the base walker has
                // processed the step.
                base.VisitStep(step);

                if (!(step is StepPortOutput))
                {
                    return;
                }

                Handler(step as StepPortOutput);
            }

        }
    }
}
