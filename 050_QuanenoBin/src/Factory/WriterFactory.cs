/*
 * Picks the concrete writer, RIFF info descriptor or RIFF step class for a bin file, a chip series
 * or an in-memory step, and returns a freshly built object each call. Several methods dispatch on
 * the runtime type of their argument through the Switch and Case helpers imported from
 * ObjectUtils. Others dispatch on a ChipSeries value with an ordinary switch. The writer, info and
 * SPI info methods return null when nothing matches, while both step methods fall back to
 * QuanenoRiffUnknownStep. The class holds no fields and no state, so the methods can be called in
 * any order.
 */
using System.IO;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;
using static Quaneno.Util.ObjectUtils;

namespace Quaneno.Bin.Factory
{
    /// <summary>
    /// Static and stateless: every method builds its result only from its arguments.
    /// </summary>
    internal static class WriterFactory
    {
        /// <summary>
        /// use factory pattern
        /// </summary>
        /// <returns>the instance of BinFileWriter subtype</returns>
        internal static BinFileWriter GetBinFileWriter(this BaseBinFile baseBin, Stream stream)
        {
            // The writer starts as null and is returned as null when no Case matches the runtime
            // type of baseBin, so callers must check for null before writing.
            BinFileWriter writer = null;
            // Switch combines the Case entries into one delegate, which the trailing (baseBin)
            // invokes. Each Case pairs a parameter type with a lambda that captures stream and
            // assigns writer, so every writer receives the same stream and the bin file typed as
            // the matched class.
            Switch(
                Case((NY1BinFile localBinFile) =>
                {
                    writer = new NY1BinFileWriter(stream, localBinFile);
                }),
                Case((NY2BinFile localBinFile) =>
                {
                    writer = new NY2BinFileWriter(stream, localBinFile);
                }),
                Case((NY3BinFile localBinFile) =>
                {
                    writer = new NY3BinFileWriter(stream, localBinFile);
                }),
                Case((NY4BinFile localBinFile) =>
                {
                    writer = new NY4BinFileWriter(stream, localBinFile);
                }),
                Case((IxbeZoVirtualBinFile localBinFile) =>
                {
                    writer = new IxbeZoVirtualBinFileWriter(stream, localBinFile);
                }),
                Case((NY5BinFile localBinFile) =>
                {
                    writer = new NY5BinFileWriter(stream, localBinFile);
                }),
                Case((IxbeZoBinFile localBinFile) =>
                {
                    writer = new IxbeZoBinFileWriter(stream, localBinFile);
                }),
                Case((NY6BinFile localBinFile) =>
                {
                    writer = new NY6BinFileWriter(stream, localBinFile);
                }),
                Case((NY7BinFile localBinFile) =>
                {
                    writer = new NY7BinFileWriter(stream, localBinFile);
                }),
                Case((NY8BinFile localBinFile) =>
                {
                    writer = new NY8BinFileWriter(stream, localBinFile);
                }),
                Case((NY8LABinFile localBinFile) =>
                {
                    // NY8LABinFile is written by TELTENIXBinFileWriter, not by a writer named
                    // after its own file type.
                    writer = new TELTENIXBinFileWriter(stream, localBinFile);
                }),
                Case((NY8F9BinFile localBinFile) =>
                {
                    // NY8F9BinFile is written by NY8E9BinFileWriter.
                    writer = new NY8E9BinFileWriter(stream, localBinFile);
                }),
                Case((NX1BinFile localBinFile) =>
                {
                    writer = new NX1BinFileWriter(stream, localBinFile);
                }),
                Case((NY9UABinFile localBinFile) =>
                {
                    writer = new NY9UABinFileWriter(stream, localBinFile);
                }),
                Case((NY9US01ABinFile localBinFile) =>
                {
                    writer = new NY9US01ABinFileWriter(stream, localBinFile);
                }),
                Case((NY9UBBinFile localBinFile) =>
                {
                    // An NY9UBBinFile can stand for several chips, so the writer here comes from
                    // BinFileInfo.ChipSeries rather than from the type. For example, NY9UP02A
                    // selects NY9UP02ABinFileWriter. Any series not listed falls to the default,
                    // so this branch always assigns a writer.
                    switch (localBinFile.BinFileInfo.ChipSeries)
                    {
                        case ChipSeries.NY9UP01A:
                            writer = new NY9UP01ABinFileWriter(stream, localBinFile);
                            break;
                        case ChipSeries.NY9UP02A:
                            writer = new NY9UP02ABinFileWriter(stream, localBinFile);
                            break;
                        case ChipSeries.NY9UP08A:
                            writer = new NY9UP08ABinFileWriter(stream, localBinFile);
                            break;
                        case ChipSeries.NY9US01A:
                            // An NY9UBBinFile whose series is NY9US01A uses the same writer class
                            // as the separate NY9US01ABinFile case above.
                            writer = new NY9US01ABinFileWriter(stream, localBinFile);
                            break;
                        default:
                            writer = new NY9UBBinFileWriter(stream, localBinFile);
                            break;
                    }
                }),
                Case((NY9TBinFile localBinFile) =>
                {
                    writer = new NY9TBinFileWriter(stream, localBinFile);
                }),
                Case((SPIBaseBinFile localBinFile) =>
                {
                    // All SPIBaseBinFile inputs share one writer class, SPIBinFileWriter.
                    writer = new SPIBinFileWriter(stream, localBinFile);
                }))(baseBin);
            return writer;
        }

