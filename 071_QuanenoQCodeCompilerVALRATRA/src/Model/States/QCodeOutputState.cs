/*
 * Builds the per-pin output settings of an output state. Parsed values in Paths are matched by
 * position to the direct-output pins that INY7IoInfo reports, and each port is padded so that feet
 * 0 to 3 each get an entry. Every resulting IPinOutput then collects its own information from the
 * service provider. collectInformation clears OutputList first, so calling it again replaces the
 * earlier result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.States
{
    internal class QCodeOutputState : IQCodeOutputState, IReferenceable
    {
        public int Id { get; set; }


        public string Name { get; set; }


        public int RefCount { get; set; }


        public void AddRefCount()
        {
            this.RefCount++;
        }

        public ITextLocation Location { get; set; }


        ///<summary>
        /// collect information
        /// </summary>
        public void collectInformation(IServiceProvider provider)
        {
            IVdxService vdxSvc = provider.GetService<IVdxService>();
            var ioinfo = provider.GetService<INY7IoInfo>();
            // Only pins that PinUtil reports as direct outputs take part, and their order decides
            // which entry of Paths each pin gets.
            var pins = ioinfo.Pins.Where(o => PinUtil.IsDirectOutput(o));
            OutputList.Clear();
            for (int i = 0; i < pins.Count(); i++) {
                var pin = pins.ElementAt(i);
                // A pin beyond the number of Paths gets null, which becomes NoChange: three pins
                // and two values give the third pin NoChange. Values beyond the pin count are
                // ignored.
                var output = Paths.ElementAtOrDefault(i);
                this.OutputList.Add(createPinOutputFrom(output, pin.Name));
            }
            foreach (var port in pins.Select(o => o.Port).OrderBy(p => p).Distinct()) {
                var result = this.OutputList.Where(o => o.Pin.Port == port);
                // A port with fewer than four entries gets a NoChange output at no location for
                // each missing foot. With feet 0 and 2 present, feet 1 and 3 are appended after
                // all per-pin entries.
                if (result.Count() != 4) {
                    for (int i = 0; i < 4; i++) {
                        if (!result.Any(o => o.Pin.Port == port && o.Pin.Feet == i)) {
                            OutputList.Add(createPinOutputFrom(null, Quaneno.QCode.PinName.Get(port, i)));
                        }
                    }
                }
            }

            this.OutputList.ForEach(x => x.CollectInformation(provider));
        }

        private IPinOutput createPinOutputFrom(QCodeOutputStateValue output, Quaneno.QCode.PinName pin)
        {
            // Low and High share one class, with levels 0 and 1. Any type not listed keeps its
            // type in an UnknownPinOutput.
            if (output != null) {
                switch (output.Type) {
                    case QCodeOutputStateValueType.Low:
                        return new LowHighPinOutput(0, pin, output.Location);
                    case QCodeOutputStateValueType.High:
                        return new LowHighPinOutput(1, pin, output.Location);
                    case QCodeOutputStateValueType.NoChange:
                        return new NoChangePinOutput(pin, output.Location);
                    case QCodeOutputStateValueType.FD:
                        return new FdPinOutput(pin, output.Location);
                    case QCodeOutputStateValueType.AIO:
                        return new AioPinOutput(pin, output.Location);
                    case QCodeOutputStateValueType.VDX:
                        return new VdxPinOutput(output.NAME, pin, output.Location);
                    default:
                        return new UnknownPinOutput(output.Type, pin, output.Location);
                }
            }
            return new NoChangePinOutput(pin, Quaneno.QCode.Syntax.Location.NO_LOCATION);
        }

        public List<QCodeOutputStateValue> Paths { get; } = new List<QCodeOutputStateValue>();

        public Dictionary<string, int> VIOPATH { get; } = new Dictionary<string, int>();

        public readonly List<IPinOutput> OutputList = new List<IPinOutput>();
    }
}
