/*
 * Supplies the candidate commands that can carry out an add expression, choosing among them
 * through the binary-operation resolver.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class VariableAddImplementService : IVariableAddImplementService
    {
        /// <summary>
        /// Built once and shared by every instance. Each FindImplements call creates a fresh
        /// resolver and hands it this list in the order written, and the resolver's result is
        /// returned unchanged.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] {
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
            return new NY9TBinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
