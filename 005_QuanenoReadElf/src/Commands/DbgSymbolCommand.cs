/*
 * Prints the symbol list of a .dbg file as a table. ShowTitle writes the entry count and column
 * headings, then Execute writes each row's index and Show appends the value, type and name. All
 * three write into _sb, which Execute creates anew on each call. An unreadable file gives an
 * unsuccessful Result, and an empty list gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.QFile;
using Quaneno.QFile.NyasmFile;

namespace Quaneno.ReadElf.Commands
{
    class DbgSymbolCommand : IDbgFileCommand
    {
        private StringBuilder _sb;

        #region IDbgFileCommand Members

        public IResult Execute(string filename)
        {
            _sb = new StringBuilder();
            var dbgFile = NyasmDbgReader.Read(filename);
            if (!dbgFile.Success)
            {
                return new Result("cannot open file " + dbgFile.AdditionalErrorMessage) { Success = false };
            }
            if (dbgFile.SymbolList.Count == 0)
                return null;

            int count = dbgFile.SymbolList.Count;
            ShowTitle(dbgFile.SymbolList);
            for (int i = 0; i < count; i++)
            {
                // Row numbers are list indexes right-aligned in 6 characters, so they line up
                // under "Num".
                _sb.AppendFormat("{0,6}:", i);
                Show(dbgFile.SymbolList[i]);
            }
            return new Result(_sb.ToString());
        }

        #endregion

        void ShowTitle(List<NyasmDbgSymbol> table)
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

        void Show(NyasmDbgSymbol symbol)
        {
            _sb.Append(" ");
            // The value prints as 8 lower-case hex digits with leading zeros; for example, 26
            // becomes 0000001a.
            _sb.AppendFormat("{0,8:x8}", symbol.Value);
            _sb.Append(" ");
            _sb.AppendFormat("{0,-9}", SymbolTypeToString(symbol.SymbolType));
            _sb.Append(" ");
            _sb.AppendFormat("{0}", symbol.Name);
            _sb.AppendLine();
        }

        /// <summary>
        /// Any type not listed maps to an empty string, leaving the Type column blank.
        /// </summary>
        string SymbolTypeToString(NyasmDbgSymbolType type)
        {
            switch (type)
            {
                case NyasmDbgSymbolType.ST_CONSTANT:
                    return "CONST";
                case NyasmDbgSymbolType.ST_LABEL:
                    return "LABEL";
                case NyasmDbgSymbolType.ST_VARIABLE:
                    return "VAR";
                default:
                    return "";
            }
        }
    }
}
