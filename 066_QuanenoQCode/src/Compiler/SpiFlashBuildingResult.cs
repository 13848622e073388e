/*
 * Holds SPI flash and XIP sizes set by the caller, together with per-region usage details, and
 * renders them as an indented report. CalcMax turns a used size into a capacity that starts at 512
 * KB and doubles until the size fits.
 */
using Quaneno.Tools.QCode;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler
{
    class SpiFlashBuildingResult : ISpiFlashBuildingResult
    {
        #region ISpiFlashBuildingResult 成员

        public int UsedSpiSizeInByte
        {
            get;
            set;
        }
        public int MaxSpiSizeInByte
        {
            get;
            set;
        }
        public int UsedXipSizeInByte
        {
            get;
            set;
        }
        public int MaxXipSizeInByte
         {
            get;
            set;
        }
        public IEnumerable<IRomUsage> UsageDetails
        {
            get { return detailed_usages; }
        }
        List<IRomUsage> detailed_usages = new List<IRomUsage>();
        #endregion

        /// <summary>
        /// For example, 700,000 bytes is more than 524,288, so the capacity doubles once and
        /// 1,048,576 is returned. Any size up to 524,288, including zero or a negative value,
        /// returns 524,288.
        /// </summary>
        public static int CalcMax(int used_size)
        {
            return findMax(512 * 1024, used_size);
        }

        private static int findMax(int maxSize, int targetSize)
        {
            if(targetSize <= maxSize)
            {
                return maxSize;
            }

            // Each recursive call doubles the candidate and stops at the first value that is not
            // below the target.
            return findMax(maxSize * 2, targetSize);
        }

        public void AddRomUsage(IRomUsage context)
        {
            detailed_usages.Add(context);
        }

        public string Text
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine(string.Format("SPI Flash Usage:\r\n  Used: {0} bytes\r\n  Max: {1} bytes", this.UsedSpiSizeInByte, this.MaxSpiSizeInByte));
                // The XIP lines appear only when the maximum XIP size is positive.
                if(this.MaxXipSizeInByte > 0)
                {
                    sb.AppendLine(string.Format("  XIP: {0} bytes\r\n  Max XIP: {1} bytes", this.UsedXipSizeInByte, this.MaxXipSizeInByte));
                }
                foreach(var item in this.UsageDetails)
                {
                    // Each detail's text is split into lines with blank lines dropped, and every
                    // line is indented by two spaces so it nests under the header.
                    sb.AppendLine(string.Join(System.Environment.NewLine, item.Text.Split(new string[] {System.Environment.NewLine}, System.StringSplitOptions.RemoveEmptyEntries).Select(line=>"  " + line)));
                }
                return sb.ToString();
            }
        }
    }
}
