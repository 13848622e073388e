/*
 * Reads the debounce-related option statements for NY9T chips and stores them in the parse
 * options. The constructor adds the three option tokens to the owner's shared token table. Visit
 * later hands each matching statement to its handler, and a token with no statement is skipped.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using System.Collections.Generic;
using Quaneno.QCode.Parser.Converter;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY9T
{
    class Visitor_Debounce : OptionItemVisitor
    {
        public Visitor_Debounce(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            Service.TokenTable.AddRange(new string[]
            {
                Tokens_Debounce.PowerOnTrigger,
                Tokens_Debounce.Debounce,
                Tokens_Debounce.ShortDebounce,
            });
        }

        public override void Visit()
        {
            Visit(PowerOnTrigger, Tokens_Debounce.PowerOnTrigger);
            Visit(Debounce, Tokens_Debounce.Debounce);
            Visit(ShortDebounce, Tokens_Debounce.ShortDebounce);
        }

        /// <summary>
        /// Accepts a time that TimeConverter turns into milliseconds from 1 to 1000 inclusive. The
        /// cast drops any fraction, so a converted 2.5 is stored as 2. A failed conversion or an
        /// out-of-range value reports an invalid value.
        /// </summary>
        private void Debounce(CodeVariableAssignStatement stmt)
        {
            string val;
            if (GetValue(stmt, out val))
            {
                float ms;
                if (TimeConverter.ConvertToMS(val, out ms)
                    && ms >= 1 && ms <= 1000)
                {
                    ParseInfo.Options.Debounce = (int)ms;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void PowerOnTrigger(CodeVariableAssignStatement stmt)
        {
            string val;
            if (GetValue(stmt, out val))
            {
                // Matching is whole-string and case-insensitive, so "enable" passes but "Enabled"
                // does not.
                if (IsMatch(val, "Enable"))
                {
                    ParseInfo.Options.PowerOnTrigger = true;
                    return;
                }
                else if (IsMatch(val, "Disable"))
                {
                    ParseInfo.Options.PowerOnTrigger = false;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void ShortDebounce(CodeVariableAssignStatement stmt)
        {
            string val;
            if (GetValue(stmt, out val))
            {
                // Stored as written, with no check on its content.
                ParseInfo.Options.ShortDebounce.Content = val;
            }
        }


    }
}
