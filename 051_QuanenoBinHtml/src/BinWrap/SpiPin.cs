/*
 * Pin wrapper whose full name is always an empty string, overriding GetFullName while every other
 * member keeps AbstractPin's behavior.
 */
namespace Quaneno.Bin.Html.BinWrap
{
    #region using

    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    #endregion

    /// <summary>
    /// NM15T専用Pin
    /// </summary>
    internal class SpiPin : AbstractPin
    {
        /// <inheritdoc />
        public SpiPin(PinType pinType, IOption pin)
            : base(pinType, pin)
        {
        }

        /// <summary>
        /// フルネームを取得する
        /// </summary>
        /// <returns>フルネーム文字列</returns>
        public override string GetFullName()
        {
            return string.Empty;
        }
    }
}
