/*
 * Resolves bitwise OR expressions by giving the binary resolver a static eight-entry table shared
 * by all instances. The candidates combine Port, Reg or Reg8 with Data or a register. Port forms
 * come in two variants: one writes the result back to the port, the other writes it to a register.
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
    class VariableOrImplementService : Service.IVariableOrImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new AssignPortOrDataToPort(),
                new AssignPortOrDataToReg(),
                new AssignPortOrRegToPort(),
                new AssignPortOrRegToReg(),
                new AssignReg8OrDataToReg8(),
                new AssignReg8OrReg8ToReg8(),
                new AssignRegOrDataToReg(),
                new AssignRegOrRegToReg(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
