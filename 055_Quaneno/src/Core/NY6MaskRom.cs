/*
 * Holds the mask options for NY6MaskRom chips as chip-wide properties, plus per-pin settings kept
 * on NY6MicronPin objects in the base Pins collection. The constructor calls ResetMaskOptions,
 * which writes every chip-wide option and gives each pin the same per-pin defaults. Clone defers
 * to the base copy and returns it typed as this class.
 */
using System;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.Core
{
    public class NY6MaskRom : MicronMaskRomBase
    {
        internal NY6MaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile)
            : base(id, series, profile)
        {
            this.ResetMaskOptions();
        }

        public IrFreq IrFrequency { get; set; }

        public IrCarry IrCarry { get; set; }

        public PullHighR PullHightResistor { get; set; }

        public VddVoltage VddVoltage { get; set; }

        public SystemClock SpiClockSource { get; set; }

        public OptionSwitch PhCounterFunction { get; set; }

        public PwmCurrent PwmCurrent { get; set; }

        public OptionSwitch SpiEnable { get; set; }

        public OptionSwitch SpiSupplyVdd { get; set; }

        public OptionSwitch SpiPlayMode { get; set; }

        public OptionSwitch PowerOk { get; set; }

        public OptionSwitch MemLockFunction { get; set; }

        public OptionSwitch LvdSelectSet1 { get; set; }

        /// <summary>
        /// Sealed, so the call from the constructor always runs this body and no subclass can
        /// change the starting defaults. It runs after base(id, series, profile), so it reads Pins
        /// as the base constructor left it.
        /// </summary>
        public sealed override void ResetMaskOptions()
        {
            this.IrFrequency = IrFreq.FREQ_37_04;
            this.IrCarry = IrCarry.HIGH;
            this.PullHightResistor = PullHighR.STRONG;
            this.VddVoltage = VddVoltage.V3_0;
            this.SpiClockSource = SystemClock.CLOCK_8MHZ;
            this.PhCounterFunction = OptionSwitch.ENABLE;
            this.PwmCurrent = PwmCurrent.NORMAL;
            this.SpiEnable = OptionSwitch.ENABLE;
            this.SpiSupplyVdd = OptionSwitch.DISABLE;
            this.SpiPlayMode = OptionSwitch.ENABLE;
            this.PowerOk = OptionSwitch.ENABLE;
            this.MemLockFunction = OptionSwitch.DISABLE;
            this.LvdSelectSet1 = OptionSwitch.ENABLE;
            // Each entry of Pins is cast with as, so this loop expects the collection to hold only
            // NY6MicronPin objects. The values match those the NY6MicronPin constructor sets.
            NY6MicronPin[] ny6Pins = this.Pins.Select(mp => mp as NY6MicronPin).ToArray();
            foreach (NY6MicronPin pin in ny6Pins)
            {
                pin.Type = MicronPinType.BIDIR;
                pin.PullHigh = OptionSwitch.ENABLE;
                pin.RegisterPH = OptionSwitch.DISABLE;
                pin.LargeSink = OptionSwitch.DISABLE;
                pin.ConstantSink = OptionSwitch.DISABLE;
            }
            return;
        }

        public override object Clone()
        {
            return (NY6MaskRom)base.Clone();
        }
    }
}
