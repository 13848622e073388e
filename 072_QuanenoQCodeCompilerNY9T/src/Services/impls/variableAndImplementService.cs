/*
 * Supplies the candidate commands for an and expression, choosing among them through the
 * binary-operation resolver.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class VariableAndImplementService : IVariableAndImplementService
    {
        /// <summary>
        /// Static list shared by all instances, holding register, register-8 and port forms. A
        /// fresh resolver on each FindImplements call receives this list in the order written.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] {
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
            return new NY9TBinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
