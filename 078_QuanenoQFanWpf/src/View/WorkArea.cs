// Stands in for the main window's work area, whose layout is not in the source: the views of the view models ViewModelLocate names.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.QFan.Wpf.View.PictureEditor;
using Quaneno.QFan.Wpf.ViewModel;

namespace Quaneno.QFan.Wpf.View
{
    /// <summary>
    /// The work area of the main window: the options on the left, the picture list and the picture
    /// editor in the middle, the sentence and step tables below. Each part is bound to the view
    /// model of its name in the locator, so each is made before the first project loads.
    /// </summary>
    public class WorkArea : Grid
    {
        /// <summary>
        /// Lays out three columns and two rows: the options fill column 0 from top to bottom, the
        /// picture list and the editor share the top row, and the action table runs beneath both.
        /// Each view's DataContext is assigned once from the locator here rather than bound, so
        /// swapping a view model in the locator later leaves the view on the old one.
        /// </summary>
        public WorkArea(ViewModelLocate locator)
        {
            // The first two columns size to their content (the 280-wide options and the 120-wide
            // list). The third, star-sized by default, takes the rest of the width, and the two
            // rows split the height evenly.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition());
            RowDefinitions.Add(new RowDefinition());
            RowDefinitions.Add(new RowDefinition());

            // OptionView takes the whole locator because each of its groups sets its own view
            // model. The ScrollViewer lets the stack scroll when it is taller than the window.
            var options = new ScrollViewer { Content = new OptionView(locator) };
            // Spanning both rows keeps the options beside the action table as well as beside the
            // editor.
            SetRowSpan(options, 2);
            Add(options, 0, 0);
            Add(new PictureListView { DataContext = locator.PictureList }, 1, 0);
            Add(new PictureEditorView { DataContext = locator.PictureEditor }, 2, 0);
            // Spanning columns 1 and 2 puts the sentence and step tables under both the picture
            // list and the editor.
            var actions = new ActionTableView { DataContext = locator.ActionTable };
            SetColumnSpan(actions, 2);
            Add(actions, 1, 1);
        }

        /// <summary>
        /// Sets the Grid attached column and row before adding, so the element is placed as soon as
        /// it joins the children.
        /// </summary>
        private void Add(UIElement element, int column, int row)
        {
            SetColumn(element, column);
            SetRow(element, row);
            Children.Add(element);
        }

        /// <summary>
        /// Shared by every Shown binding. True gives Visible and false gives Collapsed, so a hidden
        /// row takes no space and the rows below move up.
        /// </summary>
        internal static readonly BooleanToVisibilityConverter ToVisibility = new BooleanToVisibilityConverter();

