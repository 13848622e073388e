namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Only register destinations are listed for left shift; a port operand finds no candidate here.
    /// </summary>
    class VariableLeftShiftImplementService : IVariableLeftShiftImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new AssignReg8LeftShiftDataToReg8(),
            new AssignReg8LeftShiftRegToReg8(),
            new AssignRegLeftShiftDataToReg(),
            new AssignRegLeftShiftRegToReg()
        };

        /// <summary>
        /// A new resolver is created for each call, so no resolver state carries over between expressions.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
