/*
 * Fallback checker that classifies every keyword as ID, whatever Body is set to.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    internal class DefaultSectionKeywordChecker : ISectionKeywordChecker
    {
        public IMaskRom Body { get; set; }

        public KeywordType GetKeywordType(string keyword)
        {
            return KeywordType.ID;
        }
    }
}
