/*
 * Pin output whose validation derives an expander id from the pin's port, fetches that expander's
 * pin mapping, and reports HW_EXPANDER_NOT_HAVE_CPU_PIN when the pin is not listed there.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    internal class IoExpNoChangePinOutput : PinOutputBase
    {
        public IoExpNoChangePinOutput(QCode.PinName pin, ITextLocation location)
            : base(pin, location)
        {
        }

        public override void CollectInformation(System.IServiceProvider provider)
        {
            base.CollectInformation(provider);
        }

        public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.Validate(ec, provider);
            var service = provider.GetService<IIoExpanderService>();
            // The id depends on the port alone, so every pin on one port is checked against the
            // same mapping, matched on both Port and Feet.
            var swId = IoExpanderHelper.GetExpanderSwId(Pin.Port);
            var pin = service.GetPinMapping(swId).Pins.FirstOrDefault(p => p.Port == Pin.Port && p.Feet == Pin.Feet);
            if (pin == null) ec.Add(Location, QCodeErrorId.HW_EXPANDER_NOT_HAVE_CPU_PIN, Pin.ToString());
        }

        public override int Code
        {
            get { return 2; }
        }
    }
}
