/*
 * Compiles a read of the current tempo into a register pair. collectInformation resolves the
 * operand and marks the TEMPO configuration. validate requires a register-pair operand and some
 * PlayM-family configuration. codegen splits the pair into its high and low registers for a single
 * M_QCI_TempoRead command.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class StepSystemFunctionReadTempoRegister8 : StepSystemFunction
    {
        /// <summary>
        /// Target register pair; all three phases read it, so it must be set before
        /// collectInformation runs.
        /// </summary>
        private Operand op;

        public Operand Op
        {
            get
            {
                return this.op;
            }

            set
            {
                this.op = value;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();
            var programConfigService = provider.GetService<IProgramConfigService>();

            operandService.FindOperand(this.op);
            // Marks TEMPO as used as soon as this step is gathered, whether or not its validation
            // later passes.
            programConfigService.Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();

            ParameterRules
                .OfType(SymbolType.REGISTER_PAIR)
                .Apply(this.op)
                .PopulateTo(ec);

            // Any one of the nine PlayM-family settings, across FG, BG1 and BG2 in the plain, _R
            // and S variants, satisfies the check; only when none is set is _503 reported naming
            // PlayM.
            if (!(
                programConfigService.IsAnySet(ConfigId.FG_PLAYM) ||
                programConfigService.IsAnySet(ConfigId.FG_PLAYM_R) ||
                programConfigService.IsAnySet(ConfigId.FG_PLAYMS) ||
                programConfigService.IsAnySet(ConfigId.BG1_PLAYM) ||
                programConfigService.IsAnySet(ConfigId.BG1_PLAYM_R) ||
                programConfigService.IsAnySet(ConfigId.BG1_PLAYMS) ||
                programConfigService.IsAnySet(ConfigId.BG2_PLAYM) ||
                programConfigService.IsAnySet(ConfigId.BG2_PLAYM_R) ||
                programConfigService.IsAnySet(ConfigId.BG2_PLAYMS)))
            {
                ec.Add(this.Location, QCodeErrorId._503, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            
            // The halves are found by appending "h" and "l" to the pair's name, e.g. a pair named
            // x becomes xh and xl, and each half's page comes from the register service.
            Register registerH = registerService.GetRegisterByName(this.op.RegisterValue + "h");
            Register registerL = registerService.GetRegisterByName(this.op.RegisterValue + "l");

            // Operand order: page of the high register, its name, page of the low register, its
            // name.
            NyasmCommand command = new NyasmCommand(
                "M_QCI_TempoRead",
                registerH.Page.AsExpression(), 
                (this.op.RegisterValue + "h").AsExpression(),                 
                registerL.Page.AsExpression(), 
                (this.op.RegisterValue + "l").AsExpression());
            return command;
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
