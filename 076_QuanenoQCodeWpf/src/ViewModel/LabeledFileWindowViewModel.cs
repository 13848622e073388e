/*
 * Backs a dialog that keeps a list of labeled files. The user adds files through an open-file
 * dialog, and each new file gets the first free label made from DefaultLabelPrefix plus a counter.
 * The user can delete selected entries, launch a tool on the first selected file, or confirm with
 * OK once every item reports Valid. Add sets each model's Owner to this view model, so items can
 * reach back to it. InvokeTool picks the tool that is launched, and it also drives
 * VisibledInvokeTool and ToolTip.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows.Input;

using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.ViewModel.LabeledFile;

namespace Quaneno.QCode.Wpf.ViewModel
{
    public class LabeledFileWindowViewModel : GalaSoft.MvvmLight.ViewModelBase
    {

        private string  _Title = "Q-Code";
        public string   Title
        {
            get
            {
                return _Title;
            }
            set
            {
                if(_Title != value)
                {
                    _Title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        public ObservableCollection<FileModel>  Items { get; } = new ObservableCollection<FileModel>();
        public  string              InitialDirectory { get; set; } = string.Empty;
        public  string               DefaultLabelPrefix { get; set; }
        public  string               FileFilter { get; set; }
        /// <summary>
        /// Builds a new list on every read, so OnDeleteFile can remove items from Items while
        /// looping over this copy without changing the sequence it enumerates.
        /// </summary>
        public IList    SelectedItems
        {
            get
            {
                return new List<FileModel>(Items.Where(o => o.IsSelected));
            }
        }

        /// <summary>
        /// Compares FileName with the path ignoring case and returns the first match, or null;
        /// OnAddFile uses it to skip paths already listed.
        /// </summary>
        public  FileModel   FindItem(string path)
        {
            foreach(var item in Items)
            {
                if(string.Compare(item.FileName, path, true) == 0) { return item; }
            }

            return null;
        }

        /// <summary>
        /// Returns the first item whose IsSelected is set, or null. When several items are
        /// selected, the tool command acts only on the earliest one in list order.
        /// </summary>
        private FileModel SelectedItem
        {
            get
            {
                foreach(var item in Items)
                {
                    if(item.IsSelected) { return item; }
                }

                return null;
            }
        }

        public  void    Add(string label, string file)
        {
            Add(new FileModel() { Label = label, FileName = file});
        }
        
        /// <summary>
        /// Every entry, whether added by label and path or as a model, passes through here, so its
        /// Owner always points back to this view model.
        /// </summary>
        public  void    Add(FileModel model)
        {
            model.Owner = this;
            Items.Add(model);
        }

        /// <summary>
        /// The value -1 means no tool is chosen; VisibledInvokeTool compares against it.
        /// </summary>
        private ToolId  invokeTool = (ToolId)(-1);
        public  ToolId  InvokeTool
        {
            get
            {
                return invokeTool;
            }
            set
            {
                if(invokeTool != value)
                {
                    invokeTool = value;
                    // Only VisibledInvokeTool is notified here, so bindings on InvokeTool or
                    // ToolTip receive no change event from this setter.
                    RaisePropertyChanged("VisibledInvokeTool");
                }
            }
        }
        
        public  bool        VisibledInvokeTool
        {
            get
            {
                return InvokeTool != (ToolId)(-1);
            }
        }
        
        /// <summary>
        /// Reads the Description of the chosen ToolId through EnumEx.GetDescription; the same text
        /// fills the messages shown when the tool is missing or too old.
        /// </summary>
        public  string      ToolTip { get { return EnumEx.GetDescription(InvokeTool); } }

        private string  _Icon = string.Empty;
        public  string  Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                if(_Icon != value)
                {
                    _Icon = value;
                    RaisePropertyChanged("Icon");
                }
            }
        }
        
        private ICommand    _addFileCommand = null;
        public  ICommand    AddFileCommand
        {
            get
            {
                // Created on first read and then cached, so every binding shares one command
                // instance.
                return _addFileCommand ?? (_addFileCommand = new RelayCommand(OnAddFile));
            }
        }
        private void OnAddFile()
        {
            string[]    paths;
            // Multiselect allows several files to be picked at once, and the dialog opens in the
            // folder remembered from the last accepted pick.
            var info = new OpenFileInfo() { InitialDirectory = InitialDirectory, Filter = FileFilter, Multiselect = true };

            if(ShowDialogService.OpenFileDialog(info, out paths))
            {
                // Remembers the folder of the first chosen path so the next dialog starts there.
                InitialDirectory = Path.GetDirectoryName(paths[0]);

                foreach(var path in paths)
                {
                    // Paths already listed, compared without case, are skipped. Each new path is
                    // added already selected, and because GetLabel runs after the previous Add,
                    // successive files get successive labels, such as F2 and then F3.
                    if(FindItem(path) == null)
                    { Add(new FileModel() { Label = GetLabel(), FileName = path, IsSelected = true }); }
                }
                
                // Asks the subscribed view, if any, to scroll to the last item in the list, which
                // is the last file added whenever at least one new path was accepted.
                ScrollToView?.Invoke(Items[Items.Count - 1]);
            }
        }

        /// <summary>
        /// Tries the prefix followed by 0, 1, 2 and so on, and returns the first label that no
        /// existing label matches, ignoring case. For example, with prefix "F" and existing labels
        /// "F0" and "f1", the result is "F2". Each candidate is used as a regular expression
        /// anchored with ^ and $.
        /// </summary>
        private string  GetLabel()
        {
            string  label = null;
            uint    offset = 0;

            while(string.IsNullOrWhiteSpace(label))
            {
                label = DefaultLabelPrefix + offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if(Items.Any(o => Regex.IsMatch(o.Label, $"^{label}$", RegexOptions.IgnoreCase)))
                {
                    label = null;
                    offset++;
                }
            }

            return label;
        }
        
        public  event System.Action<FileModel>  ScrollToView;
        
        private ICommand    _deleteFileCommand = null;
        public  ICommand    DeleteFileCommand
        {
            get
            {
                // The command is enabled only while at least one item is selected.
                return _deleteFileCommand ?? (_deleteFileCommand = new RelayCommand(OnDeleteFile, () => { return SelectedItems.Count > 0; }));
            }
        }
        private void OnDeleteFile()
        {
            // With a selection, every selected item is removed; with none, the last item in the
            // list is removed instead.
            if(SelectedItems?.Count > 0)
            {
                foreach(FileModel item in SelectedItems) { Items.Remove(item); }
            }
            else
            { Items.RemoveAt(Items.Count - 1); }
        }
        
        private ICommand    _invokeToolCommand = null;
        public  ICommand    InvokeToolCommand
        {
            get
            {
                // The command is enabled only when a selected item exists and its IsMissingFile is
                // false; with no selection the comparison is false.
                return _invokeToolCommand ?? (_invokeToolCommand = new RelayCommand(OnInvokeTool, () => { return SelectedItem?.IsMissingFile == false; }));
            }
        }
        private void OnInvokeTool()
        {
            FileModel vm = SelectedItem;

            if(vm != null)
            {
                // Looks up the tool registered for InvokeTool. If the lookup returns null, message
                // M0050 is shown with the tool description and nothing else happens.
                IToolInfo   tool = ToolInfoManager.GetInfo(InvokeTool);

                if(tool == null)
                {
                    MessageService.Show("M0050", ToolTip);
                    return;
                }
                
                Invoke(tool, vm);
            }
        }
        private void    Invoke(IToolInfo tool, FileModel vm)
        {
            // Only tool id 11 is launched here; for any other id this method does nothing. The
            // tool's Version must not compare below (1, 70); otherwise message M0039 is shown and
            // the tool is not started.
            if(InvokeTool == (ToolId)11)
            {
                if(tool.Version.CompareTo(1, 70) < 0)
                {
                    MessageService.Show("M0039", ToolTip);
                    return;
                }

                // The selected file's path is the only parameter passed to the tool.
                tool.Invoke(new DefaultInvokeParameter(vm.FileName));
            }
        }
        
        private ICommand    _OKCommand = null;
        public  ICommand    OKCommand
        {
            get
            {
                // The window arrives as the command parameter. Setting DialogResult to true closes
                // a window that was shown with ShowDialog and reports acceptance to the caller.
                return _OKCommand ?? (_OKCommand = new RelayCommand<System.Windows.Window>((w) =>
                {
                    w.DialogResult = true;
                }, (w) =>
                {
                    // OK stays disabled while any item reports Valid as false; an empty list
                    // allows OK.
                    return Items.Any(o => o.Valid == false) == false;
                }));
            }
        }
    }
}
