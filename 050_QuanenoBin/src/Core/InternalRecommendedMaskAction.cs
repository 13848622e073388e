/*
 * Picks a recommended MaskRomId for a chip series and an identification value. Execute looks the
 * series up in one static table, built once, that maps each listed series to a strategy object,
 * and returns (MaskRomId)(-1) for a series the table lacks. The NY1 strategy takes the last body
 * from MaskRomManager. The NY2 strategy takes the smallest body whose RomSizeInWord reaches the
 * value. The NY3 strategies look the value up in fixed tables. HasUnknown decides whether a miss
 * yields -1 or a fallback body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 內部的推薦 MaskRom Action
    /// </summary>
    internal class InternalRecommendedMaskAction : IBinFileAction<MaskRomId>
    {
        /// <summary>
        /// 取得晶片系列
        /// </summary>
        protected ChipSeries ChipSeries { get; }

        /// <summary>
        /// 取得 Id 值
        /// </summary>
        protected long IdentificationValue { get; }

        /// <summary>
        /// 取得是否有 Unknown
        /// </summary>
        protected bool HasUnknown { get; }

        /// <summary>
        /// 初始化 InternalRecommendedMaskAction 類別的新執行個體。
        /// </summary>
        internal InternalRecommendedMaskAction(ChipSeries chipSeries, long identificationValue, bool hasUnknown = true)
        {
            this.ChipSeries = chipSeries;
            this.IdentificationValue = identificationValue;
            // hasUnknown defaults to true, so a caller that does not pass it gets -1, not a
            // fallback body, when nothing matches.
            this.HasUnknown = hasUnknown;
        }

        public MaskRomId Execute()
        {
            // Checking the key first keeps the indexer on the next lines from throwing
            // KeyNotFoundException for a series with no strategy.
            if (!InternalRecommendedMaskAction.COLLECTION.ContainsKey(this.ChipSeries))
            {
                // -1 is the same "no recommendation" value the strategies return when hasUnknown
                // is true and nothing matches.
                return (MaskRomId)(-1);
            }

            return InternalRecommendedMaskAction.COLLECTION[this.ChipSeries].Execute(this.ChipSeries, this.IdentificationValue, this.HasUnknown);
        }

        /// <summary>
        /// Static readonly, so the table is filled once for the type and shared by every instance;
        /// the strategies keep no fields, so one object can serve several series.
        /// </summary>
        private static readonly RecommendedMaskActionCollection COLLECTION = new RecommendedMaskActionCollection();

        /// <summary>
        /// A dictionary whose constructor fills in every series-to-strategy mapping; Execute only
        /// reads it.
        /// </summary>
        private class RecommendedMaskActionCollection : Dictionary<ChipSeries, IRecommendedMaskAction>
        {
            internal RecommendedMaskActionCollection()
            {
                // Local constants alias the enum members so the mapping lines below stay short.
                const ChipSeries NY1 = ChipSeries.Ny1;
                const ChipSeries NY1B = ChipSeries.Ny1B;
                const ChipSeries NY1C = ChipSeries.Ny1C;
                const ChipSeries NY1D = ChipSeries.Ny1D;
                const ChipSeries NY1BSoftProtect = ChipSeries.Ny1BSoftProtect;
                const ChipSeries NY2 = ChipSeries.Ny2;
                const ChipSeries NY2A = ChipSeries.Ny2A;
                const ChipSeries NY2B = ChipSeries.Ny2B;
                const ChipSeries NY2C = ChipSeries.Ny2C;
                const ChipSeries Ny3AA = ChipSeries.Ny3AA;
                const ChipSeries Ny3BA = ChipSeries.Ny3BA;
                const ChipSeries Ny3CA = ChipSeries.Ny3CA;
                const ChipSeries Ny3DA = ChipSeries.Ny3DA;
                const ChipSeries Ny3AB = ChipSeries.Ny3AB;
                const ChipSeries Ny3AC = ChipSeries.Ny3AC;
                const ChipSeries Ny3AD = ChipSeries.Ny3AD;
                const ChipSeries Ny3BB = ChipSeries.Ny3BB;
                const ChipSeries Ny3CB = ChipSeries.Ny3CB;
                const ChipSeries Ny3DB = ChipSeries.Ny3DB;
                const ChipSeries Ny3AB_DpoUsb = ChipSeries.Ny3AB_DpoUsb;
                const ChipSeries Ny3BB_DpoUsb = ChipSeries.Ny3BB_DpoUsb;
                const ChipSeries Ny3CB_DpoUsb = ChipSeries.Ny3CB_DpoUsb;
                const ChipSeries Ny3DB_DpoUsb = ChipSeries.Ny3DB_DpoUsb;

                IRecommendedMaskAction @new = new NY1RecommendedMaskAction();
                // The chained assignment stores one NY1 instance under four keys; base[...] is the
                // same Dictionary indexer, since this class does not override it.
                this[NY1] = base[NY1B] = this[NY1C] = this[NY1BSoftProtect] = @new;
                // Ny1D copies Ny1's entry, so all five NY1 series end up sharing one strategy
                // object.
                this[NY1D] = this[NY1];

                var newNY2 = new NY2RecommendedMaskAction();
                this[NY2] = newNY2;
                // All four NY2 series share one NY2 strategy object.
                this[NY2A] = this[NY2B] = this[NY2C] = newNY2;

                var newNY3AA = new NY3AARecommendedMaskAction();

                this[Ny3AA] = newNY3AA;
                this[Ny3BA] = new NY3BARecommendedMaskAction();
                this[Ny3CA] = new NY3CARecommendedMaskAction();

                this[Ny3DA] = new NY3DARecommendedMaskAction();
                // Each _DpoUsb series shares the strategy object of its plain series, and Ny3AC
                // and Ny3AD share a single NY3AC strategy.
                this[Ny3AB] = this[Ny3AB_DpoUsb] = new NY3ABRecommendedMaskAction();
                this[Ny3AC] = this[Ny3AD] = new NY3ACRecommendedMaskAction();

                this[Ny3BB] = this[Ny3BB_DpoUsb] = new NY3BBRecommendedMaskAction();
                this[Ny3CB] = this[Ny3CB_DpoUsb] = new NY3CBRecommendedMaskAction();
                this[Ny3DB] = this[Ny3DB_DpoUsb] = new NY3DBRecommendedMaskAction();
            }
        }

        private class NY1RecommendedMaskAction : IRecommendedMaskAction
        {

            /// <summary>
            /// Ignores identificationValue and hasUnknown and returns the Id of the last body in
            /// the order GetBodies gives.
            /// </summary>
            public MaskRomId Execute(ChipSeries chipSeries, long identificationValue, bool hasUnknown)
            {
                var bodies = MaskRomManager.GetBodies(chipSeries);
                return bodies[bodies.Length - 1].Id;
            }
        }

        private class NY2RecommendedMaskAction : IRecommendedMaskAction
        {
            public MaskRomId Execute(ChipSeries chipSeries, long identificationValue, bool hasUnknown)
            {
                var bodies = MaskRomManager.GetBodies(chipSeries);
                // Sorts ascending by RomSizeInWord, which makes the first match below the smallest
                // body that is large enough; the casts require every body to be an
                // AsicMaskRomBase.
                Array.Sort(bodies, (mask1, maskRom2) => ((AsicMaskRomBase)mask1).RomSizeInWord - ((AsicMaskRomBase)maskRom2).RomSizeInWord);

                // Returns on the first hit. For example, with sizes 4096, 8192 and 16384 and a
                // value of 5000, 4096 is skipped and the 8192 body is returned.
                foreach (var masksRom in bodies
                            .Cast<AsicMaskRomBase>()
                            .Where(mask => mask.RomSizeInWord >= identificationValue))
                {
                    return masksRom.Id;
                }
                // No body is large enough. With hasUnknown false, the last body after sorting,
                // which is the largest, is returned; a value of 20000 in the example above gives
                // the 16384 body.
                if (!hasUnknown)
                {
                    return bodies[bodies.Length - 1].Id;
                }

                // With hasUnknown true, an oversize value is reported as "no recommendation" and
                // no fallback body is given.
                return (MaskRomId)(-1);
            }
        }

        private class NY3AARecommendedMaskAction : AsicsRecommendedMaskAction
        {
            /// <summary>
            /// Keys are exact identification values, not size thresholds, so a value between two
            /// keys does not match. Each access builds a new dictionary.
            /// </summary>
            protected override Dictionary<long, MaskRomId> BodyCollection
            {
                get
                {
                    return new Dictionary<long, MaskRomId>()
                    {
                        {3,  MaskRomId.HT66F2355_5116},
                        {6,  MaskRomId.HT66F2390_7128},
                        {9, MaskRomId.HT66F2390_9216},
                        {18, MaskRomId.HT66F3185_18432}
                    };
                }
            }

            /// <summary>
            /// Returned only when the value is not a key and hasUnknown is false; here it is the
            /// same body as key 18.
            /// </summary>
            protected override MaskRomId DefaultBody
            {
                get
                {
                    return MaskRomId.HT66F3185_18432;
                }
            }
        }

        private class NY3BARecommendedMaskAction : AsicsRecommendedMaskAction
        {
            protected override Dictionary<long, MaskRomId> BodyCollection
            {
                get
                {
                    return new Dictionary<long, MaskRomId>()
                    {
                        {235, MaskRomId.HT66F2355_5116_V11},
                        {239, MaskRomId.HT66F2390_7128_V11},
                        {242, MaskRomId.HT66F2390_9216_V11},
                        {246, MaskRomId.HT66F3185_18432_V11}
                    };
                }
            }

            protected override MaskRomId DefaultBody
            {
                get
                {
                    return MaskRomId.HT66F3185_18432_V11;
                }
            }
        }

        private class NY3CARecommendedMaskAction : AsicsRecommendedMaskAction
        {
            protected override Dictionary<long, MaskRomId> BodyCollection
            {
                get
                {
                    // Keys from two numeric ranges sit in one table; since lookup is by exact key,
                    // their order in the initializer does not matter.
                    return new Dictionary<long, MaskRomId>()
                    {
                        {211, MaskRomId.HT66F2355_5116_V12},
                        {213, MaskRomId.HT66F2390_7128_V12},
                        {215, MaskRomId.HT66F2350_8192_V12},
                        {218, MaskRomId.HT66F2390_9216_V12},
                        {224, MaskRomId.HT66F2350_12288_V12},
                        {229, MaskRomId.HT66F2390_14336_V12},
                        {235, MaskRomId.HT66F2350_16384_V12},
                        {243, MaskRomId.HT66F2390_18432_V12},
                        {251, MaskRomId.HT66F2350_20480_V12},
                        {6, MaskRomId.HT66F3185_9216_V12},
                        {17, MaskRomId.HT66F3185_18432_V12}
                    };
                }
            }

            protected override MaskRomId DefaultBody
            {
                get
                {
                    return MaskRomId.HT66F3185_18432_V12;
                }
            }
        }

        private class NY3DARecommendedMaskAction : AsicsRecommendedMaskAction
        {
            protected override Dictionary<long, MaskRomId> BodyCollection
            {
                get
                {
                    return new Dictionary<long, MaskRomId>()
                    {
                        {189, MaskRomId.HT66F2055_3840_V13},
                        {194, MaskRomId.HT66F2150_4096_V13},
                        {200, MaskRomId.HT66F2055_6144_V13},
                        {205, MaskRomId.HT66F2150_7168_V13},
                        {216, MaskRomId.HT66F2055_12288_V13},
                        {227, MaskRomId.HT66F2150_14336_V13},
                        {238, MaskRomId.HT66F2055_24576_V13},
                        {249, MaskRomId.HT66F2150_26624_V13},
                        {4, MaskRomId.HT66F3055_4096_V13},
                        {15, MaskRomId.HT66F3055_16384_V13},
                        {28, MaskRomId.HT66F3055_28672_V13},
                        {43, MaskRomId.HT66F3050_45056_V13}
                    };
                }
            }

            protected override MaskRomId DefaultBody
            {
                get
                {
                    return MaskRomId.HT66F3050_45056_V13;
                }
            }
        }

        private class NY3ABRecommendedMaskAction : AsicsRecommendedMaskAction
        {
            protected override Dictionary<long, MaskRomId> BodyCollection
            {
                get
                {
                    return new Dictionary<long, MaskRomId>()
                    {
                        {3,  MaskRomId.HT68F2355_5116_VSEM0021},
                        {6,  MaskRomId.HT68F2390_7128_VSEM0021},
                        {9, MaskRomId.HT68F2390_9216_VSEM0021},
                        {18, MaskRomId.HT68F3185_18432_VSEM0021}
                    };
                }
            }

            protected override MaskRomId DefaultBody
            {
                get
                {
                    return MaskRomId.HT68F3185_18432_VSEM0021;
                }
            }
        }

        private class NY3ACRecommendedMaskAction : AsicsRecommendedMaskAction
        {
            protected override Dictionary<long, MaskRomId> BodyCollection
            {
                get
                {
                    // Only two keys: a value of 3 gives the first entry, while 4 gives DefaultBody
                    // or -1 depending on hasUnknown.
                    return new Dictionary<long, MaskRomId>()
                    {
                        {3,  MaskRomId.HT68F2355_5116_VSEM0072},
                        {6, MaskRomId.HT68F2350_8192_VSEM0072}
                    };
                }
            }

            protected override MaskRomId DefaultBody
            {
                get
                {
                    return MaskRomId.HT68F2350_8192_VSEM0072;
                }
            }
        }

        private class NY3BBRecommendedMaskAction : AsicsRecommendedMaskAction
        {
            protected override Dictionary<long, MaskRomId> BodyCollection
            {
                get
                {
                    return new Dictionary<long, MaskRomId>()
                    {
                        {235, MaskRomId.HT68F2355_5116_VSEM0082},
                        {239, MaskRomId.HT68F2395_7128_VSEM0082_DR},
                        {242, MaskRomId.HT68F2390_9216_VSEM0082},
                        {246, MaskRomId.HT68F3185_18432_VSEM0082},
                        {247, MaskRomId.HT68F2350_20480_VSEM0082},
                        {248, MaskRomId.HT68F2355_20480_VSEM0082}
                    };
                }
            }

            /// <summary>
            /// The fallback is the body stored under the highest key, 248.
            /// </summary>
            protected override MaskRomId DefaultBody
            {
                get
                {
                    return MaskRomId.HT68F2355_20480_VSEM0082;
                }
            }
        }

        private class NY3CBRecommendedMaskAction : AsicsRecommendedMaskAction
        {
            protected override Dictionary<long, MaskRomId> BodyCollection
            {
                get
                {
                    return new Dictionary<long, MaskRomId>()
                    {
                        {211,  MaskRomId.HT68F2355_5116_VSEM0083},
                        {213, MaskRomId.HT68F2253_6144_VSEM0083},
                        {215, MaskRomId.HT68F2350_8192_VSEM0083},
                        {218, MaskRomId.HT68F2353_9216_VSEM0083},
                        {224, MaskRomId.HT68F2350_12288_VSEM0083},
                        {229, MaskRomId.HT68F2355_14336_VSEM0083},
                        {235, MaskRomId.HT68F2350_16384_VSEM0083},
                        {243, MaskRomId.HT68F2355_18432_VSEM0083},
                        {251, MaskRomId.HT68F2350_20480_VSEM0083},
                        {6, MaskRomId.HT68F3155_9216_VSEM0083},
                        {17, MaskRomId.HT68F3185_18432_VSEM0083}
                    };
                }
            }

            protected override MaskRomId DefaultBody
            {
                get
                {
                    return MaskRomId.HT68F3185_18432_VSEM0083;
                }
            }
        }

        private class NY3DBRecommendedMaskAction : AsicsRecommendedMaskAction
        {
            protected override Dictionary<long, MaskRomId> BodyCollection
            {
                get
                {
                    return new Dictionary<long, MaskRomId>()
                    {
                        {189, MaskRomId.HT68F2169_3840_VSEM0084},
                        {194, MaskRomId.HT68F2156_4096_VSEM0084},
                        {200, MaskRomId.HT68F2169_6144_VSEM0085},
                        {205, MaskRomId.HT68F2155_7168_VSEM0085},
                        {216, MaskRomId.HT68F2056_12288_VSEM0084},
                        {227, MaskRomId.HT68F2155_14336_VSEM0085},
                        {238, MaskRomId.HT68F2155_24576_VSEM0085},
                        {249, MaskRomId.HT68F2155_26624_VSEM0085},
                        {4, MaskRomId.HT68F3056_4096_VSEM0084},
                        {15, MaskRomId.HT68F3055_16384_VSEM0084},
                        {28, MaskRomId.HT68F3055_28672_VSEM0084},
                        {43, MaskRomId.HT68F3050_45056_VSEM0084}
                    };
                }
            }

            protected override MaskRomId DefaultBody
            {
                get
                {
                    return MaskRomId.HT68F3050_45056_VSEM0084;
                }
            }
        }

        /// <summary>
        /// Base for the table-driven NY3 strategies; a subclass supplies only the table and the
        /// fallback.
        /// </summary>
        private abstract class AsicsRecommendedMaskAction : IRecommendedMaskAction
        {
            protected AsicsRecommendedMaskAction()
            {
            }

            /// <summary>
            /// Maps an identification value to a MaskRomId; Execute reads it twice per call, so a
            /// subclass must return the same content on every access.
            /// </summary>
            protected abstract Dictionary<long, MaskRomId> BodyCollection { get; }

            /// <summary>
            /// Fallback used when the value is not a key and hasUnknown is false.
            /// </summary>
            protected abstract MaskRomId DefaultBody { get; }

            /// <summary>
            /// The chipSeries parameter is not used here. With the NY3AA table, a value of 9
            /// returns its entry, while 10 returns DefaultBody when hasUnknown is false and -1 when
            /// it is true.
            /// </summary>
            public MaskRomId Execute(ChipSeries chipSeries, long identificationValue, bool hasUnknown)
            {
                if (this.BodyCollection.ContainsKey(identificationValue))
                {
                    return this.BodyCollection[identificationValue];
                }
                if (!hasUnknown)
                {
                    return this.DefaultBody;
                }
                return (MaskRomId)(-1);
            }
        }

        /// <summary>
        /// Strategies receive the series, the value and the flag on each call, so they hold no
        /// per-request state and can be shared from the static table.
        /// </summary>
        private interface IRecommendedMaskAction
        {
            MaskRomId Execute(ChipSeries chipSeries, long identificationValue, bool hasUnknown);
        }
    }
}
