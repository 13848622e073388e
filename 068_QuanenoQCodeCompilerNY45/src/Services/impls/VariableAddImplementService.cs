/*
 * Resolves an addition expression to the operand commands that can carry it out. A static table of
 * eight candidates is shared by all instances. It covers Port, Reg and Reg8 destinations added
 * with Data or a register. FindImplements hands the expression and this table to a new binary
 * resolver, whose result is returned unchanged.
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
    class VariableAddImplementService : Service.IVariableAddImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new AssignPortAddDataToPort(),
                new AssignPortAddDataToReg(),
                new AssignPortAddRegToPort(),
                new AssignReg8AddDataToReg8(),
                new AssignReg8AddReg8ToReg8(),
                new AssignRegAddDataToReg(),
                new AssignPortAddRegToReg(),
                new AssignRegAddRegToReg(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr,impls);
        }
    }
}
