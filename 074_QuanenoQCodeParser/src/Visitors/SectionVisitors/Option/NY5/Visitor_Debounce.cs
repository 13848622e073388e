/*
 * Reads the debounce-related option statements, checks each value against the values the code
 * accepts, and stores the results in ParseInfo.Options. The constructor first writes defaults for
 * the key-scan interval (1) and the matrix setup time (512 µs), then registers the five tokens in
 * the shared token table. Visit then handles each token in turn, and a token that is absent from
 * the section leaves its option untouched. A value outside the allowed set is reported through
 * ERROR_INVALID_VALUE rather than stored.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    internal class Visitor_Debounce : OptionItemVisitor
    {
        public Visitor_Debounce(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // These defaults stay in effect when the section has no Scan-Key-Interval or
            // Matrix-SetupTime statement, because those handlers only write when a statement is
            // found.
            ParseInfo.Options.ScanKeyInterval = 1;
            ParseInfo.Options.ScanKeySetupTime = 512;

            Service.TokenTable.AddRange(new[]
            {
                Tokens_Debounce.PowerOnTrigger,
                Tokens_Debounce.Debounce,
                Tokens_Debounce.ScanKeyInterval,
                Tokens_Debounce.Matrix_Scan_SetupTime,
                Tokens_Debounce.ShortDebounce
            });
        }

        public override void Visit()
        {
            Power_On_Trigger();
            Debounce();
            Scan_Key_Interval();
            Matrix_Setup_Time();
            Short_Debounce();
        }

        private void Power_On_Trigger()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_Debounce.PowerOnTrigger, out stmt, out value))
            {
                // Only Enable and Disable are accepted; any other text falls through to the
                // invalid-value error.
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.Options.PowerOnTrigger = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.PowerOnTrigger = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Debounce （To eliminate key chattering）
        /// </summary>
        private void Debounce()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_Debounce.Debounce, out stmt))
            {
                float ms;
                // GetMS must succeed and yield a positive value, so 0 and negative times go
                // straight to the error.
                if (CodeVariableAssignStmtService.GetMS(stmt, out ms) && ms > 0)
                {
                    // Accepted values are 1, 2 and any multiple of 4. For example, 8 passes (8 % 4
                    // == 0), 6 fails (6 % 4 == 2), and 4.5 fails because the float remainder is
                    // 0.5.
                    if (ms == 1 || ms == 2 || (ms % 4 == 0))
                    {
                        ParseInfo.Options.Debounce = (int)ms;
                        return;
                    }
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Scan-4-KEY-Interval
        /// </summary>
        private void Scan_Key_Interval()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_Debounce.ScanKeyInterval, out stmt))
            {
                float ms;
                // The range is 0 to 4 inclusive; a fractional value such as 2.5 passes the check
                // and is truncated to 2 by the int cast.
                if (CodeVariableAssignStmtService.GetMS(stmt, out ms) && ms >= 0 && ms <= 4)
                {
                    ParseInfo.Options.ScanKeyInterval = (int)ms;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Matrix-SetupTime
        /// </summary>
        private void Matrix_Setup_Time()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_Debounce.Matrix_Scan_SetupTime, out stmt, out value))
            {
                // ConvertToUS may throw on text it can't convert; the empty catch sends that case
                // to the same invalid-value error as an unsupported number.
                try
                {
                    int usValue = TimeConverter.ConvertToUS(value);
                    // Only 0, 512, 1024 and 1536 microseconds are stored; a value that converts to
                    // 1000, for example, is rejected.
                    switch (usValue)
                    {
                        case 0:
                        case 512:
                        case 1024:
                        case 1536:
                            ParseInfo.Options.ScanKeySetupTime = usValue;
                            return;
                    }
                }
                catch { }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Short-Debounce
        /// </summary>
        private void Short_Debounce()
        {
            string content;
            CodeVariableAssignStatement stmt;
            if (GetValue(Tokens_Debounce.ShortDebounce, out stmt, out content))
            {
                // The text is stored as written, with no check of its content.
                ParseInfo.Options.ShortDebounce.Content = content;
                return;
            }
        }
    }
}
