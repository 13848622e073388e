using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Maps a generated assembly line number to the source location it came from.
    /// </summary>
    class CodegenLineNumberMapping : ICodegenLineNumberMapping
    {
        #region ICodegenLineNumberMapping 멤버

        public ILineNumberMapping AsMapping()
        {
            return new AsmLineNumberMapping(mapping);
        }

        public void Set(int asmLineNumber, Quaneno.Core.ITextLocation qcLocation)
        {
            // Setting a line that is already mapped replaces its earlier location.
            mapping[asmLineNumber] = qcLocation;
        }
        public bool TryGet(int asmLineNumber, out Quaneno.Core.ITextLocation location)
        {
            // This returns false for a line that was never set.
            return mapping.TryGetValue(asmLineNumber, out location);
        }

        #endregion

        Dictionary<int, ITextLocation> mapping = new Dictionary<int, ITextLocation>();
    }
}
