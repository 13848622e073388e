/*
 * Finds the least common multiple of two alignments by trying successive multiples of the larger
 * value.
 */
namespace Quaneno.Assembly.Linker.Core.Util
{
    class LeastCommonMultiple
    {
        public static int Get(int a, int b)
        {
            int bigger;
            int smaller;
            if ( a > b)
            {
                bigger = a;
                smaller = b;
            }
            else
            {
                bigger = b;
                smaller = a;
            }

            //由於最大公因數一定比smaller數來小，所以由1開始找直到找到可以整除的數。
            for (int i = 1; i <= smaller; ++i)
            {
                // Example: Get(2, 3) tries 3 and then 6 and returns 6. For positive inputs the
                // loop returns by i = smaller at the latest, so the last line is reached only when
                // smaller is 0 or less.
                if ((bigger * i) % smaller == 0)
                {
                    return (i * bigger);
                }
            }

            //但還是有機會發生找不到smaller的情況
            return smaller;
        }
    }
}
