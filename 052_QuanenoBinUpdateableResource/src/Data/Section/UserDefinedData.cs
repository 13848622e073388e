/*
 * User-defined section file data. Alignment and padding have no explicit defaults, and whether the
 * entry counts as reserve depends on its reserve option type.
 */
using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public class UserDefinedData : IFileData
    {
        /// <summary>
        /// 路徑
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Byte金屬  992 = 16 * 62 
        /// </summary>
        public int Alignment { get; set; }

        /// <summary>
        /// padding
        /// </summary>
        public int Padding { get; set; }

        public void SetFilePath(string path)
        {
            FilePath = path;
        }

        public ReserveOptionType ReserveOptionType { get; set; }

        /// <summary>
        /// Every reserve option type except Unknow marks the entry as reserve.
        /// </summary>
        public bool IsReserve => ReserveOptionType != ReserveOptionType.Unknow;
    }
}
