/*
 * Validates every macro known to the macro service in three passes. The first pass validates each
 * step once for every context the macro is used in. The second checks each conditional step across
 * all macros. The last reports macros whose name clashes with a built-in register name. One walker
 * is reused, with its Handler swapped between passes.
 */
using System;

using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    class MacroValidator : INy6Validator
    {
        private IServiceProvider provider;

        public MacroValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            IMacroService ms = provider.GetService<IMacroService>();
            MyVisitor v = new MyVisitor();
            foreach (QCodeMacro macro in ms.Macros)
            {
                // The lambda captures the loop's macro, and Handler is reassigned before each
                // Accept, so validateStep always receives the macro currently being walked.
                v.Handler = (Step step) =>
                {
                    validateStep(ec, step, macro);
                };
                macro.Accept(v);
            }
            //驗證條件式
            v.Handler = (Step step) =>
            {
                if (step is StepConditionalBase){
                    validateConditional(ec, step as StepConditionalBase);
                }
            };
            foreach (QCodeMacro macro in ms.Macros)
            {
                macro.Accept(v);
            }

            //最後檢查是否有 Macro 撞名
            foreach (var m in ms.Macros)
            {

                if (BuiltinRegisterNameChecker.CheckIsRegister(m.Name))
                {
                    ec.Add(m.Location, QCodeErrorId.VariableConflictRegisterName);
                }
            }
        }

        /// <summary>
        /// A macro used in several contexts validates the same step several times. Each time,
        /// ParentPath is set to a fresh path of that context and the other of FgPath/BgPath is
        /// cleared. Checks run in the order Fg, Bg1, Bg2, so the last flag set decides which path
        /// stays on the step. A macro with no flag set gets no step validation.
        /// </summary>
        private void validateStep(IErrorCollect ec, Step step, QCodeMacro macro)
        {
            if (macro.UsedInFg)
            {
                step.ParentPath = step.FgPath = new QCodePath();
                step.BgPath = null;
                step.validate(ec, this.provider);
            }
            if (macro.UsedInBg1)
            {
                step.ParentPath = step.BgPath = new QCodeBgPath1();
                step.FgPath = null;
                step.validate(ec, this.provider);
            }
            if (macro.UsedInBg2)
            {
                step.ParentPath = step.BgPath = new QCodeBgPath2();
                step.FgPath = null;
                step.validate(ec, this.provider);
            }
        }

        private void validateConditional(IErrorCollect ec, Model.Steps.StepConditionalBase cond)
        {
            
            // A branch that has steps but no path is rejected. Either branch alone triggers the
            // error, and it is added once at the step's location.
            if ((cond.TruePath==null && cond.TrueSteps != null) || (cond.FalsePath == null && cond.FalseSteps != null))
            {
                ec.Add(cond.Location, QCodeErrorId.M6030_ConditionalStepNotAvaliable);
            }
            
        }


        private class MyVisitor : NY6ModelWalker
        {
            public Action<Model.Step> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                // The handler runs only after the base walker has finished with the step.
                base.VisitStep(step);
                if (Handler != null) Handler(step as Step);
            }
        }

    }
}
