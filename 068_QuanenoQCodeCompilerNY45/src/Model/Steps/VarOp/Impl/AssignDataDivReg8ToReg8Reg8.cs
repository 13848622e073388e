/*
 * Turns an assignment shaped like (a, b) = number op c, where a, b and c are 8-bit variables, into
 * one Nyasm command named Xi_Xj_DATA_DIVISION_Xk. Supports is called on a prototype to test an
 * expression's shape. CreateInstance then builds a fresh command that holds that expression's four
 * operands. CollectInformation records a config id for each operand, Codegen resolves the register
 * halves to pages and emits the command, and Validate adds no errors.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignDataDivReg8ToReg8Reg8 : IOperandCommand, INY45OperandCommand
    {
        /// <summary>
        /// First variable of the left-hand pair; Codegen puts its two registers first, ahead of
        /// TargetL.
        /// </summary>
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }
        /// <summary>
        /// Instances built by CreateInstance start with this false; when true, CollectInformation
        /// also records the interrupt config id for every operand.
        /// </summary>
        public bool ParentIsInterrupt { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
                return false;

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is MultipleVariableExpression))
                return false;

            var mve = lhs as MultipleVariableExpression;
            // The pair must hold exactly two operands, so that First and Last below name two
            // different positions.
            if (mve.Operands.Count() != 2)
                return false;

            if (mve.Operands.First().Type != SymbolType.Assinment8Bit)
                return false;

            if (mve.Operands.Last().Type != SymbolType.Assinment8Bit)
                return false;

            // Only operand types are tested on the right side, so any binary operation expression
            // with a number on the left and an 8-bit variable on the right is accepted.
            if (!(rhs is IBinaryOperationExpression))
                return false;

            var bin = rhs as IBinaryOperationExpression;

            if (bin.Lhs.Type != SymbolType.Number)
                return false;

            if (bin.Rhs.Type != SymbolType.Assinment8Bit)
                return false;

            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // Assumes Supports returned true for ex; otherwise an as-cast yields null and the
            // member access throws NullReferenceException.
            var mve = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
            var bin = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);

            return new AssignDataDivReg8ToReg8Reg8
            {
                TargetH = mve.Operands.First(),
                TargetL = mve.Operands.Last(),
                SourceOp1 = bin.Lhs,
                SourceOp2 = bin.Rhs
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var pConfig = provider.GetService<IProgramConfig>();

            // Every operand gets the ordinary config id, and the interrupt one as well when
            // ParentIsInterrupt is set.
            foreach (var item in new[] { TargetH, TargetL, SourceOp1, SourceOp2 })
            {
                TempRegisterHelper.SetConfigId(item, pConfig);

                if (ParentIsInterrupt)
                    TempRegisterHelper.SetConfigIdInterrupt(item, pConfig);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // Each 8-bit variable is two registers named by adding h and l, so x2 gives x2h and
            // x2l; targetL2 is the low half of TargetH, and targetH3 is the high half of TargetL.
            var targetH = register.GetRegisterByName(TargetH.RegisterValue + "h");
            var targetL2 = register.GetRegisterByName(TargetH.RegisterValue + "l");
            var targetH3 = register.GetRegisterByName(TargetL.RegisterValue + "h");
            var targetL4 = register.GetRegisterByName(TargetL.RegisterValue + "l");
            var rh = register.GetRegisterByName(SourceOp2.RegisterValue + "h");
            var rl = register.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // Arguments run high then low for TargetH, then TargetL, then SourceOp2, with each
            // name after its register's page; the number sits between the targets and the source,
            // and names are emitted with uppercase H and L.
            return new NyasmCommand("Xi_Xj_DATA_DIVISION_Xk", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(targetH.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetL2.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(targetH3.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetL4.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue + "L"),                
                CodegenHelper.AsExpression(SourceOp1.NumberValue),
                CodegenHelper.AsPageExpression(rh.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(rl.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "L")
            });
        }
    }
}
