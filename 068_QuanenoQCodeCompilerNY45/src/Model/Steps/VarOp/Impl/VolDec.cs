/*
 * Compiles a decrease of the vol special function into one argument-free command. Its name depends
 * on the body series. The only information collected is the shared vol flag, and validation adds
 * no errors. IsForbiddenIn marks the step as disallowed in speech and visual paths whose type
 * supports the current body, matching the other vol steps.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class VolDec : IOperandCommand, INY45OperandCommand, IUsageRestrictedStep
    {
        public Quaneno.QCode.Compiler.Operand TargetOp { get; set; }
        public Boolean ParentIsInterrupt { get; set; }

        /// <summary>
        /// Accepts only a DecreaseExpression whose operand is a SPECIAL_FUNCTION named vol,
        /// compared ignoring case.
        /// </summary>
        public Boolean Supports(IExpression expr)
        {
            if (!(expr is DecreaseExpression))
            {
                return false;
            }
            var target = (expr as DecreaseExpression).Op;
            if (target.Type != Quaneno.QCode.Compiler.SymbolType.SPECIAL_FUNCTION)
            {
                return false;
            }
            if (String.Compare("vol", target.RegisterValue, true) != 0)
            {
                return false;
            }
            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new VolDec()
            {
                TargetOp = ((ex as DecreaseExpression).Op)
            };
        }

        /// <summary>
        /// Unlike the assignment steps, this does not register TargetOp with the configuration and
        /// does not read ParentIsInterrupt.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var service = provider.GetService<IProgramConfig>();

            service.HasVol = true;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // no op
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            // The command has an empty argument list. Series 16391 selects M_QCI_DecVol, and any
            // other series selects Vol_Dec.
            return new NyasmCommand((int)opt.Body.Series != 16391 ? "Vol_Dec" : "M_QCI_DecVol", new INyasmExpression[]
            {
            });
        }

        /// <summary>
        /// True only for a QCodePath of speech or visual type whose parsed type supports the
        /// current body id.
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
