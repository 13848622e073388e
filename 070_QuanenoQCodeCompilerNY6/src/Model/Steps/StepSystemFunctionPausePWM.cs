/*
 * Compiles a parameterless PausePWM system call: it gathers no information, only checks that a
 * PWMOUT configuration is set, and emits a single M_QCI_PausePWM command.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;
    using System;
    using System.Collections.Generic;

    class StepSystemFunctionPausePWM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        /// <summary>
        /// Reports _503 naming PWMOut when no PWMOUT setting is on; no base validation is called
        /// here.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();

            if (!programConfigService.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(this.Location, QCodeErrorId._503, "PWMOut");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCommand command = new NyasmCommand(
                "M_QCI_PausePWM");

            return command;
        }

        /// <summary>
        /// The seven path types this step reports as forbidden, the same list every step in this
        /// document except the tempo-data step uses; a new array is built on every read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.OSD,
                    PathType.FRAMEOSD, 
                    PathType.HLINEOSD,
                    PathType.FLICKEROSD,
                    PathType.CYCLICOSD,
                    PathType.FG_TIMERB_INT, 
                    PathType.LOUDNESS_FRONT_SERVICE };
            }
        }
    }
}
