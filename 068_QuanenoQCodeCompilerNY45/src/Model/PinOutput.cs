/*
 * Models pin output targets, each exposing five integer values (Io1, Io2, Fd, Qio, Vio) plus a
 * collection hook and a validation hook that take their services from an IServiceProvider. A
 * low/high output puts its level in Io1. A VDX output sets Io2 and Vio to 1, registers its signal
 * with the VDX service while collecting, and checks the pin mode, the signal and the VIO action
 * files while validating. An unknown output reports -1 everywhere and always adds an error. Shared
 * checks in the base class look the pin up by port and feet.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    internal abstract class PinOutputBase : IPinOutput
    {
        public abstract int Io1Value { get; }
        public abstract int Io2Value { get; }
        public abstract int FdValue { get; }
        public abstract int QioValue { get; }
        public abstract int VioValue { get; }

        public PinName Pin { get; private set; }
        protected ITextLocation Location { get; private set; }

        public PinOutputBase(PinName pin, ITextLocation location)
        {
            this.Pin = pin;
            this.Location = location;
        }

        public virtual void CollectInformation(IServiceProvider provider)
        {
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        #region Common validate functions

        /// <summary>
        /// Adds E386 when no pin of the configured mask ROM body has the same port and feet as this
        /// output's pin.
        /// </summary>
        protected void validatePinExists(IErrorCollect ec, IServiceProvider provider)
        {
            if ((provider.GetService<IOptionService>().Body as IMicronMaskRom).Pins.FirstOrDefault(p => p.Port == Pin.Port && p.Feet == Pin.Feet) == null)
            {
                ec.Add(this.Location, QCodeErrorId.E386_IOPinNotSupportedByThis, Pin.ToString());
            }
        }

        protected void validatePinReserved(IErrorCollect ec, IServiceProvider provider)
        {
            // A pin missing from the IO info gets no reserved-pin error here.
            var p = provider.GetService<INY45IoInfo>().Pins.FirstOrDefault(o => o.Port == this.Pin.Port && o.Feet == this.Pin.Feet);
            if (p == null)
            {
                return;
            }
            var mode = p.Mode;
            // The check is an inclusive range over the mode enum, so every mode declared between
            // DIRECT_INPUT and DIRECT_INPUT_PULLUPdown counts as a reserved input.
            if (mode >= QCode.PinMode.DIRECT_INPUT && mode <= QCode.PinMode.DIRECT_INPUT_PULLUPdown)
            {
                ec.Add(this.Location, QCodeErrorId.E433_UsedReservedPin, Pin.ToString());
            }
            // Independent of the mode check, so one pin can receive both E433 and E135.
            if (p.Usage != NY45SpecialUsage.DIRECT_OUTPUT && p.Usage != SpecialUsage.NONE)
            {
                ec.Add(this.Location, QCodeErrorId.E135_UsedReservedIoPin, p.ToString());
            }
        }
        #endregion
    }

    internal class LowHighPinOutput : PinOutputBase
    {
        /// <summary>
        /// The level given at construction, returned unchanged as Io1Value.
        /// </summary>
        private int value;
        public LowHighPinOutput(int value,PinName pin, ITextLocation location)
            : base(pin, location)
        {
            this.value = value;
        }

        public override void CollectInformation(IServiceProvider provider)
        {
        }

        /// <summary>
        /// A low/high output collects nothing and is only checked for existence and reservation.
        /// </summary>
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            validatePinReserved(ec, provider);
        }

        public override int Io1Value
        {
            get { return value; }
        }

        public override int Io2Value
        {
            get { return 0; }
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
            get { return 0; }
        }
    }

    internal class VdxPinOutput : PinOutputBase
    {
        private string signalName;
        public VdxPinOutput(string signalName, PinName pin, ITextLocation location)
            : base(pin, location)
        {
            this.signalName = signalName;
        }

        /// <summary>
        /// Registers the signal only when the IO info lists a VDX_OUT pin with this port and feet.
        /// Otherwise nothing is registered, and Validate later reports the signal as undefined or
        /// the pin as reserved.
        /// </summary>
        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);
            var vdxService = provider.GetService<IVdxService>();
            var ArchitectureName = provider.GetService<INY45IoInfo>();

            var portName = new Pin(Pin.Port, Pin.Feet);
            var s = this.signalName;

            if (ArchitectureName.Pins.Where(o => o.Mode == PinMode.VDX_OUT).Any(oo => oo.Name == PinName.Get(portName.Port, portName.Feet)))
            {
                vdxService.SetPinSignal(portName.Name, s, this.Location);
            }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            validatePinReserved(ec, provider);

            var pinDefService = provider.GetService<INY45IoInfo>();
            var vdxService = provider.GetService<IVdxService>();

            // Here the pin is matched by its name, whereas the shared checks match by port and
            // feet. If it is absent, only the errors from those checks remain.
            var p = pinDefService.Pins.FirstOrDefault(o => o.Name == this.Pin);
            if (p == null)
            {
                return;
            }

            // A pin not in VDX_OUT mode stops validation here, so the signal and VIO checks are
            // skipped.
            if (p.Mode != PinMode.VDX_OUT)
            {
                ec.Add(this.Location, QCodeErrorId.E135_UsedReservedIoPin, this.Pin.ToString());

                return;
            }
            // Reads the signals that CollectInformation registered through SetPinSignal. It
            // compares each tuple's first item to the signal name ignoring case, for example
            // "Led1" matches "LED1", and adds E533 when none matches.
            if (vdxService.SignalsOnPin(this.Pin).Any(o => string.Compare(o.Item1, this.signalName, true) == 0) == false)
            {
                ec.Add(this.Location, QCodeErrorId.E533_VDXSignalNotDefined, this.signalName);
            }

            // Check that there must be one action that are play't only in VIO
            var vioFileService = provider.GetService<IVioFileService>();
            var vioSignal = this.signalName;
            // HasFlag selects files whose play mode includes every bit of VioAction2. Each
            // selected file lacking the label gets its own E138, naming the file's first tuple
            // item.
            foreach (var f in vioFileService.AllVioFiles.Where(o => o.Item2.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.VioAction2)))
            {
                // A file passes only if one of its labels equals the signal,
                // ignoring case.
                if (!f.Item2.Labels.Any(o => string.Compare(o.Label, vioSignal, true) == 0))
                {
                    ec.Add(this.Location, QCodeErrorId.E138_ActionMustBeUsed, vioSignal, f.Item1);
                }
            }
        }

        /// <summary>
        /// VDX outputs report 0 for Io1, Fd and Qio and 1 for Io2 and Vio.
        /// </summary>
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
            get { return 1; }
        }
    }

    internal class UnknownPinOutput : PinOutputBase
    {
        /// <summary>
        /// Used only to produce the text of the E361 error.
        /// </summary>
        private QCodeOutputStateValueType type;
        public UnknownPinOutput(QCodeOutputStateValueType type, PinName pin, ITextLocation location)
            : base(pin, location)
        {
            this.type = type;
        }

        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            // Added on every validation, whether or not the pin exists; the reserved-pin check is
            // not run for this kind.
            ec.Add(this.Location, QCodeErrorId.E361_ThereIsNoPortOrFeet, type.QcText());
        }

        /// <summary>
        /// Every value is -1, unlike the 0 and 1 values of the other output kinds.
        /// </summary>
        public override int Io1Value
        {
            get { return -1; }
        }

        public override int Io2Value
        {
            get { return -1; }
        }

        public override int FdValue
        {
            get { return -1; }
        }

        public override int QioValue
        {
            get { return -1; }
        }

        public override int VioValue
        {
            get { return -1; }
        }
    }
}
