/*
 * Writes assembler text straight to a TextWriter. Plain commands pass through unchanged, EQU
 * aliases get upper-cased names and formatted values, and directives are trimmed and, when they
 * carry a semicolon, split into an instruction column and a comment column.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen
{
    class DefaultRenderBridge: IRenderBridge
    {
        private TextWriter output;

        private static Regex stripSpace = new Regex("[\\t ]+");

        public DefaultRenderBridge(TextWriter output)
        {
            this.output = output;
        }

        public void OutputDirective(string directive)
        {
            outputTextRaw(directive);
        }

        public void OutputAlias(string key, object value)
        {
            // The single value is wrapped into a one-element params array, so convertParams
            // returns it without a leading comma, e.g. ("speed", 10) gives SPEED<tab>EQU<tab>0xA.
            output.WriteLine(key.ToUpperInvariant() + "\tEQU\t" + convertParams(value));
        }

        public void OutputBlankLine()
        {
            output.WriteLine();
        }

        public void Output(string command)
        {
            if (string.IsNullOrEmpty(command))
            {
                return;
            }
            output.WriteLine(command);
        }

        private void outputTextRaw(string t)
        {
            var target = t.Trim();
            if (target.LastIndexOf(';') == -1)
            {
                output.WriteLine(target);
                output.Flush();
                return;
            }

            // Only the first semicolon separates code from comment; later parts are appended
            // without their semicolons, so "MOV A,1 ; set ; x" becomes "<tab>MOV A,1<tab>; set x".
            var ck = target.Split(';');
            var osb = new StringBuilder();
            osb.Append("\t");
            osb.Append(ck[0].Trim());
            osb.Append("\t; ");
            osb.Append(ck[1].Trim());
            for (int i = 2; i < ck.Length; i++)
            {
                osb.Append(ck[i]);
            }
            output.WriteLine(osb.ToString());
            return;
        }

        private string convertParams(params object[] param)
        {
            var buffer = new StringBuilder();

            for (int i = 0; i < param.Length; i++)
            {
                if (param[i] is string)
                {
                    buffer.Append("," + ((string)param[i]).ToUpperInvariant());
                }
                else if (param[i] is int)
                {
                    // Integers print as 0x plus upper-case hex, e.g. 255 becomes 0xFF; a null
                    // value falls through to ToString and throws.
                    buffer.Append(",0x" + ((int)param[i]).ToString("X"));
                }
                else
                {
                    buffer.Append("," + param[i].ToString().ToUpperInvariant());
                }
            }
            return buffer.ToString().Substring(1);
        }
    }
}
