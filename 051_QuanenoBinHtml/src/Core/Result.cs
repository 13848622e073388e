/*
 * Adapts a possibly null Option to the result interfaces: the text, number and raw getters fall
 * back to an empty string, zero and an empty string when no option is present, while Value reads
 * the option directly.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Util;

namespace Quaneno.Bin.Html.Core
{
    /// <typeparam name="TOptionType">Option value type</typeparam>
    class Result<TOptionType> : ITypeResult<TOptionType>
    {
        #region Fields and Constructor
        private readonly Option<TOptionType> _option;
        #endregion

        public Result(Option<TOptionType> option)
        {
            _option = option;
        }

        #region IResult implement
        public string GetText()
        {
            return _option == null ? "" : _option.Text;
        }

        public int GetValue()
        {
            return _option == null ? 0 : (int)_option.Digital;
        }

        public string GetRawText()
        {
            // Digital is written as lowercase hex without padding, e.g. 255 becomes "ff".
            return _option == null ? "" : _option.Digital.ToString("x");
        }
        #endregion

        #region ITypeResult implment
        /// <summary>
        /// Value has no null fallback, so it requires a non-null option.
        /// </summary>
        public TOptionType Value { get { return _option.Value; } }
        #endregion
    }
}
