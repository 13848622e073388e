/*
 * Fills a view bin file's options for SPI-series files from chunks and data the base reader has
 * already parsed. AnalysisAllOption runs three steps in order: it first applies chunk-driven tool
 * and resource settings, then sets ROM usage, the recommended chip and fallback resource totals,
 * and finally reads the file checksum. A resource-information chunk read in the first step stops
 * SpecialOptionSetting from summing totals out of the SPI sections. Fault exceptions keep their
 * error code, and any other failure becomes a single format exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Bin檔案自訂結構讀取處理物件。(Spi機種使用)
    /// </summary>
    abstract internal class AbstractSPIBinFileReader : BinFileReader
    {
        /// <summary>
        /// Null when BinFile does not implement ISPIBinFIle, since the cast uses as.
        /// </summary>
        protected ISPIBinFIle SPIBinFIle => BinFile as ISPIBinFIle;
        /// <summary>
        /// One instance, created with the reader, is thrown for every failure during option
        /// analysis that is not a FaultException.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno spi bin file format.");

        /// <summary>
        /// Bin檔案自訂結構讀取處理物件。
        /// </summary>
        protected AbstractSPIBinFileReader(string fileName) : base(fileName)
        {
        }

        /// <summary>
        ///  Bin檔案自訂結構讀取處理物件。
        /// </summary>
        /// <param name="stream">Bin檔案資料流。</param>
        protected AbstractSPIBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream)
        {
        }

        /// <summary>
        /// 分析Bin檔案。
        /// </summary>
        protected override void AnalysisAllOption()
        {
            try
            {
                // Runs before SpecialOptionSetting, which checks for the ResourcesInformation
                // option that a chunk read here may already have added.
                ExternalToolOptionSetting();
                SpecialOptionSetting();
                ReadFileChecksum();
            }
            catch (FaultException<BinFileErrorCode> err)
            {
                // Rethrows with only the error code kept, so callers can still switch on
                // BinFileErrorCode.
                throw new FaultException<BinFileErrorCode>(err.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// 外部工具資訊設定。
        /// </summary>
        protected void ExternalToolOptionSetting()
        {
            // Walks every ChunkId value in enum declaration order and acts only on the chunks the
            // file actually contains.
            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                if (Chunks.TryGetChunk(chunkId.GetDescription(), out RiffChunk chunk))
                {
                    switch (chunkId)
                    {
                        // Plain and _Encrypt ids share a handler, so if both chunks are present
                        // the tool list from the one handled later replaces the earlier one.
                        case ChunkId.Tools:
                        case ChunkId.Tools_Encrypt:
                            ToolsSetting(BinaryReader, chunk);
                            break;
                        case ChunkId.ToolVersionLimit:
                        case ChunkId.ToolVersionLimit_Encrypt:
                            ToolVersionLimitSetting(BinaryReader, chunk);
                            break;
                        case ChunkId.ResourcesInformation:
                        case ChunkId.ResourcesInformation_Encrypt:
                            ResourcesInformationSetting(BinaryReader, chunk);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Quaneno資源資訊區塊設定。
        /// </summary>
        /// <param name="reader">Quaneno資源資訊區塊二進位讀取器。</param>
        /// <param name="chunk">Quaneno資源資訊區塊。</param>
        protected void ResourcesInformationSetting(BinaryReader reader, RiffChunk chunk)
        {
            var viewBinFile = this.GetObject<BaseViewBinFile>(BinFile);
            var resourcesInfo = new QuanenoRiffResourcesInformation(reader, chunk);
            // An empty resource list adds no option, which leaves SpecialOptionSetting free to
            // compute totals from the sections instead.
            if (resourcesInfo.ResourcesInformation.Count != 0) viewBinFile?.Option.Add(OptionItem.ResourcesInformation, new Option<Dictionary<string, long>>(resourcesInfo.ResourcesInformation, resourcesInfo.ResourcesInformation.Count));
        }

        /// <summary>
        /// 進階選項解析設定。
        /// </summary>
        protected virtual void SpecialOptionSetting()
        {
            // UsedRom and RecommendedIC are both derived from the byte length of EvData.
            BaseViewBinFile.Option.Add<long>(OptionItem.UsedRom, EvData.Length, EvData.Length);
            BaseViewBinFile.Option.Add(OptionItem.RecommendedIC, GetRecommendedIC(EvData.Length), 0);
            if (!BaseViewBinFile.Option.ContainsKey(OptionItem.ResourcesInformation))
            {
                // Runs only when no resource chunk supplied the totals.
                AnalysisResourcesInformation();
            }
        }

        /// <summary>
        /// 解析聲音、曲、行為及使用者資源選項值。
        /// </summary>
        protected virtual void AnalysisResourcesInformation()
        {
            // Only SPIViewBinFile carries the section lists, so other file types get no resource
            // option here.
            if (!(BinFile is SPIViewBinFile viewBinFile))
            {
                return;
            }

            // Each category is summed by RomSize and added only if non-zero: voice sections of
            // 1000 and 500 bytes, no MIDI and one 200-byte action section give {Voice: 1500,
            // Action: 200}.
            var resourceInfo = new Dictionary<string, long>();
            long subTotal = viewBinFile.VoiceSections.Sum(section => section.RomSize);
            if (subTotal != 0)
            {
                resourceInfo.Add("Voice", subTotal);
            }
            subTotal = viewBinFile.MidiSections.Sum(section => section.RomSize);
            if (subTotal != 0)
            {
                resourceInfo.Add("MIDI", subTotal);
            }
            subTotal = viewBinFile.ActionSections.Sum(section => section.RomSize);
            if (subTotal != 0)
            {
                resourceInfo.Add("Action", subTotal);
            }
            subTotal = viewBinFile.UserDefinedSections.Sum(section => section.RomSize);
            
            if (subTotal != 0)
            {
                resourceInfo.Add("User Defined", subTotal);
            }
            // When every category totals zero, no option is added at all.
            if (resourceInfo.Count != 0)
            {
                viewBinFile?.Option.Add(OptionItem.ResourcesInformation, new Option<Dictionary<string, long>>(resourceInfo, resourceInfo.Count));
            }
        }

        /// <summary>
        /// Sorts the SP1H bodies by ascending ROM size and picks the first that fits: with bodies
        /// of 524,288 and 1,048,576 bytes and 600,000 used bytes, the larger one is chosen. If none
        /// is large enough, SP1H_260_CHIP is returned.
        /// </summary>
        private static string GetRecommendedIC(int totalRomSize)
        {
            Otp[] bodies = OtpManager.GetBodies(ChipFamily.SP1H);
            Array.Sort(bodies, delegate (Otp opt1, Otp opt2)
            {
                return opt1.RomSizeInByte - opt2.RomSizeInByte;
            });
            foreach (var otp in bodies)
            {
                if (otp.RomSizeInByte >= totalRomSize)
                {
                    return otp.Id.GetDescription();
                }
            }
            return OtpId.SP1H_260_CHIP.GetDescription();
        }

        /// <summary>
        /// 外部工具設定。
        /// </summary>
        /// <param name="reader">工具資訊二進位讀取器。</param>
        /// <param name="chunk">工具資訊區塊。</param>
        protected void ToolsSetting(BinaryReader reader, RiffChunk chunk)
        {
            var viewBinFile = this.GetObject<BaseViewBinFile>(BinFile);
            var quanenoToolInfo = new QuanenoRiffToolInfo(reader, chunk);
            viewBinFile.Tools = quanenoToolInfo.Tools;
        }
    }
}
