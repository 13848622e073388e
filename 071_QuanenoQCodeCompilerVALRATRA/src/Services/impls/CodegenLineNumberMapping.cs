/*
 * Records which QCode source location produced each generated asm line and exposes the table in
 * both directions. Set fills the table during code generation. AsMapping wraps the same dictionary
 * without copying it, so Set calls made afterwards are visible through mappings already handed
 * out.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    class CodegenLineNumberMapping : ICodegenLineNumberMapping
    {
        private Dictionary<int, ITextLocation> mapping = new Dictionary<int, ITextLocation>();

        public ILineNumberMapping AsMapping()
        {
            return new AsmLineNumberMapping(this.mapping);
        }

        public void Set(int asmLineNumber, ITextLocation qcLocation)
        {
            // Setting an asm line again replaces its earlier location.
            mapping[asmLineNumber] = qcLocation;
        }

        public bool TryGet(int asmLineNumber, out ITextLocation location)
        {
            return mapping.TryGetValue(asmLineNumber, out location);
        }
    }

    class AsmLineNumberMapping : ILineNumberMapping
    {
        private Dictionary<int, ITextLocation> mapping;

        public AsmLineNumberMapping(Dictionary<int, ITextLocation> mapping)
        {
            this.mapping = mapping;
        }

        public ITextLocation GetSourceLine(int line)
        {
            // An asm line with no recorded location throws KeyNotFoundException; TryGetSourceLine
            // is the non-throwing form.
            return this.mapping[line];
        }

        public bool TryGetOutputLine(ITextLocation location, out string file, out int line)
        {
            file = string.Empty;
            // The reverse lookup scans every entry. When several asm lines share the location, the
            // first one in dictionary enumeration order is returned, and file is always empty.
            if (mapping.ContainsValue(location))
            {
                line = mapping.First(o => o.Value == location).Key;
                return true;
            }
            else
            {
                line = -1;
                return false;
            }
        }

        public bool TryGetOutputLine(int qcLine, int qcColumn, out string file, out int line)
        {
            file = string.Empty;
            // Matches only on the location's start line, with the column inside StartCol..EndCol.
            // For example, qcLine 5 with column 7 matches an entry spanning 5:3 to 5:10 but not
            // one spanning 5:8 to 5:12.
            var kvp = mapping.FirstOrDefault(o => o.Value.StartLine == qcLine && o.Value.StartCol <= qcColumn && o.Value.EndCol >= qcColumn);
            // With no match, FirstOrDefault yields the default pair (key 0, null value), which is
            // how a miss is detected here.
            if (kvp.Equals(default(KeyValuePair<int, ITextLocation>)))
            {
                line = -1;
                return false;
            }
            else
            {
                line = kvp.Key;
                return true;
            }
        }

        public bool TryGetSourceLine(int line, out ITextLocation location)
        {
            return this.mapping.TryGetValue(line, out location);
        }
    }
}
