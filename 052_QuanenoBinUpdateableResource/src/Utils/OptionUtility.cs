/*
 * Converts a MemorySize choice into a numeric limit, with Unlimited mapped to the largest long.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Core;
using System;

namespace Quaneno.Bin.UpdateableResource.Utils
{
    /// <summary>
    /// 選項工具類別
    /// </summary>
    public class OptionUtility
    {
        /// <summary>
        /// 記憶體上限轉換
        /// </summary>
        /// <param name="memorySize"></param>
        /// <returns></returns>
        public static long MemorySizeConvert(MemorySize memorySize)
        {
            if (memorySize == MemorySize.Unlimited)
                return Int64.MaxValue;

            // Any other member yields its underlying value times 128, so a member whose value is 4
            // gives 512.
            return (long)memorySize * 128;
        }
    }
}
