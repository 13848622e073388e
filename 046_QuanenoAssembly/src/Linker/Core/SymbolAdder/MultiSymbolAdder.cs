/*
 * Combines several symbol adders behind one ISymbolAdder, calling each on the same table and
 * memory list in the order they were given to the constructor and then to Add.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder
{
    class MultiSymbolAdder : ISymbolAdder
    {
        private readonly List<ISymbolAdder> _adders = new List<ISymbolAdder>();

        public MultiSymbolAdder(params ISymbolAdder[] adders)
        {
            _adders.AddRange(adders);
        }

        public void Add(ISymbolAdder adder)
        {
            _adders.Add(adder);
        }

        #region ISymbolAdder Members
        /// <summary>
        /// An exception from one adder stops the ones after it.
        /// </summary>
        public void AddSymbol(ISymbolTable symbolTable, IList<IMemory> memorys)
        {
            foreach (ISymbolAdder adder in _adders)
            {
                adder.AddSymbol(symbolTable, memorys);
            }
        }
        #endregion
    }
}
