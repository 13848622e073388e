/*
 * Compiles an assignment of the maximum single-note setting from a number or a register.
 * collectInformation resolves the operand. validate needs the melody database, a PlayM
 * configuration and an operand within limits. codegen emits a page operand and a value operand for
 * one M_QCI_MaxSgleNote command.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class VarAssignMaxSingleNote : StepSystemFunction
    {
        public Operand Op { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var operandResolverService = provider.GetService<IOperandService>();
            
            operandResolverService.FindOperand(this.Op);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var operandResolverService = provider.GetService<IOperandService>();
            var optionService = provider.GetService<IOptionService>();
            var melodyDatabaseService = provider.GetService<IMelodyDatabaseService>();
            var programConfigService = provider.GetService<IProgramConfigService>();
            
            // Each check below reports on its own, so a missing database, a missing PlayM
            // configuration and a bad operand can all be reported for one step.
            if ( !melodyDatabaseService.Exists())
            {
                ec.Add(this.Location, QCodeErrorId._446, "MaxSingleNote");
            }

            if (!programConfigService.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId._503, "PlayM");
            }

            operandResolverService.ValidateOperand(this.Op);

            // The upper bound comes from the MaxSingleNoteNo option; for example, with 8
            // configured, 1 to 8 pass while 0 and 9 are reported. A register must instead be 4
            // bits wide.
            int noteNumber = (int)optionService.GetValue(OptionId.MaxSingleNoteNo);

            ParameterRules
                .OfType(SymbolType.NUMBER)
                    .Range(1, noteNumber, "")
                .Or()
                .OfType(SymbolType.REGISTER)
                .Bitwidth(4)
                .Apply(this.Op)
                .PopulateTo(ec);

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();

            NyasmExpressionCollection expressions = new NyasmExpressionCollection();

            // A number carries RamPageNoUsed in the page slot, and a register carries its own page
            // from the register service. Any other operand type adds no operands.
            if (this.Op.Type == SymbolType.NUMBER)
            {                
                expressions.Add(FirmwareApi.RamPageNoUsed);
                expressions.Add(this.Op.NumberValue.AsExpression());
            }
            else if (this.Op.Type == SymbolType.REGISTER)
            {
                var reg = registerService.GetRegisterByName(this.Op.RegisterValue);

                expressions.Add(reg.Page.AsExpression());
                expressions.Add(this.Op.RegisterValue.AsExpression());
            }

            return new NyasmCommand("M_QCI_MaxSgleNote", expressions);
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
