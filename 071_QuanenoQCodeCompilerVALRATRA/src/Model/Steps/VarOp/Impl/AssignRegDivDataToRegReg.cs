/*
 * Matches an assignment of a plain register divided by a number into two plain-register targets,
 * and emits M_QCI_VarDivDat with the 4-bit width flag. It is the 4-bit counterpart of
 * AssignReg8DivDataToReg8Reg8 and differs in two ways: it checks Register instead of Register8,
 * and it looks up registers without the "l" suffix. Supports tests the shape, and CreateInstance
 * builds the instance that carries the operands. CollectInformation records their config ids, and
 * Codegen resolves pages for the two targets and the source register.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegDivDataToRegReg : IOperandCommand
    {
        /// <summary>
        /// High target taken from the first operand of the list.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        /// <summary>
        /// Source register on the left of the binary expression.
        /// </summary>
        public Operand SourceOp1 { get; set; } 
        /// <summary>
        /// Number on the right of the binary expression; it has no page.
        /// </summary>
        public Operand SourceOp2 { get; set; }
        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }
            var lhs = ((AssignExpression)expr).Lhs;
            var rhs = ((AssignExpression)expr).Rhs;
            if (!(lhs is MultipleVariableExpression))
            {
                return false;
            }
            var op1 = lhs as MultipleVariableExpression;
            // The target list must contain exactly two operands.
            if (op1.Operands.Count() != 2)
            {
                return false;
            }
            if (op1.Operands.First().Type != SymbolType.Register)
            {
                return false;
            }
            if (op1.Operands.Last().Type != SymbolType.Register)
            {
                return false;
            }
            if (!(rhs is IBinaryOperationExpression))
            {
                return false;
            }
            var op2 = rhs as IBinaryOperationExpression;
            // Register first and number second; the opposite order is AssignDataDivRegToRegReg's
            // case.
            if (op2.Lhs.Type != SymbolType.Register)
            {
                return false;
            }
            if (op2.Rhs.Type != SymbolType.NUMBER)
            {
                return false;
            }
            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // The as-casts assume a prior successful Supports call on the same expression.
            var lhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
            var rhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
            return new AssignRegDivDataToRegReg()
            {
                TargetH = lhs.Operands.First(),
                TargetL = lhs.Operands.Last(),
                SourceOp1 = rhs.Lhs,
                SourceOp2 = rhs.Rhs
            };
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfig>();
            var ops = new[] { TargetH, TargetL, SourceOp1, SourceOp2 };
            // All four operands contribute their config ids to the shared program config before
            // code generation.
            foreach (var c in ops.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                programConfig.Set(c);
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            // The plain name is used for both the page lookup and the emitted identifier.
            var high = regService.GetRegisterByName(TargetH.RegisterValue);
            var low = regService.GetRegisterByName(TargetL.RegisterValue);
            // SourceOp2 is a number, so three page lookups cover every register operand.
            var source1 = regService.GetRegisterByName(SourceOp1.RegisterValue);
            // should be 4-bit command
            return new NyasmCommand("M_QCI_VarDivDat",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(high.Page),
                new NyasmIdentifierExpression(TargetH.RegisterValue),
                CodegenHelper.AsExpression(low.Page),
                new NyasmIdentifierExpression(TargetL.RegisterValue),
                CodegenHelper.AsExpression(source1.Page),
                new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)) ;
        }

    }
}
