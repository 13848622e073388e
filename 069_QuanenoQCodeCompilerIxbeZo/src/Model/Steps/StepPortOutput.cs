/*
 * Models a step that sets the output state of one port's pins. collectInformation turns the States
 * list into one pin-output object per state, using the normal I/O pin table or an IO expander's
 * pin mapping depending on the port. validate checks the port and then each pin output, and
 * codegen emits one macro carrying every pin's code. OutputList is rebuilt by collectInformation,
 * so validate and codegen must run after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepPortOutput : Step, INY4plusStep
    {
        /// <summary>
        /// The default constructor fills four VOID states, so four pins start as "leave unchanged".
        /// </summary>
        public StepPortOutput()
        {
            this.Type = StepType.OUTPUT_STATE;

            this.States.Add(new QCodeOutputStateValue { Type = QCodeOutputStateValueType.VOID });
            this.States.Add(new QCodeOutputStateValue { Type = QCodeOutputStateValueType.VOID });
            this.States.Add(new QCodeOutputStateValue { Type = QCodeOutputStateValueType.VOID });
            this.States.Add(new QCodeOutputStateValue { Type = QCodeOutputStateValueType.VOID });
        }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The given states are taken as they are; their count decides how many pin outputs
        /// collectInformation builds.
        /// </summary>
        public StepPortOutput(IList<QCodeOutputStateValue> states)
        {
            this.Type = StepType.OUTPUT_STATE;

            this.States.AddRange(states);
        }

        /// <summary>
        /// States run from the highest pin down; collectInformation reverses them so the last entry
        /// becomes pin 0.
        /// </summary>
        public readonly List<QCodeOutputStateValue> States = new List<QCodeOutputStateValue>();
        public EnumModel<MicronPort> Port { get; set; }
        /// <summary>
        /// Filled by collectInformation and read by validate and codegen.
        /// </summary>
        public List<IPinOutput> OutputList = new List<IPinOutput>();

        public override void collectInformation(IServiceProvider provider)
        {

            // An unknown port builds no outputs here; validate reports it as text not found.
            if (this.Port.Value == MicronPort._UNKNOWN_)
                return;

            if (IoExpanderHelper.IsExpanderPort(this.Port.Value))
            {
                collectAsIoExpander(provider);
                return;
            }

            collectAsNormal(provider);
        }

        private void collectAsNormal(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            var symbol = provider.GetService<ISymbolService>();
            var vdx = provider.GetService<IVdxService>();
            var iopin = provider.GetService<IIoPinService>();

            OutputList.Clear();

            if (Port.Value != MicronPort._UNKNOWN_)
            {

                // Reversing before numbering maps entries onto pin numbers: with four states,
                // States[3] becomes pin 0 and States[0] becomes pin 3.
                foreach (var ks in States.Reverse<QCodeOutputStateValue>().Select((o, i) => Tuple.Create(i, o)))
                {
                    var no = ks.Item1;
                    var pinName = PinName.Get(Port.Value, no);

                    // Checks whether the I/O pin table from IIoPinService lists this port and pin
                    // number.
                    var isExist = iopin.AsIoInfo().Pins.Any(p => p.Port == Port.Value && p.Feet == no);


                    var data = ks.Item2;
                    if (data != null)
                    {
                        var loc = data.Location;
                        // A VOID state on a pin the table lacks gets a special no-change output;
                        // any other state on a missing pin still gets its normal output class.
                        if (!isExist && data.Type == QCodeOutputStateValueType.VOID)
                        {
                            OutputList.Add(new NoChangeOnNonexistPinOutput(pinName, loc));
                        }
                        else
                        {
                            // Each state type maps to its own output class. HIGH and LOW share one
                            // class with level 1 or 0, and VDX also carries the state's name. A
                            // type not listed here adds no output for that pin.
                            switch (data.Type)
                            {
                                case QCodeOutputStateValueType.ANALOG_OUTPUT:
                                    OutputList.Add(new AioPinOutput(pinName, loc));
                                    break;
                                case QCodeOutputStateValueType.FAST_DUTY:
                                    OutputList.Add(new FdPinOutput(pinName, loc));
                                    break;
                                case QCodeOutputStateValueType.HIGH:
                                    OutputList.Add(new LowHighPinOutput(1, pinName, loc));
                                    break;
                                case QCodeOutputStateValueType.LOW:
                                    OutputList.Add(new LowHighPinOutput(0, pinName, loc));
                                    break;
                                case QCodeOutputStateValueType.VOID:
                                    OutputList.Add(new NoChangePinOutput(pinName, loc));
                                    break;
                                case QCodeOutputStateValueType.PULSE_OUTPUT:
                                    OutputList.Add(new PioPinOutput(pinName, loc));
                                    break;
                                case QCodeOutputStateValueType.QIO:
                                    OutputList.Add(new QioPinOutput(pinName, loc));
                                    break;
                                case QCodeOutputStateValueType.VDX:
                                    OutputList.Add(new VdxPinOutput(data.NAME, pinName, loc));
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // A null state entry is treated as no change, with no source location.
                        OutputList.Add(new NoChangePinOutput(pinName, Syntax.Location.NO_LOCATION));
                    }
                }

            }


            // Each output then gathers its own information from the services.
            foreach (var o in this.OutputList)
            {
                o.CollectInformation(provider);
            }
        }

        private void collectAsIoExpander(IServiceProvider provider)
        {
            var iioexp =  provider.GetService<IIoExpanderService>();

            // The expander's switch id selects the pin mapping, which replaces the normal pin
            // table for the existence check.
            var swid = IoExpanderHelper.GetExpanderSwId(this.Port.Value);

            var mapping = iioexp.GetPinMapping(swid);

            OutputList.Clear();

            foreach (var ks in States.Reverse<QCodeOutputStateValue>().Select((o, i) => Tuple.Create(i, o)))
            {
                var no = ks.Item1;
                var pinName = PinName.Get(Port.Value, no);

                var isExist = mapping.Pins.Any(p => p.Port == Port.Value && p.Feet == no);


                var data = ks.Item2;
                if (data != null)
                {
                    var loc = data.Location;
                    if (!isExist && data.Type == QCodeOutputStateValueType.VOID)
                    {
                        OutputList.Add(new NoChangeOnNonexistPinOutput(pinName, loc));
                    }
                    else
                    {
                        // Only HIGH, LOW and VOID have expander output classes; every other type
                        // becomes an IoExpUnknownPinOutput that keeps the type.
                        switch (data.Type)
                        {
                            case QCodeOutputStateValueType.HIGH:
                                OutputList.Add(new IoExpLowHighPinOutput(1, pinName, loc));
                                break;
                            case QCodeOutputStateValueType.LOW:
                                OutputList.Add(new IoExpLowHighPinOutput(0, pinName, loc));
                                break;
                            case QCodeOutputStateValueType.VOID:
                                OutputList.Add(new IoExpNoChangePinOutput(pinName, loc));
                                break;
                            default:
                                OutputList.Add(new IoExpUnknownPinOutput(data.Type, pinName, loc));
                                break;
                        }
                    }
                }
                else
                {
                    // A null entry uses the normal no-change output, not the expander one.
                    OutputList.Add(new NoChangePinOutput(pinName, Syntax.Location.NO_LOCATION));
                }
            }

            foreach (var o in this.OutputList)
            {
                o.CollectInformation(provider);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var option = provider.GetService<IOptionService>();
            var iopin = provider.GetService<IIoPinService>();
            var vdx = provider.GetService<IVdxService>();

            if (Port.Value == MicronPort._UNKNOWN_)
                errors.Add(this.Location, QCodeErrorId.TEXT_NOT_FOUND, Port.Value.ToString());

            // Expander ports must have their expander enabled. Other ports are checked against the
            // mask ROM's pin list, and only when the option body is an IMicronMaskRom.
            if (IoExpanderHelper.IsExpanderPort(this.Port.Value))
            {
                var iioexpander = provider.GetService<IIoExpanderService>();
                var swid = IoExpanderHelper.GetExpanderSwId(this.Port.Value);

                if (!iioexpander.IsEnabled(swid))
                    errors.Add(this.Port.Location, QCodeErrorId.FEATURE_NOT_SUPPORTED, "IO Expander " + swid);

            }
            else
            {
                var mask = option.Body as IMicronMaskRom;
                if (mask != null && !mask.Pins.Any(pin => pin.Port == Port.Value))
                    errors.Add(this.Location, QCodeErrorId.PORT_NOT_PRESENT_IN_MASK, Port.Value.ToString());
            }


            // Per-pin checks run after the port checks and write to the same error collector.
            foreach (var o in this.OutputList)
                o.Validate(errors, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Takes the same branch as collectInformation, so OutputList holds the matching output
            // classes.
            if (IoExpanderHelper.IsExpanderPort(this.Port.Value))
            {
                return codegenAsIoExpander(provider);
            }
            else
            {
                return codegenAsNormal(provider);
            }
        }

        private INyasmCode codegenAsNormal(IServiceProvider provider)
        {
            var port = Port.Value;
            // Looks up the outputs for pins 0 to 3 of this port; the macro takes the port and then
            // their four codes in pin order.
            var f = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 0);
            var s = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 1);
            var t = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 2);
            var fo = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 3);
            return new NyasmCommand("M_QCI_SetPxOut",
                CodegenHelper.AsExpression(port),
                CodegenHelper.AsExpression(f.Code),
                CodegenHelper.AsExpression(s.Code),
                CodegenHelper.AsExpression(t.Code),
                CodegenHelper.AsExpression(fo.Code));
        }

        private INyasmCode codegenAsIoExpander(IServiceProvider provider)
        {
            var excoService = provider.GetService<IIoExpanderService>();
            var port = Port.Value;

            int expid, portid;
            // The service converts the port into the expander id and port id that the macro takes
            // first.
            excoService.TryGetCodegenParam(port, out expid, out portid);

            // Outputs for pins 0 to 5 are looked up, so the expander macro takes six pin codes
            // after the two ids.
            var zero = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 0);
            var one = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 1);
            var two = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 2);
            var three = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 3);
            var four = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 4);
            var five = OutputList.FirstOrDefault(o => o.Pin.Port == port && o.Pin.Feet == 5);

            return new NyasmCommand("M_QCI_SetEXPxOut",
                CodegenHelper.AsExpression(expid),
                CodegenHelper.AsExpression(portid),
                CodegenHelper.AsExpression(zero.Code),
                CodegenHelper.AsExpression(one.Code),
                CodegenHelper.AsExpression(two.Code),
                CodegenHelper.AsExpression(three.Code),
                CodegenHelper.AsExpression(four.Code),
                CodegenHelper.AsExpression(five.Code)
                );
        }
    }
}
