/*
 * Lists the candidate code patterns for bitwise OR and passes them with the expression to a
 * BinaryVarOpImplementResolver, which chooses the ones that fit. The list is static and shared by
 * every instance, and a new resolver is made per call.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;


namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class VariableOrImplementService : IVariableOrImplementService
    {
        /// <summary>
        /// Port, 8-bit register and register forms, each with a data or register operand.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
             new AssignPortOrDataToPort()
            ,new AssignPortOrDataToReg()
            ,new AssignPortOrRegToPort()
            ,new AssignPortOrRegToReg()
            ,new AssignReg8OrDataToReg8()
            ,new AssignReg8OrReg8ToReg8()
            ,new AssignRegOrDataToReg()
            ,new AssignRegOrRegToReg()
        };

        #region IVariableOrImplementService Members

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }

        #endregion
    }
}
