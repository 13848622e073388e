/*
 * Matches an assignment of a binary expression of two 8-bit registers into a pair of 8-bit
 * registers and lowers it to one M_QCI_VarMulVar macro call in 8-bit mode. Supports checks only
 * the shape and types of the expression. CreateInstance copies the operands into a new instance,
 * CollectInformation registers their configuration ids, and Codegen resolves each register's page
 * and emits the call from those stored operands.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8MulReg8ToReg8Reg8 : IOperandCommand
    {
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }
            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is MultipleVariableExpression))
            {
                return false;
            }
            MultipleVariableExpression cm = (lhs as MultipleVariableExpression);

            // Exactly two targets are required; the first becomes TargetH and the last TargetL.
            if (cm.Operands.Count() != 2)
            {
                return false;
            }

            if (cm.Operands.First().Type != SymbolType.REGISTER8)
            {
                return false;
            }
            if (cm.Operands.Last().Type != SymbolType.REGISTER8)
            {
                return false;
            }

            if (!(rhs is IBinaryOperationExpression))
            {
                return false;
            }

            IBinaryOperationExpression binary = (rhs as IBinaryOperationExpression);
            // Both sides must be 8-bit registers, since Codegen looks up a page for each source; a
            // number on either side makes this class decline the expression.
            if (binary.Lhs.Type != SymbolType.REGISTER8)
            {
                return false;
            }
            if (binary.Rhs.Type != SymbolType.REGISTER8)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Assumes Supports accepted the expression; the left operand goes to SourceOp1 and the
        /// right to SourceOp2 unchanged, because the emitted arguments are positional.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var cm = (((ex as AssignExpression).Lhs) as MultipleVariableExpression);
            var binary = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
            return new AssignReg8MulReg8ToReg8Reg8
            {
                TargetH = cm.Operands.First(),
                TargetL = cm.Operands.Last(),
                SourceOp1 = binary.Lhs,
                SourceOp2 = binary.Rhs
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();

            // Each of the four operands may yield any number of configuration ids, and all of them
            // are set on the program configuration.
            foreach (ConfigId id in (new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 })
                .SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                pc.Set(id);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            IOptionService optionService = provider.GetService<IOptionService>();

            // Every lookup appends "l" to the register name, so a register value X resolves to the
            // entry Xl; the page comes from that entry, but the emitted identifier is the
            // unsuffixed name.
            var ThInfo = registerService.GetRegisterByName(TargetH.RegisterValue + "l");
            var TlInfo = registerService.GetRegisterByName(TargetL.RegisterValue + "l");
            var reg1 = registerService.GetRegisterByName(SourceOp1.RegisterValue + "l");
            var reg2 = registerService.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // The argument order is the 8-bit mode flag followed by a page and name pair for the
            // high target, the low target, the first source and the second source.
            return new NyasmCommand("M_QCI_VarMulVar",
                new INyasmExpression[]{FirmwareApi.Var8Bit,
                    ThInfo.Page.AsExpression(),
                    new NyasmIdentifierExpression(TargetH.RegisterValue),
                    TlInfo.Page.AsExpression(),
                    new NyasmIdentifierExpression(TargetL.RegisterValue),
                    reg1.Page.AsExpression(),
                    new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                    reg2.Page.AsExpression(),
                    new NyasmIdentifierExpression(SourceOp2.RegisterValue)});
        }
    }
}
