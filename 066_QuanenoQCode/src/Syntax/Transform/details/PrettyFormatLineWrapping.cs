/*
 * Aligns and wraps the commands of each path. The first command's column, raised to at least 8,
 * becomes the indent for the rest of that path. Each later command, switch target or
 * conditional-target command that already begins a line gets its leading whitespace replaced by
 * that indent. One whose column, less the shift from earlier breaks, exceeds maxLength gets a new
 * line plus the indent inserted before it.
 */
using System;
using System.Linq;

using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details {
    using IToken = Antlr4.Runtime.IToken;

    class PrettyFormatLineWrapping : SyntaxTransformRule {
        /// <summary>
        /// This is how far the current source line has shifted left through breaks inserted on it,
        /// so later columns on that line are measured from the new break.
        /// </summary>
        int alreadySubstract = 0;

        int indent = 0;

        int maxLength;

        public PrettyFormatLineWrapping(int maxLength) {
            this.maxLength = maxLength;
        }

        public override void EnterPath(
            [NotNull] QCodeParser.PathContext context) {
            // The reset makes each path take its indent from its own first command, and makes the
            // first WrappingLine call in it set that indent.
            indent = 0;
            alreadySubstract = 0;

            foreach (var cmd in context.cmd()) {
                WrappingLine(cmd.Start);

                var cmdFunc = cmd as QCodeParser.Cmd_funcContext;
                if (cmdFunc?.cmd_switch() != null) {
                    foreach (var target in cmdFunc.cmd_switch().switch_path_list().ID()) {
                        WrappingLine(target.Symbol);
                    }
                }

                var cmdConditional = cmd as QCodeParser.Cmd_conditionalContext;
                if (cmdConditional != null) {
                    foreach (var condTarget in cmdConditional.cond_target()) {
                        NewLineForConditionalTarget(condTarget);
                    }
                }
            }
        }

        void NewLineForConditionalTarget(QCodeParser.Cond_targetContext context) {
            var cmdList = context as QCodeParser.Cond_target_cmdsContext;
            // Only the command-list form of a conditional target holds commands to align; any
            // other form is left alone.
            if (cmdList == null) 
                return;
            foreach (var cmd in cmdList.cmd()) {
                WrappingLine(cmd.Start);
            }
        }

        /// <summary>
        /// Walks left over the run of channel-3 tokens directly before the token. If that run is
        /// empty, lastPos returns to the token's own index and nothing is deleted. Example: token
        /// 10 with tokens 8 and 9 on channel 3 deletes 8..9.
        /// </summary>
        void RemoveWhiteSpaceBeforeToken(IToken token) {
            var lastPos = token.TokenIndex;
            IToken t;
            do {
                lastPos--;
                t = Tokens.Get(lastPos);
            } while (t != null && t.Channel == 3);

            lastPos++;
            if (token.TokenIndex == lastPos)
                return;

            Rewriter.Delete(lastPos, token.TokenIndex - 1);
        }

        /// <summary>
        /// The walk skips hidden tokens other than type 75 and stops at the first default-channel
        /// or type-75 token. It returns that token only if its type is 42.
        /// </summary>
        IToken SearchCommaLeftWithoutNewLine(IToken startToken) {
            var lastPos = startToken.TokenIndex;

            IToken hidden;
            do {
                lastPos--;
                hidden = Tokens.Get(lastPos);
            } while (hidden.Channel != Lexer.DefaultTokenChannel && hidden.Type != 75);

            if (hidden.Type == 42) {
                return hidden;
            }
            return null;
        }

        /// <summary>
        /// The result is true when at least one channel-2 token lies directly left of the index.
        /// </summary>
        bool ThereAreAnyNewLineBeforeToken(int tokenIndex) {
            var hidden = Tokens.GetHiddenTokensToLeft(tokenIndex, 2);
            if (hidden != null && hidden.Count > 0) {
                return true;
            }
            return false;
        }

        void WrappingLine(IToken startToken) {
            // Example: a first command at column 3 gets 5 spaces and sets indent 8, while one at
            // column 12 is left as it is and sets indent 12.
            if (indent == 0) {
                indent = Math.Max(startToken.Column, 8);
                if (startToken.Column < indent) {
                    Rewriter.InsertBefore(startToken, new string(' ', indent - startToken.Column));
                }
                return;
            }

            var commaToken = SearchCommaLeftWithoutNewLine(startToken);
            // If a type-42 token before the command begins its own line, that token is aligned
            // instead of the command.
            if(commaToken != null && ThereAreAnyNewLineBeforeToken(commaToken.TokenIndex))
                startToken = commaToken;

            if (ThereAreAnyNewLineBeforeToken(startToken.TokenIndex)) {
                // A token that already starts a line begins a fresh line, so no earlier shift
                // applies to it.
                alreadySubstract = 0;
                RemoveWhiteSpaceBeforeToken(startToken);
                Rewriter.InsertBefore(startToken, new string(' ', indent));
                return;
            }

            // Example with maxLength 80 and indent 8: a token at column 85 breaks and sets the
            // shift to 77. A token at column 150 then measures 73 and stays, while one at column
            // 170 measures 93, breaks, and sets the shift to 162.
            if (startToken.Column - alreadySubstract > maxLength) {
                RemoveWhiteSpaceBeforeToken(startToken);
                Rewriter.InsertBefore(startToken, Environment.NewLine + new string(' ', indent));
                alreadySubstract = startToken.Column - indent;
            }
        }
    }
}
