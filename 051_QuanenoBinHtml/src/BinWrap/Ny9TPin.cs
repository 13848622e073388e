/*
 * Pin wrapper that overrides option lookup so that three option items are read through
 * GetFileOption, each with its own type argument, while every other item goes to AbstractPin.
 */
namespace Quaneno.Bin.Html.BinWrap
{
    #region using

    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    #endregion

    /// <summary>
    /// NM9TE/9TF/9TA/9TB/9TM/9T2/9T専用Pin
    /// </summary>
    internal class Ny9TPin : AbstractPin
    {
        /// <inheritdoc />
        public Ny9TPin(PinType pinType, IOption pin)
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
            // Each case fixes the type for its item: connection type uses ConnectType, amps uses
            // SinkCurrentType and time settings uses TimesType.
            switch (option)
            {
                case OptionItem.Internal_Connection_Type:
                    return this.GetFileOption<ConnectType>(option);
                case OptionItem.Amps_Type:
                    return this.GetFileOption<SinkCurrentType>(option);
                case OptionItem.Time_Settings:
                    return this.GetFileOption<TimesType>(option);
                // Unlisted items keep the base lookup, so removing a case sends that item back to
                // base.GetOption.
                default:
                    return base.GetOption(option);
            }
        }
    }
}
