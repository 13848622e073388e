/*
 * Chooses a flash part name from a byte size by converting it to bits and comparing it with
 * thresholds of 4, 8, 16 and 32 Mbit.
 */
using Quaneno.Core;
using Quaneno.Tools.QCode;

namespace Quaneno.QCode.Compiler
{
    class RecommendedSpiFlashResult : IRecommendedSpiFlashResult
    {
        #region IRecommendedSpiFlashResult 成员

        public string SPIFlash { get; set; }

        #endregion


        public RecommendedSpiFlashResult(int sizeInByte)
        {
            SPIFlashManager.GetAllSpiFlashes();
            this.SPIFlash = "N/A";
            // For example, 600,000 bytes is 4,800,000 bits, which is above 4,194,304 and within
            // 8,388,608, so the second part is chosen. A size above 32 Mbit keeps "N/A".
            int sizeInBit = sizeInByte * 8;
            if(sizeInBit <= 4 * 1024 * 1024)
            {
                this.SPIFlash = "N25Q004A";
            }
            else if(sizeInBit <= 8 * 1024 * 1024)
            {
                this.SPIFlash = "N25Q008A";
            }
            else if(sizeInBit <= 16 * 1024 * 1024)
            {
                this.SPIFlash = "N25Q016B";
            }
            else if(sizeInBit <= 32 * 1024 * 1024)
            {
                this.SPIFlash = "N25Q032C";
            }
        }
        public string Text
        {
            get
            {
                return "Recommended SPI Flash: " + this.SPIFlash + System.Environment.NewLine;
            }
        }
    }
}
