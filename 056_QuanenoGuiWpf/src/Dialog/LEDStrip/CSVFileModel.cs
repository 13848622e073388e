/*
 * Represents one entry in the LED strip file list, with a label, a file path, a color order, a
 * mode, and selection and missing-file flags. Each entry keeps a reference to the FileViewModel
 * that owns it. Selecting an entry adds it to the owner's SelectedItems. When more than one entry
 * is selected, a change to color order or mode on one entry is copied to every other selected
 * entry. OpenFileCommand replaces the entry's path through a file dialog that shares the owner's
 * last directory and filter.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    public class CSVFileModel : ViewModelBase
    {
        /// <summary>
        /// Set by FileViewModel.Add. While it is null, the selection and propagation code below
        /// does nothing, because of the null-conditional checks.
        /// </summary>
        internal FileViewModel Owner { get; set; }

        private string _Label = string.Empty;
        public string Label
        {
            get { return _Label; }
            set
            {
                if (_Label != value)
                {
                    _Label = value;

                    RaisePropertyChanged("Label");
                }
            }
        }
        private string _FilePath = string.Empty;
        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                if (_FilePath != value)
                {
                    _FilePath = value;

                    RaisePropertyChanged("FilePath");
                }
            }
        }
        private LEDType _ColorOrder;
        public LEDType ColorOrder
        {
            get { return _ColorOrder; }
            set
            {
                // A value not in List_ColorOrder is ignored, and the current value is kept without
                // a notification.
                if (_ColorOrder != value && List_ColorOrder.Contains(value))
                {
                    _ColorOrder = value;

                    RaisePropertyChanged("ColorOrder");

                    // Propagation stops on its own because each setter's equality check skips
                    // entries that already hold the value. For example, with A, B and C selected,
                    // setting A to GRB sets B; B's own pass finds A unchanged and sets C.
                    ColorOrderChanged();
                }
            }
        }
        private void ColorOrderChanged()
        {
            // When Owner is null, the lifted comparison of a null count with 1 yields false, so
            // nothing is propagated.
            if (Owner?.SelectedItems.Count > 1)
            {
                foreach (var item in Owner.SelectedItems)
                {
                    if (item != this)
                    {
                        item.ColorOrder = ColorOrder;
                    }
                }
            }
        }
        public static IList<LEDType> List_ColorOrder { get; } = new List<LEDType>()
        {
            LEDType.RGB, LEDType.RBG, LEDType.GBR, LEDType.GRB, LEDType.BRG, LEDType.BGR
        };
        public IList<LEDStripMode> List_Mode { get; } = new List<LEDStripMode>()
        {
            LEDStripMode.Single_String, LEDStripMode.Sync_Play, LEDStripMode.Scrolling_Text
        };
        private LEDStripMode _Mode;
        public LEDStripMode Mode
        {
            get { return _Mode; }
            set
            {
                // As with ColorOrder, a mode outside List_Mode is silently ignored.
                if (_Mode != value && List_Mode.Contains(value))
                {
                    _Mode = value;

                    RaisePropertyChanged("Mode");

                    ModeChanged();
                }
            }
        }
        private void ModeChanged()
        {
            if (Owner?.SelectedItems.Count > 1)
            {
                foreach (var item in Owner.SelectedItems)
                {
                    if (item != this)
                    {
                        item.Mode = Mode;
                    }
                }
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;

                    RaisePropertyChanged("IsSelected");

                    // Keeps Owner.SelectedItems in step with the flag. The Contains checks stop
                    // the same entry from being added twice or removed when absent.
                    if (_IsSelected)
                    {
                        if (Owner?.SelectedItems.Contains(this) == false)
                        {
                            Owner.SelectedItems.Add(this);
                        }
                    }
                    else
                    {
                        if (Owner?.SelectedItems.Contains(this) == true)
                        {
                            Owner.SelectedItems.Remove(this);
                        }
                    }

                }
            }
        }

        private bool _isMissingFile;
        public bool IsMissingFile
        {
            get { return _isMissingFile; }
            set
            {
                if (_isMissingFile != value)
                {
                    _isMissingFile = value;

                    RaisePropertyChanged("IsMissingFile");
                }
            }
        }

        private ICommand _OpenFileCommand;
        public ICommand OpenFileCommand
        {
            get { return _OpenFileCommand ?? (_OpenFileCommand = new RelayCommand(AddFile)); }
        }

        /// <summary>
        /// Replaces this entry's path with a single picked file. The picked file's folder becomes
        /// the shared initial directory even when the file is then rejected as a duplicate.
        /// </summary>
        private void AddFile()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog()
            {
                InitialDirectory = Owner.InitialDirectory,
                Filter = Owner.FileFilter,
                Multiselect = false
            };

            if (dlg.ShowDialog() == true)
            {
                Owner.InitialDirectory = Path.GetDirectoryName(dlg.FileNames[0]);

                // 既存項目存在チェック
                if (Owner.FindItem(dlg.FileName) == null)
                {
                    // Reached only when no entry already has this path (compared
                    // case-insensitively), so picking a duplicate leaves the entry unchanged. The
                    // missing-file flag is cleared because the new path was just picked from the
                    // dialog.
                    FilePath = dlg.FileName;
                    IsMissingFile = false;
                }
            }
        }
    }
}
