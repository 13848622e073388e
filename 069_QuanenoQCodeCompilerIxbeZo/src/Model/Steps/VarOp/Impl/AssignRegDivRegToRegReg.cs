/*
 * Matches an assignment to a pair of 4-bit registers from a binary operation over two 4-bit
 * registers, and emits "M_QCI_VarDivVar" in FirmwareApi.Var4Bit mode. It shares its macro name
 * with the 8-bit variant; only the FirmwareApi mode and the required operand types differ.
 * Supports screens the expression, and CreateInstance builds the instance that CollectInformation
 * and Codegen then read.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRegDivRegToRegReg : IOperandCommand, INY4plusOperandCommand
    {
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;
            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is MultipleVariableExpression)) return false;
            var lhsU = lhs as MultipleVariableExpression;
            // A left side with one or three operands is rejected here before the type checks.
            if (lhsU.Operands.Count() != 2) return false;
            if (lhsU.Operands.First().Type != SymbolType.Register4) return false;
            if (lhsU.Operands.Last().Type != SymbolType.Register4) return false;

            if (!(rhs is IBinaryOperationExpression)) return false;
            var rhsO = rhs as IBinaryOperationExpression;
            if (rhsO.Lhs.Type != SymbolType.Register4) return false;
            // Both sources must be Register4; a data source is handled by the matching data
            // variant instead.
            if (rhsO.Rhs.Type != SymbolType.Register4) return false;

            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhs = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhs = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            // First and Last of the two-operand list map to TargetH and TargetL; the casts assume
            // Supports already accepted the expression.
            return new AssignRegDivRegToRegReg
            {
                TargetH = lhs.Operands.First(),
                TargetL = lhs.Operands.Last(),
                SourceOp1 = rhs.Lhs,
                SourceOp2 = rhs.Rhs,
            };

        }
        public void CollectInformation(System.IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // The config ids of all four operands are flattened into one sequence and set one by
            // one.
            foreach (var configId in new[] { TargetH, TargetL, SourceOp1, SourceOp2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                config.Set(configId);
            }
        }

        public void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
        }
        /// <summary>
        /// Every argument is a register value, passed as high target, low target, first source,
        /// second source.
        /// </summary>
        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarDivVar", FirmwareApi.Var4Bit,
                 CodegenHelper.AsExpression(TargetH.RegisterValue),
                 CodegenHelper.AsExpression(TargetL.RegisterValue),
                 CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                 CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                 );
        }
    }
}
