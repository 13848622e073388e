/*
 * Conditional steps that emit one NYASM command holding a thread number and the label of the true
 * path, followed by the false-path code that the base class generates. The three classes share one
 * shape and differ mainly in the command name they emit. Validation adds an error when the PWM IO
 * service reports zero PWM pins. It also checks an explicit Thread against the thread rule. In
 * codegen a missing Thread is emitted as thread 3.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    #region HOLDPWM
    /// <summary>
    /// Conditional form of HOLDPWM: the generated command branches to the true path, and the
    /// false-path code emitted after it handles the other case.
    /// </summary>
    internal class StepConditionalHoldPwm : StepConditionalBase
    {
        /// <summary>
        /// Optional; when null, codegen passes the literal 3 and validate skips the thread rule.
        /// </summary>
        public NY9TOperand Thread { get; set; }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var sb = new NyasmCodeCollection();

            // The argument order is fixed: the thread number comes first, then the label resolved
            // from the TruePath name.
            sb.AddCode(
                new NyasmCommand("HOLDPWM_E_LABEL",
                    new NyasmExpressionCollection()
                        .Add(Thread == null ? 3.AsExpression() : Thread.NumberValue.AsExpression())
                        .Add(TruePathLabel(provider, TruePath.Text))));
            // The false-path code must follow the command so that it comes after the conditional
            // jump in the output.
            codegenFalsePath(sb, provider);
            return sb;
        }

        #region OVERRIDE

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pwmIoService = provider.GetService<IPwmIoService>();
            base.validate(ec, provider);
            // A zero pin count means PWM cannot be used on this target, so an error is reported at
            // the step's source location.
            if (pwmIoService.PwmIoPinCount == 0)
            {
                ec.Add(Location, QCodeErrorId.NO_PWMIO_AVAILABLE);
            }

            // Only an explicit operand is checked; the default of 3 used in codegen is never
            // validated here.
            if (Thread != null)
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
        }

        /// <summary>
        /// These step types may not route to a fall-through or rest-breakout path, so the base
        /// validation can report such targets.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.FallThrough, PathType.RestBreakOut }; }
        }

        #endregion
    }
    #endregion

    #region PAUSEPWM
    /// <summary>
    /// Conditional form of PausePWM, with the same thread default and label arguments as the hold
    /// variant.
    /// </summary>
    internal class StepConditionalPausePwm : StepConditionalBase
    {
        public NY9TOperand Thread { get; set; }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var sb = new NyasmCodeCollection();

            sb.AddCode(
                new NyasmCommand("PausePWM_E_LABEL",
                    new NyasmExpressionCollection()
                        .Add(Thread == null ? 3.AsExpression() : Thread.NumberValue.AsExpression())
                        .Add(TruePathLabel(provider, TruePath.Text))));
            codegenFalsePath(sb, provider);
            return sb;
        }

        #region
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var pwmIoService = provider.GetService<IPwmIoService>();
            base.validate(ec, provider);
            if (pwmIoService.PwmIoPinCount == 0)
            {
                ec.Add(Location, QCodeErrorId.NO_PWMIO_AVAILABLE);
            }

            if (Thread != null)
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.FallThrough, PathType.RestBreakOut }; }
        }
        #endregion
    }
    #endregion

    #region PWMIO
    /// <summary>
    /// Conditional PWMIO test, emitted as PWMIO_E_LABEL with the same thread and label arguments as
    /// the other classes here.
    /// </summary>
    internal class StepConditionalPwmIo : StepConditionalBase
    {
        public NY9TOperand Thread { get; set; }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var sb = new NyasmCodeCollection();

            sb.AddCode(
                new NyasmCommand("PWMIO_E_LABEL",
                    new NyasmExpressionCollection()
                        .Add(Thread == null ? 3.AsExpression() : Thread.NumberValue.AsExpression())
                        .Add(TruePathLabel(provider, TruePath.Text))));
            codegenFalsePath(sb, provider);
            return sb;
        }

        #region
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var pwmIoService = provider.GetService<IPwmIoService>();
            base.validate(ec, provider);
            if (pwmIoService.PwmIoPinCount == 0)
            {
                ec.Add(Location, QCodeErrorId.NO_PWMIO_AVAILABLE);
            }

            if (Thread != null)
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.FallThrough, PathType.RestBreakOut }; }
        }
        #endregion
    }
    #endregion
}
