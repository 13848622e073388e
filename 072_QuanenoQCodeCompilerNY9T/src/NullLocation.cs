/*
 * Exposes the shared no-location text position as a static property.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    using Quaneno.Core;
    using Quaneno.QCode.Syntax;

    class NullLocation
    {
        public static ITextLocation Instance { get { return Location.NO_LOCATION; } }
    }
}
