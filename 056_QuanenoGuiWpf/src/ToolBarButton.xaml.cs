/*
 * A toolbar button whose image button and drop-down button share a hover highlight and whose
 * optional context menu is listed in the ContextMenuItem collection. Assigning or editing that
 * collection sets the private Show property to Visible for any items and Collapsed for none, and
 * Show's callback derives ShowGridSplitter from it. The ToolStripDropDown command calls
 * ShowDropDownMenuItem, which opens ImageButton's context menu below it and sets the highlight,
 * and ContextMenuOnClosed clears it.
 */
namespace Quaneno.Gui.Wpf
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using Quaneno.Gui.Wpf.Core;

    /// <summary>
    /// ToolBarButton.xaml 的互動邏輯
    /// </summary>
    public partial class ToolBarButton : UserControl
    {
        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }


        public static DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ToolBarButton), new PropertyMetadata(string.Empty));


        /// <summary>
        /// Starts Collapsed, matching an empty item list, and is written through SetValue only by
        /// the two collection handlers.
        /// </summary>
        private Visibility Show
        {
            get { return (Visibility) GetValue(ShowProperty); }
            set { SetValue(ShowProperty, value); }
        }


        private static DependencyProperty ShowProperty =
            DependencyProperty.Register("Show", typeof(Visibility), typeof(ToolBarButton), new PropertyMetadata(Visibility.Collapsed, ShowPropertyChanged));

        /// <summary>
        /// Maps Show to ShowGridSplitter: Visible gives Hidden, Collapsed gives Collapsed, and
        /// Hidden, the only other value, also gives Hidden, so this code never makes the splitter
        /// Visible.
        /// </summary>
        private static void ShowPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj == null)
                return;

            switch ((Visibility) args.NewValue)
            {
                case Visibility.Visible:
                    obj.SetValue(ShowGridSplitterProperty, Visibility.Hidden);
                    break;
                case Visibility.Collapsed:
                    obj.SetValue(ShowGridSplitterProperty, Visibility.Collapsed);
                    break;
                default:
                    obj.SetValue(ShowGridSplitterProperty, Visibility.Hidden);
                    break;
            }
        }

        private Visibility ShowGridSplitter
        {
            get { return (Visibility) GetValue(ShowProperty); }
        }


        /// <summary>
        /// The constructor's empty list leaves Show at its Collapsed default, so no callback runs
        /// and this stays Hidden until an item arrives; removing the last item then turns it
        /// Collapsed.
        /// </summary>
        private static DependencyProperty ShowGridSplitterProperty =
            DependencyProperty.Register("ShowGridSplitter", typeof(Visibility), typeof(ToolBarButton), new PropertyMetadata(Visibility.Hidden));


        /// <summary>
        /// Registered under the name "ContextMenuItem" to match the CLR property; the metadata's
        /// default collection is one instance shared by every button, and the constructor's
        /// assignment gives each button its own.
        /// </summary>
        public static DependencyProperty ContextMenuItemsSplitterProperty =
            DependencyProperty.Register("ContextMenuItem", typeof(ObservableCollection<ContextMenuItem>), typeof(ToolBarButton),
                new PropertyMetadata(new ObservableCollection<ContextMenuItem>(), ContextMenuItemsPropertyChanged));


        public ObservableCollection<ContextMenuItem> ContextMenuItem
        {
            get { return (ObservableCollection<ContextMenuItem>) GetValue(ContextMenuItemsSplitterProperty); }
            set { SetValue(ContextMenuItemsSplitterProperty, value); }
        }


        /// <summary>
        /// Runs whenever a different collection instance is assigned and sets Show from its count,
        /// so an assigned list with two items makes Show Visible and an empty one Collapsed.
        /// </summary>
        private static void ContextMenuItemsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var contextMenuItems = (ObservableCollection<ContextMenuItem>) args.NewValue;
            obj?.SetValue(ShowProperty, contextMenuItems.Count == 0 ? Visibility.Collapsed : Visibility.Visible);

            // The callback runs only when the instance changes, so the handler is on the old
            // collection and not yet on the new one.
            var button   = obj as ToolBarButton;
            var oldItems = args.OldValue as ObservableCollection<ContextMenuItem>;
            if (button != null)
            {
                if (oldItems != null)
                    oldItems.CollectionChanged -= button.ContextMenuItem_CollectionChanged;
                contextMenuItems.CollectionChanged += button.ContextMenuItem_CollectionChanged;
            }
        }


        public ToolBarButton()
        {
            this.InitializeComponent();

            // Assigning a new collection raises the property-changed callback, which collapses the
            // drop-down for zero items and attaches the handler that watches its adds and removes.
            ContextMenuItem                   =  new ObservableCollection<ContextMenuItem>();
            // Created once per button and holding a reference back to it, so executing it opens
            // this button's menu.
            ToolStripDropDown                 =  new ToolStripDropDownCommand(this);
        }


        /// <summary>
        /// Highlight for both halves of the button, parsed once per instance from a hex color
        /// string.
        /// </summary>
        private readonly System.Windows.Media.Color _focusColor = GuiFactory.StringToColor("#FFC1D2EE");


        /// <summary>
        /// Enter and move both set the highlight; move puts it back after something cleared it,
        /// such as the menu closing while the pointer stays over the button, and leave clears it.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            SetFocusColor();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            ClearFocusColor();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetFocusColor();
        }

        /// <summary>
        /// Matches the drop-down button's height to the image button's rendered height before each
        /// render so both halves line up; ActualHeight is zero before the first layout pass.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            DropDownButton.Height = ImageButton.ActualHeight;
            base.OnRender(drawingContext);
        }

        public ImageSource Source
        {
            get { return (ImageSource) GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }


        public static DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(ToolBarButton), new PropertyMetadata(null));


        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }


        public static DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ToolBarButton), new PropertyMetadata(null));


        public ICommand ToolStripDropDown { get; private set; }


        /// <summary>
        /// Always executable; Execute ignores its parameter and forwards to the owning button, and
        /// CanExecuteChanged subscribers are attached to CommandManager.RequerySuggested.
        /// </summary>
        internal class ToolStripDropDownCommand : ICommand
        {
            public ToolStripDropDownCommand(ToolBarButton obj)
            {
                _toolBarButton = obj;
            }


            private readonly ToolBarButton _toolBarButton;


            public void Execute(object parameter)
            {
                _toolBarButton.ShowDropDownMenuItem();
            }


            public bool CanExecute(object parameter)
            {
                return true;
            }


            public event EventHandler CanExecuteChanged
            {
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }
        }


        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }


        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(ToolBarButton), new PropertyMetadata(null));


        public object CommandParameter
        {
            get { return (object) GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }


        public static DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ToolBarButton), new PropertyMetadata(null));


        /// <summary>
        /// Enables the image button's context menu and anchors it below that button before setting
        /// IsOpen, so it opens at that position; with no context menu only the highlight is set.
        /// </summary>
        internal void ShowDropDownMenuItem()
        {
            if (ImageButton.ContextMenu != null)
            {
                ImageButton.ContextMenu.IsEnabled = true;
                ImageButton.ContextMenu.PlacementTarget = ImageButton;
                ImageButton.ContextMenu.Placement = PlacementMode.Bottom;
                ImageButton.ContextMenu.IsOpen = true;
            }

            SetFocusColor();
        }

        /// <summary>
        /// Undoes the highlight that ShowDropDownMenuItem set when the menu opened.
        /// </summary>
        private void ContextMenuOnClosed(object sender, RoutedEventArgs e)
        {
            ClearFocusColor();
        }

        private void SetFocusColor()
        {
            ImageButton.Background   = new SolidColorBrush(_focusColor);
            DropDownButton.Background = new SolidColorBrush(_focusColor);
        }

        private void ClearFocusColor()
        {
            ImageButton.Background   = null;
            DropDownButton.Background = null;
        }

        /// <summary>
        /// Keeps Show in step with adds, removes and clears on the current collection, so removing
        /// the last item collapses it.
        /// </summary>
        private void ContextMenuItem_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetValue(ShowProperty, ContextMenuItem.Count == 0 ? Visibility.Collapsed : Visibility.Visible);
        }
    }
}
