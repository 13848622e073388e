/*
 * Reads the LED string options of an option section, checks each value, and stores the results in
 * ParseInfo.LEDStrip: the output pin and LED count in the first PinOption of SingleString, plus
 * the period, the two bit codes and the driving timer. The constructor registers the six option
 * names, and Visit then handles the pin first, followed by count, period, code 0, code 1 and
 * timer. Pin and count share the single Pins[0] entry: whichever runs first creates it and the
 * other fills in its own field. A rejected value is reported against its own statement through
 * ERROR_INVALID_VALUE.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_LED_String : OptionPinItemVisitor
    {
        public Visitor_LED_String(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // The six option names are added to the service's token table once, at construction,
            // so they are in place before any Visit call.
            Service.TokenTable.AddRange(new[]
                {
                    Count,
                    Data0,
                    Data1,
                    Period,
                    Pin,
                    Timer
                });
        }

        /// <summary>
        /// Each property holds the option name exactly as written in the source, and the same
        /// string is used both to register the name and to look it up in Visit.
        /// </summary>
        private string Count
        {
            get { return "LEDStr_Count"; }
        }

        private string Data0
        {
            get { return "LEDStr_Data0"; }
        }

        private string Data1
        {
            get { return "LEDStr_Data1"; }
        }

        private string Period
        {
            get { return "LEDStr_Period"; }
        }

        private string Pin
        {
            get { return "LEDStr_Pin"; }
        }

        private string Timer
        {
            get { return "LEDStr_Timer"; }
        }


        public override void Visit()
        {
            // The pin is read through SetPin with the option name rather than through a statement
            // handler, and it runs before the count.
            LED_Pin();
            Visit(LED_Count, Count);
            Visit(LED_Period, Period);
            Visit(LED_Code0, Data0);
            Visit(LED_Code1, Data1);
            Visit(LED_Timer, Timer);
        }

        /// <summary>
        /// Accepts only a positive integer as the LED count. Zero or a negative number is reported
        /// and leaves Pins untouched, and a value GetValue cannot read returns without a report
        /// here.
        /// </summary>
        private void LED_Count(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                if (value > 0)
                {
                    // Reusing Pins[0] keeps the amount and the pin in one PinOption. For example,
                    // once the pin has created the entry, a count of 8 sets Pins[0].Amount to 8
                    // instead of adding a second entry.
                    if (ParseInfo.LEDStrip.SingleString.Pins.Count > 0)
                    {
                        ParseInfo.LEDStrip.SingleString.Pins[0].Amount = value;
                    }
                    else
                    {
                        ParseInfo.LEDStrip.SingleString.Pins.Add(new PinOption { Amount = value });
                    }
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        /// <summary>
        /// Claims the pin with IOPinUsedType.AllMask. On success the pin goes into Pins[0], and the
        /// entry is created if the list is still empty; on failure nothing is stored.
        /// </summary>
        private void LED_Pin()
        {
            IoPin pin;
            if (SetPin(Pin, IOPinUsedType.AllMask, out pin))
            {
                if (ParseInfo.LEDStrip.SingleString.Pins.Count > 0)
                {
                    ParseInfo.LEDStrip.SingleString.Pins[0].PinOut = pin;
                }
                else
                {
                    ParseInfo.LEDStrip.SingleString.Pins.Add(new PinOption { PinOut = pin });
                }
            }
        }

        private void LED_Period(CodeVariableAssignStatement stmt)
        {
            float ms;
            if (CodeVariableAssignStmtService.GetMS(stmt, out ms))
            {
                // Only the exact values 25, 50 and 100 ms are accepted, and the accepted value is
                // stored as an int (25f becomes 25). A value such as 30 or 25.5 is reported, and
                // so is a value GetMS cannot read.
                if (ms == 25f || ms == 50f || ms == 100f)
                {
                    ParseInfo.LEDStrip.Period = (int)ms;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void LED_Code0(CodeVariableAssignStatement stmt)
        {
            LEDStringCode code;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out code))
            {
                // CODE0 accepts the four codes from H300_L900 to H600_L600, and CODE1 further down
                // accepts the four from H600_L600 to H900_L300, so H600_L600 is valid for both.
                if (code == LEDStringCode.H300_L900
                    || code == LEDStringCode.H400_L800
                    || code == LEDStringCode.H500_L700
                    || code == LEDStringCode.H600_L600)
                {
                    ParseInfo.LEDStrip.SingleString.CODE0 = code;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void LED_Code1(CodeVariableAssignStatement stmt)
        {
            LEDStringCode code;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out code))
            {
                if (code == LEDStringCode.H600_L600
                    || code == LEDStringCode.H700_L500
                    || code == LEDStringCode.H800_L400
                    || code == LEDStringCode.H900_L300)
                {
                    ParseInfo.LEDStrip.SingleString.CODE1 = code;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Maps a timer name to an ActionTimer. Timer2 requires Bit16_Timer_Count above 2, PWMA
        /// requires PWM_TIMER of at least 1, and PWMB requires at least 2. An unknown name is
        /// reported and leaves Timer unchanged.
        /// </summary>
        private void LED_Timer(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value)) return;

            if (IsMatch(value, "Timer0"))
            {
                ParseInfo.LEDStrip.Timer = ActionTimer.PIT0;
            }
            else if (IsMatch(value, "Timer1"))
            {
                ParseInfo.LEDStrip.Timer = ActionTimer.PIT1;
            }
            else if (IsMatch(value, "Timer2"))
            {
                // When the chip lacks the requested timer, Timer still falls back to PIT1 while
                // the error is reported, so later steps always see a usable timer. For example, a
                // chip with Bit16_Timer_Count of 2 that asks for Timer2 ends up with PIT1 plus an
                // error.
                if (ParseInfo.CurrentChip.Bit16_Timer_Count > 2)
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.PIT2;
                }
                else
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.PIT1;
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else if (IsMatch(value, "RTC"))
            {
                ParseInfo.LEDStrip.Timer = ActionTimer.RTC;
            }
            else if (IsMatch(value, "PWMA"))
            {
                if (ParseInfo.CurrentChip.PWM_TIMER >= 1)
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.PWMA;
                }
                else
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.PIT1;
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else if (IsMatch(value, "PWMB"))
            {
                if (ParseInfo.CurrentChip.PWM_TIMER >= 2)
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.PWMB;
                }
                else
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.PIT1;
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
