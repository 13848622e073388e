/*
 * Declares an empty class with no fields, methods or behavior.
 */
namespace Quaneno.Md2FileConverter.Conversions {
	class StaticConvertToEventCodeStateStratrgy {
	}
}
