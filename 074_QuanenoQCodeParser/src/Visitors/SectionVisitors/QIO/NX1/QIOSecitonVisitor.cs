/*
 * Reads the QIO section for the NX1 chip family, which has a single PWM frame rate instead of
 * per-port rates. After the base class screens the statements, Visit sets the frame rate, then the
 * hardware PWM pins, then the pin-to-Q table, each read from its own token.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.QIO.NX1
{
    class QIOSecitonVisitor : QIOSecitonVisitorBase
    {
        public QIOSecitonVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable = new List<string> {
                  Tokens_QIO.TABLE,
                  Tokens_QIO.PWM_PIN,
                  Tokens_QIO.PWM_FRAME_RATE,
            };
        }

        protected override void Visit()
        {
            PWM_FrameRate();
            PWM_Pins();
            Table();
        }

        void PWM_FrameRate()
        {
            if (GetFrameRate(Tokens_QIO.PWM_FRAME_RATE, out var stmt, out var frameRate))
            {
                // The accepted rates here are 7812 and 62500, unlike the 7800 used in the IxbeZo
                // visitor. An absent statement is not an error.
                if (frameRate == 7812 || frameRate == 62500)
                {
                    ParseInfo.QIO.PWM_FrameRate = frameRate;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void PWM_Pins()
        {
            if (GetValue(Tokens_QIO.PWM_PIN, out var stmt, out var str) == false)
                return;

            // Every comma- or space-separated name must be a valid pin with PWM capability.
            // Failures are reported one by one and skipped.
            var pins = str.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in pins)
            {
                if (IoPin.Create(item, out var pin) == false ||
                    PinManager.PinHasCapability(pin, IOPinUsedType.PWM) == false)
                {
                    ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                    continue;
                }
                ParseInfo.QIO.HW_PWMIO.Add(pin);
            }
        }

        void Table()
        {
            if (GetValue(Tokens_QIO.TABLE, out var stmt, out var str) == false)
                return;

            // Each entry ties a pin to a Q number or to X. A pin unknown to PinManager gives error
            // 505 through ERROR_PIN_NOT_EXIST.
            var values = str.Split(new char[] { ',', ' ', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var item in values)
            {
                if (GetQIO(item, out var pin, out var s) == false)
                {
                    ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                    continue;
                }

                var qio = PinManager.GetPin(pin, out var args);
                if (args == null)
                {
                    ERROR_PIN_NOT_EXIST(stmt.InitExpression, pin.ToString("F"));
                    continue;
                }

                // This pull-high conflict only reports an error; the entry still falls through to
                // the mapping steps below.
                if (qio != IOPinUsedType.RESERVE && qio != IOPinUsedType.None &&
                    args.ContainsKey(IoDirectTokens.INPUT) && (IOArgumentType)args[IoDirectTokens.INPUT] == IOArgumentType.PULL_HIGH)
                {
                    ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                }

                if (Regex.IsMatch(s, "^X$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.QIO.Table[pin] = -1;
                    continue;
                }

                // Valid Q numbers are 1 to 32. X was handled above and stored as -1.
                if (GetQIO(s, out var value) && value > 0 && value <= 32)
                {
                    ParseInfo.QIO.Table[pin] = value;
                    continue;
                }

                ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);

            }
        }
    }
}
