/*
 * Handles the comparator and comparator-counter settings and stores each in ParseInfo.Options.
 * Visit passes each registered token to its handler. Enabling the comparator also claims the
 * chip's power-detect and fraction pins through PinManager, and reports a pin conflict when either
 * pin is not among the candidate pins.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6
{
    class Visitor_Comparator : OptionPinItemVisitor
    {
        public Visitor_Comparator(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[] { 
                    Tokens_Comparator.Comparator,
                    Tokens_Comparator.Counter
                }
            );
        }

        public override void Visit()
        {
            Visit(Comparator, Tokens_Comparator.Comparator);
            Visit(Counter, Tokens_Comparator.Counter);
        }

        private void Comparator(CodeVariableAssignStatement stmt)
        {
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            // The chip check runs before the value is matched, so on a chip without comparator
            // hardware even "Disable" is reported as an invalid property.
            if (!ParseInfo.CurrentChip.Supports(HardwareFunction.Comparator))
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }
            else if (IsMatch(strValue, "Enable"))
            {
                ParseInfo.Options.Comparator = true;
                // The candidate pins are those PinManager returns for the P17, P16, P32 and P33
                // usage types plus None. Each capability pin below is assigned only if it is in
                // this list; otherwise a pin-in-use error names it.
                List<IoPin> pins =  PinManager.GetPins(IOPinUsedType.P17,
                                          IOPinUsedType.P16,
                                          IOPinUsedType.P32,
                                          IOPinUsedType.P33,
                                          IOPinUsedType.None);
                //configure VolDech 
                IoPin pin = PinManager.GetPinByCapability(IOPinUsedType.DevicePowerDetect);
                // The flag is already true at this point, so a conflict is reported but the
                // comparator stays enabled.
                if (pins.Contains(pin))
                    PinManager.SetPin(pin, IOPinUsedType.DevicePowerDetect, false);
                else
                    Owner.ERROR_PIN_HAS_USED(stmt, pin);
                //configure Fraction 
                pin = PinManager.GetPinByCapability(IOPinUsedType.C_Fraction);
                if (pins.Contains(pin))
                    PinManager.SetPin(pin, IOPinUsedType.C_Fraction, false);
                else
                    Owner.ERROR_PIN_HAS_USED(stmt, pin);
            }
            else if (IsMatch(strValue, "Disable"))
                ParseInfo.Options.Comparator = false;
            else
                ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// The counter is independent of the comparator: there is no chip check, and its value is
        /// stored even when the comparator is disabled.
        /// </summary>
        private void Counter(CodeVariableAssignStatement stmt)
        {
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            else if (IsMatch(strValue, "Enable"))
                ParseInfo.Options.ComparatorCounter = true;
            else if (IsMatch(strValue, "Disable"))
                ParseInfo.Options.ComparatorCounter = false;
            else
                ERROR_INVALID_VALUE(stmt); 
        }
    }
}
