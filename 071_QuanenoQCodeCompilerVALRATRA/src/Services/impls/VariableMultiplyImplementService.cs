namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Candidate instruction sequences for multiplication; the product goes to a register pair.
    /// </summary>
    class VariableMultiplyImplementService : IVariableMultiplyImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new AssignRegMulRegToRegReg(),
            new AssignRegMulDataToRegReg(),
            new AssignReg8MulReg8ToReg8Reg8(),
            new AssignReg8MulDataToReg8Reg8()
        };

        /// <summary>
        /// Uses the multiply resolver, not the plain binary one, to match the paired result register.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new MultiplyVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
