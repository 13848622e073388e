/*
 * Lets a setting rewrite or remove I/O statements in one-dimensional array, two-dimensional array
 * and simple option form. Each enter hook builds a key and a value text from the statement and
 * passes them to ChangeContext. ChangeContext asks the setting, then deletes the whole statement
 * on an empty replacement or rewrites it as "key = replacement".
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class IoStatementTransform : SyntaxTransformRule
    {
        private IIoStatementTransformSetting setting;

        public IoStatementTransform(IIoStatementTransformSetting setting)
        {
            this.setting = setting;
        }

        public override void EnterIo_stmt_array(QCodeParser.Io_stmt_arrayContext context)
        {
            string key = string.Empty;

            if (context.id_or_pin().ID() != null)
                key = context.id_or_pin().ID().GetText();

            // When both an identifier and a pin are present, the pin text wins because it is read
            // second.
            if (context.id_or_pin().PIN() != null)
                key = context.id_or_pin().PIN().GetText();

            var value = context.io_array().GetText();

            ChangeContext(key, value, context);
        }

        public override void EnterIo_stmt_array2D(QCodeParser.Io_stmt_array2DContext context)
        {
            // This form is handled only with an identifier key; pin keys are left as written.
            if (context.id_or_pin().ID() == null)
                return;

            var key = context.id_or_pin().ID().GetText();
            // The two arrays are joined with the star token's text, so the setting sees them as
            // one value.
            var value = context.io_array(0).GetText() + context.STAR().GetText() + context.io_array(1).GetText();

            ChangeContext(key, value, context);
        }

        public override void EnterIo_stmt_simple_option(QCodeParser.Io_stmt_simple_optionContext context)
        {
            if (context.id_or_pin().ID() != null) {
                var key = context.id_or_pin().ID().GetText();
                var value = context.id_or_number().GetText();

                ChangeContext(key, value, context);
            }

        }

        private void ChangeContext(string key, string value, ParserRuleContext context)
        {
            string replaceValue;
            if (setting.ChangeStatement(key, value, out replaceValue))
            {
                // Only the statement's own tokens are deleted; no neighbouring separator is
                // touched.
                if (string.IsNullOrEmpty(replaceValue))
                    Rewriter.Delete(context.Start, context.Stop);
                else
                    Rewriter.Replace(context.Start, context.Stop, string.Format("{0} = {1}", key, replaceValue));
            }
        }
    }
}
