/*
 * Reads the reset switch setting and its pin. Visit handles the switch before the explicit pin
 * statement. When the switch value is valid but no pin token was written, Reset picks a
 * reset-capable pin itself. It searches from the end of the capability list, and if no free pin is
 * found among the candidates it examines, it reports an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    class Visitor_Reset : OptionPinItemVisitor
    {
        public Visitor_Reset(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[] 
            { 
                Tokens_Reset.Switch,
                Tokens_Reset.Pin,
            });
        }

        public override void Visit()
        {
            Visit(Reset, Tokens_Reset.Switch);
            ResetPin();
        }
        void Reset(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Accepts "PULL-HIGH" or "P" and "floating" or "F", case-insensitively. The raw
                // text is stored as written, not in a normalized form.
                if (Regex.IsMatch(value, "^((PULL\\-HIGH)|P)$|^((floating)|F)$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.Reset = value;
                    // Automatic selection happens only when the section has no explicit reset pin
                    // statement.
                    if (!Service.Contains(Tokens_Reset.Pin))
                    {
                        IList<IoPin> pins = ParseInfo.IoPinManager.GetPinsByCapability(IOPinUsedType.Reset);
                        if (pins.Count > 0)                        
                        {
                            // At most two candidates are examined, starting from the end of the
                            // list. The first one whose current usage is None is claimed as Reset.
                            // For example, with pins A, B and C where C is in use and B is free, B
                            // is chosen. If both C and B are in use, A is never tried and the
                            // error below is reported.
                            for (int i = 0; i < 2 && pins.Count > 0; i++)
                            {
                                IoPin pin = pins.Last();
                                Dictionary<string, object> v;
                                IOPinUsedType type = ParseInfo.IoPinManager.GetPin(pin, out v);
                                if (type == IOPinUsedType.None)
                                {
                                    ParseInfo.IoPinManager.SetPin(pin, IOPinUsedType.Reset, false);
                                    return;
                                }
                                // Removing the used pin makes the next Last() return the pin
                                // before it.
                                pins.Remove(pin);
                            }
                        }
                        // Reached when the capability list is empty or when both examined pins
                        // were already in use.
                        Owner.Error(208, stmt);                        
                    }                    
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        void ResetPin()
        {
            SetPin(Tokens_Reset.Pin, IOPinUsedType.Reset);
        }
    }
}
