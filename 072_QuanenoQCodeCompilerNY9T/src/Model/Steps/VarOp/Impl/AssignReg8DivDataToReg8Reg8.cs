/*
 * Turns an assignment of the form "pair of 8-bit registers = 8-bit register op number" into one
 * Xi_Xj_Xk_DIVISION_DATA NYASM command. Supports checks shape and types, and CreateInstance copies
 * the four operands into a new object. CollectInformation records their config ids, and Codegen
 * emits the command. It mirrors AssignDataDivReg8ToReg8Reg8, with the register and number swapped.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignReg8DivDataToReg8Reg8 : IOperandCommand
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
            // Exactly two targets: the first becomes TargetH, the last TargetL.
            if (mopts.Operands.Count() != 2) { return false; }

            var h = mopts.Operands.First() as NY9TOperand;
            var l = mopts.Operands.Last() as NY9TOperand;
            if (h.NY9TType != NY9TSymbolType.REGISTER8) { return false; }
            if (l.NY9TType != NY9TSymbolType.REGISTER8) { return false; }

            if (!(rhs is IBinaryOperationExpression)) { return false; }
            var biop = rhs as IBinaryOperationExpression;

            var targetDST = biop.Lhs as NY9TOperand;
            var targetSource = biop.Rhs as NY9TOperand;

            // Here the register is on the left and the number on the right, the reverse of what
            // AssignDataDivReg8ToReg8Reg8 accepts, so the two classes do not match the same
            // expression.
            return (targetDST.NY9TType == NY9TSymbolType.REGISTER8 && targetSource.NY9TType == NY9TSymbolType.NUMBER);
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var expr = ex as AssignExpression;
            var lhs = expr.Lhs as MultipleVariableExpression;
            var rhs = expr.Rhs as IBinaryOperationExpression;

            return new AssignReg8DivDataToReg8Reg8()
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

            var r = register.GetRegisterByName(TargetH.RegisterValue + "h");
            var rbyte = register.GetRegisterByName(TargetH.RegisterValue + "l");

            var r1 = register.GetRegisterByName(TargetL.RegisterValue + "h");
            var r1byte = register.GetRegisterByName(TargetL.RegisterValue + "l");

            // In this form SourceOp1 is the register that gets split into halves; SourceOp2 is the
            // number.
            var r2 = register.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var r2byte = register.GetRegisterByName(SourceOp1.RegisterValue + "l");

            // There are 13 arguments: the halves of TargetH, then TargetL, then SourceOp1, each as
            // page and name, with the number last.
            return new NyasmCommand("Xi_Xj_Xk_DIVISION_DATA",
                CodegenHelper.AsPageExpression(r.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(rbyte.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue + "L"),

                CodegenHelper.AsPageExpression(r1.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(r1byte.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue + "L"),

                CodegenHelper.AsPageExpression(r2.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(r2byte.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),

                CodegenHelper.AsExpression(SourceOp2.NumberValue)
            );
        }
    }
}
