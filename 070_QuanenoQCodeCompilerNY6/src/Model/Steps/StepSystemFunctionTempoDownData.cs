/*
 * Compiles a tempo decrease by a fixed amount into an M_QCI_TempoDn command. Gathering marks the
 * TEMPO configuration, and validation checks the amount and that some PlayM configuration is set.
 * Code generation passes the amount's number through unchanged as the only operand.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class StepSystemFunctionTempoDownData : StepSystemFunction
    {
        public Operand Data { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();
            // Sets TEMPO unconditionally during gathering, before any validation of this step.
            programConfigService.Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();

            // When Data is present it must be exactly one number from 0 to 50; a missing Data
            // skips this range check, but the PlayM check below still runs.
            if (this.Data != null)
            {
                ParameterRules
                    .OfType(SymbolType.NUMBER)
                    .ExactOne()
                    .Range(0, 50, "")
                    .Apply(this.Data)
                    .PopulateTo(ec);
            }

            if (!programConfigService.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId._503, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Reads Data.NumberValue here, so Data must be set by the time code is generated.
            return new NyasmCommand(
                "M_QCI_TempoDn",
                this.Data.NumberValue.AsExpression());
        }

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
