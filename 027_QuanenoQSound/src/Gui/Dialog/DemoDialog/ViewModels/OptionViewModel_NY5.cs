/*
 * Holds the NY5 download options, each read from and written to an application setting, and hands
 * them to an NY5 generator when Download runs. The owner's chip-change event shows the panel only
 * for NY5. Showing it re-notifies the options so bindings pick up values other panels may have
 * changed. Factor index, initial volume and PWM all use keys shared with other chip panels, so a
 * change here carries over to them.
 */
using System.Collections.Generic;
using System.IO;

using GalaSoft.MvvmLight;

using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    internal class OptionViewModel_NY5 : ViewModelBase
    {

        #region Constructor

        public OptionViewModel_NY5(DownloadWindowViewModel owner)
        {
            Owner = owner;
            owner.OnChipChanged += (e) => Visible = e == EVType.NY5;
        }

        #endregion

        #region Property

        public DownloadWindowViewModel Owner { get; }
        public QSoundFile File => Owner.File;

        /// <summary>
        /// This starts as false, so the panel stays hidden until an event names NY5.
        /// </summary>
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
                    RaisePropertyChanged(nameof(SelectedIndexFactor));
                    RaisePropertyChanged(nameof(InitialVolume));
                    RaisePropertyChanged(nameof(PWM));
                }
            }
        }

        /// <summary>
        /// Index 0 uses the trimmed text "PCM"; index 3 gives 13 - 3 = "10", which matches the
        /// number shown in that entry.
        /// </summary>
        public string Factor => SelectedIndexFactor > 0 ? (_Factors.Count - SelectedIndexFactor).ToString() : _Factors[SelectedIndexFactor].Trim();

        public int SelectedIndexFactor
        {
            get
            {   //下载的文件过旧，导致Properties.Settings.Default.DownloadFactor数值大于Factors.Count
                // An index of 13 or more, which matches no list entry, is cut to 12 and stored
                // back.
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

        private List<string> _Factors { get; } = new List<string> { "   PCM", "   12 H", "   11", "   10", "   9", "   8", "   7", "   6 M", "   5", "   4", "   3", "   2", "   1 VL", };
        public IList<string> Factors => _Factors.AsReadOnly();

        /// <summary>
        /// This is shared with the IxbeZo, NY6 and NY7AA panels through one setting, and no range
        /// is enforced here.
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

        #endregion

        #region Method

        /// <summary>
        /// Values are gathered when the call runs, and the file path goes through unchanged.
        /// </summary>
        public void Download()
        {
            DownloadService.Download(new NY5_QCFileGenerator
            {
                Voice = File.FilePath,
                Factor = Factor,
                PWM = PWM,
                InitialVolume = InitialVolume,
            });
        }

        #endregion

    }
}
