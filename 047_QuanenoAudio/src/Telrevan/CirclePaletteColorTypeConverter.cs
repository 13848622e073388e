/*
 * Maps each circle palette color type to a byte code and back, using one shared table for both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Telrevan {

	static class CirclePaletteColorTypeConverter {
		private static readonly Dictionary<CirclePaletteColorType, byte> COLLECTION = new Dictionary<CirclePaletteColorType, byte>() {
			{ CirclePaletteColorType.Type1, 0 },
			{ CirclePaletteColorType.Type2, 1 },
			{ CirclePaletteColorType.Type3, 2 }
		};

		internal static CirclePaletteColorType Convert( byte value ) {
			// A byte missing from the table yields the enum's default value, not an exception.
			return COLLECTION.Where( list => list.Value == value ).Select( list => list.Key ).FirstOrDefault();
		}

		internal static byte Convert( CirclePaletteColorType type ) {
			// A type missing from the table is encoded as Type1's byte, 0.
			return COLLECTION[COLLECTION.ContainsKey( type ) ? type : CirclePaletteColorType.Type1];
		}
	}
}
