/*
 * Shared base for the chip-specific QIO visitors. Visit(CodeSection) first rejects every statement
 * that is not an assignment the service recognizes, then calls the derived Visit. That method
 * pulls individual settings by token through GetValue and GetFrameRate, and parses table entries
 * with the two GetQIO overloads.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.QIO
{
    internal abstract class QIOSecitonVisitorBase : CodeVariableSectionVisitor
    {
        protected abstract void Visit();

        public QIOSecitonVisitorBase(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            Service = new CodeVariableAssignStmtService();
        }

        internal void ERROR_PIN_NOT_EXIST(CodeObject obj, params Object[] quotes)
        {
            Error(505, obj, quotes);
        }


        internal bool GetValue(String token, out CodeVariableAssignStatement stmt, out string value)
        {
            // A missing statement returns false with no error. A present statement whose value
            // can't be read is reported as invalid.
            if (Service.GetStatement(token, out stmt) == true)
            {
                if (CodeVariableAssignStmtService.GetValue(stmt, out value) == true)
                {
                    return true;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            value = null;
            return false;
        }

        internal bool GetFrameRate(String token, out CodeVariableAssignStatement stmt, out int rate)
        {
            string value;
            if (GetValue(token, out stmt, out value) == true)
            {
                double frequency;
                if (FreqConverter.Convert(value, out frequency))
                {
                    // The converted frequency is truncated to an int, so 7812.5 would become 7812.
                    // On any failure, rate is -1.
                    rate = (int)frequency;
                    return true;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            rate = -1;
            return false;
        }


        internal bool GetQIO(string value, out IoPin pin, out string qio)
        {
            qio = String.Empty;
            pin = null;

            // The first form is letters, any one character (the dot is unescaped), digits, then a
            // colon and an alphanumeric code. If that fails to match or to make a pin, a plain
            // alphanumeric pin name is tried next.
            var match = Regex.Match(value, "^([A-Za-z]+.[0-9]+):([A-Za-z0-9]+)$", RegexOptions.IgnoreCase);
            if (match.Success && IoPin.Create(match.Groups[1].Value, out pin))
            {
                qio = match.Groups[2].Value;
                return true;
            }

            match = Regex.Match(value, "^([A-Za-z0-9]+):([A-Za-z0-9]+)$", RegexOptions.IgnoreCase);
            if (match.Success && IoPin.Create(match.Groups[1].Value, out pin))
            {
                qio = match.Groups[2].Value;
                return true;
            }

            return false;
        }

        internal bool GetQIO(string value, out int qio)
        {
            qio = -1;
            // Case is ignored, so q7 gives 7. A number too large for an int makes TryParse fail,
            // so the method returns false.
            var match = Regex.Match(value, "^Q([0-9]+)$", RegexOptions.IgnoreCase);
            return match.Success && int.TryParse(match.Groups[1].Value, out qio);
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            CurrentSection = section;

            foreach (var item in section.Statements)
            {
                var stmt = item as CodeVariableAssignStatement;
                if (stmt == null || !Service.IsMatch(stmt))
                {
                    ERROR_INVALID_EXPRESSION(item);
                    continue;
                }
            }
            Visit();
            // Returns a new list holding the current errors, rather than Errhdr's own list.
            return new ParseVisitResult() { Errors = new List<Error>(Errhdr.Errors) };
        }
    }
}
