namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Candidate instructions for an increment of a register or the volume.
    /// </summary>
    class VariableIncreaseImplementService : IVariableIncreaseImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new RegInc(),
            new Reg8Inc(),
            new VolInc()
        };

        /// <summary>
        /// The unary resolver matches the single operand against these forms.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new UnaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
