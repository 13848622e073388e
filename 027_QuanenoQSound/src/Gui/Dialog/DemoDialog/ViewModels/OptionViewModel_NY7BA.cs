/*
 * Backs the NY7BA/NY7CA download options panel. It shows while the owner reports that chip and
 * reads and writes each choice directly in Settings.Default. On Download it turns the choices into
 * strings and ints for an NY7C_QCFileGenerator, which it passes to DownloadService. Voice output
 * and initial volume use the same settings keys as the NX1 options, so a choice made in one panel
 * is what the other reads next.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;
using Quaneno.QSound.Util.DemoFile;
using System;
using System.Collections.Generic;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    internal class OptionViewModel_NY7BA : GalaSoft.MvvmLight.ViewModelBase
    {
        public DownloadWindowViewModel Owner { get; }
        public OptionViewModel_NY7BA(DownloadWindowViewModel owner)
        {
            Owner = owner;
            owner.OnChipChanged += (e) =>
            {
                // Visible is true only for EVType.NY7BAorNY7CA.
                Visible = (e == EVType.NY7BAorNY7CA);
            };
        }
        public QSoundFile File => Owner.File;
        private bool _visible = false;
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }
        /// <summary>
        /// The display texts keep three leading spaces; Factor trims them, so the generator
        /// receives PCM or ADPCM.
        /// </summary>
        private List<string> _Factors { get; } = new List<string> { "   PCM", "   ADPCM" };
        /// <summary>
        /// Bindings get a read-only wrapper over the same two items.
        /// </summary>
        public IList<string> Factors => _Factors.AsReadOnly();
        /// <summary>
        /// Math.Min caps the stored index at the last entry, so a stored 5 becomes 1 and yields
        /// ADPCM. Only the upper end is capped.
        /// </summary>
        public string Factor => _Factors[Math.Min(SelectedIndexFactor, _Factors.Count - 1)].Trim();
        public int SelectedIndexFactor
        {
            get => Settings.Default.DownloadFactorVALRATRA;
            set
            {
                if (Settings.Default.DownloadFactorVALRATRA != value)
                {
                    Settings.Default.DownloadFactorVALRATRA = value;
                    RaisePropertyChanged(nameof(SelectedIndexFactor));
                }
            }
        }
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
        public int ChannelMode
        {
            get => Settings.Default.DownloadChannelMode;
            set
            {
                if (Settings.Default.DownloadChannelMode != value)
                {
                    Settings.Default.DownloadChannelMode = value;
                    RaisePropertyChanged(nameof(ChannelMode));
                }
            }
        }
        public int SelectdIndexVoiceOutput
        {
            get
            {
                // An out-of-range stored value is rewritten to 1 (Push-Pull) on read, matching the
                // NX1 options that share this setting.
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
                    RaisePropertyChanged(nameof(SelectdIndexVoiceOutput));
                    // IsPushPull derives from this index, so its binding is refreshed too.
                    RaisePropertyChanged(nameof(IsPushPull));
                }
            }
        }
        public string VoiceOutput => SelectdIndexVoiceOutput == 0 ? "DAC" : "Push-Pull";
        public bool IsPushPull => SelectdIndexVoiceOutput == 1;
        public int SelectdIndexOutputVolume
        {
            get => Settings.Default.DownloadOutputVolume;
            set
            {
                if (Settings.Default.DownloadOutputVolume != value)
                {
                    Settings.Default.DownloadOutputVolume = value;
                    RaisePropertyChanged(nameof(SelectdIndexOutputVolume));
                }
            }
        }
        public string OutputVolume
        {
            get
            {
                // Index 1 gives 50, 2 gives 66 and 4 gives 100. Index 3 and any other value,
                // including 0, fall through to 83.
                switch (SelectdIndexOutputVolume)
                {
                    case 1:
                        return "50";
                    case 2:
                        return "66";
                    case 3:
                        break;
                    case 4:
                        return "100";
                }

                return "83";
            }
        }

        /// <summary>
        /// Values are read at call time; Factor and OutputVolume go out as strings, and the volume
        /// and channel mode as the stored ints.
        /// </summary>
        public void Download()
        {
            DownloadService.Download(new NY7C_QCFileGenerator
            {
                Voice = File.FilePath,
                Factor = Factor,
                VoiceOutput = VoiceOutput,
                OutputVolume = OutputVolume,
                InitialVolume = InitialVolume,
                ChannelMode = ChannelMode
            });
        }
    }
}
