/*
 * Writes one modify-data entry as three 32-bit values (the key, Item1 and the byte array's length)
 * followed by the array itself, and returns the sum of the four writer calls.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffAppBinModifyData : IRiffFormatSerializable
    {
        public KeyValuePair<int, Tuple<int, byte[]>> ModifyData { get; internal set; }

        internal QuanenoRiffAppBinModifyData(KeyValuePair<int, Tuple<int, byte[]>> modifyData)
        {
            this.ModifyData = modifyData;
        }
        
        public long Serialize(RiffFileWriter writer)
        {
            return writer.WriteValue32(this.ModifyData.Key) +
                   writer.WriteValue32(this.ModifyData.Value.Item1) +
                   writer.WriteValue32(this.ModifyData.Value.Item2.Length) +
                   writer.Write(this.ModifyData.Value.Item2, 0, this.ModifyData.Value.Item2.Length);
        }
    }
}
