/*
 * Compiles an assignment of a REGISTER variable to the vol special function. Collecting
 * information marks the shared configuration as using vol and registers both operands. Validation
 * rejects the step inside an interrupt. Code generation picks one of two commands depending on the
 * body series. IsForbiddenIn lets path checks reject the step in speech and visual paths when the
 * body supports that path type.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignRegToVol : IOperandCommand, INY45OperandCommand, IUsageRestrictedStep
    {
        public Quaneno.QCode.Compiler.Operand TargetOp { get; set; }
        public Quaneno.QCode.Compiler.Operand SourceOp { get; set; }
        public Boolean ParentIsInterrupt { get; set; }

        /// <summary>
        /// Matches a single SPECIAL_FUNCTION named vol (ignoring case) on the left and a single
        /// REGISTER variable on the right.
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
            var target = (leftExpr as SingleVariableExpression).Op;
            if (target.Type != Quaneno.QCode.Compiler.SymbolType.SPECIAL_FUNCTION)
            {
                return false;
            }

            if (String.Compare("vol", target.RegisterValue, true) != 0)
            {
                return false;
            }

            if (!(rightExpr is SingleVariableExpression))
            {
                return false;
            }
            return (rightExpr as SingleVariableExpression).Op.Type == Quaneno.QCode.Compiler.SymbolType.REGISTER;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRegToVol()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var service = provider.GetService<IProgramConfig>();

            // Every vol step shown here sets this flag on the shared configuration, so a single
            // use anywhere in the program turns it on.
            service.HasVol = true;

            foreach (var it in new Operand[] { TargetOp, SourceOp })
            {
                TempRegisterHelper.SetConfigId(it, service);
                // This branch depends on ParentIsInterrupt having been assigned after
                // CreateInstance, which leaves it false.
                if (ParentIsInterrupt)
                {
                    TempRegisterHelper.SetConfigIdInterrupt(it, service);
                }
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();

            // Any use inside an interrupt reports QCP_S403_NEED_INTVOL over the span merged from
            // both operand locations, with Vol=n passed as the message argument. Outside an
            // interrupt, no error is added.
            if (ParentIsInterrupt)
            {
                ec.Add(TextLocationUtil.Merge(TargetOp.Location, SourceOp.Location), QCodeErrorId.QCP_S403_NEED_INTVOL, "Vol=n");
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            var reg0 = registerService.GetRegisterByName(SourceOp.RegisterValue);

            // Series 16391 gets a command that takes the page as a plain expression. Every other
            // series gets Vol_Ri, with the page wrapped as a page expression.
            if ((int)opt.Body.Series == 16391)
            {
                return new NyasmCommand("M_QCI_VarToVol", new INyasmExpression[]
                {
                    CodegenHelper.AsExpression(reg0.Page),
                    CodegenHelper.AsExpression(SourceOp.RegisterValue)
                });
            }

            return new NyasmCommand("Vol_Ri", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg0.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue)
            });
        }

        /// <summary>
        /// Returns true only when path is a QCodePath whose name parses to a path type that
        /// supports the current body id and is either the speech or the visual type. A
        /// non-QCodePath, a type the body does not support, or any other type returns false.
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
