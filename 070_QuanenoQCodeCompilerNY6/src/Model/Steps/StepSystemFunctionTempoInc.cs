/*
 * Tempo-up system function step for NY6. It sets the TEMPO config while information is collected,
 * and raises error _503 with "PlayM" if no PLAYM config is set at validation. Its code is
 * M_QCI_TempoUp with 255 as the argument.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Raises the tempo one step (tempo++).
    /// </summary>
    class StepSystemFunctionTempoInc : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();
            // This is called once per tempo-up step, and the same ConfigId is set each time.
            programConfigService.Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();

            // Only the config service is read, so whether the error fires depends on what the
            // collection pass set, not on this step.
            if (!programConfigService.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId._503, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The firmware takes 255 as one step up or down, as against the amount of TempoUp and
            // TempoDown with data.
            return new NyasmCommand(
                "M_QCI_TempoUp", 255.AsExpression());
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
               // These are the same seven path types as for tempo-down, and the array is rebuilt
               // on each read.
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
