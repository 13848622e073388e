/*
 * Records one comparison operator and where it appeared in the source, so later steps can read its
 * type and report at that location.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Elements
{
    internal class CompareOpElement : Model.QCodeElement
    {
        public ConditionalOpType OpType { get; private set; }

        public CompareOpElement(ITextLocation location, ConditionalOpType opType)
        {
            this.OpType = opType;
            this.Location = location;
        }
    }
}
