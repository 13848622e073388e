/*
 * Parses the debounce and power-on-trigger entries of the option section into ParseInfo.Options,
 * with one handler per token. Four specific entries each write one field: the matrix and direct
 * power-on triggers, and the matrix and direct debounce times. Two generic entries fill both the
 * matrix and the direct field of a pair, but only the fields whose specific token is absent
 * according to Service.Contains. A generic entry is reported as an invalid value when both
 * specific tokens of its pair are present. Debounce times share one rule: a positive millisecond
 * value that is 1, 2 or a multiple of 4.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Visitors.SectionVisitors;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    /// <summary>
    /// [OPTION] デバウンス
    /// </summary>
    class Visitor_Debounce : OptionItemVisitor
    {
        /// <summary>
        /// 適切なサービスを割り当てて初期化します
        /// </summary>
        public Visitor_Debounce(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers the seven debounce tokens in the service's token table; the generic
            // handlers consult the same service through Contains.
            Service.TokenTable.AddRange(new string[]{
                Tokens_Debounce.Matrix_PowerOnTrigger,
                Tokens_Debounce.Matrix_Debounce,
                Tokens_Debounce.Direct_PowerOnTrigger,
                Tokens_Debounce.Direct_Debounce,
                Tokens_Debounce.ShortDebounce,
                Tokens_Debounce.Debounce,
                Tokens_Debounce.PowerOnTrigger,
            });
        }

        public override void Visit()
        {
            // The specific entries come first and the two generic ones last; the generic handlers
            // do not rely on this order, since they check Service.Contains rather than the fields
            // already written.
            Visit(Matrix_Power_On_Trigger, Tokens_Debounce.Matrix_PowerOnTrigger);
            Visit(Matrix_Debounce, Tokens_Debounce.Matrix_Debounce);
            Visit(Direct_Power_On_Trigger, Tokens_Debounce.Direct_PowerOnTrigger);
            Visit(Direct_Debounce, Tokens_Debounce.Direct_Debounce);
            Visit(Short_Debounce, Tokens_Debounce.ShortDebounce);
            Visit(Power_On_Trigger, Tokens_Debounce.PowerOnTrigger);
            Visit(Debounce, Tokens_Debounce.Debounce);
        }

        /// <summary>
        /// PowerOnTrigger_Debounce
        /// エラーチェックは STATIC_OPTIONS.CS に記述しています
        /// </summary>
        /// <param name="stmt"></param>
        private void Power_On_Trigger(CodeVariableAssignStatement stmt)
        {
            string content;

            // no return
            if (!GetValue(stmt, out content))
            {
                // When GetValue yields false this handler changes no field and reports nothing
                // further itself.
                return;
            }

            // 直接指定しているとき
            if (Service.Contains(Tokens_Debounce.Matrix_PowerOnTrigger)
                && Service.Contains(Tokens_Debounce.Direct_PowerOnTrigger))
            {
                //Error
                ERROR_INVALID_VALUE(stmt);
                // With both specific forms present the generic entry could set neither field, so
                // it is rejected rather than silently ignored.
                return;
            }

            // The ^ and $ anchors with IgnoreCase accept exactly Enable in any letter case, e.g.
            // "enable" or "ENABLE", but not "Enabled".
            if (Regex.IsMatch(content, @"^Enable$", RegexOptions.IgnoreCase))
            {
                // Only a field whose specific token is absent is written; e.g. with
                // Matrix_PowerOnTrigger present, Enable sets just PowerOnTrigger and leaves the
                // matrix value to its own handler.
                if (!Service.Contains(Tokens_Debounce.Matrix_PowerOnTrigger))
                {
                    ParseInfo.Options.MatrixPowerOnTrigger = true;
                }
                if (!Service.Contains(Tokens_Debounce.Direct_PowerOnTrigger))
                {
                    ParseInfo.Options.PowerOnTrigger = true;
                }
                return;
            }

            // Same split as the Enable branch, writing false instead.
            if (Regex.IsMatch(content, @"^Disable$", RegexOptions.IgnoreCase))
            {
                if (!Service.Contains(Tokens_Debounce.Matrix_PowerOnTrigger))
                {
                    ParseInfo.Options.MatrixPowerOnTrigger = false;
                }
                if (!Service.Contains(Tokens_Debounce.Direct_PowerOnTrigger))
                {
                    ParseInfo.Options.PowerOnTrigger = false;
                }
                return;
            }

            // 無効
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Debounce
        /// エラーチェックは STATIC_OPTIONS.CS に記述しています
        /// [OPTION] デバウンス
        /// Matrix_Debounce
        /// Direct_Debounce
        /// この2つは有効になった場合は Debounce を無効にします
        /// そのため、[OPTION] デバウンス Debounce = 値 が有効になるのは
        /// Matrix_Debounce Direct_Debounce が コメントアウトされているときのみです
        /// </summary>
        /// <param name="stmt"></param>
        private void Debounce(CodeVariableAssignStatement stmt)
        {
            // GetMS reads the value as milliseconds into a float, which must be above 0 and then
            // be 1, 2 or divisible by 4: 8 passes, 6 fails (6 % 4 = 2), 0 fails, and 2.5 fails
            // (2.5 % 4 = 2.5).
            float content;

            // 値の取得 + ms が有効であるか + 0より大きいか = true
            if (Quaneno.QCode.Parser.Service.CodeVariableAssignStmtService.GetMS(stmt, out content) && content > 0f)
            {
                // 4で割れるか、もしくは 1 か 2であれば true
                if (content == 1 || content == 2 || (content % 4) == 0)
                {
                    // 直接指定しているとき
                    if (Service.Contains(Tokens_Debounce.Matrix_Debounce)
                        && Service.Contains(Tokens_Debounce.Direct_Debounce))
                    {
                        //Error
                        ERROR_INVALID_VALUE(stmt);
                        // With both specific debounce entries present there is nothing left for
                        // this entry to set, so it is reported as invalid.
                        return;
                    }

                    if (!Service.Contains(Tokens_Debounce.Matrix_Debounce))
                    {
                        // The float is truncated to int, but only whole values can pass the check
                        // above, so 12 ms is stored as 12.
                        ParseInfo.Options.MatrixDebounce = (int)content;
                    }
                    if (!Service.Contains(Tokens_Debounce.Direct_Debounce))
                    {
                        ParseInfo.Options.Debounce = (int)content;
                    }
                    return;
                }
            }

            // 無効
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Matrix_PowerOnTrigger_Debounce
        /// </summary>
        /// <param name="stmt"></param>
        private void Matrix_Power_On_Trigger(CodeVariableAssignStatement stmt)
        {
            // Unlike the generic handler, this one writes its field without checking other tokens;
            // a false GetValue leaves the field untouched and reports no error from here.
            string content;

            // 値の取得
            if (GetValue(stmt, out content))
            {
                if (Regex.IsMatch(content, @"^Enable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.MatrixPowerOnTrigger = true;
                    return;
                }

                if (Regex.IsMatch(content, @"^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.MatrixPowerOnTrigger = false;
                    return;
                }

                // 無効
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Matrix_Debounce
        /// Direct_Debounce
        /// Debounce
        /// </summary>
        /// <param name="stmt"></param>
        private void Matrix_Debounce(CodeVariableAssignStatement stmt)
        {
            // Same validation as the generic Debounce, but only MatrixDebounce is written and no
            // other token is consulted.
            float content;

            // 値の取得 + ms が有効であるか + 0より大きいか = true
            if (Quaneno.QCode.Parser.Service.CodeVariableAssignStmtService.GetMS(stmt, out content) && content > 0f)
            {
                // 4で割れるか、もしくは 1 か 2であれば true
                if (content == 1 || content == 2 || (content % 4) == 0)
                {
                    ParseInfo.Options.MatrixDebounce = (int)content;
                    return;
                }
            }

            // 無効
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Direct_PowerOnTrigger
        /// </summary>
        /// <param name="stmt"></param>
        private void Direct_Power_On_Trigger(CodeVariableAssignStatement stmt)
        {
            // Mirrors Matrix_Power_On_Trigger for the direct PowerOnTrigger field.
            string content;

            // 値の取得
            if (GetValue(stmt, out content))
            {
                if (Regex.IsMatch(content, @"^Enable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.PowerOnTrigger = true;
                    return;
                }

                if (Regex.IsMatch(content, @"^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.PowerOnTrigger = false;
                    return;
                }

                // 無効
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Direct_Debounce
        /// Debounce
        /// </summary>
        /// <param name="stmt"></param>
        private void Direct_Debounce(CodeVariableAssignStatement stmt)
        {
            // Same rule as Matrix_Debounce, writing the direct Debounce field; e.g. 16 stores 16,
            // while 3 is reported as invalid.
            float content;

            // 値の取得 + ms が有効であるか + 0より大きいか = true
            if (Quaneno.QCode.Parser.Service.CodeVariableAssignStmtService.GetMS(stmt, out content) && content > 0f)
            {
                // 4で割れるか、もしくは 1 か 2であれば true
                if (content == 1 || content == 2 || (content % 4) == 0)
                {
                    ParseInfo.Options.Debounce = (int)content;
                    return;
                }
            }

            // 無効
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Short_Debounce
        /// </summary>
        /// <param name="stmt"></param>
        private void Short_Debounce(CodeVariableAssignStatement stmt)
        {
            string content;

            // 値の取得
            if (GetValue(stmt, out content))
            {
                // The text is stored as given in ShortDebounce.Content, with no check of its form
                // here.
                ParseInfo.Options.ShortDebounce.Content = content;
            }
        }
    }
}
