/*
 * Rewrites I/O option assignments according to a setting. For each key=value option the setting
 * may request a change; an empty replacement removes the option with one separating comma, while
 * any other replacement overwrites only the value tokens.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    class IoSettingTransform : SyntaxTransformRule
    {
        private IIoSettingTransformSetting setting;

        public IoSettingTransform(IIoSettingTransformSetting setting)
        {
            this.setting = setting;
        }

        public override void EnterIo_option_assign(QCodeParser.Io_option_assignContext context)
        {
            if (context.io_option_assign_key().ID() == null)
                return;

            var key   = context.io_option_assign_key().ID().GetText();
            var value = context.io_option_assign_value().GetText();
            string replaceValue;

            // A false result leaves the option as written.
            if (setting.ChangePinSetting(key, value, out replaceValue))
            {
                if (string.IsNullOrEmpty(replaceValue))
                    this.RemoveContextAndComma(context);
                else
                    ReplaceOptionValue(context, replaceValue);
            }
        }

        private void RemoveContextAndComma(QCodeParser.Io_option_assignContext context)
        {
            // Skips hidden-channel tokens to reach the first default-channel token after the
            // option.
            var idx = context.Stop.TokenIndex + 1;
            IToken t, v;
            do
            {
                v = Tokens.Get(idx++);
                t = v;
            } while (v.Channel != QCodeLexer.DefaultTokenChannel);

            // With a comma after it, the option, the comma and the hidden tokens following the
            // comma are deleted, so removing a from "a=1, b=2" leaves "b=2".
            if (t.Type == QCodeParser.COMMA)
            {
                int stopTokenIndex = t.TokenIndex;

                var right = Tokens.GetHiddenTokensToRight(t.TokenIndex);

                if (right != null && right.Count > 0)
                    stopTokenIndex = right[right.Count - 1].TokenIndex;

                Rewriter.Delete(context.Start.TokenIndex, stopTokenIndex);
            }
            else
            {
                // No comma after it means a last entry, so the preceding default-channel token is
                // checked instead. If it is a comma, deletion starts at the first hidden token
                // before that comma, so removing b from "a=1, b=2" leaves "a=1".
                idx = context.Start.TokenIndex - 1;
                do
                {
                    v = Tokens.Get(idx--);
                    t = v;
                } while (v.Channel != QCodeLexer.DefaultTokenChannel);

                if (t.Type == QCodeParser.COMMA)
                {
                    int startTokenIndex = t.TokenIndex;

                    var left = Tokens.GetHiddenTokensToLeft(t.TokenIndex);

                    if (left != null && left.Count > 0)
                        startTokenIndex = left[0].TokenIndex;

                    Rewriter.Delete(startTokenIndex, context.Stop.TokenIndex);
                }
                else
                    Rewriter.Delete(context.Start.TokenIndex, context.Stop.TokenIndex);
            }
        }

        private void ReplaceOptionValue(QCodeParser.Io_option_assignContext context, string replaceValue)
        {
            // Only the value tokens change; the key and the assignment sign stay.
            Rewriter.Replace(context.io_option_assign_value().Start.TokenIndex,
                context.io_option_assign_value().Stop.TokenIndex,
                replaceValue);
        }
    }
}
