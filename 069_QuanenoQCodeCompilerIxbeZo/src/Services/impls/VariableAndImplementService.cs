/*
 * Lists the instruction templates for a bitwise AND assignment and lets
 * BinaryVarOpImplementResolver choose among them for an expression.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// AND templates; the resolver picks one by the operand kinds.
    /// </summary>
    class VariableAndImplementService : IVariableAndImplementService
    {
        /// <summary>
        /// Static, built once and shared. Sources are a port, expander port, register or 8-bit
        /// register combined with data or a register, and targets are ports, registers or 8-bit
        /// registers; by the names, no plain port source is combined with an 8-bit register.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new AssignExpPortAndDataToExpPort(),
            new AssignExpPortAndDataToReg(),
            new AssignExpPortAndDataToReg8(),
            new AssignExpPortAndReg8ToExpPort(),
            new AssignExpPortAndReg8ToReg8(),
            new AssignExpPortAndRegToExpPort(),
            new AssignExpPortAndRegToReg(),
            new AssignExpPortAndRegToReg8(),
            new AssignPortAndDataToPort(),
            new AssignPortAndDataToReg(),
            new AssignPortAndRegToPort(),
            new AssignPortAndRegToReg(),
            new AssignReg8AndDataToReg8(),
            new AssignReg8AndReg8ToReg8(),
            new AssignRegAndDataToReg(),
            new AssignRegAndRegToReg()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
