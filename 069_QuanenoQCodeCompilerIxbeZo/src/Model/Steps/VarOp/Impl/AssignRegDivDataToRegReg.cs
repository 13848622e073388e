/*
 * Matches an assignment to a pair of 4-bit registers from a binary operation whose left operand is
 * a 4-bit register and whose right operand is a data constant, and emits "M_QCI_VarDivDat" in
 * FirmwareApi.Var4Bit mode. Supports screens the expression, and CreateInstance fills a fresh
 * instance with the two targets and two sources. CollectInformation records each operand's config
 * ids, and Codegen emits the call.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRegDivDataToRegReg : IOperandCommand, INY4plusOperandCommand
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
            // With exactly two operands, First becomes the high target and Last the low target in
            // CreateInstance.
            if (lhsU.Operands.Count() != 2) return false;
            if (lhsU.Operands.First().Type != SymbolType.Register4) return false;
            if (lhsU.Operands.Last().Type != SymbolType.Register4) return false;

            if (!(rhs is IBinaryOperationExpression)) return false;
            var rhsO = rhs as IBinaryOperationExpression;
            if (rhsO.Lhs.Type != SymbolType.Register4) return false;
            // The second source must be Data, which is why Codegen reads its NumberValue instead
            // of a register value.
            if (rhsO.Rhs.Type != SymbolType.Data) return false;

            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhs = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhs = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            // The casts are unchecked: an expression that did not pass Supports makes lhs or rhs
            // null and throws when its members are read.
            return new AssignRegDivDataToRegReg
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
            // Each of the four operands may contribute any number of config ids, all of which are
            // set.
            foreach (var configId in new[] { TargetH, TargetL, SourceOp1, SourceOp2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                config.Set(configId);
            }
        }

        /// <summary>
        /// No rules are applied, so no errors are added for any operand values.
        /// </summary>
        public void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            // The arguments are the two target registers, the source register and the literal
            // number, in that order.
            return new NyasmCommand("M_QCI_VarDivDat", FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(TargetH.RegisterValue),
                CodegenHelper.AsExpression(TargetL.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );
        }



    }
}
