/*
 * Gives BinaryVarOpImplementResolver the left shift templates to choose from for an expression.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Left shift templates; the resolver picks one by the operand kinds.
    /// </summary>
    class VariableLeftShiftImplementService : IVariableLeftShiftImplementService
    {
        /// <summary>
        /// Static and shared. The shifted value is always a Reg or Reg8 and the result goes to a
        /// register of the same width, while the shift count is data or a Reg.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new AssignReg8LeftShiftDataToReg8(),
            new AssignReg8LeftShiftRegToReg8(),
            new AssignRegLeftShiftDataToReg(),
            new AssignRegLeftShiftRegToReg()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