        /// <summary>
        /// Chooses the NY3 RIFF info descriptor from the concrete subtype of binFile, with ten
        /// subtypes each mapped to its own descriptor class.
        /// </summary>
        internal static AbstractQuanenoRiffNY3BinFileInfo
            GetQuanenoRiffNY3BinFileInfo(NY3BinFile binFile)
        {
            // The result stays null when binFile matches none of the ten subtypes.
            AbstractQuanenoRiffNY3BinFileInfo info = null;
            Switch(Case((NY3ABBinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3ABBinFileInfo(localBinFile);
                }),
                Case((NY3BBBinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3BBBinFileInfo(localBinFile);
                }),
                Case((NY3ACBinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3ACBinFileInfo(localBinFile);
                }),
                Case((NY3CBBinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3CBBinFileInfo(localBinFile);
                }),
                Case((NY3PEBinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3PEBinFileInfo(localBinFile);
                }),
                Case((NY3DBBinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3DBBinFileInfo(localBinFile);
                }),
                Case((NY3PDBinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3PDBinFileInfo(localBinFile);
                }),
                Case((NY3WABinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3WABinFileInfo(localBinFile);
                }),
                Case((NY3MABinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3MABinFileInfo(localBinFile);
                }),
                Case((NY3LABinFile localBinFile) =>
                {
                    info = new QuanenoRiffNY3LABinFileInfo(localBinFile);
                })
            )(binFile);
            return info;
        }


        /// <summary>
        /// Unlike the NY3 method, NY1 descriptors are chosen by chip series. NY1A and NY1C share
        /// the AA descriptor, and NY1B, NY1D and NY1E share the BA descriptor.
        /// </summary>
        internal static AbstractQuanenoRiffNY1BinFileInfo GetQuanenoRiffNY1BinFileInfo(NY1BinFile binFile)
        {
            switch (binFile.BinFileInfo.ChipSeries)
            {
                case ChipSeries.NY1A:
                case ChipSeries.NY1C:
                    return new QuanenoRiffNY1AABinFileInfo(binFile);
                    
                case ChipSeries.NY1B:
                case ChipSeries.NY1D:
                case ChipSeries.NY1E:
                    return new QuanenoRiffNY1BABinFileInfo(binFile);

            }

            // Reached for any series outside those five, so callers get null.
            return null;
        }

        /// <summary>
        /// For NY2 files, NY2A, NY2B, NY2E and NY2F map to the AA descriptor, NY2C maps to CA, and
        /// NY2D maps to DA. This grouping differs from the step grouping further down, where NY2D
        /// uses the AA step and NY2B and NY2F use the BA step. A change to one mapping therefore
        /// does not carry over to the other.
        /// </summary>
        internal static AbstractQuanenoRiffNY2BinFileInfo GetQuanenoRiffNY2BinFileInfo(NY2BinFile binFile)
        {
            switch (binFile.BinFileInfo.ChipSeries)
            {
                case ChipSeries.NY2A:
                case ChipSeries.NY2B:
                case ChipSeries.NY2E:
                case ChipSeries.NY2F:
                    return new QuanenoRiffNY2AABinFileInfo(binFile);
                case ChipSeries.NY2C:
                    return new QuanenoRiffNY2CABinFileInfo(binFile);

                case ChipSeries.NY2D:
                    return new QuanenoRiffNY2DABinFileInfo(binFile);

            }

            // Any other series returns null.
            return null;
        }
        
