/*
 * Backs an options panel for encoding a voice file and downloading it to one of five chip types,
 * keeping most choices in Properties.Settings.Default rather than in fields. The owner supplies
 * the file and the current chip, and a chip change toggles the panel's visibility and whether DAC
 * output is offered. Changing the algorithm recomputes which bandwidths are selectable and picks
 * the recommended one, and a bandwidth change in turn recomputes the factor and bit-rate choices.
 * For subband encoding the factor index and the bit-rate index mirror each other. Download reads
 * the current selections, converts them to the values a generator takes and hands a chip-specific
 * generator to DownloadService.
 */
using GalaSoft.MvvmLight;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util.DemoFile;
using System.Collections.Generic;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    /// <summary>
    /// Every setter here compares before writing, so RaisePropertyChanged fires only on a real
    /// change, and the equality checks also end the mutual updates between linked setters.
    /// </summary>
    internal class OptionViewMode_NX1EF : ViewModelBase
    {
        #region constructor

        /// <summary>
        /// Owner must be assigned first because File, and so the sample rate used by
        /// InitialBandwidths, is read through it. Bandwidths are set up before factors because the
        /// factor pass reads the selected Bandwidth.
        /// </summary>
        public OptionViewMode_NX1EF(DownloadWindowViewModel owner)
        {
            this.Owner = owner;
            this.InitialBandwidths();
            this.InitialFactorAndBitRate();
            // The handler runs on every chip change for the life of the owner, updating visibility
            // and DAC support from the new chip value.
            owner.OnChipChanged += e =>
            {
                // Visible is true only for the same five chip types that Download has a generator
                // for; any other chip hides the panel.
                Visible = e == EVType.NX11FS21 || e == EVType.NX11FS22 || e == EVType.NX11FS23 || e == EVType.NX13FM || e == EVType.NX13FS;
                // NX11FS21 and NX11FS22 are the only chips without DAC support.
                SupportDAC = !(e == EVType.NX11FS21 || e == EVType.NX11FS22);
                if (!SupportDAC)
                {
                    // Index 1 is PWM, so these chips are forced off DAC; the setter also raises
                    // IsPWM. For chips with DAC support the stored choice is left as it was.
                    this.VoiceOutputSelectedIndex = 1;
                }
            };
        }

        #endregion constructor

        #region properties

        public DownloadWindowViewModel Owner { get; }

        /// <summary>
        /// Read through the owner on each access, so it follows whatever file the owner currently
        /// holds.
        /// </summary>
        public QSoundFile File { get => this.Owner.File; }

        private bool _Visible;
        public bool Visible
        {
            get => this._Visible;
            set
            {
                if (this._Visible != value)
                {
                    this._Visible = value;
                    this.RaisePropertyChanged(nameof(this.Visible));
                }
            }
        }

        /// <summary>
        /// Starts true so DAC stays offered until a chip change turns it off.
        /// </summary>
        private bool _SupportDAC = true;
        public bool SupportDAC
        {
            get => this._SupportDAC;
            set
            {
                if (this._SupportDAC != value)
                {
                    this._SupportDAC = value;
                    this.RaisePropertyChanged(nameof(this.SupportDAC));
                }
            }
        }

        /// <summary>
        /// List position is what AlgorithmSelectedIndex stores: index 0 is ADPCM_16K, 1 is
        /// Subband_VL, and so on through 7 for A_Law, so reordering entries changes the meaning of
        /// saved settings.
        /// </summary>
        public IList<AlgorithmItemViewModel> Algorithms { get; } = new List<AlgorithmItemViewModel>
        {
            new AlgorithmItemViewModel { Value = VoiceEncodingAlgorithm.ADPCM_16K, Text ="   " + VoiceEncodingAlgorithm.ADPCM_16K.GetDescription() },
            new AlgorithmItemViewModel { Value = VoiceEncodingAlgorithm.Subband_VL, Text ="   " + VoiceEncodingAlgorithm.Subband_VL.GetDescription() },
            new AlgorithmItemViewModel { Value = VoiceEncodingAlgorithm.Subband_L, Text ="   " + VoiceEncodingAlgorithm.Subband_L.GetDescription() },
            new AlgorithmItemViewModel { Value = VoiceEncodingAlgorithm.Subband_M, Text ="   " + VoiceEncodingAlgorithm.Subband_M.GetDescription() },
            new AlgorithmItemViewModel { Value = VoiceEncodingAlgorithm.Subband_H, Text ="   " + VoiceEncodingAlgorithm.Subband_H.GetDescription() },
            new AlgorithmItemViewModel { Value = VoiceEncodingAlgorithm.ADPCM_8K, Text ="   " + VoiceEncodingAlgorithm.ADPCM_8K.GetDescription() },
            new AlgorithmItemViewModel { Value = VoiceEncodingAlgorithm.ADPCM_12K, Text ="   " + VoiceEncodingAlgorithm.ADPCM_12K.GetDescription() },
            new AlgorithmItemViewModel { Value = VoiceEncodingAlgorithm.A_Law, Text ="   " + VoiceEncodingAlgorithm.A_Law.GetDescription() },
        };

        /// <summary>
        /// Static, so the bandwidth choice is shared by every instance of this class in the process
        /// and is not written to the settings like the other selections.
        /// </summary>
        private static int _BandWidthSelectedIndex;
        /// <summary>
        /// Positions here are what BandWidthSelectedIndex refers to; InitialBandwidths sets each
        /// item's IsSelectable for the current sample rate.
        /// </summary>
        public IList<BandWidthItemViewModel> Bandwidths { get; } = new List<BandWidthItemViewModel>
        {
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB16K, Text ="   " + VoiceEncodingBandwidth.VB16K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB14K, Text ="   " + VoiceEncodingBandwidth.VB14K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB12K, Text ="   " + VoiceEncodingBandwidth.VB12K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB10K, Text ="   " + VoiceEncodingBandwidth.VB10K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB8K, Text ="   " + VoiceEncodingBandwidth.VB8K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB7_6K, Text ="   " + VoiceEncodingBandwidth.VB7_6K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB7_2K, Text ="   " + VoiceEncodingBandwidth.VB7_2K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB6_8K, Text ="   " + VoiceEncodingBandwidth.VB6_8K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB6_4K, Text ="   " + VoiceEncodingBandwidth.VB6_4K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB6K, Text ="   " + VoiceEncodingBandwidth.VB6K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB5_6K, Text ="   " + VoiceEncodingBandwidth.VB5_6K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB5_2K, Text ="   " + VoiceEncodingBandwidth.VB5_2K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB4_8K, Text ="   " + VoiceEncodingBandwidth.VB4_8K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB4_4K, Text ="   " + VoiceEncodingBandwidth.VB4_4K.GetDescription() },
            new BandWidthItemViewModel { Value = VoiceEncodingBandwidth.VB4K, Text ="   " + VoiceEncodingBandwidth.VB4K.GetDescription() }
        };

        /// <summary>
        /// Twelve entries, so a valid ADPCM factor index is 0 to 11; InitialFactorAndBitRate checks
        /// exactly that range.
        /// </summary>
        private List<FactorItemViewModel> Factors_ADPCM { get; } = new List<FactorItemViewModel>
        {
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_12K,Text="   12 H"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_11K,Text="   11"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_10K,Text="   10"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_9K,Text="   9"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_8K,Text="   8"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_7K,Text="   7"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_6K,Text="   6 M"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_5K,Text="   5"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_4K,Text="   4"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_3K,Text="   3"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_2K,Text="   2"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.ADPCM_1K,Text="   1 VL"}
        };

        /// <summary>
        /// Nineteen entries, matched position by position with BitRates: index 0 pairs SBC_16K with
        /// 32.0 and index 9 pairs SBC_7K with 12.0. The selectability copy and the factor/bit-rate
        /// mirroring both rely on this alignment.
        /// </summary>
        private List<FactorItemViewModel> Factors_SBC { get; } = new List<FactorItemViewModel>
        {
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_16K,Text="   16 H"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_15K,Text="   15"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_14K,Text="   14"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_13K,Text="   13"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_12K,Text="   12"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_11K,Text="   11"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_10K,Text="   10"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_9K,Text="   9"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_8K,Text="   8"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_7K,Text="   7 M"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_6K,Text="   6"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_5K,Text="   5"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_4K,Text="   4"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_3K,Text="   3"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_2K,Text="   2"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_1K,Text="   1"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC_0K,Text="   0"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC__1K,Text="  -1"},
            new FactorItemViewModel{Value=VoiceEncodingFactor.SBC__2K,Text="  -2 L"}
        };

        /// <summary>
        /// Text is Value divided by 1000 with one decimal, for example 15200 shows as 15.2.
        /// </summary>
        public IList<BitRateItemViewModel> BitRates { get; } = new List<BitRateItemViewModel>
        {
            new BitRateItemViewModel{Value=32000,Text="   32.0"},
            new BitRateItemViewModel{Value=28000,Text="   28.0"},
            new BitRateItemViewModel{Value=24000,Text="   24.0"},
            new BitRateItemViewModel{Value=20000,Text="   20.0"},
            new BitRateItemViewModel{Value=16000,Text="   16.0"},
            new BitRateItemViewModel{Value=15200,Text="   15.2"},
            new BitRateItemViewModel{Value=14400,Text="   14.4"},
            new BitRateItemViewModel{Value=13600,Text="   13.6"},
            new BitRateItemViewModel{Value=12800,Text="   12.8"},
            new BitRateItemViewModel{Value=12000,Text="   12.0"},
            new BitRateItemViewModel{Value=11200,Text="   11.2"},
            new BitRateItemViewModel{Value=10400,Text="   10.4"},
            new BitRateItemViewModel{Value=9600,Text="   9.6"},
            new BitRateItemViewModel{Value=8800,Text="   8.8"},
            new BitRateItemViewModel{Value=8000,Text="   8.0"},
            new BitRateItemViewModel{Value=7200,Text="   7.2"},
            new BitRateItemViewModel{Value=6500,Text="   6.5"},
            new BitRateItemViewModel{Value=5500,Text="   5.5"},
            new BitRateItemViewModel{Value=4500,Text="   4.5"}
        };

        #endregion properties

        #region encode

        /// <summary>
        /// True only when the selected algorithm is ADPCM_16K or Subband_VL; it decides which
        /// factor list and which factor setting are used.
        /// </summary>
        public bool IsSubband => this.Algorithm == VoiceEncodingAlgorithm.ADPCM_16K
                                || this.Algorithm == VoiceEncodingAlgorithm.Subband_VL;

        /// <summary>
        /// Looked up from the stored index, which must be 0 to 7 or the list indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public VoiceEncodingAlgorithm Algorithm => this.Algorithms[this.AlgorithmSelectedIndex].Value;

        public int AlgorithmSelectedIndex
        {
            get => Properties.Settings.Default.Algorithm_NX1;
            set
            {
                if (Properties.Settings.Default.Algorithm_NX1 != value)
                {
                    Properties.Settings.Default.Algorithm_NX1 = value;
                    // The derived properties are raised as well, since each of them is computed
                    // from the algorithm.
                    this.RaisePropertyChanged(nameof(this.AlgorithmSelectedIndex));
                    this.RaisePropertyChanged(nameof(this.IsSubband));
                    this.RaisePropertyChanged(nameof(this.FactorVisible));
                    this.RaisePropertyChanged(nameof(this.Factors));
                    // Bandwidths are recomputed before factors because the factor pass reads
                    // Bandwidth.
                    this.InitialBandwidths();
                    this.InitialFactorAndBitRate();
                }
            }
        }

        /// <summary>
        /// Indexes the bandwidth list with the shared static index; it is read even for non-subband
        /// algorithms, giving whatever entry that index last pointed to.
        /// </summary>
        public VoiceEncodingBandwidth Bandwidth => this.Bandwidths[this.BandWidthSelectedIndex].Value;

        public int BandWidthSelectedIndex
        {
            get => _BandWidthSelectedIndex;
            set
            {
                if (_BandWidthSelectedIndex != value)
                {
                    _BandWidthSelectedIndex = value;
                    this.RaisePropertyChanged(nameof(this.BandWidthSelectedIndex));
                    // Supported factors depend on the bandwidth, so factor and bit-rate
                    // selectability must be recomputed here.
                    this.InitialFactorAndBitRate();
                }
            }
        }

        /// <summary>
        /// Runs only for subband algorithms. It marks which bandwidths the file's sample rate
        /// supports and selects the recommended bandwidth; other algorithms leave the bandwidth
        /// selection untouched.
        /// </summary>
        private void InitialBandwidths()
        {
            if (this.IsSubband)
            {
                // A bandwidth missing from the returned map is treated the same as one mapped to
                // false: not selectable.
                var supportBias = Rule.SupportSubbandBandwidth(this.File.Format.SampleRate);
                // Factor is passed as Unset, so the recommendation depends only on algorithm and
                // sample rate.
                var recommendBw = (VoiceEncodingBandwidth)Rule.GetNX1AlgorithmRecommendBandwidth(this.Algorithm, VoiceEncodingFactor.Unset, this.File.Format.SampleRate);
                // Stays -1 if the recommended bandwidth is not in the list.
                int recommendBwIndex = -1;
                for (int i = 0; i < this.Bandwidths.Count; i++)
                {
                    var bw = this.Bandwidths[i];
                    bw.IsSelectable = supportBias.ContainsKey(bw.Value) && supportBias[bw.Value];
                    if (bw.Value == recommendBw)
                        recommendBwIndex = i;
                }
                // The setter calls InitialFactorAndBitRate only if the index actually changes, so
                // callers that run the factor pass themselves may run it twice; the second pass
                // keeps a still-supported factor.
                this.BandWidthSelectedIndex = recommendBwIndex;
            }
        }

        /// <summary>
        /// For subband it marks which factors, and the bit rates aligned with them, the current
        /// bandwidth supports, then keeps or replaces the selected factor. For ADPCM it only
        /// repairs an out-of-range stored index.
        /// </summary>
        private void InitialFactorAndBitRate()
        {
            if (this.IsSubband)
            {
                var supportBias = Rule.SupportSubbandFactor(Bandwidth);
                var recommend = Rule.GetNX1AlgorithmRecommendFactor(this.Algorithm, this.Bandwidth);
                var index = -1;
                for (var i = 0; i < this.Factors_SBC.Count; i++)
                {
                    var factor = this.Factors_SBC[i];
                    factor.IsSelectable = supportBias.ContainsKey(factor.Value) && supportBias[factor.Value];
                    // Bit rate i is enabled exactly when factor i is, which relies on the two
                    // lists having the same length and order.
                    this.BitRates[i].IsSelectable = factor.IsSelectable;
                    if (factor.Value == recommend)
                        index = i;
                }

                // A stored factor that is in range and still supported is kept, so a bandwidth
                // change does not reset a valid user choice.
                if (FactorSelectedIndex >= 0 && FactorSelectedIndex < this.Factors_SBC.Count)
                {
                    var factor = this.Factors_SBC[FactorSelectedIndex];
                    if (supportBias.ContainsKey(factor.Value) && supportBias[factor.Value])
                        return;
                }
                // Otherwise the recommended factor's index is used, or -1 if it is not in the
                // list; the setter also moves BitRateSelectedIndex to the same index.
                this.FactorSelectedIndex = index;
            }
            else
            {
                // In the ADPCM branch a stored index from 0 to 11 is always kept, and no factor is
                // marked selectable or unselectable.
                if (this.FactorSelectedIndex < 0 || this.FactorSelectedIndex >= this.Factors_ADPCM.Count)
                {
                    // Bandwidth is passed as Unset for ADPCM; if the recommended factor is not in
                    // the list the stored index is left unchanged.
                    var recommend = Rule.GetNX1AlgorithmRecommendFactor(this.Algorithm, VoiceEncodingBandwidth.Unset);
                    for (var i = 0; i < this.Factors_ADPCM.Count; i++)
                    {
                        var factor = this.Factors_ADPCM[i];
                        if (factor.Value == recommend)
                        {
                            this.FactorSelectedIndex = i;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches between the two lists with IsSubband, so a view bound to it needs the change
        /// notification raised by AlgorithmSelectedIndex.
        /// </summary>
        public List<FactorItemViewModel> Factors => this.IsSubband ? this.Factors_SBC : this.Factors_ADPCM;

        /// <summary>
        /// Uses FactorSelectedIndex, which itself reads the setting belonging to the current
        /// algorithm family, so the index and the list always come from the same family.
        /// </summary>
        public VoiceEncodingFactor Factor => this.IsSubband ? this.Factors_SBC[this.FactorSelectedIndex].Value : this.Factors_ADPCM[this.FactorSelectedIndex].Value;

        public int FactorSelectedIndex
        {
            // Subband and ADPCM keep separate stored factor indices, so switching algorithm family
            // restores that family's last factor.
            get => this.IsSubband ? Properties.Settings.Default.SBCFactor_NX1 : Properties.Settings.Default.ADPCMFactor_NX1;
            set
            {
                if (this.IsSubband)
                {
                    if (Properties.Settings.Default.SBCFactor_NX1 != value)
                    {
                        Properties.Settings.Default.SBCFactor_NX1 = value;
                        this.RaisePropertyChanged(nameof(this.FactorSelectedIndex));
                        // Keeps the bit rate at the same position as the factor. Because
                        // SBCFactor_NX1 is already updated, the bit-rate setter's call back into
                        // this setter finds the value equal and stops there.
                        this.BitRateSelectedIndex = value;
                    }
                }
                else
                {
                    if (Properties.Settings.Default.ADPCMFactor_NX1 != value)
                    {
                        Properties.Settings.Default.ADPCMFactor_NX1 = value;
                        this.RaisePropertyChanged(nameof(this.FactorSelectedIndex));
                    }
                }
            }
        }

        /// <summary>
        /// Hidden only for A_Law and ADPCM_12K; every other algorithm shows the factor choice.
        /// </summary>
        public bool FactorVisible => this.Algorithm != VoiceEncodingAlgorithm.A_Law && this.Algorithm != VoiceEncodingAlgorithm.ADPCM_12K;

        public int BitRateSelectedIndex
        {
            get => Properties.Settings.Default.SBCBitRate_NX1;
            set
            {
                if (Properties.Settings.Default.SBCBitRate_NX1 != value)
                {
                    Properties.Settings.Default.SBCBitRate_NX1 = value;
                    // Mirrors the bit-rate choice onto the factor; for example choosing index 9
                    // (12.0) under subband selects SBC_7K. The bit-rate setting is written first
                    // so the factor setter's call back here is a no-op.
                    this.FactorSelectedIndex = value;
                    this.RaisePropertyChanged(nameof(this.BitRateSelectedIndex));
                }
            }
        }

        private int _bitRate;
        public int BitRate
        {
            get => this._bitRate;
            set
            {
                if (this._bitRate != value)
                {
                    this._bitRate = value;
                    this.RaisePropertyChanged(nameof(this.BitRate));
                }
            }
        }

        public int VoiceOutputSelectedIndex
        {
            get
            {
                // A stored value outside 0 or 1 is reset to 1, so PWM is the default output.
                if (Properties.Settings.Default.DownloadVoiceOutput < 0 || Properties.Settings.Default.DownloadVoiceOutput > 1)
                    Properties.Settings.Default.DownloadVoiceOutput = 1;
                return Properties.Settings.Default.DownloadVoiceOutput;
            }
            set
            {
                if (Properties.Settings.Default.DownloadVoiceOutput != value)
                {
                    Properties.Settings.Default.DownloadVoiceOutput = value;
                    this.RaisePropertyChanged(nameof(this.VoiceOutputSelectedIndex));
                    // IsPWM is raised too because it is derived from this index.
                    this.RaisePropertyChanged(nameof(this.IsPWM));
                }
            }
        }

        public bool IsPWM => this.VoiceOutputSelectedIndex == 1;

        /// <summary>
        /// Any index other than 0 reports PWM.
        /// </summary>
        public string VoiceOutput => this.VoiceOutputSelectedIndex == 0 ? "DAC" : "PWM";

        public int InitialVolume
        {
            get => Properties.Settings.Default.DownloadInitialVolume;
            set
            {
                if (Properties.Settings.Default.DownloadInitialVolume != value)
                {
                    Properties.Settings.Default.DownloadInitialVolume = value;
                    this.RaisePropertyChanged(nameof(this.InitialVolume));
                }
            }
        }

        public int PWMCurrentSelectedIndex
        {
            get
            {
                // A stored value outside 0 to 2 is reset to 0, which PWMCurrent reports as Normal.
                if (Properties.Settings.Default.PWMCurrent_NX1EF < 0 || Properties.Settings.Default.PWMCurrent_NX1EF > 2)
                    Properties.Settings.Default.PWMCurrent_NX1EF = 0;
                return Properties.Settings.Default.PWMCurrent_NX1EF;
            }
            set
            {
                if (Properties.Settings.Default.PWMCurrent_NX1EF != value)
                {
                    Properties.Settings.Default.PWMCurrent_NX1EF = value;
                    this.RaisePropertyChanged(nameof(this.PWMCurrentSelectedIndex));
                }
            }
        }

        public string PWMCurrent
        {
            get
            {
                // The getter has already limited the index to 0 to 2, so the default branch only
                // mirrors the reset value.
                switch (this.PWMCurrentSelectedIndex)
                {
                    case 0: return "Normal";
                    case 1: return "Large";
                    case 2: return "Ultra";
                    default: return "Normal";
                }
            }
        }

        public int SpeakerSelectedIndex
        {
            get
            {
                // A stored value outside 0 to 2 is reset to 1, which Speaker reports as 8ohm.
                if (Properties.Settings.Default.Speaker_NX1EF < 0 || Properties.Settings.Default.Speaker_NX1EF > 2)
                    Properties.Settings.Default.Speaker_NX1EF = 1;
                return Properties.Settings.Default.Speaker_NX1EF;
            }
            set
            {
                if (Properties.Settings.Default.Speaker_NX1EF != value)
                {
                    Properties.Settings.Default.Speaker_NX1EF = value;
                    this.RaisePropertyChanged(nameof(this.SpeakerSelectedIndex));
                }
            }
        }

        /// <summary>
        /// Index 0 gives 4ohm, 2 gives 16ohm, and anything else, including the reset default 1,
        /// gives 8ohm.
        /// </summary>
        public string Speaker => this.SpeakerSelectedIndex == 0 ? "4ohm" : this.SpeakerSelectedIndex == 2 ? "16ohm" : "8ohm";

        public int InterpolationSelectedIndex
        {
            get
            {
                // A stored value outside 0 to 3 is reset to 2, which Interpolation turns into 16.
                if (Properties.Settings.Default.Interpolation_NX1 < 0 || Properties.Settings.Default.Interpolation_NX1 > 3)
                    Properties.Settings.Default.Interpolation_NX1 = 2;
                return Properties.Settings.Default.Interpolation_NX1;
            }
            set
            {
                if (Properties.Settings.Default.Interpolation_NX1 != value)
                {
                    Properties.Settings.Default.Interpolation_NX1 = value;
                    this.RaisePropertyChanged(nameof(this.InterpolationSelectedIndex));
                }
            }
        }

        /// <summary>
        /// Each step doubles the value: index 0 gives 4, 1 gives 8, 2 gives 16 and 3 gives 32.
        /// </summary>
        public int Interpolation
        {
            get
            {
                switch (this.InterpolationSelectedIndex)
                {
                    case 0: return 4;
                    case 1: return 8;
                    case 2: return 16;
                    case 3: return 32;
                    default: return 16;
                }
            }
        }

        #endregion encode

        #region download

        /// <summary>
        /// The chip checks are separate ifs, but the chip has a single value, so at most one
        /// generator is sent; any chip other than these five sends nothing. Factor and Bandwidth
        /// are read at this point, so their stored indices must be valid list positions.
        /// </summary>
        public void Download()
        {
            if (this.Owner.Chip == EVType.NX13FM)
            {
                DownloadService.Download(new NX13FM_QCFileGenerator
                {
                    Voice = this.File.FilePath,
                    Factor = this.Factor,
                    Algorithm = this.Algorithm,
                    Bandwidth = this.Bandwidth,
                    Vol = this.InitialVolume,
                    VoiceOutput = this.VoiceOutput,
                    PwmCurrent = this.PWMCurrent,
                    Speaker = this.Speaker,
                    Interpolation = this.Interpolation
                });
            }
            if (this.Owner.Chip == EVType.NX13FS)
            {
                DownloadService.Download(new NX13FS_QCFileGenerator
                {
                    Voice = this.File.FilePath,
                    Factor = this.Factor,
                    Algorithm = this.Algorithm,
                    Bandwidth = this.Bandwidth,
                    Vol = this.InitialVolume,
                    VoiceOutput = this.VoiceOutput,
                    PwmCurrent = this.PWMCurrent,
                    Speaker = this.Speaker,
                    Interpolation = this.Interpolation
                });
            }
            if (this.Owner.Chip == EVType.NX11FS23)
            {
                DownloadService.Download(new NX11FS23_QCFileGenerator
                {
                    Voice = this.File.FilePath,
                    Factor = this.Factor,
                    Algorithm = this.Algorithm,
                    Bandwidth = this.Bandwidth,
                    VoiceOutput = this.VoiceOutput,
                    Vol = this.InitialVolume,
                    PwmCurrent = this.PWMCurrent,
                    Speaker = this.Speaker,
                    Interpolation = this.Interpolation
                });
            }
            // The NX11FS22 and NX11FS21 generators are given no VoiceOutput; these are the chips
            // for which the constructor turns SupportDAC off.
            if (this.Owner.Chip == EVType.NX11FS22)
            {
                DownloadService.Download(new NX11FS22_QCFileGenerator
                {
                    Voice = this.File.FilePath,
                    Factor = this.Factor,
                    Algorithm = this.Algorithm,
                    Bandwidth = this.Bandwidth,
                    Vol = this.InitialVolume,
                    PwmCurrent = this.PWMCurrent,
                    Speaker = this.Speaker,
                    Interpolation = this.Interpolation
                });
            }
            if (this.Owner.Chip == EVType.NX11FS21)
            {
                DownloadService.Download(new NX11FS21_QCFileGenerator
                {
                    Voice = this.File.FilePath,
                    Factor = this.Factor,
                    Algorithm = this.Algorithm,
                    Bandwidth = this.Bandwidth,
                    Vol = this.InitialVolume,
                    PwmCurrent = this.PWMCurrent,
                    Speaker = this.Speaker,
                    Interpolation = this.Interpolation
                });
            }
        }

        #endregion download
    }
}
