namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Candidate instruction sequences for division, with the dividend as register or constant.
    /// </summary>
    class VariableDivideImplementService : IVariableDivideImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new AssignRegDivRegToRegReg(),
            new AssignRegDivDataToRegReg(),
            new AssignDataDivRegToRegReg(),
            new AssignReg8DivReg8ToReg8Reg8(),
            new AssignReg8DivDataToReg8Reg8(),
            new AssignDataDivReg8ToReg8Reg8()
        };

        /// <summary>
        /// Uses the divide resolver, which must tell dividend from divisor among the six forms.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new DivideVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
