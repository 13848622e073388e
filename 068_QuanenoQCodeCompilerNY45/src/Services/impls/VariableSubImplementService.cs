/*
 * Resolves subtraction expressions by giving the binary resolver a static ten-entry table shared
 * by all instances. Besides the Port, Reg and Reg8 forms that subtract Data or a register, it has
 * DataSubReg and DataSubReg8 entries. Subtraction depends on operand order, so Data minus a
 * register needs candidates of its own.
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
    class VariableSubImplementService : Service.IVariableSubImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new AssignDataSubReg8ToReg8(),
                new AssignDataSubRegToReg(),
                new AssignPortSubDataToPort(),
                new AssignPortSubDataToReg(),
                new AssignPortSubRegToPort(),
                new AssignPortSubRegToReg(),
                new AssignReg8SubDataToReg8(),
                new AssignReg8SubReg8ToReg8(),
                new AssignRegSubDataToReg(),
                new AssignRegSubRegToReg(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
