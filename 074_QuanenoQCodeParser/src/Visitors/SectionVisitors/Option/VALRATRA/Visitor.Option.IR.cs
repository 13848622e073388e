/*
 * Reads the IR option items into ParseInfo.Options.IR and reserves the IR pins. Each handler is
 * passed to the base Visit together with its token. Mode runs first because it sets the TX/RX
 * flags that RX_Pin requires and reserves the transmit pin and the default receive pin. FREQ,
 * Carrier and Carry duplicate CarrierFREQ or Active. FREQ is rejected when CarrierFREQ is also
 * present, and Carrier and Carry are rejected when Active is present. The format handlers report
 * ERROR_IR_MODE_IS_NOT_SET when IR.Enable is false, but they still validate and store the value.
 */
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core;
using Quaneno.CodeDom.QCode;
using System.Collections.Generic;
using Quaneno.Core;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.VALRATRA
{
    // PROCESS IR ITEMS
    internal class Visitor_IR : VisitorBase_IR
    {
        public Visitor_IR(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[]{
                Tokens_IR.Bit,
                Tokens_IR.CRC,
                Tokens_IR.Carry,
                Tokens_IR.Carrier,
                Tokens_IR.Active,
                Tokens_IR.FREQ,
                Tokens_IR.CarrierFREQ,
                Tokens_IR.Mode,
                Tokens_IR.RX_Pin,

            });
        }
        /// <summary>
        /// Holds the default receive pin for each chip series, used by Mode when RX is on and no
        /// RX_Pin item is given. A series missing from this table makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<ChipSeries, IoPin> RXPin { get; } = new Dictionary<ChipSeries, IoPin>() {
            {ChipSeries.BA45F406,new IoPin(MicronPort.PC,1)},
            {ChipSeries.BA45F46X,new IoPin(MicronPort.PE,1)},
            {ChipSeries.BA45F56X,new IoPin(MicronPort.PG,1)},
        };
        public override void Visit()
        {
            // Mode must precede RX_Pin, since RX_Pin rejects its item unless Mode has already set
            // IR.RX.
            Visit(Mode, Tokens_IR.Mode);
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
            if (!GetValue(stmt, out value))
                return;

            // TX_RX sets both flags. The later pin steps test the flags rather than the matched
            // text, so they behave the same for a combined mode.
            if (TX(value))
                ParseInfo.Options.IR.TX = true;
            else if (RX(value))
                ParseInfo.Options.IR.RX = true;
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

            if (ParseInfo.Options.IR.TX)
            {
                // Picks a pin that can serve as IR_TX; if SetPin cannot reserve it, the transmit
                // pin is reported as already used.
                var pin = ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.IR_TX);
                if (!SetPin(pin, IOPinUsedType.IR_TX))
                    ERROR_IR_TX_PIN_HAS_USED(stmt);
            }
            if (ParseInfo.Options.IR.RX)
            {

                // IR receive cannot be combined with serial control in IR mode, so this returns
                // before any receive pin is reserved. Otherwise the chip's default receive pin
                // from RXPin is reserved only when no RX_Pin item will supply one.
                if (ParseInfo.SerialControl.Modes == Core.SerialControlMode.Ir)
                {
                    ERROR_IR_RX_CAN_NOT_USE_WITH_IR_TRIGGER(stmt);
                    return;
                }
                else if (!Service.Contains(Tokens_IR.RX_Pin))
                    if (!SetPin(RXPin[ParseInfo.CurrentChip.Series], IOPinUsedType.IR_RX))
                        ERROR_IR_RX_PIN_NOT_SET(stmt);

            }
        }
        private void RX_Pin(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.IR.RX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }
            // Reserves the pin named by the statement as IR_RX through the base SetPin overload
            // that takes the token.
            SetPin(stmt, IOPinUsedType.IR_RX, Tokens_IR.RX_Pin);
        }
        private void Bit(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // The mode error does not stop processing; a valid bit count is still stored.
                if (!ParseInfo.Options.IR.Enable)
                    ERROR_IR_MODE_IS_NOT_SET(stmt);
                // Accepts 4, 8, 12 or 16 bits; for example, 10 is rejected.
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
                if (!ParseInfo.Options.IR.Enable)
                    ERROR_IR_MODE_IS_NOT_SET(stmt);

                // For example, "38.5 k" matches the first pattern and stores 38500 Hz; any text
                // matching neither pattern is rejected.
                if (IsMatch(value, "38.5[ \t]*k"))
                    ParseInfo.Options.IR.CarrierFreq = 38500;
                else if (IsMatch(value, "55.5[ \t]*k"))
                    ParseInfo.Options.IR.CarrierFreq = 55500;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        private void FREQ(CodeVariableAssignStatement stmt)
        {
            // If both spellings are given, FREQ is reported invalid and the value from CarrierFREQ
            // stays.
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
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.IR.Enable)
                    ERROR_IR_MODE_IS_NOT_SET(stmt);
                // "Disable" is stored as the code 1. The numbers 2, 4 and 8 are stored as given,
                // while "3" and non-numeric text such as "abc" reach the error.
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.IR.CRC = 1;
                    return;
                }
                else
                {
                    int crc_value;
                    if (int.TryParse(value, out crc_value))
                    {
                        switch (crc_value)
                        {
                            case 2:
                            case 4:
                            case 8:
                                ParseInfo.Options.IR.CRC = crc_value;
                                return;
                        }
                    }
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }


        private void Carry(CodeVariableAssignStatement stmt)
        {
            // Active takes precedence; the remaining body repeats Active's High/Low handling.
            if (Service.Contains(Tokens_IR.Active))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            string value;
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.IR.Enable)
                    ERROR_IR_MODE_IS_NOT_SET(stmt);

                if (IsMatch(value, "High"))
                    ParseInfo.Options.IR.Active = ShutDownLevelType.Active_High;
                else if (IsMatch(value, "Low"))
                    ParseInfo.Options.IR.Active = ShutDownLevelType.Active_Low;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Carrier(CodeVariableAssignStatement stmt)
        {
            // Carrier is an alternate name for Active and is rejected when Active is also present.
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
                if (!ParseInfo.Options.IR.Enable)
                    ERROR_IR_MODE_IS_NOT_SET(stmt);

                // "High" and "Low" map to the two ShutDownLevelType levels; any other text is
                // reported as invalid.
                if (IsMatch(value, "High"))
                    ParseInfo.Options.IR.Active = ShutDownLevelType.Active_High;
                else if (IsMatch(value, "Low"))
                    ParseInfo.Options.IR.Active = ShutDownLevelType.Active_Low;
                else
                    ERROR_INVALID_VALUE(stmt);
            }

        }

    }
}
