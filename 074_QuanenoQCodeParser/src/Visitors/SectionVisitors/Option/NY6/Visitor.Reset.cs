/*
 * Handles the reset pin switch. A pull-high or floating setting stores the text and claims the
 * chip's reset-capable pin, unless that pin already has a usage.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6
{
    class Visitor_Reset : OptionItemVisitor
    {
        public Visitor_Reset(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[] {
                Tokens_Reset.Switch
            });
        }

        public override void Visit()
        {
            Reset();
        }

        private void Reset()
        {
            CodeVariableAssignStatement stmt;
            string strValue;

            if (!GetValue(Tokens_Reset.Switch, out stmt, out strValue))
                return;
            // Accepts, ignoring case, exactly "PULL-HIGH", "P", "floating" or "F". The matched
            // text is stored as written, so "p" and "Pull-High" are saved differently.
            if (Regex.IsMatch(strValue, @"^((PULL\-HIGH)|P)$|^((floating)|F)$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Reset = strValue;
                IoPin pin = ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.Reset);
                Dictionary<string, object> setting;
                // GetPin returns the pin's current usage. Any usage other than None means another
                // option has already taken the pin.
                if (ParseInfo.IoPinManager.GetPin(pin, out setting) != IOPinUsedType.None)
                    Owner.ERROR_PIN_HAS_USED(stmt, pin);
                else
                    ParseInfo.IoPinManager.SetPin(pin, IOPinUsedType.Reset, false);
            }
            else
                ERROR_INVALID_VALUE(stmt);
        }
    }
}
