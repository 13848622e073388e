/*
 * Models struct layouts for symbol lookup. A StructSymbol evaluates to its size and maps member
 * names to items, and a StructItemSymbol evaluates to a fixed offset. A StructInstanceSymbol is an
 * instance of another struct placed at an offset within its parent. Qualified names such as a::b
 * are resolved one segment at a time, and each instance adds its own offset to what the inner
 * struct reports.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.TELTENIX.Symbols
{
    class StructItemSymbol : AbstractSymbol, IStructSymbol
    {
        private readonly int _offset;

        public StructItemSymbol(ISrcLoc srcLoc, string name, int offset)
            : base(srcLoc, name)
        {
            _offset = offset;
        }

        #region ISymbol Members

        public override EvalResult Evaluate()
        {
            return new EvalResult(_offset, null);
        }

        public override EvalResult EvalString()
        {
            EvalResult result = new EvalResult();
            result.SetMessage(MessageCode.E11007, Name);
            return result;
        }

        #endregion

        #region IStructSymbol Members

        /// <summary>
        /// The name it is given is ignored, so any remaining path after this member still yields
        /// the member's own offset.
        /// </summary>
        public EvalResult GetOffset(string item)
        {
            return new EvalResult(_offset, null);
        }

        #endregion
    }

    class StructSymbol : AbstractSymbol, IStructSymbol
    {
        private Dictionary<string, IStructSymbol> _items = new Dictionary<string, IStructSymbol>();

        public StructSymbol(ISrcLoc srcLoc, string name, int size):base(srcLoc, name)
        {
            Size = size;
        }

        public int Size { get; set; }

        #region ISymbol Members

        public override EvalResult Evaluate()
        {
            return new EvalResult(Size, null);
        }

        public override EvalResult EvalString()
        {
            EvalResult result = new EvalResult();
            result.SetMessage(MessageCode.E11007, Name);
            return result;
        }

        #endregion

        #region IStructSymbol Members

        /// <summary>
        /// The name is split at the first "::" only. For "pos::x", the item "pos" is looked up and
        /// asked for "x"; if pos is an instance at offset 4 whose prototype puts x at 2, the result
        /// is 6. Without "::", the whole name is both the key and what the item receives.
        /// </summary>
        public EvalResult GetOffset(string name)
        {
            string subName;
            
            int index = name.IndexOf("::", StringComparison.Ordinal);
            if (index != -1)
            {
                subName = name.Substring(0, index);
                name = name.Substring(index + 2);
            }
            else
            {
                subName = name;
            }
            if (_items.ContainsKey(subName))
            {
                return _items[subName].GetOffset(name);
            }
            
            // An unknown member reports E11007 with this struct's name, not the member's.
            EvalResult result = new EvalResult();
            result.SetMessage(MessageCode.E11007, Name);
            return result;
        }

        #endregion

        /// <summary>
        /// This uses indexer assignment, so adding a name twice keeps the later item, and keys
        /// compare case-sensitively.
        /// </summary>
        public void Add(string name, IStructSymbol item)
        {
            _items[name] = item;
        }
    }

    class StructInstanceSymbol : AbstractSymbol, IStructSymbol
    {
        public StructInstanceSymbol(ISrcLoc srcLoc, string name, int offset, StructSymbol prototype)
            : base(srcLoc, name)
        {
            Offset = offset;
            Prototype = prototype;
        }

        public int Offset { get; set; }

        public StructSymbol Prototype { get; set; }

        #region ISymbol Members

        public override EvalResult Evaluate()
        {
            return new EvalResult(Offset, null);
        }

        public override EvalResult EvalString()
        {
            EvalResult result = new EvalResult();
            result.SetMessage(MessageCode.E11007, Name);
            return result;
        }

        #endregion

        #region IStructSymbol Members

        public EvalResult GetOffset(string item)
        {
            EvalResult result = Prototype.GetOffset(item);
            if (!result.EvalOk)
            {
                return result;
            }

            // Only the number is kept, and no symbol is attached to the sum.
            return new EvalResult(result.ResultAsNumber.Number + Offset, null);
        }

        #endregion
    }
}
