/*
 * Emits the NY5 package test mode definitions. FT_Test and both test pins come from the options.
 * Each pin gives a bit mask (C_FT_In or C_FT_Out) and its port name (P_FT_InData or P_FT_OutData).
 * One pass over all pins then builds two masks for each of ports A to H: an initial mask starting
 * at 0x0F and an IO mode mask starting at 0. Both are written out for all eight ports as
 * FT_{port}_INITIAL and FT_{port}_IO_MODE.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    /// <summary>
    /// Final Test - Package Test Mode
    /// </summary>
    class NY5PackageTestModeCodeCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        IEnumerable<INyasmDefinition> INyasmDefinitionProvider.Definitions => defs;

        public void Collect(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            AddDefine("FT_Test", opt.PackageTestMode, "Final Test (package test mode)");
            var inpin = opt.PackageTestInputPin;
            AddDefine("C_FT_In", 1 << (int)inpin.Feet, "Final Test input pin");
            // The port goes in as its enum name through string interpolation, not as a number as
            // in the NY4 collector.
            AddDefine("P_FT_InData", $"{inpin.Port}", null);
            var outpin = opt.PackageTestOutputPin;
            AddDefine("C_FT_Out", 1 << (int)outpin.Feet, "Final Test output pin");
            AddDefine("P_FT_OutData", $"{outpin.Port}", null);


            var info = provider.GetService<INY45IoInfo>();

            var initValues = new Dictionary<MicronPort, int>();
            var ioValues = new Dictionary<MicronPort, int>();

            // Seeding every port from A to H makes each one get both definitions even with no pin
            // on it. A pin on any other port that reaches a &= or |= line below throws
            // KeyNotFoundException, because the compound assignment reads the key first.
            new List<MicronPort>() {
                MicronPort.A, MicronPort.B, MicronPort.C, MicronPort.D,
                MicronPort.E, MicronPort.F, MicronPort.G, MicronPort.H
            }.ForEach(o =>
            {
                initValues[o] = 0x0F;
                ioValues[o] = 0x00;
            });

            foreach (var pin in info.Pins)
            {
                //Initial values
                if (pin.Mode == PinMode.Output && pin.OutputInitState == OutputInitial.Low)
                {
                    // Clears only this pin's bit: an output on foot 2 with a Low initial state
                    // turns 0x0F into 0x0B. Other initial states leave the bit set.
                    initValues[pin.Port] &= (0x0F ^ (1 << (int)pin.Feet));
                }
                else if (pin.Mode == PinMode.IRTX)
                {
                    // Active-low IR transmit pins start with their bit cleared; any other polarity
                    // leaves it set.
                    if (IrCarry.ACTIVE_LO.Equals(opt.IrActive))
                        initValues[pin.Port] &= (0x0F ^ (1 << (int)pin.Feet));
                }

                //IoMode values
                if (pin.Mode == PinMode.Input && (pin.InputMode == PinInputMode.IRD_NORMAL || pin.InputMode == PinInputMode.IRD_SHORT))
                {
                    // The IO mode bit is set only for IRD-mode inputs and standard-mode outputs;
                    // every other pin leaves it 0.
                    ioValues[pin.Port] |= (1 << (int)pin.Feet);
                }
                else if (pin.Mode == PinMode.Output && pin.OutputMode == PinOutputMode.Standard)
                {
                    ioValues[pin.Port] |= (1 << (int)pin.Feet);
                }
            }

            foreach (var kv in initValues)
            {
                // Written with an empty comment rather than none, through the int overload.
                AddDefine($"FT_{kv.Key}_INITIAL", kv.Value, "");
            }

            foreach (var kv in ioValues)
            {
                AddDefine($"FT_{kv.Key}_IO_MODE", kv.Value, "");
            }


        }

        /// <summary>
        /// The default comment is the empty string, whereas the NY4 collector passes null for pins
        /// without a comment.
        /// </summary>
        private void AddDefine(string name, bool value, string comment = "")
        {
            AddDefine(name, (value ? 1 : 0), comment);
        }

        private void AddDefine(string name, string value, string comment = "")
        {
            defs.Add(new NyasmDefinition()
            {
                Name = name,
                Value = value.AsExpression(),
                Comment = comment,
            });
        }

        private void AddDefine(string name, int value, string comment = "")
        {
            defs.Add(new NyasmDefinition()
            {
                Name = name,
                Value = value.AsExpression(),
                Comment = comment
            });
        }
    }
}
