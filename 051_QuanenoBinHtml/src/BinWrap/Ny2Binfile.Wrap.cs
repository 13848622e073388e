/*
 * For the NY2L8195X chip series, rewrites the pin list from the base. OKY pins are wrapped so they
 * are shown as IO1 with their options hidden, and IO1 pins get a plain adapter. A synthetic OKY
 * pin is then appended at the end. Every other series gets the base list back unchanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.BinWrap
{
    partial class Ny2Binfile
    {
        class FakePinOky : IPinWarp
        {
            public bool HideOption => true;

            public IResult GetExtOption(ExtOptionItem option)
            {
                return null;
            }

            public string GetFullName()
            {
                return "IO1";
            }
            public string GetName()
            {
                return "IO1";
            }

            public IResult GetOption(OptionItem option)
            {
                return null;
            }

            public PinType GetPinType()
            {
                return PinType.OKY;
            }
        }

        /// <summary>
        /// Keeps the wrapped OKY pin's data but hides its options and reports its short name as
        /// "IO1".
        /// </summary>
        class PinOky : PinWrapAdapter
        {
            public PinOky(IPinWarp target) : base(target)
            {
            }

            public override bool HideOption => true;
            public override string GetName()
            {
                return "IO1";
            }
        }

        /// <summary>
        /// Adds no members of its own. It only marks the IO1 pin through its wrapper type.
        /// </summary>
        class PinIo1 : PinWrapAdapter
        {
            public PinIo1(IPinWarp target) : base(target)
            {
            }
        }

        protected override List<IPinWarp> GetPinsFromFile()
        {
            var pins = base.GetPinsFromFile();
            if (GetChip().ChipSeries == ChipSeries.NY2L8195X)
            {
                var ret =
                    new List<IPinWarp>();
                // Pin order from the base is kept, and each pin is either wrapped or passed
                // through once.
                foreach (var pin in pins)
                {
                    switch (pin.GetPinType())
                    {
                        case PinType.OKY:
                            ret.Add(new PinOky(pin));
                            break;
                        case PinType.IO1:
                            ret.Add(new PinIo1(pin));
                            break;
                        default:
                            ret.Add(pin);
                            break;
                    }
                }

                // The synthetic OKY pin is added after all real pins, so it is always last in the
                // list.
                ret.Add(new FakePinOky());
                return ret;
            }

            return pins;
        }
    }
}
