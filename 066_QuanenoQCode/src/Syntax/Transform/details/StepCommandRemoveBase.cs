/*
 * Shared base for the command-removal passes. As the tree is walked, each command's Enter handler
 * reports through CheckContext whether that command should go. Consecutive flagged commands merge
 * into one token span, and a kept command or the end of a path closes the span and queues it. The
 * queued spans are rewritten only at ExitFile: they are deleted or turned into comments depending
 * on setting.CommentMode. Subclasses override the Enter handlers to supply real decisions; the
 * defaults here report "keep".
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    internal abstract class StepCommandRemoveBase : SyntaxTransformRule
    {
        private const int HiddenChannel = 3;

        private ContextSpan currentScanSpan = null;

        /// <summary>
        /// Closed spans in source order, applied only after the whole file has been visited.
        /// </summary>
        private List<ContextSpan> contextSpanNeedRemove = new List<ContextSpan>();

        protected IRemoveCmdSetting setting = null;

        public StepCommandRemoveBase(IRemoveCmdSetting setting)
        {
            this.setting = setting;
        }

        /// <summary>
        /// Every command kind reports "keep" by default, which flushes any open span, so subclasses
        /// override only the kinds they can judge.
        /// </summary>
        public override void EnterCmd_1khz([NotNull] QCodeParser.Cmd_1khzContext context)
        {
            CheckContext(false, context.Start, context.Stop);
        }

        public override void EnterCmd_assign([NotNull] QCodeParser.Cmd_assignContext context)
        {
            CheckContext(false, context.Start, context.Stop);
        }

        public override void EnterCmd_assign_expr([NotNull] QCodeParser.Cmd_assign_exprContext context)
        {
            CheckContext(false, context.Start, context.Stop);
        }

        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            CheckContext(false, context.Start, context.Stop);
        }

        public override void EnterCmd_simple_play([NotNull] QCodeParser.Cmd_simple_playContext context)
        {
            CheckContext(false, context.Start, context.Stop);
        }

        public override void EnterCmd_strange_tempo([NotNull] QCodeParser.Cmd_strange_tempoContext context)
        {
            CheckContext(false, context.Start, context.Stop);
        }

        public override void EnterCmd_switch([NotNull] QCodeParser.Cmd_switchContext context)
        {
            CheckContext(false, context.Start, context.Stop);
        }

        public override void EnterCmd_var_unary([NotNull] QCodeParser.Cmd_var_unaryContext context)
        {
            CheckContext(false, context.Start, context.Stop);
        }

        public override void EnterCmd_var_unary2([NotNull] QCodeParser.Cmd_var_unary2Context context)
        {
            CheckContext(false, context.Start, context.Stop);
        }

        public override void ExitFile([NotNull] QCodeParser.FileContext context)
        {
            foreach (var span in contextSpanNeedRemove)
            {
                if (setting.CommentMode)
                {
                    RemoveCmdByComment(span.Start, span.Stop);
                }
                else
                {
                    RemoveCmd(span.Start, span.Stop);
                }
            }
        }

        public override void ExitPath([NotNull] QCodeParser.PathContext context)
        {
            CleanupOnExitPath();
        }

        /// <summary>
        /// true starts a span at start or stretches the open one to stop, and false closes the open
        /// span. For commands A (remove), B (remove), C (keep), the calls give one span from
        /// A.Start to B.Stop, queued when C is reported.
        /// </summary>
        protected void CheckContext(bool needRemove, IToken start, IToken stop)
        {
            if (needRemove)
            {
                if (currentScanSpan == null)
                {
                    currentScanSpan = new ContextSpan(start, stop);
                }
                else
                {
                    currentScanSpan.Stop = stop;
                }
            }
            else
            {
                if (currentScanSpan != null)
                {
                    contextSpanNeedRemove.Add(currentScanSpan);
                    currentScanSpan = null;
                }
            }
        }

        /// <summary>
        /// Flushes an open span at a scope end, so it is not joined with flagged commands in the
        /// next scope.
        /// </summary>
        protected void CleanupOnExitPath()
        {
            if (currentScanSpan != null)
            {
                contextSpanNeedRemove.Add(currentScanSpan);
                currentScanSpan = null;
            }
        }

        private void RemoveCmd(IToken start, IToken stop)
        {
            var commaToken = SyntaxTreeUtility.SearchNormalTokenLeft(Tokens, start.TokenIndex - 1, QCodeLexer.COMMA);
            if (commaToken != null)
            {
                //為避免移除後兩個逗號相連，判斷那個指令是第一個，則會往前移除逗號，否則就往後
                Rewriter.Delete(commaToken, stop);
                return;
            }
            // With no comma before it, the span opens the list, so the comma after it goes
            // instead, along with the hidden tokens after that comma. For example, "a, b, c"
            // without a becomes "b, c".
            commaToken = SyntaxTreeUtility.SearchNormalTokenRight(Tokens, stop.TokenIndex + 1, QCodeLexer.COMMA);
            if (commaToken != null)
            {
                Rewriter.Delete(start, commaToken);
                var hiddenList = Tokens.GetHiddenTokensToRight(commaToken.TokenIndex, HiddenChannel);
                if (hiddenList != null)
                {
                    foreach (var token in hiddenList)
                        Rewriter.Delete(token);
                }

                return;
            }
            // With no comma on either side, the span alone is deleted.
            Rewriter.Delete(start, stop);
        }

        /// <summary>
        /// Comments a span out rather than deleting it, by inserting ";" ahead of it and removing
        /// newlines so the commented text stays on one line. Where a separating comma exists, it is
        /// drawn into the comment along with the span.
        /// </summary>
        private void RemoveCmdByComment(IToken start, IToken stop)
        {
            var commaTokenPrev = SyntaxTreeUtility.SearchNormalTokenLeft(Tokens, start.TokenIndex - 1, QCodeLexer.COMMA);
            var commaTokenNext = SyntaxTreeUtility.SearchNormalTokenRight(Tokens, stop.TokenIndex + 1, QCodeLexer.COMMA);
            var closeBlockTokenNext = SyntaxTreeUtility.SearchNormalTokenRight(Tokens, stop.TokenIndex + 1, QCodeLexer.RBRACE);
            if (commaTokenPrev == null)
            {
                // The span opens the list and a comma follows it. That comma joins the comment,
                // and a newline after it puts the next command on a fresh line.
                if (commaTokenNext != null)
                {
                    //檢查指令中途的ln，直接刪除，因為後續會把;塞到指令入口，將整段指令註解掉。
                    RemoveInnerNewLine(stop, commaTokenNext);
                    Rewriter.InsertAfter(commaTokenNext, Environment.NewLine);
                    Rewriter.InsertBefore(start, ";");
                }
                else if (closeBlockTokenNext != null)
                {
                    // The span is the last command before a closing brace. The brace is moved in
                    // front of the comment as "} ;" and deleted from its place, so the block still
                    // closes. Newlines are then put before what follows the brace.
                    Rewriter.InsertBefore(start, "} ;");
                    Rewriter.Delete(closeBlockTokenNext);
                    commaTokenNext = SyntaxTreeUtility.SearchNormalTokenRight(Tokens, closeBlockTokenNext.TokenIndex + 1, QCodeLexer.COMMA);
                    if (commaTokenNext != null)
                    {
                        Rewriter.InsertBefore(commaTokenNext, Environment.NewLine);
                    }
                    var rblockToken = SyntaxTreeUtility.SearchNormalTokenRight(Tokens, closeBlockTokenNext.TokenIndex + 1, 44);
                    if (rblockToken != null)
                    {
                        Rewriter.InsertBefore(rblockToken, Environment.NewLine);
                    }
                }
                else
                {
                    // A command with neither a comma nor a brace after it is simply prefixed.
                    Rewriter.InsertBefore(start, ";");
                }
            }
            else
            {
                // With a preceding comma, the comment starts at that comma and the newlines
                // between it and the span are removed. A newline is put before the following
                // comma, so the next command stays outside the comment.
                Rewriter.InsertBefore(commaTokenPrev, ";");
                RemoveInnerNewLine(commaTokenPrev, start);
                if (commaTokenNext != null)
                {
                    Rewriter.InsertBefore(commaTokenNext, Environment.NewLine);
                }
            }
            // Newlines inside the span itself are removed in every case.
            RemoveInnerNewLine(start, stop);
        }

        /// <summary>
        /// Scans token indexes from start up to, but not including, stop, deleting each NL token
        /// and the hidden-channel tokens right after it.
        /// </summary>
        private void RemoveInnerNewLine(IToken start, IToken stop)
        {
            for (int commaPrevIndex = start.TokenIndex; commaPrevIndex < stop.TokenIndex; commaPrevIndex++)
            {
                var token = Tokens.Get(commaPrevIndex);
                if (token.Type == QCodeLexer.NL)
                {
                    //將內部的ln刪除
                    Rewriter.Delete(commaPrevIndex);
                    var hiddenList = Tokens.GetHiddenTokensToRight(commaPrevIndex, HiddenChannel);
                    if (hiddenList != null && hiddenList.Count > 0)
                    {
                        //將空白和註解一起刪除
                        var hidden = hiddenList[0];
                        var hiddenEnd = hiddenList[hiddenList.Count - 1];
                        Rewriter.Delete(hidden, hiddenEnd);
                    }
                }
            }
        }

        /// <summary>
        /// Token range of one run of flagged commands. Stop is mutable so CheckContext can extend
        /// the run.
        /// </summary>
        private class ContextSpan
        {
            public IToken Start;
            public IToken Stop;

            public ContextSpan(IToken start, IToken stop)
            {
                this.Start = start;
                this.Stop = stop;
            }
        }
    }
}
