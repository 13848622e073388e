using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignRegMulRegToRegReg : IOperandCommand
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
        /// Left factor, as written.
        /// </summary>
        public Operand SourceOp1 { get; set; }
        /// <summary>
        /// Right factor, as written.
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
            // Exactly two targets are accepted; any other count is rejected.
            if (lhsExp.Operands.Count() != 2)
            {
                return false;
            }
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
            // Both factors must be plain registers; a number on either side is rejected here.
            return bi.Lhs.Type == SymbolType.Register && bi.Rhs.Type == SymbolType.Register;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // Assumes Supports returned true for ex; otherwise an as cast yields null and the
            // member access throws NullReferenceException.
            MultipleVariableExpression lhs = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            IBinaryOperationExpression rhs = (ex as AssignExpression).Rhs as IBinaryOperationExpression;
            return new AssignRegMulRegToRegReg
            {
                TargetH = lhs.Operands.First(),
                TargetL = lhs.Operands.Last(),
                SourceOp1 = rhs.Lhs,
                SourceOp2 = rhs.Rhs,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfigService srv = provider.GetService<IProgramConfigService>();
            // Every ConfigId yielded for any of the four operands is set, one call per id.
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
            // Lookups use the plain register names, with no l suffix.
            Register targetRegH = rr.GetRegisterByName(TargetH.RegisterValue);
            Register targetRegL = rr.GetRegisterByName(TargetL.RegisterValue);
            Register srcReg = rr.GetRegisterByName(SourceOp1.RegisterValue);
            Register srcReg2 = rr.GetRegisterByName(SourceOp2.RegisterValue);

            // The arguments are the width flag, then a page and a name for each of the four
            // registers, giving nine arguments.
            return new NyasmCommand("M_QCI_VarMulVar", new INyasmExpression[]
            {
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(targetRegH.Page),
                CodegenHelper.AsExpression(TargetH.RegisterValue),

                CodegenHelper.AsExpression(targetRegL.Page),
                CodegenHelper.AsExpression(TargetL.RegisterValue),

                CodegenHelper.AsExpression(srcReg.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),

                CodegenHelper.AsExpression(srcReg2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue),
            });
        }
    }
}
