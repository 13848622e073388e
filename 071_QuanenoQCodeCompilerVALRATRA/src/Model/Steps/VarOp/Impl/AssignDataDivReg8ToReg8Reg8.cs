/*
 * Matches an assignment whose left side lists exactly two 8-bit registers and whose right side is
 * a binary expression with a number on the left and an 8-bit register on the right. It turns that
 * assignment into a single M_QCI_DatDivVar macro call at the 8-bit variable width. A prototype
 * instance answers Supports, and CreateInstance then builds a fresh instance holding the four
 * operands. Only that new instance has the properties that CollectInformation and Codegen read.
 * CollectInformation records in the program config every id the operands map to, and Codegen
 * resolves register pages through the register service to build the macro arguments.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignDataDivReg8ToReg8Reg8 : IOperandCommand
    {
        /// <summary>
        /// First operand of the two-name target list; it becomes the first page and name pair of
        /// the macro.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        /// <summary>
        /// Number on the left of the binary expression; only its NumberValue is emitted.
        /// </summary>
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
            // Exactly two targets are required, so an assignment to one or three names is left for
            // another command.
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
            // Operand order matters: a register on the left and a number on the right is matched
            // by AssignReg8DivDataToReg8Reg8 instead.
            if (op2.Lhs.Type != SymbolType.NUMBER)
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
            // The as-casts rely on Supports having accepted the expression; any other input leaves
            // lhs or rhs null and the property reads throw.
            var lhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
            var rhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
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
            var programConfig = provider.GetService<IProgramConfig>();
            var ops = new[] { TargetH, TargetL, SourceOp1, SourceOp2  };
            // SelectMany flattens the ids of all four operands, so an operand that yields no id
            // adds nothing and one that yields several sets each of them.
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
            // The page is looked up under the register name with "l" appended, while the macro
            // receives the bare name; for a register named X, the page comes from Xl.
            var high = regService.GetRegisterByName(TargetH.RegisterValue + "l");
            var low = regService.GetRegisterByName(TargetL.RegisterValue + "l");
            var source2 = regService.GetRegisterByName(SourceOp2.RegisterValue + "l");
            // Arguments: width flag, target high page and name, target low page and name, the
            // number, then the second source register's page and name.
            return new NyasmCommand("M_QCI_DatDivVar",
                FirmwareApi.Var8Bit,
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
