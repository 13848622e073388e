using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Resume-up step. It has the same rules as PauseDown: NEMC support is required and interrupts
    /// are not allowed.
    /// </summary>
    class StepSystemFunctionResumeUp : StepSystemFunction
    {
        public StepSystemFunctionResumeUp()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<Services.IProgramConfig>()
                .Set(ConfigId.RESUME_UP);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Whether NEMC is supported is decided by the selected flash body, not by the chip
            // family. The bodies list it as their pause/resume hardware function.
            if (!provider.GetService<Services.IOptionService>().Body.Supports(Quaneno.Core.HardwareFunction.PAUSE_RESUME))
            {
                ec.Add(Location, QCodeErrorId.VALRATRA_NOT_SUPPORT_NEMC);
            }

            // Interrupt use is rejected here, and the step name is passed as the message argument.
            if (this.InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.VALRATRA_NOT_SUPPORT_INTERRUPT, "ResumeUp");
            }
        }
    }
}
