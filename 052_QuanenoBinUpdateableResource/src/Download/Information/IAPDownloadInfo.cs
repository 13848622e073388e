/*
 * Download information that pairs a target memory type with the raw data bytes to send. Data has
 * no initializer, so it starts as null.
 */
using System.Collections.Generic;
using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.Download.Information
{
    public class IAPDownloadInfo : IDownloadInfo
    {
        /// <summary>
        /// Need Get
        /// </summary>
        public MemoryType MemoryType { get; set; }

        /// <summary>
        /// Data
        /// </summary>
        public List<byte> Data { get; set; }
    }
}
