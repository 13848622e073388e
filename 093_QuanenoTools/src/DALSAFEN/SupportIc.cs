using Quaneno.Core;

namespace Quaneno.Tools.DALSAFEN
{
    /// <summary>
    /// One chip of the compiler's chip list: its support and the memory model libraries named for
    /// it ("ms" for the small model, "mb2" for two banks).
    /// </summary>
    class SupportIc
    {
        public IcSupportSituation Situation;

        public string ModelSmall;

        public string ModelBank2;
    }
}
