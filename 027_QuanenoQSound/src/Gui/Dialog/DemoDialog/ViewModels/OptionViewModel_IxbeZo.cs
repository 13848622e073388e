/*
 * Holds the IxbeZo download options, reading and writing each one straight through to application
 * settings, and turns them into a generator request when Download is called. The owner's
 * chip-change event drives Visible. Showing the panel re-announces the option properties so
 * bindings reload values that other chip panels share. SelectedIndexFactor picks a list position,
 * which Factor maps to the text Download passes on, together with the owner's current file path,
 * PWM and initial volume.
 */
using System.Collections.Generic;

using GalaSoft.MvvmLight;

using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util.BinFile;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    /// <summary>
    /// Option panel for the IxbeZo chip; it matches the NY5 panel but passes its options to the
    /// IxbeZo generator.
    /// </summary>
    internal class OptionViewModel_IxbeZo : ViewModelBase
    {

        #region Constructor

        /// <summary>
        /// The handler stays attached to the owner's event, and the panel is hidden until an event
        /// after construction names IxbeZo.
        /// </summary>
        public OptionViewModel_IxbeZo(DownloadWindowViewModel owner)
        {
            Owner = owner;
            // Visible only while the selected chip type is IxbeZo.
            owner.OnChipChanged += (e) => Visible = e == EVType.IxbeZo;
        }

        #endregion

        #region Property

        public DownloadWindowViewModel Owner { get; }
        public QSoundFile File => Owner.File;

        private bool _visible;
        /// <summary>
        /// A change also notifies the option properties, so a panel coming into view shows the
        /// current shared settings, which another chip's panel may have changed while this one was
        /// hidden.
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
                }
            }
        }

        /// <summary>
        /// Index 0 gives the trimmed first entry, "PCM"; any higher index counts down from the list
        /// size of 13, so index 1 gives "12", index 12 gives "1", and the letter suffixes in the
        /// list are left out.
        /// </summary>
        public string Factor => SelectedIndexFactor > 0 ? (Factors.Count - SelectedIndexFactor).ToString() : Factors[SelectedIndexFactor].Trim();

        public int SelectedIndexFactor
        {
            get
            {   //下载的文件过旧，导致Properties.Settings.Default.DownloadFactor数值大于Factors.Count
                // A stored index past the end is lowered to the last entry, 12, and written back
                // so later reads agree.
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

        public IList<string> Factors { get; } = new List<string> { "   PCM", "   12 H", "   11", "   10", "   9", "   8", "   7", "   6 M", "   5", "   4", "   3", "   2", "   1 VL", };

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
        /// Every option is read at call time, so the request reflects the settings and the owner's
        /// file as they are when Download runs.
        /// </summary>
        public void Download()
        {
            DownloadService.Download(new IxbeZo_QCFileGenerator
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
