/*
 * Parses the infrared options into ParseInfo.Options.IR and claims the IR pins. Visit handles Mode
 * first because RX_Pin rejects its statement unless Mode has already set IR.RX. Mode also reads
 * the serial-control mode and checks whether an RX pin token is present. Receive mode therefore
 * cannot be combined with the IR-trigger serial input, and it needs a pin. FREQ is an alias of
 * CarrierFREQ, and Carrier and Carry are aliases of Active; each alias is reported as an invalid
 * value when the main token also appears.
 */
using System;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6
{
    class Visitor_IR : VisitorBase_IR
    {
        public Visitor_IR(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[] {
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

        public override void Visit()
        {
            // Mode must run before RX_Pin, which tests IR.RX. CarrierFREQ runs before FREQ, and
            // Active runs before Carrier and Carry.
            Visit(Mode, Tokens_IR.Mode);
            Visit(RX_Pin, Tokens_IR.RX_Pin);
            Visit(Bit, Tokens_IR.Bit);
            Visit(CRC, Tokens_IR.CRC);
            Visit(CarrierFreq, Tokens_IR.CarrierFREQ);
            Visit(FREQ, Tokens_IR.FREQ);
            Visit(Active, Tokens_IR.Active);
            Visit(Carrier, Tokens_IR.Carrier);
            Visit(Carry, Tokens_IR.Carry);
        }
        #region MyRegion

        private void Mode(CodeVariableAssignStatement stmt)
        {
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            // The mode words only add flags, and "TX_RX" sets both. Nothing is cleared here, so a
            // flag set earlier stays set.
            if (TX(strValue))
                ParseInfo.Options.IR.TX = true;
            else if (RX(strValue))
                ParseInfo.Options.IR.RX = true;
            else if (TX_RX(strValue))
            {
                ParseInfo.Options.IR.TX = true;
                ParseInfo.Options.IR.RX = true;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            // The pin with the IR_TX capability is claimed through the SetPin overload that
            // returns false when the pin cannot be taken.
            if (ParseInfo.Options.IR.TX)
            {
                IoPin pin = ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.IR_TX);
                if (!SetPin(pin, IOPinUsedType.IR_TX))
                    ERROR_IR_TX_PIN_HAS_USED(stmt);
            }
            if (ParseInfo.Options.IR.RX)
            {
                // Receive mode is refused when the serial-control RX option chose IR_TRIGGER.
                // Otherwise the section must also contain the RX pin token, which RX_Pin assigns
                // later.
                if (ParseInfo.SerialControl.Modes == Core.SerialControlMode.Ir)
                    ERROR_IR_RX_CAN_NOT_USE_WITH_IR_TRIGGER(stmt);
                else if (!Service.Contains(Tokens_IR.RX_Pin))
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
            SetPin(stmt, IOPinUsedType.IR_RX, Tokens_IR.RX_Pin);
        }
        private void Bit(CodeVariableAssignStatement stmt)
        {
            int i;
            if (!GetValue(stmt, out i))
                return;
            // The mode error is reported but parsing continues, so the bit count is still checked
            // and stored.
            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);
            // Only 4, 8, 12 and 16 are accepted; a value such as 10 gives an invalid-value error.
            switch (i)
            {
                case 4:
                case 8:
                case 12:
                case 16:
                    ParseInfo.Options.IR.Bit = i;
                    break;
                default:
                    ERROR_INVALID_VALUE(stmt);
                    break;
            }
        }
        private void FREQ(CodeVariableAssignStatement stmt)
        {
            // When both spellings appear, FREQ is rejected and the value already stored from
            // CarrierFREQ stays in effect.
            if (Service.Contains(Tokens_IR.CarrierFREQ))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            CarrierFreq(stmt);
        }
        private void CarrierFreq(CodeVariableAssignStatement stmt)
        {
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);
            // Only two frequencies are recognised: "38.5k", with optional blanks before the k,
            // stores 38500, and "55.5 k" stores 55500.
            if (IsMatch(strValue, "38.5[ \t]*k"))
                ParseInfo.Options.IR.CarrierFreq = 38500;
            else if (IsMatch(strValue, "55.5[ \t]*k"))
                ParseInfo.Options.IR.CarrierFreq = 55500;
            else
                ERROR_INVALID_VALUE(stmt);
        }
        private void CRC(CodeVariableAssignStatement stmt)
        {
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);
            // "Disable" is stored as 1. The numbers 2, 4 and 8 are stored unchanged; any other
            // number or text is invalid.
            if (IsMatch(strValue, "Disable"))
                ParseInfo.Options.IR.CRC = 1;
            else
            {
                int i;
                if (int.TryParse(strValue, out i))
                {
                    switch (i)
                    {
                        case 2:
                        case 4:
                        case 8:
                            ParseInfo.Options.IR.CRC = i;
                            break;
                        default:
                            ERROR_INVALID_VALUE(stmt);
                            break;
                    }
                }
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Carry(CodeVariableAssignStatement stmt)
        {
            // Carry uses the same High/Low mapping as Active and is rejected when Active itself is
            // present.
            if (Service.Contains(Tokens_IR.Active))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);
            if (IsMatch(strValue, "High"))
                ParseInfo.Options.IR.Active = ShutDownLevelType.Active_High;
            else if (IsMatch(strValue, "Low"))
                ParseInfo.Options.IR.Active = ShutDownLevelType.Active_Low;
            else
                ERROR_INVALID_VALUE(stmt);
        }
        /// <summary>
        /// Carrier passes the statement to Active unless Active is present, in which case the alias
        /// is reported as invalid.
        /// </summary>
        private void Carrier(CodeVariableAssignStatement stmt)
        {
            if (Service.Contains(Tokens_IR.Active))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            Active(stmt);
        }
        private void Active(CodeVariableAssignStatement stmt)
        {
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);
            if (IsMatch(strValue, "High"))
                ParseInfo.Options.IR.Active = ShutDownLevelType.Active_High;
            else if (IsMatch(strValue, "Low"))
                ParseInfo.Options.IR.Active = ShutDownLevelType.Active_Low;
            else
                ERROR_INVALID_VALUE(stmt);
        }
        #endregion
    }
}
