/*
 * Static helpers over the parse tree and the token stream. One reads a channel number from the
 * first argument of a function call. The other two scan left or right from an index, past
 * hidden-channel tokens, to the nearest ordinary token, and return it only if it has the requested
 * type.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Syntax.Parser;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    internal static class SyntaxTreeUtility
    {
        public static int GetChannelFromPlayCmd(QCodeParser.Cmd_func_callContext context)
        {
            // Only the first argument is examined. ANTLR's cmd_arg(0) gives null when the call has
            // no arguments, and the result is then -1.
            var args = context.cmd_arg(0);
            if (args != null)
            {
                if (args.cmd_arg_token() != null)
                {
                    var chCmd = args.cmd_arg_token();
                    if (chCmd.CH() != null)
                    {
                        // A CH token such as CH12 or ch12 yields 12, ignoring case. If no digits
                        // match or they do not parse as an int, the code falls through to the
                        // numeric check.
                        var m = Regex.Match(chCmd.GetText(), @"ch(\d+)", RegexOptions.IgnoreCase);
                        if (m.Success)
                        {
                            int findChannel;
                            if (int.TryParse(m.Groups[1].Value, out findChannel))
                            {
                                return findChannel;
                            }
                        }
                    }
                }
                // A plain number argument is parsed from the argument's whole text, so a sign is
                // included and -2 gives -2.
                if (args.signed_number() != null)
                {
                    int findChannel;
                    if (int.TryParse(args.GetText(), out findChannel))
                    {
                        return findChannel;
                    }
                }
            }
            // -1 means no channel could be read, for example when the first argument is of another
            // kind.
            return -1;
        }

        /// <summary>
        /// 指定した位置から通常トークンが見つかるまで前に移動し、それが指定したトークンタイプならそれを返し、違ったらnullを返す
        /// </summary>
        public static IToken SearchNormalTokenLeft(BufferedTokenStream Tokens, int tokenIndex, int tokenType)
        {
            IToken token;
            //CHANNELS(HIDDEN)トークンにはTypeがWS,InlineComment,LineCommentしかないため、それらのTypeで判別することが出来ない
            //NormalなトークンのみがChannelプロパティで0をもっているのでそれで判定する
            do
            {
                // The start token is checked first. Every index reached must lie within the
                // buffered tokens, because BufferedTokenStream.Get throws outside that range.
                token = Tokens.Get(tokenIndex--);//tokenIndexは変化させて良いのでデクリメント
            } while (token != null && token.Channel != TokenConstants.DefaultChannel);

            if (token == null)
                return null;
            // A nearest ordinary token of another type gives null just as no token would, so
            // callers cannot tell those two cases apart.
            if (token.Type == tokenType)
                return token;
            return null;
        }

        /// <summary>
        /// 指定した位置から通常トークンが見つかるまで後ろに移動し、それが指定したトークンタイプならそれを返し、違ったらnullを返す
        /// </summary>
        public static IToken SearchNormalTokenRight(BufferedTokenStream Tokens, int tokenIndex, int tokenType)
        {
            IToken token;
            //CHANNELS(HIDDEN)トークンにはTypeがWS,InlineComment,LineCommentしかないため、それらのTypeで判別することが出来ない
            //NormalなトークンのみがChannelプロパティで0をもっているのでそれで判定する
            do
            {
                // Mirrors the left search. The EOF token is on the default channel, so a rightward
                // scan ends there at the latest.
                token = Tokens.Get(tokenIndex++);//tokenIndexは変化させて良いのでインクリメント
            } while (token != null && token.Channel != TokenConstants.DefaultChannel);

            if (token == null)
                return null;
            if (token.Type == tokenType)
                return token;
            return null;
        }
    }
}
