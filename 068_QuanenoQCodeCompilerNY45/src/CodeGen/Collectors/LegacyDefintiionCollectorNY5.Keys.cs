/*
 * Turns compiler options, program configuration, IO pin information and foreground paths into
 * named Nyasm definitions for key scanning, the reset pin, special timer paths and serial control.
 * CollectDefinitions reads its services from a provider and yields, in this order: the matrix
 * debounce, direct-key bit masks for ports A through H, matrix input and output masks, and the
 * pull-high setting. The other public methods each produce a small group of definitions on their
 * own. Each pin's Feet value picks one bit in its port's mask. Because every method uses yield, no
 * service is read until the caller enumerates the result.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Plugins;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {

        /// <summary>
        /// Nothing is yielded when the provider is null; the services are fetched only on the first
        /// MoveNext of the returned sequence.
        /// </summary>
        public IEnumerable<INyasmDefinition> CollectDefinitions(IServiceProvider provider)
        {
            if (provider != null)
            {
                IOptionService options = provider.GetService<IOptionService>();
                IProgramConfig programConfig = provider.GetService<IProgramConfig>();
                INY45IoInfo ioPins = provider.GetService<INY45IoInfo>();

                // Yielded first, so MKEY_Db always leads the sequence when the provider is not
                // null.
                yield return collectMatrixDebounce(options,ioPins);
                yield return new NyasmDefinition() { Name = "MKEY_VarDb", Value = programConfig.hasDebounceTime ? "on".AsExpression() : "off".AsExpression() };
                yield return new NyasmDefinition() { Name = "DirectKey", Value = ioPins.DirectInputPins.Count() > 0 ? "on".AsExpression() : "off".AsExpression() };

                // Per-port masks keyed by port: enabled direct pins, low-trigger pins that get the
                // short debounce, and default states, where a high-trigger pin clears its bit.
                var signalEnableMask = new Dictionary<MicronPort,Int32>();
                var debounceConfigMask = new Dictionary<MicronPort, Int32>();
                var stateConfigMask = new Dictionary<MicronPort, Int32>();

                // An empty default lets the Any check below run unchanged when the low-trigger
                // option is not set.
                IEnumerable<PinModel> lowTriggerPins = new PinModel[0];
                if (options.IsOptionSet(OptionId.DirectKey_LowTrigger))
                {
                    lowTriggerPins = (PinsModel)options.GetValue(OptionId.DirectKey_LowTrigger);
                }

                foreach (Pin p in ioPins.DirectInputPins)
                {

                    if (!stateConfigMask.ContainsKey(p.Port))
                    {
                        // Any port that has a direct pin gets a DefState entry starting at 0x0F,
                        // which is the same value as the fallback used for unused ports.
                        stateConfigMask[p.Port] = 0x0F;
                    }

                    Int32 psmask = 0;
                    if (signalEnableMask.ContainsKey(p.Port))
                    {
                        psmask = signalEnableMask[p.Port];
                    }
                    // Bits accumulate per port, so direct pins with Feet 0 and 3 on port A give
                    // A_DKEY_EN = 0x09.
                    psmask = psmask | (1 << p.Feet);
                    signalEnableMask[p.Port] = psmask;


                    // Low-trigger pins are matched to direct pins by Name, not by object identity.
                    if (lowTriggerPins.Any(o=>o.Name == p.Name))
                    {
                        Int32 mask = 0;
                        if (debounceConfigMask.ContainsKey(p.Port))
                        {
                            mask = debounceConfigMask[p.Port];
                        }
                        mask = mask | (1 << p.Feet);
                        debounceConfigMask[p.Port] = mask;
                    }

                    if (p.HighTrigger)
                    {
                        Int32 mask = 0x0F;
                        if (stateConfigMask.ContainsKey(p.Port))
                        {
                            mask = stateConfigMask[p.Port];
                        }
                        // XOR with the pin's bit clears it from the 0x0F default, so a
                        // high-trigger pin with Feet 2 turns 0x0F into 0x0B.
                        mask = mask ^ (1 << p.Feet);
                        stateConfigMask[p.Port] = mask;
                    }
                }

                // Every port in this fixed list yields its EN, ShortDb and DefState definitions
                // even when no pin uses it, defaulting to 0, 0 and 15, so the output has a stable
                // set of names.
                var ports = new MicronPort[] { MicronPort.A, MicronPort.B, MicronPort.C, MicronPort.D, MicronPort.E, MicronPort.F, MicronPort.G, MicronPort.H };
                for (Int32 i = 0; i < ports.Length; i++)
                {
                    var p = ports[i];
                    if (signalEnableMask.ContainsKey(p))
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_DKEY_EN", Value = signalEnableMask[p].AsExpression() };
                    }
                    else
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_DKEY_EN", Value = 0.AsExpression() };
                    }

                    if (debounceConfigMask.ContainsKey(p))
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_DKEY_ShortDb", Value = debounceConfigMask[p].AsExpression() };
                    }
                    else
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_DKEY_ShortDb", Value = 0.AsExpression() };
                    }

                    if (stateConfigMask.ContainsKey(p))
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_DKEY_DefState", Value = stateConfigMask[p].AsExpression() };
                    }
                    else
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_DKEY_DefState", Value = 15.AsExpression() };
                    }
                }

                yield return new NyasmDefinition() { Name = $"matrixkey", Value = ioPins.MatrixPins.Count() > 0 ? "on".AsExpression() : "off".AsExpression() };
                // Each matrix entry pairs a strobe (Item1) with an input (Item2); mkey_gndscan is
                // 1 when any strobe is GND.
                yield return new NyasmDefinition() { Name = $"mkey_gndscan", Value = ioPins.MatrixPins.Any(o => o.Item1 == PinName.GND) ? 1.AsExpression() : 0.AsExpression() };
                var matrixInports = new Dictionary<MicronPort, Int32>();
                var matrixOutports = new Dictionary<MicronPort, Int32>();
                foreach (var item in ioPins.MatrixPins)
                {
                    var driveready = item.Item2;
                    var strobe = item.Item1;

                    // A GND strobe has no output bit to record, but its input pin is still added
                    // to the input mask below.
                    if (strobe != PinName.GND)
                    {
                        Int32 outcacheMask = 0;
                        if (matrixOutports.ContainsKey(strobe.Port))
                        {
                            outcacheMask = matrixOutports[strobe.Port];
                        }
                        outcacheMask = outcacheMask | (1 << strobe.Feet);
                        matrixOutports[strobe.Port] = outcacheMask;
                    }
                    Int32 incacheMask = 0;
                    if (matrixInports.ContainsKey(driveready.Port))
                    {
                        incacheMask = matrixInports[driveready.Port];
                    }
                    incacheMask = incacheMask | (1 << driveready.Feet);
                    matrixInports[driveready.Port] = incacheMask;

                }

                //matrix key port mask
                foreach (var item in ports)
                {
                    // Each port yields both MKEY_In and MKEY_Out, with 0 where no matrix pin uses
                    // that port.
                    var p = item;
                    if (matrixInports.ContainsKey(p))
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_MKEY_In", Value = matrixInports[p].AsExpression() };
                    }
                    else
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_MKEY_In", Value = 0.AsExpression() };
                    }

                    if (matrixOutports.ContainsKey(p))
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_MKEY_Out", Value = matrixOutports[p].AsExpression() };
                    }
                    else
                    {
                        yield return new NyasmDefinition() { Name = $"{p}_MKEY_Out", Value = 0.AsExpression() };
                    }
                }

                // Pull_High_Resistor is yielded only for Enable or Disable; any other value yields
                // no definition at all.
                if (ioPins.PullHighResistor == PullHighR.Enable)
                {
                    yield return new NyasmDefinition() { Name = $"Pull_High_Resistor", Value = 1.AsExpression() };
                }
                if (ioPins.PullHighResistor == PullHighR.Disable)
                {
                    yield return new NyasmDefinition() { Name = $"Pull_High_Resistor", Value = 0.AsExpression() };
                }
            }
        }

        /// <summary>
        /// Both debounce options must be set, otherwise both entries are 0. Each value is
        /// multiplied by 1000 and cast to Int16, which drops any fraction, so 0.5 becomes 500.
        /// </summary>
        private NyasmDefinition collectMatrixDebounce(IOptionService options, INY45IoInfo ioPins)
        {
            if (options.IsOptionSet(OptionId.MatrixKey_DebounceTime1) && options.IsOptionSet(OptionId.MatrixKey_DebounceTime2))
            {
                double debounceTime1 = (double)options.GetValue(OptionId.MatrixKey_DebounceTime1);
                double debounceTime2 = (double)options.GetValue(OptionId.MatrixKey_DebounceTime2);
                return new NyasmDefinition() { Name = "MKEY_Db", Value = new Int32[] { (Int16)(debounceTime1 * 1000.0), (Int16)(debounceTime2 * 1000.0) }.AsExpression() };
            }
            return new NyasmDefinition() { Name = "MKEY_Db", Value = new Int32[] { 0, 0 }.AsExpression() };
        }

        /// <summary>
        /// Unlike CollectDefinitions, there is no null check on the provider. Nothing is yielded
        /// when ResetMode is not set.
        /// </summary>
        public IEnumerable<INyasmDefinition> CollectResetDefinitions(IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            if (options.IsOptionSet(OptionId.ResetMode))
            {
                if ((ResetMode)options.GetValue(OptionId.ResetMode) == ResetMode.PA7_External_RESET)
                {
                    // Both branches yield the same RESET definition. Only modes other than
                    // PA7_External_RESET add RESET_Floating.
                    yield return new NyasmDefinition() { Name = "RESET", Value = new NyasmNumberExpression(1, 2, 4), Comment = "RESET pin assign to" };
                }
                else
                {
                    yield return new NyasmDefinition() { Name = "RESET", Value = new NyasmNumberExpression(1, 2, 4), Comment = "RESET pin assign to" };
                    yield return new NyasmDefinition() { Name = "RESET_Floating", Value = 0X01.AsExpression(), Comment = "RESET pin is floating" };
                }
            }
        }

        public IEnumerable<INyasmDefinition> CollectSpecialTimerDefinitions(IServiceProvider provider)
        {
            IPathService paths = provider.GetService<IPathService>();
            Int32 idleCNT = 0;
            // Each timer path name has its own bit. A path counts only when it exists and has at
            // least one step, so 4ms and 1ms paths with steps give 0x10 + 0x4 = 0x14.
            foreach (var item in new Dictionary<String, Int32>() {
                { "4ms",0x10},
                { "2ms",0x8},
                { "1ms",0x4},
                { "512us",0x2},
                { "256us",0x1}
            })
            {
                if (paths.ContainsFgPath(item.Key) && paths.GetFgPath(item.Key).Steps.Count > 0)
                {
                    idleCNT = idleCNT + item.Value;
                }
            }
            yield return new NyasmDefinition() { Name = "SPECIAL_TIMER_PATH", Value = idleCNT.AsExpression() };
            yield break;
        }

        /// <summary>
        /// The mode is checked with Equals against the raw option value, so SCRX is 1 only when
        /// that value equals SerialControlMode.Enable.
        /// </summary>
        public IEnumerable<INyasmDefinition> CollectSerialControlDefinitions(IOptionService options, IPathService paths)
        {
            yield return new NyasmDefinition() { Name = "SCRX", Value = SerialControlMode.Enable.Equals(options.GetValue(OptionId.SerialControl_Mode)) ? 1.AsExpression() : 0.AsExpression() };

            // The clock pin is yielded whenever its option is set, whatever the mode. P_ holds the
            // pin's port, and C_ is a one-bit mask, for example Feet 5 gives 0x20.
            if (options.IsOptionSet(OptionId.SerialControl_ClockPin))
            {
                PinName clockPin = (PinName)options.GetValue(OptionId.SerialControl_ClockPin);
                yield return new NyasmDefinition() { Name = "P_SCRX_CLK", Value = clockPin.Port.AsExpression() };
                yield return new NyasmDefinition() { Name = "C_SCRX_CLK", Value = (1 << clockPin.Feet).AsExpression() };
            }
            else
            {
                yield return new NyasmDefinition() { Name = "P_SCRX_CLK", Value = 0.AsExpression() };
                yield return new NyasmDefinition() { Name = "C_SCRX_CLK", Value = 0.AsExpression() };
            }

            // The data pin, unlike the clock pin, also needs the mode to be Enable. Otherwise both
            // of its entries are 0.
            if (SerialControlMode.Enable.Equals(options.GetValue(OptionId.SerialControl_Mode)) && options.IsOptionSet(OptionId.SerialControl_DataPin))
            {
                PinName dataPin = (PinName)options.GetValue(OptionId.SerialControl_DataPin);
                yield return new NyasmDefinition() { Name = "P_SCRX_DAT", Value = dataPin.Port.AsExpression() };
                yield return new NyasmDefinition() { Name = "C_SCRX_DAT", Value = (1 << dataPin.Feet).AsExpression() };
            }
            else
            {
                yield return new NyasmDefinition() { Name = "P_SCRX_DAT", Value = 0.AsExpression() };
                yield return new NyasmDefinition() { Name = "C_SCRX_DAT", Value = 0.AsExpression() };
            }

            // SCRX_PATH is 1 only when an SC_RX foreground path exists and the mode is Enable; the
            // path's step count is not checked here.
            if (paths.ContainsFgPath("SC_RX") && SerialControlMode.Enable.Equals(options.GetValue(OptionId.SerialControl_Mode)))
            {
                yield return new NyasmDefinition() { Name = "SCRX_PATH", Value = 1.AsExpression() };
            }
            else
            {
                yield return new NyasmDefinition() { Name = "SCRX_PATH", Value = 0.AsExpression() };
            }
        }

    }
}
