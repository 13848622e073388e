/*
 * Parses the IR option statements into ParseInfo.Options.IR and assigns IR pins through the pin
 * manager. Visit handles Mode first, because the pin handlers reject their statement unless Mode
 * has already set the TX or RX flag. Mode itself picks default pins only when no explicit pin
 * statement is present. The remaining handlers validate bit count, CRC, carrier frequency and
 * active level; FREQ, Carrier and Carry are alternate keys that are refused when CarrierFREQ or
 * Active is also present.
 */
using System;
using System.Linq;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    internal class Visitor_IR : VisitorBase_IR
    {
        public Visitor_IR(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new[]
            {
                Tokens_IR.Bit,
                Tokens_IR.CRC,
                Tokens_IR.Carry,
                Tokens_IR.Carrier,
                Tokens_IR.Active,
                Tokens_IR.FREQ,
                Tokens_IR.CarrierFREQ,
                Tokens_IR.Mode,
                Tokens_IR.RX_Pin,
                Tokens_IR.TX_Pin
            });
        }

        public override void Visit()
        {
            // The order matters: TX_Pin and RX_Pin read the TX/RX flags that Mode sets, so moving
            // Mode later would make every explicit pin statement fail with the mode-not-set error.
            Visit(Mode, Tokens_IR.Mode);
            Visit(TX_Pin, Tokens_IR.TX_Pin);
            Visit(RX_Pin, Tokens_IR.RX_Pin);
            Visit(Bit, Tokens_IR.Bit);
            Visit(CRC, Tokens_IR.CRC);
            Visit(CarrierFREQ, Tokens_IR.CarrierFREQ);
            Visit(FREQ, Tokens_IR.FREQ);
            Visit(Active, Tokens_IR.Active);
            Visit(Carrier, Tokens_IR.Carrier);
            Visit(Carry, Tokens_IR.Carry);
        }

        private void Mode(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // TX, RX and TX_RX are tried in this order, and only TX_RX sets both flags. An
                // unmatched value is reported and ends the method before any default pin is
                // chosen.
                if (TX(value))
                {
                    ParseInfo.Options.IR.TX = true;
                }
                else if (RX(value))
                {
                    ParseInfo.Options.IR.RX = true;
                }
                else if (TX_RX(value))
                {
                    ParseInfo.Options.IR.TX = true;
                    ParseInfo.Options.IR.RX = true;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }

                // Default TX Pin
                if (ParseInfo.Options.IR.TX && !Service.Contains(Tokens_IR.TX_Pin))
                {
                    var pins = ParseInfo.IoPinManager.GetPinsByCapability(IOPinUsedType.IR_TX);
                    if (pins.Count > 0)
                    {
                        var pin = pins.Last();
                        if (!SetPin(pin, IOPinUsedType.IR_TX))
                        {
                            ERROR_IR_TX_PIN_NOT_SET(stmt);
                        }
                    }
                    else
                    {
                        ERROR_IR_TX_PIN_NOT_SET(stmt);
                    }
                }

                // Default RX Pin
                if (ParseInfo.Options.IR.RX)
                {
                    // RX cannot be combined with an IR serial-control mode. In TX_RX mode the
                    // default TX pin above has already been reserved before this error returns.
                    if (ParseInfo.SerialControl.Modes == Core.SerialControlMode.Ir)
                    {
                        ERROR_IR_RX_CAN_NOT_USE_WITH_IR_TRIGGER(stmt);
                        return;
                    }

                    if (!Service.Contains(Tokens_IR.RX_Pin))
                    {
                        // The default RX pin must be IR_RX-capable and have Feet equal to 1; among
                        // those, the last in the list is taken.
                        var pins = ParseInfo.IoPinManager.GetPinsByCapability(IOPinUsedType.IR_RX);
                        if (pins.Any(p => p.Feet == 1))
                        {
                            // Last(predicate) throws if no IR_RX-capable pin has Feet equal to 1,
                            // so the check above requires at least one such pin.
                            var pin = pins.Last(p => p.Feet == 1);
                            if (!SetPin(pin, IOPinUsedType.IR_RX))
                            {
                                ERROR_IR_RX_PIN_NOT_SET(stmt);
                            }
                        }
                        else
                        {
                            ERROR_IR_RX_PIN_NOT_SET(stmt);
                        }
                    }
                }

            }
        }

        private void RX_Pin(CodeVariableAssignStatement stmt)
        {
            // An explicit RX pin is only accepted after Mode has enabled RX; otherwise the
            // statement is reported and no pin is reserved.
            if (!ParseInfo.Options.IR.RX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }
            SetPin(stmt, IOPinUsedType.IR_RX, stmt.Name);
        }

        private void TX_Pin(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.IR.TX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }
            SetPin(stmt, IOPinUsedType.IR_TX, stmt.Name);
        }

        private void Bit(CodeVariableAssignStatement stmt)
        {
            int value;
            if(GetValue(stmt, out value))
            {
                // The mode-not-set error is reported but does not stop the method, so a valid bit
                // count is still stored.
                if (!ParseInfo.Options.IR.Enable) ERROR_IR_MODE_IS_NOT_SET(stmt);
                // Only 4, 8, 12 and 16 are stored; 10, for example, reaches the invalid-value
                // error.
                switch (value)
                {
                    case 4:
                    case 8:
                    case 12:
                    case 16:
                        ParseInfo.Options.IR.Bit = value;
                        return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void CarrierFREQ(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.IR.Enable) ERROR_IR_MODE_IS_NOT_SET(stmt);
                // Two carrier frequencies are recognized and stored in hertz as 38500 or 55500;
                // anything else is invalid.
                if (IsMatch(value, "38.5[ \t]*k"))
                {
                    ParseInfo.Options.IR.CarrierFreq = 38500;
                    return;
                }
                if (IsMatch(value, "55.5[ \t]*k"))
                {
                    ParseInfo.Options.IR.CarrierFreq = 55500;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void FREQ(CodeVariableAssignStatement stmt)
        {
            // FREQ is an alternate key for the carrier frequency. It is refused when CarrierFREQ
            // is also present and otherwise parsed exactly as CarrierFREQ.
            if (Service.Contains(Tokens_IR.CarrierFREQ))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            CarrierFREQ(stmt);
        }

        private void CRC(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value)) return;
            if (!ParseInfo.Options.IR.Enable) ERROR_IR_MODE_IS_NOT_SET(stmt);

            // Disable is stored as CRC value 1, alongside the numeric choices 2, 4 and 8. For
            // example, "4" stores 4, while "3" or any non-numeric text other than Disable is
            // invalid.
            if(IsMatch(value, "Disable"))
            {
                ParseInfo.Options.IR.CRC = 1;
                return;
            }

            int crcValue;
            if(int.TryParse(value, out crcValue))
            {
                switch (crcValue)
                {
                    case 2:
                    case 4:
                    case 8:
                        ParseInfo.Options.IR.CRC = crcValue;
                        return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void Carry(CodeVariableAssignStatement stmt)
        {
            // Carry is refused whenever an Active statement exists, so Active wins when both are
            // given; otherwise Carry accepts the same High/Low values as Active.
            if (Service.Contains(Tokens_IR.Active))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            string value;
            if (!GetValue(stmt, out value)) return;
            if (!ParseInfo.Options.IR.Enable) ERROR_IR_MODE_IS_NOT_SET(stmt);

            if (IsMatch(value, "High"))
            {
                ParseInfo.Options.IR.Active = ShutDownLevelType.Active_High;
                return;
            }
            if (IsMatch(value, "Low"))
            {
                ParseInfo.Options.IR.Active = ShutDownLevelType.Active_Low;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void Carrier(CodeVariableAssignStatement stmt)
        {
            // Carrier is another alternate key for Active; it is refused when Active is present
            // and otherwise handled by Active itself.
            if (Service.Contains(Tokens_IR.Active))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            Active(stmt);
        }

        private void Active(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.IR.Enable) ERROR_IR_MODE_IS_NOT_SET(stmt);

                // High and Low map to the two ShutDownLevelType values; the mode-not-set error
                // above does not prevent storing them.
                if (IsMatch(value, "High"))
                {
                    ParseInfo.Options.IR.Active = ShutDownLevelType.Active_High;
                    return;
                }
                if (IsMatch(value, "Low"))
                {
                    ParseInfo.Options.IR.Active = ShutDownLevelType.Active_Low;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
