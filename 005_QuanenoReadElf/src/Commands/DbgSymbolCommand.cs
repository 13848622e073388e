using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.QFile;
using Quaneno.QFile.ZennonixFile;

namespace Quaneno.ReadElf.Commands
{
    /// <summary>
    /// Prints the .dbg symbol table with a column layout like readelf's.
    /// </summary>
    class DbgSymbolCommand : IDbgFileCommand
    {
        private StringBuilder _sb;

        #region IDbgFileCommand Members

        public IResult Execute(string filename)
        {
            _sb = new StringBuilder();
            var dbgFile = ZennonixDbgReader.Read(filename);
            if (!dbgFile.Success)
            {
                return new Result("cannot open file " + dbgFile.AdditionalErrorMessage) { Success = false };
            }
            // An empty table returns null, so no title is printed.
            if (dbgFile.SymbolList.Count == 0)
                return null;

            int count = dbgFile.SymbolList.Count;
            ShowTitle(dbgFile.SymbolList);
            for (int i = 0; i < count; i++)
            {
                // Index is right-aligned to width 6 to match the "Num" heading.
                _sb.AppendFormat("{0,6}:", i);
                Show(dbgFile.SymbolList[i]);
            }
            return new Result(_sb.ToString());
        }

        #endregion

        void ShowTitle(List<ZennonixDbgSymbol> table)
        {
            _sb.AppendLine();
            _sb.AppendFormat("Symbol table contains {0} entries: ", table.Count);
            _sb.AppendLine();
            _sb.AppendFormat("{0,6}:", "Num");
            _sb.Append(" ");
            _sb.AppendFormat("{0,8}", "Value");
            _sb.Append(" ");
            _sb.AppendFormat("{0,-9}", "Type");
            _sb.Append(" ");
            _sb.AppendFormat("{0}", "Name");
            _sb.AppendLine();
        }

        void Show(ZennonixDbgSymbol symbol)
        {
            _sb.Append(" ");
            // Values print as eight zero-padded hex digits, e.g. 0x1A becomes 0000001a.
            _sb.AppendFormat("{0,8:x8}", symbol.Value);
            _sb.Append(" ");
            _sb.AppendFormat("{0,-9}", SymbolTypeToString(symbol.SymbolType));
            _sb.Append(" ");
            _sb.AppendFormat("{0}", symbol.Name);
            _sb.AppendLine();
        }

        string SymbolTypeToString(ZennonixDbgSymbolType type)
        {
            switch (type)
            {
                case ZennonixDbgSymbolType.Const:
                    return "CONST";
                case ZennonixDbgSymbolType.Label:
                    return "LABEL";
                case ZennonixDbgSymbolType.Variable:
                    return "VAR";
                default:
                    return "";
            }
        }
    }
}
