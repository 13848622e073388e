/*
 * A common converter result holding reported errors and warnings plus an overall result value.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter {
	public interface IMd2FileConverterResult {
		IList<Md2ConverterError> Errors { get; }
		Md2FileConverterResults Result { get; }
	}
}
