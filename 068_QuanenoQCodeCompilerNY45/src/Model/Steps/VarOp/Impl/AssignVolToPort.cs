/*
 * Compiles an assignment that reads the vol special function into a port. It marks the shared
 * configuration as using vol and registers both operands, including on the interrupt side when
 * ParentIsInterrupt is set. Validation adds no errors. It emits a single command whose name
 * depends on the body series and whose only argument is the target port. IsForbiddenIn restricts
 * the step in speech and visual paths in the same way as the other vol steps.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignVolToPort : IOperandCommand, INY45OperandCommand, IUsageRestrictedStep
    {
        public Quaneno.QCode.Compiler.Operand TargetOp { get; set; }
        public Quaneno.QCode.Compiler.Operand SourceOp { get; set; }
        public Boolean ParentIsInterrupt { get; set; }

        /// <summary>
        /// Matches a single PORT variable on the left and a single SPECIAL_FUNCTION named vol,
        /// compared ignoring case, on the right.
        /// </summary>
        public Boolean Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }
            var leftExpr = (expr as AssignExpression).Lhs;
            var rightExpr = (expr as AssignExpression).Rhs;

            if (!(leftExpr is SingleVariableExpression))
            {
                return false;
            }
            if ((leftExpr as SingleVariableExpression).Op.Type != Quaneno.QCode.Compiler.SymbolType.PORT)
            {
                return false;
            }
            if (!(rightExpr is SingleVariableExpression))
            {
                return false;
            }
            var target = (rightExpr as SingleVariableExpression).Op;
            if (target.Type != Quaneno.QCode.Compiler.SymbolType.SPECIAL_FUNCTION)
            {
                return false;
            }
            return String.Compare("vol", target.RegisterValue, true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignVolToPort()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var service = provider.GetService<IProgramConfig>();

            service.HasVol = true;

            foreach (var it in new Operand[] { TargetOp, SourceOp })
            {
                TempRegisterHelper.SetConfigId(it, service);
                if (ParentIsInterrupt)
                {
                    TempRegisterHelper.SetConfigIdInterrupt(it, service);
                }
            }
        }

        /// <summary>
        /// No checks are made, so unlike assigning a register to vol, this step produces no error
        /// inside an interrupt.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // no op
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var service = provider.GetService<IOptionService>();
            // Only the target port value is passed. Series 16391 selects M_QCI_VolToPx, and every
            // other series selects Px_Vol.
            return new NyasmCommand((int)service.Body.Series != 16391 ? "Px_Vol" : "M_QCI_VolToPx", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(TargetOp.PortValue)
            });
        }

        /// <summary>
        /// True only for a QCodePath whose parsed type supports the current body id and is the
        /// speech or visual type. For example, a visual path whose type the body does not support
        /// returns false.
        /// </summary>
        public Boolean IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
            {
                return false;
            }
            var pathType = PathTypeUtil.ParsePathType(path.Name);
            var opt = provider.GetService<IOptionService>();
            if (!pathType.Supports(opt.Body.Id))
            {
                return false;
            }
            return pathType == PathType.PATH_TYPE_SPEECH || pathType == PathType.PATH_TYPE_VISUAL;
        }
    }
}
