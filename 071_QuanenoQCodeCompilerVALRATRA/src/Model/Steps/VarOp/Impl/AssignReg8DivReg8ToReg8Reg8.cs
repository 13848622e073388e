/*
 * Matches an assignment of one 8-bit register divided by another into two 8-bit register targets,
 * and emits one M_QCI_VarDivVar macro at 8-bit width. Supports accepts only when every one of the
 * four operands is Register8. CreateInstance then copies the operands into a new instance for the
 * later passes. CollectInformation marks each operand's config ids in the program config. Codegen
 * resolves a page for all four registers by their "l"-suffixed names and emits a page and name
 * pair for each, in the order high target, low target, first source, second source.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8DivReg8ToReg8Reg8 : IOperandCommand
    {
        /// <summary>
        /// Upper target; emitted as the first page and name pair.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        /// <summary>
        /// Left operand of the binary expression; its page and name come third.
        /// </summary>
        public Operand SourceOp1 { get; set; }
        /// <summary>
        /// Right operand of the binary expression; its page and name come last.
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
            // Any target count other than two, including zero, returns false.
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
            // Both sides must be registers; if either is a number, the Data variants in this
            // folder are the ones that match instead.
            if (op2.Lhs.Type != SymbolType.Register8)
            {
                return false;
            }
            if (op2.Rhs.Type != SymbolType.Register8)
            {
                return false;
            }
            return true;
        }
        public IOperandCommand CreateInstance(IExpression ex)
        {
            // Relies on Supports having matched ex, so the as-casts yield non-null values.
            var lhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
            var rhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
            return new AssignReg8DivReg8ToReg8Reg8()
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
            // All four operands feed the program config; an operand with no ids contributes
            // nothing.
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
            // Each lookup appends "l" to the register name while the emitted identifier keeps the
            // bare name, so a target named X gets its page from Xl and is written as X.
            var high = regService.GetRegisterByName(TargetH.RegisterValue + "l");
            var low = regService.GetRegisterByName(TargetL.RegisterValue + "l");
            var source1 = regService.GetRegisterByName(SourceOp1.RegisterValue + "l");
            var source2 = regService.GetRegisterByName(SourceOp2.RegisterValue + "l");
            // With no literal operand, the macro takes nine arguments: the width flag plus four
            // page and name pairs.
            return new NyasmCommand("M_QCI_VarDivVar",
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(high.Page),
                new NyasmIdentifierExpression(TargetH.RegisterValue),
                CodegenHelper.AsExpression(low.Page),
                new NyasmIdentifierExpression(TargetL.RegisterValue),
                CodegenHelper.AsExpression(source1.Page),
                new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(source2.Page),
                new NyasmIdentifierExpression(SourceOp2.RegisterValue));
        }

    }
}
