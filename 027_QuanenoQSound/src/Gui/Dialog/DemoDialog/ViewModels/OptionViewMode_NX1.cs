/*
 * Backs the NX1 download options panel. It offers fixed lists of algorithms, bandwidths,
 * compression factors, bit rates and push-pull gains, stores most selected indexes in
 * Settings.Default, and packs the chosen values into an NX1_QCFileGenerator that it hands to
 * DownloadService. Choosing an algorithm reruns InitialBandwidths and then
 * InitialFactorAndBitRate. For the two subband algorithms, these steps use Rule tables to mark
 * which items can be picked, pick recommended defaults and set OSC. Changing the bandwidth reruns
 * only the factor step. In the subband lists the factor index and the bit-rate index are kept
 * equal, and the panel shows only while the owner reports the NX1 chip.
 */
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using Quaneno.QSound.Core;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;
using Quaneno.QSound.Util.DemoFile;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    /// <summary>
    /// Nearly all state lives in Settings.Default, so selections carry over to the next dialog. The
    /// exceptions are the bandwidth index, which is a static field, and the bit-rate value, which
    /// is an instance field.
    /// </summary>
    internal class OptionViewMode_NX1 : GalaSoft.MvvmLight.ViewModelBase
    {
        public DownloadWindowViewModel Owner { get; }
        public OptionViewMode_NX1(DownloadWindowViewModel owner)
        {
            Owner = owner;
            // Property initializers for the option lists run before this body, so both Initial
            // steps can already index them. Bandwidth goes first because the factor step reads the
            // selected Bandwidth.
            InitialBandwidths();
            InitialFactorAndBitRate();
            // Visible is true only while the owner's chip is EVType.NX1; any other chip hides the
            // panel.
            owner.OnChipChanged += (e) =>
            {
                Visible = (e == EVType.NX1);
            };
        }
        public QSoundFile File => Owner.File;
        private bool _Visible = false;
        public bool Visible
        {
            get => _Visible;
            set
            {
                // Raises PropertyChanged only on an actual change, so repeated chip events with
                // the same result do not notify.
                if (_Visible != value)
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }
        /// <summary>
        /// Only SBC and SBC2 count as subband here. The MS and MS2 coders use the ADPCM factor
        /// list, get no bandwidth choice and leave OSC untouched.
        /// </summary>
        private bool IsSubband => (Algorithm == VoiceEncodingAlgorithm.QuanenoSubbandCoder_SBC || Algorithm == VoiceEncodingAlgorithm.QuanenoSubbandCoder_2_SBC2);
        /// <summary>
        /// Order matters because the persisted Algorithm_NX1 setting indexes this list directly, so
        /// inserting or reordering items changes which algorithm a saved index means. Each Text is
        /// three spaces followed by the enum description.
        /// </summary>
        public IList<AlgorithmItemViewModel> Algorithms { get; } = new List<AlgorithmItemViewModel>
        {
            new AlgorithmItemViewModel
            {
                Value= VoiceEncodingAlgorithm.QuanenoSubbandCoder_SBC,
                Text="   "+VoiceEncodingAlgorithm.QuanenoSubbandCoder_SBC.GetDescription()
            },
            new AlgorithmItemViewModel
            {
                Value=VoiceEncodingAlgorithm.QuanenoSubbandCoder_2_SBC2,
                Text="   "+VoiceEncodingAlgorithm.QuanenoSubbandCoder_2_SBC2.GetDescription()
            },
            new AlgorithmItemViewModel
            {
                Value=VoiceEncodingAlgorithm.QuanenoSubbandCoder_MS,
                Text="   "+VoiceEncodingAlgorithm.QuanenoSubbandCoder_MS.GetDescription()
            },
            new AlgorithmItemViewModel
            {
                Value=VoiceEncodingAlgorithm.QuanenoSubbandCoder_MS2,
                Text="   "+VoiceEncodingAlgorithm.QuanenoSubbandCoder_MS2.GetDescription()
            },
            new AlgorithmItemViewModel
            {
                Value=VoiceEncodingAlgorithm.QuanenoAdaptivePulseCodeModulation,
                Text="   "+VoiceEncodingAlgorithm.QuanenoAdaptivePulseCodeModulation.GetDescription()
            },
            new AlgorithmItemViewModel
            {
                Value=VoiceEncodingAlgorithm.QuanenoAdaptivePulseCodeModulation_2,
                Text="   "+VoiceEncodingAlgorithm.QuanenoAdaptivePulseCodeModulation_2.GetDescription()
            },
            new AlgorithmItemViewModel
            {
                Value=VoiceEncodingAlgorithm.MitelCVSD,
                Text="   "+VoiceEncodingAlgorithm.MitelCVSD.GetDescription()
            },
            new AlgorithmItemViewModel
            {
                Value=VoiceEncodingAlgorithm.IBM2,
                Text="   "+VoiceEncodingAlgorithm.IBM2.GetDescription()
            }
        };
        /// <summary>
        /// Fifteen bandwidths indexed by SelectedIndexBandWidth. InitialBandwidths sets each item's
        /// IsSelectable from the Rule table for the file's sample rate.
        /// </summary>
        public IList<BandWidthItemViewModel> Bandwidths { get; } = new List<BandWidthItemViewModel>
        {
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_16,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_16.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_14,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_14.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_12,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_12.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_10,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_10.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_8,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_8.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_7_6,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_7_6.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_7_2,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_7_2.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_6_8,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_6_8.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_6_4,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_6_4.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_6,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_6.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_5_6,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_5_6.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_5_2,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_5_2.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_4_8,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_4_8.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_4_4,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_4_4.GetDescription()
            },
            new BandWidthItemViewModel
            {
                Value=VoiceEncodingBandwidth.VoiceRateCoding_4,
                Text="   "+VoiceEncodingBandwidth.VoiceRateCoding_4.GetDescription()
            }
        };
        /// <summary>
        /// Twelve factors, from 12 down to 1, used by every non-subband algorithm; ADPCMFactor_NX1
        /// holds the index into this list. InitialFactorAndBitRate leaves IsSelectable untouched
        /// here.
        /// </summary>
        private List<FactorItemViewModel> Factors_ADPCM { get; } = new List<FactorItemViewModel>
        {
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_12,
                 Text="   12 H"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_11,
                 Text="   11"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_10,
                 Text="   10"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_9,
                 Text="   9"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_8,
                 Text="   8"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_7,
                 Text="   7"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_6,
                 Text="   6 M"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_5,
                 Text="   5"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_4,
                 Text="   4"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_3,
                 Text="   3"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_2,
                 Text="   2"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_1,
                 Text="   1 VL"
            }
        };
        /// <summary>
        /// Nineteen factors, from 16 down to -2, for SBC and SBC2, indexed by SBCFactor_NX1.
        /// Position i pairs with BitRates[i]: index 0 is factor 16 and 32.0, index 9 is factor 7
        /// and 12.0. This pairing holds because InitialFactorAndBitRate copies selectability across
        /// by index and the two selected-index setters mirror each other, so both lists must keep
        /// the same length and order.
        /// </summary>
        private List<FactorItemViewModel> Factors_SBC { get; } = new List<FactorItemViewModel>
        {
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SelectFilterCompress_16,
                 Text="   16 H"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SelectFilterCompress_15,
                 Text="   15"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SelectFilterCompress_14,
                 Text="   14"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SelectFilterCompress_13,
                 Text="   13"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_12,
                 Text="   12"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_11,
                 Text="   11"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_10,
                 Text="   10"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_9,
                 Text="   9"
            },
             new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_8,
                 Text="   8"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_7,
                 Text="   7 M"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_6,
                 Text="   6"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_5,
                 Text="   5"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_4,
                 Text="   4"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_3,
                 Text="   3"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_2,
                 Text="   2"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SampleCompress_1,
                 Text="   1"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SelectFilterCompress_0,
                 Text="   0"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SelectFilterCompress_Minus1,
                 Text="  -1"
            },
            new FactorItemViewModel
            {
                 Value=VoiceEncodingFactor.SelectFilterCompress_Minus2,
                 Text="  -2 L"
            }
        };
        /// <summary>
        /// Nineteen entries with the same order as Factors_SBC, and that list drives their
        /// IsSelectable flags. Each Text shows Value divided by 1000, for example 15200 shown as
        /// 15.2.
        /// </summary>
        public IList<BitRateItemViewModel> BitRates { get; } = new List<BitRateItemViewModel>
        {
            new BitRateItemViewModel
            {
                Value=32000,
                Text="   32.0"
            },
            new BitRateItemViewModel
            {
                Value=28000,
                Text="   28.0"
            },
            new BitRateItemViewModel
            {
                Value=24000,
                Text="   24.0"
            },
            new BitRateItemViewModel
            {
                Value=20000,
                Text="   20.0"
            },
            new BitRateItemViewModel
            {
                Value=16000,
                Text="   16.0"
            },
            new BitRateItemViewModel
            {
                Value=15200,
                Text="   15.2"
            },
            new BitRateItemViewModel
            {
                Value=14400,
                Text="   14.4"
            },
            new BitRateItemViewModel
            {
                Value=13600,
                Text="   13.6"
            },
            new BitRateItemViewModel
            {
                Value=12800,
                Text="   12.8"
            },
            new BitRateItemViewModel
            {
                Value=12000,
                Text="   12.0"
            },
            new BitRateItemViewModel
            {
                Value=11200,
                Text="   11.2"
            },
            new BitRateItemViewModel
            {
                Value=10400,
                Text="   10.4"
            },
            new BitRateItemViewModel
            {
                Value=9600,
                Text="   9.6"
            },
            new BitRateItemViewModel
            {
                Value=8800,
                Text="   8.8"
            },
            new BitRateItemViewModel
            {
                Value=8000,
                Text="   8.0"
            },
            new BitRateItemViewModel
            {
                Value=7200,
                Text="   7.2"
            },
            new BitRateItemViewModel
            {
                Value=6500,
                Text="   6.5"
            },
            new BitRateItemViewModel
            {
                Value=5500,
                Text="   5.5"
            },
            new BitRateItemViewModel
            {
                Value=4500,
                Text="   4.5"
            }
        };
        
        /// <summary>
        /// Sixteen gain steps whose Value is 16 minus the index: index 0 gives 0x10, index 4 gives
        /// 0x0C (labelled 100%) and index 15 gives 0x01. The four entries above 12 are drawn in
        /// red. PPGain_NX1 stores the index, not the value.
        /// </summary>
        public IList<PPGainItemViewModel> PPGains { get; } = new List<PPGainItemViewModel>
        {
            new PPGainItemViewModel
            {
                Value=0x10,
                Text="   16 (130%)",
                ForegroundColor=Brushes.Red
            },
            new PPGainItemViewModel
            {
                Value=0x0F,
                Text="   15",
                ForegroundColor=Brushes.Red
            },
            new PPGainItemViewModel
            {
                Value=0x0E,
                Text="   14",
                ForegroundColor=Brushes.Red
            },
            new PPGainItemViewModel
            {
                Value=0x0D,
                Text="   13",
                ForegroundColor=Brushes.Red
            },
            new PPGainItemViewModel
            {
                Value=0x0C,
                Text="   12 (100%)"
            },
            new PPGainItemViewModel
            {
                Value=0x0B,
                Text="   11"
            },
            new PPGainItemViewModel
            {
                Value=0x0A,
                Text="   10"
            },
            new PPGainItemViewModel
            {
                Value=0x09,
                Text="   9  (83%)"
            },
            new PPGainItemViewModel
            {
                Value=0x08,
                Text="   8"
            },
            new PPGainItemViewModel
            {
                Value=0x07,
                Text="   7"
            },
            new PPGainItemViewModel
            {
                Value=0x06,
                Text="   6  (66%)"
            },
            new PPGainItemViewModel
            {
                Value=0x05,
                Text="   5"
            },
            new PPGainItemViewModel
            {
                Value=0x04,
                Text="   4"
            },
            new PPGainItemViewModel
            {
                Value=0x03,
                Text="   3  (50%)"
            },
            new PPGainItemViewModel
            {
                Value=0x02,
                Text="   2"
            },
            new PPGainItemViewModel
            {
                Value=0x01,
                Text="   1  (40%)"
            }
        };

        /// <summary>
        /// Static, so every instance shares one bandwidth index, and unlike the other selections it
        /// is not kept in Settings. It starts at 0, and InitialBandwidths overwrites it with the
        /// recommended index whenever a subband algorithm is set up.
        /// </summary>
        private static int _selectedIndexBandWidth;

        public int SelectedIndexAlgorithm
        {
            get => Settings.Default.Algorithm_NX1;
            set
            {
                if (Settings.Default.Algorithm_NX1 != value)
                {
                    // The setting is written first so that Algorithm, IsSubband and the stored
                    // factor index already reflect the new choice when the notifications below are
                    // handled and the two Initial steps run.
                    Settings.Default.Algorithm_NX1 = value;
                    RaisePropertyChanged(nameof(SelectedIndexAlgorithm));
                    RaisePropertyChanged(nameof(BandwidthVisible));
                    RaisePropertyChanged(nameof(FactorVisible));
                    RaisePropertyChanged(nameof(BitRateVisible));
                    // Factors and SelectedIndexFactor both switch lists on IsSubband, so this
                    // notification makes the bound list swap between the SBC and ADPCM factors.
                    RaisePropertyChanged(nameof(Factors));
                    // Bandwidth comes first because it can change SelectedIndexBandWidth, and the
                    // factor step reads the resulting Bandwidth.
                    InitialBandwidths();
                    InitialFactorAndBitRate();
                }
            }
        }
        /// <summary>
        /// The stored algorithm index must lie in 0..7; outside that range the List indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public VoiceEncodingAlgorithm Algorithm => Algorithms[SelectedIndexAlgorithm].Value;
        /// <summary>
        /// Needs SelectedIndexBandWidth in 0..14 for the same reason.
        /// </summary>
        public VoiceEncodingBandwidth Bandwidth => Bandwidths[SelectedIndexBandWidth].Value;
        public int SelectedIndexBandWidth
        {
            get => _selectedIndexBandWidth;
            set
            {
                // When the index is unchanged nothing is recomputed. A new bandwidth changes which
                // factors are supported, so the factor flags and selection are rebuilt.
                if (_selectedIndexBandWidth != value)
                {
                    _selectedIndexBandWidth = value;
                    RaisePropertyChanged(nameof(SelectedIndexBandWidth));
                    InitialFactorAndBitRate();
                }
            }
        }
        private int _bitRate;
        public bool BandwidthVisible => IsSubband;
        /// <summary>
        /// Sets the bandwidth flags, picks the recommended bandwidth and derives OSC for the
        /// current algorithm and the file's sample rate.
        /// </summary>
        private void InitialBandwidths()
        {
            // Non-subband algorithms have no bandwidth choice, so the flags, the bandwidth index
            // and OSC all keep their previous values.
            if (IsSubband)
            {
                // Maps bandwidths to a supported flag for the file's sample rate. A bandwidth
                // missing from the map counts as unsupported, the same as one mapped to false.
                var bandwidthDict = Rule.SupportSubbandBandwidth(File.Format.SampleRate);
                // Passing VoiceEncodingFactor.Undefined asks for a recommendation from the
                // algorithm and sample rate alone. The result is cast back to
                // VoiceEncodingBandwidth.
                var defaultBandwidth = (VoiceEncodingBandwidth)Rule.GetNX1AlgorithmRecommendBandwidth(Algorithm, VoiceEncodingFactor.Undefined, File.Format.SampleRate);
                // Stays -1 if no list item equals the recommended bandwidth.
                int defaultIndex = -1;
                for (int i = 0; i < Bandwidths.Count; i++)
                {
                    var bandwidth = Bandwidths[i];

                    bandwidth.IsSelectable = bandwidthDict.ContainsKey(bandwidth.Value) ? bandwidthDict[bandwidth.Value] : false;

                    if (bandwidth.Value == defaultBandwidth)
                    {
                        defaultIndex = i;
                    }
                }

                // Always resets to the recommended bandwidth, dropping any earlier choice. If the
                // index actually changes, the setter already runs InitialFactorAndBitRate, and the
                // caller then runs it a second time.
                SelectedIndexBandWidth = defaultIndex;

                VoiceEncodingBandwidth t;
                // OSC becomes 12 if the limit check with 12000 passes for the recommended
                // bandwidth, otherwise 16 if the check with 16000 passes, otherwise 24. For
                // example, failing at 12000 and passing at 16000 gives 16. The out value is not
                // used.
                if (Rule.TryBandwidthLimit(Algorithm, 12000, defaultBandwidth, out t))
                {
                    OSC = 12;
                }
                else if (Rule.TryBandwidthLimit(Algorithm, 16000, defaultBandwidth, out t))
                {
                    OSC = 16;
                }
                else
                {
                    OSC = 12 * 2;
                }
            }
        }
        /// <summary>
        /// For subband algorithms this sets factor and bit-rate selectability and keeps or replaces
        /// the factor selection. For the others it only repairs an out-of-range ADPCM factor index.
        /// </summary>
        private void InitialFactorAndBitRate()
        {
            if (IsSubband)
            {
                // Flags come from the currently selected bandwidth, so SelectedIndexBandWidth must
                // already be valid when this runs.
                var vefDict = Rule.SupportSubbandFactor(Bandwidth);
                var defaultFactor = Rule.GetNX1AlgorithmRecommendFactor(Algorithm, Bandwidth);
                int defaultIndex = -1;
                for (int i = 0; i < Factors_SBC.Count; i++)
                {
                    var f = Factors_SBC[i];

                    // A factor missing from the map counts as unsupported.
                    f.IsSelectable = vefDict.ContainsKey(f.Value) ? vefDict[f.Value] : false;

                    // BitRates shares the index, so bit rate i is offered exactly when factor i
                    // is.
                    BitRates[i].IsSelectable = f.IsSelectable;

                    if (f.Value == defaultFactor)
                    {
                        defaultIndex = i;
                    }
                }

                // A stored factor survives if it is in range and still supported by the new
                // bandwidth. Returning here keeps the user's choice across bandwidth and algorithm
                // changes.
                if (SelectedIndexFactor >= 0 && SelectedIndexFactor < Factors_SBC.Count)
                {
                    var item = Factors_SBC[SelectedIndexFactor];
                    if (vefDict.ContainsKey(item.Value) && vefDict[item.Value])
                    {
                        return;
                    }
                }

                // Otherwise falls back to the recommended factor, or to -1 if none matched.
                // Through the setter, this also moves the bit-rate index to the same position.
                SelectedIndexFactor = defaultIndex;
            }
            else
            {
                // For the ADPCM list only an out-of-range stored index is replaced; a valid one is
                // kept whatever algorithm is now selected.
                if (SelectedIndexFactor < 0 || SelectedIndexFactor >= Factors_ADPCM.Count)
                {
                    // If no entry matches the recommended factor, the loop ends without assigning
                    // and the index stays as it was.
                    var f = Rule.GetNX1AlgorithmRecommendFactor(Algorithm, VoiceEncodingBandwidth.Undefined);
                    for (int i = 0; i < Factors_ADPCM.Count; i++)
                    {
                        if (Factors_ADPCM[i].Value == f)
                        {
                            SelectedIndexFactor = i;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Raised from SelectedIndexAlgorithm so the bound list follows the subband switch.
        /// </summary>
        public List<FactorItemViewModel> Factors => IsSubband ? Factors_SBC : Factors_ADPCM;
        /// <summary>
        /// Picks the value from the list that matches the current algorithm family, using that
        /// family's own stored index.
        /// </summary>
        public VoiceEncodingFactor Factor => IsSubband ? Factors_SBC[SelectedIndexFactor].Value : Factors_ADPCM[SelectedIndexFactor].Value;
        public int SelectedIndexFactor
        {
            // Two separate settings hold the subband and ADPCM indexes, so switching algorithm
            // families restores the last index used for that list.
            get => IsSubband ? Settings.Default.SBCFactor_NX1 : Settings.Default.ADPCMFactor_NX1;
            set
            {
                if (IsSubband)
                {
                    if (Settings.Default.SBCFactor_NX1 != value)
                    {
                        Settings.Default.SBCFactor_NX1 = value;
                        RaisePropertyChanged(nameof(SelectedIndexFactor));
                        // Keeps the bit rate on the same index as the factor. The bit-rate setter
                        // calls back into this setter, but by then SBCFactor_NX1 already equals
                        // value, so the exchange stops after one round.
                        SelectedIndexBitRate = value;
                    }
                }
                else
                {
                    if (Settings.Default.ADPCMFactor_NX1 != value)
                    {
                        Settings.Default.ADPCMFactor_NX1 = value;
                        RaisePropertyChanged(nameof(SelectedIndexFactor));
                    }
                }
            }
        }
        /// <summary>
        /// The factor choice is hidden only for MitelCVSD and IBM2; every other algorithm shows it.
        /// </summary>
        public bool FactorVisible => !(Algorithm == VoiceEncodingAlgorithm.MitelCVSD || Algorithm == VoiceEncodingAlgorithm.IBM2);
        public int SelectedIndexBitRate
        {
            get => Settings.Default.SBCBitRate_NX1;
            set
            {
                if (Settings.Default.SBCBitRate_NX1 != value)
                {
                    Settings.Default.SBCBitRate_NX1 = value;

                    // Mirrors the factor index. Because the target setting depends on IsSubband, a
                    // bit-rate change while a non-subband algorithm is active writes the ADPCM
                    // factor index.
                    SelectedIndexFactor = value;

                    RaisePropertyChanged(nameof(SelectedIndexBitRate));
                }
            }
        }
        public int BitRate
        {
            get => _bitRate;
            set
            {
                if (_bitRate != value)
                {
                    _bitRate = value;
                    RaisePropertyChanged(nameof(BitRate));
                }
            }
        }
        public bool BitRateVisible => IsSubband;
        /// <summary>
        /// Index 0 maps to DAC. Any other index maps to Push-Pull, and after the getter's repair
        /// that can only be 1.
        /// </summary>
        public string VoiceOutput => SelectedIndexVoiceOutput == 0 ? "DAC" : "Push-Pull";
        public int SelectedIndexVoiceOutput
        {
            get
            {
                // An out-of-range stored value is rewritten to 1 (Push-Pull) on read, so this
                // getter can change Settings. The same setting is read by the NY7BA options.
                if (Settings.Default.DownloadVoiceOutput < 0 || Settings.Default.DownloadVoiceOutput > 1)
                {
                    Settings.Default.DownloadVoiceOutput = 1;
                }

                return Settings.Default.DownloadVoiceOutput;
            }
            set
            {
                if (Settings.Default.DownloadVoiceOutput != value)
                {
                    Settings.Default.DownloadVoiceOutput = value;
                    RaisePropertyChanged(nameof(SelectedIndexVoiceOutput));
                    // PPGainEnabled derives from this index, so its binding must be refreshed too.
                    RaisePropertyChanged(nameof(PPGainEnabled));
                }
            }
        }
        /// <summary>
        /// Shares DownloadInitialVolume with the NY7BA options. A change made here raises
        /// PropertyChanged only on this instance.
        /// </summary>
        public int InitialVolume
        {
            get => Settings.Default.DownloadInitialVolume;
            set
            {
                if (Settings.Default.DownloadInitialVolume != value)
                {
                    Settings.Default.DownloadInitialVolume = value;
                    RaisePropertyChanged(nameof(InitialVolume));
                }
            }
        }
        public int SelectedIndexPPGain
        {
            get => Settings.Default.PPGain_NX1;
            set
            {
                if (Settings.Default.PPGain_NX1 != value)
                {
                    Settings.Default.PPGain_NX1 = value;
                    RaisePropertyChanged(nameof(SelectedIndexPPGain));
                }
            }
        }
        /// <summary>
        /// Converts the stored index to the gain value, so the index must be in 0..15; index 8, for
        /// example, gives 8.
        /// </summary>
        public int PPGain => PPGains[SelectedIndexPPGain].Value;
        /// <summary>
        /// The gain applies only to Push-Pull output (index 1).
        /// </summary>
        public bool PPGainEnabled => SelectedIndexVoiceOutput == 1;
        /// <summary>
        /// Persisted in OSCNX1. InitialBandwidths assigns it for subband algorithms; for the others
        /// it keeps whatever value is stored.
        /// </summary>
        public int OSC
        {
            get => Settings.Default.OSCNX1;
            set
            {
                if (Settings.Default.OSCNX1 != value)
                {
                    Settings.Default.OSCNX1 = value;
                    RaisePropertyChanged(nameof(OSC));
                }
            }
        }
        /// <summary>
        /// Both branches send the same fields except Bandwidth, which is set only for subband
        /// algorithms. Factor and PPGain are read even when hidden or disabled, so their stored
        /// indexes must be valid.
        /// </summary>
        public void Download()
        {
            if (IsSubband)
            {
                DownloadService.Download(new NX1_QCFileGenerator
                {
                    Voice = File.FilePath,
                    Factor = Factor,
                    Algorithm = Algorithm,
                    VoiceOutput = VoiceOutput,
                    Vol = InitialVolume,
                    PPGain = PPGain,
                    OSC = OSC,
                    Bandwidth = Bandwidth
                });
            }
            else
            {
                DownloadService.Download(new NX1_QCFileGenerator
                {
                    Voice = File.FilePath,
                    Factor = Factor,
                    Algorithm = Algorithm,
                    VoiceOutput = VoiceOutput,
                    OSC = OSC,
                    Vol = InitialVolume,
                    PPGain = PPGain
                });
            }
        }
    }
    /// <summary>
    /// These empty subclasses fix the generic argument of SelectedItemViewModel so the lists above
    /// have concrete element types. Value, Text, IsSelectable and ForegroundColor come from the
    /// base as used above.
    /// </summary>
    internal class BandWidthItemViewModel : SelectedItemViewModel<VoiceEncodingBandwidth>
    {
    }
    internal class AlgorithmItemViewModel : SelectedItemViewModel<VoiceEncodingAlgorithm>
    {
    }
    internal class FactorItemViewModel : SelectedItemViewModel<VoiceEncodingFactor>
    {
    }
    internal class BitRateItemViewModel : SelectedItemViewModel<int>
    {
    }
    internal class VoiceOutputItemViewModel : SelectedItemViewModel<int>
    {
    }
    internal class PPGainItemViewModel : SelectedItemViewModel<int>
    {
    }
}
