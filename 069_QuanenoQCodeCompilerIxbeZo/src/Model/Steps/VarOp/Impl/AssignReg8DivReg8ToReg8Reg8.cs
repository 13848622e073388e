/*
 * Matches an assignment whose left side lists exactly two 8-bit registers and whose right side is
 * a binary operation on two 8-bit registers, and turns it into one "M_QCI_VarDivVar" macro call in
 * FirmwareApi.Var8Bit mode. Supports screens the expression, and CreateInstance copies its four
 * operands into a new instance. CollectInformation registers each operand's config ids, and
 * Codegen passes the four register values in the order high target, low target, first source,
 * second source.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8DivReg8ToReg8Reg8 : IOperandCommand, INY4plusOperandCommand
    {
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        /// <summary>
        /// Only the expression shapes and operand types are tested; the binary operator itself is
        /// not inspected, so any binary operation over two Register8 operands is accepted.
        /// </summary>
        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;
            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is MultipleVariableExpression)) return false;
            var lhsU = lhs as MultipleVariableExpression;
            // Exactly two targets are required, so First and Last below name two distinct
            // positions.
            if (lhsU.Operands.Count() != 2) return false;
            if (lhsU.Operands.First().Type != SymbolType.Register8) return false;
            if (lhsU.Operands.Last().Type != SymbolType.Register8) return false;

            if (!(rhs is IBinaryOperationExpression)) return false;
            var rhsO = rhs as IBinaryOperationExpression;
            if (rhsO.Lhs.Type != SymbolType.Register8) return false;
            if (rhsO.Rhs.Type != SymbolType.Register8) return false;

            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {           
            var lhs = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhs = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            // For targets [x, y] and a right side a op b, the instance gets TargetH = x, TargetL =
            // y, SourceOp1 = a, SourceOp2 = b; the unchecked casts above rely on Supports having
            // returned true for the same expression.
            return new AssignReg8DivReg8ToReg8Reg8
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
            // GetConfigId yields a sequence per operand, and SelectMany flattens the four
            // sequences so that every id is passed to Set.
            foreach (var configId in new[] { TargetH, TargetL, SourceOp1, SourceOp2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                config.Set(configId);
            }
        }

        public void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarDivVar", FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(TargetH.RegisterValue),
                CodegenHelper.AsExpression(TargetL.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                );
        }



    }
}
