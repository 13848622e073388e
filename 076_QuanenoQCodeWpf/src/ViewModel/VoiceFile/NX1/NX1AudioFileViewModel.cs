/*
 * Backs one NX1 voice file row: it loads either an already-encoded VnxFile, which stays not
 * encodable, or a raw audio source that can be encoded, and exposes the encoding options as child
 * view models. Within one row, each option's callback keeps the dependent options consistent. The
 * algorithm decides which of bandwidth, factor, bit rate, mark and loop are shown or editable, and
 * bandwidth, factor and bit rate then feed one another. Each option's change event copies the new
 * value to the other encodable rows in the owning collection's SelectedItems, passing false so the
 * copies stop there. Most changes end in CalculateRomSize, which estimates the ROM size on a
 * background task.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile.NX1.Option;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile.IxbeZo.Option;
using GalaSoft.MvvmLight;
using System.Threading.Tasks;
using System.Windows;
namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.NX1
{
    internal class NX1AudioFileViewModel : AudioFileViewModel
    {
        /// <summary>
        /// Lssc4 is what SetValue falls back to when a stored algorithm is Invalid or unknown, so a
        /// raw file with no saved options starts on a subband algorithm.
        /// </summary>
        AlgorithmViewModel _Algorithm = new AlgorithmViewModel()
        {
            DefaultValue = VoiceEncodingAlgorithm.Lssc4,
        };
        BandWidthViewModel _BandWidth = new BandWidthViewModel();
        FactorViewModel _Factor = new FactorViewModel();
        BitRateViewMode _BitRate = new BitRateViewMode();
        /// <summary>
        /// Backing field for SamplesPerSecond; a change rebuilds the SampleRate text and, for
        /// encodable rows, the bandwidth choices.
        /// </summary>
        int _SamplesPerSecond;
        BooleanOptionViewModel _Split = new BooleanOptionViewModel();
        BooleanOptionViewModel _Loop = new BooleanOptionViewModel();
        BooleanOptionViewModel _Mark = new BooleanOptionViewModel();
        /// <summary>
        /// Starts off here, but Initialize for a raw source turns it on unless the saved options
        /// say otherwise.
        /// </summary>
        BooleanOptionViewModel _NoiseFilter = new BooleanOptionViewModel()
        {
            Value = false
        };
        /// <summary>
        /// Editable at first; the algorithm and loop callbacks later lock it while loop is active.
        /// </summary>
        OprimizerViewModel _Optimizer = new OprimizerViewModel()
        {
            DefaultValue = NoiseFilterEqOptimizerType.Optimizer2,
            Editable = true
        };

        public NX1AudioFileViewModel(IQCodeFile qCodeFile, NX1AudioFileCollectionViewModel collViewModel)
        {
            // Must be assigned before anything else, because every change handler below walks
            // CollectViewModel.SelectedItems.
            this.CollectViewModel = collViewModel;

            // Runs on every actual algorithm change, including SetValue calls with false. For
            // example, switching to CompFixed hides Factor and Loop, makes the optimizer editable,
            // and shows a bit rate derived from the algorithm, factor and sample rate.
            this._Algorithm.ValueChangedCallBack = () =>
            {
                // Only subband algorithms (Lssc4, SubBand8) let the user pick bandwidth and bit
                // rate; the others get both derived below.
                this._BandWidth.Editable = this._Algorithm.IsSubband;
                this._Factor.Visible = this._Algorithm.Value != VoiceEncodingAlgorithm.CompFixed
                    && this._Algorithm.Value != VoiceEncodingAlgorithm.Alp;
                this._BitRate.Editable = this._Algorithm.IsSubband;
                this._Mark.Visible = this._Algorithm.Value != VoiceEncodingAlgorithm.Alp;
                this._Loop.Visible = this._Algorithm.Value != VoiceEncodingAlgorithm.CompFixed;
                this._Optimizer.Editable = !this._Loop.Visible || !this._Loop.Value;
                // Subband algorithms clear the bandwidth to Invalid without raising its event; the
                // bandwidth option decides what Invalid resolves to.
                if (this._Algorithm.IsSubband)
                {
                    this._BandWidth.SetValue(VoiceEncodingBandwidth.Invalid, false);
                }
                else
                {
                    if (this._Factor.Visible)
                    {
                        // Non-subband algorithms with a visible factor get a factor list built
                        // around the recommended ADPCM factor, looked up with an Invalid
                        // bandwidth.
                        this._Factor.ResetItemsSource_ADPCM(Rule.GetNX1AlgorithmRecommendFactor(this._Algorithm.Value, VoiceEncodingBandwidth.Invalid));
                    }
                    else
                    {
                        // The bit rate is shown as one fixed item whose text is in thousands with
                        // one decimal; a value of 24000 reads "24.0".
                        var bitRate = (int)Rule.GetNX1BitRateValue(this._Algorithm.Value, this._Factor.Value, this.SamplesPerSecond);
                        this._BitRate.SetSelectedItem(new BitRateItemViewModel()
                        {
                            Value = bitRate,
                            Text = (bitRate / 1000f).ToString("f1"),
                        }, false);
                    }
                    // Shows one fixed bandwidth item holding Invalid, whose text is the
                    // recommended bandwidth for this algorithm, factor and sample rate.
                    this._BandWidth.SetSelectedItem(new BandWidthItemViewModel()
                    {
                        Value = VoiceEncodingBandwidth.Invalid,
                        Text = this._BandWidth.GetRecommendBandwidth(this._Algorithm.Value, this._Factor.Value, this.SamplesPerSecond),
                        IsSelectable = true
                    }, false);
                }
            };
            this._Algorithm.ValueChanged += e =>
            {
                this.CalculateRomSize();
                foreach (var item in this.CollectViewModel.SelectedItems)
                {
                    if (item != this && item.Encodable)
                    {
                        // SetValue with false still runs the other row's ValueChangedCallBack, so
                        // its dependent options update. It does not raise ValueChanged, so the
                        // copy does not spread again.
                        item._Algorithm.SetValue(e, false);
                        item.CalculateRomSize();
                    }
                }
            };

            // Only subband algorithms tie the factor and bit rate lists to the chosen bandwidth.
            this._BandWidth.SelectedChangedCallBack = () =>
            {
                if (this._Algorithm.IsSubband)
                {
                    var supportFactor = Rule.SupportSubbandFactor(this._BandWidth.Value);
                    var recommFactor = Rule.GetNX1AlgorithmRecommendFactor(this._Algorithm.Value, this._BandWidth.Value);
                    this._Factor.ResetItemsSource_Subband(supportFactor, recommFactor);
                    // supportFactor pairs each factor with a flag; only flagged factors yield bit
                    // rate entries, and they keep the same order as the factor list.
                    var items = supportFactor.Where(o => o.Value).Select(x => (int)Rule.GetNX1BitRateValue(this._Algorithm.Value, x.Key, this.SamplesPerSecond)).ToList();
                    // The bit rate preselected in the new list is the one matching the factor
                    // chosen after ResetItemsSource_Subband.
                    var selectedItem = (int)Rule.GetNX1BitRateValue(this._Algorithm.Value, this._Factor.Value, this.SamplesPerSecond);
                    this._BitRate.ResetItemsSource(items, selectedItem);
                }
            };
            this._BandWidth.SelectedItemChanged += e =>
            {
                this.CalculateRomSize();
                foreach (var item in this.CollectViewModel.SelectedItems)
                {
                    // Only rows whose bandwidth is editable and visible take the value, which
                    // means subband rows that are not missing.
                    if (item != this
                        && item.Encodable
                        && item._BandWidth.Editable
                        && item._BandWidth.Visible)
                    {
                        item._BandWidth.SetValue(e.Value, false);
                        item.CalculateRomSize();
                    }
                }
            };

            // Keeps the bit rate in step with the factor. An editable bit rate (subband) selects
            // from its list, and any other bit rate is shown as a single fixed item.
            this._Factor.SelectedItemChangedCallback = () =>
            {
                if (this._BitRate.Visible)
                {
                    var value = (int)Rule.GetNX1BitRateValue(this._Algorithm.Value, this._Factor.Value, this.SamplesPerSecond);
                    if (this._BitRate.Editable)
                    {
                        this._BitRate.SetValue(value, false);
                    }
                    else
                    {
                        this._BitRate.SetSelectedItem(new BitRateItemViewModel()
                        {
                            Value = value,
                            Text = (value / 1000f).ToString("f1"),
                        }, false);
                    }
                }
            };
            this._Factor.SelectedItemChanged += e =>
            {
                this.CalculateRomSize();
                foreach (var item in this.CollectViewModel.SelectedItems)
                {
                    if (item != this
                        && item.Encodable
                        && item._Algorithm.Value == this.Algorithm.Value
                        && item._Factor.Visible)
                    {
                        item._Factor.SetValue(e.Value, false);
                        item.CalculateRomSize();
                    }
                }
            };
            this._BitRate.SelectedChangedCallback = () =>
            {
                if (this._Factor.Visible && this._Algorithm.IsSubband)
                {
                    // Reverse lookup from bit rate to factor. The first entry whose value equals
                    // the selected bit rate gives the factor; if none matches, the key type's
                    // default is passed.
                    var value = Rule.NX1SubbandBitRate.FirstOrDefault(x => x.Value == this._BitRate.Value).Key;
                    this._Factor.SetValue(value, false);
                }
            };
            this._BitRate.SelectedItemChanged += e =>
            {
                this.CalculateRomSize();
                foreach (var item in this.CollectViewModel.SelectedItems)
                {
                    if (item != this
                        && item.Encodable
                        && item._BitRate.Editable)
                    {
                        item._BitRate.SetValue(e.Value, false);
                        item.CalculateRomSize();
                    }
                }
            };

            // Split cannot be combined with Mark or Loop, so turning Split on clears whichever of
            // them is visible and on.
            this._Split.ValueChangedCallBack = () =>
            {
                if (this._Split.Visible && this._Split.Value)
                {
                    if (this._Mark.Visible && this._Mark.Value)
                        this._Mark.SetValue(false, false);
                    if (this._Loop.Visible && this._Loop.Value)
                        this._Loop.SetValue(false, false);
                }
            };
            this._Split.ValueChanged += e =>
            {
                // Split is part of the ROM size config, so its change is recalculated here and on
                // every row it is copied to.
                this.CalculateRomSize();
                foreach (var item in this.CollectViewModel.SelectedItems)
                {
                    if (item != this
                        && item.Encodable
                        && item._Split.Visible)
                    {
                        item._Split.SetValue(e, false);
                        item.CalculateRomSize();
                    }
                }
            };

            this._Mark.ValueChangedCallBack = () =>
            {
                // Turning Mark on clears Split, and the ROM size is recalculated because Split
                // feeds CreateNX1Config.
                if (this._Mark.Visible && this._Mark.Value && this._Split.Visible && this._Split.Value)
                {
                    this._Split.SetValue(false, false);
                    this.CalculateRomSize();
                }
            };
            this._Mark.ValueChanged += e =>
            {
                // Mark is not passed to CreateNX1Config, so copying it needs no ROM size
                // recalculation.
                foreach (var item in this.CollectViewModel.SelectedItems)
                {
                    if (item != this
                        && item.Encodable
                        && item._Mark.Visible)
                    {
                        item._Mark.SetValue(e, false);
                    }
                }
            };

            // Turning Loop on clears Split and forces the optimizer to No.
            this._Loop.ValueChangedCallBack = () =>
            {
                if (this._Loop.Visible && this._Loop.Value)
                {
                    if (this._Split.Visible && this._Split.Value)
                    {
                        this._Split.SetValue(false, false);
                        this.CalculateRomSize();
                    }
                    if (this._Optimizer.Visible)
                        this._Optimizer.SetValue(NoiseFilterEqOptimizerType.No, false);
                }
                // This runs whether Loop was turned on or off, so turning Loop off makes the
                // optimizer editable again.
                this._Optimizer.Editable = !this._Loop.Visible || !this._Loop.Value;
            };
            this._Loop.ValueChanged += e =>
            {
                foreach (var item in this.CollectViewModel.SelectedItems)
                {
                    if (item != this
                        && item.Encodable
                        && item._Loop.Visible)
                    {
                        item._Loop.SetValue(e, false);
                    }
                }
            };

            this._NoiseFilter.ValueChangedCallBack = () =>
            {
                // The optimizer is only shown while the noise filter is on; with Loop active it is
                // reset to No as soon as it appears.
                this._Optimizer.Visible = this._NoiseFilter.Value;
                if (this._Loop.Visible && this._Loop.Value && this._NoiseFilter.Visible && this._Optimizer.Visible)
                {
                    this._Optimizer.SetValue(NoiseFilterEqOptimizerType.No, false);
                }
            };
            this._NoiseFilter.ValueChanged += e =>
            {
                foreach (var item in this.CollectViewModel.SelectedItems)
                {
                    if (item != this
                        && item.Encodable
                        && item._NoiseFilter.Visible)
                    {
                        item._NoiseFilter.SetValue(e, false);
                    }
                }
            };
            this._Optimizer.SelectedItemChanged += e =>
            {
                foreach (var item in this.CollectViewModel.SelectedItems)
                {
                    if (item != this
                        && item.Encodable
                        && item._Optimizer.Visible)
                    {
                        // The optimizer is copied as a selected item rather than as a value, again
                        // with false, so the copy does not spread further.
                        item._Optimizer.SetSelectedItem(e, false);
                    }
                }
            };

            // Runs last, after every callback and handler above is attached.
            this.Load(qCodeFile);
        }

        /// <summary>
        /// Owning collection. It supplies the shared selection, the file filter, row order,
        /// duplicate checks and playback stop.
        /// </summary>
        internal NX1AudioFileCollectionViewModel CollectViewModel { get; }

        public AlgorithmViewModel Algorithm => this._Algorithm;
        public BandWidthViewModel BandWidth => this._BandWidth;
        public FactorViewModel Factor => this._Factor;
        public BitRateViewMode BitRate => this._BitRate;
        public BooleanOptionViewModel Split => this._Split;
        public BooleanOptionViewModel Loop => this._Loop;
        public BooleanOptionViewModel Mark => this._Mark;
        public BooleanOptionViewModel NoiseFilter => this._NoiseFilter;
        public OprimizerViewModel Optimizer => this._Optimizer;

        public override string FileFilter => this.CollectViewModel.FileFilter;

        public override int Index
        {
            // Looked up on every read, so the index follows any reordering of the collection.
            get { return this.CollectViewModel.IndexOf(this); }
        }

        public override bool IsDuplicted(string path)
        {
            // Only the yes-or-no answer is used; the out value from the collection is discarded.
            return this.CollectViewModel.IsDuplicted(path, out var _);
        }
        /// <summary>
        /// Both moves and inserts are forwarded to the collection with this row's current index.
        /// </summary>
        protected override void Exchange(int newIndex)
        {
            this.CollectViewModel.Exchange(this.Index, newIndex);
        }
        protected override void InsertFile(string[] files)
        {
            this.CollectViewModel.InsertFile(this.Index, files);
        }
        public override void ClosedPlayer()
        {
            // Closing the player stops playback through the collection's command, not through this
            // row.
            this.CollectViewModel.StopCommand.Execute(null);
        }

        /// <summary>
        /// Returns false and marks the row missing unless the source is a VnxFile or a raw source
        /// that the NX1 support check accepts. VnxFile is tested first.
        /// </summary>
        protected override bool GetFileInfo(IAudioSource audioSource)
        {
            var vnxFile = audioSource as VnxFile;
            if (vnxFile != null)
            {
                this.Initialize(vnxFile);
                return true;
            }
            var rawFile = audioSource as IRawAudioSource;
            if (rawFile != null)
            {
                // Support is checked against an NX1FileConfig built from the raw source before any
                // options are applied.
                var result = VoiceEncodeManager.IsFileSupportResult(new NX1FileConfig(rawFile, true));
                if (result.Code != EncodingResultCode.Success)
                {
                    // The sample rate is still stored so that a rejected file shows its rate next
                    // to the message.
                    this.SamplesPerSecond = rawFile.Format.SamplesPerSecond;
                    this.MissingFile(result.Message);
                    return false;
                }
                // Saved encode options come from the QCodeFile only when it is an EncodableFile;
                // otherwise null is passed and every option takes its default.
                this.Initialize(rawFile, (this.QCodeFile as EncodableFile)?.EncodeOptions);
                return true;
            }
            // Neither a VnxFile nor a raw source, so the sample rate text is cleared and a
            // catalogue message is shown.
            this.SampleRate = string.Empty;
            this.MissingFile(MessageService.GetMessage(54));
            return false;
        }

        /// <summary>
        /// Setting 16000 stores it, sets SampleRate to "16.00" and, for an encodable row, rebuilds
        /// the bandwidth list and recommended default. Setting the same value again does nothing.
        /// </summary>
        public int SamplesPerSecond
        {
            get { return this._SamplesPerSecond; }
            set
            {
                if (this._SamplesPerSecond != value)
                {
                    this._SamplesPerSecond = value;
                    this.SampleRate = (this._SamplesPerSecond / 1000f).ToString("f2");
                    if (this.Encodable)
                    {
                        this._BandWidth.ResetItemSource(Rule.SupportSubbandBandwidth(this._SamplesPerSecond));
                        this._BandWidth.DefaultValue = Rule.GetNX1SubbandRecommendBandwidth(this._SamplesPerSecond);
                    }
                }
            }
        }
        /// <summary>
        /// Puts the row in its missing state: nothing is encodable, the ROM size is 0 and every
        /// option is hidden.
        /// </summary>
        void MissingFile(string message)
        {
            this.IsMissingFile = true;
            this.Encodable = false;
            this.Message = message;
            this.RomSize = 0L;
            this._Algorithm.Visible = false;
            this._BandWidth.Visible = false;
            this._Factor.Visible = false;
            this._BitRate.Visible = false;
            this._NoiseFilter.Visible = false;
            this._Optimizer.Visible = false;
            this._Loop.Visible = false;
            this._Split.Visible = false;
            this._Mark.Visible = false;
        }
        void Initialize(VnxFile vnx)
        {
            this.IsMissingFile = false;
            // Encodable is cleared before the sample rate is set, so no bandwidth list is rebuilt
            // and CalculateRomSize returns at once; the ROM size is derived from the file itself.
            this.Encodable = false;
            this.SamplesPerSecond = vnx.FileInfo.SamplesPerSecond;
            this.RomSize = vnx.RomSizeInByte / 2L;
            this._Algorithm.Visible = true;
            this._BandWidth.Visible = true;
            this._BitRate.Visible = true;
            // Split is always hidden for encoded files; the algorithm callback below decides
            // visibility for Factor, Mark and Loop.
            this._Split.Visible = false;
            this._NoiseFilter.Visible = true;

            // Algorithm goes first because its callback sets visibility and editability for the
            // options applied after it.
            this._Algorithm.SetValue(vnx.FileInfo.Algorithm, false);
            this._BandWidth.SetValue(vnx.FileInfo.Bandwidth, false);
            this._Factor.SetValue(vnx.FileInfo.Factor, false);
            this._Loop.SetValue(vnx.FileInfo.Loop, false);
            this._Mark.SetValue(vnx.FileInfo.HasMarkOnly, false);

            this._NoiseFilter.SetValue(vnx.FileInfo.NoiseFilterEq, false);
            this._Optimizer.SetValue(vnx.FileInfo.NoiseFilterEqValue, false);
        }
        void Initialize(IRawAudioSource source, Dictionary<string, object> options)
        {
            // Encodable is set before SamplesPerSecond so that the setter rebuilds the bandwidth
            // choices for this rate.
            this.Encodable = true;
            this.IsMissingFile = false;
            this.SamplesPerSecond = source.Format.SamplesPerSecond;

            this._Algorithm.Visible = true;
            this._BandWidth.Visible = true;
            this._BitRate.Visible = true;
            // Split is offered only when the source is an NywFile.
            this._Split.Visible = source is NywFile;
            this._NoiseFilter.Visible = true;

            // A missing key passes Invalid; for the algorithm this falls back to DefaultValue
            // (Lssc4). Algorithm and bandwidth entries are cast directly, while factor and
            // optimizer entries of another type fall back to Invalid.
            this._Algorithm.SetValue((options?.ContainsKey("ALGORITHM") ?? false)
                                    ? (VoiceEncodingAlgorithm)options["ALGORITHM"]
                                    : VoiceEncodingAlgorithm.Invalid, false);
            this._BandWidth.SetValue((options?.ContainsKey("BANDWIDTH") ?? false)
                                    ? (VoiceEncodingBandwidth)options["BANDWIDTH"]
                                    : VoiceEncodingBandwidth.Invalid, false);
            this._Factor.SetValue((options?.ContainsKey("FACTOR") ?? false) && options["FACTOR"] is VoiceEncodingFactor factor
                                    ? factor
                                    : VoiceEncodingFactor.Invalid, false);
            // Casting to bool? means a stored null counts as false, as does a missing key.
            this._Split.SetValue((options?.ContainsKey("SPLIT") ?? false) && (bool?)options["SPLIT"] == true, false);
            this._Mark.SetValue((options?.ContainsKey("MARK") ?? false) && (bool?)options["MARK"] == true, false);
            this._Loop.SetValue((options?.ContainsKey("LOOP") ?? false) && (bool?)options["LOOP"] == true, false);

            // The noise filter defaults to on: with null options or no NOISEFILTER key the
            // expression is true, and only a stored false turns it off.
            this._NoiseFilter.SetValue((!options?.ContainsKey("NOISEFILTER") ?? true) || (bool)options["NOISEFILTER"], false);
            this._Optimizer.SetValue((options?.ContainsKey("OPTIMIZER") ?? false) && options["OPTIMIZER"] is NoiseFilterEqOptimizerType type
                                    ? type
                                    : NoiseFilterEqOptimizerType.Invalid, false);

            // Every value above was set with false, so no change event recalculated the ROM size;
            // it is done once here.
            this.CalculateRomSize();
        }

        /// <summary>
        /// Builds the ROM size request from the current options; the third and sixth arguments are
        /// always true.
        /// </summary>
        NX1FileRomSizeConfig CreateNX1Config(string path)
        {
            // Non-subband algorithms are sized with BB4000, whatever the bandwidth option shows.
            if (!this._Algorithm.IsSubband)
            {
                return new NX1FileRomSizeConfig(path, this._Algorithm.Value, this._Factor.Value,
                    true, this._Split.Value, true, this._NoiseFilter.Value, VoiceEncodingBandwidth.BB4000);
            }
            return new NX1FileRomSizeConfig(path, this.Algorithm.Value, this._Factor.Value,
                true, this._Split.Value, true, this._NoiseFilter.Value, this._BandWidth.Value);
        }

        public override void CalculateRomSize()
        {
            // Rows that cannot be encoded keep the ROM size they were given, such as the VnxFile
            // size or 0.
            if (!this.Encodable) return;
            // The estimate runs on a pool thread, and only the property update goes back to the UI
            // dispatcher.
            var preCalculate = Task.Factory.StartNew(() =>
            {
                var romSize = VoiceEncodeManager.GetTargetROMSizeInByte(CreateNX1Config(FileName));
                // A result of zero or less leaves the previous ROM size in place.
                if (romSize > 0)
                {
                    Application.Current.Dispatcher.Invoke(() => this.RomSize = romSize);
                }
            });
            // Runs only when the estimate throws, turning the row into a missing file.
            preCalculate.ContinueWith(t =>
            {
                // The QCodeFile is replaced by a MissingFile that carries the label and file name,
                // with FullPath also set to the file name.
                this.QCodeFile = new MissingFile()
                {
                    Label = this.Label,
                    FileName = this.FileName,
                    FullPath = this.FileName
                };
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.RomSize = 0L;
                    this.IsMissingFile = true;
                    // The message comes from the first inner exception of the faulted task.
                    this.Message = preCalculate.Exception?.InnerException.Message;
                });
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
