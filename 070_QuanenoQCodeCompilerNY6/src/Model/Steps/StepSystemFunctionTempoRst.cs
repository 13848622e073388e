/*
 * Compiles a tempo reset into a parameterless M_QCI_TempoRst command. Gathering marks the TEMPO
 * configuration, and validation reports _503 naming PlayM when no PlayM configuration is set.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;
    using System;
    using System.Collections.Generic;

    class StepSystemFunctionTempoRst : StepSystemFunction
    {
        public int Data { get; set; }
        
        public override void collectInformation(IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();
            // Sets TEMPO unconditionally and before validation, so the flag is on even if this
            // step later fails its PlayM check.
            programConfigService.Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();

            if (!programConfigService.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId._503, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_TempoRst");
        }

        /// <summary>
        /// The same seven forbidden path types as the other tempo steps; a fresh array is returned
        /// on every read.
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
