/*
 * Matches an assignment whose target is two registers of type REGISTER and whose value is a binary
 * expression of one such register and one number, and lowers it to an M_QCI_VarMulDat macro call
 * in 4-bit mode. Supports only checks the expression shape. CreateInstance builds a new instance
 * with the register always in SourceOp1 and the number in SourceOp2. CollectInformation and
 * Codegen then read those stored operands.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegMulDataToRegReg : IOperandCommand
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

            // Exactly two targets are required; First becomes the high target and Last the low
            // one.
            if (cm.Operands.Count() != 2)
            {
                return false;
            }

            if (cm.Operands.First().Type != SymbolType.REGISTER)
            {
                return false;
            }
            if (cm.Operands.Last().Type != SymbolType.REGISTER)
            {
                return false;
            }

            if (!(rhs is IBinaryOperationExpression))
            {
                return false;
            }

            IBinaryOperationExpression binary = (rhs as IBinaryOperationExpression);
            var op1 = binary.Lhs;
            var op2 = binary.Rhs;

            // Both orders are accepted, register then number or number then register; two
            // registers or two numbers return false.
            if ((op1.Type == SymbolType.REGISTER && op2.Type == SymbolType.Number)
                    || (op1.Type == SymbolType.Number && op2.Type == SymbolType.REGISTER))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Assumes Supports returned true for the same expression; otherwise the as casts yield
        /// null and the property access throws NullReferenceException.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var cm = (((ex as AssignExpression).Lhs) as MultipleVariableExpression);
            var binary = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);

            // For number-then-register input the operands are swapped, so Codegen can always read
            // a register name from SourceOp1 and a number from SourceOp2 without checking types.
            if(binary.Lhs.Type == SymbolType.REGISTER)
            {
                return new AssignRegMulDataToRegReg
                {
                    TargetH = (cm.Operands.First()),
                    TargetL = (cm.Operands.Last()),
                    SourceOp1 = (binary.Lhs),
                    SourceOp2 = (binary.Rhs)
                };
            }
            return new AssignRegMulDataToRegReg
            {
                TargetH = (cm.Operands.First()),
                TargetL = (cm.Operands.Last()),
                SourceOp1 = (binary.Rhs),
                SourceOp2 = (binary.Lhs)
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();

            // The ids of all four operands, the number included, are flattened and each one is set
            // on the program configuration.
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

            // Registers are looked up by plain name; no lookup is made for SourceOp2 because after
            // CreateInstance it always holds the number.
            var ThInfo = registerService.GetRegisterByName(TargetH.RegisterValue);
            var TlInfo = registerService.GetRegisterByName(TargetL.RegisterValue);
            var reg1 = registerService.GetRegisterByName(SourceOp1.RegisterValue);

            // Positional arguments: the 4-bit mode flag, page and name for the high target, the
            // low target and the register source, then the number as a literal.
            return new NyasmCommand("M_QCI_VarMulDat",
                new INyasmExpression[]{FirmwareApi.Var4Bit,
                    ThInfo.Page.AsExpression(),
                    new NyasmIdentifierExpression(TargetH.RegisterValue),
                    TlInfo.Page.AsExpression(),
                    new NyasmIdentifierExpression(TargetL.RegisterValue),
                    reg1.Page.AsExpression(),
                    new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                    SourceOp2.NumberValue.AsExpression()});
        }
    }
}
