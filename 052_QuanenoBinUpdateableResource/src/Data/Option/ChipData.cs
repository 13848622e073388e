/*
 * Plain holder that pairs a chip body id with a mapping id and an optional UDR byte size. UdrSize
 * is nullable, so null stays distinct from a size of 0.
 */
using Quaneno.Core;

namespace Quaneno.Bin.UpdateableResource.Data.Option
{
    public class ChipData
    {
        /// <summary>
        /// Id
        /// </summary>
        public MaskRomId IcBody { get; set; }

        public string MappingId { get; set; }

        /// <summary>
        /// UdrSize UDR轉換為Bytes的大小
        /// </summary>
        public long? UdrSize { get; set; }
    }
}
