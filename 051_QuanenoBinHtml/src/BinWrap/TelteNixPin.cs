/*
 * Pin wrapper that intercepts three option items and reads each through GetFileOption with a fixed
 * type argument, handing every other item to AbstractPin.GetOption.
 */
namespace Quaneno.Bin.Html.BinWrap
{
    #region using

    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    #endregion

    /// <summary>
    /// NM8F/8G/8A/8P/8B/8W/8TO/8K/58 専用Pin
    /// </summary>
    internal class TelteNixPin : AbstractPin
    {
        /// <inheritdoc />
        public TelteNixPin(PinType pinType, IOption pin)
            : base(pinType, pin)
        {
        }

        /// <summary>
        /// Pin属性を取得する
        /// </summary>
        /// <param name="option">オプション</param>
        /// <returns>IResult</returns>
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                // Pull-up and pull-down behaviors both use PinInputType, so the two cases differ
                // only in the option passed on.
                case OptionItem.DC_PULL_UP_Behavior:
                    return this.GetFileOption<PinInputType>(option);
                case OptionItem.DC_PULL_DOWN_Behavior:
                    return this.GetFileOption<PinInputType>(option);
                // Push-pull LED behavior is read as SwitchType instead.
                case OptionItem.DC_PUSH_PULL_LED_Behavior:
                    return this.GetFileOption<SwitchType>(option);
                // Any other item falls through to the base lookup.
                default:
                    return base.GetOption(option);
            }
        }
    }
}
