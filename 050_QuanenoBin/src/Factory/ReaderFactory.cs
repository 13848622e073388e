/*
 * Picks a reader object for a chip series. GetBinFileReader first folds related series onto a
 * group key through CHIP_SERIES_COLLECTION (via ChipSeriesConveter), then switches on that key.
 * GetDebugBinFileReader and GetPastBinFileReader switch on the raw series with no folding, so one
 * series can reach differently named readers in each. Each factory returns null for a series it
 * has no case for. The stream and flag or tuple are passed unchanged to the constructor.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaneno.Bin.Factory
{
    /// <summary>
    /// CHIP_SERIES_COLLECTION maps each group key to the series folded onto it. A key need not be
    /// in its own array: Quaneno1, Quaneno2CA, Quaneno3AB, Quaneno3BB and Quaneno3CB are not.
    /// Series absent from every array, such as all NY5 variants, pass through unchanged. Editing
    /// the table changes routing only in GetBinFileReader.
    /// </summary>
    internal static class ReaderFactory
    {
        // 數值正規化對照表
        private static readonly Dictionary<ChipSeries, ChipSeries[]> CHIP_SERIES_COLLECTION = new Dictionary<ChipSeries, ChipSeries[]>()
        {
            { ChipSeries.Quaneno1, new[] { ChipSeries.Quaneno1A, ChipSeries.Quaneno10V_NY1AA } },
            { ChipSeries.Quaneno1B, new[] { ChipSeries.Quaneno1ApeiosPlus, ChipSeries.Quaneno1B, ChipSeries.Quaneno30V_NY1BA } },
            { ChipSeries.Quaneno1C, new[] { ChipSeries.Quaneno1C } },
            { ChipSeries.Quaneno2, new[] { ChipSeries.Quaneno2, ChipSeries.Quaneno10V_NY2AA, ChipSeries.NY2A } },
            { ChipSeries.Quaneno2B, new[] { ChipSeries.Quaneno2B, ChipSeries.Quaneno2B_1, ChipSeries.Quaneno30V_NY2BA, ChipSeries.NY2B } },
            { ChipSeries.Quaneno2CA, new[] { ChipSeries.Quaneno2C, ChipSeries.QuanenoVoice2C, ChipSeries.NY2C } },
            { ChipSeries.Quaneno2D, new[] { ChipSeries.Quaneno2CD, ChipSeries.Quaneno2D, ChipSeries.QuanenoVoice2D, ChipSeries.NY2D } },
            { ChipSeries.Quaneno3AB, new[] { ChipSeries.Quaneno3A, ChipSeries.Quaneno3AB_1, ChipSeries.Quaneno3AACQA } },
            { ChipSeries.Quaneno3AC, new[] { ChipSeries.Quaneno3AC, ChipSeries.Quaneno3AC_1, ChipSeries.QuanenoSPLS301N02, ChipSeries.NY3AC, ChipSeries.NY3AD, ChipSeries.NY3AD1 } },
            { ChipSeries.Quaneno3BB, new[] { ChipSeries.Quaneno3B, ChipSeries.Quaneno3BB_1, ChipSeries.Quaneno3BBCQA1 } },
            { ChipSeries.Quaneno3CB, new[] { ChipSeries.Quaneno3C, ChipSeries.Quaneno3C_1, ChipSeries.Quaneno3CBCQC } }
        };

        /// <summary>
        /// The switch sees the folded value, so a series listed in the table is routed by its group
        /// key. For example, Quaneno3A has no label of its own but folds to Quaneno3AB and gets
        /// NY3ABBinFileReader. NY3AD folds to Quaneno3AC and gets NY3ACBinFileReader. Callers must
        /// check for a null result.
        /// </summary>
        internal static BinFileReader GetBinFileReader(this ChipSeries chipSeries, string body, Stream stream, bool releaseStream)
        {
            switch (ChipSeriesConveter(chipSeries)) // 先進行數值正規化
            {
                // Quaneno1A and Quaneno10V_NY1AA fold to Quaneno1 before this switch runs.
                case ChipSeries.Quaneno1:
                case ChipSeries.Quaneno1A:
                case ChipSeries.Quaneno10V_NY1AA:
                    return new NY1AABinFileReader(stream, releaseStream);
                // Quaneno30V_NY1BA has no label here but folds to Quaneno1B and lands on this
                // reader.
                case ChipSeries.Quaneno1ApeiosPlus:
                case ChipSeries.Quaneno1B:
                    return new NY1BABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno1C:
                    return new NY1CABinFileReader(stream, releaseStream);
                // NY2A and Quaneno10V_NY2AA fold to Quaneno2.
                case ChipSeries.Quaneno2:
                case ChipSeries.Quaneno10V_NY2AA:
                    return new NY2AABinFileReader(stream, releaseStream);
                // Quaneno2B_1 and NY2B fold to Quaneno2B.
                case ChipSeries.Quaneno2B:
                case ChipSeries.Quaneno30V_NY2BA:
                    return new NY2BABinFileReader(stream, releaseStream);
                // Quaneno2C, QuanenoVoice2C and NY2C all fold into Quaneno2CA and share this
                // reader.
                case ChipSeries.Quaneno2CA:
                    return new NY2CABinFileReader(stream, releaseStream);
                // Quaneno2CD, QuanenoVoice2D and NY2D fold to Quaneno2D.
                case ChipSeries.Quaneno2D:
                    return new NY2DABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno3AB:
                case ChipSeries.Quaneno3AB_1:
                case ChipSeries.Quaneno3AACQA:
                    return new NY3ABBinFileReader(stream, releaseStream);
                // NY3AC, NY3AD and NY3AD1 fold to Quaneno3AC.
                case ChipSeries.Quaneno3AC:
                case ChipSeries.Quaneno3AC_1:
                case ChipSeries.QuanenoSPLS301N02:
                    return new NY3ACBinFileReader(stream, releaseStream);
                // Quaneno3B folds to Quaneno3BB.
                case ChipSeries.Quaneno3BB:
                case ChipSeries.Quaneno3BB_1:
                case ChipSeries.Quaneno3BBCQA1:
                    return new NY3BBBinFileReader(stream, releaseStream);
                // Quaneno3C and Quaneno3C_1 fold to Quaneno3CB. Quaneno3CB_1 is in no array and
                // matches its own label.
                case ChipSeries.Quaneno3CB:
                case ChipSeries.Quaneno3CB_1:
                case ChipSeries.Quaneno3CBCQC:
                    return new NY3CBBinFileReader(stream, releaseStream);
                // No series from here on is listed in the table, so each label matches the
                // caller's value as given.
                case ChipSeries.Quaneno3BP20:
                case ChipSeries.Quaneno3BP20_2:
                    return new NY3PEBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno3DB:
                case ChipSeries.Quaneno3DB_1:
                    return new NY3DBBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno3LPD:
                    return new NY3PDBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno3MA:
                case ChipSeries.Quaneno3MAAA1:
                    return new NY3MABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno3GB:
                case ChipSeries.Quaneno3WA:
                    return new NY3WABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno3L:
                    return new NY3LABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno5_NY5AA:
                case ChipSeries.Quaneno5_NY5AA_2:
                case ChipSeries.Quaneno5_NY5AA_3:
                case ChipSeries.Quaneno5_NY5AA_4:
                case ChipSeries.Quaneno5_NY5AA_5:
                case ChipSeries.Quaneno5_NY5AA_6:
                case ChipSeries.Quaneno5_NY5AA_7:
                case ChipSeries.Quaneno5_NY5AA_8:
                case ChipSeries.Quaneno5_NY5AA_9:
                case ChipSeries.Quaneno5_NY5AA_10:
                case ChipSeries.Quaneno5_NY5AA_11:
                case ChipSeries.Quaneno5_NY5AA_12:
                    return new NY5BinFileReader(stream, releaseStream);

                // These NY5BA variants get IxbeZoBinFileReader rather than the NY5 reader used by
                // the NY5AA list above.
                case ChipSeries.Quaneno5_NY5BA_IC:
                case ChipSeries.Quaneno5_NY5BA_MTP:
                case ChipSeries.Quaneno5_NY5BA_IC_2:
                    return new IxbeZoBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno6_NY6_NY6BA:
                case ChipSeries.Quaneno6_NY6_NY6BA_2:
                case ChipSeries.Quaneno6_NY6_NY6BA_3:
                case ChipSeries.Quaneno6_NY6_NY6BA_4:
                    return new NY6BinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno4_NY4AA_NY4AB:
                case ChipSeries.Quaneno4_NY4AA_NY4AB_2:
                case ChipSeries.Quaneno4_NY4AA_NY4AB_3:
                case ChipSeries.Quaneno4_NY4AA_NY4AB_4:
                case ChipSeries.Quaneno4_NY4AA_NY4AB_5:
                case ChipSeries.Quaneno4_NY4AA_NY4AB_8:
                    return new NY4BinFileReader(stream, releaseStream);
                // This MTP variant of the NY4 family is read by IxbeZoVirtualBinFileReader, not
                // by NY4BinFileReader like its siblings.
                case ChipSeries.Quaneno4_NY4AA_NY4AB_MTP:
                    return new IxbeZoVirtualBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno7_VALRATRA_NY7BA:
                case ChipSeries.Quaneno7_VALRATRA_NY7BA_2:
                case ChipSeries.Quaneno7_VALRATRA_NY7BA_3:
                    return new NY7BinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno8A:
                    return new NY8ABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno8B:
                    return new NY8BBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno8BB:
                case ChipSeries.Quaneno8BBA:
                    return new NY8BSecondBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno8T:
                case ChipSeries.Quaneno8T2:
                    return new NY8TBinFileReader(stream, releaseStream);
                // Quaneno8L and Quaneno8LSPI share TELTENIXBinFileReader. QuanenoSPI2 further down
                // gets NY8LSPIBinFileReader instead.
                case ChipSeries.Quaneno8L:
                case ChipSeries.Quaneno8LSPI:
                    return new TELTENIXBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno8F9:
                    return new NY8F9BinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno9_NY9U_NY9U_2:
                    return new NY9UP01ABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno9_NY9UP02A:
                    return new NY9UP02ABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno9_NY9U_NY9UP08A:
                    return new NY9UP08ABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno9U:
                    return new NY9UABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno9U2:
                    return new NY9UBBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno9U05:
                    return new NY9US01ABinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno9:
                case ChipSeries.Quaneno9T2:
                    return new NY9TBinFileReader(stream, releaseStream);
                case ChipSeries.Quaneno9T3:
                    return new NY9TS02ABinFileReader(stream, releaseStream);
                case ChipSeries.QuanenoX1:
                    return new NX1BinFileReader(stream, releaseStream);
                case ChipSeries.QuanenoX1EF:
                    return new NX1EFBinFileReader(stream, releaseStream);
                // Each SPI series maps to a different reader: SPI1 to NY6SPI, SPI1A to NY7SPI,
                // SPI2 to NY8LSPI and SPI3 to NX1SPI.
                case ChipSeries.QuanenoSPI1:
                    return new NY6SPIBinFileReader(stream, releaseStream);
                case ChipSeries.QuanenoSPI1A:
                    return new NY7SPIBinFileReader(stream, releaseStream);
                case ChipSeries.QuanenoSPI2:
                    return new NY8LSPIBinFileReader(stream, releaseStream);
                case ChipSeries.QuanenoSPI3:
                    return new NX1SPIBinFileReader(stream, releaseStream);
            }
            // Reached for any value without a label, including one whose group key has no case.
            return null;
        }

        /// <summary>
        /// Returns the key of the first group whose array contains the series, or the series
        /// unchanged if no group lists it. A series listed under two keys would map to whichever
        /// entry the dictionary enumerates first, so each series should appear in only one array. A
        /// key does not map to itself unless its own array lists it. For example, Quaneno2 maps to
        /// Quaneno2 because it is in its own array, while Quaneno1 is in no array and stays
        /// Quaneno1.
        /// </summary>
        internal static ChipSeries ChipSeriesConveter(ChipSeries series)
        {
            // Scans every array in dictionary order on each call. On a miss, FirstOrDefault yields
            // default(KeyValuePair), whose Value is null.
            var pair = CHIP_SERIES_COLLECTION.FirstOrDefault(item => item.Value.Contains(series));
            // Value is tested rather than Key because the default pair's Key is
            // default(ChipSeries), which can't be told apart from a real match.
            return pair.Value == null ? series : pair.Key;
        }

        /// <summary>
        /// Uses the raw series with no folding. Only QuanenoX1 and QuanenoX1EF have a debug reader,
        /// and they share it; every other series gets null.
        /// </summary>
        internal static BinFileReader GetDebugBinFileReader(this ChipSeries chipSeries, Stream stream, bool releaseStream)
        {
            switch (chipSeries)
            {
                case ChipSeries.QuanenoX1:
                case ChipSeries.QuanenoX1EF:
                    return new NX1DebugBinFileReader(stream, releaseStream);
            }
            return null;
        }

        /// <summary>
        /// There is no folding here. Quaneno3A gets NY3AAPastBinFileReader, while GetBinFileReader
        /// sends it to NY3AB. Quaneno1, a group key, has no case and yields null. information
        /// defaults to null and is passed on to most readers.
        /// </summary>
        internal static PastBaseBinFileReader GetPastBinFileReader(this ChipSeries chipSeries, Stream stream, Tuple<BinFileLimitInfo, uint, long> information = null)
        {
            switch (chipSeries)
            {
                case ChipSeries.Quaneno1A:
                case ChipSeries.Quaneno10V_NY1AA:
                    return new NY1AAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno1ApeiosPlus:
                case ChipSeries.Quaneno1B:
                // Quaneno1C shares the NY1BA past reader here, though GetBinFileReader gives it
                // its own NY1CA reader.
                case ChipSeries.Quaneno1C:
                    return new NY1BAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno2:
                    return new NY2AAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno2B:
                    return new NY2BAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno2C:
                    return new NY2CAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3A:
                    return new NY3AAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3B:
                    return new NY3BAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3C:
                    return new NY3CAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3D:
                    return new NY3DAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3AB:
                case ChipSeries.Quaneno3AB_1:
                    return new NY3ABPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3AC:
                case ChipSeries.Quaneno3AC_1:
                    return new NY3ACPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3BB:
                case ChipSeries.Quaneno3BB_1:
                case ChipSeries.Quaneno3BBCQA1:
                    return new NY3BBPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3CB:
                case ChipSeries.Quaneno3CB_1:
                case ChipSeries.Quaneno3CBCQC:
                    return new NY3CBPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3DB_1:
                case ChipSeries.Quaneno3DB:
                    return new NY3DBPastBinFileReader(stream, information);
                case ChipSeries.Quaneno3L:
                    // The NY3LA past reader is built from the stream alone; information is not
                    // passed. The NY9UA and SPI past readers below are built the same way.
                    return new NY3LAPastBinFileReader(stream);
                case ChipSeries.Quaneno3MA:
                case ChipSeries.Quaneno3MA_1:
                    return new NY3MAPastBinFileReader(stream, information);
                case ChipSeries.Quaneno4_NY4AA_NY4AB:
                case ChipSeries.Quaneno4_NY4AA_NY4AB_2:
                case ChipSeries.Quaneno4_NY4AA_NY4AB_3:
                case ChipSeries.Quaneno4_NY4AA_NY4AB_4:
                case ChipSeries.Quaneno4_NY4AA_NY4AB_5:
                    // Only NY4 variants 1 to 5 appear here. _8 and _MTP have no past reader and
                    // fall through to null.
                    return new NY4PastBinFileReader(stream, information);
                case ChipSeries.Quaneno5_NY5AA:
                case ChipSeries.Quaneno5_NY5AA_2:
                case ChipSeries.Quaneno5_NY5AA_3:
                case ChipSeries.Quaneno5_NY5AA_4:
                case ChipSeries.Quaneno5_NY5AA_5:
                case ChipSeries.Quaneno5_NY5AA_6:
                case ChipSeries.Quaneno5_NY5AA_7:
                case ChipSeries.Quaneno5_NY5AA_8:
                case ChipSeries.Quaneno5_NY5AA_9:
                case ChipSeries.Quaneno5_NY5AA_10:
                case ChipSeries.Quaneno5_NY5AA_11:
                case ChipSeries.Quaneno5_NY5AA_12:
                    return new NY5PastBinFileReader(stream, information);
                case ChipSeries.Quaneno7_VALRATRA_NY7BA:
                case ChipSeries.Quaneno7_VALRATRA_NY7BA_2:
                case ChipSeries.Quaneno7_VALRATRA_NY7BA_3:
                    return new NY7PastBinFileReader(stream, information);
                case ChipSeries.Quaneno9U:
                    return new NY9UAPastBinFileReader(stream);
                case ChipSeries.QuanenoSPI1:
                case ChipSeries.QuanenoSPI1A:
                case ChipSeries.QuanenoSPI3:
                case ChipSeries.QuanenoSPI2:
                case ChipSeries.QuanenoSPI:
                    return new SPIPastBinFileReader(stream);
            }
            // null also covers series such as Quaneno2D and the NY6 variants, which have no past
            // reader.
            return null;
        }
    }
}
