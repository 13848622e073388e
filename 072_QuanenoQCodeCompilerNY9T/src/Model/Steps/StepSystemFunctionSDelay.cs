/*
 * Handles a short delay step with a fixed time. It sets the SDELAY config flag and rejects use
 * inside an interrupt or a time outside 50 to 12500. It emits SDelay with the time as its only
 * argument.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepSystemFunctionSDelay : StepSystemFunction
    {
        /// <summary>
        /// Time as written in the step. Validate's message gives the accepted range as 50us to
        /// 12.5ms, so the value is in microseconds.
        /// </summary>
        private int time;

        public StepSystemFunctionSDelay()
        {
        }

        public int Time
        {
            get
            {
                return time;
            }

            set
            {
                time = value;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            programConfig.Set(ConfigId.SDELAY);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Step_Position_NotAvailalbe, "SDelay");
            }
            // Both bounds are inclusive: 50 and 12500 pass, while 49 and 12501 are reported.
            if (time < 50 || time > 12500)
            {
                ec.Add(Location, QCodeErrorId.OutOfRange, "50us", "12.5ms");
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("SDelay", CodegenHelper.AsExpression(time));
        }

        protected override IEnumerable<PathType> ForbiddenPaths =>
            new PathType[] { PathType.False, PathType.True, PathType.Macro, PathType.CoTrue, PathType.CoFalse };
    }
}
