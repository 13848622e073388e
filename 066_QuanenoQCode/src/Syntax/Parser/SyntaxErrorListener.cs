/*
 * Turns ANTLR parser syntax errors into error reports and prefers specific error ids over the
 * parser's raw message. On each error it builds the pattern table once, then tries the patterns in
 * order. A pattern applies when its optional parser-state check passes and its token checks match
 * the tokens ending at the offending one, which are gathered backwards past hidden-channel tokens.
 * The first match reports its id at one chosen token and stops. After any such report, errors that
 * match no pattern are no longer reported.
 */
using Antlr4.Runtime;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax.Parser
{
    using IToken = Antlr4.Runtime.IToken;

    internal class SyntaxErrorListener : BaseErrorListener
    {
        /// <summary>
        /// The collector is used only through an OnceErrorCollectDecorator wrapped around it.
        /// tokenStream is what the listener walks back through from the offending token.
        /// </summary>
        public SyntaxErrorListener(IErrorCollect ec, CommonTokenStream tokenStream)
        {
            this.ec = new OnceErrorCollectDecorator(ec);
            this.tokenStream = tokenStream;
        }

        public override void SyntaxError(TextWriter output,
            IRecognizer recognizer,
            IToken offendingSymbol,
            int line, int charPositionInLine,
            string msg, RecognitionException e)
        {
            // The recognizer is cast to an ANTLR Parser, so attaching this listener to a lexer
            // would throw InvalidCastException on the first error.
            var parser = (Antlr4.Runtime.Parser)recognizer;
            CreateFriendlyMessageCollection();
            if (ReportFriendlyMessage(offendingSymbol, parser))
            {
                alreadyReportFriendlyMessage = true;
                return;
            }

            // The flag is set on the first friendly report and never cleared, so from then on only
            // errors that match a pattern are reported.
            if (!alreadyReportFriendlyMessage)
            {
                var location = new Location(line, charPositionInLine, line, charPositionInLine);
                this.ec.Add(location, QCodeErrorId.PARSE_ERROR_WITH_REASON, msg);
            }
        }

        /// <summary>
        /// The table is built on the first error and then reused for every later error.
        /// </summary>
        private void CreateFriendlyMessageCollection()
        {
            if (this.friendlyMessagePatternCollection != null)
                return;

            // This check matches by token text rather than type: the whole text must be '['
            // followed by one or more word or whitespace characters and then ']'.
            var lbraceCheck = new TextPattern(new Regex(@"^\[[\w\s]+\]$"));
            var wordCheck = new TypePattern(42);
            var numCheck = new TypePattern(38);
            var op_divCheck = new TypePattern(44);
            var func_exit_ntrinsics_Check = new TypePattern(69);
            var func_entrinsics_rparenCheck = new TypePattern(68);
            var func_rparenCheck = new TypePattern(70);
            var amdCheck = new TypePattern(48);
            // -1 is the ANTLR end-of-file token type.
            var eofCheck = new TypePattern(-1);
            var lineSepCheck = new TypePattern(75);
            var anyCheck = new AnyTokenPattern();
            var queryCheck = new TypePattern(138);
            // Order matters, because ReportFriendlyMessage stops at the first pattern that
            // matches, so earlier entries win when several fit. Each PatternSequential lists
            // tokens from earliest to latest, and its last entry is checked against the offending
            // token itself.
            var friendlyMessagePatternCollection = new FriendlyMessagePattern[]
            {
                new FriendlyMessagePattern()
                {
                    // In a one-token sequence, ErrorTokenIndex 0 points at the offending token.
                    // This entry also applies only when its parser-state pattern agrees.
                    ErrorId = QCodeErrorId.INVALID_SYNTAX_CONDITIONAL,
                    ParserState = new PreviousIsCondTargetNameStatePattern(),
                    ErrorTokenIndex = 0,
                    PatternSequential = new ITokenPattern[]
                    {
                        TAnyOf(45, 69)
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.INVALID_SYNTAX_CONDITIONAL,
                    ParserState = new CurrentInCondTargetStatePattern(),
                    ErrorTokenIndex = 0,
                    PatternSequential = new ITokenPattern[]
                    {
                        TNot(TAnyOf(67, 38))
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_WITH_EXTRA_COMMA,
                    ErrorTokenIndex = 1,
                    PatternSequential = new ITokenPattern[]
                    {
                     wordCheck,wordCheck
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_WITH_EXTRA_COMMA,
                    ErrorTokenIndex = 0,
                    PatternSequential = new ITokenPattern[]
                    {
                    wordCheck,lbraceCheck
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_WITH_EXTRA_COMMA,
                    ErrorTokenIndex = 0,
                    PatternSequential = new ITokenPattern[]
                    {
                        wordCheck, numCheck, op_divCheck
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_WITH_EXTRA_COMMA,
                    ParserState = new PreviousIsPathNamePattern(),
                    ErrorTokenIndex = 1,
                    PatternSequential = new ITokenPattern[]
                    {
                        op_divCheck,wordCheck
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_UNEXPECTED_AND,
                    ParserState = new CurrentInCmdStatePattern(),
                    ErrorTokenIndex = 0,
                    PatternSequential = new ITokenPattern[]
                    {
                        amdCheck
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_EMPTY_ARGS,
                    ParserState = new CurrentInCmdFuncCallStatePattern(),
                    ErrorTokenIndex = 0,
                    PatternSequential = new ITokenPattern[]
                    {
                        func_exit_ntrinsics_Check,
                        func_rparenCheck
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_WITH_EXTRA_COMMA,
                    ErrorTokenIndex = 0,
                    PatternSequential = new ITokenPattern[]
                    {
                        wordCheck,
                        func_entrinsics_rparenCheck
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_UNEXPECTED_TOKEN,
                    ErrorTokenIndex = 0,
                    PatternSequential = new ITokenPattern[]
                    {
                        anyCheck,lineSepCheck
                    }
                },
                 new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_UNEXPECTED_TOKEN,
                    ErrorTokenIndex = 0,
                    PatternSequential = new ITokenPattern[]
                    {
                         queryCheck
                    }
                },
                new FriendlyMessagePattern()
                {
                    ErrorId = QCodeErrorId.PARSE_ERROR_AT_EOF,
                    PatternSequential = new ITokenPattern[]
                    {
                        anyCheck,
                        eofCheck
                    },
                    ErrorTokenIndex = 0
                }
            };

            this.friendlyMessagePatternCollection = friendlyMessagePatternCollection;
        }

        private ITextLocation CreateLocation(IToken token)
        {
            // The end column is one past the token's last character. A token at column 4 spanning
            // StartIndex 10 to StopIndex 12 is 3 characters long and gives end column 7. Both ends
            // lie on the token's own line.
            var endColumn = token.Column + token.StopIndex - token.StartIndex + 1;
            return new Location(token.Line, token.Column, token.Line, endColumn);
        }

        private IToken GetErrorToken(List<IToken> cachedTokenList, FriendlyMessagePattern pattern)
        {
            // The pattern sits at the tail of the cached list. With 3 cached tokens and a 2-token
            // pattern, ErrorTokenIndex 0 picks entry 1, and ErrorTokenIndex 1 picks entry 2, the
            // offending token.
            var target = cachedTokenList.Count - pattern.PatternSequential.Length + pattern.ErrorTokenIndex;
            return cachedTokenList[target];
        }

        /// <summary>
        /// Steps back over the run of hidden-channel tokens directly left of tokenIndex and returns
        /// the token just before that run. It returns null when nothing lies to the left.
        /// </summary>
        private IToken GetPreviousToken(int tokenIndex)
        {
            // The call can return null when there are no hidden tokens to the left, hence both
            // checks.
            var hidden = this.tokenStream.GetHiddenTokensToLeft(tokenIndex);
            if (hidden != null)
            {
                if (hidden.Any())
                {
                    tokenIndex = hidden[0].TokenIndex;
                }
            }

            if (tokenIndex > 0)
            {
                return this.tokenStream.Get(tokenIndex - 1);
            }

            return null;
        }

        /// <summary>
        /// Prepends earlier tokens until the list holds length entries. It returns false when the
        /// stream start comes first, so a pattern longer than the available history cannot match.
        /// </summary>
        private bool LoadBackwardTokens(List<IToken> backwardTokens, int length)
        {
            while (backwardTokens.Count < length)
            {
                var token = GetPreviousToken(backwardTokens[0].TokenIndex);
                if (token == null)
                    return false;
                backwardTokens.Insert(0, token);
            }

            return true;
        }

        /// <summary>
        /// A pattern without a ParserState applies in any parser state.
        /// </summary>
        private bool ParserStateMatch(ParserStatePattern statePattern, Antlr4.Runtime.Parser parser)
        {
            if (statePattern == null)
                return true;
            return statePattern.IsMatch(parser);
        }

        private bool ReportFriendlyMessage(IToken offendingSymbol, Antlr4.Runtime.Parser parser)
        {
            // One list is shared by all patterns and only grows, so tokens fetched for a long
            // pattern are reused by later ones. The offending token always stays last.
            var cachedTokenList = new List<IToken>();
            cachedTokenList.Add(offendingSymbol);
            foreach (var pattern in this.friendlyMessagePatternCollection)
            {
                // The state check runs first, so token history is loaded only for patterns whose
                // state applies.
                if (!this.ParserStateMatch(pattern.ParserState, parser))
                    continue;
                if (!LoadBackwardTokens(cachedTokenList, pattern.PatternSequential.Length))
                    continue;
                if (SeqentialMatch(cachedTokenList, pattern.PatternSequential))
                {
                    var loc = CreateLocation(GetErrorToken(cachedTokenList, pattern));
                    // The report carries only the pattern's error id and not the parser's message
                    // text, unlike the fallback in SyntaxError.
                    this.ec.Add(loc, pattern.ErrorId);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares the pattern with the last sequential.Length tokens, position by position, so
        /// earlier tokens loaded for other patterns are ignored.
        /// </summary>
        private bool SeqentialMatch(List<IToken> tokenList, ITokenPattern[] sequential)
        {
            if (tokenList.Count < sequential.Length)
                return false;
            var tokenIndex = tokenList.Count - sequential.Length;
            for (int i = 0; i < sequential.Length; i++)
            {
                var token = tokenList[tokenIndex + i];
                if (!sequential[i].IsMatch(token))
                    return false;
            }

            return true;
        }

        private MultiTypePattern TAnyOf(params int[] tokenTypes)
        {
            return new MultiTypePattern(tokenTypes);
        }

        private NotMatchPattern TNot(ITokenPattern pattern)
        {
            return new NotMatchPattern(pattern);
        }

        /// <summary>
        /// ErrorTokenIndex counts from the first element of PatternSequential and picks whose
        /// location is reported. A null ParserState means no state check is made.
        /// </summary>
        private struct FriendlyMessagePattern
        {
            public QCodeErrorId ErrorId;
            public int ErrorTokenIndex;
            public ParserStatePattern ParserState;
            public ITokenPattern[] PatternSequential;
        }

        private readonly IErrorCollect ec;
        private readonly CommonTokenStream tokenStream;

        private FriendlyMessagePattern[] friendlyMessagePatternCollection;
        /// <summary>
        /// SyntaxError sets this after the first friendly report, and nothing resets it.
        /// </summary>
        private bool alreadyReportFriendlyMessage;
    }
}
