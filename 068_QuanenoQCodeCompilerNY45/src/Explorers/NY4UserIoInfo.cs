/*
 * Builds the pin table of a chip body and records which pins each special usage is given to. The
 * constructor creates one pin info per pin of the body, gives it the usages it may take and starts
 * it as direct output. The indexers then find a pin by port and feet, and SetUsage reassigns
 * usages afterward.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Explorer;

namespace Quaneno.QCode.Compiler.NY45.Explorers
{
	class NY4UserIoInfo : IUserIoInfo, IUserCodeInfo
	{
		public NY4UserIoInfo(MaskRomId bodyId = MaskRomId.Null)
		{
			var body = MaskRomManager.GetBody(bodyId) as IMicronMaskRom;
			if (body == null)
			{
				// A body id that does not resolve to an IMicronMaskRom leaves the pin list empty,
				// so Pins yields nothing and both indexers return null.
				return;
			}

			var valueCreator = new PinOptionFactory();
			foreach (MicronPin pin in body.Pins)
			{
				var info = new NY4PinInfo(pin.Port, pin.Feet, valueCreator);
				info.AddUsage(NY45SpecialUsage.DIRECT_INPUT,
								   NY45SpecialUsage.DIRECT_OUTPUT,
								   NY45SpecialUsage.MATRIX_INPUT,
								   NY45SpecialUsage.MATRIX_OUTPUT,
								   NY45SpecialUsage.IR_RX);

				if (pin.Supports(MicronPinFunction.IrTransmitter))
				{
					info.AddUsage(NY45SpecialUsage.IR_TX);
				}

				if (pin.Supports(MicronPinFunction.Reset))
				{
					info.AddUsage(NY45SpecialUsage.RESET);
				}

				if (pin.Supports(MicronPinFunction.OscillatorInput))
				{
					info.AddUsage(NY45SpecialUsage.OSCILLATOR);
				}

				// Every pin starts as direct output, so NY4PinInfo.AvailableValues offers only the
				// output-initial and output-PWM values until SetUsage changes it.
				info.Usage = NY45SpecialUsage.DIRECT_OUTPUT;

				pins.Add(info);
			}
		}

		/// <summary>
		/// Field initializers run before the constructor body, so this list already exists when the
		/// loop fills it.
		/// </summary>
		private List<NY4PinInfo> pins = new List<NY4PinInfo>();
		private Dictionary<SpecialUsage, List<PinName>> pinUsages =
			new Dictionary<SpecialUsage, List<PinName>>();

		public IEnumerable<IPinInfo> Pins
		{
			get { return this.pins; }
		}

		public IPinInfo this[string name]
		{
			get
			{
				var pin = PinName.Get(name);
				return this[pin.Port, pin.Feet];
			}
		}

		public IPinInfo this[MicronPort port, int feet]
		{
			get
			{
				return (from o in pins
						where o.Port == port && o.Feet == feet
						select o).FirstOrDefault();
			}
		}

		/// <summary>
		/// The parameter shadows the field, hence this.pins in the query; pins named in an earlier
		/// call but not in this one keep the usage they were given.
		/// </summary>
		public void SetUsage(SpecialUsage usage, IEnumerable<PinName> pins)
		{
			foreach (var pin in pins)
			{
				var item = (from o in this.pins
							where o.Port == pin.Port && o.Feet == pin.Feet
							select o).FirstOrDefault();

				item.Usage = usage;
			}

			pinUsages[usage] = new List<PinName>(pins);
		}
	}
}
