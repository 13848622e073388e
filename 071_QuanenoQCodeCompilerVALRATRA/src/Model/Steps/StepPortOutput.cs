/*
 * Models a step that sets the four pins of one port from a list of per-path output values.
 * collectInformation turns those values into pin-output objects in OutputList and lets each one
 * gather its own information. validate checks that the option body, as a mask ROM, has pins on the
 * port and then validates each pin output. codegen reads the pin outputs for feet 0 to 3 and emits
 * a single M_QCI_SetPxOut command. OutputList is rebuilt on every collectInformation call, so
 * validate and codegen depend on that call having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// StepPortOutput
    /// </summary>
    internal class StepPortOutput : Step
    {
        /// <summary>
        /// Filled only by collectInformation; it is empty until then, and whenever Port is null or
        /// NONE.
        /// </summary>
        public readonly List<IPinOutput> OutputList = new List<IPinOutput>();

        /// <summary>
        /// The default constructor starts with four NOCHANGE values, one per path, and marks the
        /// step as an output-state step.
        /// </summary>
        public StepPortOutput()
        {
            this.Type = StepType.OUTPUT_STATE;
            _states.Add(new QCodeOutputStateValue() { Type = QCodeOutputStateValueType.NOCHANGE});
            _states.Add(new QCodeOutputStateValue() { Type = QCodeOutputStateValueType.NOCHANGE });
            _states.Add(new QCodeOutputStateValue() { Type = QCodeOutputStateValueType.NOCHANGE });
            _states.Add(new QCodeOutputStateValue() { Type = QCodeOutputStateValueType.NOCHANGE });
        }

        public EnumModel<MicronPort> Port { get; set; }

        #region fields
        private List<QCodeOutputStateValue> _states = new List<QCodeOutputStateValue>();


        /// <summary>
        /// This constructor leaves Type unset and takes the given values as they are. With fewer
        /// than four values, the higher Path properties are null and fewer pin outputs are built.
        /// </summary>
        public StepPortOutput(IList<QCodeOutputStateValue> states)
        {
            _states.AddRange(states);
        }

        /// <summary>
        /// Path0 to Path3 index the values in list order and return null, rather than throwing,
        /// when the list is shorter.
        /// </summary>
        public QCodeOutputStateValue Path0 { get { if (_states.Count >= 1) { return _states[0]; } else { return null; } } }
        public QCodeOutputStateValue Path1 { get { if (_states.Count >= 2) { return _states[1]; } else { return null; } } }
        public QCodeOutputStateValue Path2 { get { if (_states.Count >= 3) { return _states[2]; } else { return null; } } }
        public QCodeOutputStateValue Path3 { get { if (_states.Count >= 4) { return _states[3]; } else { return null; } } }
        
        #endregion

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IErrorCollect coll = provider.GetService<IErrorCollect>();

            INY7IoInfo ioInfo = provider.GetService<INY7IoInfo>();
            ISymbolService symbols = provider.GetService<ISymbolService>();
            IVdxService vdxService = provider.GetService<IVdxService>();
            IFdService fdService = provider.GetService<IFdService>();

            OutputList.Clear();

            if (Port != null && Port.Value != MicronPort.NONE)
            {
                // The values are walked in reverse, so the last value gets pin index 0. With
                // values [A, B, C, D], pin index 0 receives D and pin index 3 receives A, which
                // means Path0 drives pin index 3.
                foreach (var t in _states.Reverse<QCodeOutputStateValue>().Select((QCodeOutputStateValue o, int i) => { 
                    return Tuple.Create(i,o); 
                }))
                {
                    int pinIndex = t.Item1;

                    PinName pin = PinName.Get(Port.Value, pinIndex);
                    QCodeOutputStateValue path = t.Item2;
                    OutputList.Add(createPinOutput(path, pin));
                }
            }


            foreach (IPinOutput o in OutputList)
            {
                o.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opSrv = provider.GetService<IOptionService>();
            // Reports PORTOUT_INVALID_PORT at the port's location when no pin of the mask ROM
            // belongs to this port. The pin outputs are validated either way.
            if (!(opSrv.Body as IMicronMaskRom).Pins.Any(o => o.Port == Port.Value))
            {
                ec.Add(Port.Location, QCodeErrorId.PORTOUT_INVALID_PORT, new object[] { Port.Value.ToString()});
            }

            foreach (IPinOutput o in OutputList)
            {
                o.Validate(ec, provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Each of feet 0 to 3 must have a pin output, because First throws when nothing
            // matches. When several match, the earliest one in OutputList is used.
            int pa = OutputList.First(o => o.Pin.Feet == 0).Code;
            int pb = OutputList.First(o => o.Pin.Feet == 1).Code;
            int pc = OutputList.First(o => o.Pin.Feet == 2).Code;
            int pd = OutputList.First(o => o.Pin.Feet == 3).Code;

            return new NyasmCommand("M_QCI_SetPxOut",
                                    new NyasmIdentifierExpression(Port.Value.ToString()),
                                    new NyasmNumberExpression(pa, 16, 4),
                                    new NyasmNumberExpression(pb, 16, 4),
                                    new NyasmNumberExpression(pc, 16, 4),
                                    new NyasmNumberExpression(pd, 16, 4));
        }

        #region helpers

        /// <summary>
        /// Maps each value kind to its pin-output type and keeps the value's location. HIGH and LOW
        /// share one type, with 1 and 0 respectively. VDX also carries the value's NAME, and
        /// unrecognized kinds become UnknownPinOutput.
        /// </summary>
        private IPinOutput createPinOutput(QCodeOutputStateValue path, PinName pin)
        {
            if (path != null)
            {
                switch (path.Type)
                {
                    case QCodeOutputStateValueType.HIGH:
                        return new LowHighPinOutput(1, pin,path.Location);

                    case QCodeOutputStateValueType.LOW:
                        return new LowHighPinOutput(0, pin, path.Location);

                    case QCodeOutputStateValueType.NOCHANGE:
                        return new NoChangePinOutput(pin, path.Location);

                    case QCodeOutputStateValueType.FD: return new FdPinOutput(pin, path.Location);

                    case QCodeOutputStateValueType.AIO:
                        return new AioPinOutput(pin, path.Location);

                    case QCodeOutputStateValueType.VDX:
                        return new VdxPinOutput(path.NAME, pin, path.Location);

                    default: return new UnknownPinOutput(path.Type, pin, path.Location);
                }
            }


            // A null value is treated as NOCHANGE with no source location.
            return new NoChangePinOutput(pin,Quaneno.QCode.Syntax.Location.NO_LOCATION);
        }
        #endregion        
    }
}
