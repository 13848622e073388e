/*
 * System-function steps that emit the HoldPWM or PausePWM command for one thread, defaulting to
 * thread 3 when none is given. Both report an error when the PWM IO service has no PWM pins and
 * check an explicit thread against the thread rule. Only PausePWM records a program configuration
 * flag during information collection.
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
    internal class StepSystemFunctionHoldPwm : StepSystemFunction
    {
        public NY9TOperand Thread { get; set; }
        /// <summary>
        /// Empty override: HoldPWM needs no configuration flag or operand registration.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pwmIoService = provider.GetService<IPwmIoService>();
            if (pwmIoService.PwmIoPinCount == 0)
            {
                ec.Add(Location, QCodeErrorId.NO_PWMIO_AVAILABLE);
            }

            if (Thread != null)
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Emits a single command with the thread number as its only argument.
            return new NyasmCommand("HoldPWM", Thread == null ? 3.AsExpression() : Thread.NumberValue.AsExpression());
        }

        #region OVERRIDE
        /// <summary>
        /// Rejects fall-through and rest-breakout paths for this step.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.FallThrough, PathType.RestBreakOut }; }
        }
        #endregion
    }
    #endregion

    #region PAUSEPWM
    internal class StepSystemFunctionPausePwm : StepSystemFunction
    {
        public NY9TOperand Thread { get; set; }
        public override void collectInformation(IServiceProvider provider)
        {
            // Sets the PAUSEPWM flag during collection, before validation or codegen, so the
            // program configuration knows pausing is used.
            provider.GetService<IProgramConfig>().Set(ConfigId.PAUSEPWM);
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pwmIoService = provider.GetService<IPwmIoService>();
            // The thread check and the pin-count check are independent, so both errors can be
            // reported for one step.
            if (Thread != null)
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);

            if (pwmIoService.PwmIoPinCount == 0)
            {
                ec.Add(Location, QCodeErrorId.NO_PWMIO_AVAILABLE);
            }

        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("PausePWM", Thread == null ? 3.AsExpression() : Thread.NumberValue.AsExpression());
        }

        #region OVERRIDE
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.FallThrough, PathType.RestBreakOut }; }
        }
        #endregion
    }
    #endregion
}
