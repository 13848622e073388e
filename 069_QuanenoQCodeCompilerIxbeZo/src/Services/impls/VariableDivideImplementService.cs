/*
 * Gives DivideVarOpImplementResolver the division templates to pick from for an expression.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Division templates; results take a register pair.
    /// </summary>
    class VariableDivideImplementService : IVariableDivideImplementService
    {
        /// <summary>
        /// Static and shared. Data divided by a register and a register divided by data are both
        /// listed, for Reg and Reg8, and every result names two registers of the same width as the
        /// register operand.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new AssignDataDivReg8ToReg8Reg8(),
            new AssignDataDivRegToRegReg(),
            new AssignReg8DivDataToReg8Reg8(),
            new AssignReg8DivReg8ToReg8Reg8(),
            new AssignRegDivDataToRegReg(),
            new AssignRegDivRegToRegReg()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new DivideVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
