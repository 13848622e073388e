/*
 * Builds, in its constructor, the list of encoding factors allowed for each chip series. Most
 * entries are aliases: C#'s chained assignment this[a] = this[b] = array stores one array instance
 * under several keys. Later lines copy an entry by reading a key already set, so statement order
 * matters, and reading a key not yet set throws KeyNotFoundException. Because the arrays are
 * shared, changing an element through one series changes it for every alias, while separate blocks
 * with identical contents stay independent. The final entries are taken from other encoders'
 * tables rather than written out.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.Map
{
    /// <summary>
    /// Inherits Dictionary directly, so the table stays mutable after construction. Its indexer
    /// getter throws for any series not assigned below, and TryGetValue is the lookup that does not
    /// throw.
    /// </summary>
    internal class Map_VoiceEncodingFactorList
        : Dictionary<ChipSeries, VoiceEncodingFactor[]>
    {
        // コンストラクタ
        public Map_VoiceEncodingFactorList()
        {
            //// V6 Series
            {
                // Twelve factors: _1 through _9, then Ａ, Ｂ, Ｃ. The inner assignment completes
                // first, so AquesTalkInnocent_V6 receives the new array and AquesTalkPico_V6 gets
                // the same reference.
                this[ChipSeries.AquesTalkPico_V6] = this[ChipSeries.AquesTalkInnocent_V6] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor._1,
                    VoiceEncodingFactor._2,
                    VoiceEncodingFactor._3,
                    VoiceEncodingFactor._4,
                    VoiceEncodingFactor._5,
                    VoiceEncodingFactor._6,
                    VoiceEncodingFactor._7,
                    VoiceEncodingFactor._8,
                    VoiceEncodingFactor._9,
                    VoiceEncodingFactor.Ａ,
                    VoiceEncodingFactor.Ｂ,
                    VoiceEncodingFactor.Ｃ,
                };
                // Three more aliases of the Pico_V6 array, read back from a key just set. Moving
                // these above the assignment that creates the array would throw.
                this[ChipSeries.AquesTalkTiny_V6SPI] = this[ChipSeries.VoiceText_V6] = this[ChipSeries.AquesTalkPico_V6];
                this[ChipSeries.VoiceText_SPI] = this[ChipSeries.AquesTalkPico_V6];
            }

            {
                // Only two factors, _6 and Ｄ. The V8 and Innocent_SPI series below reuse this same
                // instance.
                this[ChipSeries.AquesTalkJr_V5] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor._6,
                    VoiceEncodingFactor.Ｄ,
                };

                // Same twelve factors as the V6 Pico list but in a separate array, so edits here
                // do not reach the V6 series. AquesTalk10_V7 is also pointed at this array further
                // down.
                this[ChipSeries.AquesTalkPico_V5] = this[ChipSeries.VoiceText_V5] = this[ChipSeries.AquesTalk10_V7SPI] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor._1,
                    VoiceEncodingFactor._2,
                    VoiceEncodingFactor._3,
                    VoiceEncodingFactor._4,
                    VoiceEncodingFactor._5,
                    VoiceEncodingFactor._6,
                    VoiceEncodingFactor._7,
                    VoiceEncodingFactor._8,
                    VoiceEncodingFactor._9,
                    VoiceEncodingFactor.Ａ,
                    VoiceEncodingFactor.Ｂ,
                    VoiceEncodingFactor.Ｃ,
                };

                // These three series alias the two-factor Jr_V5 list rather than a full list.
                this[ChipSeries.AquesTalkInnocent_V8] = this[ChipSeries.AquesTalkInnocentNoHuman_V8] = this[ChipSeries.AquesTalkInnocent_SPI] = this[ChipSeries.AquesTalkJr_V5];

                // Thirteen factors: the twelve-factor list plus Ｄ. Every _V6SPI series assigned
                // after this reads this same instance, either directly or through another alias.
                this[ChipSeries.AquesTalk10_V6SPI] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor._1,
                    VoiceEncodingFactor._2,
                    VoiceEncodingFactor._3,
                    VoiceEncodingFactor._4,
                    VoiceEncodingFactor._5,
                    VoiceEncodingFactor._6,
                    VoiceEncodingFactor._7,
                    VoiceEncodingFactor._8,
                    VoiceEncodingFactor._9,
                    VoiceEncodingFactor.Ａ,
                    VoiceEncodingFactor.Ｂ,
                    VoiceEncodingFactor.Ｃ,
                    VoiceEncodingFactor.Ｄ,
                };

                // Four more V6SPI series, all holding the AquesTalk10_V6SPI instance created just
                // above.
                this[ChipSeries.AquesTalk101_V6SPI] = this[ChipSeries.AquesTalk103_V6SPI] = this[ChipSeries.AquesTalk90_V6SPI] = this[ChipSeries.AquesTalk10_V6SPI];
                this[ChipSeries.AquesTalk8300_V6SPI] = this[ChipSeries.AquesTalk10_V6SPI];
                this[ChipSeries.AquesTalk6200_V6SPI] = this[ChipSeries.AquesTalk10_V6SPI];
                this[ChipSeries.AquesTalk6100_V6SPI] = this[ChipSeries.AquesTalk6000_V6SPI] = this[ChipSeries.AquesTalk10_V6SPI];
                this[ChipSeries.AquesTalk7200_V6SPI] = this[ChipSeries.AquesTalk7300_V6SPI] = this[ChipSeries.AquesTalk10_V6SPI];
                this[ChipSeries.AquesTalk7100_V6SPI] = this[ChipSeries.AquesTalk10_V6SPI];
                this[ChipSeries.AquesTalk7000_V6SPI] = this[ChipSeries.AquesTalk9300_V6SPI] = this[ChipSeries.AquesTalk10_V6SPI];
                // Reads AquesTalk7000_V6SPI, set one line earlier, which already holds the
                // AquesTalk10_V6SPI array, so the result is that same thirteen-factor instance.
                // Chains like this break if the source key's assignment moves below them.
                this[ChipSeries.AquesTalk9000_V6SPI] = this[ChipSeries.AquesTalk7000_V6SPI];
                // The one non-SPI key in this run. AquesTalk10_V7 takes the twelve-factor Pico_V5
                // list, not the thirteen-factor V6SPI list around it, so it lacks Ｄ.
                this[ChipSeries.AquesTalk10_V7] = this[ChipSeries.AquesTalkPico_V5];
                this[ChipSeries.AquesTalk9200_V6SPI] = this[ChipSeries.AquesTalk7000_V6SPI];
                this[ChipSeries.AquesTalk9100_V6SPI] = this[ChipSeries.AquesTalk7000_V6SPI];
                // 5200 goes through AquesTalk6100_V6SPI and 5300 through AquesTalk7000_V6SPI. Both
                // end at the same AquesTalk10_V6SPI array.
                this[ChipSeries.AquesTalk5200_V6SPI] = this[ChipSeries.AquesTalk6100_V6SPI];
                this[ChipSeries.AquesTalk5300_V6SPI] = this[ChipSeries.AquesTalk7000_V6SPI];
            }

            {
                // Thirteen factors, shared by AquesTalk23_V7, AquesTalk25_V7SPI and the four V7
                // series aliased just after.
                this[ChipSeries.AquesTalk23_V7] = this[ChipSeries.AquesTalk25_V7SPI] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor._1,
                    VoiceEncodingFactor._2,
                    VoiceEncodingFactor._3,
                    VoiceEncodingFactor._4,
                    VoiceEncodingFactor._5,
                    VoiceEncodingFactor._6,
                    VoiceEncodingFactor._7,
                    VoiceEncodingFactor._8,
                    VoiceEncodingFactor._9,
                    VoiceEncodingFactor.Ａ,
                    VoiceEncodingFactor.Ｂ,
                    VoiceEncodingFactor.Ｃ,
                    VoiceEncodingFactor.Ｄ,
                };
                this[ChipSeries.AquesTalk21_V7PLUS] = this[ChipSeries.AquesTalk25_V7PLUS] = this[ChipSeries.AquesTalk26_V7SPI] = this[ChipSeries.AquesTalk23_V7];
                this[ChipSeries.AquesTalk322_V7SPI] = this[ChipSeries.AquesTalk23_V7];
            }

            {
                // Another independent thirteen-factor list. The numbered V6 series, the V5PLUS
                // series and AquesTalk353_V7SPI reuse it.
                this[ChipSeries.AquesTalk10_V6] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor._1,
                    VoiceEncodingFactor._2,
                    VoiceEncodingFactor._3,
                    VoiceEncodingFactor._4,
                    VoiceEncodingFactor._5,
                    VoiceEncodingFactor._6,
                    VoiceEncodingFactor._7,
                    VoiceEncodingFactor._8,
                    VoiceEncodingFactor._9,
                    VoiceEncodingFactor.Ａ,
                    VoiceEncodingFactor.Ｂ,
                    VoiceEncodingFactor.Ｃ,
                    VoiceEncodingFactor.Ｄ,
                };
                this[ChipSeries.AquesTalk101_V6] = this[ChipSeries.AquesTalk10_V6];
                this[ChipSeries.AquesTalk103_V6] = this[ChipSeries.AquesTalk90_V6] = this[ChipSeries.AquesTalk10_V6];
                this[ChipSeries.AquesTalk8300_V6] = this[ChipSeries.AquesTalk6200_V6] = this[ChipSeries.AquesTalk10_V6];
                this[ChipSeries.AquesTalk6100_V6] = this[ChipSeries.AquesTalk6000_V6] = this[ChipSeries.AquesTalk10_V6];
                this[ChipSeries.AquesTalk7200_V6] = this[ChipSeries.AquesTalk7300_V6] = this[ChipSeries.AquesTalk7100_V6] = this[ChipSeries.AquesTalk10_V6];
                this[ChipSeries.AquesTalk7000_V6] = this[ChipSeries.AquesTalk10_V6];
                this[ChipSeries.AquesTalk23_V5PLUS] = this[ChipSeries.AquesTalk21_V5PLUS] = this[ChipSeries.AquesTalk25_V5PLUS] = this[ChipSeries.AquesTalk10_V6];
                this[ChipSeries.AquesTalk353_V7SPI] = this[ChipSeries.AquesTalk10_V6];
            }

            {
                // AquesTalk353_V8SPI and AquesTalk352_V8SPI share these thirteen factors, and no
                // other key reads this instance.
                this[ChipSeries.AquesTalk353_V8SPI] = this[ChipSeries.AquesTalk352_V8SPI] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor._1,
                    VoiceEncodingFactor._2,
                    VoiceEncodingFactor._3,
                    VoiceEncodingFactor._4,
                    VoiceEncodingFactor._5,
                    VoiceEncodingFactor._6,
                    VoiceEncodingFactor._7,
                    VoiceEncodingFactor._8,
                    VoiceEncodingFactor._9,
                    VoiceEncodingFactor.Ａ,
                    VoiceEncodingFactor.Ｂ,
                    VoiceEncodingFactor.Ｃ,
                    VoiceEncodingFactor.Ｄ,
                };
            }

            // AquesTalk23       = V6
            {
                // A three-factor list of Ｗ, Ｘ and Ｄ, unlike the numbered lists elsewhere. The
                // V6PLUS and V6SPI series below share it.
                this[ChipSeries.AquesTalk23_V6] =
                    new VoiceEncodingFactor[] {
                        VoiceEncodingFactor.Ｗ,
                        VoiceEncodingFactor.Ｘ,
                        VoiceEncodingFactor.Ｄ,
                    };

                this[ChipSeries.AquesTalk21_V6PLUS] = this[ChipSeries.AquesTalk23_V6];
                this[ChipSeries.AquesTalk25_V6PLUS] = this[ChipSeries.AquesTalk23_V6];
                this[ChipSeries.AquesTalk25_V6SPI] = this[ChipSeries.AquesTalk23_V6];
            }

            {
                // Two factors, Ｄ and Ｅ, shared with AquesTalk34_V8SPI and AquesTalk33_V8SPI.
                this[ChipSeries.AquesTalk351_V8SPI] = new VoiceEncodingFactor[] { VoiceEncodingFactor.Ｄ, VoiceEncodingFactor.Ｅ, };
                this[ChipSeries.AquesTalk34_V8SPI] = this[ChipSeries.AquesTalk351_V8SPI];
                this[ChipSeries.AquesTalk33_V8SPI] = this[ChipSeries.AquesTalk351_V8SPI];
            }

            {
                // Twelve factors in an array of its own, with no aliases.
                this[ChipSeries.AquesTalk22_V7SPI] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor._1,
                    VoiceEncodingFactor._2,
                    VoiceEncodingFactor._3,
                    VoiceEncodingFactor._4,
                    VoiceEncodingFactor._5,
                    VoiceEncodingFactor._6,
                    VoiceEncodingFactor._7,
                    VoiceEncodingFactor._8,
                    VoiceEncodingFactor._9,
                    VoiceEncodingFactor.Ａ,
                    VoiceEncodingFactor.Ｂ,
                    VoiceEncodingFactor.Ｃ,
                };
            }

            {
                // NY5: the instrument encodings (AD, AD5, Pct) take no factor and always encode
                // at the configure's default, which Verify looks up here; voice sections take
                // the levels the NY5 encoder has weights for. IxbeZo: the levels of its encoder.
                this[ChipSeries.CWM8835] = new[] { VoiceEncodingFactor.Sample11_51952Hz }.Concat(NY5.Constants.ErrorWeightFactorvector.Keys).ToArray();
                // ToArray copies the keys of IxbeZo's encode table when the map is built. The list
                // therefore keeps that table's key enumeration order and does not pick up later
                // changes to the table.
                this[ChipSeries.CWM8836] = IxbeZo.Constants.EnocdeConstant.Keys.ToArray();
            }

            {
                // NY4: the factors the NY4 encoder has an encode action for.
                this[ChipSeries.CWM8833] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor.Factor7_3dB, VoiceEncodingFactor.Factor6_0dB, VoiceEncodingFactor.Factor5_3dB, VoiceEncodingFactor.Factor4_9dB,
                    VoiceEncodingFactor.Factor4_5dB, VoiceEncodingFactor.Factor4_3dB, VoiceEncodingFactor.Factor4_1dB, VoiceEncodingFactor.Factor3_9dB,
                    VoiceEncodingFactor.Factor3_0dB, VoiceEncodingFactor.Factor2_2dB, VoiceEncodingFactor.Factor1_4dB, VoiceEncodingFactor.Factor0_0dB,
                    VoiceEncodingFactor.Disabled,
                };
            }

            {
                // NY6 and NX1: the factors the section grid (049) offers these families.
                this[ChipSeries.Daltaza3] = new VoiceEncodingFactor[] { VoiceEncodingFactor.NyLmExt_0, VoiceEncodingFactor.CelpZ, VoiceEncodingFactor.Celpz2k };
                // VALRATRA: the factors the section grid (049) offers it.
                this[ChipSeries.Daltaza3_Plus] = new VoiceEncodingFactor[] { VoiceEncodingFactor.NyLmExt_0, VoiceEncodingFactor.AdpcmExt_0 };
                // Nineteen factors in the listed order: FACTOR_21 down to FACTOR_18, FACTOR_12
                // down to FACTOR_1, then FACTOR_26 to FACTOR_24, leaving out 13 to 17, 22 and 23.
                // The key comes from CoreConstant, and an indexer assignment replaces any list
                // already stored under the same series.
                this[CoreConstant.VNX_SERIES] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor.FACTOR_21, VoiceEncodingFactor.FACTOR_20, VoiceEncodingFactor.FACTOR_19, VoiceEncodingFactor.FACTOR_18,
                    VoiceEncodingFactor.FACTOR_12, VoiceEncodingFactor.FACTOR_11, VoiceEncodingFactor.FACTOR_10, VoiceEncodingFactor.FACTOR_9,
                    VoiceEncodingFactor.FACTOR_8, VoiceEncodingFactor.FACTOR_7, VoiceEncodingFactor.FACTOR_6, VoiceEncodingFactor.FACTOR_5,
                    VoiceEncodingFactor.FACTOR_4, VoiceEncodingFactor.FACTOR_3, VoiceEncodingFactor.FACTOR_2, VoiceEncodingFactor.FACTOR_1,
                    VoiceEncodingFactor.FACTOR_26, VoiceEncodingFactor.FACTOR_25, VoiceEncodingFactor.FACTOR_24,
                };
            }

            {
                // NY2 (NY2EncodingConfigure.Verify): the factors the NY2 encoder has a threshold for.
                this[ChipSeries.VB2] = NY2.NY2Encoder._thresholds.Keys.ToArray();
            }

            {
                // NY3 AC: the encoder always encodes at Factor12, whatever the section holds. Verify
                // takes the factors Q-Speech gives a section: DefaultValue (the New command), None
                // (a project opened: the AC reader reads no factor) and Option6 (the project's
                // default factor).
                this[ChipSeries.NY22V_ACL02] = this[ChipSeries.NY22V_ACL02P] = this[ChipSeries.NYN_ACL02P] = new VoiceEncodingFactor[] {
                    VoiceEncodingFactor.DefaultValue,
                    VoiceEncodingFactor.None,
                    VoiceEncodingFactor.Option6,
                };
            }
        }
    }
}
