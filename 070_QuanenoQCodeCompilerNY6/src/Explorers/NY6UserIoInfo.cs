/*
 * Builds the NY6 pin descriptions for one mask ROM body and lets callers look up a pin by name or
 * by port and feet. The constructor asks MaskRomManager for the body and gives each of its pins
 * the special usages it can take. It then keeps the pins in the order the body lists them.
 */
using Quaneno.Core;
using Quaneno.QCode.Explorer;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Explorers
{
    class NY6UserIoInfo : IUserIoInfo
    {
        public NY6UserIoInfo(MaskRomId bodyId = (MaskRomId)(-1))
        {
            IMicronMaskRom body = MaskRomManager.GetBody(bodyId) as IMicronMaskRom;
            // If the body is not found or is not an IMicronMaskRom, the object stays usable but
            // has an empty pin list.
            if (body == null) return;

            var creator = new PinOptionFactory();
            foreach (MicronPin pin in body.Pins)
            {
                NY6PinInfo info = new NY6PinInfo(pin.Port, pin.Feet, creator);
                // Every pin gets these five usages; the three checks below add IR_TX, RESET and
                // OSCILLATOR only for pins that support the matching function.
                info.AddUsage(new SpecialUsage[] 
                {
                    NY6SpecialUsage.DIRECT_INPUT,
                    NY6SpecialUsage.DIRECT_OUTPUT,
                    NY6SpecialUsage.MATRIX_INPUT,
                    NY6SpecialUsage.MATRIX_OUTPUT,
                    NY6SpecialUsage.IR_RX 
                });
                if (pin.Supports(MicronPinFunction.IrTx))
                {
                    info.AddUsage(new SpecialUsage[] { NY6SpecialUsage.IR_TX });
                }
                if (pin.Supports(MicronPinFunction.CircuitReset))
                {
                    info.AddUsage(new SpecialUsage[] { NY6SpecialUsage.RESET });
                }
                if (pin.Supports(MicronPinFunction.Oscillator))
                {
                    info.AddUsage(new SpecialUsage[] { NY6SpecialUsage.OSCILLATOR });
                }
                pins.Add(info);
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this list already exists when the
        /// constructor adds to it.
        /// </summary>
        private List<NY6PinInfo> pins = new List<NY6PinInfo>();

        public IEnumerable<IPinInfo> Pins
        {
            get { return pins; }
        }

        public IPinInfo this[string name]
        {
            get
            {
                var pin = PinName.Get(name);
                return this[pin.Port, pin.Feet];
            }
        }

        public IPinInfo this[MicronPort port, int feet]
        {
            get
            {
                // Returns the first match, or null when no pin has that port and feet.
                return pins.Where(o => o.Port == port && o.Feet == feet).FirstOrDefault();
            }
        }

        public void SetUsage(SpecialUsage usage, IEnumerable<PinName> pins)
        {
            
        }
    }
}
