/*
 * Matches an assignment of an 8-bit register divided by a number into two 8-bit register targets,
 * and emits one M_QCI_VarDivDat macro at 8-bit width. It is the mirror of
 * AssignDataDivReg8ToReg8Reg8: here the register is the left operand and the number the right.
 * Supports filters on shape and operand types. CreateInstance fills a new instance from the
 * matched expression, and that instance alone has the state that CollectInformation and Codegen
 * use. Codegen pairs each register with the page found by the register service, and the number is
 * passed without a page.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8DivDataToReg8Reg8 : IOperandCommand
    {
        /// <summary>
        /// First target name; its page is resolved with the "l" suffix in Codegen.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        /// <summary>
        /// Register on the left of the binary expression, the one that is passed with a page.
        /// </summary>
        public Operand SourceOp1 { get; set; }
        /// <summary>
        /// Literal number on the right of the binary expression.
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
            // Exactly two targets; the first becomes TargetH and the last becomes TargetL.
            if (op1.Operands.Count() != 2)
            {
                return false;
            }
            if (op1.Operands.First().Type != SymbolType.Register8)
            {
                return false;
            }
            if (op1.Operands.Last().Type != SymbolType.Register8)
            {
                return false;
            }
            if (!(rhs is IBinaryOperationExpression))
            {
                return false;
            }
            var op2 = rhs as IBinaryOperationExpression;
            // Register first, number second is this command's shape; the reverse order belongs to
            // AssignDataDivReg8ToReg8Reg8.
            if (op2.Lhs.Type != SymbolType.Register8)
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
            // Safe only after Supports accepted ex; otherwise a null from as makes the initializer
            // throw.
            var lhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
            var rhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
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
            var programConfig = provider.GetService<IProgramConfig>();
            var ops = new[] { TargetH, TargetL, SourceOp1, SourceOp2 };
            // Config ids from all four operands, including the numeric one, are flattened and each
            // one is set.
            foreach (var c in ops.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                programConfig.Set(c);
            }

        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            var high = regService.GetRegisterByName(TargetH.RegisterValue + "l");
            var low = regService.GetRegisterByName(TargetL.RegisterValue + "l");
            // Only three lookups are needed because SourceOp2 is a number; with a source register
            // named X, its page is read from the register named Xl.
            var source1 = regService.GetRegisterByName(SourceOp1.RegisterValue + "l");
            return new NyasmCommand("M_QCI_VarDivDat",
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(high.Page),
                new NyasmIdentifierExpression(TargetH.RegisterValue),
                CodegenHelper.AsExpression(low.Page),
                new NyasmIdentifierExpression(TargetL.RegisterValue),
                CodegenHelper.AsExpression(source1.Page),
                new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

    }
}
