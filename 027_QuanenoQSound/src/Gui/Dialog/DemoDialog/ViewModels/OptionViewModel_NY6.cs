/*
 * Holds the NY6 download options and builds an NY6 generator request from them. Unlike the
 * 13-entry countdown lists of the NY3 to NY5 panels, its factor list has three entries. The factor
 * index and channel mode are settings shared with other panels, so this panel's getters clamp them
 * to its own ranges and write the clamped values back, which changes what those panels see
 * afterwards.
 */
using System.Collections.Generic;

using GalaSoft.MvvmLight;

using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    internal class OptionViewModel_NY6 : ViewModelBase
    {

        #region Constructor

        public OptionViewModel_NY6(DownloadWindowViewModel owner)
        {
            Owner = owner;
            // Only NY6 shows the panel, and it begins hidden.
            owner.OnChipChanged += (e) => Visible = e == EVType.NY6;
        }

        #endregion

        #region Property

        public DownloadWindowViewModel Owner { get; }
        public QSoundFile File => Owner.File;

        private bool _visible = false;
        /// <summary>
        /// This also re-notifies ChannelMode, so a value clamped or changed elsewhere is read again
        /// when the panel appears.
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
                    RaisePropertyChanged(nameof(InitialVolume));
                    RaisePropertyChanged(nameof(PWM));
                    RaisePropertyChanged(nameof(ChannelMode));
                }
            }
        }

        public IList<string> Factors { get; } = new List<string>() { "   ADPCM4", "   ADPCM5", "   PCM" };
        /// <summary>
        /// Yields the trimmed name of the selected list entry, such as "ADPCM4".
        /// </summary>
        public string Factor => Factors[SelectedIndexFactor].Trim();
        public int SelectedIndexFactor
        {
            get
            {   //下载的文件过旧，导致Properties.Settings.Default.DownloadFactor数值大于Factors.Count
                // With the three-entry list, any stored index from 3 up becomes 2 ("PCM"). For
                // example, index 7 left by the NY5 panel is rewritten to 2, which NY5 then shows
                // as "11".
                if (Properties.Settings.Default.DownloadFactor >= Factors.Count)
                {
                    Properties.Settings.Default.DownloadFactor = Factors.Count - 1;
                }
                return Properties.Settings.Default.DownloadFactor;
            }
            set
            {
                if (Properties.Settings.Default.DownloadFactor != value)
                {
                    Properties.Settings.Default.DownloadFactor = value;
                    RaisePropertyChanged(nameof(SelectedIndexFactor));
                }
            }
        }

        /// <summary>
        /// This is kept in the same setting as the NY5, IxbeZo and NY7AA panels, with no range
        /// check.
        /// </summary>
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

        public int PWM
        {
            get { return Properties.Settings.Default.DownloadPWM; }
            set
            {
                if (Properties.Settings.Default.DownloadPWM != value)
                {
                    Properties.Settings.Default.DownloadPWM = value;
                    RaisePropertyChanged(nameof(PWM));
                }
            }
        }

        public int ChannelMode
        {
            // Values above 6 become 6 and are stored back. The NY7AA panel reads this same setting
            // without a cap, so it then sees 6 too.
            get
            {
                if (Properties.Settings.Default.DownloadChannelMode > 6)
                {
                    Properties.Settings.Default.DownloadChannelMode = 6;
                }
                return Properties.Settings.Default.DownloadChannelMode;
            }
            set
            {
                if (Properties.Settings.Default.DownloadChannelMode != value)
                {
                    Properties.Settings.Default.DownloadChannelMode = value;
                    RaisePropertyChanged(nameof(ChannelMode));
                }
            }
        }

        #endregion

        #region Method

        public void Download()
        {
            // Factor goes out as the codec name, such as "ADPCM5" for index 1, along with the
            // clamped ChannelMode.
            DownloadService.Download(new NY6_QCFileGenerator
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
