/*
 * Reports QioCanNotBeUsed wherever a QIO value appears, but only when no voice file in the program
 * supports QIO. It looks in port output steps and in the program's output states. A model walker
 * visits the steps and hands each StepPortOutput to a callback. The output states are then read
 * straight from the program. Each QIO entry gets its own error at its own location.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.SpecialRules
{
    internal class QioUsageValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, Quaneno.QCode.Compiler.NY45.Model.QCodeProgramOld prog)
        {
            bool usedQio = false;
            // A single QIO-capable voice file allows QIO everywhere, so the step and state checks
            // are skipped entirely.
            foreach (var file in prog.VoiceFiles.Select(o => o.Value))
            {
                if (file.SupportQIO)
                {
                    usedQio = true;
                }
            }
            if (usedQio)
                return;

            var visitor = new StepVisitor()
            {
                Handler = s =>
                {
                    checkQio(ec, s);
                }
            };
            prog.Accept(visitor);

            foreach (var state in prog.OutputStates.Select(o => o.Value))
            {
                checkQio(ec, state);
            }
        }

        private void checkQio(IErrorCollect ec, StepPortOutput step)
        {
            // Null entries in a step's path list are passed over. The output-state overload below
            // iterates its list without that filter.
            foreach (var item in step.Paths.Where(item => item != null))
            {
                if (item.Type == QCodeOutputStateValueType.QIO)
                {
                    ec.Add(item.Location, QCodeError.QioCanNotBeUsed);
                }
            }
        }

        private void checkQio(IErrorCollect ec, IQCodeOutputState state)
        {
            foreach (var item in state.Paths)
            {
                if (item.Type == QCodeOutputStateValueType.QIO)
                {
                    ec.Add(item.Location, QCodeError.QioCanNotBeUsed);
                }
            }
        }

        private class StepVisitor : QCodeModelWalker
        {
            /// <summary>
            /// Set in Validate before the walk. When it is null, port output steps are still
            /// visited but nothing is checked.
            /// </summary>
            public Action<StepPortOutput> Handler;

            public override void VisitStep(QCode.Compiler.IQCodeStep step)
            {
                // The base visit runs before the handler, so anything the base walk reports from
                // inside this step comes before this step's own errors.
                base.VisitStep(step);
                if (step is StepPortOutput)
                {
                    if (Handler != null)
                    {
                        Handler.Invoke(step as StepPortOutput);
                    }
                }
            }
       
        }
    }
}
