/*
 * Supplies the candidate commands for a subtract expression, choosing among them through the
 * binary-operation resolver.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class VariableSubImplementService : IVariableSubImplementService
    {
        /// <summary>
        /// Unlike the add list, this one includes forms that start with data, AssignDataSubRegToReg
        /// and AssignDataSubReg8ToReg8. The list is static, shared by all instances, and passed to
        /// a fresh resolver on each call.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] {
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
            return new NY9TBinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
