/*
 * Holds the list of file entries and the subset that is selected. It provides commands that add
 * files through a multi-select dialog and that remove entries. Entries must go through Add so they
 * receive the Owner reference that their selection and propagation logic relies on. The initial
 * directory and file filter are kept in static fields, so every instance shares the last folder
 * used. After files are added, ScrollToView is raised with the last item so the view can bring it
 * into sight.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    public class FileViewModel : ViewModelBase
    {
        public ObservableCollection<CSVFileModel> Items { get; } = new ObservableCollection<CSVFileModel>();
        public IList<CSVFileModel> SelectedItems { get; } = new List<CSVFileModel>();

        /// <summary>
        /// Static backing field, so the instance property below reads and writes one value shared
        /// by all FileViewModel instances.
        /// </summary>
        internal static string _InitialDirectory = string.Empty;
        public string InitialDirectory
        {
            get { return _InitialDirectory; }
            set
            {
                _InitialDirectory = value;
            }
        }
        internal static string _FileFilter = "(*.csv)|*.csv|(*.ledstr)|*.ledstr";
        public string FileFilter
        {
            get { return _FileFilter; }
            set
            {
                _FileFilter = value;
            }
        }
        public void Add(CSVFileModel model)
        {
            model.Owner = this;

            Items.Add(model);
            if (model.IsSelected && !SelectedItems.Contains(model))
            {
                SelectedItems.Add(model);
            }
        }
        internal CSVFileModel FindItem(string path)
        {
            // Paths are compared case-insensitively, so C:\a.csv and c:\A.CSV count as the same
            // file.
            return Items.FirstOrDefault(o => string.Compare(o.FilePath, path, true) == 0);
        }

        public event Action<CSVFileModel> ScrollToView;

        private ICommand _addFileCommand;
        public ICommand AddFileCommand
        {
            get { return _addFileCommand ?? (_addFileCommand = new RelayCommand(AddFile)); }
        }

        private void AddFile()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog()
            {
                InitialDirectory = InitialDirectory,
                Filter = FileFilter,
                Multiselect = true
            };

            if (dlg.ShowDialog() == true)
            {
                InitialDirectory = Path.GetDirectoryName(dlg.FileNames[0]);

                // ToList copies the selection first, because clearing IsSelected removes each
                // entry from SelectedItems while the loop runs.
                foreach (var item in SelectedItems.ToList())
                {
                    item.IsSelected = false;
                }

                foreach (var path in dlg.FileNames)
                {
                    // 既存項目存在チェック
                    if (FindItem(path) == null)
                    {
                        // IsSelected is set before Owner exists, so Add is what puts the new entry
                        // into SelectedItems.
                        Add(new CSVFileModel()
                        {
                            Label = GetLabel(),
                            FilePath = path,
                            ColorOrder = LEDType.RGB,
                            IsSelected = true
                        });
                    }
                }

                // 選択項目を表示させる
                ScrollToView?.Invoke(Items[Items.Count - 1]);
            }
        }
        private string GetLabel()
        {
            uint ii = 0;
            string label = null;
            // Finds the lowest unused label of the form LEDn, matching case-insensitively. For
            // example, with LED0 and LED1 taken, it tries LED0, then LED1, and returns LED2.
            while (string.IsNullOrWhiteSpace(label))
            {
                label = "LED" + ii.ToString(CultureInfo.InvariantCulture);
                if (Items.Any(o => Regex.IsMatch(o.Label, "^" + label + "$", RegexOptions.IgnoreCase)))
                {
                    label = null;
                    ii++;
                }
            }
            return label;
        }

        private ICommand _RemoveFileCommand;
        public ICommand RemoveFileCommand
        {
            get { return _RemoveFileCommand ?? (_RemoveFileCommand = new RelayCommand(RemoveFile, CanRemove)); }
        }
        private bool CanRemove()
        {
            return SelectedItems.Count > 0;
        }
        private void RemoveFile()
        {
            if (SelectedItems.Count > 0)
            {
                // Walks backwards so that RemoveAt on SelectedItems does not shift the indexes
                // still to be visited.
                for (int ii = SelectedItems.Count - 1; ii >= 0; ii--)
                {
                    Items.Remove(SelectedItems[ii]);
                    SelectedItems.RemoveAt(ii);
                }
            }
            else
            {
                // 最後項目削除
                Items.RemoveAt(Items.Count - 1);
            }
        }
    }
}
