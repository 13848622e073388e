namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Candidate instructions for bitwise inversion of a pin, port, register or register bit.
    /// </summary>
    class VariableNotImplementService : IVariableNotImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new NotPin(),
            new NotPort(),
            new NotReg(),
            new NotReg8(),
            new NotReg8Bit(),
            new NotRegBit()
        };

        /// <summary>
        /// The unary resolver matches the one operand to one of these six forms.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new UnaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
