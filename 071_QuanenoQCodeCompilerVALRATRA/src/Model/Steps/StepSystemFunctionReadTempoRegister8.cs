/*
 * Compiles a tempo read into one 8-bit register operand. Collection resolves the operand and marks
 * TEMPO in the program config. Validation requires a register of width 8 and at least one
 * PLAYM-family config for the foreground or either background. Code generation builds two register
 * names from the operand, an "h" name and an "l" name, and passes each name with its page to
 * M_QCI_TempoRead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionReadTempoRegister8 : StepSystemFunction
    {
        /// <summary>
        /// The single operand; validate and codegen both read its type, width and RegisterValue.
        /// </summary>
        private Operand op;

        public StepSystemFunctionReadTempoRegister8()
        {
        }

        public Operand Op
        {
            get { return op; }
            set { op = value; }
        }

        /// <summary>
        /// Resolves op through the operand service and sets TEMPO. Every call sets the same flag,
        /// so running it again or for several steps leaves the config unchanged.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IOperandService operandService = provider.GetService<IOperandService>();

            operandService.findOperand(op);
            config.Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IProgramConfig config = provider.GetService<IProgramConfig>();
            // Accepts op only as a RegisterId or RegisterIndirect symbol of bit width 8. Failures
            // go to ec rather than being thrown.
            QValidate
                .Of(op)
                    .Apply(
                        r => r.OfType(SymbolType.RegisterId, SymbolType.RegisterIndirect).Bitwidth(8)
                    )
                .PopulateTo(ec);
            // Raises the PlayM error only when all nine PLAYM, PLAYM_R and PLAYMS flags for FG,
            // BG1 and BG2 are unset. Any one of them set is enough.
            if (
                !config.IsAnySet(ConfigId.FG_PLAYM) && !config.IsAnySet(ConfigId.FG_PLAYM_R) && !config.IsAnySet(ConfigId.FG_PLAYMS) &&
                !config.IsAnySet(ConfigId.BG1_PLAYM) && !config.IsAnySet(ConfigId.BG1_PLAYM_R) && !config.IsAnySet(ConfigId.BG1_PLAYMS) &&
                !config.IsAnySet(ConfigId.BG2_PLAYM) && !config.IsAnySet(ConfigId.BG2_PLAYM_R) && !config.IsAnySet(ConfigId.BG2_PLAYMS)
            )
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PlayM");
            }
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();
            IOptionService os = provider.GetService<IOptionService>();

            // Both lookups use derived names. For example, an operand whose RegisterValue is "r0"
            // looks up "r0h" here and "r0l" on the next line.
            Register ropH = rs.GetRegisterByName(op.RegisterValue + "h");
            Register ropL = rs.GetRegisterByName(op.RegisterValue + "l");

            // The arguments come in pairs, page then name, first for the "h" register and then for
            // the "l" register.
            return new NyasmCommand(
                "M_QCI_TempoRead",
                new NyasmNumberExpression(ropH.Page, 16, 4), new NyasmIdentifierExpression(op.RegisterValue + "h"),
                new NyasmNumberExpression(ropL.Page, 16, 4), new NyasmIdentifierExpression(op.RegisterValue + "l"));
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get 
            {
                return new PathType[] {
                    PathType.EventAnpCtl,
                    PathType.EventAnpSeq,
                    PathType.EventAnpVibSeq,
                    PathType.EventAnpInt,
                    PathType.EventAnp,
                    PathType.EventAnpTimer
                };
            }
        }
    }
}
