/*
 * Gives MultiplyVarOpImplementResolver the multiplication templates to choose from for an
 * expression.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Multiplication templates; results take a register pair.
    /// </summary>
    class VariableMultiplyImplementService : IVariableMultiplyImplementService
    {
        /// <summary>
        /// Static and shared. Every entry has a Reg or Reg8 first, multiplied by data or a register
        /// of the same width, and its result names two registers of that width.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new AssignReg8MulDataToReg8Reg8(),
            new AssignReg8MulReg8ToReg8Reg8(),
            new AssignRegMulDataToRegReg(),
            new AssignRegMulRegToRegReg()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new MultiplyVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
