/*
 * Rebuilds, as a build processor, the pin mapping of every IO expander in the program's IO
 * expander section. For each expander index it first clears all six mapping lists, so disabled
 * expanders end with empty mappings and a rerun does not duplicate entries. For enabled expanders,
 * each port pin is named and recorded, then turned into a pin object by applying its key/value
 * settings one by one through apply. The resulting mode sorts the pin into the direct input or
 * direct output list, and an existing matrix adds its rows and columns afterwards.
 */
using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax;
using ExpPin = Quaneno.QCode.Compiler.Pin;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Fills the pin mapping of every enabled IO expander from the section's pin settings: each of
    /// the six pins of its two ports becomes a direct input or output with its modes, and the
    /// matrix option gives the matrix rows (outputs) and columns (inputs).
    /// </summary>
    internal class AllocateIoExpanderPins : IProcessor
    {
        /// <summary>
        /// Returns a constant 1 no matter how many expanders or pins are processed.
        /// </summary>
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var model = provider.GetService<QCodeProgram>().IoExpanderSection;
            for (int exp = 0; exp < IoExpanderHelper.MAX_IO_EXPANDER; exp++)
            {
                var mapping = model.GetPinMapping(exp);
                // Clearing comes before the enable check so a disabled expander never keeps pins
                // from an earlier run.
                mapping.AllPins.Clear();
                mapping.DirectInputPins.Clear();
                mapping.DirectOutputPins.Clear();
                mapping.Pins.Clear();
                mapping.MatrixInputPins.Clear();
                mapping.MatrixOutputPins.Clear();
                if (!model.IsEnable(exp))
                {
                    continue;
                }

                foreach (var port in IoExpanderHelper.GetExpanderPorts(exp))
                {
                    // Six pins per port, so an expander with two ports names 12 pins. Every one
                    // goes into AllPins even when it has no settings.
                    for (int feet = 0; feet < 6; feet++)
                    {
                        var name = PinName.Get(port, feet);
                        mapping.AllPins.Add(name);
                        var settings = model.GetPinSettings(name);
                        // A pin without settings stays in AllPins only and gets no pin object.
                        if (settings == null)
                        {
                            continue;
                        }
                        var pin = new ExpPin(port, feet);
                        // Settings are applied in enumeration order, so a later entry for the same
                        // property overwrites an earlier one.
                        foreach (var item in settings)
                        {
                            apply(pin, item.Key.Value, item.Value.Value);
                        }
                        mapping.Pins.Add(pin);
                        // A pin whose settings never set IO keeps the pin's initial Mode. Unless
                        // that mode is Input or Output, the pin goes into neither direct list.
                        if (pin.Mode == PinMode.Input)
                            mapping.DirectInputPins.Add(name);
                        else if (pin.Mode == PinMode.Output)
                            mapping.DirectOutputPins.Add(name);
                    }
                }

                // Matrix rows and columns come from the matrix mapping as given, separately from
                // the per-pin settings above.
                if (model.MatrixExists(exp))
                {
                    var matrix = model.GetMatrixMapping(exp);
                    mapping.MatrixOutputPins.AddRange(matrix.Rows);
                    mapping.MatrixInputPins.AddRange(matrix.Columns);
                }
            }
        }

        /// <summary>
        /// Translates one reserved-word setting onto the pin. Keys not listed in the switch are
        /// ignored.
        /// </summary>
        private static void apply(ExpPin pin, ReservedWordId key, ReservedWordId value)
        {
            switch (key)
            {
                case ReservedWordId.IO:
                    // Values other than IN or OUT leave Mode unchanged.
                    if (value == ReservedWordId.IN) pin.Mode = PinMode.Input;
                    else if (value == ReservedWordId.OUT) pin.Mode = PinMode.Output;
                    break;
                case ReservedWordId.INPUT_TYPE:
                    // A value matching none of the three input keywords leaves InputMode
                    // unchanged.
                    if (value == ReservedWordId.INPUT_FLOAT) pin.InputMode = PinInputMode.Normal;
                    else if (value == ReservedWordId.INPUT_PULL_HIGH) pin.InputMode = PinInputMode.Pull;
                    else if (value == ReservedWordId.INPUT_PULL_LOW) pin.InputMode = PinInputMode.OD;
                    break;
                case ReservedWordId.TRIGGER:
                    // Any value other than TRIGGER_RISING, including TRIGGER_FALLING, sets
                    // HighTrigger to false.
                    pin.HighTrigger = value == ReservedWordId.TRIGGER_RISING;
                    break;
                case ReservedWordId.OUTPUT_INIT:
                    // The output initial state reuses the trigger keywords: rising selects High,
                    // falling selects Low, and anything else leaves it as it was.
                    if (value == ReservedWordId.TRIGGER_RISING) pin.OutputInitState = OutputInitial.High;
                    else if (value == ReservedWordId.TRIGGER_FALLING) pin.OutputInitState = OutputInitial.Low;
                    break;
                case ReservedWordId.OUTPUT_BUSY:
                    // Only TRIGGER_FALLING makes the busy output active-low. Any other value sets
                    // OutputBusyLow to false.
                    pin.OutputBusyLow = value == ReservedWordId.TRIGGER_FALLING;
                    break;
            }
        }
    }
}
