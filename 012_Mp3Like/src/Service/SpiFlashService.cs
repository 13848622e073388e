/*
 * Converts SpiFlashType values to a capacity number and to display text, and builds the lists of
 * flash choices. GetSpiFlashSize and GetSpiFlashSizeString hold the same capacity table, one as a
 * number and one as text labelled Mb. GetN25QSpiFlashType reverses the numeric form, but only for
 * the N25Q members. The list builders enumerate SpiFlashType, filter out some members and read
 * sizes through GetSpiFlashSize. The class keeps no state.
 */
using Mp3Like.Model;
using Quaneno.Audio.Encode;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mp3Like.Service
{
    internal class SpiFlashService
    {
        /// <summary>
        /// Megabit4 and N25Q004As8 both show "4Mb". Unknow and any value not listed show "--".
        /// </summary>
        public string GetSpiFlashSizeString(SpiFlashType flashType)
        {
            switch (flashType)
            {
                case SpiFlashType.Megabit2:
                    return "2Mb";
                case SpiFlashType.Megabit4:
                case SpiFlashType.N25Q004As8:
                    return "4Mb";
                case SpiFlashType.N25Q008As8:
                    return "8Mb";
                case SpiFlashType.N25Q016Bs8:
                    return "16Mb";
                case SpiFlashType.N25Q032Cs8:
                    return "32Mb";
                case SpiFlashType.N25Q064Ad8:
                    return "64Mb";
                case SpiFlashType.N25Q128Ad8:
                    return "128Mb";
                case SpiFlashType.Unknow:
                default:
                    return "--";
            }
        }

        /// <summary>
        /// Must stay in step with GetSpiFlashSizeString. A result of 0 stands for an unknown type
        /// and never for a real size.
        /// </summary>
        public int GetSpiFlashSize(SpiFlashType flashType)
        {
            switch (flashType)
            {
                case SpiFlashType.Megabit2:
                    return 2;
                case SpiFlashType.Megabit4:
                case SpiFlashType.N25Q004As8:
                    return 4;
                case SpiFlashType.N25Q008As8:
                    return 8;
                case SpiFlashType.N25Q016Bs8:
                    return 16;
                case SpiFlashType.N25Q032Cs8:
                    return 32;
                case SpiFlashType.N25Q064Ad8:
                    return 64;
                case SpiFlashType.N25Q128Ad8:
                    return 128;
                case SpiFlashType.Unknow:
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Reverses GetSpiFlashSize for the N25Q members. The number 4 gives N25Q004As8 rather than
        /// Megabit4, and 2 or any unlisted number gives Unknow, so
        /// GetN25QSpiFlashType(GetSpiFlashSize(t)) returns t only when t is an N25Q type.
        /// </summary>
        public SpiFlashType GetN25QSpiFlashType(int value)
        {
            switch (value)
            {
                case 4:
                    return SpiFlashType.N25Q004As8;
                case 8:
                    return SpiFlashType.N25Q008As8;
                case 16:
                    return SpiFlashType.N25Q016Bs8;
                case 32:
                    return SpiFlashType.N25Q032Cs8;
                case 64:
                    return SpiFlashType.N25Q064Ad8;
                case 128:
                    return SpiFlashType.N25Q128Ad8;
                default:
                    return SpiFlashType.Unknow;
            }
        }

        /// <summary>
        /// Maps a chip id to the SPI flash type it is fixed to; ids not listed give Unknow.
        /// </summary>
        public SpiFlashType GetSpiFlashType(NyOtpId value)
        {
            // No chip of NyOtpId has a fixed SPI flash type: its size is chosen from the list.
            switch (value)
            {
                default:
                    return SpiFlashType.Unknow;
            }
        }

        /// <summary>
        /// Lists every value that EnumUtils.GetValues returns except Unknow, in the order it
        /// returns them.
        /// </summary>
        public List<SpiFlashType> GetSpiFlashTypeList()
        {
            List<SpiFlashType> flashTypeSizes = new List<SpiFlashType>();

            Array flashTypes = EnumUtils.GetValues(typeof(SpiFlashType));
            if(flashTypes.Length <= 0)
            {
                // The early return gives the same empty list that falling through would give.
                return flashTypeSizes;
            }

            flashTypeSizes.AddRange(flashTypes.Cast<SpiFlashType>().Where(flash => flash != SpiFlashType.Unknow));

            return flashTypeSizes;
        }

        /// <summary>
        /// Gives one size per member except Unknow, with duplicates kept. If the enum holds just
        /// the members named in GetSpiFlashSize, the result is 2, 4, 4, 8, 16, 32, 64, 128, with 4
        /// appearing once for Megabit4 and once for N25Q004As8. Any other member would add a 0.
        /// </summary>
        public List<int> GetSpiFlashSizeList()
        {
            List<int> flashTypeSizes = new List<int>();

            Array flashTypes = Enum.GetValues(typeof(SpiFlashType));
            if (flashTypes.Length <= 0)
            {
                return flashTypeSizes;
            }

            foreach (SpiFlashType flashType in flashTypes)
            {
                if(flashType == SpiFlashType.Unknow)
                {
                    continue;
                }
                flashTypeSizes.Add(GetSpiFlashSize(flashType));
            }
            // The sort is needed because enum order need not follow capacity.
            flashTypeSizes.Sort();
            return flashTypeSizes;
        }

        /// <summary>
        /// Skips Unknow, Megabit2 and Megabit4, so it pairs each remaining member (the N25Q ones
        /// among those named here) with its size. Entries come in enum order and are not sorted.
        /// </summary>
        public List<SpiFlashModel> GetSpiFlashSizeModelList()
        {
            List<SpiFlashModel> flashTypeSizes = new List<SpiFlashModel>();

            Array flashTypes = Enum.GetValues(typeof(SpiFlashType));
            if (flashTypes.Length <= 0)
            {
                return flashTypeSizes;
            }

            foreach (SpiFlashType flashType in flashTypes)
            {
                if (flashType == SpiFlashType.Unknow || flashType == SpiFlashType.Megabit2 || flashType == SpiFlashType.Megabit4)
                {
                    continue;
                }
                SpiFlashModel model = new SpiFlashModel
                {
                    Size = GetSpiFlashSize(flashType),
                    SpiType = flashType
                };
                flashTypeSizes.Add(model);
            }
            return flashTypeSizes;
        }
    }
}
