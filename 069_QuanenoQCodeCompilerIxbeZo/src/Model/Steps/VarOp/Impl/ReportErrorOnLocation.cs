/*
 * Holds a source location and, when validated, adds error QCS0239 at that location; it generates
 * no code.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class ReportErrorOnLocation : IOperandCommand, INY4plusOperandCommand
    {
        private ITextLocation location;
        public ReportErrorOnLocation(ITextLocation location)
        {
            this.location = location;
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            return null;
        }

        public void CollectInformation(IServiceProvider provider)
        {
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            // Returns itself rather than a copy, so the stored location is kept.
            return this;
        }

        public bool Supports(IExpression target)
        {
            // This always returns false, so the step is never matched directly; the shown code
            // creates it in MatchAnyNotSupportSysvarFactory.CreateInstance.
            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            ec.Add(
                location,
                QCodeErrorId.QCS0239);
        }
    }
}
