/*
 * Compiles an output written directly to one port, with one entry in Paths per pin.
 * collectInformation turns Paths into one pin output object per entry in OutputList and lets each
 * object gather its own information. validate checks that the port has pins and then calls each
 * pin output. codegen ORs the pin outputs' values into per-kind bitmasks and writes them as a
 * single grouped OUTPUT_STATE block with optional FD, QIO and AIO lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode;
using System.IO;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	internal class StepPortOutput : Step
	{
        public EnumModel<Quaneno.Core.MicronPort> Port { get; set; }
        /// <summary>
        /// Listed from the highest pin down: the last entry belongs to pin Feet 0.
        /// </summary>
        public readonly List<QCodeOutputStateValue> Paths = new List<QCodeOutputStateValue>();
        public readonly List<IPinOutput> OutputList = new List<IPinOutput>();

		public StepPortOutput()
		{
			this.Type = StepType.TYPE_OUTPUT_STATE;
		}
		
		public override void collectInformation (IServiceProvider provider)
		{
			var io = provider.GetService<INY45IoInfo>();
			
            // Reversing the list makes each entry's index equal its pin Feet; with four entries,
            // the first one written becomes pin 3 and the last becomes pin 0.
            var reversedPaths = Enumerable.Reverse(Paths);
			// Cleared so that running collectInformation again rebuilds the list instead of
			// appending to it.
			OutputList.Clear();
			foreach (var tuple in reversedPaths.Select((o, i) => Tuple.Create(i, o))) {

                var pin = PinName.Get(Port.Value, tuple.Item1);
                // A NO_CHANGE entry for a pin missing from the device's pin table gets a dedicated
                // output object; every other entry, including a null one, goes through
                // createPinOutput.
                if (!io.Pins.Any(p => p.Port == pin.Port && p.Feet == pin.Feet) && tuple.Item2 != null && tuple.Item2.Type == QCodeOutputStateValueType.NO_CHANGE) {
                    OutputList.Add(this.createNonExistPinOutput(pin));
                } else {
                    var path = tuple.Item2;
                    OutputList.Add(this.createPinOutput(path, pin));
                }
            }
		    foreach (var o in OutputList) {
		        o.CollectInformation(provider);
		    }
			
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var io = provider.GetService<NY45.IOPinMappings.INY45IoInfo>();
            // The port must have at least one pin in the device's pin table.
            if (!io.Pins.Any(o => o.Port == Port.Value)) {
                ec.Add(this.Location, QCodeErrorId.NO_PIN_IN_THIS_PORT, Port.ToString());
            }

		    foreach (var o in OutputList) {
		        o.Validate(ec, provider);
		    }
		}
		
		public override INyasmCode codegen(IServiceProvider provider)
		{
		    var xx = 0;
		    var io1 = 0;
		    var fd = 0;
		    var qio = 0;
		    var vio = 0;

		    foreach (var o in OutputList) {
		        // xx collects the Io2Value bits; for example, Io1Value 1 at Feet 2 adds 4 to io1.
		        io1 |= o.Io1Value << o.Pin.Feet;
		        xx |= o.Io2Value << o.Pin.Feet;
		        fd |= o.FdValue << o.Pin.Feet;
		        qio |= o.QioValue << o.Pin.Feet;
		        vio |= o.VioValue << o.Pin.Feet;
		    }
		    var codes = new NyasmCodeCollection()
                .AddCode(new NyasmComment("Port Output"))
                .AddCode(NyasmBeginGroupCode.Instance);

		    // OUTPUT_STATE is always written; the other three are written only when some pin set a
		    // bit in them.
		    codes.AddCode(new NyasmCommand("OUTPUT_STATE", CodegenHelper.AsExpression(Port.Value), CodegenHelper.AsExpression(io1), CodegenHelper.AsExpression(xx)));
            if (fd != 0) {
                codes.AddCode(new NyasmCommand("FD_STATE", CodegenHelper.AsExpression(Port.Value), CodegenHelper.AsExpression(fd)));
            }
            if (qio != 0) {
                codes.AddCode(new NyasmCommand("QIO_STATE", CodegenHelper.AsExpression(Port.Value), CodegenHelper.AsExpression(qio)));
            }
            if (vio != 0) {
                codes.AddCode(new NyasmCommand("AIO_STATE", CodegenHelper.AsExpression(Port.Value), CodegenHelper.AsExpression(vio)));
            }

		    return codes.AddCode(NyasmEndGroupCode.Instance);
		}

        private IPinOutput createNonExistPinOutput(PinName pin)
        {
            return new NoChangeOnNonexistPinOutput(pin, null);
        }

	    private IPinOutput createPinOutput(QCodeOutputStateValue path, PinName pin) {
	        // A null entry is handled as NO_CHANGE with no source location.
	        if (path == null) {
                return new NoChangePinOutput(pin, Syntax.Location.NO_LOCATION);
            }

	        switch (path.Type) {
                case QCodeOutputStateValueType.NO_CHANGE: return new NoChangePinOutput(pin, path.Location);
                case QCodeOutputStateValueType.LOW: return new LowHighPinOutput(0, pin, path.Location);
                case QCodeOutputStateValueType.HIGH: return new LowHighPinOutput(1, pin, path.Location);
                case QCodeOutputStateValueType.FD_OUTPUT: return new FdPinOutput(pin, path.Location);
                case QCodeOutputStateValueType.QIO_OUTPUT: return new QioPinOutput(pin, path.Location);
                case QCodeOutputStateValueType.AIO_DC_OUTPUT: return new AioPinOutput(pin, path.Location);
                case QCodeOutputStateValueType.VDX_OUTPUT: return new VdxPinOutput(path.NAME, pin, path.Location);
                // Types without a mapping become an UnknownPinOutput that keeps the type.
                default: return new UnknownPinOutput(path.Type, pin, path.Location);
            }
	    }
	}
}
