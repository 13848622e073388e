/*
 * Resolves bitwise AND expressions. It passes a static eight-entry candidate table, shared by all
 * instances, to the binary resolver together with the expression. The candidates pair Reg, Reg8
 * and Port operands with a register or Data source, and some port forms write to a register
 * instead of the port.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY45;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class VariableAndImplementService : Service.IVariableAndImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new AssignRegAndRegToReg(),
                new AssignRegAndDataToReg(),
                new AssignReg8AndReg8ToReg8(),
                new AssignReg8AndDataToReg8(),
                new AssignPortAndRegToPort(),
                new AssignPortAndRegToReg(),
                new AssignPortAndDataToPort(),
                new AssignPortAndDataToReg(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
