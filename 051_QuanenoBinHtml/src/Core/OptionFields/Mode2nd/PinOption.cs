/*
 * Returns one option item read straight from the first bin-file pin of the configured type,
 * ignoring the target passed in. The result is passed on unchanged, null included. First throws
 * InvalidOperationException when no pin matches.
 */
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.OptionFields.Mode2nd
{
    internal class PinOption : AbstractOptionField
    {
        private readonly PinType _pin;
        private readonly OptionItem _option;

        public PinOption(PinType pin, OptionItem option)
        {
            _pin = pin;
            _option = option;
        }

        /// <summary>
        /// Same as the constructor above, but also passes a field name to the base class.
        /// </summary>
        public PinOption(string name, PinType pin, OptionItem option) : base(name)
        {
            _pin = pin;
            _option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var pin = binfile.GetPins().First(p => p.GetPinType() == _pin);
            return pin.GetOption(_option);
        }
    }
}
