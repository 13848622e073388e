/*
 * Stores expressions as one byte stream and hands out each expression's byte offset. Add reuses
 * the offset of an expression already present, as judged by the dictionary's key comparison;
 * otherwise it appends the expression's bytes. LoadBytes rebuilds both lookup maps from raw bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.ElfFormat.Core;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections
{
    public class ExprTable : Section
    {
        internal ExprTable(SectionHeader header) : base(header)
        {
        }

        public ExprTable()
        {
            Header.Type = ElfSectionType.SHT_ExprTable;
            Name = SectionName.ExprTable.GetDescription();
        }

        public override byte[] GetBytes()
        {
            return _data.ToArray();
        }

        public override void LoadBytes(byte[] data)
        {
            _data.Clear();
            _data.AddRange(data);
            int offset = 0;
            while (offset < data.Length)
            {
                // The first byte of each record gives its type, and GetByteSize moves to the next
                // record. A 5-byte expression at offset 0 puts the next one at offset 5.
                IExpr expr = ExprFactory.GetExpr((ExprType)data[offset], data, offset);
                _exprOffsetMap[offset] = expr;
                _exprMap[expr] = offset;
                offset += expr.GetByteSize();
            }
        }

        /// <summary>
        /// Returns the offset that later lookups use, so adding an equal expression again writes no
        /// new bytes.
        /// </summary>
        public int Add(IExpr expr)
        {
            if (_exprMap.ContainsKey(expr))
                return _exprMap[expr];
            int offset = _data.Count;
            _data.AddRange(expr.ToBytes());
            _exprOffsetMap[offset] = expr;
            _exprMap[expr] = offset;
            return offset;
        }

        public IExpr GetExprByOffset(int offset)
        {
            return _exprOffsetMap[offset];
        }

        /// <summary>
        /// Returns a copy, so changes to the table afterwards do not alter it.
        /// </summary>
        public ReadOnlyCollection<KeyValuePair<int, IExpr>> GetExprs()
        {
            List<KeyValuePair<int, IExpr>> retList = new List<KeyValuePair<int, IExpr>>();
            foreach (var item in _exprOffsetMap)
            {
                retList.Add(item);
            }
            return retList.AsReadOnly();
        }

        readonly Dictionary<int, IExpr> _exprOffsetMap = new Dictionary<int, IExpr>();

        readonly Dictionary<IExpr, int> _exprMap = new Dictionary<IExpr, int>();

        readonly List<byte> _data = new List<byte>();
    }
}