        /// <summary>
        /// Only the NY6, VALRATRA, TELTENIX and NX1 SPI file types have a descriptor here. Any other input,
        /// including other SPI kinds, returns null.
        /// </summary>
        internal static AbstractQuanenoRiffSPIBinFileInfo GetQuanenoRiffSPIBinFileInfo(BaseBinFile binFile)
        {
            // The four Case entries map NY6SPIBinFile, NY7SPIBinFile, NY8LSPIBinFile and
            // NX1SPIBinFile to their own descriptor classes. For any other input, info keeps its
            // initial null.
            AbstractQuanenoRiffSPIBinFileInfo info = null;
            Switch(
                Case((NY6SPIBinFile localBinFile) =>
                {
                    info = new QuanenoRiffSPINY6BinFileInfo(localBinFile);
                }),
                Case((NY7SPIBinFile localBinFile) =>
                {
                    info = new QuanenoRiffSPINY7BinFileInfo(localBinFile);
                }),
                Case((NY8LSPIBinFile localBinFile) =>
                {
                    info = new QuanenoRiffSPINY8LBinFileInfo(localBinFile);
                }),
                Case((NX1SPIBinFile localBinFile) =>
                {
                    info = new QuanenoRiffSPINX1BinFileInfo(localBinFile);
                })
            )(binFile);

            return info;
        }

        /// <summary>
        /// Builds the RIFF step for a chip series and passes reader to its constructor. Only the
        /// NY5 family (NY5p_virtual and NY5A to NY5C) also receives formatVersion, and every other
        /// series ignores it. Each path constructs a new object, so the result is never null.
        /// </summary>
        internal static IQuanenoRiffStep GetQuanenoRiffStep(BinaryReader reader, ChipSeries chipSeries, int formatVersion)
        {
            switch (chipSeries)
            {
                case ChipSeries.NY1A:
                case ChipSeries.NY1C:
                    return new QuanenoRiffNY1AAStep(reader);
                case ChipSeries.NY1B:
                case ChipSeries.NY1D:
                case ChipSeries.NY1E:
                    return new QuanenoRiffNY1BAStep(reader);

                case ChipSeries.NY2A:
                case ChipSeries.NY2D:
                case ChipSeries.NY2E:
                    return new QuanenoRiffNY2AAStep(reader);

                case ChipSeries.NY2B:
                case ChipSeries.NY2F:
                    return new QuanenoRiffNY2BAStep(reader);

                case ChipSeries.NY2C:
                    return new QuanenoRiffNY2CAStep(reader);
                
                // NY3 series are grouped by their full name, not only by the base part number. For
                // example, NY3P3 maps to the AB step, NY3P3L1 to BB, NY3P3L2 to AC, NY3P3L3 to PE
                // and NY3P3L4 to WA.
                case ChipSeries.NY3P2:
                case ChipSeries.NY3P3:
                case ChipSeries.NY3P2L1:
                    return new QuanenoRiffNY3ABStep(reader);
                    
                case ChipSeries.NY3P4:
                case ChipSeries.NY3P3L2:
                case ChipSeries.NY3P4L4:
                    return new QuanenoRiffNY3ACStep(reader);
                   
                case ChipSeries.NY3C3:
                case ChipSeries.NY3P9:
                case ChipSeries.NY3P3L1:
                    return new QuanenoRiffNY3BBStep(reader);
                    
                case ChipSeries.NY3P5:
                case ChipSeries.NY3P4L3:
                case ChipSeries.NY3P5L3:
                    return new QuanenoRiffNY3CBStep(reader);
                case ChipSeries.NY3P2L3:
                case ChipSeries.NY3P3L3:
                    return new QuanenoRiffNY3PEStep(reader);
                
                case ChipSeries.NY3R:
                case ChipSeries.NY3N:
                case ChipSeries.NY3P6:
                case ChipSeries.NY3P7:
                    return new QuanenoRiffNY3DBStep(reader);
                
                case ChipSeries.NY3P8L4:
                    return new QuanenoRiffNY3PDStep(reader);
                
                case ChipSeries.NY3P1L2:
                    return new QuanenoRiffNY3LAStep(reader);
                
                case ChipSeries.NY3P3L4:
                case ChipSeries.NY3P3L5:
                    return new QuanenoRiffNY3WAStep(reader);

                case ChipSeries.NY4A:
                case ChipSeries.NY4B:
                case ChipSeries.NY4C:
                case ChipSeries.NY4D:
                case ChipSeries.NY4E:
                case ChipSeries.NY4F:
                    return new QuanenoRiffNY4Step(reader);

                // The virtual NY5 series gets its own step class. NY5A, NY5B and NY5C share the
                // IxbeZo step, and both step classes are given formatVersion.
                case ChipSeries.NY5p_virtual:
                    return new QuanenoRiffIxbeZoVirtualStep(reader, formatVersion);

                case ChipSeries.NY5A:
                case ChipSeries.NY5B:
                case ChipSeries.NY5C:
                    return new QuanenoRiffIxbeZoStep(reader, formatVersion);
                
                // These five series share one SPI step class. The info side, by contrast, builds a
                // separate descriptor for each SPI file type.
                case ChipSeries.NY6:
                case ChipSeries.VALRATRA:
                case ChipSeries.NY8:
                case ChipSeries.TELTENIX:
                case ChipSeries.NX1:
                    return new QuanenoRiffSPIStep(reader);

                default:
                    // Any unlisted series yields an unknown step built without the reader, so
                    // nothing is handed the reader in that case.
                    return new QuanenoRiffUnknownStep();
            }
        }
        
