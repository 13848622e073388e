/*
 * Validates the IR option entries of an option section and writes the accepted values into
 * ParseInfo.Options.IR. The constructor registers every IR key with the service's token table, and
 * Visit passes each key to a handler that checks the assigned value. All handlers share that IR
 * options object, so the dispatch order matters. Mode runs first and sets the TX and RX flags that
 * the pin and wakeup handlers test. Wakeup runs before its sub-keys, and RX_Pin runs last so it
 * sees the final wakeup settings. Bad values, or keys used out of context, are reported through
 * the ERROR_ helpers.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1EF
{
    class Visitor_IR : VisitorBase_IR
    {
        public Visitor_IR(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers the accepted IR keys; Wakeup_Standby and Wakeup_Enpower have no handlers
            // of their own and are routed to Wakeup_Sleep and Wakeup_Active in Visit.
            base.Service.TokenTable.AddRange(new string[] {
                Tokens_IR.Bit
                , Tokens_IR.CRC
                , Tokens_IR.Carry
                , Tokens_IR.Carrier
                , Tokens_IR.Active
                , Tokens_IR.FREQ
                , Tokens_IR.CarrierFREQ
                , Tokens_IR.Mode
                , Tokens_IR.RX_Pin
                , Tokens_IR.TX_Pin
                , Tokens_IR.Wakeup
                , Tokens_IR.Wakeup_Type
                , Tokens_IR.Wakeup_Timer
                , Tokens_IR.Wakeup_Pin
                , Tokens_IR.Wakeup_Standby
                , Tokens_IR.Wakeup_Enpower
                , Tokens_IR.Wakeup_Stable
                });
        }

        public override void Visit()
        {
            // Mode must come first because TX_Pin, RX_Pin and the wakeup handlers test IR.TX and
            // IR.RX, and in this class only Mode sets those flags.
            Visit(Mode, Tokens_IR.Mode);
            Visit(TX_Pin, Tokens_IR.TX_Pin);
            Visit(Bit, Tokens_IR.Bit);
            Visit(CRC, Tokens_IR.CRC);
            Visit(CarrierFREQ, Tokens_IR.CarrierFREQ);
            Visit(FREQ, Tokens_IR.FREQ);
            Visit(Active, Tokens_IR.Active);
            Visit(Carrier, Tokens_IR.Carrier);
            Visit(Carry, Tokens_IR.Carry);
            // Wakeup must come before the Wakeup_ keys, because Wakeup_Type, Timer, Sleep, Stable,
            // Active and Pin each reject their entry unless Wakeup.Enable is already true.
            Visit(Wakeup, Tokens_IR.Wakeup);
            // Wakeup_Type runs before Wakeup_Timer, Wakeup_Pin and RX_Pin, which branch on
            // Wakeup.Type.
            Visit(Wakeup_Type, Tokens_IR.Wakeup_Type);
            Visit(Wakeup_Timer, Tokens_IR.Wakeup_Timer);
            Visit(Wakeup_Sleep, Tokens_IR.Wakeup_Standby);
            Visit(Wakeup_Stable, Tokens_IR.Wakeup_Stable);
            Visit(Wakeup_Active, Tokens_IR.Wakeup_Enpower);
            Visit(Wakeup_Pin, Tokens_IR.Wakeup_Pin);
            // RX_Pin is visited last so that the pin usage it records reflects the final wakeup
            // enable state and type.
            Visit(RX_Pin, Tokens_IR.RX_Pin);
        }

        /// <summary>
        /// Maps the mode value onto the IR.TX and IR.RX flags, then requires the pin key for each
        /// enabled direction. The flags are only ever set to true here and never cleared.
        /// </summary>
        private void Mode(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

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

            // Only the presence of the pin key is checked here; TX_Pin or RX_Pin validates the pin
            // value itself later.
            if (ParseInfo.Options.IR.TX)
            {
                if (!Service.Contains(Tokens_IR.TX_Pin))
                    ERROR_IR_TX_PIN_NOT_SET(stmt);
            }
            if (ParseInfo.Options.IR.RX)
            {
                if (!Service.Contains(Tokens_IR.RX_Pin))
                    ERROR_IR_RX_PIN_NOT_SET(stmt);
            }
        }

        /// <summary>
        /// Claims the pin for IR_TX use, but only after Mode has enabled transmission; otherwise it
        /// reports the missing mode and claims nothing.
        /// </summary>
        private void TX_Pin(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.IR.TX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }

            SetPin(stmt, IOPinUsedType.IR_TX, Tokens_IR.TX_Pin);
        }

        /// <summary>
        /// Accepts only the widths 4, 8, 12 and 16. A missing mode is reported, but a valid width
        /// is still stored. For example, 10 reports an invalid value and leaves IR.Bit unchanged.
        /// </summary>
        private void Bit(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.IR.Enable)
                    ERROR_IR_MODE_IS_NOT_SET(stmt);

                switch (value)
                {
                    case 4:
                    case 8:
                    case 12:
                    case 16:
                        {
                            ParseInfo.Options.IR.Bit = value;
                            break;
                        }

                    default:
                        {
                            ERROR_INVALID_VALUE(stmt);
                            break;
                        }
                }
            }
        }

        private void CarrierFREQ(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.IR.Enable)
                    ERROR_IR_MODE_IS_NOT_SET(stmt);

                // The value becomes CarrierFreq in hertz: Disable gives 0, a 38.5 k value gives
                // 38500, a 55.5 k value gives 55500, and anything else is reported as invalid.
                if (IsMatch(value, "Disable"))
                    ParseInfo.Options.IR.CarrierFreq = 0;
                else if (IsMatch(value, @"38.5[ \t]*k"))
                    ParseInfo.Options.IR.CarrierFreq = 38500;
                else if (IsMatch(value, @"55.5[ \t]*k"))
                    ParseInfo.Options.IR.CarrierFreq = 55500;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// FREQ is an alternate key parsed by CarrierFREQ. When both keys are present, FREQ is
        /// reported as invalid, and the CarrierFREQ value, visited earlier, stands.
        /// </summary>
        private void FREQ(CodeVariableAssignStatement stmt)
        {
            if (Service.Contains(Tokens_IR.CarrierFREQ))
                ERROR_INVALID_VALUE(stmt);
            else
                CarrierFREQ(stmt);
        }

        private void CRC(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.IR.Enable)
                    ERROR_IR_MODE_IS_NOT_SET(stmt);

                // Disable stores 0 and returns early, so it never reaches the numeric check below.
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.IR.CRC = 0;
                    return;
                }

                int crc;
                // Only the integers 2, 4 and 8 return early. Text that is not a number, and other
                // numbers such as 16, both fall through to the invalid-value error.
                if (int.TryParse(value, out crc))
                {
                    switch (crc)
                    {
                        case 2:
                        case 4:
                        case 8:
                            {
                                ParseInfo.Options.IR.CRC = crc;
                                return;
                            }

                    }
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Writes the same IR.Active field as Active, so it is rejected whenever an Active key is
        /// also present in the section.
        /// </summary>
        private void Carry(CodeVariableAssignStatement stmt)
        {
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

                // High maps to ShutDownLevelType.Active_High and Low to ShutDownLevelType.Active_Low, the
                // same as in Active.
                if (IsMatch(value, "High"))
                    ParseInfo.Options.IR.Active = ShutDownLevelType.Active_High;
                else if (IsMatch(value, "Low"))
                    ParseInfo.Options.IR.Active = ShutDownLevelType.Active_Low;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }

        private void Active(CodeVariableAssignStatement stmt)
        {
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

        /// <summary>
        /// Follows the same rule as Carry: an Active key takes precedence. Otherwise the value is
        /// parsed exactly as Active parses it.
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

        private void Wakeup(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    // The SW and HW wakeup flags are combined into one mask for Supports. When the
                    // check fails, an invalid-property error is reported and Wakeup.Enable is left
                    // as it was.
                    if (!ParseInfo.CurrentChip.Supports((QCodeFunction.IR_Wakeup_SW | QCodeFunction.IR_Wakeup_HW)))
                    {
                        ERROR_INVALID_PROPERTY(stmt);
                        return;
                    }

                    ParseInfo.Options.IR.Wakeup.Enable = true;
                }
                else if (IsMatch(value, "Disable"))
                    ParseInfo.Options.IR.Wakeup.Enable = false;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }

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

            // SW checks the same combined mask as Wakeup, while HW checks only the HW wakeup flag.
            if (IsMatch(value, "SW"))
            {
                if (!ParseInfo.CurrentChip.Supports((QCodeFunction.IR_Wakeup_SW | QCodeFunction.IR_Wakeup_HW)))
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }

                ParseInfo.Options.IR.Wakeup.Type = IrWakeupType.SW;
            }
            else if (IsMatch(value, "HW"))
            {
                if (!ParseInfo.CurrentChip.Supports(QCodeFunction.IR_Wakeup_HW))
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }

                ParseInfo.Options.IR.Wakeup.Type = IrWakeupType.HW;

                // With receiving enabled, HW wakeup also claims the chip's pin that has
                // IR_Wakeup_HW_RX capability. A chip with no such pin skips this step, and a pin
                // already in use is reported against the value expression.
                if (ParseInfo.Options.IR.RX)
                {
                    IoPin pin = PinManager.GetPinByCapability(IOPinUsedType.IR_Wakeup_HW_RX);
                    if (pin != null)
                    {
                        if (!SetPin(pin, IOPinUsedType.IR_Wakeup_HW_RX))
                            Owner.ERROR_PIN_HAS_USED(stmt.InitExpression, pin);
                    }
                }
            }
            else
                ERROR_INVALID_VALUE(stmt);
        }

        private void Wakeup_Timer(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            // Like the other timing keys, this one needs wakeup enabled and RX mode set by earlier
            // keys.
            if (!ParseInfo.Options.IR.Wakeup.Enable || !ParseInfo.Options.IR.RX)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            // The timer must match the wakeup type. RTC, Timer0 and Timer1 are refused under HW
            // and PWMA under SW. Timer0, Timer1 and PWMA also require the chip to support HW
            // wakeup.
            if (IsMatch(value, "RTC"))
            {
                if (ParseInfo.Options.IR.Wakeup.Type == IrWakeupType.HW)
                    ERROR_INVALID_VALUE(stmt);
                else
                    ParseInfo.Options.IR.Wakeup.Timer = ActionTimer.RTC;
            }
            else if (IsMatch(value, "Timer0"))
            {
                if (ParseInfo.Options.IR.Wakeup.Type == IrWakeupType.HW
                    || !ParseInfo.CurrentChip.Supports(QCodeFunction.IR_Wakeup_HW))
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }

                ParseInfo.Options.IR.Wakeup.Timer = ActionTimer.Timer0;
            }
            else if (IsMatch(value, "Timer1"))
            {
                if (ParseInfo.Options.IR.Wakeup.Type == IrWakeupType.HW
                    || !ParseInfo.CurrentChip.Supports(QCodeFunction.IR_Wakeup_HW))
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }

                ParseInfo.Options.IR.Wakeup.Timer = ActionTimer.Timer1;
            }
            else if (IsMatch(value, "PWMA"))
            {
                if (ParseInfo.Options.IR.Wakeup.Type == IrWakeupType.SW
                    || !ParseInfo.CurrentChip.Supports(QCodeFunction.IR_Wakeup_HW))
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }

                ParseInfo.Options.IR.Wakeup.Timer = ActionTimer.PWMA;
            }
            else
                ERROR_INVALID_VALUE(stmt);
        }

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

            int actualValue;
            // The value is a duration converted to microseconds by TimeConverter; text that cannot
            // be converted is reported as an invalid value.
            if (TimeConverter.TryConvertToUS(value, out actualValue))
            {
                ParseInfo.Options.IR.Wakeup.Sleep = actualValue;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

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

            // Uses the same preconditions and microsecond conversion as Wakeup_Sleep, but stores
            // the result in Wakeup.Stabilization.
            int actualValue;
            if (TimeConverter.TryConvertToUS(value, out actualValue))
            {
                ParseInfo.Options.IR.Wakeup.Stabilization = actualValue;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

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

            // Uses the same preconditions and microsecond conversion as Wakeup_Sleep, but stores
            // the result in Wakeup.Active.
            int actualValue;
            if (TimeConverter.TryConvertToUS(value, out actualValue))
            {
                ParseInfo.Options.IR.Wakeup.Active = actualValue;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        private void Wakeup_Pin(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Unlike the other wakeup keys, a missing precondition here is reported as a mode
                // error rather than an invalid property.
                if (!ParseInfo.Options.IR.Wakeup.Enable || !ParseInfo.Options.IR.RX)
                {
                    ERROR_IR_MODE_IS_NOT_SET(stmt);
                    return;
                }

                IoPin pin;
                if (!IoPin.Create(value, out pin))
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }

                if (ParseInfo.Options.IR.Wakeup.Type == IrWakeupType.HW)
                {
                    // HW wakeup is tied to pin 12 of port P0. On any other pin, the error is
                    // reported and P0.12 is still claimed with IR_Wakeup_HW usage.
                    if (pin.Port != MicronPort.P0 || pin.Feet != 12)
                    {
                        ERROR_INVALID_VALUE(stmt);
                        SetPin(new IoPin(MicronPort.P0, 12), IOPinUsedType.IR_Wakeup_HW);
                        return;
                    }
                }

                // This line is reached under SW type, or under HW type when the pin is P0.12; in
                // both cases the statement's pin is registered as IR_Wakeup_SW_RX.
                SetPin(stmt, IOPinUsedType.IR_Wakeup_SW_RX, Tokens_IR.Wakeup_Pin);
            }
        }

        private void RX_Pin(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.IR.RX)
            {
                ERROR_IR_MODE_IS_NOT_SET(stmt);
                return;
            }

            // The usage follows the wakeup state. HW type gives IR_Wakeup_HW_RX, any other type
            // gives IR_Wakeup_SW_RX, and with wakeup disabled the usage is plain IR_RX.
            if (ParseInfo.Options.IR.Wakeup.Enable)
            {
                IOPinUsedType used = ParseInfo.Options.IR.Wakeup.Type == IrWakeupType.HW
                    ? IOPinUsedType.IR_Wakeup_HW_RX : IOPinUsedType.IR_Wakeup_SW_RX;
                SetPin(stmt, used, Tokens_IR.RX_Pin);
            }
            else
                SetPin(stmt, IOPinUsedType.IR_RX, Tokens_IR.RX_Pin);
        }
    }
}
