/*
 * Finds the OR templates that can implement an expression. The sixteen templates cover
 * combinations of the ExpPort, Port, Reg, Reg8 and Data kinds, and a binary resolver picks among
 * them by the operand kinds of the expression. The template list is static and shared by every
 * instance, and each call creates its own resolver.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// OR templates; the resolver picks one by the operand kinds.
    /// </summary>
    class VariableOrImplementService : IVariableOrImplementService
    {
        /// <summary>
        /// Built once and shared. The resolver is handed only this array, so an operand combination
        /// that none of these sixteen accepts cannot be implemented through this service.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new AssignExpPortOrDataToExpPort(),
            new AssignExpPortOrDataToReg(),
            new AssignExpPortOrDataToReg8(),
            new AssignExpPortOrReg8ToExpPort(),
            new AssignExpPortOrReg8ToReg8(),
            new AssignExpPortOrRegToExpPort(),
            new AssignExpPortOrRegToReg(),
            new AssignExpPortOrRegToReg8(),
            new AssignPortOrDataToPort(),
            new AssignPortOrDataToReg(),
            new AssignPortOrRegToPort(),
            new AssignPortOrRegToReg(),
            new AssignReg8OrDataToReg8(),
            new AssignReg8OrReg8ToReg8(),
            new AssignRegOrDataToReg(),
            new AssignRegOrRegToReg()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            // The resolver is created for each call and holds nothing between calls.
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
