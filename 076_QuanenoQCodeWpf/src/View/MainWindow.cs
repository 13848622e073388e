using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.ViewModel;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace Quaneno.QCode.Wpf.View
{
    /// <summary>
    /// Main window of the editor: its menu, keys and list bar (MainWindow.xaml) bind the main view
    /// model; the docking layout set here holds the code editor as the document and the parse,
    /// build and log messages as panes below it, the memory and resource use and the pin mapping
    /// beside it, the watch and register panes of the debugger below, all bound to the view models
    /// of the locator (the status bar is in MainWindow.xaml).
    /// </summary>
    public partial class MainWindow : Window
    {
        readonly DockingManager dock = new DockingManager();
        readonly LayoutDocument editor = new LayoutDocument { ContentId = "Editor", Title = "Editor" };
        readonly LayoutAnchorable parseMessage = new LayoutAnchorable { ContentId = "ParseMessage", Title = "Error List" };
        readonly LayoutAnchorable buildMessage = new LayoutAnchorable { ContentId = "BuildMessage", Title = "Output" };
        readonly LayoutAnchorable logMessage = new LayoutAnchorable { ContentId = "LogMessage", Title = "Log" };
        readonly LayoutAnchorable memoryInfo = new LayoutAnchorable { ContentId = "MemoryInfo", Title = "Memory" };
        readonly LayoutAnchorable resourceInfo = new LayoutAnchorable { ContentId = "ResourceInfo", Title = "Resource" };
        readonly LayoutAnchorable pinMapping = new LayoutAnchorable { ContentId = "PinMapping", Title = "Pin Mapping" };
        readonly LayoutAnchorable watch = new LayoutAnchorable { ContentId = "Watch", Title = "Watch" };
        readonly LayoutAnchorable register = new LayoutAnchorable { ContentId = "Register", Title = "Register" };

        public MainWindow()
        {
            var locator = (ViewModelLocator)Application.Current.Resources["Locator"];
            var main = locator.Main;
            DataContext = main;
            InitializeComponent();
            SetBinding(TitleProperty, new Binding(nameof(MainViewModel.Description)));
            Width = 1024;
            Height = 768;
            AllowDrop = true;

            parseMessage.Content = new ListBox { DataContext = locator.ParseMessage, ItemsSource = locator.ParseMessage.Items };
            buildMessage.Content = Text(locator.BuildMessage, nameof(BuildMessageViewModel.Message));
            logMessage.Content = Text(locator.LogMessage, nameof(LogMessageViewModel.Text));
            memoryInfo.Content = Pane(locator.MemoryInfo, "MemoryInfoPane");
            resourceInfo.Content = Pane(locator.ResourceInfo, "ResourceInfoPane");
            pinMapping.Content = Pane(locator.PinMapping, "PinMappingPane");
            watch.Content = Pane(locator.WatchWindow, "WatchPane");
            // The register tree shows the table of the device a download connected; each new table
            // of the debugger is handed to its model and the tree reads its rows again.
            var registers = new TreeView { DataContext = locator.RegisterWindow, ItemTemplate = (DataTemplate)FindResource("RegisterItem") };
            DebugService.RegesterTableChange += table =>
            {
                locator.RegisterWindow.RegTable = table;
                registers.ItemsSource = locator.RegisterWindow.GetChildren(null);
            };
            register.Content = registers;
            ResumeLayout();
            host.Content = dock;

            // The editor shows each file the layout manager opens.
            LayoutManager.OnCreateEditor += textEditor => editor.Content = textEditor;
            main.ActiveBuildMessage += active => buildMessage.IsSelected = active;
            main.ActiveErrorMessage += active => parseMessage.IsSelected = active;

            Loaded += (s, e) => main.LoadedCommand.Execute(e);
            Activated += (s, e) => main.WindowActivatedCommand.Execute(e);
            Drop += (s, e) => main.DropCommand.Execute(e);
            Closing += (s, e) => main.ClosingCommand.Execute(e);
        }

        ContentControl Pane(object viewModel, string template) => new ContentControl { Content = viewModel, ContentTemplate = (DataTemplate)FindResource(template) };

        static TextBox Text(object viewModel, string path)
        {
            var box = new TextBox { DataContext = viewModel, IsReadOnly = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            box.SetBinding(TextBox.TextProperty, new Binding(path) { Mode = BindingMode.OneWay });
            return box;
        }

        /// <summary>
        /// Puts the panes back in their first arrangement: the editor above with the information
        /// panes beside it, the message and debugger panes below, the log pane as the setting says.
        /// </summary>
        public void ResumeLayout()
        {
            var documents = new LayoutDocumentPane();
            documents.Items.Add(editor);
            var panes = new LayoutAnchorablePane();
            panes.Items.Add(parseMessage);
            panes.Items.Add(buildMessage);
            panes.Items.Add(logMessage);
            panes.Items.Add(watch);
            panes.Items.Add(register);
            var information = new LayoutAnchorablePane();
            information.Items.Add(memoryInfo);
            information.Items.Add(resourceInfo);
            information.Items.Add(pinMapping);
            var panel = new LayoutPanel();
            panel.Items.Add(documents);
            panel.Items.Add(information);
            panel.Items.Add(panes);
            var root = new LayoutRoot();
            root.Items.Add(panel);
            dock.Layout = root;
            LogWindow_IsVisible = ApplicationSetting.LogWindow;
        }

        public bool LogWindow_IsVisible
        {
            get => logMessage.IsVisible;
            set
            {
                if (value)
                    logMessage.Show();
                else
                    logMessage.Hide();
            }
        }
    }
}
