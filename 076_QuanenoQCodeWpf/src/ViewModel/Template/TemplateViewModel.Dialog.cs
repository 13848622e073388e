/*
 * Drives a template dialog: a tree of IC series and their chip templates, plus project, client and
 * target directory fields, and an OK action. The series list is static and is built by the first
 * instance constructed; later instances reuse it. Selecting a node in the tree updates Series,
 * CurrentItem, Collecition and CurrentCtrl, the single control shown beside the tree. CurrentChip
 * lets callers select a chip by its id instead. OK creates the target directory and closes the
 * window with a true result only if the directory then exists.
 */
using Antlr4.Runtime.Tree;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Wpf.ViewModel.Option;
using Quaneno.QCode.Wpf.ViewModel.Option.ICBody;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Quaneno.QCode.Wpf.View.Option.ICBody;
using Quaneno.QCode.Wpf.Service.Template;
using Quaneno.QCode.Core.Service;
using Quaneno.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Template
{
    class TemplateViewModel : ViewModelBase
    {
        #region ItemSource

        /// <summary>
        /// Static, so every TemplateViewModel shares the same series and the same expanded or
        /// selected state in them.
        /// </summary>
        public static ObservableCollection<SeriesModel> ItemSource { get; set; }

        /// <summary>
        /// Every assignment in this class puts exactly one control in a new list; a new list is
        /// needed because the setter compares references and would not notify for a reused list.
        /// </summary>
        List<UserControl> _CurrentCtrl;
        public List<UserControl> CurrentCtrl
        {
            get
            {
                return _CurrentCtrl;
            }
            set
            {
                if (_CurrentCtrl != value)
                {
                    _CurrentCtrl = value;
                    RaisePropertyChanged(nameof(CurrentCtrl));
                }
            }
        }

        /// <summary>
        /// The chip templates of the series that owns the current chip, taken from
        /// Owner.Collecition.
        /// </summary>
        IList<ChipTemplateModel> _Collecition;
        public IList<ChipTemplateModel> Collecition
        {
            get
            {
                return _Collecition;
            }
            set
            {
                if (_Collecition != value)
                {
                    _Collecition = value;
                    RaisePropertyChanged(nameof(Collecition));
                }
            }
        }

        ChipTemplateModel _CurrentItem;
        public ChipTemplateModel CurrentItem
        {
            get
            {
                return _CurrentItem;
            }
            set
            {
                // The value must be non-null, because its Owner and IsSelected are touched; this
                // expands the owning series and marks the chip selected so the tree reflects it.
                if (_CurrentItem != value)
                {
                    _CurrentItem = value;
                    _CurrentItem.Owner.IsExpanded = true;
                    _CurrentItem.IsSelected = true;
                    RaisePropertyChanged(nameof(CurrentItem));
                }
            }
        }

        public MaskRomId CurrentChip
        {
            get
            {
                // MaskRomId.None stands for "nothing selected".
                if (CurrentItem != null)
                {
                    return CurrentItem.Chip.ID;
                }
                return MaskRomId.None;
            }

            set
            {
                // A linear scan in ItemSource order, where the first series whose Contains finds
                // the id wins. If no series matches, nothing changes. Unlike
                // SelectedItemChangedCommand, this path leaves Series as it was.
                foreach (SeriesModel item in ItemSource)
                {
                    ChipTemplateModel chip = null;
                    if (item.Contains(value, out chip))
                    {
                        CurrentItem = chip;
                        Collecition = chip.Owner.Collecition;
                        this.CurrentCtrl = new List<UserControl> { chip.Ctrl };
                        chip.Owner.IsExpanded = true;
                        chip.IsSelected = true;
                        break;
                    }
                }
            }
        }

        string _Project = string.Empty;
        public string Project
        {
            get
            {
                return this._Project;
            }
            set
            {
                if (this._Project != value)
                {
                    this._Project = value;
                    this.RaisePropertyChanged(nameof(this.Project));
                }
            }
        }

        string _Client;
        public string Client
        {
            get
            {
                return this._Client;
            }
            set
            {
                if (this._Client != value)
                {
                    this._Client = value;
                    this.RaisePropertyChanged(nameof(this.Client));
                }
            }
        }

        string _Location;
        public string Location
        {
            get
            {
                return _Location;
            }
            set
            {
                if (_Location != value)
                {
                    _Location = value;
                    this.RaisePropertyChanged(nameof(this.Location));
                }
            }
        }


        /// <summary>
        /// The series node last chosen in the tree, either directly or as the owner of a chosen
        /// chip. MouseDoubleClickCommand searches it, and it is null until the first selection.
        /// </summary>
        SeriesModel Series { get; set; } = null;

        ICommand _SelectedItemChangedCommand;
        public ICommand SelectedItemChangedCommand
        {
            get
            {
                return _SelectedItemChangedCommand
                    ?? (_SelectedItemChangedCommand = new RelayCommand<RoutedPropertyChangedEventArgs<object>>(e =>
                    {
                        // NewValue is the newly selected tree node, either a chip template or a
                        // whole series.
                        if (e.NewValue is ChipTemplateModel chip)
                        {
                            Series = chip.Owner;
                            this.CurrentItem = chip;
                            Collecition = chip.Owner.Collecition;
                            this.CurrentCtrl = new List<UserControl> { chip.Ctrl };
                        }
                        else if (e.NewValue is SeriesModel series)
                        {
                            Series = series;
                            CurrentCtrl = new List<UserControl> { series.Ctrl };
                            // When a series node is shown, its chip list is pointed at the current
                            // chip if it contains it, so the highlight carries over from the last
                            // chip chosen.
                            if (series.Ctrl.DataContext is ChipList ctrl && this.CurrentItem != null && ctrl.Contains(this.CurrentItem.Chip.ID))
                            {
                                ctrl.CurrentChip = CurrentItem.Chip.ID;
                            }
                        }
                    }));
            }
        }

        ICommand _BrowserCommand;
        public ICommand BrowserCommand
        {
            get
            {
                return _BrowserCommand
                    ?? (_BrowserCommand = new RelayCommand(() =>
                    {
                        // Same folder-picking pattern as elsewhere: the dialog opens at Location
                        // and leaves it unchanged on cancel.
                        using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog { ShowNewFolderButton = true, SelectedPath = Location })
                        {
                            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                Location = dialog.SelectedPath;
                            }
                        }
                    }));
            }
        }
        ICommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                // Can execute only when Location, Project and Client are all non-blank; the window
                // argument plays no part in that check.
                return _OKCommand
                    ?? (_OKCommand = new RelayCommand<Window>(w =>
                    {
                        try
                        {
                            // CreateDirectory builds every missing level of the path and does
                            // nothing if it already exists. The following Exists check confirms
                            // the result before the dialog is closed.
                            Directory.CreateDirectory(Location);
                            if (Directory.Exists(Location))
                            {
                                // Setting DialogResult on a window shown with ShowDialog closes
                                // it, and ShowDialog returns true to the caller.
                                w.DialogResult = true;
                            }
                            else
                            {
                                // If the directory still does not exist, the numbered message from
                                // MessageService is shown instead and the window stays open.
                                MessageService.Show(130);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions, such as an invalid path or denied access, are shown with
                            // their text over the main window, and the dialog stays open.
                            MessageService.ShowDialog(ex.Message, MessageBoxButton.OK, MessageBoxImage.Error, System.Windows.Application.Current.MainWindow);
                        }
                    }, w => !string.IsNullOrWhiteSpace(Location) && !string.IsNullOrWhiteSpace(Project) && !string.IsNullOrWhiteSpace(Client)));
            }
        }

        ICommand _MouseDoubleClickCommand;
        public ICommand MouseDoubleClickCommand
        {
            get
            {
                return _MouseDoubleClickCommand
                    ?? (_MouseDoubleClickCommand = new RelayCommand<Window>(w =>
                    {
                        // This expects CurrentCtrl to hold at least one control. A series view
                        // with a chip list turns a double-click into selecting the highlighted
                        // chip in the tree. Any other view treats it as OK.
                        if (CurrentCtrl[0].DataContext is ChipList view)
                        {
                            ChipTemplateModel chip=null;
                            // The null-conditional call with ?? false treats a missing Series as
                            // no match, so nothing is selected.
                            if(Series?.Contains(view.CurrentChip, out chip)??false)
                            {
                                chip.Owner.IsExpanded = true;
                                chip.IsSelected = true;
                            }
                        }
                        else if (this.OKCommand?.CanExecute(w) ?? false)
                        {
                            // This goes through CanExecute first, so a double-click with blank
                            // fields does nothing rather than running OK.
                            this.OKCommand.Execute(w);
                        }
                    }));
            }
        }

        #endregion

        //==================================================================================================================================
        public TemplateViewModel(ChipService chips, TemplateService templates)
        {
            // Only the first instance builds the list; later instances ignore their chips and
            // templates arguments.
            if (ItemSource == null)
            {
                // Eight series in fixed order. Each pairs a series view model with its grid
                // control, both cached in ICBodyViewModel statics and created only when absent, so
                // the same instances are shared with other users of those statics. NY5 and NY5Q
                // each get their own NY5GridControl, and VALRATRA uses NY7Series with
                // NY7GridControl.
                ItemSource = new ObservableCollection<SeriesModel>
                {
                    new SeriesModel(ICBodyViewModel.NY4 ?? (ICBodyViewModel.NY4 = new Option.ICBody.NY4Series(chips)),
                    ICBodyViewModel.Grid_NY4 ?? (ICBodyViewModel.Grid_NY4 = new NY4GridControl { DataContext = ICBodyViewModel.NY4 }),templates),

                    new SeriesModel(ICBodyViewModel.NY5 ?? (ICBodyViewModel.NY5 = new Option.ICBody.NY5Series(chips)),
                    ICBodyViewModel.Grid_NY5 ?? (ICBodyViewModel.Grid_NY5 = new NY5GridControl { DataContext = ICBodyViewModel.NY5 }),templates),

                    new SeriesModel(ICBodyViewModel.NY5Q ?? (ICBodyViewModel.NY5Q = new Option.ICBody.NY5QSeries(chips)),
                    ICBodyViewModel.Grid_NY5Q ?? (ICBodyViewModel.Grid_NY5Q = new NY5GridControl { DataContext =ICBodyViewModel.NY5Q }),templates),

                    new SeriesModel(ICBodyViewModel.NY6 ?? (ICBodyViewModel.NY6 = new Option.ICBody.NY6Series(chips)),
                    ICBodyViewModel.Grid_NY6 ?? (ICBodyViewModel.Grid_NY6 = new NY6GridControl { DataContext = ICBodyViewModel.NY6 }),templates),

                    new SeriesModel(ICBodyViewModel.VALRATRA ?? (ICBodyViewModel.VALRATRA = new Option.ICBody.NY7Series(chips)),
                    ICBodyViewModel.Grid_VALRATRA ?? (ICBodyViewModel.Grid_VALRATRA = new NY7GridControl { DataContext = ICBodyViewModel.VALRATRA }),templates),

                    new SeriesModel(ICBodyViewModel.NY9T ?? (ICBodyViewModel.NY9T = new Option.ICBody.NY9TSeries(chips)),
                    ICBodyViewModel.Grid_NY9T ?? (ICBodyViewModel.Grid_NY9T = new NY9TGridControl { DataContext = ICBodyViewModel.NY9T }),templates),

                    new SeriesModel(ICBodyViewModel.NX1 ?? (ICBodyViewModel.NX1 = new Option.ICBody.NX1Series(chips)),
                    ICBodyViewModel.Grid_NX1 ?? (ICBodyViewModel.Grid_NX1 = new NX1GridControl { DataContext = ICBodyViewModel.NX1 }),templates),

                    new SeriesModel(ICBodyViewModel.NX1EF ?? (ICBodyViewModel.NX1EF = new Option.ICBody.NX1EFSeries(chips)),
                    ICBodyViewModel.Grid_NX1EF ?? (ICBodyViewModel.Grid_NX1EF = new NX1EFGridControl { DataContext = ICBodyViewModel.NX1EF }),templates)
                };


            }
        }

        
    }
}
