/*
 * Section file data for an LED strip. It holds a path, alignment and padding that default to 0, a
 * color order and an encode format. It is never marked as reserve.
 */
using Quaneno.Core;

namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public class LedStripData : IFileData
    {
        public string FilePath { get; set; }

        public int Alignment { get; set; } = 0;

        public int Padding { get; set; } = 0;

        public void SetFilePath(string path)
        {
            FilePath = path;
        }

        /// <summary>
        /// 彩光燈色彩順序
        /// </summary>
        public ActionEncodingColorOrder ColorOrder { get; set; }

        /// <summary>
        /// LedStrip功能格式
        /// </summary>
        public ActionEncodingLEDStripFormat EncodeFormat { get; set; }

        public bool IsReserve => false;
    }
}
