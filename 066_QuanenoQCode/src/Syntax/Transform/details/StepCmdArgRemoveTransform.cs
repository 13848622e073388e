/*
 * Lets an injected setting delete chosen arguments from a command call. On entering a call it
 * classifies each argument into a CmdArgType and passes that list, with itself as callback, to the
 * setting. The setting may then call RemoveAt for an argument to drop. RemoveAt keeps the argument
 * list well formed by deleting the argument together with one adjacent comma and the
 * hidden-channel tokens (comments, newlines) around it. The call's argument contexts are held in
 * fields only so the callback can reach them.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    /// <summary>
    /// 指定參數之下，判斷移除過時的參數。例如，透過參數內容決定哪些不再需要的參數被移除
    /// </summary>
    internal class StepCmdArgRemoveTransform : SyntaxTransformRule, IRemoveCmdArgGoldenFinger
    {
        private const int HiddenChannel = 3;

        /// <summary>
        /// Reused for every call: cleared and refilled by LoadArgTypeList, so its contents describe
        /// only the call being visited.
        /// </summary>
        private List<CmdArgType> argList = new List<CmdArgType>();
        private Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_argContext[] currentArgs;
        private Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_func_callContext currentFuncContext;
        private IRemoveCmdArgSetting setting;

        public StepCmdArgRemoveTransform(IRemoveCmdArgSetting setting)
        {
            this.setting = setting;
        }

        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            currentArgs = context.cmd_arg();
            // A call without arguments has nothing to remove, so the setting is not consulted.
            if (currentArgs == null || currentArgs.Length == 0) return;

            currentFuncContext = context;
            string cmdName = context.ID().GetText();
            LoadArgTypeList(currentArgs);
            // Any RemoveAt the setting makes during this call indexes into currentArgs, so it must
            // happen before the next call replaces that field.
            setting.ModifyCmdArg(cmdName, argList, this);
        }

        void IRemoveCmdArgGoldenFinger.RemoveAt(int argIndex)
        {
            var arg = currentArgs[argIndex];
            if (argIndex > 0)
            {
                //嘗試往前移除逗號
                int commaIndex = arg.Start.TokenIndex - 1;
                // Walk left from the argument past each token off the default channel, to reach
                // the nearest real token, which is expected to be the separating comma.
                IToken prevToken;
                while ((prevToken = Tokens.Get(commaIndex)).Channel != Lexer.DefaultTokenChannel) commaIndex--;

                // If the preceding real token is not a comma, the argument stays and nothing is
                // deleted.
                if (prevToken.Type != QCodeLexer.COMMA)
                {
                    return;
                }
                // Deleting from the comma through the argument's last token removes ", arg" as one
                // unit. For example, f(a, b, c) at index 2 becomes f(a, b).
                Rewriter.Delete(prevToken, arg.Stop);
                var hidden = Tokens.GetHiddenTokensToRight(arg.Stop.TokenIndex, HiddenChannel);
                if (hidden != null && hidden.Count > 0)
                {
                    //把 Comment 和 NewLine 移除
                    Rewriter.Delete(hidden[0], hidden[hidden.Count - 1]);
                }
                hidden = Tokens.GetHiddenTokensToLeft(prevToken.TokenIndex, HiddenChannel);
                if (hidden != null && hidden.Count > 0)
                {
                    Rewriter.Delete(hidden[0], hidden[hidden.Count - 1]);
                }
                return;
            }
            else
            {
                // The first argument has no comma before it, so the comma after it is removed
                // instead.
                // A colon right after the first token (a register pair) keeps the special case
                // below; otherwise the comma is looked for after the whole argument.
                int commaIndex = arg.Start.TokenIndex + 1;
                IToken nextToken;
                while ((nextToken = Tokens.Get(commaIndex)).Channel != Lexer.DefaultTokenChannel) commaIndex++;
                // nextToken is first the real token right after the argument's first token. Only
                // when that is not a colon does the search restart after the argument's last
                // token.
                if (nextToken.Type != QCodeLexer.COLON)
                {
                    commaIndex = arg.Stop.TokenIndex + 1;
                    while ((nextToken = Tokens.Get(commaIndex)).Channel != Lexer.DefaultTokenChannel) commaIndex++;
                }
                // The first argument is deleted with its trailing comma, so f(a, b) at index 0
                // becomes f(b). If the token found is a colon instead, the call's whole quoted
                // span from LQUOTE to RQUOTE is deleted. If it is neither, nothing changes.
                if (nextToken.Type == QCodeLexer.COMMA)
                {
                    Rewriter.Delete(arg.Start, nextToken);
                    var hidden = Tokens.GetHiddenTokensToRight(nextToken.TokenIndex, HiddenChannel);
                    if (hidden != null && hidden.Count > 0)
                    {
                        //把 Comment 和 NewLine 移除
                        Rewriter.Delete(hidden[0], hidden[hidden.Count - 1]);
                    }
                    // Hidden tokens left of the argument are dropped as well, so no leading
                    // comment or whitespace stays before the new first argument.
                    hidden = Tokens.GetHiddenTokensToLeft(arg.Start.TokenIndex, HiddenChannel);
                    if (hidden != null && hidden.Count > 0)
                    {
                        Rewriter.Delete(hidden[0], hidden[hidden.Count - 1]);
                    }
                    return;
                }
                else if (nextToken.Type == QCodeLexer.COLON)
                {
                    //特殊情況：若這個參數後面接的是冒號，則移除整段引號內的內容。
                    Rewriter.Delete(currentFuncContext.LQUOTE().Symbol, currentFuncContext.RQUOTE().Symbol);
                }
            }
        }

        /// <summary>
        /// Register arguments are checked first and report ID. A token argument is classed by
        /// whether it holds CH, ALIAS or HZ/KHZ/MHZ. A token matching none of these falls through
        /// to the signed-number test, and anything else is Unknown.
        /// </summary>
        private CmdArgType ConvertArgContextToEnum(QCodeParser.Cmd_argContext item)
        {
            if (item.cmd_arg_register() != null) return CmdArgType.ID;
            else if (item.cmd_arg_token() != null)
            {
                var tokenArg = item.cmd_arg_token();
                if (tokenArg.CH() != null) return CmdArgType.CH;
                else if (tokenArg.ALIAS() != null) return CmdArgType.Alias;
                else if (tokenArg.HZ() != null || tokenArg.KHZ() != null || tokenArg.MHZ() != null) return CmdArgType.Frequency;
            }
            if (item.signed_number() != null) return CmdArgType.Number;
            return CmdArgType.Unknown;
        }

        /// <summary>
        /// Refills argList in argument order, so argList[i] describes currentArgs[i] and the
        /// indexes given to RemoveAt line up with it.
        /// </summary>
        private void LoadArgTypeList(QCodeParser.Cmd_argContext[] args)
        {
            argList.Clear();
            foreach (var item in args)
            {
                argList.Add(ConvertArgContextToEnum(item));
            }
        }
    }
}
