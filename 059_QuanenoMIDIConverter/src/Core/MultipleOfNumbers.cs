/*
 * Factor constants of 1, 2, 4 and 5; NoneMultiple is 1, so multiplying by it changes nothing.
 */
namespace Quaneno.MIDIConverter.Core
{
    static class MultipleOfNumbers
    {
        internal const int NoneMultiple = 1;
        internal const int MultipleOfTwo = 2;
        internal const int MultipleOfFour = 4;
        internal const int MultipleOfFive = 5;
    }
}
