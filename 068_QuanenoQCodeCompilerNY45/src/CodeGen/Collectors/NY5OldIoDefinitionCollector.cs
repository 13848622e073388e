/*
 * Turns the NY5 pin setup from INY45IoInfo and the IR polarity from IOptionService into
 * {port}_IO_MODE, {port}_Initial and Key{port} definitions. Collect makes several passes, each
 * folding pins into per-port bitmasks by setting or clearing bit (1 << Feet). The passes follow
 * the same rules as the NY4 collector, with two differences. No per-port value is exposed besides
 * the definition list. The Key definitions cover whichever ports the pins use rather than a fixed
 * A-to-B range.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    /// <summary>
    /// Original IO definitions (only for NY5)
    /// </summary>
    class NY5OldIoDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Collect appends to this list and never clears it.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

        public void Collect(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var info = provider.GetService<INY45IoInfo>();

            var portMode = new Dictionary<MicronPort, int>();

            // IO mode mask: bits of direct input pins in IRD normal or short mode, grouped by
            // port; for example, feet 1 and 3 give 0b1010 = 10.
            foreach (var item in info.DirectInputPins)
            {
                if (item.InputMode == PinInputMode.IRD_NORMAL || item.InputMode == PinInputMode.IRD_SHORT)
                {
                    int p = 0;
                    if (portMode.ContainsKey(item.Port)) p = portMode[item.Port];
                    p = p | (1 << (int)item.Feet);
                    portMode[item.Port] = p;
                }
            }

            foreach (var kv in portMode)
            {
                // Only ports with a bit set get a {port}_IO_MODE definition.
                if (kv.Value != 0)
                    defs.Add(new NyasmDefinition() { Name = string.Format("{0}_IO_MODE", kv.Key), Value = kv.Value.AsExpression() });
            }


            // A port enters this map when any pin on it reaches a branch below, even if its bits
            // stay clear.
            var common = new Dictionary<MicronPort, int>();
            foreach (var pin in info.Pins)
            {

                if (pin.Mode == PinMode.IRRX || pin.Mode == PinMode.IRRXDART || pin.Mode == PinMode.IRD_SHORT || pin.Mode == PinMode.IRD_NORMAL)
                {
                    int p = 0;
                    if (common.ContainsKey(pin.Port)) p = common[pin.Port];
                    p = p | (1 << ((int)pin.Feet));
                    common[pin.Port] = p;
                }
                else if (pin.Mode == PinMode.IRTX)
                {
                    int p = 0;
                    if (common.ContainsKey(pin.Port)) p = common[pin.Port];

                    // Active-high sets the transmit pin's bit and active-low clears it; any other
                    // IrActive value leaves the mask untouched.
                    if (IrCarry.ACTIVE_HI.Equals(opt.IrActive))
                    {
                        p = p | (1 << ((int)pin.Feet));
                    }
                    else if (IrCarry.ACTIVE_LO.Equals(opt.IrActive))
                    {
                        // 0x0F ^ bit keeps the other low-nibble bits: p = 0b0111 with Feet = 2
                        // gives mask 0x0B, and p becomes 0b0011.
                        p = p & (0x0F ^ (1 << ((int)pin.Feet)));
                    }

                    common[pin.Port] = p;
                }
                else if (pin.Mode == PinMode.Input)
                {
                    // An IRD input sets its bit only with a HiZ initial state, but always creates
                    // the port entry.
                    if (pin.InputMode == PinInputMode.IRD_SHORT || pin.InputMode == PinInputMode.IRD_NORMAL)
                    {
                        int p = 0;
                        if (common.ContainsKey(pin.Port)) p = common[pin.Port];
                        if (pin.OutputInitState == OutputInitial.HiZ)
                        {
                            p = p | (1 << (int)pin.Feet);
                        }

                        common[pin.Port] = p;

                    }
                }
                else if (pin.Mode == PinMode.Output)
                {
                    // Standard-mode outputs set their bit regardless of their initial state.
                    if (pin.OutputMode == PinOutputMode.Standard)
                    {
                        int p = 0;
                        if (common.ContainsKey(pin.Port)) p = common[pin.Port];
                        p = p | (1 << (int)pin.Feet);
                        common[pin.Port] = p;
                    }
                }
            }


            // Any output with a HiZ initial state sets its bit, whatever its output mode.
            foreach (var pin in info.Pins.Where(o => o.Mode == PinMode.Output))
            {
                var port = pin.Port;
                int p = 0;
                if (common.ContainsKey(port)) p = common[port];
                if (pin.OutputInitState == OutputInitial.HiZ)
                {
                    p = p | (1 << (int)pin.Feet);
                }
                common[port] = p;
            }

            // The IR transmit rule is reapplied after the output pass, as the last step on the
            // masks.
            foreach (var pin in info.Pins)
            {
                if (pin.Mode == PinMode.IRTX)
                {
                    var port = pin.Port;
                    int p = 0;
                    if (common.ContainsKey(port)) p = common[port];
                    if (IrCarry.ACTIVE_HI.Equals(opt.IrActive))
                    {
                        p = p | (1 << (int)pin.Feet);
                    }
                    else if (IrCarry.ACTIVE_LO.Equals(opt.IrActive))
                    {
                        p = p & (0x0F ^ (1 << ((int)pin.Feet)));
                    }
                    common[port] = p;
                }
            }


            foreach (var kv in common)
            {
                // Zero masks produce no {port}_Initial definition.
                if (kv.Value != 0)
                    defs.Add(new NyasmDefinition() { Name = string.Format("{0}_Initial", kv.Key), Value = kv.Value.AsExpression() });
            }

            // With matrix pins present, Key{port} is emitted only for ports that have direct
            // inputs, in the dictionary's enumeration order.
            if (info.MatrixPins.Count() > 0)
            {
                var direct = new Dictionary<MicronPort, int>();


                foreach (var pin in info.DirectInputPins)
                {
                    int p = 0;
                    if (direct.ContainsKey(pin.Port)) p = direct[pin.Port];
                    p = p | (1 << (int)pin.Feet);
                    direct[pin.Port] = p;
                }

                foreach (var kv in direct)
                {
                    defs.Add(new NyasmDefinition() { Name = string.Format("Key{0}", kv.Key), Value = kv.Value.AsExpression() });
                }
            }
            else
            {
                var direct = new Dictionary<MicronPort, int>();

                foreach (var pin in info.DirectInputPins)
                {
                    int p = 0;
                    if (direct.ContainsKey(pin.Port)) p = direct[pin.Port];
                    p = p | (1 << (int)pin.Feet);
                    direct[pin.Port] = p;
                }


                // Ports are taken from all pins, each port once, in the order it first appears.
                foreach (var port in info.Pins.Select(o => o.Port).Distinct())
                {
                    if (direct.ContainsKey(port))
                    {
                        var kv = direct[port];
                        defs.Add(new NyasmDefinition() { Name = string.Format("Key{0}", port), Value = kv.AsExpression() });
                    }
                    else if (info.DirectInputPins.Count() > ((int)port - (int)MicronPort.A) * 4)
                    {
                        // A used port with no direct input gets Key{port} = 0 only when the direct
                        // input count exceeds four times its offset from port A. For example,
                        // three direct inputs on port A give no KeyB, since 3 is not above 4.
                        defs.Add(new NyasmDefinition() { Name = string.Format("Key{0}", port), Value = 0.AsExpression() });
                    }
                }
            }
        }
    }
}