        /// <summary>
        /// Works in the opposite direction from the reader-based overload: it wraps an existing
        /// in-memory step in its RIFF-serializable counterpart, chosen by the runtime type of step.
        /// </summary>
        internal static IRiffFormatSerializable GetQuanenoRiffStep(IStep step)
        {
            // Preset to an unknown step so that a step type with no matching Case produces
            // QuanenoRiffUnknownStep instead of null.
            IRiffFormatSerializable baseStep = new QuanenoRiffUnknownStep();
                Switch(
                Case((NY1AAStep localStep) =>
                {
                    baseStep = new QuanenoRiffNY1AAStep(localStep);
                }),
                Case((NY1BAStep localStep) =>
                {
                    baseStep = new QuanenoRiffNY1BAStep(localStep);
                }),
                Case((NY2AAStep localStep) =>
                {
                    baseStep = new QuanenoRiffNY2AAStep(localStep);
                }),
                Case((NY2BAStep localStep) =>
                {
                    baseStep = new QuanenoRiffNY2BAStep(localStep);
                }),
                Case((NY2CAStep localStep) =>
                {
                    baseStep = new QuanenoRiffNY2CAStep(localStep);
                }),
                Case((NY3ABStep localStep) =>
                {
                    baseStep =  new QuanenoRiffNY3ABStep(localStep);
                }),
                Case((NY3ACStep localStep) =>
                {
                    baseStep=  new QuanenoRiffNY3ACStep(localStep);
                }),
                Case((NY3BBStep localStep) =>
                {
                    baseStep =  new QuanenoRiffNY3BBStep(localStep);
                }),
                Case((NY3CBStep localStep) =>
                {
                    baseStep =  new QuanenoRiffNY3CBStep(localStep);
                }),
                Case((NY3PEStep localStep) =>
                {
                    baseStep =  new QuanenoRiffNY3PEStep(localStep);
                }),
                Case((NY3DBStep localStep) =>
                {
                    baseStep =  new QuanenoRiffNY3DBStep(localStep);
                }),
                Case((NY3PDStep localStep) =>
                {
                    baseStep =  new QuanenoRiffNY3PDStep(localStep);
                }),
                Case((NY3WAStep localStep) =>
                {
                    baseStep =  new QuanenoRiffNY3WAStep(localStep);
                }),
                Case((NY3LAStep localStep) =>
                {
                    baseStep =  new QuanenoRiffNY3LAStep(localStep);
                }),
                Case((NY4Step localStep) =>
                {
                    baseStep =  new QuanenoRiffNY4Step(localStep);
                }),
                Case((IxbeZoStep localStep) =>
                {
                    baseStep =  new QuanenoRiffIxbeZoStep(localStep);
                }),
                Case((IxbeZoVirtualStep localStep) =>
                {
                    baseStep =  new QuanenoRiffIxbeZoVirtualStep(localStep);
                }),
                Case((SpiStep localStep) =>
                {
                    // SpiStep maps to QuanenoRiffSPIStep, the same class the chip-series overload
                    // returns for NY6, VALRATRA, NY8, TELTENIX and NX1.
                    baseStep = new QuanenoRiffSPIStep(localStep);
                })
            )(step);
                // The result is either the mapped wrapper or the preset unknown step.
                return baseStep;
        }
    }
}
