/*
 * Turns port, pin, QIO, action-channel, melody and option settings into named assembler
 * definitions, each with an optional value expression built by CodegenHelper.AsExpression. Every
 * method is a C# iterator, so nothing is computed until the caller enumerates the result. Each
 * method reads only its own arguments, and the methods share no fields, so they can be called in
 * any order. Two methods fill eight numbered slots (P1 to P8) with ports taken in the fixed order
 * PA to PH and pad the unused slots with 0.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    internal partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmDefinition> Definitions(IVdxService vdxService, IActionService actionService)
        {
            var usedports = new List<MicronPort>();
            // A port counts as used if any VDX pin or any action pin sits on it. Where keeps the
            // PA to PH order, so pins on PC and PA give the list PA, PC.
            var upports = new[] { MicronPort.PA, MicronPort.PB, MicronPort.PC, MicronPort.PD, MicronPort.PE, MicronPort.PF, MicronPort.PG, MicronPort.PH }.Where(o => vdxService.VdxPins.Any(p => p.Port == o) || actionService.Pins.Any(p => p.Name.Port == o));
            usedports.AddRange(upports);

            for (int i = 0; i < 8; i++)
            {
                var name = string.Format("P{0}_AIO", (i + 1));
                // Slots past the used-port count get 0. With PA and PC used, P1_AIO is PA, P2_AIO
                // is PC, and P3_AIO to P8_AIO are 0.
                yield return new NyasmDefinition {Name = name, Value = i >= usedports.Count ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(usedports.ElementAt(i))};
            }
        }

        public IEnumerable<INyasmDefinition> Definitions(INY45IoInfo ioinfo)
        {
            // Holds one bitmask per port that has at least one output pin. Such a port is still
            // emitted when its mask stays 0.
            var portToOutputInfo = new Dictionary<MicronPort, int>();
            foreach (var p in ioinfo.OutputPins)
            {
                int inputInfo = 0;
                if (portToOutputInfo.ContainsKey(p.Port))
                    inputInfo = portToOutputInfo[p.Port];
                // Only open-collector pins with OutputBusyLow set a bit, at the pin's Feet index.
                // For example, two such pins at Feet 0 and 3 on one port give a mask of 9.
                if (p.Mode == PinMode.OpenCollector && p.OutputBusyLow)
                    inputInfo |= 1 << (int)p.Feet;
                portToOutputInfo[p.Port] = inputInfo;
            }
            foreach (var p in portToOutputInfo)
            {
                // Produces a name such as PB_AIO_INVERT whose value is the accumulated mask.
                yield return  new NyasmDefinition { Name = string.Format("{0}_AIO_INVERT", p.Key), Value = CodegenHelper.AsExpression(p.Value)};
            }
        }

        public IEnumerable<INyasmDefinition> Definitions(QCodeProgramOld _prog)
        {
            // This definition has a name but no value, so its presence alone is the signal.
            if(_prog.QioCustom!=null)
                yield return new NyasmDefinition { Name = "QIO_CUSTOM_Function" };
        }

        public IEnumerable<INyasmDefinition> Definitions(IQioService qio, IWavMarkService wavemarkStates,
            QCodeProgramOld _prog)
        {

            var pinsGroupedByPort = new List<string>();
            foreach (var port in new[] { MicronPort.PA, MicronPort.PB, MicronPort.PC, MicronPort.PD, MicronPort.PE, MicronPort.PF, MicronPort.PG, MicronPort.PH })
            {
                // Each port with any QIO pin gets an X_QIO_OUTPUT flag set to 1 and is queued, in
                // PA to PH order, for the P1 to P8 slots.
                if (qio.Pins.Any(p => p.Port == port))
                {
                    yield return new NyasmDefinition { Name = string.Format("{0}_QIO_OUTPUT", port), Value = CodegenHelper.AsExpression(1) };
                    pinsGroupedByPort.Add(port.ToString());
                }
            }
            // When there are no QIO pins but wave marks exist, PA is still assigned to P1_QIO.
            if (pinsGroupedByPort.Count == 0 && wavemarkStates.Items.Any())
                pinsGroupedByPort.Add("PA");
            for(int i =0;i < 8;i++)
                yield return new NyasmDefinition { Name = "P" + (i + 1) + "_QIO", Value = pinsGroupedByPort.Count <= i ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(pinsGroupedByPort[i]) };
            // Rounds the highest QIO channel up to a multiple of 8, capped at 32. A value of 9
            // gives 16, 17 gives 24, and 25 or more gives 32. A value of 0 or less emits nothing.
            if (_prog.maxQioChannel > 24)
                yield return new NyasmDefinition { Name = "QIO_Custom_Signal", Value = CodegenHelper.AsExpression(32) };
            else if (_prog.maxQioChannel > 16)
                yield return new NyasmDefinition { Name = "QIO_Custom_Signal", Value = CodegenHelper.AsExpression(24) };
            else if (_prog.maxQioChannel > 8)
                yield return new NyasmDefinition { Name = "QIO_Custom_Signal", Value = CodegenHelper.AsExpression(16) };
            else if (_prog.maxQioChannel > 0)
                yield return new NyasmDefinition { Name = "QIO_Custom_Signal", Value = CodegenHelper.AsExpression(8) };
        }

        public IEnumerable<INyasmDefinition> ActionChannelDefinitions(QCodeProgramOld _prog)
        {
            // Sets bit ch-1 for each channel, so channels 1 and 3 give 5. Duplicate channels leave
            // the mask unchanged, and an empty list yields 0.
            int value = _prog.actionChannels.Aggregate(0, (current, ch) => current | (1 << (ch - 1)));
            yield return new NyasmDefinition { Name = "Action_Channel", Value = CodegenHelper.AsExpression(value)};
        }

        public IEnumerable<INyasmDefinition> Definitions(IProgramConfig config, QCodeProgramOld _prog)
        {
            // A timebase is emitted only when some foreground or background melody play variant is
            // in use.
            if (config.hasFgPlayM || config.hasFgPlayMR || config.hasFgPlayMS || config.hasBg1PlayM || config.hasBg1PlayMR || config.hasBg1PlayMS || config.hasBg2PlayM || config.hasBg2PlayMR || config.hasBg2PlayMS)
            {
                // Values 1 to 5 map to 250us through 4ms. Any other value emits nothing.
                switch (_prog.melodyTimebase)
                {
                    case 2:
                        yield return new NyasmDefinition{ Name = "Melody_Timebase_500us"};
                        break;
                    case 3:
                        yield return new NyasmDefinition{ Name = "Melody_Timebase_1ms"};
                        break;
                    case 4:
                        yield return new NyasmDefinition{ Name = "Melody_Timebase_2ms"};
                        break;
                    case 5:
                        yield return new NyasmDefinition{ Name = "Melody_Timebase_4ms"};
                        break;
                    case 1:
                        yield return new NyasmDefinition{ Name = "Melody_Timebase_250us"};
                        break;
                }
            }

        }

        public IEnumerable<INyasmDefinition> Definitions(IOptionService options)
        {
            // Because of the &&, the cast to PinsModel runs only when the option is set. The flag
            // is emitted only if that model holds at least one entry.
            if (options.IsOptionSet(OptionId.ShortDebounce) && ((PinsModel)options.GetValue(OptionId.ShortDebounce)).Any())
            {
                yield return new NyasmDefinition { Name = "SHORT_DEBOUNCE_FUNCTION" };
            }
        }
    }
}
