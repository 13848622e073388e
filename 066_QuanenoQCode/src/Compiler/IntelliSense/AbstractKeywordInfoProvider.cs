/*
 * Base class for keyword providers. It holds the current mask ROM body, starting from the UNKNOWN
 * one, and raises BodyChanged whenever SetBody replaces the body so that subclasses can react.
 * Subclasses supply EnterSection, and GetKeywordType here returns ID for every word.
 */
using System;

using Quaneno.QCode.Compiler.IntelliSense.Keywords;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IntelliSense
{
    internal abstract class AbstractKeywordInfoProvider : IKeywordInfoProvider
    {
        protected IMaskRom Body { get; private set; } =MaskRomManager.GetBody(MaskRomId.UNKNOWN);

        public abstract SectionId EnterSection(string sectionName);

        protected event EventHandler BodyChanged;
        public void SetBody(string body)
        {
            Body = MaskRomManager.GetBody(body);
            // Raised after the new body is stored, so handlers see the updated value.
            BodyChanged?.Invoke(this, new EventArgs());
        }

        private ISectionKeywordChecker currentChecker = new DefaultSectionKeywordChecker();

        public KeywordType GetKeywordType(string word)
        {
            return KeywordType.ID;
        }

        public KeywordType GetOptionValueType(string optionKey, string optionValue)
        {
            // Only a checker that implements IOptionKeywordChecker classifies option values; any
            // other checker gives ID.
            if (currentChecker is IOptionKeywordChecker)
                return (currentChecker as IOptionKeywordChecker).GetOptionValueType(optionKey, optionValue);
            return KeywordType.ID;
        }
    }
}
