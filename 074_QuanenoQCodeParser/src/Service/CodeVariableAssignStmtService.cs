/*
 * Collects variable-assignment statements whose names match patterns in a token table, storing
 * each captured statement under the pattern that matched, and reads their initializer text as
 * typed values. The instance side fills Statements through IsMatch and serves lookups through
 * Contains, GetStatement and GetValue. The static GetValue overloads turn a statement's
 * initializer into a string, which the int, double, ohm, millisecond, hertz, enum and pin readers
 * then parse. TokenTable must be set before the single-argument IsMatch is called.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Service
{
    internal class CodeVariableAssignStmtService
    {
        public List<string> TokenTable { get; set; }

        Dictionary<string, CodeVariableAssignStatement> Statements { get; } = new Dictionary<string, CodeVariableAssignStatement>();


        /// <summary>
        /// The token is used as a regular expression anchored to the whole name and matched
        /// case-insensitively; only the first statement matching a given token is stored, so a
        /// later match on the same token returns false.
        /// </summary>
        public bool IsMatch(CodeVariableAssignStatement stmt, string token)
        {
            if (Regex.IsMatch(stmt.Name, "^" + token + "$", RegexOptions.IgnoreCase))
            {
                if (this.Statements.ContainsKey(token) == false)
                {
                    this.Statements[token] = stmt;
                    return true;
                }
            }
            return false;
        }

        public bool Contains(string token)
        {
            return this.Statements.ContainsKey(token);
        }

        /// <summary>
        /// Tries tokens in TokenTable order and stops at the first one that matches and is still
        /// unclaimed, so a statement is stored under at most one token.
        /// </summary>
        public bool IsMatch(CodeVariableAssignStatement stmt)
        {
            foreach (var token in this.TokenTable)
            {
                if (this.IsMatch(stmt, token))
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetStatement(string token, out CodeVariableAssignStatement stmt)
        {
            if (this.Statements.ContainsKey(token))
            {
                stmt = Statements[token];
                return true;
            }
            stmt = null;
            return false;
        }

        /// <summary>
        /// Returns null when nothing is stored under the token, otherwise true or false according
        /// to whether that statement has an initializer.
        /// </summary>
        public bool? GetValue(string token, out CodeVariableAssignStatement stmt, out string value)
        {
            if (GetStatement(token, out stmt))
            {
                return GetValue(stmt, out value);
            }
            value = null;
            return null;
        }

        public static bool GetValue(CodeVariableAssignStatement statement, out string str)
        {
            if (statement?.InitExpression != null)
            {
                // Snippet expressions yield their trimmed raw text; any other expression falls
                // back to ToString.
                str = statement.InitExpression is CodeSnippetExpression ? ((CodeSnippetExpression)(statement.InitExpression)).Value.Trim() : statement.InitExpression.ToString();
                return true;
            }

            str = string.Empty;
            return false;
        }

        public static bool GetValue(CodeVariableAssignStatement statement, out int value)
        {
            if (GetValue(statement, out string str))
            {
                // Decimal is tried first; otherwise leading 0, x and X characters are stripped and
                // the rest is parsed as hex, so "0x1F" becomes "1F" and gives 31.
                return int.TryParse(str, out value) || int.TryParse(str.TrimStart('0', 'x', 'X'), NumberStyles.HexNumber, null, out value);
            }
            value = -1;
            return false;
        }

        public static bool GetValue(CodeVariableAssignStatement statement, out double value)
        {
            if (GetValue(statement, out string str))
            {
                if (double.TryParse(str, out value))
                {
                    return true;
                }
                // The hex fallback reads into a long, so values wider than int still convert, for
                // example "0xFFFFFFFF" becomes 4294967295.0.
                if (long.TryParse(str.TrimStart('0', 'x', 'X'), NumberStyles.HexNumber, null, out long hex))
                {
                    value = hex;
                    return true;
                }
                return false;
            }
            value = -1.0D;
            return false;
        }

        public static bool GetOhm(CodeVariableAssignStatement statement, out int value)
        {
            if (GetValue(statement, out string str))
            {
                return OhmConverter.TryToParse(str, out value);
            }

            value = -1;
            return false;
        }
        /// <summary>
        /// Any exception from the conversion is swallowed and reported as false with -1.
        /// </summary>
        public static bool GetMS(CodeVariableAssignStatement statement, out float value)
        {
            try
            {
                if (GetValue(statement, out string str))
                {
                    return TimeConverter.ConvertToMS(str, out value);
                }

                value = -1;
                return false;
            }
            catch
            {
                value = -1;
                return false;
            }
        }

        public static bool GetHz(CodeVariableAssignStatement statement, out double value)
        {
            try
            {
                // Seeds -1 so value is still -1 when the statement has no initializer and the &&
                // short-circuits.
                value = -1;
                return GetValue(statement, out string str) && FreqConverter.Convert(str, out value);
            }
            catch
            {
                value = -1;
                return false;
            }
        }

        public static bool GetEnum<T>(CodeVariableAssignStatement statement, out T obj) where T : struct, Enum
        {
            obj = default;
            return GetValue(statement, out string str) && GetEnum(str, out obj);
        }

        public static bool GetEnum<T>(string value, out T obj) where T : struct, Enum
        {
            try
            {
                // The name parse is case-insensitive; if it fails, the text is looked up as an
                // enum description, and an exception from that lookup or the cast turns into false
                // with the default value.
                if (!Enum.TryParse<T>(value, true, out obj))
                {
                    obj = (T)EnumEx.GetValueFromDescription(value, typeof(T));
                }

                return true;
            }
            catch
            {
                obj = default;
                return false;
            }
        }

        public static bool GetPin(CodeVariableAssignStatement stmt, out IoPin pin)
        {
            pin = null;
            return GetValue(stmt, out string str) && IoPin.Create(str, out pin);
        }
    }
}
