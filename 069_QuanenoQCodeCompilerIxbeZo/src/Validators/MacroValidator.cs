/*
 * Checks every macro from the macro service in three passes with one walker. The first pass
 * validates each step once per kind of thread the macro is used in. The second finds conditional
 * steps whose branches have steps but no path. The last rejects macro names that are register
 * names.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal class MacroValidator : IIxbeZoValidator
    {
        class MyVisitor : QCodeModelWalker
        {
            /// <summary>
            /// Reassigned before each Accept call; it runs for each step after the base walk of
            /// that step, and steps that are not Step arrive as null.
            /// </summary>
            public Action<Step> Handler { get; set; }
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if (Handler != null) Handler(step as Step);
            }
        }
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var macroService = provider.GetService<IMacroService>();
            var visitor = new MyVisitor();
            foreach (var macro in macroService.Macros)
            {
                // The lambda captures the current macro, so each step is checked against the usage
                // flags of the macro that contains it.
                visitor.Handler = (step) => { validateStep(provider, step, macro); };
                macro.Accept(visitor);
            }
            visitor.Handler = (step) => { if (step is StepConditionalBase) validateConditional(ec, step as StepConditionalBase); };
            foreach (var macro in macroService.Macros) macro.Accept(visitor);

            foreach (var macro in macroService.Macros)
            {
                if (macro.Name.CheckIsRegister())
                    ec.Add(macro.Location, QCodeErrorId.RegisterNameIsBuiltin_E);
            }
        }
        /// <summary>
        /// A macro used in foreground and both backgrounds has each step validated three times,
        /// each time with a fresh path object as ParentPath, and the last assignment stays on the
        /// step; a macro used nowhere leaves its steps unchecked here.
        /// </summary>
        void validateStep(IServiceProvider provider, Step step, QCodeMacro macro)
        {
            if (macro.UsedInFg)
            {
                step.ParentPath = new QCodePath();
                step.validate(provider);
            }
            if (macro.UsedInBg1)
            {
                step.ParentPath = new QCodeBgPath1();
                step.validate(provider);
            }
            if (macro.UsedInBg2)
            {
                step.ParentPath = new QCodeBgPath2();
                step.validate(provider);
            }
        }
        void validateConditional(IErrorCollect ec, StepConditionalBase cond)
        {
            // A branch with steps but no path is an error, for example TrueSteps set with TruePath
            // null; a branch with neither steps nor path is accepted.
            if ((cond.TruePath == null && cond.TrueSteps != null) || (cond.FalsePath == null && cond.FalseSteps != null))
            {
                ec.Add(cond.Location, QCodeErrorId.MacroConditionalInvalidState_E);
            }
        }

    }
}
