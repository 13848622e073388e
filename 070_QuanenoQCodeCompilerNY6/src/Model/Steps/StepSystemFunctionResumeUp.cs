/*
 * Checks and records a ResumeUp statement, the counterpart of PauseDown. collectInformation sets
 * ConfigId.RESUME_UP. codegen and ForbiddenInPaths are not overridden, so StepSystemFunction
 * supplies them.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionResumeUp : StepSystemFunction
    {
        public StepSystemFunctionResumeUp()
            : base()
        {
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            var configSrv = provider.GetService<Services.IProgramConfigService>();
            configSrv.Set(ConfigId.RESUME_UP);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var optionSrv = provider.GetService<Services.IOptionService>();
            // Lack of pause/resume hardware is reported with Slow_UNSUPPORTED, the same id
            // PauseDown uses.
            if (!optionSrv.Body.Supports(HardwareFunction.PAUSE_RESUME))
            {
                ec.Add(Location, QCodeErrorId.Slow_UNSUPPORTED);
            }
            // Use inside an interrupt is rejected through InInterrupt rather than a path list.
            // This check is independent of the hardware check above.
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_IN_INT, "ResumeUp");
            }
        }
    }
}
