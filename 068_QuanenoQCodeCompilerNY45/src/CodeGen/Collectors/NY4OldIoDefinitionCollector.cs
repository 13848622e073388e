/*
 * Turns the NY4 pin setup from INY45IoInfo and the IR polarity from IOptionService into named port
 * definitions for the assembler. Collect makes several passes over the pins. Each pass folds a pin
 * into a per-port bitmask by setting or clearing bit (1 << Feet). The masks are then written out
 * as {port}_IO_MODE, {port}_Initial and Key{port} definitions. The Initial masks of ports A and B
 * are also exposed through PAInitial and PBInitial once Collect has run, and Definitions returns
 * the same list that Collect appends to.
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
    /// Original IO definitions (only for NY4)
    /// </summary>
    class NY4OldIoDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Collect appends to this list and never clears it.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        /// <summary>
        /// Initial mask of port A as written by Collect; it stays 0 when no pin on port A reached
        /// the initial-value map.
        /// </summary>
        public int PAInitial { get; private set; }

        /// <summary>
        /// Initial mask of port B, set the same way as PAInitial.
        /// </summary>
        public int PBInitial { get; private set; }

        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

        public void Collect(IServiceProvider provider)
        {
            var info = provider.GetService<INY45IoInfo>();
            var opt = provider.GetService<IOptionService>();

            var portMode = new Dictionary<MicronPort, int>();

            // IO mode mask: one bit per direct input pin in IRD normal or short mode, grouped by
            // port; for example, IRD pins on feet 0 and 2 of port A give 0b0101 = 5.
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
                // Ports with no bit set get no {port}_IO_MODE definition.
                if (kv.Value != 0)
                    defs.Add(new NyasmDefinition() { Name = string.Format("{0}_IO_MODE", kv.Key), Value = kv.Value.AsExpression() });
            }


            // A port enters this initial-value map as soon as any pin on it reaches one of the
            // branches below, even if its bits stay clear.
            var common = new Dictionary<MicronPort, int>();
            foreach (var pin in info.Pins)
            {

                // IR receive pins and IRD-mode pins always get their bit set.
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

                    // With active-high IR the transmit pin's bit is set and with active-low it is
                    // cleared; any other IrActive value leaves the mask as it was.
                    if (IrCarry.ACTIVE_HI.Equals(opt.IrActive))
                    {
                        p = p | (1 << ((int)pin.Feet));
                    }
                    else if (IrCarry.ACTIVE_LO.Equals(opt.IrActive))
                    {
                        // XOR with 0x0F gives every low-nibble bit except this pin's, so the AND
                        // clears only that bit there: p = 0b1011 with Feet = 1 gives mask 0x0D and
                        // p becomes 0b1001. Bits above the low nibble are cleared too.
                        p = p & (0x0F ^ (1 << ((int)pin.Feet)));
                    }

                    common[pin.Port] = p;
                }
                else if (pin.Mode == PinMode.Input)
                {
                    // An IRD input sets its bit only when its initial output state is HiZ;
                    // otherwise it still creates the port entry, with the bit left clear.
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
                    // Standard-mode outputs set their bit whatever their initial state; the next
                    // pass adds HiZ outputs of any mode.
                    if (pin.OutputMode == PinOutputMode.Standard)
                    {
                        int p = 0;
                        if (common.ContainsKey(pin.Port)) p = common[pin.Port];
                        p = p | (1 << (int)pin.Feet);
                        common[pin.Port] = p;
                    }
                }
            }


            // Every output pin puts its port in the map, and sets its bit when its initial state
            // is HiZ.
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

            // The IR transmit rule is applied once more after the output pass, so it is the last
            // step to touch the masks before they are written.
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
                // A zero mask produces no {port}_Initial definition, but PAInitial or PBInitial is
                // still set to 0 for that port.
                if (kv.Value != 0)
                    defs.Add(new NyasmDefinition() { Name = string.Format("{0}_Initial", kv.Key), Value = kv.Value.AsExpression() });

                if (kv.Key == MicronPort.A)
                {
                    PAInitial = kv.Value;
                }
                else if (kv.Key == MicronPort.B)
                {
                    PBInitial = kv.Value;
                }
            }



            // Both branches emit Key{port} from the per-port mask of the direct input pins.
            if (info.MatrixPins.Count() > 0)
            {
                var matrix = new Dictionary<MicronPort, int>();
                var direct = new Dictionary<MicronPort, int>();

                foreach (var pin in info.Pins.Where(o => o.InputMode == PinInputMode.MATRIX))
                {
                    int p = 0;
                    if (matrix.ContainsKey(pin.Port)) p = matrix[pin.Port];
                    p = p | (1 << (int)pin.Feet);
                    matrix[pin.Port] = p;
                }

                foreach (var pin in info.DirectInputPins)
                {
                    int p = 0;
                    if (direct.ContainsKey(pin.Port)) p = direct[pin.Port];
                    p = p | (1 << (int)pin.Feet);
                    direct[pin.Port] = p;
                }

                // Walks ports by enum value from A to B inclusive, so only ports numbered in that
                // range can get a Key definition.
                for (int i = (int)MicronPort.A; i <= (int)MicronPort.B; ++i)
                {
                    var port = (MicronPort)i;
                    if (direct.ContainsKey(port))
                    {
                        var kv = direct[port];
                        defs.Add(new NyasmDefinition() { Name = string.Format("Key{0}", port), Value = kv.AsExpression() });
                    }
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


                // Same A-to-B walk as in the matrix branch.
                for (int i = (int)MicronPort.A; i <= (int)MicronPort.B; ++i)
                {
                    var port = (MicronPort)i;
                    if (direct.ContainsKey(port))
                    {
                        var kv = direct[port];
                        defs.Add(new NyasmDefinition() { Name = string.Format("Key{0}", port), Value = kv.AsExpression() });
                    }
                    else if (info.DirectInputPins.Count() > ((int)port - (int)MicronPort.A) * 4)
                    {
                        // A port with no direct input still gets Key{port} = 0 when the number of
                        // direct inputs exceeds four times its offset from port A. Port A needs at
                        // least one direct input, and port B needs more than four. For example,
                        // five direct inputs all on port A give KeyA = their mask and KeyB = 0.
                        defs.Add(new NyasmDefinition() { Name = string.Format("Key{0}", port), Value = 0.AsExpression() });
                    }
                }
            }
        }
    }
}
