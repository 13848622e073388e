using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// 設定介面
    /// </summary>
    public interface IConfigureFile
    {
        /// <summary>
        /// Mask Part Number
        /// </summary>
        MaskRomId MaskPartNumber
        {
            get;
        }

        /// <summary>
        /// 原始檔案
        /// </summary>
        byte[] Data
        {
            get;
        }

        /// <summary>
        /// Holds the extra RIFF chunks read from the file. TryGetExternalChunk searches this list.
        /// </summary>
        List<IExternalRiffSerializable> ExternalChunkList
        {
            get;
        }

        /// <summary>
        /// 檔案大小
        /// </summary>
        long FileSize
        {
            get;
        }

        /// <summary>
        /// 檔案路徑
        /// </summary>
        string FilePath
        {
            get;
        }

        /// <summary>
        /// 晶片系列
        /// </summary>
        ChipSeries ChipSeries
        {
            get;
        }

        /// <summary>
        /// 晶片家族
        /// </summary>
        ChipFamily ChipFamily
        {
            get;
        }

        /// <summary>
        /// 晶片名稱
        /// </summary>
        string ChipName
        {
            get;
        }

        /// <summary>
        /// 取得擴展的Chunk
        /// </summary>
        bool TryGetExternalChunk<T>(out T value) where T : IExternalRiffSerializable;

        /// <summary>
        /// 產生IConfigData
        /// </summary>
        IConfigData GenerateConfigBlockConvertConfigure
        {
            get;
        }
    }
}
