/*
 * Lists the candidate code patterns for bitwise XOR and hands them with the expression to a
 * BinaryVarOpImplementResolver, which picks the ones that fit. The list is static and shared by
 * every instance, and a new resolver is built on each call.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;


namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class VariableXorImplementService : IVariableXorImplementService
    {
        /// <summary>
        /// Port, 8-bit register and register forms, each with a data or register operand.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
             new AssignPortXorDataToPort()
            ,new AssignPortXorDataToReg()
            ,new AssignPortXorRegToPort()
            ,new AssignPortXorRegToReg()
            ,new AssignReg8XorDataToReg8()
            ,new AssignReg8XorReg8ToReg8()
            ,new AssignRegXorDataToReg()
            ,new AssignRegXorRegToReg()
        };

        #region IVariableXorImplementService Members

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }

        #endregion
    }
}
