/*
 * Emits ResumeUp after recording the RESUME_UP program flag. Like PauseDown, it requires OUT2 port
 * support and rejects use inside an interrupt, and it declares no ForbiddenPaths.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionResumeUp: StepSystemFunction
    {
        public StepSystemFunctionResumeUp()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().Set(ConfigId.RESUME_UP);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The hardware check and the interrupt check are independent, so both errors can be
            // reported for one step.
            if(!provider.GetService<IOptionService>().Body.Supports(HardwareFunction.OUT2_PORT))
		        ec.Add(Location, QCodeErrorId.UNSUPPORTED_HARDWARE);

            if(InInterrupt)
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_IN_PATH, "ResumeUp");
      
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("ResumeUp");
        }
    }
}
