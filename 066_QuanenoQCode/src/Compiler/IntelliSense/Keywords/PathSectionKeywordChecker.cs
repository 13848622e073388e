/*
 * Classifies path-section keywords by trying number, channel, declaration-name and command
 * checkers in that order. It returns the first match, or ID if none matches.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    internal class PathSectionKeywordChecker : ISectionKeywordChecker
    {
        private List<ITokenTypeChecker> checkers = new List<ITokenTypeChecker>();

        private DeclarationNameTokenChecker declarationChecker = new DeclarationNameTokenChecker();

        public PathSectionKeywordChecker()
        {
            checkers.Add(new NumberTokenChecker());
            // The channel list is empty, so channel text is never recognised here and falls
            // through to the later checkers.
            checkers.Add(new ChannelTokenChecker(new Channel[0]));
            checkers.Add(declarationChecker);
            checkers.Add(new CommandTokenChecker());
        }

        /// <summary>
        /// Only the declaration checker receives the body, since it needs the body to decide on
        /// SPECIAL_NAME.
        /// </summary>
        public IMaskRom Body
        {
            get { return declarationChecker.Body; }
            set { declarationChecker.Body = value; }
        }

        public KeywordType GetKeywordType(string keyword)
        {
            foreach(var checker in checkers)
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
