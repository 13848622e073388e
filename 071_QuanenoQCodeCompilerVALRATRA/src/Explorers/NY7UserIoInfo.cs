/*
 * Builds the pin descriptions for one chip body chosen by id, tags each pin with the special
 * usages it can serve, and answers lookups by pin name or by port and foot. The constructor does
 * all the work, and the resulting list is then only read. The name indexer parses the name with
 * PinName.Get and hands the port and foot to the second indexer.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin;
using Quaneno.QCode.Explorer;

namespace Quaneno.QCode.Compiler.VALRATRA.Explorers {
	class NY7UserIoInfo : IUserIoInfo, IUserCodeInfo {
		List<NY7PinInfo> pins = new List<NY7PinInfo>();

		public NY7UserIoInfo(Quaneno.Core.MaskRomId bodyId = Quaneno.Core.MaskRomId.NONE) {
			var body = Quaneno.Core.MaskRomManager.GetBody(bodyId) as Quaneno.Core.IMicronMaskRom;
			if (body == null) {
				// An unknown or non-VALRATRA body leaves the pin list empty, so every indexer lookup
				// returns null.
				return;
			}
			// One factory instance is shared by every pin built for this body.
			PinOptionFactory pinOptFac = new PinOptionFactory();
			foreach (var pin in body.Pins) {
				var pinInfo = new NY7PinInfo(pin.Port, pin.Feet, pinOptFac);
				// Every pin gets these eight general usages, whatever functions it supports.
				pinInfo.AddUsage(
					NY7SpecialUsage.DIRECT_INPUT,
					NY7SpecialUsage.DIRECT_OUTPUT,
					NY7SpecialUsage.MATRIX_INPUT,
					NY7SpecialUsage.MATRIX_OUTPUT,
					NY7SpecialUsage.IR_RX,
					NY7SpecialUsage.QFID_EN,
					NY7SpecialUsage.QFID_RX,
					NY7SpecialUsage.QFID_SLOW
				);
				// Transmit usages need a pin that supports either large-drive function.
				if (pin.Supports(Quaneno.Core.MicronPinFunction.OUTPUT_LARGEDRIVE) || pin.Supports(Quaneno.Core.MicronPinFunction.LARGE_DRIVE)) {
					pinInfo.AddUsage(NY7SpecialUsage.IR_TX, NY7SpecialUsage.QFID_TX);
				}
				if (pin.Supports(Quaneno.Core.MicronPinFunction.RESET)) {
					pinInfo.AddUsage(NY7SpecialUsage.RESET);
				}
				if (pin.Supports(Quaneno.Core.MicronPinFunction.OSC) || pin.Supports(Quaneno.Core.MicronPinFunction.Oscillator)) {
					pinInfo.AddUsage(NY7SpecialUsage.OSCILLATOR);
				}
				if (pin.Feet == 0) {
					pinInfo.AddUsage(NY7SpecialUsage.SPI1_DATA0);
					pinInfo.AddUsage(NY7SpecialUsage.SPI2_DATA0);
				}
				if (pin.Feet == 1) {
					pinInfo.AddUsage(NY7SpecialUsage.SPI1_DATA1);
					pinInfo.AddUsage(NY7SpecialUsage.SPI2_DATA1);
				}
				if (pin.Feet == 2) {
					pinInfo.AddUsage(NY7SpecialUsage.SPI1_CSB);
					pinInfo.AddUsage(NY7SpecialUsage.SPI2_CSB);
				}
				if (pin.Feet == 3) {
					pinInfo.AddUsage(NY7SpecialUsage.SPI1_CLK);
					pinInfo.AddUsage(NY7SpecialUsage.SPI2_CLK);
				}
				pins.Add(pinInfo);
			}

		}

		public IEnumerable<Explorer.IPinInfo> Pins {
			get { return pins; }
		}

		public Explorer.IPinInfo this[string name] {
			get {
				var p = PinName.Get(name);
				return this[p.Port, p.Feet];
			}
		}

		public Explorer.IPinInfo this[Quaneno.Core.MicronPort port, int feet] {
			get {
				// If two pins share a port and foot, the one listed first in the body wins; no
				// match gives null.
				return pins.Where(o => o.Port == port && o.Feet == feet).FirstOrDefault();
			}
		}

		public void SetUsage(SpecialUsage usage, IEnumerable<PinName> pins) {
		}
	}
}
