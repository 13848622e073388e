/*
 * Records symbols added during a macro expansion so that a rollback can mark each one undefined
 * again. Outside a macro, AddSymbol ignores symbols. AcceptMacro only forgets the list, so the
 * recorded symbols stay defined.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.Internals
{
    internal class SymbolCollection : IMacroRollBackable
    {
        private List<ISymbol> _list = new List<ISymbol>();

        public void BeginMacro()
        {
            _insideMacro = true;
        }

        public void RollBackMacro()
        {
            foreach (var item in _list)
            {
                item.IsDefined = false;
            }
            _list.Clear();
            _insideMacro = false;
        }

        public void AddSymbol(ISymbol sym)
        {
            if (_insideMacro)
            {
                _list.Add(sym);
            }
        }

        public void AcceptMacro()
        {

            _list.Clear();
            _insideMacro = false;
        }

        private bool _insideMacro;
    }
}
