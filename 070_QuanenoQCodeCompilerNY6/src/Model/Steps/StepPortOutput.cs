/*
 * Builds the step that sets all four output feet of one port in a single command. Each of the four
 * path values becomes a pin-output object, built in collectInformation. validate and codegen both
 * read that list, so collectInformation has to run first. codegen reads the code of each foot from
 * 0 to 3 and emits M_QCI_SetPxOut for the port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepPortOutput : Step
    {
        /// <summary>
        /// The path values in source order. Index 0 is Path0, which ends up on foot 3.
        /// </summary>
        private List<QCodeOutputStateValue> _states = new List<QCodeOutputStateValue>();
        /// <summary>
        /// Filled by collectInformation with one output per foot. It stays empty when the port is
        /// undefined.
        /// </summary>
        public readonly List<IPinOutput> OutputList = new List<IPinOutput>();

        /// <summary>
        /// With no values given, all four paths mean no change, so the command leaves every foot as
        /// it was.
        /// </summary>
        public StepPortOutput()
        {
            Type = StepType.OUTPUT_STATE;
            _states.Add(new QCodeOutputStateValue
            {
                Type = QCodeOutputStateValueType.NOCHANGE
            });
            _states.Add(new QCodeOutputStateValue
            {
                Type = QCodeOutputStateValueType.NOCHANGE
            });
            _states.Add(new QCodeOutputStateValue
            {
                Type = QCodeOutputStateValueType.NOCHANGE
            });
            _states.Add(new QCodeOutputStateValue
            {
                Type = QCodeOutputStateValueType.NOCHANGE
            });
        }

        public StepPortOutput(IList<QCodeOutputStateValue> states)
        {
            Type = StepType.OUTPUT_STATE;
            // Any number of values is accepted. Missing Path properties then return null and are
            // treated as no change.
            _states.AddRange(states);
        }

        public EnumModel<Quaneno.Core.MicronPort> Port { get; set; }

        public QCodeOutputStateValue Path0
        {
            get { return _states.Count < 1 ? null : _states[0]; }
        }
        public QCodeOutputStateValue Path1
        {
            get { return _states.Count < 2 ? null : _states[1]; }
        }
        public QCodeOutputStateValue Path2
        {
            get { return _states.Count < 3 ? null : _states[2]; }
        }
        public QCodeOutputStateValue Path3
        {
            get { return _states.Count < 4 ? null : _states[3]; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var ioserv = provider.GetService<INY6IoInfo>();
            // The list is cleared first, so running collectInformation again does not add
            // duplicate outputs.
            OutputList.Clear();
            if (Port.Value != MicronPort.Undefined)
            {
                // The paths are taken in reverse, so Path3 maps to foot 0. For example, states
                // [A,B,C,D] give foot 0 = D and foot 3 = A. A missing path counts as no change.
                foreach (var o in new QCodeOutputStateValue[] { Path3, Path2, Path1, Path0 }.Select((o, i) => Tuple.Create(i, o)))
                {
                    var pin = PinName.Get(Port.Value, o.Item1);
                    // The placeholder output is used only when the pin is missing from the device
                    // and its path asks for no change. A missing pin with a real value still goes
                    // to createPinOutput, so the output's own validation can report it.
                    if ( !ioserv.Pins.Any(p=>(p.Port == pin.Port)&&(p.Feet==pin.Feet)) && (o.Item2 == null || o.Item2.Type == QCodeOutputStateValueType.NOCHANGE))
                    {
                        //disable invalid pins
                        OutputList.Add(createNoExistPinOutput(pin));
                    }
                    else
                    {
                        var pstat = o.Item2;
                        OutputList.Add(createPinOutput(pstat, pin));
                    }
                }
            }
            foreach (var o in OutputList)
            {
                // Each output resolves what it needs, such as a VDX link, after the full list is
                // built.
                o.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var ioInfo = provider.GetService<IIoPinService>();
            var vdxService = provider.GetService<IVdxService>();
            if (Port.Value == MicronPort.Undefined)
            {
                // The message argument is the enum's name, produced by ToString.
                ec.Add(Location, QCodeErrorId.ER_WRONG_PORTNO, Port.Value.ToString());
            }
            // The port must have at least one pin on the mask ROM body. The cast assumes Body
            // implements IMicronMaskRom.
            if ((optionService.Body as IMicronMaskRom).Pins.All(o=>o.Port != Port.Value))
            {
                ec.Add(Location, QCodeErrorId.ER_INVALID_PORT,Port.Value.ToString());
            }

            foreach (var o in OutputList) {
                // Errors from each pin output are added after the port checks.
                o.Validate (ec,provider);
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            // First throws if a foot is missing. So all four outputs must exist, which fails when
            // the port was undefined and the list is empty.
            var r0 = OutputList.First(o => (o.Pin.Port == Port.Value) && (o.Pin.Feet == 0)).Code;
            var r1 = OutputList.First(o => (o.Pin.Port == Port.Value) && (o.Pin.Feet == 1)).Code;
            var r2 = OutputList.First(o => (o.Pin.Port == Port.Value) && (o.Pin.Feet == 2)).Code;
            var r3 = OutputList.First(o => (o.Pin.Port == Port.Value) && (o.Pin.Feet == 3)).Code;
            return new NyasmCommand("M_QCI_SetPxOut", CodegenHelper.AsExpression(Port.Value), CodegenHelper.AsExpression(r0),
                CodegenHelper.AsExpression(r1), CodegenHelper.AsExpression(r2), CodegenHelper.AsExpression(r3));
        }

        private IPinOutput createNoExistPinOutput(PinName pin)
        {
            // The location is passed as null for these placeholder outputs.
            return new NoChangeOnNonexistPinOutput(pin, null);
        }
        private IPinOutput createPinOutput(QCodeOutputStateValue path, PinName pin)
        {
            // A null path comes from a list of fewer than four values. It is given a no-change
            // output with no source location.
            if (path!=null)
            {
            switch (path.Type)
            {
                case QCodeOutputStateValueType.HIGH: return new LowHighPinOutput(0, pin, path.Location);
                case QCodeOutputStateValueType.LOW: return new LowHighPinOutput(1, pin, path.Location);
                case QCodeOutputStateValueType.NOCHANGE: return new NoChangePinOutput(pin, path.Location);
                case QCodeOutputStateValueType.FDOUT: return new FdPinOutput(pin, path.Location);
                case QCodeOutputStateValueType.AIO: return new AioPinOutput(pin, path.Location);
                case QCodeOutputStateValueType.VIRTUALIN: return new VdxPinOutput(path.NAME, pin, path.Location);
                // Types not listed here give UnknownPinOutput, which keeps the type for its own
                // validation.
                default: return new UnknownPinOutput(path.Type, pin, path.Location);
            }
            }else {
                return new NoChangePinOutput(pin,Quaneno.QCode.Syntax.Location.NO_LOCATION);
            }
        }
    }
}
