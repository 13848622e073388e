using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignReg8MulDataToReg8Reg8 : IOperandCommand
    {
        /// <summary>
        /// First item of the left-hand list, set by CreateInstance.
        /// </summary>
        public Operand TargetH { get; set; }
        /// <summary>
        /// Last item of the left-hand list.
        /// </summary>
        public Operand TargetL { get; set; }
        /// <summary>
        /// Always the multiple-register factor, whichever side it was written on.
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
            // Exactly two targets are accepted; lists of one or three items are rejected here.
            if (lhsExp.Operands.Count() != 2)
            {
                return false;
            }
            if (lhsExp.Operands.First().Type != SymbolType.MultipleRegister)
            {
                return false;
            }
            if (lhsExp.Operands.Last().Type != SymbolType.MultipleRegister)
            {
                return false;
            }

            if (!(rhs is IBinaryOperationExpression))
            {
                return false;
            }

            IBinaryOperationExpression bi = rhs as IBinaryOperationExpression;
            // Either operand order passes this check; CreateInstance undoes the swap.
            return bi.Lhs.Type == SymbolType.MultipleRegister && bi.Rhs.Type == SymbolType.Number ||
                bi.Lhs.Type == SymbolType.Number && bi.Rhs.Type == SymbolType.MultipleRegister;
        }

        /// <summary>
        /// Assumes Supports returned true for ex; otherwise an as cast yields null and the member
        /// access throws NullReferenceException.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            MultipleVariableExpression lhs = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            IBinaryOperationExpression rhs = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            // Example: for (h, l) = 5 * a, rhs.Lhs is the number, so the else branch sets
            // SourceOp1 = a and SourceOp2 = 5.
            if (rhs.Lhs.Type == SymbolType.MultipleRegister)
            {
                return new AssignReg8MulDataToReg8Reg8
                {
                    TargetH = lhs.Operands.First(),
                    TargetL = lhs.Operands.Last(),
                    SourceOp1 = rhs.Lhs,
                    SourceOp2 = rhs.Rhs,
                };
            }
            else
            {
                return new AssignReg8MulDataToReg8Reg8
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
            // Each operand, the number included, goes through TempRegisterHelper.GetConfigId, and
            // every ConfigId it yields is set, so one operand may contribute several ids or none.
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
            // The lookup appends l to the name (a becomes al) only to get the page; the argument
            // list still carries the unsuffixed name.
            Register targetRegH = rr.GetRegisterByName(TargetH.RegisterValue + "l");
            Register targetRegL = rr.GetRegisterByName(TargetL.RegisterValue + "l");
            Register srcReg = rr.GetRegisterByName(SourceOp1.RegisterValue + "l");

            // The arguments are the width flag, then page and name for TargetH, TargetL and
            // SourceOp1, then the number, which needs no page.
            return new NyasmCommand("M_QCI_VarMulDat", new INyasmExpression[]
            {
                FirmwareApi.Var8Bit,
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
