namespace Quaneno.Bin.Html.BinWrap
{
    #region using

    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    #endregion

    /// <summary>
    /// Pin
    /// </summary>
    internal class NY8F9_Pin : AbstractPin
    {
        /// <inheritdoc />
        public NY8F9_Pin(PinType pinType, IOption pin)
            : base(pinType, pin)
        {
        }
    }
}
