/*
 * Checks the NY9T reset option and reserves a pin for it when the value is accepted.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using System.Collections.Generic;
using System.Text.RegularExpressions;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY9T
{
    class Visitor_Reset : OptionItemVisitor
    {
        public Visitor_Reset(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            Service.TokenTable.AddRange(new string[]
            {
                Tokens_Reset.Switch,
            });
        }

        public override void Visit()
        {
            Visit(Reset, Tokens_Reset.Switch);
        }

        private void Reset(CodeVariableAssignStatement stmt)
        {
            string val;
            if (GetValue(stmt, out val))
            {
                // Accepts, ignoring case, PULL-HIGH or P with an optional ":" followed by W or S,
                // with spaces or tabs allowed around them, or else floating or f. For example, "p
                // : s" passes.
                if (Regex.IsMatch(val, "^((^((PULL-HIGH)|P)[ \t]*([ \t]*:[ \t]*(W|S))?)$)|(^((floating)|f)$)", RegexOptions.IgnoreCase))
                {
                    // A pin able to serve as RESERVE is looked up and marked used, and the raw
                    // text is then stored as the option.
                    var pin = PinManager.GetPinByCapability(IOPinUsedType.RESERVE);
                    PinManager.SetPin(pin, IOPinUsedType.RESERVE);

                    ParseInfo.Options.Reset = val;

                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
