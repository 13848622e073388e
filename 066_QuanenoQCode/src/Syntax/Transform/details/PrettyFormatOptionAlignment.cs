/*
 * Aligns the equals signs within each IO or option section. While the section is walked, each
 * pin-keyed array statement and each option assignment is recorded with its token span, key and
 * value text. At section exit, every recorded entry is rewritten as key, padding and "= value", so
 * all equals signs fall one column past the longest key. The list is then cleared so each section
 * aligns on its own.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    class PrettyFormatOptionAlignment : SyntaxTransformRule {

        private List<OptionData> optionList = new List<OptionData>();

        public override void EnterIo_stmt_array(
                            [NotNull] QCodeParser.Io_stmt_arrayContext context){
            // Array statements keyed by an ID rather than a PIN are not aligned.
            if (context.id_or_pin().PIN() == null)
                return;

            var keyLength = context.id_or_pin().PIN().GetText().Length;
            var key = context.id_or_pin().PIN().GetText();
            var value = Tokens.GetText(context.io_array());
            optionList.Add(new OptionData(context.Start, context.Stop, key, value, keyLength));
        }


        public override void EnterOption_assign(
                            [NotNull] QCodeParser.Option_assignContext context){
            var keyLength = context.ID().GetText().Length;
            var key = context.ID().GetText();
            var value = Tokens.GetText(context.option_assign_value());
            optionList.Add(new OptionData(context.Start, context.Stop, key, value, keyLength));
        }

        public override void ExitIo_section(
                            [NotNull] QCodeParser.Io_sectionContext context){
            ReformatOptionLine();
            optionList.Clear();
        }
        public override void ExitOption_section(
                            [NotNull] QCodeParser.Option_sectionContext context){
            ReformatOptionLine();
            optionList.Clear();
        }

        private void ReformatOptionLine() {
            // With an empty list, maxKeyLength stays 0 and the second loop does nothing.
            var maxKeyLength = 0;
            foreach (var option in optionList) {
                maxKeyLength = Math.Max(maxKeyLength, option.KeyLength);
            }

            foreach (var option in optionList) {
                var rs = new StringBuilder();
                rs.Append(option.Key);
                // Example: keys A and LONG give a maximum of 4, so the lines read "A    = x" and
                // "LONG = y". Any text that stood between key and value is dropped.
                rs.Append(new string(' ', maxKeyLength - option.KeyLength + 1));
                rs.AppendFormat("= {0}", option.Value);
                Rewriter.Replace(option.Start, option.Stop, rs.ToString());
            }
        }

        /// <summary>
        /// Holds the token span to replace together with the key and value text. Both callers set
        /// KeyLength to the key text's length.
        /// </summary>
        class OptionData {
            public string Key;
            public int KeyLength;
            public IToken Start;
            public IToken Stop;
            public string Value;

            public OptionData(IToken start, IToken stop, string key, string value, int keyLength){
                Start = start;
                Stop = stop;
                Key = key;
                Value = value;
                KeyLength = keyLength;
            }
        }
    }
}
