/*
 * Code-behind for a toolbar button made of ImageButton and DropDownButton, which are declared in
 * its XAML. The size of the ContextMenuItem collection drives the private Show property: empty
 * gives Collapsed, otherwise Visible. Show in turn sets ShowGridSplitter. ShowDropDownMenuItem
 * opens ImageButton's context menu underneath it, and ContextMenuOnOpened shuts the menu again
 * when there are no items. Hovering, or opening the menu, paints both parts in a fixed focus
 * colour; leaving the button or closing the menu clears it.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Quaneno.Gui.Wpf;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// ToolBarButton.xaml の相互作用ロジック
    /// </summary>
    public partial class ToolBarButton : UserControl
    {

        //Content相当
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ToolBarButton), new PropertyMetadata(string.Empty));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        //Itemsが無ければ表示しない
        // ReSharper disable once InconsistentNaming
        private static readonly DependencyProperty ShowProperty = DependencyProperty.Register("Show", typeof(Visibility), typeof(ToolBarButton), new PropertyMetadata(Visibility.Collapsed, ShowPropertyChanged));

        private Visibility Show
        {
            get => (Visibility)GetValue(ShowProperty);
            set => SetValue(ShowProperty, value);
        }

        /// <summary>
        /// Visible and Hidden both map to a Hidden splitter, and Collapsed to a Collapsed one. So
        /// this callback never makes the splitter Visible.
        /// </summary>
        private static void ShowPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj == null) return;
            switch ((Visibility)args.NewValue)
            {
                case Visibility.Visible:
                    obj.SetValue(ShowGridSplitterProperty, Visibility.Hidden);
                    break;
                case Visibility.Collapsed:
                    obj.SetValue(ShowGridSplitterProperty, Visibility.Collapsed);
                    break;
                case Visibility.Hidden:
                    obj.SetValue(ShowGridSplitterProperty, Visibility.Hidden);
                    break;
            }
        }

        /// <summary>
        /// This defaults to Hidden while Show defaults to Collapsed. The constructor's empty
        /// collection sets Show to Collapsed, which is no change, so this callback does not run.
        /// The splitter therefore stays Hidden until items are added.
        /// </summary>
        private static readonly DependencyProperty ShowGridSplitterProperty = DependencyProperty.Register("ShowGridSplitter", typeof(Visibility), typeof(ToolBarButton), new PropertyMetadata(Visibility.Hidden));

        // ReSharper disable once InconsistentNaming
        private Visibility ShowGridSplitter => (Visibility)GetValue(ShowProperty);

        
        /// <summary>
        /// Registered under the name ContextMenuItem, which is the path the XAML binds to. The
        /// constructor gives each button its own empty collection instead of the metadata default.
        /// </summary>
        public static DependencyProperty ContextMenuItemsSplitterProperty = DependencyProperty.Register(nameof(ContextMenuItem), typeof(ObservableCollection<ContextMenuItem>), typeof(ToolBarButton), new PropertyMetadata(new ObservableCollection<ContextMenuItem>(), ContextMenuItemsPropertyChanged));

        /// <summary>
        /// This runs only when the whole collection instance is replaced. Adding or removing items
        /// in the same collection goes through ContextMenuItem_CollectionChanged instead.
        /// </summary>
        private static void ContextMenuItemsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            obj?.SetValue(ShowProperty, ((ObservableCollection<ContextMenuItem>)args.NewValue).Count == 0 ? Visibility.Collapsed : Visibility.Visible);
        }
        public ObservableCollection<ContextMenuItem> ContextMenuItem
        {
            get => (ObservableCollection<ContextMenuItem>)GetValue(ContextMenuItemsSplitterProperty);
            set => SetValue(ContextMenuItemsSplitterProperty, value);
        }
        /// <summary>
        /// This keeps Show in step with adds and removes on the collection that was subscribed in
        /// the constructor.
        /// </summary>
        private void ContextMenuItem_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetValue(ShowProperty, ContextMenuItem.Count == 0 ? Visibility.Collapsed : Visibility.Visible);
        }
        
        public static DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(ToolBarButton), new PropertyMetadata(null));

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
        public static DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ToolBarButton), new PropertyMetadata(null));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        /// <summary>
        /// Created once in the constructor, around this button.
        /// </summary>
        public ICommand ToolStripDropDown { get; private set; }
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(ToolBarButton), new PropertyMetadata(null));
    
        public object Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        public static DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ToolBarButton), new PropertyMetadata(null));

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
        /// <summary>
        /// Parsed once per button; SetFocusColor builds new brushes from it each time.
        /// </summary>
        private readonly System.Windows.Media.Color _focusColor = GuiFactory.StringToColor("#FFC1D2EE");
 
        public ToolBarButton()
        {
            // A per-instance collection replaces the shared metadata default. It is set before
            // InitializeComponent and before the subscription below, which attaches to whatever
            // collection ContextMenuItem holds at that moment.
            SetValue(ContextMenuItemsSplitterProperty, new ObservableCollection<ContextMenuItem>());
            InitializeComponent();
            ContextMenuItem.CollectionChanged += ContextMenuItem_CollectionChanged;
            ToolStripDropDown = new ToolStripDropDownCommand(this);
        }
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

        protected override void OnRender(DrawingContext drawingContext)
        {
            // On every render the dropdown part takes the image part's actual height, so the two
            // stay the same height.
            DropDownButton.Height = ImageButton.ActualHeight;
            base.OnRender(drawingContext);
        }

        internal void ShowDropDownMenuItem()
        {
            // The menu is placed below ImageButton, and the focus colour stays on while it is
            // open; ContextMenuOnClosed clears it.
            ImageButton.ContextMenu.IsEnabled = true;
            // Placement プロパティは ImageButton 内部にたとえボタンがなくても、表示されるメニューの場所を決める
            ImageButton.ContextMenu.PlacementTarget = ImageButton;
            ImageButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            ImageButton.ContextMenu.IsOpen = true;
            SetFocusColor();
        }

        private void ContextMenuOnOpened(object sender, RoutedEventArgs e)
        {
            // With no items, or a null collection (where null > 0 is false), the menu closes as
            // soon as it opens.
            ImageButton.ContextMenu.IsOpen = ContextMenuItem?.Count > 0;
        }

        private void ContextMenuOnClosed(object sender, RoutedEventArgs e)
        {
            ClearFocusColor();
        }
        private void SetFocusColor()
        {
            // New brushes are created on each call, which includes every mouse move over the
            // button.
            ImageButton.Background = new SolidColorBrush(_focusColor);
            DropDownButton.Background = new SolidColorBrush(_focusColor);
        }
        private void ClearFocusColor()
        {
            // Setting the backgrounds to null clears the locally set brushes from both parts.
            ImageButton.Background = null;
            DropDownButton.Background = null;
        }
    }
}
