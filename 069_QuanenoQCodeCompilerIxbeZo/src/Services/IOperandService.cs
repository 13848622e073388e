/*
 * Finds operands, and validates them using services taken from the given provider.
 */
using Quaneno.QCode.Syntax;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IOperandService
    {
        void FindOperand(Operand op);
        void ValidateOperand(IServiceProvider provider, Operand op);
    }
}
