/*
 * Reads the QIO section for the NY5 chip family, which takes only the pin-to-Q table. Any other
 * assignment in the section is reported by the base class.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.QIO.NY5
{
    class QIOSecitonVisitor : QIOSecitonVisitorBase
    {
        public QIOSecitonVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable = new List<string> { Tokens_QIO.TABLE };
        }

        protected override void Visit()
        {
            Table();
        }

        void Table()
        {
            if (GetValue(Tokens_QIO.TABLE, out var stmt, out string str) == false)
                return;

            // Commas, spaces and square brackets all separate entries, so a list written as
            // [pin:Q2 pin:X] gives two entries.
            var values = str.Split(new char[] { ',', ' ', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var item in values)
            {
                if (GetQIO(item, out var pin, out var s) == false)
                {
                    ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                    continue;
                }

                // Null arguments from GetPin mean PinManager has no entry for the pin; that entry
                // is reported and skipped.
                var qio = PinManager.GetPin(pin, out var args);
                if (args == null)
                {
                    ERROR_PIN_NOT_EXIST(stmt.InitExpression, pin.ToString("F"));
                    continue;
                }

                // A pin in use whose input is pull-high is flagged as invalid but is not skipped.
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

                // Q1 through Q32 map to 1 through 32. Anything else, including Q0, ends at the
                // error below.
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
