/*
 * Builds the IR transmit summary "frequency / duty" from the bin file's carrier options. When not
 * forced to show, the summary is kept only if some pin's IO mode equals the mode given at
 * construction. Otherwise it is wrapped as an N/A result.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny45
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class IrTxOption : AbstractOptionField
    {
        private readonly bool _forceShow;
        private readonly PinIoModeType _iomode;

        public IrTxOption(bool forceShow, PinIoModeType iomode)
        {
            this._forceShow = forceShow;
            this._iomode = iomode;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult carrireFreq = binfile.GetOption(OptionItem.CarrierFrequency);
            IResult carrireDuty = binfile.GetOption(OptionItem.CarrierDuty);
            MultiResult result = new MultiResult(
                string.Format("{0} / {1}", carrireFreq.GetText(), carrireDuty.GetText()),
                carrireFreq, carrireDuty);

            if (this._forceShow)
                return result;

            bool existIr = false;
            // The scan stops at the first matching pin; with no pins at all the result is N/A
            // unless forceShow is set.
            foreach (IPinWarp pinWarp in binfile.GetPins())
            {
                if (((Result<PinIoModeType>)pinWarp.GetOption(OptionItem.PinIoMode)).Value == this._iomode)
                {
                    existIr = true;
                    break;
                }
            }

            if (existIr)
                return result;

            return new NaResult(result);
        }
    }
}
