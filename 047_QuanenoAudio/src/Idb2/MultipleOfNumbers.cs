/*
 * Named integer factors 1, 2, 4 and 5. Because they are const, their values are compiled into
 * callers.
 */
#region


#endregion

namespace Quaneno.Audio.Idb2
{
    public static class MultipleOfNumbers
    {
        public const int NoneMultiple = 1;
        public const int MultipleOfTwo = 2;
        public const int MultipleOfFour = 4;
        public const int MultipleOfFive = 5;
    }
}
