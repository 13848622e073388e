/*
 * Builds column header text from a BaseOption<ColumnType> and a tool enum value. When the tool is
 * among the ToolId[] passed as the converter parameter, each underscore in option.Text becomes a
 * line break; otherwise the underscores are removed. Example: "ROM_Size" becomes "ROM\r\nSize" or
 * "ROMSize". Any other input returns an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using Quaneno.Tools;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// HeaderToStringConverter
    /// </summary>
    internal class HeaderToStringConverter : IMultiValueConverters
    {
        /// <summary>
        /// constructor
        /// </summary>
        public HeaderToStringConverter() : base(2, string.Empty)
        {
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The type tests use exact GetType equality, so a subclass of
                // BaseOption<ColumnType> returns the empty string. A null parameter throws here,
                // and the catch also returns the empty string.
                if (!VerifyValues(values) || values[0].GetType() != typeof(BaseOption<ColumnType>) || !values[1].GetType().IsEnum || parameter.GetType() != typeof(ToolId[])) return DefaultValue;

                var tools = (ToolId[])parameter;

                var option = (BaseOption<ColumnType>)values[0];

                var tool = (ToolId)values[1];

                return tools.Any(value => value == tool) ? option.Text.Replace("_", "\r\n") : option.Text.Replace("_", "");
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
