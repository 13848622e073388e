/*
 * Handles the same number-then-register assignment into two target names as the 8-bit variant, but
 * for plain registers. It emits M_QCI_DatDivVar with the 4-bit width flag. Supports checks only
 * expression shapes and operand types; CreateInstance copies the first and last targets and both
 * sides of the binary expression into a new instance. That new instance is the one whose
 * CollectInformation marks the operands' config ids and whose Codegen looks registers up by their
 * exact names to fetch their pages. Calling those methods on the prototype would dereference unset
 * operands.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignDataDivRegToRegReg : IOperandCommand
    {
        /// <summary>
        /// Receives the first operand of the target list and is emitted before TargetL.
        /// </summary>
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
            var lhs = ((AssignExpression)expr).Lhs;
            var rhs = ((AssignExpression)expr).Rhs;
            if (!(lhs is MultipleVariableExpression))
            {
                return false;
            }
            var op1 = lhs as MultipleVariableExpression;
            // A target list with any count other than two is rejected here.
            if (op1.Operands.Count() != 2)
            {
                return false;
            }
            // Plain Register operands are matched, so Register8 targets go to
            // AssignDataDivReg8ToReg8Reg8 instead.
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
            // The dividend side must be a literal number; a register here falls to a different
            // command.
            if (op2.Lhs.Type != SymbolType.NUMBER)
            {
                return false;
            }
            if (op2.Rhs.Type != SymbolType.Register)
            {
                return false;
            }
            return true;
        }
        public IOperandCommand CreateInstance(IExpression ex)
        {
            // Assumes Supports already returned true for ex; the casts are not rechecked.
            var lhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
            var rhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
            return new AssignDataDivRegToRegReg()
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
            // Each operand can contribute zero or more config ids, and all of them are set in the
            // shared program config.
            foreach (var c in ops.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                programConfig.Set(c);
            }

        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            // Unlike the 8-bit variants, the name is looked up as written, with no suffix.
            var high = regService.GetRegisterByName(TargetH.RegisterValue);
            var low = regService.GetRegisterByName(TargetL.RegisterValue);
            // Only the targets and the second source need a page; the numeric first source is
            // passed as a value in the fifth slot after the width flag.
            var source2 = regService.GetRegisterByName(SourceOp2.RegisterValue);
            // should be 4-bit command
            return new NyasmCommand("M_QCI_DatDivVar",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(high.Page),
                new NyasmIdentifierExpression(TargetH.RegisterValue),
                CodegenHelper.AsExpression(low.Page),
                new NyasmIdentifierExpression(TargetL.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.NumberValue),
                CodegenHelper.AsExpression(source2.Page),
                new NyasmIdentifierExpression(SourceOp2.RegisterValue));
        }

    }
}