        /// <summary>
        /// Builds one labelled line. The label is docked left at a fixed width of 110 so controls
        /// line up across groups, and the control, added last, fills what is left, because a
        /// DockPanel's last child takes the remaining space.
        /// </summary>
        internal static FrameworkElement Row(string label, FrameworkElement control)
        {
            var row = new DockPanel { Margin = new Thickness(2) };
            var text = new TextBlock { Text = label, Width = 110, VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(text, Dock.Left);
            row.Children.Add(text);
            row.Children.Add(control);
            return row;
        }

        /// <summary>
        /// A read-only box binds one way, so the view never writes back; otherwise the binding is
        /// two-way. As with any TextBox, the source is updated when the box loses focus, not on
        /// each keystroke.
        /// </summary>
        internal static TextBox Text(string path, bool readOnly = false)
        {
            var box = new TextBox { IsReadOnly = readOnly, MinWidth = 60 };
            box.SetBinding(TextBox.TextProperty, new Binding(path) { Mode = readOnly ? BindingMode.OneWay : BindingMode.TwoWay });
            return box;
        }

        /// <summary>
        /// Both paths resolve against the inherited DataContext: the item list one way and the
        /// selection two way. Picking an entry sets the view model's value, and a value set in code
        /// selects the matching entry.
        /// </summary>
        internal static ComboBox Combo(string items, string value)
        {
            var box = new ComboBox { MinWidth = 60 };
            box.SetBinding(ItemsControl.ItemsSourceProperty, items);
            box.SetBinding(Selector.SelectedItemProperty, new Binding(value) { Mode = BindingMode.TwoWay });
            return box;
        }

        /// <summary>
        /// content may be null, as in the step table's Invert column, which leaves only the box;
        /// the tick is written back two way.
        /// </summary>
        internal static CheckBox Check(string content, string path)
        {
            var box = new CheckBox { Content = content, Margin = new Thickness(2) };
            box.SetBinding(ToggleButton.IsCheckedProperty, new Binding(path) { Mode = BindingMode.TwoWay });
            return box;
        }

        /// <summary>
        /// Binds Command by path to an ICommand property of the DataContext; the button is disabled
        /// whenever that command's CanExecute returns false.
        /// </summary>
        internal static Button Command(string content, string path)
        {
            var button = new Button { Content = content, Margin = new Thickness(2), Padding = new Thickness(4, 0, 4, 0) };
            button.SetBinding(ButtonBase.CommandProperty, path);
            return button;
        }

        /// <summary>
        /// Places the buttons left to right in the given order.
        /// </summary>
        internal static StackPanel Buttons(params Button[] buttons)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var button in buttons)
            {
                panel.Children.Add(button);
            }
            return panel;
        }

        /// <summary>
        /// Setting DataContext on the GroupBox makes every row inside bind against the given view
        /// model instead of the inherited one. This is how OptionView gives each group its own
        /// model.
        /// </summary>
        internal static GroupBox Group(string header, object dataContext, params FrameworkElement[] rows)
        {
            var panel = new StackPanel();
            foreach (var row in rows)
            {
                panel.Children.Add(row);
            }
            return new GroupBox { Header = header, DataContext = dataContext, Content = panel, Margin = new Thickness(2) };
        }

        /// <summary>
        /// Returns the element so that calls can wrap one another, as in Shown(Enabled(Text(...))).
        /// When it wraps a Row, the label hides along with the control.
        /// </summary>
        internal static T Shown<T>(T element, string path) where T : FrameworkElement
        {
            element.SetBinding(VisibilityProperty, new Binding(path) { Converter = ToVisibility });
            return element;
        }

