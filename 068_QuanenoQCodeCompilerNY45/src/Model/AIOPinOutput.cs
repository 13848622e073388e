/*
 * Models an output pin in AIO mode. CollectInformation records whether the pin's name is among the
 * action service's pins, and VioValue then reports 1 for such a pin and 0 otherwise. Validate
 * checks that the pin exists and is not reserved, and it requires at least one action config that
 * the service marks as multi.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    class AioPinOutput : PinOutputBase
    {
        public AioPinOutput(PinName pin, ITextLocation location)
            : base(pin, location)
        {
        }
        /// <summary>
        /// Only CollectInformation sets this, and nothing clears it. VioValue reads 0 if it is read
        /// before that pass has run.
        /// </summary>
        private bool pin_defined = false;
        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);
            var pins = provider.GetService<IActionService>().Pins;
            if (pins.Any(p => p.Name == this.Pin))
            {
                pin_defined = true;
            }
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            this.validatePinExists(ec, provider);
            this.validatePinReserved(ec, provider);
            IActionService service = provider.GetService<IActionService>();
            var qaconfigs = service.Configs;

            // An empty Configs list also raises AIO_VOICE_FILE, since Any returns false when there
            // is nothing to test.
            if (!qaconfigs.Any(c => service.IsMulti(c)))
            {
                ec.Add(Location, QCodeErrorId.AIO_VOICE_FILE);
            }
        }

        public override int Io1Value
        {
            get { return 0; }
        }

        public override int Io2Value
        {
            get { return 1; }
        }

        public override int FdValue
        {
            get { return 0; }
        }

        public override int QioValue
        {
            get { return 0; }
        }

        public override int VioValue
        {
            get
            {
                return pin_defined ? 1 : 0;
            }
        }
    }
}
