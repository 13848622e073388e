/*
 * Finds the right-shift templates that can implement an expression. The four templates are handed
 * to the binary resolver, which selects by operand kinds. Every template here involves only the
 * Reg and Reg8 kinds.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Right shift templates; the resolver picks one by the operand kinds.
    /// </summary>
    class VariableRightShiftImplementService : IVariableRightShiftImplementService
    {
        /// <summary>
        /// Unlike the OR and XOR lists, this one has no port kinds, so a shift with a port operand
        /// gets no template from this service.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new AssignReg8RightShiftDataToReg8(),
            new AssignReg8RightShiftRegToReg8(),
            new AssignRegRightShiftDataToReg(),
            new AssignRegRightShiftRegToReg()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
