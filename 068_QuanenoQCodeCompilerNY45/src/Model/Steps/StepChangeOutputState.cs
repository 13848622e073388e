/*
 * Emits the NYASM commands that apply a named output state, after validation has confirmed the
 * state exists and is not used inside an interrupt. Code generation folds every pin entry of the
 * state into per-port bitmasks, one mask per output kind. It then writes one grouped block: a
 * comment, then for each port an OUTPUT_STATE with its io1 and io2 masks, plus FD_STATE, QIO_STATE
 * and AIO_STATE lines only for masks that are nonzero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.States;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	internal class StepChangeOutputState : Step
	{
		public string StateName { get; set; }

		public StepChangeOutputState()
		{
			this.StateName = "";
			this.Type = StepType.TYPE_OUTPUT_STATE;
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var service = provider.GetService<IOutputStateService>();
			// The state is cast to NY45OutputState to reach its OutputList of per-pin values.
			var state = service.GetOutputState(this.StateName) as NY45OutputState;

			var io1Ports = new Dictionary<Quaneno.Core.MicronPort, int>();
			var io2Ports = new Dictionary<Quaneno.Core.MicronPort, int>();
			var fdPorts = new Dictionary<Quaneno.Core.MicronPort, int>();
			var qioPorts = new Dictionary<Quaneno.Core.MicronPort, int>();
			var vioPorts = new Dictionary<Quaneno.Core.MicronPort, int>();

			// Each pin value is shifted to its Feet bit and ORed into its port's mask; for
			// example, pins at Feet 0 and 3 that both have Io1Value 1 give that port an io1 mask
			// of 9.
			foreach (var p in state.OutputList) {
				var port = p.Pin.Port;
				var feet = p.Pin.Feet;
				if (!io1Ports.ContainsKey(port)) {
					io1Ports[port] = 0;
				}
				io1Ports[port] |= p.Io1Value << feet;
				if (!io2Ports.ContainsKey(port)) {
					io2Ports[port] = 0;
				}
				io2Ports[port] |= p.Io2Value << feet;
				if (!fdPorts.ContainsKey(port)) {
					fdPorts[port] = 0;
				}
				fdPorts[port] |= p.FdValue << feet;
				if (!qioPorts.ContainsKey(port)) {
					qioPorts[port] = 0;
				}
				qioPorts[port] |= p.QioValue << feet;
				if (!vioPorts.ContainsKey(port)) {
					vioPorts[port] = 0;
				}
				vioPorts[port] |= p.VioValue << feet;
			}
			
			
			var codes = new NyasmCodeCollection();
			codes.AddCode(new NyasmComment("change output state: " + this.StateName));
			codes.AddCode(NyasmBeginGroupCode.Instance);
			// io1Ports serves as the port list because the loop above gives every port it sees an
			// entry in all five dictionaries at once.
			foreach (var pair in io1Ports)
			{
				var port = pair.Key;
				var io1Value = pair.Value;
				var io2Value = io2Ports[port];
				var fdValue = fdPorts[port];
				var qioValue = qioPorts[port];
				var vioValue = vioPorts[port];
				
				codes.AddCode(new NyasmCommand("OUTPUT_STATE", CodegenHelper.AsExpression(port), CodegenHelper.AsExpression(io1Value), CodegenHelper.AsExpression(io2Value)));
				// A zero mask means no pin on the port set a bit of that kind, so the command is
				// left out.
				if (fdPorts.ContainsKey(port) && fdPorts[port] != 0) {
					codes.AddCode(new NyasmCommand("FD_STATE", CodegenHelper.AsExpression(port), CodegenHelper.AsExpression(fdValue)));
	            }
				if (qioPorts.ContainsKey(port) && qioPorts[port] != 0) {
					codes.AddCode(new NyasmCommand("QIO_STATE", CodegenHelper.AsExpression(port), CodegenHelper.AsExpression(qioValue)));
	            }
				if (vioPorts.ContainsKey(port) && vioPorts[port] != 0) {
					codes.AddCode(new NyasmCommand("AIO_STATE", CodegenHelper.AsExpression(port), CodegenHelper.AsExpression(vioValue)));
	            }
			}
			codes.AddCode(NyasmEndGroupCode.Instance);
			return codes;
		}


		/// <summary>
		/// Reports OUTPUT_STATE_IS_UNDEFINED for unknown names; the interrupt check only runs for
		/// known states.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var service = provider.GetService<IOutputStateService>();
			if (!service.Contains(this.StateName))
			{
				ec.Add(this.Location, QCodeErrorId.OUTPUT_STATE_IS_UNDEFINED, this.StateName);
			}
			else
			{
				if (this.InInterrupt)
				{
					ec.Add(this.Location, QCodeErrorId.FORBIDDEN_STEP_IN_PATH, "output state");
				}
			}
		}

		public override void calcRefCount(IServiceProvider provider)
		{
			base.calcRefCount(provider);
			var service = provider.GetService<IOutputStateService>();
			service.AddRefCount(StateName);
		}

		public override void collectInformation(IServiceProvider provider)
		{
		}

		
	}
}
