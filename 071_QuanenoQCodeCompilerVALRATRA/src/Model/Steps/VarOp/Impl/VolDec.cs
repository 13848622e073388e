/*
 * Handles decreasing the special vol operand by emitting a decrement command that takes no
 * arguments, and marks the step as forbidden inside certain paths. Supports and CreateInstance
 * pick out the matching expression, while CollectInformation and Validate do nothing.
 * IsForbiddenIn decides from the path's type and the current body id whether the step may appear
 * in a given path.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class VolDec : IOperandCommand, IUsageRestrictedStep
    {
        public Operand TargetOp
        {
            get;
            set;
        }
        public bool Supports(IExpression ex)
        {
            if (!(ex is DecreaseExpression))
            {
                return false;
            }

            var op = (ex as DecreaseExpression).Op;

            if (op.Type != SymbolType.SPECIAL_OP)
            {
                return false;
            }

            // Passing ignoreCase true to String.Compare means VOL and Vol match as well as vol.
            if (String.Compare("vol", op.RegisterValue, true) != 0)
            {
                return false;
            }
            return true;
        }


        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new VolDec() { TargetOp = (ex as DecreaseExpression).Op };
        }


        public void CollectInformation(System.IServiceProvider provider)
        {

        }


        public void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {

        }


        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DecVol");
        }


        /// <summary>
        /// A path that is not a QCodePath is allowed, and so is one whose type is not supported for
        /// the body id. For any other path, every type except PATH_NONE forbids the step.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, System.IServiceProvider provider)
        {
            var instance = path as QCodePath;
            if (null == instance)
            {
                return false;
            }
            var opt = provider.GetService<IOptionService>();
            var type = PathTypeUtil.ParsePathType(path.Name);
            if (!PathTypeUtil.Supports(type, opt.Body.Id))
            {
                return false;
            }
            return type != PathType.PATH_NONE;
        }
    }
}
