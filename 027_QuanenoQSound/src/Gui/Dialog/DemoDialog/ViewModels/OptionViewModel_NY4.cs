/*
 * Holds the NY4 download options (factor, frame size, noise filter and PWM), each backed by an
 * application setting, and packs them into an NY4 generator request on Download. Visibility
 * follows the owner's chip-change event. When it changes, the factor, frame and PWM properties are
 * re-notified so bindings reload values shared with other panels. Factor and Frame translate list
 * positions into the short codes the generator receives.
 */
using System.Collections.Generic;
using System.IO;

using GalaSoft.MvvmLight;

using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    internal class OptionViewModel_NY4 : ViewModelBase
    {

        #region Constructor

        public OptionViewModel_NY4(DownloadWindowViewModel owner)
        {
            Owner = owner;
            // Any chip other than NY4 hides the panel, and it starts hidden until an event selects
            // NY4.
            owner.OnChipChanged += (e) => Visible = e == EVType.NY4;
        }

        #endregion

        #region Property

        public DownloadWindowViewModel Owner { get; }
        public QSoundFile File => Owner.File;

        private bool _visible = false;
        /// <summary>
        /// Re-announcing SelectedIndexFactor makes bindings call its getter again, which also
        /// re-runs the clamp on the stored index.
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
                    RaisePropertyChanged(nameof(SelectedIndexFrame));
                    RaisePropertyChanged(nameof(PWM));
                }
            }
        }

        private List<string> _Factors { get; } = new List<string> { "   PCM", "   12 H", "   11", "   10", "   9", "   8", "   7", "   6 M", "   5", "   4", "   3", "   2", "   1 VL", };
        public IList<string> Factors => _Factors.AsReadOnly();
        /// <summary>
        /// Index 0 yields "PCM"; other indices count down from 13, so index 7 ("6 M") yields "6".
        /// </summary>
        public string Factor => SelectedIndexFactor > 0 ? (_Factors.Count - SelectedIndexFactor).ToString() : _Factors[SelectedIndexFactor].Trim();
        public int SelectedIndexFactor
        {
            get
            {   //下载的文件过旧，导致Properties.Settings.Default.DownloadFactor数值大于Factors.Count
                // The factor setting is shared with the NY3, NY5 and IxbeZo panels, which use
                // lists of the same length; the NY6 panel clamps it to its shorter list.
                if (Properties.Settings.Default.DownloadFactor >= Factors.Count)
                {
                    // The clamp writes the last index, 12, back into the shared setting, so every
                    // panel that reads it sees the corrected value.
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

        public string[] Frames { get; } = new string[] { "   Short", "   Long", };
        public int SelectedIndexFrame
        {
            // The stored value is returned as is, and in Frame only 0 counts as short.
            get { return Properties.Settings.Default.DownloadFramSize; }
            set
            {
                if (Properties.Settings.Default.DownloadFramSize != value)
                {
                    Properties.Settings.Default.DownloadFramSize = value;
                    RaisePropertyChanged(nameof(SelectedIndexFrame));
                }
            }
        }
        /// <summary>
        /// Index 0 ("Short") maps to "fs"; 1 and any other value map to "fl".
        /// </summary>
        public string Frame => SelectedIndexFrame == 0 ? "fs" : "fl";

        /// <summary>
        /// This is stored in its own setting, which none of the other panels here read, and is
        /// passed to the generator unchanged.
        /// </summary>
        public bool NoiseFilter
        {
            get { return Properties.Settings.Default.DownloadNoiseFilter; }
            set
            {
                if (Properties.Settings.Default.DownloadNoiseFilter != value)
                {
                    Properties.Settings.Default.DownloadNoiseFilter = value;
                    RaisePropertyChanged(nameof(NoiseFilter));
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
        /// Unlike the NY3 panel, this passes the file path as the owner holds it, without resolving
        /// it to an absolute path.
        /// </summary>
        public void Download()
        {
            DownloadService.Download(new NY4_QCFileGenerator
            {
                Voice = File.FilePath,
                Factor = Factor,
                Frame = Frame,
                PWM = PWM,
                NoiseFilter = NoiseFilter,
            });
        }

        #endregion

    }
}
