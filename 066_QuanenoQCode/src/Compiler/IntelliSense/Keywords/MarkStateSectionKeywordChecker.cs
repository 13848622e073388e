/*
 * Classifies keywords in mark-state sections with the declaration-name checker alone. A label
 * ending in a colon becomes NAME or SPECIAL_NAME, and anything else becomes ID.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    class MarkStateSectionKeywordChecker : ISectionKeywordChecker
    {
        private List<ITokenTypeChecker> checkers = new List<ITokenTypeChecker>();

        private DeclarationNameTokenChecker declarationChecker = new DeclarationNameTokenChecker();

        public MarkStateSectionKeywordChecker()
        {
            checkers.Add(declarationChecker);
        }

        /// <summary>
        /// Forwards to the declaration checker, whose SPECIAL_NAME decision depends on whether the
        /// body supports the path type.
        /// </summary>
        public IMaskRom Body
        {
            get { return declarationChecker.Body; }
            set { declarationChecker.Body = value; }
        }

        public KeywordType GetKeywordType(string keyword)
        {
            foreach (var checker in checkers)
            {
                KeywordType type;
                if (checker.TryCheck(keyword, out type))
                {
                    return type;
                }
            }
            return KeywordType.ID;
        }
    }
}
