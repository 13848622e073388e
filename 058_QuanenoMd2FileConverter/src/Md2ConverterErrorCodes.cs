/*
 * Lists converter error codes; only one is defined, for a pitch outside the timbre range.
 */
namespace Quaneno.Md2FileConverter {
	public enum Md2ConverterErrorCodes {
		ERROR_THE_PITCH_IS_OUT_OF_TIMBRE_RANGE,
	}
}
