/*
 * Finds the XOR templates that can implement an expression. The sixteen templates cover the same
 * ExpPort, Port, Reg, Reg8 and Data combinations as the OR service, and a binary resolver picks
 * among them by operand kinds. The list is static and shared, and each call creates a fresh
 * resolver.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// XOR templates; the resolver picks one by the operand kinds.
    /// </summary>
    class VariableXorImplementService : IVariableXorImplementService
    {
        /// <summary>
        /// Built once and shared by all instances. Keep it in step with the OR list when a kind is
        /// added, since the two services cover the same operand combinations.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new AssignExpPortXorDataToExpPort(),
            new AssignExpPortXorDataToReg(),
            new AssignExpPortXorDataToReg8(),
            new AssignExpPortXorReg8ToExpPort(),
            new AssignExpPortXorReg8ToReg8(),
            new AssignExpPortXorRegToExpPort(),
            new AssignExpPortXorRegToReg(),
            new AssignExpPortXorRegToReg8(),
            new AssignPortXorDataToPort(),
            new AssignPortXorDataToReg(),
            new AssignPortXorRegToPort(),
            new AssignPortXorRegToReg(),
            new AssignReg8XorDataToReg8(),
            new AssignReg8XorReg8ToReg8(),
            new AssignRegXorDataToReg(),
            new AssignRegXorRegToReg()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            // Nothing here depends on the operator beyond the template list that is passed in.
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
