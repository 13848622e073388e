/*
 * Holds an ordered, growable list of Nyasm codes that the formatter provider walks in order,
 * producing each code's lines in turn. The add and insert methods append or splice codes and
 * return the collection itself, so calls can be chained. CodeCount sums each member's own
 * CodeCount, so nested collections are counted through their members and separators count zero.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Nyasm code collection.
    /// </summary>
    class NyasmCodeCollection : INyasmCodeCollection
    {
        public IEnumerable<INyasmCode> Codes
        {
            get
            {
                return codes;
            }
        }

        private List<INyasmCode> codes = new List<INyasmCode>();

        public INyasmCodeCollection AddCode(IEnumerable<INyasmCode> codes)
        {
            // The sequence becomes an array so it goes through the params overload; an empty
            // sequence adds nothing.
            AddCode(codes.ToArray());
            return this;
        }

        public INyasmCodeCollection AddCode(params INyasmCode[] codes)
        {
            this.codes.AddRange(codes);
            return this;
        }

        public INyasmCodeCollection InsertCode(int index, params INyasmCode[] codes)
        {
            this.codes.InsertRange(index, codes);
            return this;
        }

        public INyasmCodeCollection InsertCode(int index, IEnumerable<INyasmCode> codes)
        {
            this.codes.InsertRange(index, codes);
            return this;
        }

        public int CodeCount
        {
            get
            {
                // Sum over an empty list gives 0.
                return codes.Sum(o => o.CodeCount);
            }
        }
    }
}
