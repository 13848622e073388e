/*
 * Rewrites QCode source so that each PlayA or PlayV call is preceded by a StopA or StopV on the
 * same channel. The insertion is skipped when the command just before the play was already that
 * stop on that channel. The tree walk enters function calls in source order. Stop calls record
 * their channel in previousCmd, and play calls compare against it and then clear it. Any other
 * call, or the start of a new path, also clears it. Function names match ignoring case, and all
 * edits are queued on the shared Rewriter.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;

namespace Quaneno.QCode.Syntax.Transform.details
{
    /// <summary>
    /// ・PLAYAのあとにStopAを挿入する
    /// ・STOP_Aのあと直ぐにPLAYAを使ったらStopAを挿入しない
    /// ・PLAYVV・STOP_Vも同様
    /// </summary>
    internal class StepPlayInsertStopTransform : SyntaxTransformRule
    {
        /// <summary>
        /// 連続的に同じチャンネルでStopPlayを呼び出していないかチェックするための
        /// 一つ前の命令の情報を保存する構造体
        /// PlayAの前にあるStopAからここにチャンネル情報が保存される
        /// </summary>
        private enum CmdType { Otherwise, StopA, StopV }
        private struct PreviousCmd
        {
            public CmdType Cmd;
            public string ChannelText;
        }
        /// <summary>
        /// Starts as the default struct, so Cmd is Otherwise (the first enum value) and ChannelText
        /// is null until a stop is saved.
        /// </summary>
        private PreviousCmd previousCmd;

        public StepPlayInsertStopTransform()
            : base() { }

        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            var funcName = context.ID().GetText();

            //check transform start
            if (funcName.Equals("PlayA", StringComparison.OrdinalIgnoreCase))
            {
                // Clearing after the play means two PlayA calls in a row on the same channel each
                // get their own StopA, because only a stop call can set a matching state.
                InsertStopA(context);
                ClearPreviousCmd();
            }
            else if (funcName.Equals("PlayV", StringComparison.OrdinalIgnoreCase))
            {
                InsertStopV(context);
                ClearPreviousCmd();
            }
            else if (funcName.Equals("StopA", StringComparison.OrdinalIgnoreCase))
            {
                SavePreviousCmd(CmdType.StopA, context);
            }
            else if (funcName.Equals("StopV", StringComparison.OrdinalIgnoreCase))
            {
                SavePreviousCmd(CmdType.StopV, context);
            }
            else
            {
                ClearPreviousCmd();//その他の命令が間に入ったら一つ前の命令データを無効化
            }
            //check transform end
        }

        public override void EnterPath([NotNull] QCodeParser.PathContext context)
        {
            ClearPreviousCmd();//PATHが切り替わったら一つ前の命令データを無効化
        }

        private void ClearPreviousCmd()
        {
            previousCmd.Cmd = CmdType.Otherwise;
        }

        /// <summary>
        /// PlayAの直前にStopAを挿入します
        /// </summary>
        private void InsertStopA(QCodeParser.Cmd_func_callContext context)
        {
            var args = context.cmd_arg();
            // PlayA is handled only with at least three arguments, and its channel is read from
            // the second one (index 1). With fewer arguments the call is left unchanged, and the
            // caller still clears the state.
            if (!(args.Length >= 3))
                return;

            // If the second argument is not a plain token, or that token has no CH part, nothing
            // is inserted.
            var chAndFrequency = args[1].cmd_arg_token();
            //チャンネル指定を抽出
            var channelToken = (chAndFrequency != null) ? chAndFrequency.CH() : null;
            if (channelToken != null)
            {
                var channelText = channelToken.GetText();

                //連続呼び出しじゃないかチェックして、連続呼び出しでなかったら挿入
                if (!PreviourCmdMatch(CmdType.StopA, channelText))
                {
                    // Inserted before the call's first token with a trailing separator, so
                    // PlayA(..., ch2, ...) becomes StopA(ch2), PlayA(..., ch2, ...).
                    Rewriter.InsertBefore(context.Start, string.Format("StopA({0}), ", channelText));
                }
            }
        }

        /// <summary>
        /// PlayVの直前にStopVを挿入します
        /// </summary>
        private void InsertStopV(QCodeParser.Cmd_func_callContext context)
        {
            var args = context.cmd_arg();
            if (!(args.Length >= 2))
                return;

            // Unlike PlayA, PlayV carries its channel in the first argument and needs only two
            // arguments.
            var channelToken = (args[0].cmd_arg_token() != null) ? args[0].cmd_arg_token().CH() : null;
            if (channelToken != null)
            {
                var channelText = channelToken.GetText();

                //連続呼び出しじゃないかチェックして、連続呼び出しでなかったら挿入
                if (!PreviourCmdMatch(CmdType.StopV, channelText))
                {
                    Rewriter.InsertBefore(context.Start, string.Format("StopV({0}), ", channelText));
                }
            }
        }

        /// <summary>
        /// StopPlayを連続して呼び出したかを判定する条件を構造体に保存
        /// </summary>
        private void SavePreviousCmd(CmdType cmdType, QCodeParser.Cmd_func_callContext context)
        {
            var args = context.cmd_arg();
            // A stop is remembered only when it has exactly one argument whose token has a CH
            // part. Any other form clears the state instead, so the next play still gets a stop
            // inserted.
            if (args.Length == 1)
            {
                var channelToken = args[0].cmd_arg_token();
                if (channelToken != null && channelToken.CH() != null)
                {
                    previousCmd.Cmd = cmdType;
                    previousCmd.ChannelText = channelToken.CH().GetText();
                    return;
                }
            }
            //else コマンドを認識できない
            ClearPreviousCmd();
        }

        /// <summary>
        /// 一つ前のStopPlay呼び出しが同じチャンネルかチェック
        /// </summary>
        private bool PreviourCmdMatch(CmdType cmd, string channelText)
        {
            // Channels compare ignoring case, so StopA(CH1) followed by a PlayA on ch1 suppresses
            // the insertion. ChannelText is read only when Cmd matches. Cmd becomes StopA or StopV
            // only after SavePreviousCmd has set ChannelText, so it is not null here.
            return (previousCmd.Cmd == cmd) &&
                (previousCmd.ChannelText.Equals(channelText, StringComparison.OrdinalIgnoreCase));
        }
    }
}
