/*
 * Holds one configuration block for a chip. It keeps the block's bytes, the mask id, and the chip
 * family and series looked up from that mask. It also keeps the config block info and a list of
 * extra RIFF chunks that travel with the file. Each family subclass supplies DefaultChipFamily and
 * a typed ConfigBlockInfo view. The reader builds instances through the internal constructors,
 * passing file size and path. The writer reads QuanenoInfo, InternalConfigBlockInfo, Data and
 * ExternalChunkList to emit chunks, and checks ChipFamily against DefaultChipFamily first.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// 組態設定檔
    /// </summary>
    public abstract class AbstractConfigureFile : IConfigureFile
    {
        /// <summary>
        /// convertResult is dereferenced here, so it must not be null. fileSize and filePath stay 0
        /// and "" for files built in memory; only the reader passes real values.
        /// </summary>
        protected AbstractConfigureFile
            (
                                                        MaskRomId                           maskPartNumber,
                                                        ConfigBlockConvertResult            convertResult,
                                                        QuanenoRiffAbstractConfigBlockInfo  configBlockInfo,
                                                        long                                fileSize        = 0,
                                                        string                              filePath        = "",
                                                        List<IExternalRiffSerializable>     externalChunkList   = null
            )
        {
            MaskPartNumber = maskPartNumber;

            // Family and series are fixed once from the mask. The writer later rejects the file
            // when this family differs from the subclass's DefaultChipFamily.
            ChipFamily  = MaskRomManager.GetBody(MaskPartNumber).Family;
            ChipSeries  = MaskRomManager.GetBody(MaskPartNumber).Series;

            // The array reference is stored as given, not copied, so later changes to the
            // ConvertedData array show through Data.
            Data                = convertResult.ConvertedData;

            // A null list becomes a new empty list. A caller's list is used as is, so the limit
            // chunk added below goes into the caller's own list.
            ExternalChunkList   = externalChunkList ?? new List<IExternalRiffSerializable>();

            // Only a nonzero limit version adds a chunk. For example, version 3 appends one
            // QuanenoRiffBinFileReaderLimitInfo with LimitVersion 3, while version 0 adds nothing.
            if (0 != convertResult.BinFileReaderLimitVersion)
            { 
                ExternalChunkList.Add(new QuanenoRiffBinFileReaderLimitInfo
                {
                    LimitVersion = convertResult.BinFileReaderLimitVersion,
                });
            }

            FileSize            = fileSize;
            FilePath            = filePath;
            // Every instance points at the same static _info.
            QuanenoInfo         = _info;
            InternalConfigBlockInfo
                                = configBlockInfo;
        }

        /// <summary>
        /// The writer emits this info under the chunk id the info itself reports, and each subclass
        /// exposes it through a typed cast.
        /// </summary>
        internal QuanenoRiffAbstractConfigBlockInfo       InternalConfigBlockInfo { get; private set; }

        internal QuanenoRiffFileInfo                      QuanenoInfo             { get; private set; }

        /// <summary>
        /// 設定遮罩
        /// </summary>
        public  MaskRomId                               MaskPartNumber      { get; }

        /// <summary>
        /// 組態檔 ConfigBlock  Data
        /// </summary>
        public  byte[]                                  Data                { get; }

        /// <summary>
        /// 組態檔外部的 Chunk 資料
        /// </summary>
        public  List<IExternalRiffSerializable>         ExternalChunkList   { get; }

        /// <summary>
        /// 檔案大小
        /// </summary>
        public  long                                    FileSize            { get; }
        /// <summary>
        /// 檔案路徑
        /// </summary>
        public  string                                  FilePath            { get; }

        /// <summary>
        /// 系列
        /// </summary>
        public ChipSeries                               ChipSeries          { get; }
        /// <summary>
        /// 家族
        /// </summary>
        public ChipFamily                               ChipFamily          { get; }
        /// <summary>
        /// 晶片名稱
        /// </summary>
        public string                                   ChipName            { get => MaskPartNumber.GetDescription(); }

        /// <summary>
        /// Shared file info tagged as a ConfigFile; the writer hands it to its base when it opens
        /// the output.
        /// </summary>
        static readonly QuanenoRiffFileInfo               _info               = new(
                                                                                        new QuanenoRiffFileInfo
                                                                                            .QuanenoRiffFileType(FileType.ConfigFile), true, 1, 1);

        /// <summary>
        /// 嘗試取得某一個外部 Chunk
        /// </summary>
        /// <typeparam name="T">某一個外部 Chunk 的類別</typeparam>
        /// <param name="value">要帶出的值</param>
        /// <returns>有找到的布林值</returns>
        public bool TryGetExternalChunk<T>(out T value) where T : IExternalRiffSerializable
        {
            // Stays default when no chunk of type T is in the list.
            value = default;

            // The first match in list order is returned and any later ones are ignored. For
            // example, a list with two limit infos yields the one added first.
            foreach (var chunk in ExternalChunkList.OfType<T>())
            {
                value = chunk;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 取得預設的 Chip Family
        /// </summary>
        internal abstract ChipFamily DefaultChipFamily { get; }

        /// <summary>
        /// Virtual with a null default; none of the subclasses here override it, so it is null for
        /// all of them.
        /// </summary>
        public virtual IConfigData GenerateConfigBlockConvertConfigure => null;
    }
}
