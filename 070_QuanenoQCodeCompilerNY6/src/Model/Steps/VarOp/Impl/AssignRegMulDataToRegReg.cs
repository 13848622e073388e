using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignRegMulDataToRegReg : IOperandCommand
    {
        /// <summary>
        /// First item of the left-hand list.
        /// </summary>
        public Operand TargetH { get; set; }
        /// <summary>
        /// Last item of the left-hand list.
        /// </summary>
        public Operand TargetL { get; set; }
        /// <summary>
        /// Always the register factor, whichever side it was written on.
        /// </summary>
        public Operand SourceOp1 { get; set; }
        /// <summary>
        /// Always the number factor.
        /// </summary>
        public Operand SourceOp2 { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }

            IExpression lhs = (expr as AssignExpression).Lhs;
            IExpression rhs = (expr as AssignExpression).Rhs;
            if (!(lhs is MultipleVariableExpression))
            {
                return false;
            }
            MultipleVariableExpression lhsExp = lhs as MultipleVariableExpression;
            // Only a two-item target list is accepted.
            if (lhsExp.Operands.Count() != 2)
            {
                return false;
            }
            // Both targets must be plain registers, so multiple-register targets are rejected
            // here.
            if (lhsExp.Operands.First().Type != SymbolType.Register)
            {
                return false;
            }
            if (lhsExp.Operands.Last().Type != SymbolType.Register)
            {
                return false;
            }

            if (!(rhs is IBinaryOperationExpression))
            {
                return false;
            }

            IBinaryOperationExpression bi = rhs as IBinaryOperationExpression;
            // Either order of register and number passes; CreateInstance normalises it.
            return bi.Lhs.Type == SymbolType.Register && bi.Rhs.Type == SymbolType.Number ||
                bi.Lhs.Type == SymbolType.Number && bi.Rhs.Type == SymbolType.Register;
        }

        /// <summary>
        /// Assumes Supports returned true for ex; otherwise an as cast yields null and the member
        /// access throws NullReferenceException.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            MultipleVariableExpression lhs = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            IBinaryOperationExpression rhs = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            // Example: for (h, l) = a * 7, this branch keeps SourceOp1 = a and SourceOp2 = 7; for
            // 7 * a, the else branch swaps them to the same result.
            if (rhs.Lhs.Type == SymbolType.Register)
            {
                return new AssignRegMulDataToRegReg
                {
                    TargetH = lhs.Operands.First(),
                    TargetL = lhs.Operands.Last(),
                    SourceOp1 = rhs.Lhs,
                    SourceOp2 = rhs.Rhs,
                };
            }
            else
            {
                return new AssignRegMulDataToRegReg
                {
                    TargetH = lhs.Operands.First(),
                    TargetL = lhs.Operands.Last(),
                    SourceOp1 = rhs.Rhs,
                    SourceOp2 = rhs.Lhs,
                };
            }
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfigService srv = provider.GetService<IProgramConfigService>();
            // Every ConfigId that TempRegisterHelper.GetConfigId yields for any of the four
            // operands is set, the number operand included.
            foreach (ConfigId c in (new Operand[]
            {
                TargetH,
                TargetL,
                SourceOp1,
                SourceOp2
            }).SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                srv.Set(c);
            }
        }

        /// <summary>
        /// Adds no errors; the shape checks are done in Supports.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rr = provider.GetService<IRegisterService>();
            // Names are looked up as written, with no l suffix, unlike the 8-bit multiply.
            Register targetRegH = rr.GetRegisterByName(TargetH.RegisterValue);
            Register targetRegL = rr.GetRegisterByName(TargetL.RegisterValue);
            Register srcReg = rr.GetRegisterByName(SourceOp1.RegisterValue);

            // The arguments are the width flag, then page and name for TargetH, TargetL and
            // SourceOp1, then the number without a page.
            return new NyasmCommand("M_QCI_VarMulDat", new INyasmExpression[]
            {
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(targetRegH.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue),

                CodegenHelper.AsExpression(targetRegL.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue),

                CodegenHelper.AsExpression(srcReg.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),

                CodegenHelper.AsExpression(SourceOp2.NumberValue),
            });
        }
    }
}
