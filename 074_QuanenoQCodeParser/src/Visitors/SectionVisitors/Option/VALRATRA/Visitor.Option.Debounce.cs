/*
 * Reads the debounce, scan and power-on-trigger option items and stores the validated results in
 * ParseInfo.Options. The constructor sets a default scan interval and registers the tokens. Visit
 * then handles the matrix-only items, the direct-only items, and last the shared PowerOnTrigger
 * and Debounce items. A shared item writes only the matrix or direct setting whose own token is
 * absent, so a specific item keeps priority over a shared one. Every rejected value is reported
 * with ERROR_INVALID_VALUE on its statement and leaves the option unchanged.
 */
using Quaneno.QCode.Parser.Service;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;
using System.Text.RegularExpressions;
using Quaneno.QCode.Parser.Converter;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.VALRATRA
{
    // PROCESS DEBOUNCE ITEMS
    internal class Visitor_Debounce : OptionItemVisitor
    {
        public Visitor_Debounce(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            // The default applies before any item is read; Scan_Key_Interval replaces it only when
            // an accepted value is present.
            ParseInfo.Options.ScanKeyInterval = 1;
            // The list includes the shared PowerOnTrigger and Debounce tokens as well as the
            // matrix- and direct-specific ones that the shared handlers test for.
            Service.TokenTable.AddRange(
                 new string[]{
                    Tokens_Debounce.Matrix_PowerOnTrigger,
                    Tokens_Debounce.Matrix_Debounce,
                    Tokens_Debounce.ScanKeyInterval,
                    Tokens_Debounce.Matrix_Scan_SetupTime, 
                    Tokens_Debounce.Direct_PowerOnTrigger,
                    Tokens_Debounce.Direct_Debounce,
                    Tokens_Debounce.ShortDebounce,
                    Tokens_Debounce.Debounce,
                    Tokens_Debounce.PowerOnTrigger});
        }

        /// <summary>
        /// Shared items are handled last, after every specific item has had its chance to set its
        /// own option.
        /// </summary>
        public override void Visit()
        {
            Matrix_Power_On_Trigger();
            Matrix_Debounce();
            Scan_Key_Interval();
            Matrix_Setup_Time();

            Direct_Power_On_Trigger();
            Direct_Debounce();
            Short_Debounce();



            Power_On_Trigger();
            Debounce();
        }
        private void Power_On_Trigger()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_Debounce.PowerOnTrigger, out stmt, out value))
                return;

            // With both specific tokens present, the shared item would have nothing left to set,
            // so it is reported as invalid.
            if (Service.Contains(Tokens_Debounce.Matrix_PowerOnTrigger) && Service.Contains(Tokens_Debounce.Direct_PowerOnTrigger))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }


            // Example: with only Direct_PowerOnTrigger present, "Enable" here sets
            // MatrixPowerOnTrigger to true and leaves PowerOnTrigger as the direct item set it.
            if (IsMatch(value, "Enable"))
            {
                if (!Service.Contains(Tokens_Debounce.Matrix_PowerOnTrigger))
                    ParseInfo.Options.MatrixPowerOnTrigger = true;
                if (!Service.Contains(Tokens_Debounce.Direct_PowerOnTrigger))
                    ParseInfo.Options.PowerOnTrigger = true;
            }

            else if (IsMatch(value, "Disable"))
            {
                if (!Service.Contains(Tokens_Debounce.Matrix_PowerOnTrigger))
                    ParseInfo.Options.MatrixPowerOnTrigger = false;
                if (!Service.Contains(Tokens_Debounce.Direct_PowerOnTrigger))
                    ParseInfo.Options.PowerOnTrigger = false;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
        }
        private void Debounce()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_Debounce.Debounce, out stmt))
                return;
            float value;
            // The error at the end is reached when GetMS fails or the value breaks the rule below.
            // The conflict case returns earlier, after reporting its own error.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value))
            {
                // Accepts 1, 2 or a positive multiple of 4. For example, 8 passes, 6 fails (6 % 4
                // is 2), 0 fails the > 0 test, and 4.5 fails because 4.5 % 4 is 0.5.
                if (value > 0 && (value == 1 || value == 2 || value % 4 == 0))
                {
                    if (Service.Contains(Tokens_Debounce.Matrix_Debounce) && Service.Contains(Tokens_Debounce.Direct_Debounce))
                    {
                        ERROR_INVALID_VALUE(stmt);
                        return;
                    }

                    if (!Service.Contains(Tokens_Debounce.Matrix_Debounce))
                        ParseInfo.Options.MatrixDebounce = (int)value;

                    if (!Service.Contains(Tokens_Debounce.Direct_Debounce))
                        ParseInfo.Options.Debounce = (int)value;
                    return;

                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        private void Matrix_Power_On_Trigger()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_Debounce.Matrix_PowerOnTrigger, out stmt, out value))
                return;

            // The anchored, case-insensitive pattern accepts "enable" or "ENABLE" but rejects
            // "Enabled".
            if (Regex.IsMatch(value, "^Enable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.MatrixPowerOnTrigger = true;
                return;
            }
            else if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.MatrixPowerOnTrigger = false;
                return;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
        }
        private void Matrix_Debounce()
        {

            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_Debounce.Matrix_Debounce, out stmt))
            {
                float value;
                if (CodeVariableAssignStmtService.GetMS(stmt, out value))
                {
                    // This is the same 1, 2 or multiple-of-4 rule used by the shared Debounce
                    // item.
                    if (value > 0 && (value == 1 || value == 2 || value % 4 == 0))
                    {
                        ParseInfo.Options.MatrixDebounce = (int)value;
                        return;
                    }
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Scan_Key_Interval()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_Debounce.ScanKeyInterval, out stmt))
            {
                float value;
                if (CodeVariableAssignStmtService.GetMS(stmt, out value))
                {
                    // The range 0 to 4 is inclusive. A fractional value such as 2.5 passes and is
                    // stored as 2 by the cast.
                    if (value >= 0 && value <= 4)
                    { 
                        ParseInfo.Options.ScanKeyInterval = (int)value;
                        return;
                    }
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Matrix_Setup_Time()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_Debounce.Matrix_Scan_SetupTime, out stmt, out value))
            {
                try
                {
                    // If ConvertToUS throws, the empty catch swallows the exception and control
                    // falls through to the invalid-value error, just as it does for an unlisted
                    // result.
                    int us = TimeConverter.ConvertToUS(value);
                    // Only 0 or a multiple of 256 up to 1024 microseconds is stored; for example,
                    // 300 us is rejected.
                    switch (us)
                    {
                        case 0:
                        case 256:
                        case 512:
                        case 768:
                        case 1024:
                            ParseInfo.Options.ScanKeySetupTime = us;
                            return;
                    }
                }
                catch { }

                ERROR_INVALID_VALUE(stmt);
            }
        }


        private void Direct_Power_On_Trigger()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_Debounce.Direct_PowerOnTrigger, out stmt, out value))
                return;

            // Uses the same anchored, case-insensitive Enable/Disable rule as the matrix trigger,
            // but writes PowerOnTrigger.
            if (Regex.IsMatch(value, "^Enable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.PowerOnTrigger = true;
                return;
            }
            else if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.PowerOnTrigger = false;
                return;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
        }
        private void Direct_Debounce()
        {

            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_Debounce.Direct_Debounce, out stmt))
            {
                float value;
                if (CodeVariableAssignStmtService.GetMS(stmt, out value))
                {
                    // This is the same 1, 2 or multiple-of-4 rule, stored in Debounce rather than
                    // MatrixDebounce.
                    if (value > 0 && (value == 1 || value == 2 || value % 4 == 0))
                    {
                        ParseInfo.Options.Debounce = (int)value;
                        return;
                    }
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Short_Debounce()
        {
            string value;
            CodeVariableAssignStatement stmt;
            // The text is stored unvalidated in ShortDebounce.Content; this handler never reports
            // an error.
            if (GetValue(Tokens_Debounce.ShortDebounce, out stmt, out value))
                ParseInfo.Options.ShortDebounce.Content = value;
        }
    }
}
