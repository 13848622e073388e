using System;
using System.Collections.Generic;

namespace Quaneno.Action.ActionConverter
{
    /// <summary>
    /// 多脉动发生变化数据。 
    /// </summary>
    public class MultiActionChangedData
    {
        /// <summary>
        /// 类型。
        /// </summary>
        public MultiActionChangedDataType Type { get; set; } = MultiActionChangedDataType.Level;

        /// <summary>
        /// 字节列表。
        /// </summary>
        public List<byte> Bytes { get; set; } = new List<byte>();

        /// <summary>
        /// 偏移。
        /// </summary>
        public double Offset { get; set; } = 0;

        /// <summary>
        /// 电平。
        /// </summary>
        public double Level { get; set; } = 0;

        /// <summary>
        /// 数量。
        /// </summary>
        public int Number { get; set; } = 0;
    }
}
