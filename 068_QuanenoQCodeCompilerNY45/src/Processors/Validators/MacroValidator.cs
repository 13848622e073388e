/*
 * Checks every macro from IMacroService in two passes over its steps. The first pass walks each
 * macro with one reused MyVisitor whose Handler is swapped per macro, so validateStep validates
 * each step once for every context that macro is used in. The second pass walks all macros again
 * with ConditionalVisitor and flags conditional steps whose true or false branch has steps but no
 * path. All errors go to the shared IErrorCollect, and neither pass stops early.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.Steps;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class MacroValidator : INy45Validator
    {
        System.IServiceProvider provider;
        public MacroValidator(System.IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            var ms = provider.GetService<IMacroService>();

            MyVisitor v1 = new MyVisitor();
            foreach(var macro in ms.Items)
            {
                // Reassigned before each Accept, so the handler carries the macro currently being
                // walked.
                v1.Handler = (step) =>
                {
                    validateStep(ec, step, macro);
                };
                macro.Accept(v1);
            }

            var v2 = new ConditionalVisitor();
            v2.Handler = (step) =>
            {
                validateConditional(ec, step);
            };
            foreach(var macro in ms.Items)
            {
                macro.Accept(v2);
            }
        }

        /// <summary>
        /// A step is validated up to three times, once per flag set on the macro. Before each call
        /// the step gets a fresh path of that kind and the other path is cleared, so validate sees
        /// only one context. A macro with none of the flags set is not validated here. The step
        /// keeps the path from the last context checked, e.g. a QCodeBgPath2 when UsedInBg2 is set.
        /// </summary>
        void validateStep(IErrorCollect ec, Step step, QCodeMacro macro)
        {
            //RESET
            if (macro.UsedInFg)
            {
                step.FgPath = new Model.Paths.QCodePath();
                step.BgPath = null;
                step.validate(ec, provider);
            }
            if(macro.UsedInBg1)
            {
                step.FgPath = null;
                step.BgPath = new Model.Paths.QCodeBgPath1();
                step.validate(ec, provider);
            }
            if (macro.UsedInBg2)
            {
                step.FgPath = null;
                step.BgPath = new Model.Paths.QCodeBgPath2();
                step.validate(ec, provider);
            }

        }

        void validateConditional(IErrorCollect ec, StepConditionalBase cond)
        {
            // Flags a branch that has steps but no path, on either the true or the false side; a
            // branch with null steps passes whatever its path.
            if(   (cond.TruePath == null && cond.TrueSteps != null)
               || (cond.FalsePath == null && cond.FalseSteps != null))
            {
                ec.Add(cond.Location, QCodeErrorId.ConditionalNotOnlySupportTimerStep);
            }
        }

        class MyVisitor : QCodeModelWalker
        {
            public System.Action<Step> Handler;

            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);

                // Runs after base.VisitStep has returned.
                if (Handler != null)
                    Handler(step as Step);
            }
        }

        class ConditionalVisitor : QCodeModelWalker
        {
            public System.Action<StepConditionalBase> Handler;

            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);

                if(!(step is StepConditionalBase))
                {
                    return;
                }

                if (Handler != null)
                    Handler(step as StepConditionalBase);
            }
        }
    }
}
