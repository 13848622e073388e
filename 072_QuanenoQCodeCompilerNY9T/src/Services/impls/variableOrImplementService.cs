/*
 * Supplies the candidate commands for an or expression, choosing among them through the
 * binary-operation resolver.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class VariableOrImplementService : IVariableOrImplementService
    {
        /// <summary>
        /// Static list shared by all instances, covering port, register and register-8 forms. Each
        /// FindImplements call builds a new resolver and passes it this list as written.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] {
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
            return new NY9TBinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