        /// <summary>
        /// IsEnabled is inherited by child elements, so applying this to a group or row disables
        /// everything inside it. The path resolves against the element's own DataContext, which for
        /// a Group is the model passed to it.
        /// </summary>
        internal static T Enabled<T>(T element, string path) where T : FrameworkElement
        {
            element.SetBinding(IsEnabledProperty, path);
            return element;
        }
    }

    /// <summary>
    /// The project options: project, chip, voltage, clock, resolution, LEDs and their pins, the
    /// picture's circle, motor direction, IR receive and the user assembly.
    /// </summary>
    public class OptionView : StackPanel
    {
        /// <summary>
        /// Groups are stacked top to bottom in the order they are added, each bound to the locator
        /// model that its Group call sets as DataContext.
        /// </summary>
        public OptionView(ViewModelLocate locator)
        {
            Width = 280;
            // The browse button is docked right and added first, so the read-only chip text, added
            // last, fills the rest. The chip name can be changed only through ChipBrowser.
            var chip = new DockPanel();
            var browse = WorkArea.Command("...", "ChipBrowser");
            DockPanel.SetDock(browse, Dock.Right);
            chip.Children.Add(browse);
            chip.Children.Add(WorkArea.Text("Chip", true));
            Children.Add(WorkArea.Group("Project", locator.Option,
                WorkArea.Row("Project name", WorkArea.Text("ClientName")),
                WorkArea.Row("IC body", chip),
                WorkArea.Row("Power-on delay", WorkArea.Text("PowerOnDelay")),
                WorkArea.Row("Image type", WorkArea.Combo("ImageTypes", "ImageType"))));
            Children.Add(WorkArea.Group("VDD", locator.VDD,
                WorkArea.Row("VDD", WorkArea.Enabled(WorkArea.Combo("Items", "Value"), "IsReadOnly"))));
            Children.Add(WorkArea.Group("OSC", locator.OSC,
                WorkArea.Row("OSC", WorkArea.Combo("Items", "Value")),
                WorkArea.Row("Unit", WorkArea.Text("Unit", true)),
                WorkArea.Shown(WorkArea.Row("LVR", WorkArea.Combo("LvrList", "LvrVoltage")), "LVR_Visible")));
            Children.Add(WorkArea.Group("Resolution", locator.Resolution,
                WorkArea.Row("Resolution", WorkArea.Combo("Items", "Value"))));
            // Dotted paths such as RGB.Items reach into sub-objects of the LED model, and each row
            // hides according to that sub-object's own Visible flag.
            Children.Add(WorkArea.Group("LED", locator.LED,
                WorkArea.Row("Mode", WorkArea.Combo("ModeItems", "Mode")),
                WorkArea.Shown(WorkArea.Row("RGB", WorkArea.Combo("RGB.Items", "RGB.Value")), "RGB.Visible"),
                WorkArea.Shown(WorkArea.Row("Brightness", WorkArea.Text("Brightness.Value")), "Brightness.Visible"),
                WorkArea.Shown(WorkArea.Row("LED data 0", WorkArea.Combo("Data0.Items", "Data0.Value")), "Data0.Visible"),
                WorkArea.Shown(WorkArea.Row("LED data 1", WorkArea.Combo("Data1.Items", "Data1.Value")), "Data1.Visible")));
            // The I/O Mapping button is added without Row, so it has no label column.
            Children.Add(WorkArea.Group("I/O", locator.IOPin,
                WorkArea.Row("LED count", WorkArea.Text("LEDCount", true)),
                WorkArea.Command("I/O Mapping", "IOCommand")));
            Children.Add(WorkArea.Group("Radius", locator.Radius,
                WorkArea.Row("Inside", WorkArea.Text("Inside")),
                WorkArea.Row("LED width", WorkArea.Text("LED_Width")),
                WorkArea.Row("LED gap", WorkArea.Text("LED_Gap"))));
            // The items are every DirectionType value, set once rather than bound. Only the
            // selection is bound, two way, to MotorDirection on locator.MotorDirection, which the
            // Group call makes the DataContext.
            var direction = new ComboBox { ItemsSource = System.Enum.GetValues(typeof(NYEnum.DirectionType)) };
            direction.SetBinding(Selector.SelectedItemProperty, new Binding("MotorDirection") { Mode = BindingMode.TwoWay });
            Children.Add(WorkArea.Group("Motor", locator.MotorDirection,
                WorkArea.Row("Direction", direction)));
            // Enabled is applied to the GroupBox itself, so the IR model's Enabled property turns
            // the tick box and all three lists on or off together.
            Children.Add(WorkArea.Enabled(WorkArea.Group("IR", locator.IR,
                WorkArea.Check("IR receive", "RX_Enabled"),
                WorkArea.Row("Bits", WorkArea.Combo("BitList", "Bit")),
                WorkArea.Row("CRC", WorkArea.Combo("CRC_List", "CRC")),
                WorkArea.Row("RX pin", WorkArea.Combo("Pins", "RX_Pin"))), "Enabled"));
            // Uses the same docking as the chip row, but here the path text is editable and
            // written back two way.
            var path = new DockPanel();
            var pathBrowse = WorkArea.Command("...", "BrowserCommand");
            DockPanel.SetDock(pathBrowse, Dock.Right);
            path.Children.Add(pathBrowse);
            path.Children.Add(WorkArea.Text("External_Path"));
            // As with IR, the group's Enabled property switches the Include tick and the path row
            // together.
            Children.Add(WorkArea.Enabled(WorkArea.Group("User assembly", locator.ExternalPath,
                WorkArea.Check("Include", "Enable_External_Path"),
                path), "Enabled"));
        }
    }

    /// <summary>
    /// The pictures of the project (PictureListViewModel); the one chosen is edited.
    /// </summary>
    public class PictureListView : DockPanel
    {
        /// <summary>
        /// The Add and Remove bar is docked on top and added first, so the list, added last, fills
        /// the height. All paths bind against the PictureListViewModel that WorkArea sets as
        /// DataContext.
        /// </summary>
        public PictureListView()
        {
            var buttons = WorkArea.Buttons(WorkArea.Command("Add", "AddCommand"), WorkArea.Command("Remove", "RemoveCommand"));
            SetDock(buttons, Dock.Top);
            Children.Add(buttons);
            var list = new ListBox { Width = 120 };
            list.SetBinding(ItemsControl.ItemsSourceProperty, "Items");
            // Two way, so clicking a picture updates SelectedItem, and a SelectedItem set by the
            // view model moves the highlight.
            list.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });
            Children.Add(list);
        }
    }

    /// <summary>
    /// The picture editor (PictureEditorViewModel): its tools, the round and the grid editor of
    /// the chosen picture and the LED under the pointer.
    /// </summary>
    public class PictureEditorView : DockPanel
    {
        /// <summary>
        /// Docked children must be added before the fill child: the tool bar goes on top and the
        /// readout at the bottom, then the scrolling editors take the middle. All command paths
        /// bind against the PictureEditorViewModel.
        /// </summary>
        public PictureEditorView()
        {
            var tools = WorkArea.Buttons(
                WorkArea.Command("Import Text", "ImportTextCommand"), WorkArea.Command("Import Image", "ImportImageCommand"),
                WorkArea.Command("Shift Left", "ShiftLeftCommand"), WorkArea.Command("Shift Right", "ShiftRightCommand"),
                WorkArea.Command("Undo", "UndoCommand"), WorkArea.Command("Redo", "RedoCommand"),
                WorkArea.Command("Color", "ColorCommand"), WorkArea.Command("Pen", "PenCommand"),
                WorkArea.Command("Paint Bucket", "PaintBucketCommand"), WorkArea.Command("Pipette", "PipetteCommand"));
            SetDock(tools, Dock.Top);
            Children.Add(tools);

            var readout = new StackPanel { Orientation = Orientation.Horizontal };
            // Each name serves as both the binding path and the label, so with StringFormat a LED
            // value of 12 shows as "LED: 12".
            foreach (var name in new[] { "LED", "RES", "R", "G", "B" })
            {
                var text = new TextBlock { Margin = new Thickness(4, 0, 4, 0) };
                text.SetBinding(TextBlock.TextProperty, new Binding(name) { StringFormat = name + ": {0}" });
                readout.Children.Add(text);
            }
            SetDock(readout, Dock.Bottom);
            Children.Add(readout);

            // The two editors sit side by side and scroll sideways when wider than the column. The
            // circle uses DisplayWidth for both sides, so it is square, while the grid uses
            // DisplayWidth by DisplayHeight.
            var editors = new StackPanel { Orientation = Orientation.Horizontal };
            editors.Children.Add(Editor("Circle", "DisplayWidth", "DisplayWidth"));
            editors.Children.Add(Editor("Grid", "DisplayWidth", "DisplayHeight"));
            Children.Add(new ScrollViewer { Content = editors, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto });
        }

        /// <summary>
        /// One editor: its drawing, sized as its view model says, with the mouse going to its
        /// commands.
        /// </summary>
        private static LEDEditor Editor(string path, string width, string height)
        {
            // A transparent background makes the whole area hit-testable, so mouse events arrive
            // over empty parts of the drawing too, where a null background would let them pass
            // through. A DataContext binding resolves against the parent's context, so path picks
            // the sub-model, and the later bindings then resolve against that sub-model.
            var editor = new LEDEditor { Background = Brushes.Transparent, Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Top };
            editor.SetBinding(DataContextProperty, path);
            editor.SetBinding(LEDEditor.DrawingVisualProperty, "DrawingVisual");
            editor.SetBinding(WidthProperty, width);
            editor.SetBinding(HeightProperty, height);
            // The mouse event arguments are passed as the command parameter, so the command can
            // read the pointer position and buttons itself.
            editor.MouseDown += (s, e) => Execute(editor, "MouseDownCommand", e);
            editor.MouseMove += (s, e) => Execute(editor, "MouseMoveCommand", e);
            return editor;
        }

        /// <summary>
        /// Looks up the command by name through reflection on the current DataContext at each
        /// event, so it follows any DataContext change. With no DataContext, no such property, or a
        /// value that is not an ICommand, it does nothing. CanExecute is not checked before
        /// Execute.
        /// </summary>
        private static void Execute(FrameworkElement editor, string command, object e)
        {
            var property = editor.DataContext?.GetType().GetProperty(command);
            (property?.GetValue(editor.DataContext) as ICommand)?.Execute(e);
        }
    }

    /// <summary>
    /// The sentences and the steps of the chosen sentence (ActionTableViewModel), with power-on
    /// play.
    /// </summary>
    public class ActionTableView : DockPanel
    {
        /// <summary>
        /// Adds the top bar, then the sentence table docked left, then the step table filling the
        /// rest. The bar and the button rows bind against the ActionTable model itself, so names
        /// such as AddSentenceCommand must exist there, while each grid rebinds its DataContext to
        /// the Sentence or Steps sub-model.
        /// </summary>
        public ActionTableView()
        {
            var top = new StackPanel { Orientation = Orientation.Horizontal };
            // The power-on play tick is enabled by EnbalePOP, and the sentence box next to it is
            // enabled only while POP is ticked.
            top.Children.Add(WorkArea.Enabled(WorkArea.Check("Power-on play", "POP"), "EnbalePOP"));
            top.Children.Add(WorkArea.Enabled(WorkArea.Text("POPSentence"), "POP"));
            top.Children.Add(WorkArea.Buttons(
                WorkArea.Command("Import Sentence", "ImportSentenceCommand"), WorkArea.Command("Export Sentence", "ExportSentenceCommand"),
                WorkArea.Command("Undo", "UndoCommand"), WorkArea.Command("Redo", "RedoCommand")));
            SetDock(top, Dock.Top);
            Children.Add(top);

            var sentences = new DockPanel();
            var sentenceButtons = WorkArea.Buttons(
                WorkArea.Command("Add", "AddSentenceCommand"), WorkArea.Command("Insert", "InsertSentenceCommand"),
                WorkArea.Command("Remove", "RemoveSentenceCommand"), WorkArea.Command("Up", "MoveUpSentenceCommand"),
                WorkArea.Command("Down", "MoveDownSentenceCommand"));
            SetDock(sentenceButtons, Dock.Top);
            sentences.Children.Add(sentenceButtons);
            var sentenceGrid = Table("Sentence");
            // Count is shown read only. Loop writes back on every change, so a tick reaches the
            // sentence at once instead of waiting for the cell or row edit to be committed.
            sentenceGrid.Columns.Add(new DataGridTextColumn { Header = "Steps", Binding = new Binding("Count"), IsReadOnly = true });
            sentenceGrid.Columns.Add(new DataGridCheckBoxColumn { Header = "Loop", Binding = new Binding("Loop") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged } });
            sentences.Children.Add(sentenceGrid);
            SetDock(sentences, Dock.Left);
            Children.Add(sentences);

            var steps = new DockPanel();
            var stepButtons = WorkArea.Buttons(
                WorkArea.Command("Add", "AddStepCommand"), WorkArea.Command("Remove", "RemoveStepCommand"),
                WorkArea.Command("Remove All", "RemoveAllStepCommand"), WorkArea.Command("Up", "MoveUpStepCommand"),
                WorkArea.Command("Down", "MoveDownStepCommand"));
            SetDock(stepButtons, Dock.Top);
            steps.Children.Add(stepButtons);
            var stepGrid = Table("Steps");
            // Each cell's controls bind against the row's item, which is the cell's DataContext,
            // so paths such as PicSetting.Duration are read from each step. Shown and Enabled
            // nest: Duration is hidden unless PicSetting.Visible and greyed out unless
            // VisibleDuration, and the Frame time box shows only when VixenSetting.Visible.
            stepGrid.Columns.Add(Column("Picture", () => WorkArea.Combo("Pictures", "Graphic")));
            stepGrid.Columns.Add(Column("Action", () => WorkArea.Shown(WorkArea.Combo("PicSetting.ActionList", "PicSetting.ActionType"), "PicSetting.Visible")));
            stepGrid.Columns.Add(Column("Duration", () => WorkArea.Shown(WorkArea.Enabled(WorkArea.Text("PicSetting.Duration"), "PicSetting.VisibleDuration"), "PicSetting.Visible")));
            stepGrid.Columns.Add(Column("Total", () => WorkArea.Shown(WorkArea.Text("PicSetting.TotalDuration", true), "PicSetting.VisibleTotalDuration")));
            stepGrid.Columns.Add(Column("Invert", () => WorkArea.Shown(WorkArea.Enabled(WorkArea.Check(null, "PicSetting.Invert"), "PicSetting.CanInvert"), "PicSetting.Visible")));
            stepGrid.Columns.Add(Column("Setting", () => WorkArea.Shown(WorkArea.Command("...", "PicSetting.SettingCommand"), "PicSetting.Visible")));
            stepGrid.Columns.Add(Column("Frame time", () => WorkArea.Shown(WorkArea.Text("VixenSetting.VixenDuration"), "VixenSetting.Visible")));
            steps.Children.Add(stepGrid);
            Children.Add(steps);
        }

        /// <summary>
        /// A table of the Items of the given view model, its SelectedIndex the row chosen.
        /// </summary>
        private static DataGrid Table(string path)
        {
            // No generated columns and no rows added or deleted by the user, so rows change only
            // through the commands, and only one row can be selected. DataContext is bound to path
            // on the ActionTable model, so Items and SelectedIndex come from that sub-model, and
            // the two-way SelectedIndex lets the grid's selection drive it.
            var grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false, SelectionMode = DataGridSelectionMode.Single };
            grid.SetBinding(DataContextProperty, path);
            grid.SetBinding(ItemsControl.ItemsSourceProperty, "Items");
            grid.SetBinding(Selector.SelectedIndexProperty, new Binding("SelectedIndex") { Mode = BindingMode.TwoWay });
            return grid;
        }

        /// <summary>
        /// A column showing the control made for each row, on the row's item.
        /// </summary>
        private static DataGridColumn Column(string header, System.Func<FrameworkElement> create)
        {
            // Marked read only so the grid never switches the cell into edit mode; the controls it
            // shows edit their bound values directly.
            return new ControlColumn(create) { Header = header, IsReadOnly = true };
        }

        /// <summary>
        /// Calls the factory for every cell, giving each cell its own control, since one element
        /// can have only one parent.
        /// </summary>
        private class ControlColumn : DataGridColumn
        {
            private readonly System.Func<FrameworkElement> create;

            public ControlColumn(System.Func<FrameworkElement> create)
            {
                this.create = create;
            }

            protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem) => create();

            protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem) => create();
        }
    }
}
