/*
 * Offers the same two operand steps as IOperandService: finding an operand, and validating it
 * using a service provider.
 */
using Quaneno.QCode.Syntax;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IOperandIncludeExpanderService
    {
        void FindOperand(Operand op);
        void ValidateOperand(IServiceProvider provider, Operand op);
    }
}
