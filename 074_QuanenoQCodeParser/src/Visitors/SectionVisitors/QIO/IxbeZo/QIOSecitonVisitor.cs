/*
 * Reads the QIO section for the IxbeZo chip family: the PWM frame rates for the PB and PD groups,
 * the list of hardware PWM pins, and the table that maps pins to Q numbers. The base class rejects
 * unknown statements and then calls Visit, which runs these settings in the order shown. Each
 * helper fetches its own statement by token and writes into ParseInfo.QIO.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.QIO.IxbeZo
{
    class QIOSecitonVisitor : QIOSecitonVisitorBase
    {
        public QIOSecitonVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable = new List<string>
            {
                  Tokens_QIO.TABLE,
                  Tokens_QIO.PWM_PIN,
                  Tokens_QIO.PB_PWM_FRAME_RATE,
                  Tokens_QIO.PD_PWM_FRAME_RATE,
            };
        }

        protected override void Visit()
        {
            PB_PWM_FrameRate();
            PD_PWM_FrameRate();
            PWM_Pins();
            Table();
        }


        void PB_PWM_FrameRate()
        {
            if (GetFrameRate(Tokens_QIO.PB_PWM_FRAME_RATE, out var stmt, out var frameRate))
            {
                // Only 7800 or 62500 is allowed. A readable rate with any other value is an
                // invalid value, while a missing statement is silently skipped.
                if (frameRate == 7800 || frameRate == 62500)
                {
                    ParseInfo.QIO.PB_PWM_FrameRate = frameRate;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        void PD_PWM_FrameRate()
        {
            if (GetFrameRate(Tokens_QIO.PD_PWM_FRAME_RATE, out var stmt, out var frameRate))
            {
                if (frameRate == 7800 || frameRate == 62500)
                {
                    ParseInfo.QIO.PD_PWM_FrameRate = frameRate;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        void PWM_Pins()
        {
            if (GetValue(Tokens_QIO.PWM_PIN, out var stmt, out var str) == false)
                return;

            // Pins may be separated by commas, spaces or both. Each pin must parse and support
            // PWM; a bad one is reported without stopping the rest.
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

            // Brackets are split away too, so a value such as [pin:Q1, pin:X] yields two entries,
            // each in the form pin:Qn or pin:X.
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

                // A pin that is already set up for use with a pull-high input gets an error, but
                // its mapping below is still recorded.
                if (qio != IOPinUsedType.RESERVE && qio != IOPinUsedType.None &&
                    args.ContainsKey(IoDirectTokens.INPUT) && (IOArgumentType)args[IoDirectTokens.INPUT] == IOArgumentType.PULL_HIGH)
                {
                    ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                }

                // X maps the pin to -1. Otherwise Q1 to Q32 is stored as 1 to 32, and Q0 or Q33 is
                // rejected.
                if (Regex.IsMatch(s, "^X$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.QIO.Table[pin] = -1;
                    continue;
                }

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
