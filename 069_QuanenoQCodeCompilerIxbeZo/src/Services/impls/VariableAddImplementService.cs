/*
 * Supplies the candidate implementations for variable add expressions. The table is built once in
 * the static constructor and shared by every instance. FindImplements hands it, with the provider
 * and expression, to a fresh BinaryVarOpImplementResolver and returns that resolver's result
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    class VariableAddImplementService : IVariableAddImplementService
    {
        static IEnumerable<IOperandCommand> impls;
        static VariableAddImplementService()
        {
            // Entries reach the resolver in this array order; supporting a new case means adding
            // its implementation here.
            impls = new IOperandCommand[]
            {
                new AssignPortAddDataToPort(),
                new AssignPortAddDataToReg(),
                new AssignPortAddRegToPort(),
                new AssignPortAddRegToReg(),
                new AssignReg8AddDataToReg8(),
                new AssignReg8AddReg8ToReg8(),
                new AssignRegAddDataToReg(),
                new AssignRegAddRegToReg(),
                new AssignExpPortAddRegToExpPort(),
                new AssignExpPortAddReg8ToExpPort(),
                new AssignExpPortAddRegToReg(),
                new AssignExpPortAddRegToReg8(),
                new AssignExpPortAddReg8ToReg8(),
                new AssignExpPortAddDataToReg(),
                new AssignExpPortAddDataToReg8(),
            };
        }

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
