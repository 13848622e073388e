/*
 * Declares three conversion time base values: Ct1Dot024, Ct2Dot048 and Ct4Dot096.
 */
namespace Quaneno.Md2FileConverter {
	public enum ConversionTimeBase {
		Ct1Dot024,
		Ct2Dot048,
		Ct4Dot096,
	}
}
