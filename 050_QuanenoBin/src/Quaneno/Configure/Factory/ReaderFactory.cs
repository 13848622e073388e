/*
 * Maps a chip family to its family-specific types. One overload of GetQuanenoRiffConfigBlockInfo
 * parses an info from a RIFF chunk; the other builds a new info from the mask alone.
 * GetConfigureFile builds the configure file matching an info's ChipFamily. All three switches
 * cover the same fifteen families and return null for any other, which ConfigureFileReader turns
 * into a FormatException. A new family needs a case in each switch.
 */
using System.IO;

using Quaneno.Configure.Core;
using Quaneno.Core;

namespace Quaneno.Configure.Factory
{
    static class ReaderFactory
    {
        /// <summary>
        /// An extension on MaskRomId that looks up the mask's family and hands the reader and chunk
        /// to that family's info constructor to parse. ConfigureFileReader calls it for chunk ids "
        /// cbi" and "xcbi".
        /// </summary>
        internal static QuanenoRiffAbstractConfigBlockInfo GetQuanenoRiffConfigBlockInfo
            (
                                                        this MaskRomId       maskRomId,
                                                              BinaryReader   reader,
                                                              RiffChunk      infoChunk
            )
        {
            // The family comes from MaskRomManager, not from the chunk, so the chunk is parsed as
            // whatever type the mask id implies.
            switch (MaskRomManager.GetBody(maskRomId).Family)
            {
                case ChipFamily.NY4:                    return new QuanenoRiffNY4ConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.IxbeZoVirtual:       return new QuanenoRiffIxbeZoVirtualConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NY5:                    return new QuanenoRiffNY5ConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.IxbeZo:               return new QuanenoRiffIxbeZoConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NY6:                    return new QuanenoRiffNY6ConfigBlockInfo(reader, infoChunk, maskRomId);
                // The VALRATRA family is served by the types named NY7.
                case ChipFamily.VALRATRA:                    return new QuanenoRiffNY7ConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NY8:                    return new QuanenoRiffNY8ConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NY8T:                   return new QuanenoRiffNY8TConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.TELTENIX:                   return new QuanenoRiffTELTENIXConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NY8F9:                  return new QuanenoRiffNY8F9ConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NY9UA:                  return new QuanenoRiffNY9UAConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NY9T:                   return new QuanenoRiffNY9TConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NY9UB:                  return new QuanenoRiffNY9UBConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NX1:                    return new QuanenoRiffNX1ConfigBlockInfo(reader, infoChunk, maskRomId);
                case ChipFamily.NX1F:                   return new QuanenoRiffNX1FConfigBlockInfo(reader, infoChunk, maskRomId);
                // A null here makes ReadQuanenoRiffConfigBlockInfo throw its format error.
                default:                                return null;
            }
        }

        /// <summary>
        /// Same family mapping, but each info is created from the mask alone with no chunk to
        /// parse.
        /// </summary>
        internal static QuanenoRiffAbstractConfigBlockInfo GetQuanenoRiffConfigBlockInfo
            (
                                                        this MaskRomId        maskRomId
            )
        {
            switch (MaskRomManager.GetBody(maskRomId).Family)
            {
                case ChipFamily.NY4:                    return new QuanenoRiffNY4ConfigBlockInfo(maskRomId);
                case ChipFamily.IxbeZoVirtual:       return new QuanenoRiffIxbeZoVirtualConfigBlockInfo(maskRomId);
                case ChipFamily.NY5:                    return new QuanenoRiffNY5ConfigBlockInfo(maskRomId);
                case ChipFamily.IxbeZo:               return new QuanenoRiffIxbeZoConfigBlockInfo(maskRomId);
                case ChipFamily.NY6:                    return new QuanenoRiffNY6ConfigBlockInfo(maskRomId);
                // VALRATRA again maps to the NY7-named info.
                case ChipFamily.VALRATRA:                    return new QuanenoRiffNY7ConfigBlockInfo(maskRomId);
                case ChipFamily.NY8:                    return new QuanenoRiffNY8ConfigBlockInfo(maskRomId);
                case ChipFamily.NY8T:                   return new QuanenoRiffNY8TConfigBlockInfo(maskRomId);
                case ChipFamily.TELTENIX:                   return new QuanenoRiffTELTENIXConfigBlockInfo(maskRomId);
                case ChipFamily.NY8F9:                  return new QuanenoRiffNY8F9ConfigBlockInfo(maskRomId);
                case ChipFamily.NY9UA:                  return new QuanenoRiffNY9UAConfigBlockInfo(maskRomId);
                case ChipFamily.NY9T:                   return new QuanenoRiffNY9TConfigBlockInfo(maskRomId);
                case ChipFamily.NY9UB:                  return new QuanenoRiffNY9UBConfigBlockInfo(maskRomId);
                case ChipFamily.NX1:                    return new QuanenoRiffNX1ConfigBlockInfo(maskRomId);
                case ChipFamily.NX1F:                   return new QuanenoRiffNX1FConfigBlockInfo(maskRomId);
                // Null for a family with no info type.
                default:                                return null;
            }
        }

        /// <summary>
        /// Chooses the class from info.ChipFamily and takes the mask from info.MaskPN. The base
        /// constructor then looks up ChipFamily again from that mask. For example, an NY5 info
        /// becomes an NY5ConfigureFile holding the info, the given length and path, and no external
        /// chunks yet.
        /// </summary>
        internal static IConfigureFile GetConfigureFile
            (
                                        this QuanenoRiffAbstractConfigBlockInfo info, 
                                             ConfigBlockConvertResult           convertResult,
                                             long                               length,
                                             string                             filePath
            )
        {
            // Every constructor called here is the internal one that keeps the passed info instead
            // of building a new one.
            switch (info.ChipFamily)
            {
                case ChipFamily.NY4:                    return new NY4ConfigureFile             (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.IxbeZoVirtual:       return new IxbeZoVirtualConfigureFile  (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NY5:                    return new NY5ConfigureFile             (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.IxbeZo:               return new IxbeZoConfigureFile         (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NY6:                    return new NY6ConfigureFile             (info.MaskPN, convertResult, info, length, filePath);
                // VALRATRA yields NY7ConfigureFile, whose DefaultChipFamily is VALRATRA, so the
                // writer's check passes.
                case ChipFamily.VALRATRA:                    return new NY7ConfigureFile             (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NY8:                    return new NY8ConfigureFile             (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NY8T:                   return new NY8TConfigureFile            (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.TELTENIX:                   return new TELTENIXConfigureFile            (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NY8F9:                  return new NY8F9ConfigureFile           (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NY9UA:                  return new NY9UAConfigureFile           (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NY9T:                   return new NY9TConfigureFile            (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NY9UB:                  return new NY9UBConfigureFile           (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NX1:                    return new NX1ConfigureFile             (info.MaskPN, convertResult, info, length, filePath);
                case ChipFamily.NX1F:                   return new NX1FConfigureFile            (info.MaskPN, convertResult, info, length, filePath);
                // ConfigureFileReader.Init throws when this returns null.
                default:                                return null;
            }
        }
    }
}
