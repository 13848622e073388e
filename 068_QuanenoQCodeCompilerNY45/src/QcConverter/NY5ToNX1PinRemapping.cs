using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Transform;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    /// <summary>
    /// Assigns IR TX and reset source pins to the target's matching pins and every other source
    /// I/O pin, in order, to the next free target pin, and keeps the mapping.
    /// </summary>
    class NY5ToNX1PinRemapping : IPinRemappingService
    {
        public IEnumerable<Tuple<PinName, PinName>> Mappings => mapping.Select(o => new Tuple<PinName, PinName>(o.Key, o.Value));

        private Dictionary<PinName, PinName> mapping = new Dictionary<PinName, PinName>();

        public List<PinName> NotUsedPinAfterConvert = new List<PinName>();

        public NY5ToNX1PinRemapping(IMaskRom targetBody)
        {
            this.targetBody = targetBody as IMicronMaskRom;
        }

        IEnumerable<PinName> IPinRemappingService.NotUsedPinAfterConvert => NotUsedPinAfterConvert;

        public void LoadFrom(INY45IoInfo io, IErrorCollect ec)
        {
            Pin irTx = io.Pins.FirstOrDefault(o => o.Usage == NY45SpecialUsage.IR_TX);
            Pin reset = io.Pins.FirstOrDefault(o => o.Usage == NY45SpecialUsage.RESET);

            // The target's IR transmit and reset pins are withheld only when the source script
            // uses those functions.
            var avaiablePins = targetBody.Pins.Select(o => PinName.Get(o.Port, o.Feet));                        
            if (irTx != null)
            {
                avaiablePins = avaiablePins.Where(o => o != getNX1IrTxPin(targetBody));
            }

            if (reset != null)
            {
                avaiablePins = avaiablePins.Where(o => o != getNX1ResetPin(targetBody));
            }

            avaiablePins = avaiablePins.Where(o => o.Port != MicronPort.P1 || o.Feet > 5);
            // This count is taken after P1.0 to P1.5 are excluded, so it proves enough
            // pins remain for the loop below.
            if (avaiablePins.Count() < io.Pins.Count())
            {
                ec.Add(Location.NO_LOCATION, QCodeErrorId.E434_NOT_ENOUGH_IO_AVAILABLE, avaiablePins.Count(), "");
                return;
            }

            int originalPinIndex = 0;
            int bestPinIndex = 0;
            // The loop checks the count first, so a source with no pins maps nothing. An IR TX or
            // reset source pin goes to the target's matching pin when it has one.
            while (originalPinIndex < io.Pins.Count())
            {
                Pin sourcePin = io.Pins.ElementAt(originalPinIndex);
                PinName originalPin = sourcePin.Name;
                PinName specialPin = sourcePin == irTx ? getNX1IrTxPin(targetBody) : (sourcePin == reset ? getNX1ResetPin(targetBody) : null);
                if (specialPin != null)
                {
                    mapping[originalPin] = specialPin;
                    originalPinIndex++;
                    continue;
                }
                PinName bestPin = PinName.Get(avaiablePins.ElementAt(bestPinIndex).Port, avaiablePins.ElementAt(bestPinIndex).Feet);
                mapping[originalPin] = bestPin;
                originalPinIndex++;
                bestPinIndex++;
            }
        }

        public PinName GetRemappingPin(PinName originalPin)
        {
            if (mapping.ContainsKey(originalPin))
            {
                return mapping[originalPin];
            }

            // Pins with no mapping are returned unchanged.
            return originalPin;
        }
        public bool IsPinNeedRemapping(PinName pin)
        {
            return mapping.ContainsKey(pin);
        }

        /// <summary>
        /// Returns the first target pin that can toggle T1, or null if there is none.
        /// </summary>
        private PinName getNX1IrTxPin(IMicronMaskRom body)
        {
            var pin = body.Pins.OfType<MicronPin>().FirstOrDefault(o => o.Supports(MicronPinFunction.T1_TOGGLE));
            if (pin == null)
            {
                return null;
            }

            return PinName.Get(pin.Port, pin.Feet);
        }

        private PinName getNX1ResetPin(IMicronMaskRom body)
        {
            var pin = body.Pins.OfType<MicronPin>().FirstOrDefault(o => o.Supports(MicronPinFunction.RESET));
            if (pin == null)
            {
                return null;
            }

            return PinName.Get(pin.Port, pin.Feet);
        }

        private IMicronMaskRom targetBody;
    }
}
