/*
 * Keeps symbols by name and by insertion index and merges repeated names by type. Undefined
 * entries give way to definitions and weak to normal, while a second normal or second weak
 * definition throws E13013. Symbols without a name get generated names so they can still be
 * reached by index.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.Symbols
{
    class SymbolTable : ISymbolTable
    {
        /// <summary>
        /// Reverse map from symbol to its stored name, used to give an equal nameless symbol the
        /// same generated name.
        /// </summary>
        private readonly Dictionary<ISymbol, string> _nameSymMap = new Dictionary<ISymbol, string>();

        /// <summary>
        /// Every AddSymbol call takes the next index, including duplicates and nameless symbols, so
        /// indices follow the order of adds.
        /// </summary>
        private readonly Dictionary<int, string> _symbolIndexMap = new Dictionary<int, string>();

        private readonly Dictionary<string, ISymbol> _symbolNameMap = new Dictionary<string, ISymbol>();

        private int _symindex;
        #region ISymbolTable Members

        /// <summary>
        /// 會判斷symbol名稱是否重複，若重複時，undefined symbol會被defined symbol覆蓋。
        /// 請參考ch04 project symbol相關規範
        /// </summary>
        /// <param name="symbol"></param>
        public void AddSymbol(ISymbol symbol)
        {
            if (string.IsNullOrEmpty(symbol.Name))
            {
                string name;
                // Example: the first nameless symbol gets P1 at index 0; adding an equal one again
                // maps index 1 to P1 as well.
                if (!_nameSymMap.TryGetValue(symbol, out name))
                {
                    name = GetTempName();
                    _symbolNameMap.Add(name, symbol);
                    _nameSymMap.Add(symbol, name);
                }
                _symbolIndexMap.Add(_symindex++, name);
                return;
            }

            // The index is recorded before the conflict check, so it stays mapped even if E13013
            // is thrown below.
            _symbolIndexMap.Add(_symindex++, symbol.Name);
            if (!_symbolNameMap.ContainsKey(symbol.Name))
            {
                _symbolNameMap.Add(symbol.Name, symbol);
                _nameSymMap.Add(symbol, symbol.Name);
            }
            else
            {
                ISymbol exist = GetSymbolByName(symbol.Name);

                if ((exist.Type == SymbolType.Normal && symbol.Type == SymbolType.Normal) ||
                    (exist.Type == SymbolType.Weak && symbol.Type == SymbolType.Weak))
                {
                    throw new LinkerException(MessageCode.E13013, symbol.Name);
                }

                // Other pairs keep the existing symbol, e.g. an existing normal against a new weak
                // or undefined one; an existing undefined one is replaced by whatever arrives.
                if (exist.Type == SymbolType.Undefine || (exist.Type == SymbolType.Weak && symbol.Type == SymbolType.Normal))
                {
                    _symbolNameMap[symbol.Name] = symbol;
                    _nameSymMap[symbol] = symbol.Name;
                }
            }
        }

        public bool ContainsKey(string name)
        {
            return _symbolNameMap.ContainsKey(name);
        }

        public bool ContainsKey(int index)
        {
            return _symbolIndexMap.ContainsKey(index);
        }

        public ISymbol[] GetDefinedSymbol()
        {
            List<ISymbol> symbols = new List<ISymbol>();
            foreach (var pair in _symbolNameMap)
            {
                if (pair.Value.Type != SymbolType.Undefine)
                {
                    symbols.Add(pair.Value);
                }
            }
            return symbols.ToArray();
        }

        public ISymbol GetSymbolByIndex(int index)
        {
            if (!ContainsKey(index))
            {
                throw new LinkerException(MessageCode.E13010, index.ToString());
            }
            string name = _symbolIndexMap[index];
            return _symbolNameMap[name];
        }

        public ISymbol GetSymbolByName(string name)
        {
            if (!ContainsKey(name))
            {
                throw new LinkerException(MessageCode.E13010, name);
            }
            return _symbolNameMap[name];
        }

        /// <summary>
        /// Skips an index without a symbol; GetSymbolByIndex on that index throws E13010.
        /// </summary>
        public void IncSymbolIndex()
        {
            _symindex++;
        }

        /// <summary>
        /// Replaces any entry of that name without the type checks of AddSymbol and without taking
        /// an index.
        /// </summary>
        public void SetSymbolUnconditional(ISymbol symbol)
        {
            _symbolNameMap[symbol.Name] = symbol;
            _nameSymMap[symbol] = symbol.Name;
        }

        #endregion

        private int tempIndex = 0;

        private string GetTempName()
        {
            tempIndex++;
            return string.Format("P{0}", tempIndex);
        }
    }
}
