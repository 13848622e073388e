/*
 * Shows IR transmit carrier frequency and duty cycle together as "carrier / duty". Unless showing
 * is forced, the values are marked not available when no pin is in the configured IO mode. Both
 * options must exist or the result is null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    internal class IrTxOption : AbstractOptionField
    {
        /// <summary>
        /// When true, the pin scan is skipped and the combined result is always shown.
        /// </summary>
        private readonly bool _forceShow;
        private readonly PinIoModeType _iomode;

        public IrTxOption(bool forceShow, PinIoModeType iomode)
        {
            _forceShow = forceShow;
            _iomode = iomode;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult fCarrier = binfile.GetOption(OptionItem.IrTxCarrierFrequency);
            IResult duty = binfile.GetOption(OptionItem.IrTxDutyCycle);
            if (fCarrier == null || duty == null)
                return null;

            MultiResult multipleResult = new MultiResult($"{fCarrier.GetText()} / {duty.GetText()}", fCarrier, duty);

            if (_forceShow)
                return multipleResult;

            bool enableCol = false;
            var pins = binfile.GetPins();
            // Stops at the first pin whose IO mode matches. A single matching pin is enough to
            // enable the column.
            foreach (IPinWarp pin in pins)
            {
                // A direct cast, so every pin checked before a match must return a
                // Result<PinIoModeType> for PinIoMode.
                Result<PinIoModeType> mode = (Result<PinIoModeType>)pin.GetOption(OptionItem.PinIoMode);
                if (mode.Value == _iomode)
                {
                    enableCol = true;
                    break;
                }
            }

            if (enableCol)
                return multipleResult;

            // The values are still carried, but they are wrapped as not available.
            return new NaResult(multipleResult);
        }
    }
}
