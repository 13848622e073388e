/*
 * Builds a two-level navigation bar from an XML item list chosen by the current chip's ListBar
 * template. Each entry becomes a ListBarItem with a command created by type name, an image path
 * and shared gradient brushes. Selection is exclusive among siblings: Click deselects every other
 * item in the same owner list and selects its own item. Selecting a top-level section publishes
 * that section's Items as SubItems. Chip changes are marshalled to the UI thread, and the bar is
 * rebuilt only when the template name changes.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace Quaneno.QCode.Wpf.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Core.Service;
    using Quaneno.QCode.Wpf.Model;
    using Quaneno.QCode.Wpf.Service;
    using System.Windows;
    using System.Windows.Input;

    public class ListBarItem : ViewModelBase
    {
        public List<ListBarItem> Items { get; } = new List<ListBarItem>();

        /// <summary>
        /// owner is the sibling list whose other members Click deselects; CreateListBarItem adds
        /// the item to that list only after constructing it.
        /// </summary>
        public ListBarItem(IList<ListBarItem> owner)
        {
            Owner = owner;
        }

        public IList<ListBarItem> Owner { get; }

        private string _Text = "Text";

        public string Text
        {
            get { return _Text; }
            set
            {
                if (_Text != value)
                {
                    _Text = value;
                    RaisePropertyChanged("Text");
                }
            }
        }

        private ICommand _Command;

        public ICommand Command
        {
            get { return _Command; }
            set
            {
                if (_Command != value)
                {
                    _Command = value;
                    RaisePropertyChanged("Command");
                }
            }
        }

        private string _Image = string.Empty;

        public string Image
        {
            get { return _Image; }
            set
            {
                if (_Image != value)
                {
                    _Image = value;
                    RaisePropertyChanged("Image");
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

                    // Selection swaps Background between the two brushes, so both must be set;
                    // otherwise Background becomes null.
                    if (value)
                        this.Background = this.SelectedBrush;
                    else
                        this.Background = this.BackgroundBrush;
                }
            }
        }

        public Brush BackgroundBrush { get; set; }

        public Brush SelectedBrush { get; set; }

        private Brush _Background;

        public Brush Background
        {
            get { return _Background; }
            set
            {
                if (_Background != value)
                {
                    _Background = value;
                    RaisePropertyChanged("Background");
                }
            }
        }

        public override string ToString()
        {
            return this.Text;
        }

        private ICommand _ClickCommand;

        public ICommand ClickCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                return _ClickCommand ?? (_ClickCommand = new RelayCommand<RoutedEventArgs>(this.Click));
            }
        }

        private void Click(RoutedEventArgs e)
        {
            // Every sibling other than this one is cleared before this one is selected. Because
            // the setters raise only on change, clicking the already selected item raises no
            // notifications.
            foreach (var item in this.Owner)
                if (item != this)
                    item.IsSelected = false;

            this.IsSelected = true;
        }
    }

    public class ListBarViewModel : ViewModelBase
    {
        public ListBarViewModel(DataService data, CommandService command, ChipService chips)
        {
            this.Data = data;
            this.Command = command;
            this.Chips = chips;

            CodeBodySpecTree.CurrentChipChanged += CurrentChipChanged;
        }

        private ChipService Chips { get; }

        private string Template { get; set; } = string.Empty;

        private DataService Data { get; }

        private CommandService Command { get; }

        private void CurrentChipChanged(ChipBody e)
        {
            // Off the UI thread, Invoke re-runs this method synchronously on the dispatcher, so
            // the caller blocks until any rebuild finishes.
            if (Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                // An unchanged template name skips the rebuild, which keeps the current sections
                // and selection.
                if (this.Template != e.Template.ListBar)
                {
                    this.Template = e.Template.ListBar;

                    // The template name becomes the XML resource file name; for example, template
                    // "A" loads ".../ListBar/Resource/A.xml".
                    this.Update(ListBarFactory.GetItemInfo("pack://application:,,,/Quaneno;component/076_QuanenoQCodeWpf/src/ViewModel/ListBar/Resource/" + this.Template + ".xml"));
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.CurrentChipChanged(e);
                });
            }
        }

        private void Update(IList<ListItemInfo> list)
        {
            // Each rebuild uses a new collection, which also becomes the Owner of the top-level
            // items, so sibling deselection stays within this build.
            var collection = new ObservableCollection<ListBarItem>();

            foreach (var info in list)
            {
                var item = this.CreateListBarItem(collection, info);

                if (item != null)
                {
                    // The handler is attached before the first item is selected below, so that
                    // selection already sets SubItems to the first section's children.
                    item.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == "IsSelected" && item.IsSelected)
                        {
                            this.SubItems = item.Items;
                        }
                    };
                    collection.Add(item);
                }
            }
            // The list must yield at least one item; indexing an empty collection throws
            // ArgumentOutOfRangeException.
            collection[0].IsSelected = true;
            this.Sections = collection;
        }

        private ListBarItem CreateListBarItem(IList<ListBarItem> owner, ListItemInfo info)
        {
            // The command type name is formed by prefixing info.Command with the command
            // namespace, and it is created with the shared data and chip services.
            var cmd = this.Command.Create("Quaneno.QCode.Wpf.Command." + info.Command, this.Data, this.Chips);

            var item = new ListBarItem(owner)
            {
                Text = info.Text,
                Command = cmd,
                Image = "/Quaneno.QCode.Wpf;component/Resource/Image/ListBar/" + info.Image,
                Background = this.BackgroundBrush,
                BackgroundBrush = this.BackgroundBrush,
                SelectedBrush = this.SelectedBrush
            };

            // Recursion follows the XML nesting. Children get item.Items as their owner, so their
            // selection is exclusive only among siblings at the same level.
            foreach (var si in info.Items)
            {
                var sitem = this.CreateListBarItem(item.Items, si);

                if (sitem != null)
                    item.Items.Add(sitem);
            }
            return item;
        }

        private ObservableCollection<ListBarItem> _Sections;

        public ObservableCollection<ListBarItem> Sections
        {
            get { return _Sections; }
            set
            {
                if (_Sections != value)
                {
                    _Sections = value;
                    RaisePropertyChanged("Sections");
                }
            }
        }

        private List<ListBarItem> _SubItems;

        public List<ListBarItem> SubItems
        {
            get { return _SubItems; }
            set
            {
                if (_SubItems != value)
                {
                    _SubItems = value;
                    RaisePropertyChanged("SubItems");
                }
            }
        }

        private Brush _BackgroundBrush;

        /// <summary>
        /// Created on first access and then shared by every item, giving a vertical gradient from
        /// light gray through white to gray.
        /// </summary>
        public Brush BackgroundBrush
        {
            get
            {
                if (_BackgroundBrush == null)
                {
                    var brush = new LinearGradientBrush()
                    {
                        StartPoint = new Point(0.5, 0),
                        EndPoint = new Point(0.5, 1),
                    };
                    brush.GradientStops.Add(new GradientStop(Colors.LightGray, 0));
                    brush.GradientStops.Add(new GradientStop(Colors.White, 0.4));
                    brush.GradientStops.Add(new GradientStop(Colors.LightGray, 0.7));
                    brush.GradientStops.Add(new GradientStop(Colors.Gray, 1));
                    _BackgroundBrush = brush;
                }
                return _BackgroundBrush;
            }
        }

        private Brush _SelectedBrush;

        public Brush SelectedBrush
        {
            get
            {
                // Same lazy, shared creation as BackgroundBrush, with an
                // orange-to-pale-yellow-to-orange vertical gradient used for selected items.
                if (_SelectedBrush == null)
                {
                    var brush = new LinearGradientBrush()
                    {
                        StartPoint = new Point(0.5, 0),
                        EndPoint = new Point(0.5, 1)
                    };
                    brush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#F88F2C"), 0));
                    brush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FDF1B0"), 0.4));
                    brush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#F88F2C"), 1));
                    _SelectedBrush = brush;
                }
                return _SelectedBrush;
            }
        }

        /// <summary>
        /// Starts true.
        /// </summary>
        private bool _SubItemVisible = true;

        public bool SubItemVisible
        {
            get { return _SubItemVisible; }
            set
            {
                if (_SubItemVisible != value)
                {
                    _SubItemVisible = value;
                    RaisePropertyChanged("SubItemVisible");
                }
            }
        }
    }
}
