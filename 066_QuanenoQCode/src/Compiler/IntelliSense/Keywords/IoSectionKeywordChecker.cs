/*
 * Partial checker for io sections that also implements IIoKeywordChecker; this part only holds the
 * body property.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    partial class IoSectionKeywordChecker : ISectionKeywordChecker, IIoKeywordChecker
    {
        public IMaskRom Body { get; set; }
    }
}
