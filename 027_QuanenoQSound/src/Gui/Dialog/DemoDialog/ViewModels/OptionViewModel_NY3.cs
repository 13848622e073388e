/*
 * Holds one set of download options for both the NY3CB and NY3DB chips and sends either chip's
 * project generator the same values. The options live in application settings, so changes made
 * here show up in other chip panels that read the same keys. Both download methods resolve the
 * owner's file to an absolute path, add its sample rate, and turn the numeric PWM setting into a
 * size name.
 */
using System.Collections.Generic;
using System.IO;

using GalaSoft.MvvmLight;

using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;

namespace Quaneno.QSound.Gui.Dialog.DemoDialog.ViewModels
{
    internal class OptionViewModel_NY3 : ViewModelBase
    {

        #region Constructor

        public OptionViewModel_NY3(DownloadWindowViewModel owner)
        {
            Owner = owner;
            // One panel serves both the NY3CB and NY3DB chip types; any other chip type hides it.
            owner.OnChipChanged += (e) => Visible = e == EVType.NY3CB || e == EVType.NY3DB;
        }

        #endregion

        #region Property

        public DownloadWindowViewModel Owner { get; }
        public QSoundFile File => Owner.File;
        
        /// <summary>
        /// This starts as true, unlike the other panels, so this panel shows until the first
        /// chip-change event arrives.
        /// </summary>
        private bool _Visible = true;
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (_Visible != value)
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                    RaisePropertyChanged(nameof(SelectedIndexFactor));
                    RaisePropertyChanged(nameof(PWM));
                }
            }
        }
        /// <summary>
        /// Uses the same countdown as the other 13-entry lists but adds an "F" prefix: index 0
        /// gives "PCM", index 1 gives "F12", and index 12 gives "F1".
        /// </summary>
        public string Factor => SelectedIndexFactor > 0 ? $"F{_Factors.Count - SelectedIndexFactor}" : _Factors[SelectedIndexFactor].Trim();

        public int SelectedIndexFactor
        {
            get
            {   //下载的文件过旧，导致Properties.Settings.Default.DownloadFactor数值大于Factors.Count
                // A stored index of 13 or more becomes 12, the last entry, and is written back to
                // the setting.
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
        /// <summary>
        /// The list is wrapped read-only on each access, so bound views cannot change the entries
        /// that Factor indexes.
        /// </summary>
        public IList<string> Factors => _Factors.AsReadOnly();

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

        /// <summary>
        /// Only a PWM value of 2 maps to "Large"; 0, 1 and any other value map to "Normal".
        /// </summary>
        private string PWM_Type => PWM == 2 ? "Large" : "Normal";

        #endregion

        #region Method

        public void DownloadNY3CB()
        {
            // Path.GetFullPath turns a relative file path into an absolute one, based on the
            // current directory, before the path reaches the generator.
            DownloadService.Download(new NY3CB_PrjFileGenerator
            {
                Voice = Path.GetFullPath(File.FilePath),
                Factor = Factor,
                SampleRate = File.Format.SampleRate,
                PWM = PWM_Type,
            });
        }

        public void DownloadNY3DB()
        {
            DownloadService.Download(new NY3DB_PrjFileGenerator
            {
                Voice = Path.GetFullPath(File.FilePath),
                Factor = Factor,
                SampleRate = File.Format.SampleRate,
                PWM = PWM_Type,
            });
        }

        #endregion

    }
}
