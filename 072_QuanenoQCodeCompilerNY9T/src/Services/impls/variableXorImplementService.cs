/*
 * Supplies the candidate commands for an xor expression, choosing among them through the
 * binary-operation resolver.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class VariableXorImplementService : IVariableXorImplementService
    {
        /// <summary>
        /// Static list shared by all instances, with the same port, register and register-8 shapes
        /// as the and and or services. A new resolver receives it in the order written on each
        /// call.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] {
                    new AssignPortXorDataToPort(),
                    new AssignPortXorDataToReg(),
                    new AssignPortXorRegToPort(),
                    new AssignPortXorRegToReg(),
                    new AssignReg8XorDataToReg8(),
                    new AssignReg8XorReg8ToReg8(),
                    new AssignRegXorDataToReg(),
                    new AssignRegXorRegToReg(),
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new NY9TBinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
