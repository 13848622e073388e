/*
 * Holds the NY7AA download options and sends them to an NY7A generator on Download. The factor
 * index has its own setting and a two-entry list, while initial volume, channel mode and PWM share
 * keys with other chip panels. Two getters clamp stored values and write them back: the factor
 * index to the last list entry and PWM to 2.
 */
using System.Collections.Generic;

using GalaSoft.MvvmLight;

using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    /// <summary>
    /// Option panel for the NY7AA chip; unlike the others it keeps its factor in its own setting,
    /// DownloadFactorVALRATRA.
    /// </summary>
    internal class OptionViewModel_NY7AA : ViewModelBase
    {

        #region Constructor

        public OptionViewModel_NY7AA(DownloadWindowViewModel owner)
        {
            Owner = owner;
            // The panel starts hidden and appears only when the owner reports NY7AA.
            owner.OnChipChanged += (e) => Visible = e == EVType.NY7AA;
        }

        #endregion

        #region Property

        public DownloadWindowViewModel Owner { get; }
        public QSoundFile File => Owner.File;

        private bool _visible;
        /// <summary>
        /// A change in visibility notifies all four option properties, so bindings reload shared
        /// values and the PWM getter re-applies its cap.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RaisePropertyChanged(nameof(Visible));
                    RaisePropertyChanged(nameof(SelectedIndexFactor));
                    RaisePropertyChanged(nameof(ChannelMode));
                    RaisePropertyChanged(nameof(InitialVolume));
                    RaisePropertyChanged(nameof(PWM));
                }
            }
        }

        private List<string> _Factors { get; } = new List<string> { "   PCM", "   ADPCM" };
        public IList<string> Factors => _Factors.AsReadOnly();

        /// <summary>
        /// Index 0 gives "PCM" and index 1 gives "ADPCM"; there is no countdown here as there is
        /// with the 13-entry lists.
        /// </summary>
        public string Factor => _Factors[SelectedIndexFactor].Trim();

        public int SelectedIndexFactor
        {
            get
            {   //下载的文件过旧，导致Properties.Settings.Default.DownloadFactorNY7数值大于Factors.Count
                // A stored index of 2 or more is reset to 1, "ADPCM", and saved back.
                if (Properties.Settings.Default.DownloadFactorVALRATRA >= Factors.Count)
                {
                    Properties.Settings.Default.DownloadFactorVALRATRA = Factors.Count - 1;
                }
                return Properties.Settings.Default.DownloadFactorVALRATRA;
            }
            set
            {
                if (Properties.Settings.Default.DownloadFactorVALRATRA != value)
                {
                    Properties.Settings.Default.DownloadFactorVALRATRA = value;
                    RaisePropertyChanged(nameof(SelectedIndexFactor));
                }
            }
        }



        public int InitialVolume
        {
            get { return Properties.Settings.Default.DownloadInitialVolume; }
            set
            {
                if (Properties.Settings.Default.DownloadInitialVolume != value)
                {
                    Properties.Settings.Default.DownloadInitialVolume = value;
                    RaisePropertyChanged(nameof(InitialVolume));
                }
            }
        }

        public int ChannelMode
        {
            // There is no cap here, unlike the NY6 panel, which lowers values above 6 in this same
            // setting.
            get { return Properties.Settings.Default.DownloadChannelMode; }
            set
            {
                if (Properties.Settings.Default.DownloadChannelMode != value)
                {
                    Properties.Settings.Default.DownloadChannelMode = value;
                    RaisePropertyChanged(nameof(ChannelMode));
                }
            }
        }

        public int PWM
        {
            get
            {
                // Caps the shared PWM setting at 2: a stored 3 is rewritten as 2, which the NY3
                // panels then map to "Large".
                if (Properties.Settings.Default.DownloadPWM > 2)
                {
                    Properties.Settings.Default.DownloadPWM = 2;
                }
                return Properties.Settings.Default.DownloadPWM;
            }
            set
            {
                if (Properties.Settings.Default.DownloadPWM != value)
                {
                    Properties.Settings.Default.DownloadPWM = value;
                    RaisePropertyChanged(nameof(PWM));
                }
            }
        }

        #endregion

        #region Method

        public void Download()
        {
            // The request carries the factor name rather than an index, and the PWM value after
            // its cap.
            DownloadService.Download(new NY7A_QCFileGenerator
            {
                Voice = File.FilePath,
                Factor = Factor,
                PWM = PWM,
                InitialVolume = InitialVolume,
                ChannelMode = ChannelMode,
            });
        }

        #endregion
    }
}
