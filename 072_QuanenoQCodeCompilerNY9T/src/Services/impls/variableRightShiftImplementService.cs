/*
 * Supplies the candidate commands for a right-shift expression through the binary-operation
 * resolver.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class VariableRightShiftImplementService : IVariableRightShiftImplementService
    {
        /// <summary>
        /// Only register and register-8 forms are listed, with no port forms. An expression that
        /// needs another shape gets no candidate from this list.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] {
                    new AssignReg8RightShiftDataToReg8(),
                    new AssignReg8RightShiftRegToReg8(),
                    new AssignRegRightShiftDataToReg(),
                    new AssignRegRightShiftRegToReg(),
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new NY9TBinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
