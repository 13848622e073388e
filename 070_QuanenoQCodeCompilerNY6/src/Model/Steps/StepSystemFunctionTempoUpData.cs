/*
 * Compiles a tempo increase by a fixed amount into an M_QCI_TempoUp command, mirroring the
 * decrease step. Gathering marks TEMPO, and validation checks the amount's range and the PlayM
 * configuration. Code generation emits the amount's number as the only operand.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class StepSystemFunctionTempoUpData : StepSystemFunction
    {        
        public Operand Data { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();
            programConfigService.Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();

            // Data, when given, must be one number in 0 to 50 inclusive; for example, 50 passes
            // and 51 is reported. The PlayM check below runs either way.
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
            // Needs Data set: its NumberValue is read directly here.
            NyasmCommand command = new NyasmCommand(
                "M_QCI_TempoUp",
                this.Data.NumberValue.AsExpression());
            return command;
        }

        /// <summary>
        /// Same seven forbidden path types as the decrease and reset steps.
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
