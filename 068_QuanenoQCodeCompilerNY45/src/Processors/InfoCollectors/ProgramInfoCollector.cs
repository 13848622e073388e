/*
 * Derives program-wide lookup tables and feature flags from the pin mapping and the program model.
 * Without matrix pins it builds trValues, one entry per direct input pin. In both cases it lists
 * the ports that carry direct input pins, in PortA-to-PortH order. It then raises note-on channel
 * flags from the note-on states and flags IR receive when any IR path exists. When a custom QIO
 * block is present, it registers one QIO pin chosen from maxQioChannel.
 */
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors
{
    internal class ProgramInfoCollector : IProgramInfoCollector
    {
        public void CollectInfo(QCodeProgramOld prog)
        {
            if (prog.IOPinMapping.MatrixPins.Count() == 0)
            {
                //none matrix
                var valor = 0;
                // valor stays 0 throughout. Before each entry is stored, endValor is advanced to
                // the current pin's position, and the stored value is that position plus one.
                var endValor = 0;
                prog.trValues.Add(0);    //index 0 : not used. accessed through typeMap.
                // For pins ordered by port and then feet, each entry works out to (int)Port*4 +
                // Feet + 1, whatever gaps lie between pins. For example, feet 1 and then feet 3 on
                // port p give 4p+2 and 4p+4, because the second pin adds a gap of 1 to the running
                // value 4p+2.
                for (int programIndex = 0; programIndex < prog.IOPinMapping.DirectInputPins.Count(); ++programIndex)
                {
                    var pin = prog.IOPinMapping.DirectInputPins.ElementAt(programIndex);

                    if (programIndex > 0)
                    {
                        var prevPin = prog.IOPinMapping.DirectInputPins.ElementAt(programIndex - 1);

                        // Same port with missing feet in between: the missing positions are
                        // skipped so endValor lands on this pin.
                        if (pin.Port == prevPin.Port && pin.Feet - 1 != prevPin.Feet)
                        {
                            var diff = pin.Feet - prevPin.Feet - 1;
                            endValor += diff;
                        }
                        else if (pin.Port != prevPin.Port && !(pin.Feet == 0 && prevPin.Feet == 3))
                        {
                            // When the port changes but the pin is not the 3-to-0 step, the offset
                            // is 3 - previous feet + feet, plus 4 for each port skipped between;
                            // for example feet 2 on one port then 1 on the next adds 2.
                            var diff = 3 - prevPin.Feet + pin.Feet + (pin.Port - prevPin.Port - 1) * 4;
                            endValor += diff;
                        }
                        else if (pin.Port != prevPin.Port && (pin.Port - prevPin.Port) > 1)
                        {
                            var diff = (pin.Port - prevPin.Port - 1) * 4;
                            endValor += diff;
                        }
                    }
                    else
                    {
                        endValor = ((int)pin.Port - 0) * 4 + pin.Feet;
                    }

                    prog.trValues.Add(valor + endValor + 1);

                    // Moves to the position right after this pin, which the branches above assume
                    // when the next pin is handled.
                    ++endValor;
                }
            }

            if (prog.IOPinMapping.MatrixPins.Count() > 0)
            {
                var linkMask = new Dictionary<MicronPort, int>();
                var keyMask = new Dictionary<MicronPort, int>();

                foreach (var p in prog.IOPinMapping.Pins.Where(o => o.InputMode == PinInputMode.MatrixOutput))
                {
                    var value = 0;
                    if (linkMask.ContainsKey(p.Port))
                    {
                        value = linkMask[p.Port];
                    }
                    value |= 0x1 << p.Feet;
                    linkMask[p.Port] = value;
                }

                // Only the ports used as keys are read below, so this records which ports hold
                // direct input pins.
                foreach (var p in prog.IOPinMapping.DirectInputPins)
                {
                    var value = 0;
                    if (keyMask.ContainsKey(p.Port))
                    {
                        value = keyMask[p.Port];
                    }
                    value |= 0x1 << p.Feet;
                    keyMask[p.Port] = value;
                }

                // Walks the ports in enum order, so keyPortValues comes out sorted from PortA to
                // PortH with each port at most once.
                for (var port = MicronPort.PortA; port <= MicronPort.PortH; ++port)
                {
                    if (keyMask.ContainsKey(port))
                    {
                        prog.keyPortValues.Add(port);
                    }
                }

            }
            else
            {
                // Builds the same port list as the matrix case, in the same way.
                var keyMask = new Dictionary<MicronPort, int>();

                foreach (var p in prog.IOPinMapping.DirectInputPins)
                {
                    var value = 0;
                    if (keyMask.ContainsKey(p.Port))
                    {
                        value = keyMask[p.Port];
                    }
                    value |= 1 << p.Feet;
                    keyMask[p.Port] = value;
                }

                for (var port = MicronPort.PortA; port <= MicronPort.PortH; ++port)
                {
                    if (keyMask.ContainsKey(port))
                    {
                        prog.keyPortValues.Add(port);
                    }
                }
            }

            foreach (var kvp in prog.NoteOnStates)
            {
                // The path index is the note-on channel. A non-empty path at index i sets the flag
                // for channel i and raises maxNoteOnCh to at least i+1, so it ends as the highest
                // used channel plus one. Indices above 3 are ignored, and maxNoteOnCh never
                // decreases.
                for (int index = 0; index < kvp.Value.Paths.Count; ++index)
                {
                    var path = kvp.Value.Paths[index];

                    if (path.IsNoPath == false)
                    {
                        switch (index)
                        {
                            case 0:
                                prog.noteOnCh0 = true;
                                prog.maxNoteOnCh = prog.maxNoteOnCh < 1 ? 1 : prog.maxNoteOnCh;
                                break;
                            case 1:
                                prog.noteOnCh1 = true;
                                prog.maxNoteOnCh = prog.maxNoteOnCh < 2 ? 2 : prog.maxNoteOnCh;
                                break;
                            case 2:
                                prog.noteOnCh2 = true;
                                prog.maxNoteOnCh = prog.maxNoteOnCh < 3 ? 3 : prog.maxNoteOnCh;
                                break;
                            case 3:
                                prog.noteOnCh3 = true;
                                prog.maxNoteOnCh = prog.maxNoteOnCh < 4 ? 4 : prog.maxNoteOnCh;
                                break;
                        }
                    }
                }
            }

            if (prog.IrReceivePaths.Count > 0)
            {
                prog.hasIrRx = true;
            }

            if(prog.QioCustom != null)
            {
                var qio = prog.Context.ServiceProvider.GetService<IQioService>();
                // Each port covers four QIO channels: the highest channel picks pin 0 of the port
                // at position maxQioChannel/4. For example, 9 selects PortC. Values of 28 and
                // above all map to PortH, and a negative value registers no pin.
                if (prog.maxQioChannel >= 0 && prog.maxQioChannel < 4)
                {
                    qio.UseQioPin(
                        PinName.Get(MicronPort.PortA, 0)
                        );
                }
                else if(prog.maxQioChannel >= 4 && prog.maxQioChannel < 8)
                {
                    qio.UseQioPin(
                        PinName.Get(MicronPort.PortB, 0)
                        );
                }
                else if (prog.maxQioChannel >= 8 && prog.maxQioChannel < 12)
                {
                    qio.UseQioPin(
                        PinName.Get(MicronPort.PortC, 0)
                        );
                }
                else if (prog.maxQioChannel >= 12 && prog.maxQioChannel < 16)
                {
                    qio.UseQioPin(
                        PinName.Get(MicronPort.PortD, 0)
                        );
                }
                else if (prog.maxQioChannel >= 16 && prog.maxQioChannel < 20)
                {
                    qio.UseQioPin(
                        PinName.Get(MicronPort.PortE, 0)
                        );
                }
                else if (prog.maxQioChannel >= 20 && prog.maxQioChannel < 24)
                {
                    qio.UseQioPin(
                        PinName.Get(MicronPort.PortF, 0)
                        );
                }
                else if (prog.maxQioChannel >= 24 && prog.maxQioChannel < 28)
                {
                    qio.UseQioPin(
                        PinName.Get(MicronPort.PortG, 0)
                        );
                }
                else if (prog.maxQioChannel >= 28)
                {
                    qio.UseQioPin(
                        PinName.Get(MicronPort.PortH, 0)
                        );
                }
            }
        }
    }
}
