/*
 * Reads the IR options into ParseInfo.Options.IR: a mode choosing transmit, receive or both, a pin
 * for each direction, a bit count, a CRC setting, a carrier frequency and an active level. Visit
 * runs Mode first, so the pin handlers see the TX and RX flags it sets. The pin handlers refuse
 * their pin when the matching flag is off, and the other settings report a mode-not-set error when
 * IR.Enable is off. Two pairs share one parser. FREQ is parsed by CarrierFREQ only when no
 * CarrierFREQ statement exists, and Carrier by Active only when no Active statement exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    class Visitor_IR : VisitorBase_IR
    {
        public Visitor_IR(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[] 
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
                Tokens_IR.TX_Pin,
            });
        }

        public override void Visit()
        {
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
        void Mode(CodeVariableAssignStatement stmt)
        {
            string value;
            // If the value cannot be read, neither flag is set. Any later TX or RX pin statement
            // is then refused as mode-not-set.
            if (!GetValue(stmt, out value))
            {
                return;
            }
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
            // The pin check uses Service.Contains rather than parse order. It therefore works even
            // though the pin statements are visited after Mode.
            if (ParseInfo.Options.IR.TX)
            {
                if (!Service.Contains(Tokens_IR.TX_Pin))
                {
                    ERROR_IR_TX_PIN_NOT_SET(stmt);
                }
            }
            if (ParseInfo.Options.IR.RX)
            {
                if (!Service.Contains(Tokens_IR.RX_Pin))
                {
                    ERROR_IR_RX_PIN_NOT_SET(stmt);
                }
                // This reads whatever SerialControl.Modes holds at this moment. It only catches
                // the conflict if the serial control RX option was parsed before this visitor ran.
                if (ParseInfo.SerialControl.Modes == Core.SerialControlMode.Ir)
                {
                    ERROR_IR_RX_CAN_NOT_USE_WITH_IR_TRIGGER(stmt);
                }
            } 
        }
        void RX_Pin(CodeVariableAssignStatement stmt)
        {
            // The pin is refused without being claimed when the mode did not enable receive, for
            // example Mode TX together with an RX pin.
            if (!ParseInfo.Options.IR.RX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }
            SetPin(stmt, IOPinUsedType.IR_RX, Tokens_IR.RX_Pin);
        }
        void TX_Pin(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.IR.TX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }
            SetPin(stmt, IOPinUsedType.IR_TX, Tokens_IR.TX_Pin);
        }
        void Bit(CodeVariableAssignStatement stmt)
        {
            int value;
            if (!GetValue(stmt, out value))
            {
                return;
            }

            // The mode-not-set error does not stop the value below from being stored.
            if (!ParseInfo.Options.IR.Enable)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
            }

            // Only 4, 8, 12 and 16 are stored. A value such as 10 is reported as invalid and Bit
            // keeps its previous value.
            switch (value)
            {
                case 4:
                case 8:
                case 12:
                case 16:
                    ParseInfo.Options.IR.Bit = value;
                    break;
                default:
                    ERROR_INVALID_VALUE(stmt);
                    break;
            }
        }
        /// <summary>
        /// When a CarrierFREQ statement also exists, this statement is reported as invalid and only
        /// CarrierFREQ sets the frequency.
        /// </summary>
        void FREQ(CodeVariableAssignStatement stmt)
        {
            if (Service.Contains(Tokens_IR.CarrierFREQ))
            {
                ERROR_INVALID_VALUE(stmt);
            }
            else
            {
                CarrierFREQ(stmt);
            }
        }
        void CarrierFREQ(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.IR.Enable)
                {
                    ERROR_IR_MODE_IS_NOT_SET(stmt);
                }

                // Two spellings map to fixed hertz values: "38.5 k" stores 38500 and "55.5k"
                // stores 55500. Any other text is reported as invalid.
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
        void CRC(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.IR.Enable)
                {
                    ERROR_IR_MODE_IS_NOT_SET(stmt);
                }
                // "Disable" stores 1. The numbers 2, 4 and 8 are stored as given, and any other
                // number or text, for example "3", is reported as invalid.
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.IR.CRC = 1;
                    return;
                }

                int v;
                if (int.TryParse(value,out v))
                {
                    switch (v)
                    {
                        
                        case 2:
                        case 4:
                        case 8:
                            ParseInfo.Options.IR.CRC = v;
                            return;

                    }
                }

                ERROR_INVALID_VALUE(stmt);

            }
        }
        /// <summary>
        /// Carry is rejected when an Active statement exists. Otherwise it parses like Active and
        /// writes the same IR.Active field.
        /// </summary>
        void Carry(CodeVariableAssignStatement stmt)
        {
            if (Service.Contains(Tokens_IR.Active))
            {
                ERROR_INVALID_VALUE(stmt);
            }
            else
            {
                string value;
                if (GetValue(stmt, out value))
                {
                    if (!ParseInfo.Options.IR.Enable)
                    {
                        ERROR_IR_MODE_IS_NOT_SET(stmt);
                    }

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
        /// <summary>
        /// Carrier delegates to Active unless an Active statement exists, in which case Carrier
        /// itself is reported as invalid.
        /// </summary>
        void Carrier(CodeVariableAssignStatement stmt)
        {
            if (Service.Contains(Tokens_IR.Active))
            {
                ERROR_INVALID_VALUE(stmt);
            }
            else
            {
                Active(stmt);
            }
        }
        void Active(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {

                if (!ParseInfo.Options.IR.Enable)
                {
                    ERROR_IR_MODE_IS_NOT_SET(stmt);
                }

                // "High" maps to Active_High and "Low" to Active_Low. The value is stored even if
                // the mode-not-set error was raised just above.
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
