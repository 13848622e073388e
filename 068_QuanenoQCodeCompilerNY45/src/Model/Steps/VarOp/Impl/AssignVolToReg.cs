/*
 * Compiles an assignment that reads the vol special function into a REGISTER variable. Information
 * collection sets the shared vol flag and registers both operands, adding the interrupt side when
 * ParentIsInterrupt is set. Validation adds no errors. Codegen looks up the target register's page
 * and emits one of two commands depending on the body series. IsForbiddenIn reports the step as
 * disallowed in speech and visual paths the body supports.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignVolToReg : IOperandCommand, INY45OperandCommand, IUsageRestrictedStep
    {
        public Quaneno.QCode.Compiler.Operand TargetOp { get; set; }
        public Quaneno.QCode.Compiler.Operand SourceOp { get; set; }
        public Boolean ParentIsInterrupt { get; set; }

        /// <summary>
        /// Requires a single REGISTER variable on the left and a single SPECIAL_FUNCTION named vol,
        /// ignoring case, on the right. Any other shape returns false.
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
            if ((leftExpr as SingleVariableExpression).Op.Type != Quaneno.QCode.Compiler.SymbolType.REGISTER)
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
            return new AssignVolToReg()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var service = provider.GetService<IProgramConfig>();

            // Reading vol also counts as using it, so the shared flag is set here as in the steps
            // that write vol.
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
        /// No checks are made, so this step is accepted inside interrupts as well.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // no op
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // The page is looked up for the target register because that register is the one the
            // commands address.
            var reg0 = registerService.GetRegisterByName(TargetOp.RegisterValue);


            // Series 16391 emits M_QCI_VolToVar with the page as a plain expression. Any other
            // series emits Ri_Vol with the page wrapped as a page expression.
            if ((int)opt.Body.Series == 16391)
            {
                return new NyasmCommand("M_QCI_VolToVar", new INyasmExpression[]
                {
                    CodegenHelper.AsExpression(reg0.Page),
                    CodegenHelper.AsExpression(TargetOp.RegisterValue)
                });
            }

            return new NyasmCommand("Ri_Vol", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg0.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue)
            });
        }

        /// <summary>
        /// Returns true only when path is a QCodePath whose parsed type supports the current body
        /// id and is the speech or visual type. Otherwise it returns false.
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
            if (pathType != PathType.PATH_TYPE_SPEECH && pathType != PathType.PATH_TYPE_VISUAL)
            {
                return false;
            }
            return true;
        }
    }
}
