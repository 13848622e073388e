/*
 * Builds one output descriptor per direct output pin, pairing each pin with the state value at the
 * same position in Paths. collectInformation first adds an entry for each pin, then pads any port
 * that does not have four entries with no-change outputs for the missing feet. Last, it asks every
 * entry to collect its own information. createPinOutput picks the descriptor class from the state
 * value type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Syntax;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Model.States
{
	/// <summary>
	/// 稍微在祖先类上再加些固件的输出跳变状态信息.
	/// </summary>
	internal class NY9TOutputState : QCodeOutputState{
		/// <summary>
		/// Get a list of pin out which maps to every port (4 pin) output
		/// </summary>
		public readonly List<IPinOutput> OutputList = new List<IPinOutput>();
		public void collectInformation(IServiceProvider provider) {
			var pins = provider.GetService<INY9TIoInfo>().DirectOutputPins;
			for (int i = 0; i < pins.Count(); i++)
			{
				var pin = pins.ElementAt(i);
				// ElementAtOrDefault gives null when Paths is shorter than the pin list; with 6
				// pins and 4 state values, pins 5 and 6 become no-change outputs.
				var state = this.Paths.ElementAtOrDefault(i);
				OutputList.Add(createPinOutput(state, pin.Name));
			}

			// Each port is visited once, in ascending order.
			foreach (var port in pins.Select(o => o.Port).OrderBy(p => p).Distinct()) {
				var portPinOutputs = OutputList.Where(o => o.Pin.Port == port);
				// A port with exactly four entries is left alone; a port listed only with feet 0
				// and 2 gets no-change entries added for feet 1 and 3.
				if (portPinOutputs.Count() != 4) {
					for (int i = 0; i < 4; i++) {
						if (false == portPinOutputs.Any(o => o.Pin.Port == port && o.Pin.Feet == i)) {
							OutputList.Add(createPinOutput(null, PinName.Get(port, i)));
						}
					}
				}
			}

			foreach (var pinOut in OutputList)
			{
				pinOut.CollectInformation(provider);
			}
		}

		private IPinOutput createPinOutput(QCodeOutputStateValue path, PinName pin) {
			// Pins without a state value get a no-change output with no source location.
			if (path == null) {
				return new NoChangePinOutput(pin, Quaneno.QCode.Syntax.Location.NO_LOCATION);
			}

			switch (path.Type)
			{
				// High passes 0 and low passes 1 as the first argument; any type not listed
				// becomes an UnknownPinOutput that keeps the type.
				case QCodeOutputStateValueType.PIN_HIGH:
					return new LowHighPinOutput(0, pin, path.Location);
				case QCodeOutputStateValueType.PIN_LOW:
					return new LowHighPinOutput(1, pin, path.Location);
				case QCodeOutputStateValueType.PIN_NOCHANGE:
					return new NoChangePinOutput(pin, path.Location);
				case QCodeOutputStateValueType.PIN_AIO:
					return new AioPinOutput(pin, path.Location);
				case QCodeOutputStateValueType.PIN_VDX:
					return new VdxPinOutput(path.NAME, pin, path.Location);
				default:
					return new UnknownPinOutput(path.Type, pin, path.Location);
			}
		}
	}
}
