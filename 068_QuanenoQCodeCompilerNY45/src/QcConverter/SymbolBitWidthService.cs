/*
 * Reports a symbol's bit width by wrapping the symbol in an Operand typed as a port register and
 * letting the operand service look it up.
 */
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Transform;
using System;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class SymbolBitWidthService : ISymbolBitWidthService
    {
        private IServiceProvider provider;
        public SymbolBitWidthService(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public int BitWidthOfSymbol(string symbol)
        {
            var opService = provider.GetService<IOperandService>();
            var operand = new Operand(symbol) { Type = SymbolType.PortRegister };
            // The result is taken only through the operand object: whatever BitWidth holds after
            // this call is what gets returned.
            opService.findOperand(operand);
            return operand.BitWidth;
        }
    }
}
