/*
 * Builds the per-pin output list for one output state. collectInformation pairs each direct-output
 * pin with the value at the same index in Paths and fills in every port it touches up to four
 * pins. It then lets each pin output collect its own information.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.States
{
	internal class QCodeOutputState : IQCodeOutputState, IReferenceable
	{
		public QCodeOutputState()
		{
		}

		public int Id
		{
			get; set;
		}

		public string Name
		{
			get; set;
		}

		private readonly List<QCodeOutputStateValue> paths = new List<QCodeOutputStateValue>();


		public List<QCodeOutputStateValue> Paths
		{
			get { return paths; }
		}

		public int RefCount
		{
			get;
			set;
		}

		public void AddRefCount()
		{
			RefCount++;
		}

		public ITextLocation Location
		{
			get; set;
		}

		public List<IPinOutput> OutputList = new List<IPinOutput>();

		public void collectInformation(IServiceProvider provider)
		{
			IVdxService vdxService = provider.GetService<IVdxService>();
			IIxbeZoIoInfo info = provider.GetService<IIxbeZoIoInfo>();
			IProgramConfigService programConfigService = provider.GetService<IProgramConfigService>();

			var pins = info.Pins.Where(o => o.IsDirectOutput());

			for (int i = 0; i < pins.Count(); i++)
			{
				var pin = pins.ElementAt(i);
				var name = pin.Name;

				// Pins beyond the last value get NoChangePinOutput, and values beyond the last pin
				// are ignored. For example, three direct-output pins and two values give two
				// mapped outputs and one no-change.
				if (this.Paths.ElementAtOrDefault(i) != null)
				{
					var loc = this.Paths[i].Location;
					// A value type not listed below adds nothing for that pin.
					switch (this.Paths[i].Type)
					{
						case QCodeOutputStateValueType.AIO:
							OutputList.Add(new AioPinOutput(name, loc));
							break;

						case QCodeOutputStateValueType.FD:
							OutputList.Add(new FdPinOutput(name, loc));
							break;

						case QCodeOutputStateValueType.HIGH:
							OutputList.Add(new LowHighPinOutput(1, name, loc));
							break;

						case QCodeOutputStateValueType.LOW:
							OutputList.Add(new LowHighPinOutput(0, name, loc));
							break;

						case QCodeOutputStateValueType.NO_CHANGE:
							OutputList.Add(new NoChangePinOutput(name, loc));
							break;

						case QCodeOutputStateValueType.PIO:
							OutputList.Add(new PioPinOutput(name, loc));
							break;

						case QCodeOutputStateValueType.QIO:
							OutputList.Add(new QioPinOutput(name, loc));
							break;

						case QCodeOutputStateValueType.VDX:
							OutputList.Add(new VdxPinOutput(this.Paths[i].NAME, name, loc));
							break;
					}
				}
				else
				{
					OutputList.Add(new NoChangePinOutput(name, Quaneno.QCode.Syntax.Location.NO_LOCATION));
				}
			}

			// Make sure that all ports have complete info (i. e. all four pins defined)
			foreach (MicronPort port in OutputList.Select(o => o.Pin.Port).OrderBy(port => port).Distinct())
			{
				// OrderBy buffers the ports before this loop body runs, so adding to OutputList
				// here does not disturb the enumeration. For a port with direct outputs on feet 0
				// and 1, a present non-output foot 2, and an absent foot 3, this adds a no-change
				// entry for foot 2 and a nonexist entry for foot 3.
				for (int i = 0; i < 4; i++)
				{
					if (!info.Pins.Any(p => (p.Port == port) && (p.Feet == i)))
					{
						OutputList.Add(new NoChangeOnNonexistPinOutput(PinName.Get(port, i), Quaneno.QCode.Syntax.Location.NO_LOCATION));
						continue;
					}
					if (OutputList.FirstOrDefault(o => (o.Pin.Port == port) && (o.Pin.Feet == i)) == null)
					{
						OutputList.Add(new NoChangePinOutput(PinName.Get(port, i), Quaneno.QCode.Syntax.Location.NO_LOCATION));
					}
				}
			}

			// Covers every entry, including the fill-in pins added above. OutputList is appended
			// to and never cleared here.
			foreach (var item in OutputList)
			{
				item.CollectInformation(provider);
			}
		}
	}
}
