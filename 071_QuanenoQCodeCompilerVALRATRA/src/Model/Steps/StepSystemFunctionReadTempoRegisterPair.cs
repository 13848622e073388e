/*
 * Compiles a tempo read into two separately named 8-bit register operands. The high and low
 * operands are resolved during collection, and TEMPO is set in the program config. Validation
 * requires both to be 8-bit registers and at least one PLAYM-family config. It emits the same
 * M_QCI_TempoRead command as the single-register form. Here the two register names are used as
 * given instead of being derived by adding "h" and "l".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionReadTempoRegisterPair : StepSystemFunction
    {
        /// <summary>
        /// opH and opL are independent operands. Nothing here requires them to be adjacent or
        /// related registers.
        /// </summary>
        private Operand opH;
        private Operand opL;

        public StepSystemFunctionReadTempoRegisterPair()
        {
        }

        public Operand OpH
        {
            get { return opH; }
            set { opH = value; }
        }

        public Operand OpL
        {
            get { return opL; }
            set { opL = value; }
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IOperandService operandService = provider.GetService<IOperandService>();

            // Both operands are resolved before TEMPO is set, in the order high then low.
            operandService.findOperand(opH);
            operandService.findOperand(opL);

            config.Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IOptionService os = provider.GetService<IOptionService>();
            // Both operands get the same rule: a RegisterId or RegisterIndirect symbol of bit
            // width 8. Each failing operand adds to ec on its own.
            QValidate
                .Of(opH, opL)
                    .Apply(
                        r => r.OfType(SymbolType.RegisterId, SymbolType.RegisterIndirect).Bitwidth(8)
                    )
                .PopulateTo(ec);
            // The error is reported only when none of the nine foreground and background PLAYM
            // variants is set.
            if(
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
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();

            // Unlike the single-register form, the names are looked up as they are. For example,
            // opH "a" and opL "b" look up "a" and "b".
            Register ropH = rs.GetRegisterByName(opH.RegisterValue);
            Register ropL = rs.GetRegisterByName(opL.RegisterValue);

            // The page and name of opH come first, followed by the page and name of opL. This
            // matches the high-then-low layout of the single-register form.
            return new NyasmCommand(
                "M_QCI_TempoRead",
                new NyasmNumberExpression(ropH.Page, 16, 4), new NyasmIdentifierExpression(opH.RegisterValue),
                new NyasmNumberExpression(ropL.Page, 16, 4), new NyasmIdentifierExpression(opL.RegisterValue));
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
