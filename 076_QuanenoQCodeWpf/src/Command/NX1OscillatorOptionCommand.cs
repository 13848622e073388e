/*
 * Edits the NX1 oscillator options through a dialog and writes the result back as option
 * statements. Run seeds the view model from the project's current OSC options and chip
 * capabilities, shows NX1OscillatorWindow, and returns without changes if the dialog is cancelled.
 * On OK, the chosen enum values are turned into their description strings on an OscillatorCodeGen.
 * The generated statements then replace the option section through LayoutManager. Sleep and SPI
 * flash voltage are set on the generator only in specific cases.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.Oscillator.CodeGenerator;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option.Oscillator;
using Quaneno.QCode.Wpf.View.Option.Oscillator;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1OscillatorOptionCommand : SectionCommand
    {
        public override void Run()
        {
            // Current values come from the project, while the Default* members are fixed per chip.
            // The default high clock is C_32MHz when the chip supports PowerOnHighClock64MHZ and
            // C_16MHz otherwise. TouchMode is true as soon as the project has at least one touch
            // key.
            var vm = new NX1OscillatorViewModel(CurrentProject.CurrentChip)
            {
                HighClockSource = CurrentProject.Options.OSC.HighClockMode,
                LowClockSource = CurrentProject.Options.OSC.LowClockMode,
                HighClock = CurrentProject.Options.OSC.HighClock,
                LVR = CurrentProject.Options.OSC.LVR,
                EXT_OSC = CurrentProject.CurrentChip.Supports(HardwareFunction.EXT_OSC),
                DefaultHighClockSource = OscillatorMode.QuarterHighCrystalDivider,
                DefaultHighClock = CurrentProject.CurrentChip.Supports(HardwareFunction.PowerOnHighClock64MHZ) ? ClockMode.C_32MHz : ClockMode.C_16MHz,
                DefaultLowClockSource = OscillatorMode.LowOscillator,
                DefaultTimeBase = TimeBaseMode.d8,
                Visibled_0_25ms = CurrentProject.CurrentChip.Support_0_25ms,
                Sleep = CurrentProject.Options.OSC.Sleep,
                LVR_Halt = CurrentProject.Options.OSC.LVR_Halt,
                TouchMode = CurrentProject.TouchKey.Count > 0,
            };

            // The stored SPI flash voltage is copied into the view model only when the SPI0 VDD
            // panel is visible.
            if (vm.SPI0_VDD_Visible)
            {
                vm.SPI0_VDD.SPI_Flash_Voltage = CurrentProject.Options.OSC.SPI_Flash_Voltage;
            }

            // Cancelling the dialog leaves the project's option statements untouched.
            if (!ShowDialog<NX1OscillatorWindow>(vm, true)) return;

            // Each setting is written as its enum description text, not as its enum name.
            var generator = new OscillatorCodeGen()
            {
                HighClockSource = vm.HighClockSource.GetDescription(),
                HighClockFrequency = vm.HighClock.GetDescription(),
                LVR = vm.LVR.GetDescription(),
                LowClockSource = vm.LowClockSource.GetDescription(),
                LVR_Halt = vm.LVR_Halt
            };

            // Only RTC sleep mode is written (as RTC_Only); any other sleep choice leaves the generator's
            // Sleep unset.
            if (vm.Sleep == Quaneno.QCode.Core.SleepMode.RTC)
            {
                generator.Sleep = "RTC_Only";
            }

            // Because && binds tighter than ||, this reads (NX12M5xA and Level2_Enabled) or (NX11M
            // and Level2_Enabled) or NX11P21A. An NX11P21A model therefore always writes the
            // voltage, the other two models write it only when Level2 is enabled, and any other
            // model never writes it.
            if (vm.SPI0_VDD is Spi0VddViewModel_NX12M5xA spi0VddViewModel_NX12M5XA && spi0VddViewModel_NX12M5XA.Level2_Enabled ||
                vm.SPI0_VDD is Spi0VddViewModel_NX11M spi0VddViewModel_NX11M && spi0VddViewModel_NX11M.Level2_Enabled ||
                vm.SPI0_VDD is Spi0VddViewModel_NX11P21A)
            {
                generator.SPIFlashVoltage = vm.SPI0_VDD.SPI_Flash_Voltage.GetDescription();
            }

            // The generator's output replaces the existing oscillator option statements in the
            // layout.
            LayoutManager.ReplaceOptionStatements(generator.Generate());
        }
    }
}
