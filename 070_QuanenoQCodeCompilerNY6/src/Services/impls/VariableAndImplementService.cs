/*
 * Lists the candidate code patterns for bitwise AND and passes them with the expression to a
 * BinaryVarOpImplementResolver, which chooses the ones that fit. The list is static and shared by
 * every instance, and a fresh resolver is built on each call.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;


namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class VariableAndImplementService : IVariableAndImplementService
    {
        /// <summary>
        /// Covers register, 8-bit register and port forms, with a data or register operand on the
        /// right.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new AssignRegAndRegToReg()
            ,new AssignRegAndDataToReg()
            ,new AssignReg8AndReg8ToReg8()
            ,new AssignReg8AndDataToReg8()
            ,new AssignPortAndRegToPort()
            ,new AssignPortAndRegToReg()
            ,new AssignPortAndDataToPort()
            ,new AssignPortAndDataToReg()
        };

        #region IVariableAndImplementService Members

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }

        #endregion
    }
}
