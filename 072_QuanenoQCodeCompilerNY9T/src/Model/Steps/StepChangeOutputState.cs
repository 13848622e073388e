/*
 * Implements the step that switches the chip's output state and generates its assembly. Code
 * generation merges each pin's IO1, IO2 and VIO values into per-port bitmasks. It then emits
 * OUTPUT_STATE and/or AIO_STATE commands per port, wrapped in a begin/end group.
 * collectInformation pairs the state's VIO-typed paths with direct-output pins by position and
 * registers the path names as pin signals with the Vdx service. Validation reports an undefined
 * state or use inside interrupt handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model.States;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepChangeOutputState : Step
    {
        public StepChangeOutputState()
        {
            Type = StepType.OUTPUT_STATE;
        }

        #region implementaion methods of IStep

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            provider.GetService<IOutputStateService>().AddRefCount(Name);
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            var outputStateService = provider.GetService<IOutputStateService>();
            var ioInfo = provider.GetService<INY9TIoInfo>();
            var outputState = outputStateService.GetOutputState(Name) as NY9TOutputState;
            var operatingPorts = new List<MicronPort>(ioInfo.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT)
                .Select(o => o.Port).Distinct());

            // Per-port accumulators: three bitmasks, plus flags recording whether the port needs
            // the plain-output command, the VIO command, or both.
            var io1Value = new Dictionary<MicronPort, int>();
            var io2Value = new Dictionary<MicronPort, int>();
            var vioFillZero = new Dictionary<MicronPort, bool>();
            var vio = new Dictionary<MicronPort, int>();
            var vioFillNotZero = new Dictionary<MicronPort, bool>();

            foreach (var pinOutput in outputState.OutputList)
            {
                var port = pinOutput.Pin.Port;
                // All three masks are created together for a port, so io2Value and vio always have
                // every key that io1Value has.
                if (!io1Value.ContainsKey(port))
                {
                    io1Value[port] = 0;
                }

                if (!io2Value.ContainsKey(port))
                {
                    io2Value[port] = 0;
                }

                if (!vio.ContainsKey(port))
                {
                    vio[port] = 0;
                }

                // Each pin contributes its value shifted to its Feet position and ORed into the
                // port mask; e.g. Io1Value 1 on Feet 3 adds 8, so with Feet 0 also set the mask is
                // 9.
                io1Value[port] |= pinOutput.Io1Value << pinOutput.Pin.Feet;
                io2Value[port] |= pinOutput.Io2Value << pinOutput.Pin.Feet;
                vio[port] |= pinOutput.VioValue << pinOutput.Pin.Feet;
                // A single pin with VioValue 0 is enough to require OUTPUT_STATE for its port,
                // even if other pins on that port use VIO.
                if (pinOutput.VioValue == 0)
                {
                    vioFillZero[port] = true;
                }
                else
                {
                    vioFillNotZero[port] = true;
                }
            }

            // Second pass over the combined VIO mask: a positive mask forces AIO_STATE and a zero
            // mask forces OUTPUT_STATE. A port with mixed pins ends up with both flags and gets
            // both commands.
            foreach (var port in vio.Keys)
            {
                if (vio[port] > 0)
                {
                    vioFillNotZero[port] = true;
                }
                else
                {
                    vioFillZero[port] = true;
                }
            }

            var ret = new NyasmCodeCollection();

            // The comment and group markers bracket all per-port commands, so the port commands
            // form one group in the output.
            ret.AddCode(new NyasmComment("change output state:" + Name))
                .AddCode(NyasmBeginGroupCode.Instance);

            // Ports are taken from io1Value's keys; for each port, OUTPUT_STATE (port, IO1 mask,
            // IO2 mask) is emitted before AIO_STATE (port, VIO mask).
            foreach (var pair in io1Value)
            {
                var port = pair.Key;
                var portIo1 = pair.Value;
                var portIo2 = io2Value[port];
                var portVio = vio[port];
                if (vioFillZero.ContainsKey(port) && vioFillZero[port])
                {
                    ret.AddCode(new NyasmCommand("OUTPUT_STATE",
                        new INyasmExpression[]
                        {port.AsExpression(), portIo1.AsExpression(), portIo2.AsExpression()}));
                }

                if (vioFillNotZero.ContainsKey(port) && vioFillNotZero[port])
                {
                    ret.AddCode(new NyasmCommand("AIO_STATE",
                        new INyasmExpression[]
                        {port.AsExpression(), portVio.AsExpression()}));
                }
            }
            ret.AddCode(NyasmEndGroupCode.Instance);

            return ret;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var ioInfo = provider.GetService<INY9TIoInfo>();
            var ec = provider.GetService<IErrorCollect>();
            var outputStateService = provider.GetService<IOutputStateService>();

            // Undefined states are skipped here; validate reports them instead.
            if (outputStateService.Contains(Name))
            {
                var outputState = outputStateService.GetOutputState(Name);
                // Path i is paired with the i-th direct-output pin. The loop stops once the pins
                // run out, so extra paths register nothing.
                for (var index = 0; index < outputState.Paths.Count; index++)
                {
                    var pathInfo = outputState.Paths[index];
                    if (index >= outputState.Paths.Count || index >= ioInfo.DirectOutputPins.Count())
                    {
                        break;
                    }

                    
                    var pin = ioInfo.DirectOutputPins.ElementAtOrDefault(index);
                    // Only VIO-typed paths register a signal; the path's name and location are
                    // attached to the paired pin's name.
                    if(pathInfo.Type == QCodeOutputStateValueType.VIO)
                    {
                        if (pin != null)
                        {
                            provider.GetService<IVdxService>().SetPinSignal(pin.Name, pathInfo.NAME, pathInfo.Location);
                        }
                    }
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // As with input states, the else-if reports either the undefined-state error or the
            // interrupt error, never both.
            if (!provider.GetService<IOutputStateService>().Contains(Name))
            {
                ec.Add(Location, QCodeErrorId.Q3023__STEP__OUTPUT_STATE__CHANGE_USING_NOT_DEFINED_OUTPUTSTATE, Name);
            }
            else if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Q3074__CAN_NOT_RUN_STEP_IN_INTERRUPT_HANDLING_DURING_NOT_ENABLE_INTERRUPT, "output state");
            }
        }
        #endregion
    }
}
