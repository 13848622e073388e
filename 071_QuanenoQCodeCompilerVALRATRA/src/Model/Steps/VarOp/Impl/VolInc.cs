/*
 * Handles increasing the special vol operand. Supports accepts an IncreaseExpression whose operand
 * is a SPECIAL_OP named vol, CreateInstance keeps that operand, and Codegen emits an increment
 * command that takes no arguments. CollectInformation and Validate are empty. IsForbiddenIn limits
 * the paths where the step may appear, judging from the path name and the current body id.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class VolInc : IOperandCommand, IUsageRestrictedStep
    {
        public Operand TargetOp
        {
            get;
            set;
        }
        public bool Supports(IExpression ex)
        {
            if (!(ex is IncreaseExpression))
            {
                return false;
            }

            var op = (ex as IncreaseExpression).Op;

            if (op.Type != SymbolType.SPECIAL_OP)
            {
                return false;
            }

            if (String.Compare("vol", op.RegisterValue, true) != 0)
            {
                return false;
            }
            return true;
        }


        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new VolInc() { TargetOp = (ex as IncreaseExpression).Op };
        }


        public void CollectInformation(System.IServiceProvider provider)
        {

        }


        public void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {

        }


        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_IncVol");
        }


        public bool IsForbiddenIn(IQCodePath path, System.IServiceProvider provider)
        {
            var instance = path as QCodePath;
            if (null == instance)
            {
                return false;
            }
            var opt = provider.GetService<IOptionService>();
            // The type is parsed from the path name, so a path whose name parses to PATH_NONE
            // never forbids the step.
            var type = PathTypeUtil.ParsePathType(path.Name);
            if (!PathTypeUtil.Supports(type, opt.Body.Id))
            {
                return false;
            }
            // Reaching this line means the type is supported for the body, so any type other than
            // PATH_NONE forbids the step.
            return type != PathType.PATH_NONE;
        }
    }
}
