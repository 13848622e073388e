/*
 * Finds the commands that can carry out an Add variable operation. A fixed static candidate list,
 * shared by every instance, goes with the expression and provider to a fresh
 * BinaryVarOpImplementResolver on each call, and that resolver picks the matching commands.
 * Supporting a new operand combination means adding its command to this list.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    class VariableAddImplementService : IVariableAddImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new AssignPortAddDataToPort(),
            new AssignPortAddDataToReg(),
            new AssignPortAddRegToPort(),
            
            new AssignReg8AddDataToReg8(),
            new AssignReg8AddReg8ToReg8(),
            
            new AssignRegAddDataToReg(),
            new AssignRegAddPortToReg(),
            new AssignRegAddRegToReg()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
