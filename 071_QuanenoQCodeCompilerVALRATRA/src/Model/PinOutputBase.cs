using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    /// <summary>
    /// Base of the outputs of one pin. Code is the value the pin gets in M_QCI_SetPxOut: 0 low,
    /// 1 high, 2 no change, 3 action output, 4 FD.
    /// </summary>
    internal abstract class PinOutputBase : IPinOutput
    {
        public abstract int Code { get; }

        public Quaneno.QCode.PinName Pin { get; private set; }

        protected ITextLocation Location { get; private set; }

        protected PinOutputBase(Quaneno.QCode.PinName pin, ITextLocation location)
        {
            Pin = pin;
            Location = location;
        }

        public virtual void CollectInformation(IServiceProvider provider)
        {
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Reports an error when the selected body has no pin with this port and foot.
        /// </summary>
        protected void validatePinExists(IErrorCollect ec, IServiceProvider provider)
        {
            var body = provider.GetService<IOptionService>().Body as IMicronMaskRom;
            if (body != null && body.Pins.Any(p => p.Port == Pin.Port && p.Feet == Pin.Feet))
                return;
            ec.Add(Location, QCodeErrorId.PinNameNotExist, Pin.ToString());
        }

        /// <summary>
        /// Reports an error when the pin is reserved for a special usage.
        /// </summary>
        protected void validatePinReserved(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<INY7IoInfo>();
            if (ioInfo.ReservedPins.Any(o => o.Item2 == Pin))
            {
                ec.Add(Location, QCodeErrorId.PinReserved, Pin.ToString());
            }
        }
    }

    /// <summary>
    /// Drives a pin to a fixed level; Code returns the level as given, 0 for low and 1 for high.
    /// </summary>
    internal class LowHighPinOutput : PinOutputBase
    {
        private int value;

        public LowHighPinOutput(int value, Quaneno.QCode.PinName pin, ITextLocation location)
            : base(pin, location)
        {
            this.value = value;
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            validatePinReserved(ec, provider);
        }

        public override int Code
        {
            get { return value; }
        }
    }

    /// <summary>
    /// Drives a pin from a named signal of a VIO action file.
    /// </summary>
    internal class VdxPinOutput : PinOutputBase
    {
        private string signalName;

        public VdxPinOutput(string signalName, Quaneno.QCode.PinName pin, ITextLocation location)
            : base(pin, location)
        {
            this.signalName = signalName;
        }

        /// <summary>
        /// The signal is registered only for direct output pins, so Validate finds no signal on any
        /// other pin and reports it.
        /// </summary>
        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);
            var ioInfo = provider.GetService<INY7IoInfo>();
            var vdx = provider.GetService<IVdxService>();

            if (ioInfo.Pins.Any(o => o.IsDirectOutput() && o.Name == Pin))
            {
                vdx.SetPinSignal(Pin, signalName, Location);
            }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            validatePinReserved(ec, provider);

            var ioInfo = provider.GetService<INY7IoInfo>();
            var vdx = provider.GetService<IVdxService>();

            var pin = ioInfo.Pins.FirstOrDefault(o => o.Name == Pin);
            // Pins without an IO entry were already reported by the checks above.
            if (pin == null)
                return;

            if (!pin.IsDirectOutput())
            {
                ec.Add(Location, QCodeErrorId.BgPinNotSet, Pin.ToString());
                return;
            }

            if (!vdx.SignalsOnPin(Pin).Any(o => string.Compare(o.Item1, signalName, true) == 0))
            {
                ec.Add(Location, QCodeErrorId.VioNotSet, signalName);
            }

            // Every VIO file that a command plays as a whole must hold the signal.
            foreach (var vioFile in provider.GetService<IVioFileService>().AllVioFiles.Where(o => o.Item2.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.PlayVdx)))
            {
                if (!vioFile.Item2.Labels.Any(o => string.Compare(o.Label, signalName, true) == 0 || string.Compare(o.Name, signalName, true) == 0))
                {
                    ec.Add(Location, QCodeErrorId.VioSignalNotFound, signalName, vioFile.Item1);
                }
            }
        }

        public override int Code
        {
            get { return 3; }
        }
    }

    /// <summary>
    /// Stands for an output state value that has no meaning for a pin; Validate always reports it,
    /// and Code -1 marks it as unusable.
    /// </summary>
    internal class UnknownPinOutput : PinOutputBase
    {
        private QCodeOutputStateValueType type;

        public UnknownPinOutput(QCodeOutputStateValueType type, Quaneno.QCode.PinName pin, ITextLocation location)
            : base(pin, location)
        {
            this.type = type;
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            ec.Add(Location, QCodeErrorId.QCODE_022, type.QcText());
        }

        public override int Code
        {
            get { return -1; }
        }
    }
}
