/*
 * A toolbar button made of an image button and a drop-down button. Both take a focus color on
 * hover or while the drop-down menu is open, and lose it when the pointer leaves or the menu
 * closes. The ContextMenuItem collection sets Show, which is Collapsed when empty and Visible
 * otherwise, and each Show change sets ShowGridSplitter. The constructor gives each instance its
 * own collection and creates a ToolStripDropDown command tied to it.
 */
namespace Quaneno.QTone.Gui
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Collections.Specialized;

    using Quaneno.QTone.Core;
    using Quaneno.QTone.Factory;

    /// <summary>
    /// Interaction logic for ToolBarBotton.xaml
    /// </summary>
    public partial class ToolBarButton
    {
        /// <summary>
        /// Parsed once per instance. SetFocusColor builds new brushes from it on every call.
        /// </summary>
        readonly Color _focusColor = GuiFactory.StringToColor("#FFC1D2EE");

        public static DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ToolBarButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Set only from the item collection's count. The change callback passes the result on to
        /// ShowGridSplitter.
        /// </summary>
        private static readonly DependencyProperty ShowProperty =
            DependencyProperty.Register("Show",
                                        typeof(Visibility), typeof(ToolBarButton),
                                        new PropertyMetadata(Visibility.Collapsed, ShowPropertyChanged));
        private static readonly DependencyProperty ShowGridSplitterProperty =
            DependencyProperty.Register("ShowGridSplitter",
                                        typeof(Visibility), typeof(ToolBarButton),
                                        new PropertyMetadata(Visibility.Hidden));
        /// <summary>
        /// Registered under the name "ContextMenuItem". The default collection is created once in
        /// the metadata, so the constructor gives each button its own instance.
        /// </summary>
        public static DependencyProperty ContextMenuItemsSplitterProperty =
            DependencyProperty.Register("ContextMenuItem",
                                        typeof(ObservableCollection<ContextMenuItem>), typeof(ToolBarButton),
                                        new PropertyMetadata(new ObservableCollection<ContextMenuItem>(), ContextMenuItemsPropertyChanged));

        public static DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(ToolBarButton), new PropertyMetadata(null));

        public static DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ToolBarButton), new PropertyMetadata(null));

        public static DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ToolBarButton), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(ToolBarButton), new PropertyMetadata(null));


        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private Visibility Show
        {
            get { return (Visibility)GetValue(ShowProperty); }
            set { SetValue(ShowProperty, value); }
        }

        private static void ShowPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj == null) return;
            // Collapsed maps to Collapsed, and every other value, Visible included, maps to
            // Hidden.
            switch ((Visibility)args.NewValue)
            {
                case Visibility.Visible:
                    obj.SetValue(ShowGridSplitterProperty, Visibility.Hidden);
                    break;
                case Visibility.Hidden:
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
            get { return (Visibility)GetValue(ShowProperty); }
        }

        /// <summary>
        /// Runs only when the whole collection is replaced. Adds and removes are tracked by the
        /// handler moved here from the old collection to the new one.
        /// </summary>
        private static void ContextMenuItemsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj == null) return;
            var button = (ToolBarButton)obj;
            var old = args.OldValue as ObservableCollection<ContextMenuItem>;
            // Unhooks the old collection so that its later changes no longer update this button.
            if (old != null) old.CollectionChanged -= button.ContextMenuItem_CollectionChanged;
            var item = (ObservableCollection<ContextMenuItem>)args.NewValue;
            item.CollectionChanged += button.ContextMenuItem_CollectionChanged;
            // The Show value starts from the new collection's count.
            obj.SetValue(ShowProperty, item.Count == 0 ? Visibility.Collapsed : Visibility.Visible);
        }

        private void ContextMenuItem_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reads the collection through the property, so the current one is counted after any
            // replacement.
            SetValue(ShowProperty, ContextMenuItem.Count == 0 ? Visibility.Collapsed : Visibility.Visible);
        }

        public ObservableCollection<ContextMenuItem> ContextMenuItem
        {
            get { return (ObservableCollection<ContextMenuItem>)GetValue(ContextMenuItemsSplitterProperty); }
            set { SetValue(ContextMenuItemsSplitterProperty, value); }
        }

        public ToolBarButton()
        {
            InitializeComponent();
            // Leaves a value set while loading this control's XAML in place. Assigning a new
            // collection runs ContextMenuItemsPropertyChanged, which subscribes to it and sets
            // Show to Collapsed. The metadata default is never subscribed, because the callback
            // runs only on a change.
            if (ReadLocalValue(ContextMenuItemsSplitterProperty) == DependencyProperty.UnsetValue)
                ContextMenuItem = new ObservableCollection<ContextMenuItem>();
            // The drop-down command is created with a reference to this button.
            ToolStripDropDown = new Command.ToolStripDropDownCommand(this);
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            SetFocusColor();
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            ClearFocusColor();
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Re-applies the highlight on movement, so it returns when the pointer is still over
            // the button after the menu's closing has cleared it.
            SetFocusColor();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Keeps the drop-down part as tall as the image button on every render.
            DropDownButton.Height = ImageButton.ActualHeight;
            base.OnRender(drawingContext);
        }

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public ICommand ToolStripDropDown { get; private set; }

        internal void ShowDropDownMenuItem()
        {
            // Opens the image button's context menu directly below it.
            ImageButton.ContextMenu.IsEnabled = true;
            ImageButton.ContextMenu.PlacementTarget = ImageButton;
            ImageButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            ImageButton.ContextMenu.IsOpen = true;
            // Keeps the highlight while the menu is open. ContextMenuOnClosed removes it.
            SetFocusColor();
        }

        void ContextMenuOnClosed(object sender, RoutedEventArgs e)
        {
            ClearFocusColor();
        }

        private void SetFocusColor()
        {
            ImageButton.Background = new SolidColorBrush(_focusColor);
            DropDownButton.Background = new SolidColorBrush(_focusColor);
        }

        private void ClearFocusColor()
        {
            // A null background removes the highlight from both parts.
            ImageButton.Background = null;
            DropDownButton.Background = null;
        }
    }
}
