/*
 * Compiles an increase of the vol special function into one argument-free command, with the name
 * chosen by body series. The only information collected is the shared vol flag, and validation
 * adds nothing. IsForbiddenIn applies the same speech and visual path restriction as the decrease
 * step. TargetOp is stored but not used when generating code.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class VolInc : IOperandCommand, INY45OperandCommand, IUsageRestrictedStep
    {
        public Quaneno.QCode.Compiler.Operand TargetOp { get; set; }
        public Boolean ParentIsInterrupt { get; set; }

        /// <summary>
        /// Accepts only an IncreaseExpression whose operand is a SPECIAL_FUNCTION named vol,
        /// compared ignoring case. Any other expression returns false.
        /// </summary>
        public Boolean Supports(IExpression target)
        {
            if (!(target is IncreaseExpression))
            {
                return false;
            }
            var op = (target as IncreaseExpression).Op;
            if (op.Type != Quaneno.QCode.Compiler.SymbolType.SPECIAL_FUNCTION)
            {
                return false;
            }
            if (String.Compare("vol", op.RegisterValue, true) != 0)
            {
                return false;
            }

            return true;
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            return new VolInc()
            {
                TargetOp = (target as IncreaseExpression).Op
            };
        }

        /// <summary>
        /// Only sets HasVol. No operand is registered with the configuration, and ParentIsInterrupt
        /// is not read.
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
            // The argument list is empty. Series 16391 selects M_QCI_IncVol, and any other series
            // selects Vol_Inc.
            return new NyasmCommand((int)opt.Body.Series != 16391 ? "Vol_Inc" : "M_QCI_IncVol", new INyasmExpression[]
            {
            });
        }

        /// <summary>
        /// Returns true only when path is a QCodePath whose parsed type supports the current body
        /// id and is the speech or visual type.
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
