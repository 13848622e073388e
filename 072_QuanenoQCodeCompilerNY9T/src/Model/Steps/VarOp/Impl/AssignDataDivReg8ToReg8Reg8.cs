/*
 * Turns an assignment of the form "pair of 8-bit registers = number op 8-bit register" into one
 * Xi_Xj_DATA_DIVISION_Xk NYASM command. Supports checks the expression's shape and operand types.
 * CreateInstance copies the four operands into a new object. CollectInformation records the
 * operands' config ids, and Codegen emits the command from them. The operand properties are set
 * only by CreateInstance, so CollectInformation and Codegen must run on the object it returns, not
 * on the one used for matching.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignDataDivReg8ToReg8Reg8 : IOperandCommand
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
            // Exactly two targets are accepted. The first becomes TargetH and the last TargetL, so
            // in "a, b = ..." a is TargetH and b is TargetL.
            if (mopts.Operands.Count() != 2) { return false; }

            var h = mopts.Operands.First() as NY9TOperand;
            var l = mopts.Operands.Last() as NY9TOperand;
            if (h.NY9TType != NY9TSymbolType.REGISTER8) { return false; }
            if (l.NY9TType != NY9TSymbolType.REGISTER8) { return false; }

            if (!(rhs is IBinaryOperationExpression)) { return false; }
            var biop = rhs as IBinaryOperationExpression;

            var targetDST = biop.Lhs as NY9TOperand;
            var targetSource = biop.Rhs as NY9TOperand;

            // Order matters: the number must be on the left and the register on the right. The
            // mirrored form, register before number, is matched by AssignReg8DivDataToReg8Reg8
            // instead.
            return (targetDST.NY9TType == NY9TSymbolType.NUMBER && targetSource.NY9TType == NY9TSymbolType.REGISTER8);
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var expr = ex as AssignExpression;
            var lhs = expr.Lhs as MultipleVariableExpression;
            var rhs = expr.Rhs as IBinaryOperationExpression;

            // A fresh object carries the operands, so the instance that ran Supports stays
            // unchanged.
            return new AssignDataDivReg8ToReg8Reg8()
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

            // Each operand can yield several config ids (or none). SelectMany flattens them, and
            // each id is handed to config.Set.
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
            
            // An 8-bit operand is looked up as two registers named by appending "h" and "l", so an
            // operand "a" resolves to "ah" and "al", each with its own page.
            var r = register.GetRegisterByName(TargetH.RegisterValue + "h");
            var rbyte = register.GetRegisterByName(TargetH.RegisterValue + "l");

            var r1 = register.GetRegisterByName(TargetL.RegisterValue + "h");
            var r1byte = register.GetRegisterByName(TargetL.RegisterValue + "l");

            var r2 = register.GetRegisterByName(SourceOp2.RegisterValue + "h");
            var r2byte = register.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // There are 13 arguments in a fixed order: page and name for TargetH's high and low
            // halves, the same for TargetL, then SourceOp1's number, then SourceOp2's halves.
            // Names are emitted with upper-case "H"/"L" even though lookups use lower case.
            return new NyasmCommand("Xi_Xj_DATA_DIVISION_Xk",
                CodegenHelper.AsPageExpression(r.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(rbyte.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue + "L"),

                CodegenHelper.AsPageExpression(r1.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(r1byte.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue + "L"),


                CodegenHelper.AsExpression(SourceOp1.NumberValue),
                
                CodegenHelper.AsPageExpression(r2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(r2byte.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "L")
            );
        }
    }
}
