/*
 * Adds small predicate extensions for pins and for pairs of pin names. In a pair, a non-null
 * second name marks a matrix pin, and a first name of GND or VDD marks that scanline kind.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using QCode = Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings {
	internal static class PinUtil {
		public static bool IsDirectOutput(this Pin pin) {
			return pin.Usage == NY9TSpecialUsage.DIRECT_OUTPUT;
		}

		public static bool IsMatrixInput(this Pin pin) {
			return false;
		}

		public static bool IsMatrixOutput(this Pin pin) {
			return false;
		}

		/// <summary>
		/// Item1 is the scanline side and Item2 the other side. A null Item2 means a single pin.
		/// </summary>
		public static bool IsMatrixPin(this System.Tuple<QCode.PinName, QCode.PinName> pin) {
			return pin.Item2 != null;
		}

		public static bool IsGndScanline(this System.Tuple<QCode.PinName, QCode.PinName> pin) {
			return pin.Item1 == QCode.PinName.GND;
		}

		public static bool IsVddScanline(this System.Tuple<QCode.PinName, QCode.PinName> pin) {
			return pin.Item1 == QCode.PinName.VDD;
		}
	}
}
