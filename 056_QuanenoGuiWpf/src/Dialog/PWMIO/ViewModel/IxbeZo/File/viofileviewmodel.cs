/*
 * View model for the list of .vio action files. It holds FileModel rows, adds files picked in an
 * open-file dialog under generated unique labels, deletes selected rows and replaces a row's path
 * when its second column starts editing. It also passes the selected file to a tool callback.
 * Selection lives in each row's IsSelected flag, so the selection helpers rescan Items on every
 * call. ScrollToView and InvokeToolMethod are hooks set by whoever owns this view model.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;


namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File
{
    public class VioFileViewModel : ViewModelBase, IEnumerable<IFileModel>
    {
        /// <summary>
        /// Builds a fresh list on each call, so callers can remove the returned rows from Items
        /// while looping over it.
        /// </summary>
        private IList SelectedItems
        {
            get
            {
                List<FileModel> items = new List<FileModel>();

                foreach (FileModel item in Items)
                {
                    if (item.IsSelected)
                    {
                        items.Add(item);
                    }
                }

                return items;
            }
        }

        private object _SelectedObj;
        public object SelectedObj
        {
            get { return _SelectedObj; }
            set
            {
                if (_SelectedObj != value)
                {
                    _SelectedObj = value;
                    RaisePropertyChanged(nameof(SelectedObj));
                }
            }
        }

        /// <summary>
        /// Compares paths case-insensitively and returns the first match, or null if there is none.
        /// Used to keep the same file from being added twice.
        /// </summary>
        private IFileModel FindItem(string path)
        {
            foreach (FileModel l in Items)
            {
                if (string.Compare(l.FileName, path, true) == 0) return l;
            }
            return null;
        }

        /// <summary>
        /// First selected row in list order, or null. When any row is selected, this is the same
        /// row as SelectedItems[0].
        /// </summary>
        private IFileModel SelectedItem
        {
            get
            {
                foreach (FileModel l in Items)
                {
                    if (l.IsSelected) return l;
                }

                return null;
            }
        }

        public IFileModel this[int index]
        {
            get
            {
                try
                {
                    return Items[index];
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    Items[index] = value;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        IEnumerator<IFileModel> IEnumerable<IFileModel>.GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        /// <summary>
        /// Tries PIO0, PIO1, PIO2 and so on, returning the first name no row uses as its label.
        /// With rows labelled PIO0 and PIO2 it returns PIO1.
        /// </summary>
        private string GenerateLabel()
        {
            StringBuilder name = new StringBuilder();

            for (ushort i = 0; i <= ushort.MaxValue; ++i)
            {
                bool skip = false;

                name.Clear();
                name.Append($"PIO{i.ToString(System.Globalization.CultureInfo.InvariantCulture)}");

                //找一個沒用過的Label
                foreach (FileModel m in this.Items)
                {
                    if (m.Label == name.ToString())
                    {
                        skip = true;
                        break;
                    }
                }

                if (!skip) return name.ToString();
            }

            return null;
        }

        public ObservableCollection<IFileModel> Items { get; } = new ObservableCollection<IFileModel>();

        ICommand _addFileCommand;
        public ICommand AddFileCommand
        {
            // Created on first access and reused after that.
            get { return _addFileCommand ?? (_addFileCommand = new RelayCommand(OnAddFile)); }
        }
        void OnAddFile()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = FileFilter,
                Multiselect = true
            };

            // ShowDialog returns a nullable bool; only an explicit true means files were picked.
            if (dialog.ShowDialog() == true)
            {
                foreach (string name in dialog.FileNames)
                {
                    // Files already listed, matched by case-insensitive path, are skipped. Each
                    // new file gets its own generated label and is marked selected.
                    if (FindItem(name) == null)
                        Add(GenerateLabel(), name, true);
                }

                // Raised once after the whole batch, not once per file.
                this.ScrollToView?.Invoke();
            }
        }

        internal event System.Action ScrollToView;

        /// <summary>
        /// Label goes through FileModel's trimming and validation, and FileName triggers the
        /// existence check. A selected row becomes SelectedObj, so after a batch SelectedObj holds
        /// the last row added.
        /// </summary>
        public void Add(string label, string file, bool isSelected = false)
        {
            FileModel newItem = new FileModel
            {
                Label = label,
                FileName = file,
                IsSelected = isSelected
            };

            Items.Add(newItem);

            if (isSelected)
                SelectedObj = newItem;
        }

        ICommand _deleteFileCommand;
        /// <summary>
        /// Enabled only while at least one row is selected; each check rescans Items.
        /// </summary>
        public ICommand DeleteFileCommand
        {
            get
            {
                return _deleteFileCommand ??
                (_deleteFileCommand = new RelayCommand(OnDeleteFile,
                                                       () => { return SelectedItems.Count > 0; }));
            }
        }
        private void OnDeleteFile()
        {
            // Loops over the snapshot from SelectedItems, so removing rows from Items doesn't
            // disturb the iteration.
            foreach (FileModel item in SelectedItems)
            {
                Items.Remove(item);
            }
        }

        ICommand _invokeToolCommand;
        public ICommand InvokeToolCommand
        {
            get
            {
                return _invokeToolCommand ??
                    (_invokeToolCommand = new RelayCommand(OnInvokeTool, CanInvokeTool));
            }
        }

        /// <summary>
        /// Requires a selected row whose file existed when its path was set.
        /// </summary>
        private bool CanInvokeTool()
        {
            var item = this.SelectedItem as FileModel;

            return item != null && !item.IsMissingFile;
        }
        private void OnInvokeTool()
        {
            // Passes the path of the first selected row, which is the row CanInvokeTool checked.
            this.InvokeToolMethod?.Invoke((this.SelectedItems[0] as FileModel).FileName);
        }

        public System.Action<string> InvokeToolMethod { get; set; }

        /// <summary>
        /// Standard dialog filter: display text, then a bar, then the pattern.
        /// </summary>
        static string FileFilter { get; } = "Action File(*.vio)|*.vio";

        ICommand _BeginningEditCommand;
        public ICommand BeginningEditCommand
        {
            get
            {
                return _BeginningEditCommand ?? (_BeginningEditCommand = new RelayCommand<DataGridBeginningEditEventArgs>(BeginningEdit));
            }
        }
        void BeginningEdit(DataGridBeginningEditEventArgs e)
        {
            // Only the column displayed second gets a file picker; edits in other columns are left
            // alone.
            if (e.Column.DisplayIndex == 1)
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog
                {
                    Filter = FileFilter,
                    Multiselect = false
                };

                // The pick is dropped if the user cancels or if the chosen file already belongs to
                // a row.
                if (dialog.ShowDialog() == true && FindItem(dialog.FileName) == null)
                {
                    // Uses the row being edited, falling back to the first selected row.
                    ((e.Row.Item as IFileModel) ?? SelectedItem).FileName = dialog.FileName;
                }
            }
        }

        ICommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK));
            }
        }
        /// <summary>
        /// Setting DialogResult on a window shown with ShowDialog closes the window and makes
        /// ShowDialog return true.
        /// </summary>
        void OK(Window w)
        {
            w.DialogResult = true;
        }
    }
}
