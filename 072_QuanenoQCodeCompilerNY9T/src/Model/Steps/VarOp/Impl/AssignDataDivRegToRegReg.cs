/*
 * Turns an assignment of the form "pair of registers = number op register" into one
 * Ri_Rj_DATA_DIVISION_Rk NYASM command. Supports checks the shape and types, and CreateInstance
 * copies the operands into a new object. CollectInformation records their config ids, and Codegen
 * emits the command. Each register is a single named register here, so Codegen does one lookup per
 * operand rather than splitting it into halves.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignDataDivRegToRegReg : IOperandCommand
    {
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) { return false; }

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is MultipleVariableExpression)) { return false; }
            var mopts = lhs as MultipleVariableExpression;
            // Only two targets are accepted: the first becomes TargetH and the last TargetL.
            if (mopts.Operands.Count() != 2) { return false; }

            var h = mopts.Operands.First() as NY9TOperand;
            var l = mopts.Operands.Last() as NY9TOperand;
            if (h.NY9TType != NY9TSymbolType.REGISTER) { return false; }
            if (l.NY9TType != NY9TSymbolType.REGISTER) { return false; }

            if (!(rhs is IBinaryOperationExpression)) { return false; }
            var biop = rhs as IBinaryOperationExpression;

            var targetDST = biop.Lhs as NY9TOperand;
            var targetSource = biop.Rhs as NY9TOperand;

            // The number must be on the left and the register on the right. Any other arrangement
            // of the binary operation is rejected here.
            return (targetDST.NY9TType == NY9TSymbolType.NUMBER && targetSource.NY9TType == NY9TSymbolType.REGISTER);
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var expr = ex as AssignExpression;
            var lhs = expr.Lhs as MultipleVariableExpression;
            var rhs = expr.Rhs as IBinaryOperationExpression;

            return new AssignDataDivRegToRegReg()
            {
                TargetH = lhs.Operands.First(),
                TargetL = lhs.Operands.Last(),
                SourceOp1 = rhs.Lhs,
                SourceOp2 = rhs.Rhs
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();

            // Every operand, including the number, is offered to GetConfigId, and all ids it
            // returns are set.
            foreach (var regId in (new[] { TargetH, TargetL, SourceOp1, SourceOp2 })
                .SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                config.Set(regId);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();
            // The lookups are needed only for each register's page. SourceOp1 is a number, so it
            // is not looked up.
            var r1 = register.GetRegisterByName(TargetH.RegisterValue);
            var r2 = register.GetRegisterByName(TargetL.RegisterValue);
            var r3 = register.GetRegisterByName(SourceOp2.RegisterValue);

            // There are seven arguments: page and name of TargetH, page and name of TargetL, the
            // number, then page and name of SourceOp2.
            return new NyasmCommand("Ri_Rj_DATA_DIVISION_Rk",
                CodegenHelper.AsPageExpression(r1.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue),
                CodegenHelper.AsPageExpression(r2.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.NumberValue),
                CodegenHelper.AsPageExpression(r3.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
            );
        }
    }
}
