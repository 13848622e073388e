/*
 * Builds the label of a matrix key from three bound values: a hidden flag, a step table type and a
 * zero-based index. Hidden keys read 1~N and others read N(table), where N is shown one-based and
 * an index of -1 appears as ?.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    // <MultiBinding Converter="{converter:MatrixKeyToStringConverter}">
    // <Binding Path="IsHidden"/><Binding Path="UnHookType"/><Binding Path="Value"/>
    // </MultiBinding>
    internal class MatrixKeyToStringConverter : IMultiValueConverters
    {
        public MatrixKeyToStringConverter() : base(3, String.Empty) { }

        public override object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(System.Boolean) ||
                    !values[1].GetType().IsEnum || values[2].GetType() != typeof(int))
                    return DefaultValue;

                bool isHidden = (bool)values[0];
                StepTableType stepTableType = (StepTableType)values[1];
                int value = (int)values[2];

                // Examples: hidden with index 4 gives 1~5; visible with index 4 and OKY2 gives
                // 5(OKY2); index -1 replaces the number with ?.
                return isHidden ? "1~" + (value == -1 ? "?" : System.Convert.ToString(value + 1)) :
                    (value == -1 ? "?" : System.Convert.ToString(value + 1)) + "(" + GetStepTableTypeDisplay(stepTableType) + ")";
            }
            catch { return DefaultValue; }
        }

        /// <summary>
        /// Table types other than IO1, OKY1 and OKY2 leave the parentheses empty.
        /// </summary>
        private string GetStepTableTypeDisplay(StepTableType stepTableType)
        {
            switch (stepTableType)
            {
                case StepTableType.IO1: return "IO1";
                case StepTableType.OKY1: return "OKY1";
                case StepTableType.OKY2: return "OKY2";
                default: return string.Empty;
            }
        }
    }
}
