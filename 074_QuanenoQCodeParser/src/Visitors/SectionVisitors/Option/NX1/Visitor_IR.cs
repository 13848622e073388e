/*
 * Validates the IR option assignments of a script and writes them into ParseInfo.Options.IR,
 * reserving IO pins through the pin manager where needed. The constructor registers the seventeen
 * IR tokens, and Visit pairs each token with a private handler. Each handler reads the statement's
 * value, checks it against a fixed set of accepted forms, and then either stores the result or
 * reports an error on the statement. Handlers share state through ParseInfo: Mode sets the TX and
 * RX flags that the pin and wakeup handlers read, and Wakeup sets the Wakeup.Enable flag that the
 * later wakeup handlers require. For that reason Visit calls Mode first and Wakeup before its
 * sub-settings.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_IR : VisitorBase_IR
    {
        /// <summary>
        /// Registers every token that Visit dispatches, including Wakeup_Standby and
        /// Wakeup_Enpower, whose handlers are named Wakeup_Sleep and Wakeup_Active.
        /// </summary>
        public Visitor_IR(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[]{
               Tokens_IR.Bit
              ,Tokens_IR.CRC
              ,Tokens_IR.Carry
              ,Tokens_IR.Carrier
              ,Tokens_IR.Active
              ,Tokens_IR.FREQ
              ,Tokens_IR.CarrierFREQ
              ,Tokens_IR.Mode
              ,Tokens_IR.RX_Pin
              ,Tokens_IR.TX_Pin
              ,Tokens_IR.Wakeup
              ,Tokens_IR.Wakeup_Type
              ,Tokens_IR.Wakeup_Timer
              ,Tokens_IR.Wakeup_Pin
              ,Tokens_IR.Wakeup_Standby
              ,Tokens_IR.Wakeup_Enpower
              ,Tokens_IR.Wakeup_Stable
               });
        }

        /// <summary>
        /// The order matters: Mode runs first so that TX and RX are known when Wakeup_Timer,
        /// Wakeup_Pin and the pin handlers check them. CarrierFREQ comes before its alias FREQ, and
        /// Active comes before its aliases Carrier and Carry. Because Carry is visited last, if
        /// Carrier and Carry are both given without Active, Carry's value is the one left in
        /// IR.Active.
        /// </summary>
        public override void Visit()
        {
            Visit(this.Mode, Tokens_IR.Mode);

            Visit(this.Bit, Tokens_IR.Bit);
            Visit(this.CRC, Tokens_IR.CRC);

            Visit(this.CarrierFREQ, Tokens_IR.CarrierFREQ);
            Visit(this.FREQ, Tokens_IR.FREQ);


            Visit(this.Active, Tokens_IR.Active);
            Visit(this.Carrier, Tokens_IR.Carrier);
            Visit(this.Carry, Tokens_IR.Carry);


            Visit(this.Wakeup, Tokens_IR.Wakeup);
            Visit(this.Wakeup_Type, Tokens_IR.Wakeup_Type);
            Visit(this.Wakeup_Timer, Tokens_IR.Wakeup_Timer);
            Visit(this.Wakeup_Sleep, Tokens_IR.Wakeup_Standby);
            Visit(this.Wakeup_Stable, Tokens_IR.Wakeup_Stable);
            Visit(this.Wakeup_Active, Tokens_IR.Wakeup_Enpower);

            Visit(this.Wakeup_Pin, Tokens_IR.Wakeup_Pin);
            Visit(this.TX_Pin, Tokens_IR.TX_Pin);
            Visit(this.RX_Pin, Tokens_IR.RX_Pin);
        }

        /// <summary>
        /// Accepts a TX, RX or combined TX/RX mode value, tested in that order through base
        /// helpers, and sets the matching flags. Any other value is reported and leaves both flags
        /// untouched. A combined mode sets both flags, so both checks under CHECK run.
        /// </summary>
        private void Mode(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (TX(value))
            {
                ParseInfo.Options.IR.TX = true;
                goto CHECK;
            }

            if (RX(value))
            {
                ParseInfo.Options.IR.RX = true;
                goto CHECK;
            }

            if (TX_RX(value) || RX_TX(value))
            {
                ParseInfo.Options.IR.TX = true;
                ParseInfo.Options.IR.RX = true;
                goto CHECK;
            }

            ERROR_INVALID_VALUE(stmt);
            return;

        // Runs only after a mode is accepted. A TX mode with no explicit TX_Pin assignment gets a
        // UART_TX-capable pin picked automatically, and if that pin cannot be claimed the
        // TX-pin-used error is raised. RX has no automatic choice, so an RX mode without RX_Pin is
        // always an error.
        CHECK:

            if (ParseInfo.Options.IR.TX && !this.Service.Contains(Tokens_IR.TX_Pin))
            {
                IoPin p = ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.UART_TX);

                if (!this.SetPin(p, IOPinUsedType.UART_TX))
                {
                    ERROR_IR_TX_PIN_HAS_USED(stmt);
                }
            }

            if (ParseInfo.Options.IR.RX && !this.Service.Contains(Tokens_IR.RX_Pin))
            {
                ERROR_IR_RX_PIN_NOT_SET(stmt);
            }
        }

        /// <summary>
        /// Only 4, 8, 12 or 16 are stored; for example, 10 falls through the switch to the
        /// invalid-value error. A missing IR mode is reported, but the value is still validated and
        /// stored, because that check does not return.
        /// </summary>
        private void Bit(CodeVariableAssignStatement stmt)
        {
            int bit;

            if (!GetValue(stmt, out bit))
                return;

            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);

            switch (bit)
            {
                case 4:
                case 8:
                case 12:
                case 16:

                    ParseInfo.Options.IR.Bit = bit;
                    return;

                default:
                    break;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Maps Disable to 0 and the two supported carrier values to Hz. For example, 38.5k or 38.5
        /// k becomes 38500, and 55.5k becomes 55500, since spaces or tabs are allowed before the k.
        /// </summary>
        private void CarrierFREQ(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);

            if (IsMatch(value, "Disable"))
            {
                ParseInfo.Options.IR.CarrierFreq = 0;
                return;
            }


            if ((IsMatch(value, @"38.5[ \t]*k")))
            {
                ParseInfo.Options.IR.CarrierFreq = 38500;
                return;
            }

            if ((IsMatch(value, @"55.5[ \t]*k")))
            {
                ParseInfo.Options.IR.CarrierFreq = 55500;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Alias of CarrierFREQ. It is rejected whenever the script also contains a CarrierFREQ
        /// assignment, so the carrier frequency comes from at most one of the two tokens.
        /// </summary>
        private void FREQ(CodeVariableAssignStatement stmt)
        {
            if (this.Service.Contains(Tokens_IR.CarrierFREQ))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            CarrierFREQ(stmt);
        }

        /// <summary>
        /// Disable stores 0. Otherwise the value must parse as the integer 2, 4 or 8; non-numeric
        /// text or another number, such as 16, is reported as invalid.
        /// </summary>
        private void CRC(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);

            if (IsMatch(value, "Disable"))
            {
                ParseInfo.Options.IR.CRC = 0;
                return;
            }

            int crc;

            if (int.TryParse(value, out crc))
            {
                switch (crc)
                {
                    case 2:
                    case 4:
                    case 8:
                        ParseInfo.Options.IR.CRC = crc;
                        return;

                    default:
                        break;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Alias of Active that writes the same IR.Active field. It is refused as soon as an Active
        /// assignment exists, and this check happens before the value is read, so Active takes
        /// precedence.
        /// </summary>
        private void Carry(CodeVariableAssignStatement stmt)
        {
            if (this.Service.Contains(Tokens_IR.Active))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            string value;
            if (!GetValue(stmt, out value))
                return;

            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);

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

        /// <summary>
        /// Stores High or Low as a ShutDownLevelType in IR.Active; anything else is reported as
        /// invalid.
        /// </summary>
        private void Active(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (!ParseInfo.Options.IR.Enable)
                ERROR_IR_MODE_IS_NOT_SET(stmt);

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

        /// <summary>
        /// Uses the same guard as Carry, then delegates to Active, so Carrier is honoured only when
        /// no Active assignment is present.
        /// </summary>
        private void Carrier(CodeVariableAssignStatement stmt)
        {
            if (this.Service.Contains(Tokens_IR.Active))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            Active(stmt);
        }

        /// <summary>
        /// Turning wakeup on requires the current chip to support the IR wakeup functions passed as
        /// the combined SW/HW flag value. If the chip does not, the property itself is rejected and
        /// Enable keeps its previous value. Disable is accepted without a chip check. Wakeup.Enable
        /// gates every later wakeup handler.
        /// </summary>
        private void Wakeup(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (IsMatch(value, "Enable"))
            {
                if (!ParseInfo.CurrentChip.Supports((QCodeFunction.IR_Wakeup_SW | QCodeFunction.IR_Wakeup_HW)))
                {
                    ERROR_INVALID_PROPERTY(stmt);
                    return;
                }

                ParseInfo.Options.IR.Wakeup.Enable = true;
                return;
            }

            if (IsMatch(value, "Disable"))
            {
                ParseInfo.Options.IR.Wakeup.Enable = false;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Requires wakeup to be enabled; otherwise the property is rejected. SW is the only
        /// accepted type, and it repeats the chip support check from Wakeup. Any other string is an
        /// invalid value.
        /// </summary>
        private void Wakeup_Type(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (!ParseInfo.Options.IR.Wakeup.Enable)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }


            if (IsMatch(value, "SW"))
            {
                if (!ParseInfo.CurrentChip.Supports((QCodeFunction.IR_Wakeup_SW | QCodeFunction.IR_Wakeup_HW)))
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }

                ParseInfo.Options.IR.Wakeup.Type = IrWakeupType.SW;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Like the other wakeup sub-settings below it, this requires both Wakeup.Enable and an RX
        /// mode. It selects the wakeup timer by name: RTC, Timer0, Timer1 or Timer2.
        /// </summary>
        private void Wakeup_Timer(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (!ParseInfo.Options.IR.Wakeup.Enable || !ParseInfo.Options.IR.RX)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if (IsMatch(value, "RTC"))
            {
                ParseInfo.Options.IR.Wakeup.Timer = ActionTimer.RTC;
                return;
            }

            if (IsMatch(value, "Timer0"))
            {
                ParseInfo.Options.IR.Wakeup.Timer = ActionTimer.Timer0;
                return;
            }

            if (IsMatch(value, "Timer1"))
            {
                ParseInfo.Options.IR.Wakeup.Timer = ActionTimer.Timer1;
                return;
            }

            if (IsMatch(value, "Timer2"))
            {
                ParseInfo.Options.IR.Wakeup.Timer = ActionTimer.Timer2;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Handles the Wakeup_Standby token. TimeConverter turns the time string into microseconds,
        /// which are stored as Wakeup.Sleep; a string the converter cannot read is reported as
        /// invalid.
        /// </summary>
        private void Wakeup_Sleep(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (!ParseInfo.Options.IR.Wakeup.Enable || !ParseInfo.Options.IR.RX)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            int us;

            if (Converter.TimeConverter.TryConvertToUS(value, out us))
            {
                ParseInfo.Options.IR.Wakeup.Sleep = us;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Uses the same microsecond conversion as Wakeup_Sleep and stores the result as the wakeup
        /// stabilization time.
        /// </summary>
        private void Wakeup_Stable(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (!ParseInfo.Options.IR.Wakeup.Enable || !ParseInfo.Options.IR.RX)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            int us;

            if (Converter.TimeConverter.TryConvertToUS(value, out us))
            {
                ParseInfo.Options.IR.Wakeup.Stabilization = us;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Handles the Wakeup_Enpower token and stores its converted microsecond value as
        /// Wakeup.Active. This field is separate from the IR.Active level set by the Active
        /// handler.
        /// </summary>
        private void Wakeup_Active(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            if (!ParseInfo.Options.IR.Wakeup.Enable || !ParseInfo.Options.IR.RX)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            int us;

            if (Converter.TimeConverter.TryConvertToUS(value, out us))
            {
                ParseInfo.Options.IR.Wakeup.Active = us;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Needs wakeup and an RX mode like the other wakeup settings, but reports the missing-mode
        /// error instead of an invalid property. The pin is reserved as RESERVE, and the
        /// statement's own name is passed where TX_Pin and RX_Pin pass their token constants.
        /// </summary>
        private void Wakeup_Pin(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.IR.Wakeup.Enable || !ParseInfo.Options.IR.RX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }

            SetPin(stmt, IOPinUsedType.RESERVE, stmt.Name);
        }

        /// <summary>
        /// Valid only in a TX mode. An explicit TX_Pin assignment also stops Mode from picking a
        /// UART_TX pin automatically, because Mode checks for this token.
        /// </summary>
        private void TX_Pin(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.IR.TX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }

            this.SetPin(stmt, IOPinUsedType.UART_TX, Tokens_IR.TX_Pin);
        }

        /// <summary>
        /// Valid only in an RX mode. The pin is claimed as UART_RX when wakeup is enabled and as TM
        /// otherwise, so the same assignment reserves a different capability depending on the
        /// Wakeup setting, which Visit has already processed by this point.
        /// </summary>
        private void RX_Pin(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.IR.RX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }

            if (ParseInfo.Options.IR.Wakeup.Enable)
                this.SetPin(stmt, IOPinUsedType.UART_RX, Tokens_IR.RX_Pin);
            else
                this.SetPin(stmt, IOPinUsedType.TM, Tokens_IR.RX_Pin);
        }

    }
}
