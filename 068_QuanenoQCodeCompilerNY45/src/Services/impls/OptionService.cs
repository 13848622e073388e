/*
 * Exposes the program's compile options through IOptionService by reading them from the Option
 * object of the QCodeProgramOld given at construction. Most members pass straight through. The two
 * package test pins and the package test mode are instead read by id through GetValue and
 * converted here. Timebase is the one member that also writes back.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    using Quaneno.QCode.Compiler.NY45.Model;

    class OptionService : IOptionService
    {
        /// <summary>
        /// Nothing is cached: every member reads prog.Option again at each call, so later changes
        /// to the program's options show through here.
        /// </summary>
        private QCodeProgramOld prog;

        public OptionService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }
        #region IOptionService Members

        public IMaskRom Body
        {
            get { return prog.Option.Body; }
        }

        public ChipFamily ChipFamily
        {
            get { return prog.Option.ChipFamily; }
        }

        public ChipGroup ChipGroup
        {
            get { return prog.Option.ChipGroup; }
        }

        public SystemClock Clock
        {
            get { return prog.Option.Clock; }
        }

        public int Debounce
        {
            get { return prog.Option.Debounce; }
        }

        public PinName PackageTestInputPin
        {
            // The as cast yields null when the option holds no PinName, and then pin 0 of the
            // default MicronPort is returned instead.
            get { return (this.GetValue(OptionId.PackageTestInputPin) as PinName) ?? PinName.Get(default(MicronPort), 0); }
        }

        public bool PackageTestMode
        {
            // True only when the stored switch equals OptionSwitch.On; any other switch value
            // reads as false.
            get { return (OptionSwitch)GetValue(OptionId.PackageTestMode) == OptionSwitch.On; }
        }

        public PinName PackageTestOutputPin
        {
            get { return (this.GetValue(OptionId.PackageTestOutputPin) as PinName) ?? PinName.Get(default(MicronPort), 0); }
        }

        public bool PowerOnTrigger
        {
            get { return prog.Option.PowerOnTrigger; }
        }

        public bool Ramp
        {
            get { return prog.Option.Ramp; }
        }

        public int Random
        {
            get { return prog.Option.Random; }
        }

        public SerialControlMode SerialControlMode
        {
            get { return prog.Option.SerialControlMode; }
        }

        public ClockTimeBase Timebase
        {
            get { return prog.Option.Timebase; }
            // Assigns into the program's own option set, so later reads through prog.Option, here
            // or elsewhere, see the new value.
            set { prog.Option.Timebase = value; }
        }

        public VoiceOutput VoiceOutput
        {
            get { return prog.Option.VoiceOutput; }
        }

        public IrCarry IrActive
        {
            get { return prog.Option.IrActive; }
        }

        public IrFreq IrFreq
        {
            get { return prog.Option.IrFreq; }
        }

        public object GetValue(OptionId id)
        {
            return prog.Option.GetValue(id);
        }

        public bool IsOptionSet(OptionId id)
        {
            return prog.Option.IsOptionSet(id);
        }

        public Quaneno.Core.ITextLocation GetOptionLocation(OptionId id)
        {
            return prog.Option.GetOptionLocation(id);
        }

        #endregion
    }
}
