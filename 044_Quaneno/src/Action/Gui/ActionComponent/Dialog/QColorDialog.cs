using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Quaneno.Action.Commands.ContextMenu;
using Quaneno.Action.Commands.Menu;
using Quaneno.Action.Commands.ToolBar;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.ColorPlateComponent;
using Quaneno.Action.Gui.QColor;
using static Quaneno.Action.Gui.QColor.ColorHandler;
using Quaneno.Undo;
using Color = System.Drawing.Color;
using TextBox = System.Windows.Forms.TextBox;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    /// <summary>
    /// QColorDialog
    /// </summary>
    /// <filterpriority>1</filterpriority>
    public class QColorDialog : Form
    {
        #region Fields     

        /// <summary>
        /// QColorDialog settings.
        /// </summary>
        internal QColorDialogSettings OldSetting { get; set; } = null;

        /// <summary>
        /// OnPaint fills the whole client area with this brush, because OnPaintBackground is
        /// overridden to do nothing.
        /// </summary>
        private readonly Brush backgroundBrush;

        /// <summary>
        /// Context menu built for the wheel control. The timer tick detaches it while pick-color
        /// mode is on and attaches it again when that mode is off.
        /// </summary>
        private ContextMenuStrip colorWheelPopMenu;
        /// <summary>
        /// Draws the horizontal line that OnPaint places 76 pixels above the bottom edge, across
        /// most of the form's width.
        /// </summary>
        private readonly Pen separationLinePen;
        /// <summary>
        /// Settings object passed to Initialize, and null until then. OldSetting is assigned null,
        /// so the settings type is a reference type, and handlers here change the caller's own
        /// object.
        /// </summary>
        private QColorDialogSettings qColorSettings;
        /// <summary>
        /// Created and started in InitializeRefreshStatus, then stopped and disposed in Dispose.
        /// </summary>
        private Timer updateTimer;
        /// <summary>
        /// The exchange-mark-view button's MouseEnter and MouseLeave handlers show and hide this
        /// tooltip.
        /// </summary>
        private readonly ToolTip exchangeMarkViewButtonTip = new ToolTip();
        /// <summary>
        /// Outline pen for the color preview box. InitializeProperties creates it before the box's
        /// Paint handler is attached.
        /// </summary>
        private Pen colorMarginPen;
        /// <summary>
        /// Null until a mark's color is first shown, and the preview paint handler skips the fill
        /// while it is null. Each selection or color refresh replaces it with a new brush.
        /// </summary>
        private Brush colorPreviewPictureBoxBrush;
        /// <summary>
        /// Color most recently taken from the selected mark for the preview box.
        /// SelectedItemChanged sets it.
        /// </summary>
        private Color colorPreviewColor = SystemColors.Control;
        /// <summary>
        /// Holds the 32 fixed colors added by InitializeBasicColors, which the basic plate shows in
        /// 16 columns by 2 rows.
        /// </summary>
        private readonly List<Color> basicColors = new List<Color>();
        /// <summary>
        /// Holds 32 Color.Empty slots for the custom plate. Color.Empty marks a free slot for
        /// Import and the clear methods.
        /// </summary>
        private readonly List<Color> customColors = new List<Color>();
        /// <summary>
        /// Index of the selected custom color block, where -1 means none. AddCustomColor does
        /// nothing while the index is -1, and RefreshCustomColors sets it to 0 when the plate has
        /// any blocks.
        /// </summary>
        private int currentCustomColorBlockIndex = -1;
        /// <summary>
        /// Last mouse position over the wheel control, updated on MouseMove. The timer hands it to
        /// the context menu's Add command as that command's Tag.
        /// </summary>
        private Point colorWheelMousePosition = new Point(0, 0);
        /// <summary>
        /// Mark whose properties are on screen. Its ID is drawn on the preview box, and the time
        /// handler puts its Offset back when no free time can be found.
        /// </summary>
        private IColorMark currentMark;
        private ToolStrip qColorToolBar;
        private Label previewInformationLabel;
        private QColorWheelControl qColorWheelControl;
        private Button okButton;
        private Button cancelButton;
        private QColorTakeTurnControl qColorTakeTurnControl;
        private GroupBox propertiesGroupBox;
        private GroupBox typeGroupBox;
        private RadioButton gradualChangeRadioButton;
        private RadioButton noChangeRadioButton;
        private GroupBox timeGroupBox;
        private Label timeUnitLabel;
        private NumericUpDown timeNumericUpDown;
        private RadioButton onRouteRadioButton;
        private GroupBox colorGroupBox;
        private PictureBox colorPreviewPictureBox;
        private Label label2;
        private NumericUpDown hueNumericUpDown;
        private Label label4;
        private Label label3;
        private Label label5;
        private NumericUpDown brightnessNumericUpDown;
        private NumericUpDown saturationNumericUpDown;
        private NumericUpDown bNumericUpDown;
        private Label label7;
        private NumericUpDown gNumericUpDown;
        private Label label6;
        private NumericUpDown rNumericUpDown;
        private Label redRatioLabel;
        private NumericUpDown redRatioNumericUpDown;
        private Label redRatioUnitLabel;
        private Label greenRationLabel;
        private NumericUpDown greenRatioNumericUpDown;
        private Label greenRatioUnitLabel;
        private Label blueRatioLabel;
        private NumericUpDown blueRatioNumericUpDown;
        private Label blueRatioUnitLabel;
        private GroupBox ratioGroupBox;
        private Label redOffsetLabel;
        private NumericUpDown redOffsetNumericUpDown;
        private Label redOffsetUnitLabel;
        private Label greenOffsetLabel;
        private NumericUpDown greenOffsetNumericUpDown;
        private Label greenOffsetUnitLabel;
        private Label blueOffsetLabel;
        private NumericUpDown blueOffsetNumericUpDown;
        private Label blueOffsetUnitLabel;
        private GroupBox offsetGroupBox;
        private Label redPinLabel;
        private ComboBox redPinComboBox;
        private Label greenPinLabel;
        private ComboBox greenPinComboBox;
        private Label bluePinLabel;
        private ComboBox bluePinComboBox;
        private GroupBox pinGroupBox;
        private Label basicColorsLabel;
        private Label customColorsLabel;
        private ColorPlateControl basicColorPlate;
        private ColorPlateControl customColorPlate;
        private Button addCustomColorButton;
        /// <summary>
        /// Undo stack built with int.MaxValue as its constructor argument. The Do*Undo methods push
        /// records onto it, and CombineLast then groups the last n records into one step.
        /// </summary>
        private readonly UndoManager actionRecorder = new UndoManager(int.MaxValue);
        /// <summary>
        /// Guard that the code sets while it writes into the inputs. The HSB and RGB ValueChanged
        /// handlers return early, and the time handler does nothing, unless it is None.
        /// </summary>
        private RefreCondition condition = RefreCondition.None;
        /// <summary>
        /// Three R/G/B toggle buttons that choose which channels the take-turn control previews.
        /// RGBSwitch_Changed keeps at least one of them checked.
        /// </summary>
        private NoFocusCheckBox redLineCheckBox;
        private NoFocusCheckBox greenLinCheckBox;
        private NoFocusCheckBox blueLineCheckBox;
        /// <summary>
        /// Disposed in Dispose when non-null. InitializeComponent does not assign it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Win32 GetAsyncKeyState reports a virtual key's state at the moment of the call, and the
        /// high bit of the returned short is set while the key is down. This overload takes a Keys
        /// value.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetAsyncKeyState")]
        private static extern short GetAsyncKeyState(Keys vKey);

        /// <summary>
        /// Same entry point as the overload above, but it takes the virtual-key code as a plain
        /// int.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetAsyncKeyState")]
        private static extern short GetAsyncKeyState(int vKey);

        #endregion

        #region Methods     

        /// <summary>
        /// Initialize QColorDialog.
        /// </summary>
        /// <param name="Settings">QColorDialog settings.</param>
        public void Initialize(QColorDialogSettings Settings)
        {
            // The settings must be stored first. Each Refresh call below reads them, and the pin,
            // offset and ratio handlers those calls trigger write back into this same field.
            qColorSettings = Settings;
            // Rounds the selected range to whole milliseconds for the label. For example, Start 0
            // and End 999.6 show as "0 ms ~ 1000 ms".
            RefreshPreviewInformation(qColorSettings);
            // Fills and selects the pin combo boxes. Their SelectedIndexChanged handlers copy each
            // choice into qColorSettings.Pins.
            RefreshPins(qColorSettings);
            // Setting the offset inputs raises their ValueChanged handlers, which write the same
            // values back into settings and refresh the take-turn control before it is initialized
            // below.
            RefreshOffsets(qColorSettings);
            RefreshRatios(qColorSettings);
            // Sets the time input's range and step from the selected range and TimeBase. This
            // replaces the fixed 7.8125 step set in InitializeProperties.
            RefreshProperties(qColorSettings);
            // Copies the saved custom colors into the plate's blocks and selects the first block.
            RefreshCustomColors(qColorSettings);
            // Runs last, so the take-turn control gets the settings after pins, offsets and ratios
            // have been written back from the inputs.
            RefreshQColorTakeTurn(qColorSettings);
        }

        /// <summary>
        /// Make the color marks' interval to be equal.
        /// </summary>
        public void EqualInterval()
        {
            // Public entry point for the toolbar command. The take-turn control does the spacing.
            EqualIntervalColorMarks();
        }

        /// <summary>
        /// Reverse the color marks.
        /// </summary>
        public void Reverse()
        {
            // Public entry point for the toolbar command. ReverseColorMarks records undo steps
            // before it reverses.
            ReverseColorMarks();
        }

        /// <summary>
        /// Restore the current color dialog.
        /// </summary> 
        public void Restore()
        {
            // Public entry point for the toolbar command. RestoreQColorDialog resets the offsets,
            // ratios and marks.
            RestoreQColorDialog();
        }

        /// <summary>
        /// Add current color to custom colors.
        /// </summary>
        public void AddCustomColor()
        {
            // Takes the color from the R, G and B inputs rather than from the wheel. Those inputs
            // hold whole numbers from 0 to 255, so FromArgb gets an opaque color.
            if (rNumericUpDown != null && gNumericUpDown != null && bNumericUpDown != null)
            {
                var r = (int)rNumericUpDown.Value;
                var g = (int)gNumericUpDown.Value;
                var b = (int)bNumericUpDown.Value;
                var color = Color.FromArgb(r, g, b);
                // With no custom block selected (index -1) the call does nothing. Insert and the
                // Add button then have no effect.
                if (customColorPlate != null && currentCustomColorBlockIndex != -1)
                {
                    // Overwrites the selected slot even when it already holds a color.
                    customColorPlate.ColorBlocks[currentCustomColorBlockIndex].Color = color;
                    customColorPlate.Paint();
                    // Rebuilds the settings list from every block, empty ones included, so its
                    // order matches the plate slot for slot. qColorSettings must be set by
                    // Initialize before this runs.
                    qColorSettings.CustomColors.Clear();
                    foreach (ColorBlock block in customColorPlate.ColorBlocks)
                    {
                        qColorSettings.CustomColors.Add(block.Color);
                    }
                }
            }
        }

        /// <summary>
        /// Clear the selected custom color.
        /// </summary>
        public void ClearSelectedCustomColor()
        {
            // Empties every selected block. Only the plate changes, not
            // qColorSettings.CustomColors, but OK and Export read the blocks directly.
            foreach (ColorBlock block in customColorPlate.ColorBlocks)
            {
                // Color.Empty is the free-slot marker that Import searches for.
                if (block.IsSelected) block.Color = Color.Empty;
            }
            customColorPlate.Paint();
        }

        /// <summary>
        /// Clear all custom colors.
        /// </summary>
        public void ClearAllCustomColors()
        {
            // Resets every slot to Color.Empty. As with the single clear, only the plate's blocks
            // change here.
            foreach (ColorBlock block in customColorPlate.ColorBlocks)
            {
                block.Color = Color.Empty;
            }
            customColorPlate.Paint();
        }

        /// <summary>
        /// Zoom in.
        /// </summary>
        public void ZoomIn()
        {
            // The take-turn control does the zooming, and CanZoomIn reports whether a further step
            // is possible.
            qColorTakeTurnControl.ZoomIn();
        }

        /// <summary>
        /// Zoom out.
        /// </summary>
        public void ZoomOut()
        {
            // The take-turn control does the zooming, and CanZoomOut reports whether a further
            // step is possible.
            qColorTakeTurnControl.ZoomOut();
        }

        /// <summary>
        /// On FileOk event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of CancelEventArgs.</param>
        private void openFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            // Attached only to the dialog that Import builds. Other senders are ignored.
            if (sender is OpenFileDialog openFileDialog)
            {
                // Compares the extension without regard to case, so "colors.QCL" is accepted and
                // "colors.txt" is refused.
                if (string.Compare(Path.GetExtension(openFileDialog.FileName), ".qcl", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    // Uses the application's product name in both the text and the title.
                    MessageBox.Show(@"Please select a " + Application.ProductName + @" file.(as *.qcl)", Application.ProductName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Setting Cancel keeps the open dialog on screen so the user can pick another
                    // file.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Import settings from qcl file.
        /// </summary>
        public bool Import()
        {
            // Lets the user pick a .qcl file, loads it, and appends its non-empty custom colors
            // after the last filled slot of the custom plate. Returns the loader's result, or
            // false when the dialog is cancelled or there is no room.
            var openFileDialog = new OpenFileDialog
            {
                Title = @"Import File",
                Filter = string.Format(@"{0} Files ({1})|{1}", Application.ProductName, @"*.qcl"),
                RestoreDirectory = true
            };
            // Attaches the extension check, so a wrongly typed file name is rejected before
            // ShowDialog returns.
            openFileDialog.FileOk += openFileDialog_FileOk;
            // Any result other than OK, such as Cancel or closing the dialog, makes the method
            // return false.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // A new file object is created for each import, and only its first settings entry
                // is used below.
                var qclFile = new QclFile();
                // Load reports success as a bool. On false the colors stay as they were, and false
                // is returned at the end.
                var result = qclFile.Load(openFileDialog.FileName);
                if (result)
                {
                    // The plate counts as full when its last slot holds a color, even if earlier
                    // slots are empty, because imported colors only go after the last filled slot.
                    if (customColorPlate.ColorBlocks[customColorPlate.ColorBlocks.Count - 1].Color != Color.Empty)
                    {
                        MessageBox.Show(@"There is no space to add color.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    if (customColorPlate != null)
                    {
                        // A file with no settings entries changes nothing, but the method still
                        // returns the loader's true.
                        if (qclFile.Settings != null && qclFile.Settings.Count > 0)
                        {
                            // This local hides the field of the same name. Only the imported
                            // custom colors are read from it, not the marks or pins.
                            var qColorSettings = qclFile.Settings[0];
                            var importColors = new List<Color>();
                            // Empty entries in the file are skipped, so saved gaps are not
                            // imported.
                            foreach (var color in qColorSettings.CustomColors)
                            {
                                if (color != Color.Empty) importColors.Add(color);
                            }
                            // Scans from the end for the last filled slot and starts just after
                            // it. With 32 slots and slot 4 the last filled one, start_ becomes 5.
                            // If all are empty the loop reaches i == 0 and start_ becomes 0.
                            var start_ = -1;
                            for (var i = customColorPlate.ColorBlocks.Count - 1; i >= 0; i--)
                            {
                                if (customColorPlate.ColorBlocks[i].Color != Color.Empty)
                                {
                                    start_ = i + 1;
                                    break;
                                }
                                if (i == 0) start_ = 0;
                            }
                            // start_ equals the block count only when the last slot is filled,
                            // which the earlier check already turns away. This branch guards that
                            // bound.
                            if (0 <= start_ && start_ < customColorPlate.ColorBlocks.Count)
                            {
                                // Fills consecutive slots until the import list is used up. For
                                // example, with start_ 30 and five imported colors, slots 30 and
                                // 31 are filled and the other three are dropped.
                                for (var i = start_; i < customColorPlate.ColorBlocks.Count; i++)
                                {
                                    if (importColors.Count > 0)
                                    {
                                        customColorPlate.ColorBlocks[i].Color = importColors[0];
                                        importColors.RemoveAt(0);
                                    }
                                }
                                // Brings the plate's own Colors list in line with the blocks that
                                // were just changed.
                                customColorPlate.Colors.Clear();
                                foreach (var block in customColorPlate.ColorBlocks)
                                {
                                    customColorPlate.Colors.Add(block.Color);
                                }
                                customColorPlate.Paint();
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                // Reports the loader's result, even when the settings list in the file was empty.
                return result;
            }
            return false;
        }

        /// <summary>
        /// On SaveFileDialog's OK Event Handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of CancelEventArgs.</param>
        private void saveFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            // Runs when the user confirms a save name. A missing or repeated pin name makes
            // CheckRGBChannelSetting return false.
            if (!CheckRGBChannelSetting())
            {
                // Setting Cancel on the event keeps the save dialog open so the pins can be
                // changed first.
                if (MessageBox.Show(@"Pin settings of R, G, B can not be the same.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Export settings to qcl file.
        /// </summary>
        public bool Export()
        {
            // Writes the current settings, inputs and custom colors into a .qcl file chosen by the
            // user.
            var saveFileDialog = new SaveFileDialog
            {
                Filter = string.Format(@"{0} Files ({1})|{1}", Application.ProductName, @"*.qcl")
            };
            // Pin check runs before ShowDialog returns, so a save with repeated pins cannot be
            // confirmed.
            saveFileDialog.FileOk += saveFileDialog_FileOk;
            // Suggests "<Name>.qcl" when the settings have a non-empty Name, and "QColor.qcl"
            // otherwise.
            if (qColorSettings != null)
            {
                if (qColorSettings.Name != "")
                    saveFileDialog.FileName = qColorSettings.Name + @".qcl";
                else
                    saveFileDialog.FileName = @"QColor.qcl";
            }
            else
                saveFileDialog.FileName = @"QColor.qcl";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The extension test is case-sensitive, so "colors" becomes "colors.qcl" but
                // "colors.QCL" becomes "colors.QCL.qcl".
                if (!saveFileDialog.FileName.EndsWith(".qcl")) saveFileDialog.FileName = saveFileDialog.FileName + ".qcl";
                var qclFile = new QclFile();
                // Needs Initialize to have run, because product name, version, range and marks all
                // come from qColorSettings.
                qclFile.ProductName = qColorSettings.ProductName;
                qclFile.ProductVersion = qColorSettings.ProductVersion;
                qclFile.FilePath = saveFileDialog.FileName;
                // Snapshot for the file. Ratios, offsets and pins come from the inputs, the other
                // values come from qColorSettings, and Length is End minus Start, so a range of
                // 200 to 1200 gives 1000.
                CurrentSettings = new QColorDialogSettings
                {
                    ProductName = qColorSettings.ProductName,
                    ProductVersion = qColorSettings.ProductVersion,
                    Name = qColorSettings.Name,
                    TimeBase = qColorSettings.TimeBase,
                    SelectedRange = new Range(qColorSettings.SelectedRange.Start, qColorSettings.SelectedRange.End),
                    Length = qColorSettings.SelectedRange.End - qColorSettings.SelectedRange.Start,
                    Loop = qColorSettings.Loop,
                    Ratios = GetCurrentRatios(),
                    Offsets = GetCurrentOffsets(),
                    Pins = GetSelectedChannels(),
                    ChannelNames = qColorSettings.ChannelNames,
                    ColorMarks = qColorSettings.ColorMarks
                };
                // Custom colors come from the plate's blocks, empty slots included, so slot
                // positions survive a save.
                CurrentSettings.CustomColors.Clear();
                foreach (ColorBlock block in customColorPlate.ColorBlocks)
                {
                    CurrentSettings.CustomColors.Add(block.Color);
                }
                // Checked again after the snapshot. ReplaceChannels is only filled when the three
                // pins are set and all differ.
                if (CheckRGBChannelSetting())
                {
                    CurrentSettings.ReplaceChannels = qColorTakeTurnControl.GetRGBChannels();
                }
                else
                {
                    MessageBox.Show(@"RGB channel can not be blank!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // The snapshot becomes the file's only settings entry, and Save writes it to the
                // FilePath set above.
                qclFile.Settings.Add(CurrentSettings);
                qclFile.Save();
            }
            return false;
        }

        /// <summary>
        /// Undo last action.
        /// </summary>
        public bool Undo()
        {
            // The undo manager reverses its most recent record or group. The return value is true
            // whether or not a record existed, so use CanUndo to find out.
            actionRecorder.Undo();
            return true;
        }

        /// <summary>
        /// Redo last action.
        /// </summary>
        public bool Redo()
        {
            // The return value is true whether or not a record existed, so use CanRedo beforehand.
            actionRecorder.Redo();
            return true;
        }
        #endregion

        #region PropertyAccessor

        /// <summary>
        /// Current settings of current QColorDialog.
        /// </summary>
        public QColorDialogSettings CurrentSettings { get; private set; }

        /// <summary>
        /// Gets or sets if cycle executing or wave executing.
        /// </summary>
        public bool Loop
        {
            // Reads false before Initialize has stored settings.
            get => qColorSettings != null && qColorSettings.Loop;
            set
            {
                // Before Initialize the assignment is dropped.
                if (qColorSettings != null)
                {
                    qColorSettings.Loop = value;
                    // Passes the new value on to the take-turn control so its preview follows.
                    SetLoopSetting(qColorSettings.Loop);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current preview display.
        /// </summary>
        public PreviewRGB PreviewDisplay
        {
            // Falls back to RGB while the take-turn control does not exist.
            get => qColorTakeTurnControl?.PreviewDisplay ?? PreviewRGB.RGB;
            set
            {
                // Only the take-turn control changes here. The R/G/B toggle buttons are not
                // updated to match.
                if (qColorTakeTurnControl != null)
                    qColorTakeTurnControl.PreviewDisplay = value;
            }
        }

        /// <summary>
        /// Determine if the last action can be undone.
        /// </summary>
        public bool CanUndo => actionRecorder.CanUndo;

        /// <summary>
        /// Determine if the last undone action can be redone.
        /// </summary>
        public bool CanRedo => actionRecorder.CanRedo;

        /// <summary>
        /// Gets or sets if MarkViewButton is selected.
        /// </summary>
        public bool MarkView
        {
            // True means the marks are drawn in color view, false means text view.
            get => qColorTakeTurnControl?.ViewMode == ViewMode.Color;
            set
            {
                if (qColorTakeTurnControl != null)
                {
                    // Refresh repaints the marks at once in the new view mode.
                    qColorTakeTurnControl.ViewMode = value ? ViewMode.Color : ViewMode.Text;
                    qColorTakeTurnControl.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets if ColorWheelButton is selected.
        /// </summary>
        public bool ColorWheelMode
        {
            // Reflects the wheel control's pick-color mode, and reads false when the control is
            // missing.
            get => qColorWheelControl != null && qColorWheelControl.PickColorMode;
            set
            {
                if (qColorWheelControl != null)
                {
                    qColorWheelControl.PickColorMode = !qColorWheelControl.PickColorMode;
                }
            }
        }

        /// <summary>
        /// Determine if color marks can do equal interval.
        /// </summary>
        public bool CanEqualInterval => qColorTakeTurnControl.CanEqualInterval;

        /// <summary>
        /// Determine if color marks can zoom in.
        /// </summary>
        public bool CanZoomIn => qColorTakeTurnControl.CanZoomIn;

        /// <summary>
        /// Determine if color marks can zoom out.
        /// </summary>
        public bool CanZoomOut => qColorTakeTurnControl.CanZoomOut;

        /// <summary>
        /// Determine if current color point can ColorWheelMode.
        /// </summary>
        public bool CanPickColorMode => qColorWheelControl != null && qColorWheelControl.SelectedColorPoints.Count == 1 && qColorWheelControl.CurrentColorPoint != null;
        #endregion

        #region Constructors

        /// <summary>
        /// QColorDialog constructor.
        /// </summary>
        public QColorDialog()
        {
            // Must run first, because every Initialize method below attaches handlers to controls
            // that InitializeComponent creates.
            InitializeComponent();
            // Loads the window icon from a resource embedded in the executing assembly.
            Icon = new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.Action.Resources.QColorDialog.QColor.ico"));
            // Makes the Esc key act as the Cancel button.
            CancelButton = cancelButton;
            backgroundBrush = new SolidBrush(SystemColors.Control);
            separationLinePen = new Pen(Color.Blue);
            // The toolbar items are built with this form as their owner, so their status checks
            // can read the Can* properties.
            InitializeToolBar();
            InitializeActionPreviewRegion();
            // The wheel's context menu and MouseMove handler are set up before the take-turn
            // control is linked to the wheel.
            InitializeQColorWheelControl();
            InitializeQColorTakeTurnControl();
            // Offsets get a range of -100 to 100 before any value is assigned, because
            // NumericUpDown rejects values outside its range.
            InitializeOffsetSettings();
            InitializeRatioSettings();
            InitializePinSettings();
            // The timer starts here, before Initialize. Its tick handler reads controls and menus
            // only, not qColorSettings.
            InitializeRefreshStatus();
            // Runs after InitializeComponent, so the ranges it sets, such as hue 0 to 360, replace
            // the designer's maximum of 255.
            InitializeProperties();
            // KeyPreview lets the form see L and M before the focused child control handles them.
            KeyPreview = true;
            KeyDown += QColorDialog_KeyDown;
        }

        /// <summary>
        /// On KeyDown event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of KeyEventArgs.</param>
        private void QColorDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes the modifiers, so Shift+L or Ctrl+M do not match these cases.
            switch (e.KeyData)
            {
                // L switches loop mode in settings and in the take-turn control, without going
                // through the Loop property.
                case Keys.L:
                    if (qColorSettings != null)
                    {
                        qColorSettings.Loop = !qColorSettings.Loop;
                        SetLoopSetting(qColorSettings.Loop);
                    }
                    break;
                case Keys.M:
                    // Same test as CanPickColorMode: exactly one selected point and a current
                    // point.
                    if (qColorWheelControl?.SelectedColorPoints.Count == 1 && qColorWheelControl.CurrentColorPoint != null)
                    {
                        qColorWheelControl.PickColorMode = !qColorWheelControl.PickColorMode;
                    }
                    break;
            }
        }

        /// <summary>
        /// On paint background event handler.
        /// </summary>
        /// <param name="e">Event arguments of PaintEventArgs.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        /// <summary>
        /// On paint event handler.
        /// </summary>
        /// <param name="e">Event arguments of PaintEventArgs.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the full background here, because OnPaintBackground was left empty.
            e.Graphics.FillRectangle(backgroundBrush, 0, 0, Width, Height);
            // The line sits 76 pixels above the bottom and runs from x = 12 to 22 pixels short of
            // the right edge.
            e.Graphics.DrawLine(separationLinePen, 12, Height - 76, Width - 22, Height - 76);
            // Base painting runs after the custom fill, so Paint subscribers draw on top of it.
            base.OnPaint(e);
        }

        /// <summary>
        /// On MouseLeave event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void exchangeMarkViewButton_MouseLeave(object sender, EventArgs e)
        {
            // Hides the tooltip that MouseEnter opened on this form.
            exchangeMarkViewButtonTip.Hide(this);
        }

        /// <summary>
        /// On MouseEnter event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void exchangeMarkViewButton_MouseEnter(object sender, EventArgs e)
        {
            // Puts the tooltip at the cursor, converted from screen to client coordinates because
            // Show takes a client point.
            var mousePosition = PointToClient(MousePosition);
            var point = new Point(mousePosition.X, mousePosition.Y);
            exchangeMarkViewButtonTip.Show("View", this, point);
        }

        /// <summary>
        /// On Tick event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // Every 500 ms, updates the enabled and checked state of menu and toolbar items. Only
            // items that implement IStatusUpdate take part.
            if (colorWheelPopMenu != null)
            {
                // Suspending layout during the loop keeps each item update from causing its own
                // layout pass.
                colorWheelPopMenu.SuspendLayout();
                foreach (var obj in colorWheelPopMenu.Items)
                {
                    if (!(obj is IStatusUpdate statusUpdate)) continue;
                    statusUpdate.UpdateStatus();
                }
                colorWheelPopMenu.ResumeLayout();
                // While pick-color mode is on, the wheel control gets no context menu, so a
                // right-click does not open it.
                if (qColorWheelControl.PickColorMode)
                {
                    qColorWheelControl.ContextMenuStrip = null;
                }
                else
                {
                    qColorWheelControl.ContextMenuStrip = colorWheelPopMenu;
                    // A new Opening subscription is added on each tick while pick mode is off. The
                    // handler cancels the menu if pick mode is on when it opens.
                    qColorWheelControl.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
                    foreach (var obj in colorWheelPopMenu.Items)
                    {
                        if (obj is MenuCommand)
                        {
                            var menuCommand = obj as MenuCommand;
                            var menuCommandType = menuCommand.Type;
                            switch (menuCommandType)
                            {
                                case MenuCommandType.Add:
                                    // The Add command receives the last wheel mouse position
                                    // through Tag.
                                    menuCommand.Tag = colorWheelMousePosition;
                                    break;
                                case MenuCommandType.GradualChange:
                                case MenuCommandType.NoChange:
                                case MenuCommandType.OnRoute:
                                    // The three type commands receive the take-turn control
                                    // through Tag.
                                    menuCommand.Tag = qColorTakeTurnControl;
                                    break;
                            }
                        }
                    }
                }
            }

            // The toolbar items also implement IStatusUpdate, so the same refresh runs over them.
            if (qColorToolBar != null)
            {
                qColorToolBar.SuspendLayout();
                foreach (var obj in qColorToolBar.Items)
                {
                    if (!(obj is IStatusUpdate statusUpdate)) continue;
                    statusUpdate.UpdateStatus();
                }
                qColorToolBar.ResumeLayout();
            }
        }

        /// <summary>
        /// Initialize RefreshStatus.
        /// </summary>
        private void InitializeRefreshStatus()
        {
            // Polls every 500 ms instead of reacting to each state change, so a button may show a
            // stale state for up to half a second.
            updateTimer = new Timer();
            updateTimer.Tick += updateTimer_Tick;
            updateTimer.Interval = 500;
            updateTimer.Start();
        }

        /// <summary>
        /// Initialize properties.
        /// </summary>
        private void InitializeProperties()
        {
            // Listens to MouseDown instead of CheckedChanged, so when the refresh methods set
            // Checked in code the mark type is not applied again.
            noChangeRadioButton.MouseDown += markType_Changed;
            gradualChangeRadioButton.MouseDown += markType_Changed;
            onRouteRadioButton.MouseDown += markType_Changed;
            // This step only lasts until Initialize, where RefreshProperties replaces it with
            // TimeBase.
            timeNumericUpDown.Increment = 7.8125M;
            timeNumericUpDown.ValueChanged += timeNumericUpDown_ValueChanged;
            timeNumericUpDown.LostFocus += timeNumericUpDown_LostFocus;
            timeNumericUpDown.KeyDown += numericUpDown_KeyDown;
            timeNumericUpDown.KeyPress += numericUpDown_KeyPress;
            colorMarginPen = new Pen(SystemColors.ControlDark);
            colorPreviewPictureBox.Paint += colorPreviewPictureBox_Paint;
            // Hue runs from 0 to 360 degrees, while saturation and brightness below run from 0 to
            // 255.
            hueNumericUpDown.Maximum = 360;
            hueNumericUpDown.Minimum = 0;
            hueNumericUpDown.Increment = 1;
            hueNumericUpDown.ValueChanged += hsbNumericUpDown_ValueChanged;
            hueNumericUpDown.KeyDown += numericUpDown_KeyDown;
            hueNumericUpDown.KeyPress += numericUpDown_KeyPress;
            saturationNumericUpDown.Maximum = 255;
            saturationNumericUpDown.Minimum = 0;
            saturationNumericUpDown.Increment = 1;
            saturationNumericUpDown.ValueChanged += hsbNumericUpDown_ValueChanged;
            saturationNumericUpDown.KeyDown += numericUpDown_KeyDown;
            saturationNumericUpDown.KeyPress += numericUpDown_KeyPress;
            brightnessNumericUpDown.Maximum = 255;
            brightnessNumericUpDown.Minimum = 0;
            brightnessNumericUpDown.Increment = 1;
            brightnessNumericUpDown.ValueChanged += hsbNumericUpDown_ValueChanged;
            brightnessNumericUpDown.KeyDown += numericUpDown_KeyDown;
            brightnessNumericUpDown.KeyPress += numericUpDown_KeyPress;
            // The RGB inputs keep the designer's range of 0 to 255. Designer code also attaches a
            // KeyPress filter with the same rules.
            rNumericUpDown.ValueChanged += rgbNumericUpDown_ValueChanged;
            rNumericUpDown.KeyDown += numericUpDown_KeyDown;
            rNumericUpDown.KeyPress += numericUpDown_KeyPress;
            gNumericUpDown.ValueChanged += rgbNumericUpDown_ValueChanged;
            gNumericUpDown.KeyDown += numericUpDown_KeyDown;
            gNumericUpDown.KeyPress += numericUpDown_KeyPress;
            bNumericUpDown.ValueChanged += rgbNumericUpDown_ValueChanged;
            bNumericUpDown.KeyDown += numericUpDown_KeyDown;
            bNumericUpDown.KeyPress += numericUpDown_KeyPress;
            // Basic colors are set up before custom colors. Both plates use the same 16 × 2 grid.
            InitializeBasicColors();
            InitializeCustomColors();
        }

        /// <summary>
        /// Initialize basic colors.
        /// </summary>
        private void InitializeBasicColors()
        {
            // Seven hue families of four shades each, from full to light, then four neutrals: 28 +
            // 4 = 32 colors, which fills the 16 × 2 grid exactly.
            basicColorsLabel.ForeColor = Color.FromArgb(0, 70, 213);
            basicColors.Add(Color.Red);
            basicColors.Add(Color.FromArgb(255, 64, 64));
            basicColors.Add(Color.FromArgb(255, 128, 128));
            basicColors.Add(Color.FromArgb(255, 192, 192));
            basicColors.Add(Color.Orange);
            basicColors.Add(Color.FromArgb(255, 165, 64));
            basicColors.Add(Color.FromArgb(255, 165, 128));
            basicColors.Add(Color.FromArgb(255, 165, 192));
            basicColors.Add(Color.Yellow);
            basicColors.Add(Color.FromArgb(255, 255, 64));
            basicColors.Add(Color.FromArgb(255, 255, 128));
            basicColors.Add(Color.FromArgb(255, 255, 192));
            basicColors.Add(Color.Green);
            basicColors.Add(Color.FromArgb(64, 255, 64));
            basicColors.Add(Color.FromArgb(128, 255, 128));
            basicColors.Add(Color.FromArgb(192, 255, 192));
            basicColors.Add(Color.Blue);
            basicColors.Add(Color.FromArgb(64, 64, 255));
            basicColors.Add(Color.FromArgb(128, 128, 255));
            basicColors.Add(Color.FromArgb(192, 192, 255));
            basicColors.Add(Color.Indigo);
            basicColors.Add(Color.FromArgb(75, 25, 130));
            basicColors.Add(Color.FromArgb(75, 50, 130));
            basicColors.Add(Color.FromArgb(75, 75, 130));
            basicColors.Add(Color.Purple);
            basicColors.Add(Color.FromArgb(128, 32, 128));
            basicColors.Add(Color.FromArgb(128, 64, 128));
            basicColors.Add(Color.FromArgb(128, 96, 128));
            basicColors.Add(Color.Black);
            basicColors.Add(Color.Gray);
            basicColors.Add(Color.LightGray);
            basicColors.Add(Color.White);
            // 16 columns by 2 rows give the 32 cells the list above fills.
            basicColorPlate.ColumnsCount = 16;
            basicColorPlate.RowsCount = 2;
            basicColorPlate.Colors = basicColors;
            // Attached after the Colors list is set, so clicks reach blocks built from these
            // colors.
            basicColorPlate.MouseDown += basicColorPlate_MouseDown;
            basicColorPlate.Paint();
        }

        /// <summary>
        /// On basicColorPlate MouseDown event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of MouseEventArgs.</param>
        private void basicColorPlate_MouseDown(object sender, MouseEventArgs e)
        {
            // A left click sets every selected wheel point to the clicked block's color. The loop
            // stops at the first block under the cursor.
            if (e.Button == MouseButtons.Left)
            {
                if (basicColorPlate != null)
                {
                    foreach (var block in basicColorPlate.ColorBlocks)
                    {
                        if (block.Contains(e.Location))
                        {
                            if (qColorWheelControl != null)
                            {
                                foreach (QColorWheelControlColorPoint colorPoint in qColorWheelControl.SelectedColorPoints)
                                {
                                    // Builds a new point color from the block color. Each point's
                                    // color change is then reported through the take-turn
                                    // control's ContentChanged event.
                                    colorPoint.Color = new QColorWheelControlColorPointColor(block.Color);
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initialize custom colors.
        /// </summary>
        private void InitializeCustomColors()
        {
            // Sets up the 32 empty custom slots, edit mode, and the mouse, keyboard and context
            // menu handlers.
            addCustomColorButton.Click += addCustomColorButton_Click;
            customColorsLabel.ForeColor = Color.FromArgb(0, 70, 213);
            // 32 empty slots, to match the 16 × 2 grid set just below.
            for (var i = 0; i < 32; i++)
            {
                customColors.Add(Color.Empty);
            }
            // Edit mode is used only for this plate. The basic plate keeps Normal mode.
            customColorPlate.Mode = ColorPlateMode.Edit;
            customColorPlate.ColumnsCount = 16;
            customColorPlate.RowsCount = 2;
            customColorPlate.Colors = customColors;
            customColorPlate.Paint();
            customColorPlate.MouseDown += customColorPlate_MouseDown;
            customColorPlate.MouseEnter += customColorPlate_MouseEnter;
            customColorPlate.KeyDown += customColorPlate_KeyDown;
            // The context menu factory gets this form as owner, so its commands can call
            // AddCustomColor and the clear methods.
            customColorPlate.ContextMenuStrip = ContextMenuFactory.Create(this, ContextMenuTypes.CustomColorPlate);
        }

        /// <summary>
        /// On customColorPlate KeyDown event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of KeyEventArgs.</param>
        private void customColorPlate_KeyDown(object sender, KeyEventArgs e)
        {
            // The arrow keys move the single selected slot. Up and Down move by one row of
            // ColumnsCount (16), and Left and Right move by one slot.
            switch (e.KeyData)
            {
                case Keys.Up:
                    // Moves up only if the target is not negative. From slot 20, Up goes to 4, and
                    // from slot 5 it stays.
                    if (currentCustomColorBlockIndex - customColorPlate.ColumnsCount >= 0)
                    {
                        customColorPlate.ColorBlocks[currentCustomColorBlockIndex].IsSelected = false;
                        currentCustomColorBlockIndex -= customColorPlate.ColumnsCount;
                        customColorPlate.ColorBlocks[currentCustomColorBlockIndex].IsSelected = true;
                        customColorPlate.Paint();
                    }
                    break;
                case Keys.Down:
                    // Uses basicColors.Count, which is 32, as the upper bound, the same as the
                    // custom slot count. From 5, Down goes to 21, and from 20 it stays because 36
                    // is not below 32.
                    if (currentCustomColorBlockIndex + customColorPlate.ColumnsCount < basicColors.Count)
                    {
                        customColorPlate.ColorBlocks[currentCustomColorBlockIndex].IsSelected = false;
                        currentCustomColorBlockIndex += customColorPlate.ColumnsCount;
                        customColorPlate.ColorBlocks[currentCustomColorBlockIndex].IsSelected = true;
                        customColorPlate.Paint();
                    }
                    break;
                case Keys.Left:
                    if (currentCustomColorBlockIndex - 1 >= 0)
                    {
                        customColorPlate.ColorBlocks[currentCustomColorBlockIndex].IsSelected = false;
                        currentCustomColorBlockIndex--;
                        customColorPlate.ColorBlocks[currentCustomColorBlockIndex].IsSelected = true;
                        customColorPlate.Paint();
                    }
                    break;
                case Keys.Right:
                    // From slot 31, Right stays because 32 is not below 32.
                    if (currentCustomColorBlockIndex + 1 < basicColors.Count)
                    {
                        customColorPlate.ColorBlocks[currentCustomColorBlockIndex].IsSelected = false;
                        currentCustomColorBlockIndex++;
                        customColorPlate.ColorBlocks[currentCustomColorBlockIndex].IsSelected = true;
                        customColorPlate.Paint();
                    }
                    break;
                // Insert stores the current RGB color into the selected slot, and Delete empties
                // the selected slots.
                case Keys.Insert:
                    AddCustomColor();
                    break;
                case Keys.Delete:
                    ClearSelectedCustomColor();
                    break;
            }
        }

        /// <summary>
        /// On customColorPlate MouseEnter event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void customColorPlate_MouseEnter(object sender, EventArgs e)
        {
            // Focuses the plate when the mouse enters it, so arrow, Insert and Delete keys reach
            // its KeyDown handler.
            customColorPlate.Focus();
        }

        /// <summary>
        /// On customColorPlate MouseDown event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of MouseEventArgs.</param>
        private void customColorPlate_MouseDown(object sender, MouseEventArgs e)
        {
            // Right-clicks also select a slot, so context menu commands act on the slot under the
            // cursor.
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                if (customColorPlate != null)
                {
                    foreach (var block in customColorPlate.ColorBlocks)
                    {
                        if (block.Contains(e.Location))
                        {
                            // The clicked slot becomes current even when it is empty. Only a
                            // filled slot pushes its color to the selected wheel points.
                            currentCustomColorBlockIndex = customColorPlate.ColorBlocks.IndexOf(block);
                            if (block.Color != Color.Empty)
                            {
                                if (qColorWheelControl != null)
                                {
                                    foreach (QColorWheelControlColorPoint colorPoint in qColorWheelControl.SelectedColorPoints)
                                    {
                                        colorPoint.Color = new QColorWheelControlColorPointColor(block.Color);
                                    }
                                }
                            }
                            break;
                        }
                    }
                    // Clears every selection and then selects only the current slot, so the plate
                    // has a single selection.
                    foreach (var block in customColorPlate.ColorBlocks)
                    {
                        block.IsSelected = false;
                    }
                    if (currentCustomColorBlockIndex != -1) customColorPlate.ColorBlocks[currentCustomColorBlockIndex].IsSelected = true;
                    customColorPlate.Paint();
                }
            }
        }

        /// <summary>
        /// On addCustomColorButton Click event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void addCustomColorButton_Click(object sender, EventArgs e)
        {
            // Focuses the plate first, then stores the current RGB color into the selected slot.
            if (!customColorPlate.Focused) customColorPlate.Focus();
            AddCustomColor();
        }

        /// <summary>
        /// On markType Changed event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of MouseEventArgs.</param>
        private void markType_Changed(object sender, MouseEventArgs e)
        {
            // Runs on MouseDown, before the radio button would check itself, so it checks the
            // button by hand and then reads the group.
            var radioButton = sender as RadioButton;
            var button = radioButton;
            if (button?.Checked == false) button.Checked = true;
            if (qColorWheelControl?.ColorPoints.Count > 0)
            {
                // GradualChange is the fallback if no radio button is checked.
                var colorMode = ColorMode.GradualChange;
                if (noChangeRadioButton.Checked)
                    colorMode = ColorMode.NoChange;
                else if (gradualChangeRadioButton.Checked)
                    colorMode = ColorMode.GradualChange;
                else if (onRouteRadioButton.Checked)
                    colorMode = ColorMode.OnRoute;
                // Painting of the take-turn control is suspended while the mode of each selected
                // point is set, and turned back on after the loop.
                qColorTakeTurnControl.EnablePaint = false;
                foreach (var colorPoint in qColorWheelControl.ColorPoints)
                {
                    if (colorPoint.Selected)
                    {
                        colorPoint.Mode = colorMode;                       
                    }
                }
                qColorTakeTurnControl.EnablePaint = true;
            }
        }

        /// <summary>
        /// Determine if the offset is duplicated.
        /// </summary>
        /// <param name="Offset">Offset value.</param>
        /// <returns>if the offset is duplicated return true, if not return false</returns>
        private bool IsDuplicated(double Offset)
        {
            // Exact double comparison against every mark, the current one included. Returns true
            // at the first match.
            var sameOffsetEncountered = false;
            for (var i = qColorSettings.ColorMarks.Count - 1; i >= 0; i--)
            {
                if (qColorSettings.ColorMarks[i].Offset == Offset)
                {
                    sameOffsetEncountered = true;
                    break;
                }
            }
            return sameOffsetEncountered;
        }

        /// <summary>
        /// On timeNumericUpDown ValueChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void timeNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Runs only when the user changed the value. Code that sets the value sets condition
            // to TimeChanged first.
            if (condition == RefreCondition.None)
            {               
                if (qColorWheelControl?.CurrentColorPoint != null)
                {
                    var index = qColorWheelControl.CurrentColorPoint.Index;
                    // Snaps to the nearest TimeBase step. With TimeBase 7.8125 and value 20, the
                    // neighbours are 15.625 and 23.4375, and 23.4375 is closer, so it is chosen.
                    var time = Convert.ToDouble(timeNumericUpDown.Value);
                    time = AlignToTimeBase(time, qColorSettings.TimeBase);
                    var duplicated = false;
                    // A new time that equals any mark's offset, the selected mark's own included,
                    // counts as taken.
                    foreach (var mark in qColorSettings.ColorMarks)
                    {
                        if (mark.Offset == time)
                        {
                            duplicated = true;
                            break;
                        }
                    }
                    if (duplicated)
                    {
                        // The control's Text is compared with the snapped time to choose a
                        // direction. A lower target searches downward and any other searches
                        // upward, one TimeBase at a time.
                        var oldTime = Convert.ToDouble(timeNumericUpDown.Text);
                        var restore = false;
                        if (oldTime > time)
                        {
                            // Steps down until a free offset is found. Passing below
                            // SelectedRange.Start gives up and sets restore.
                            while (IsDuplicated(time))
                            {
                                time -= qColorSettings.TimeBase;
                                if (time < qColorSettings.SelectedRange.Start)
                                {
                                    restore = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Steps up until a free offset is found. Passing above
                            // SelectedRange.End gives up and sets restore.
                            while (IsDuplicated(time))
                            {
                                time += qColorSettings.TimeBase;
                                if (time > qColorSettings.SelectedRange.End)
                                {
                                    restore = true;
                                    break;
                                }
                            }
                        }
                        if (restore)
                        {
                            // Puts the selected mark's offset back with the guard on, so this
                            // handler ignores its own change.
                            condition = RefreCondition.TimeChanged;
                            timeNumericUpDown.Value = (decimal)currentMark.Offset;
                            condition = RefreCondition.None;
                            return;
                        }
                    }
                    // Moves the current point's mark to the snapped, free time.
                    qColorTakeTurnControl.SetMarkOffset(index, time);
                }
            }
        }

        /// <summary>
        /// On timeNumericUpDown LostFocus event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void timeNumericUpDown_LostFocus(object sender, EventArgs e)
        {
            // On focus loss the value is sent as it stands, without TimeBase snapping or a
            // duplicate check.
            if (qColorWheelControl?.CurrentColorPoint != null)
            {
                var time = Convert.ToDouble(timeNumericUpDown.Value);
                qColorTakeTurnControl.SetMarkOffset(qColorWheelControl.CurrentColorPoint.Index, time);
            }
        }

        /// <summary>
        /// On colorPreviewPictureBox Paint event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of PaintEventArgs.</param>
        private void colorPreviewPictureBox_Paint(object sender, PaintEventArgs e)
        {
            // Fills the box with the selected mark's color once a brush exists, then draws a
            // 1-pixel border inside the box.
            if (colorPreviewPictureBoxBrush != null)
                e.Graphics.FillRectangle(colorPreviewPictureBoxBrush,
                    0,
                    0,
                    colorPreviewPictureBox.Width,
                    colorPreviewPictureBox.Height);
            e.Graphics.DrawRectangle(colorMarginPen,
                0,
                0,
                colorPreviewPictureBox.Width - 1,
                colorPreviewPictureBox.Height - 1);
            if (currentMark != null)
            {
                // The badge is sized to fit "999" plus 2 pixels, so IDs of up to three digits fit
                // in the same box.
                var measureSize = e.Graphics.MeasureString("999", Font);
                var width = (int)(measureSize.Width + 2);
                var height = (int)(measureSize.Height + 2);
                // The badge sits in the bottom-right corner, 1 pixel in from the edges.
                var rectangle = new Rectangle(
                    colorPreviewPictureBox.Width - (width + 1),
                    colorPreviewPictureBox.Height - (height + 1),
                    width,
                    height);
                measureSize = e.Graphics.MeasureString(currentMark.ID, Font);
                // Centers the mark ID inside the badge, using the measured size of the ID string.
                var location = new PointF(colorPreviewPictureBox.Width - (width + 1) + width / 2 - measureSize.Width / 2, colorPreviewPictureBox.Height - (height + 1) + height / 2 - measureSize.Height / 2);
                // Fills the badge with an opaque pale yellow and draws a focus-style border around
                // it.
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255, 172)), rectangle);
                ControlPaint.DrawFocusRectangle(e.Graphics, rectangle, Color.Black, Color.FromArgb(255, 255, 255, 172));
                e.Graphics.DrawString(currentMark.ID, Font, new SolidBrush(Color.Black), location);
            }
        }

        /// <summary>
        /// On hsbNumericUpDown ValueChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void hsbNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Skips changes made in code while condition is set, so programmatic updates are not
            // sent back to the wheel.
            if (condition != RefreCondition.None) return;
            if (hueNumericUpDown != null && saturationNumericUpDown != null && brightnessNumericUpDown != null)
            {
                if (qColorWheelControl?.SelectedColorPoints.Count > 0)
                {
                    // The three values are cut to whole numbers. Hue runs from 0 to 360, and
                    // saturation and brightness from 0 to 255.
                    HSV hsv = new HSV((int)hueNumericUpDown.Value, (int)saturationNumericUpDown.Value, (int)brightnessNumericUpDown.Value);
                    // The guard stays set while the selected points take the new color, so any
                    // change this causes to the inputs is not handled again.
                    condition = RefreCondition.HSBChanged;
                    foreach (QColorWheelControlColorPoint colorPoint in qColorWheelControl.SelectedColorPoints)
                    {
                        colorPoint.Color = new QColorWheelControlColorPointColor(hsv);
                    }
                    condition = RefreCondition.None;
                }
            }
        }

        /// <summary>
        /// On hsbNumericUpDown LostFocus event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void hsbNumericUpDown_LostFocus(object sender, EventArgs e)
        {
            // Same update as the HSB ValueChanged handler, but without checking the guard first.
            if (hueNumericUpDown != null && saturationNumericUpDown != null && brightnessNumericUpDown != null)
            {
                if (qColorWheelControl?.SelectedColorPoints.Count > 0)
                {
                    HSV hsv = new HSV((int)hueNumericUpDown.Value, (int)saturationNumericUpDown.Value, (int)brightnessNumericUpDown.Value);
                    condition = RefreCondition.HSBChanged;
                    foreach (QColorWheelControlColorPoint colorPoint in qColorWheelControl.SelectedColorPoints)
                    {
                        colorPoint.Color = new QColorWheelControlColorPointColor(hsv);
                    }
                    condition = RefreCondition.None;
                }
            }
        }

        /// <summary>
        /// On rgbNumericUpDown ValueChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void rgbNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Skips changes made in code while condition is set.
            if (condition != RefreCondition.None) return;
            if (rNumericUpDown != null && gNumericUpDown != null && bNumericUpDown != null)
            {
                var red = (int)rNumericUpDown.Value;
                var green = (int)gNumericUpDown.Value;
                var blue = (int)bNumericUpDown.Value;
                // Each input holds a whole number from 0 to 255, so FromArgb builds an opaque
                // color.
                var color = Color.FromArgb(red, green, blue);
                // The guard is set before the selection check and cleared after it, even when no
                // point is selected.
                condition = RefreCondition.RGBChanged;
                if (qColorWheelControl?.SelectedColorPoints.Count > 0)
                {
                    foreach (QColorWheelControlColorPoint colorPoint in qColorWheelControl.SelectedColorPoints)
                    {
                        colorPoint.Color = new QColorWheelControlColorPointColor(color);
                    }
                }
                condition = RefreCondition.None;
            }
        }

        /// <summary>
        /// On rgbNumericUpDown LostFocus event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void rgbNumericUpDown_LostFocus(object sender, EventArgs e)
        {
            // Same update as the RGB ValueChanged handler, but without checking the guard first.
            if (rNumericUpDown != null && gNumericUpDown != null && bNumericUpDown != null)
            {
                var red = (int)rNumericUpDown.Value;
                var green = (int)gNumericUpDown.Value;
                var blue = (int)bNumericUpDown.Value;
                var color = Color.FromArgb(red, green, blue);
                condition = RefreCondition.RGBChanged;
                if (qColorWheelControl?.SelectedColorPoints.Count > 0)
                {
                    foreach (QColorWheelControlColorPoint colorPoint in qColorWheelControl.SelectedColorPoints)
                    {
                        colorPoint.Color = new QColorWheelControlColorPointColor(color);
                    }
                }
                condition = RefreCondition.None;
            }
        }

        /// <summary>
        /// On numericUpDown KeyDown event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of KeyEventArgs.</param>
        private void numericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the OK button. NumericUpDown commits its typed text when it
            // loses focus, but OK is not clicked.
            if (e.KeyData == Keys.Return)
            {
                okButton.Focus();
            }
        }

        /// <summary>
        /// On numericUpDown KeyPress event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of KeyPressEventArgs.</param>
        private void numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allows digits, Backspace (8), Enter (13) and '.', and drops any other character.
            // char.IsNumber also accepts non-ASCII numeric characters.
            if (!(char.IsNumber(e.KeyChar) || e.KeyChar == (char)8 || e.KeyChar == (char)13 || e.KeyChar == '.')) e.Handled = true;
            else e.Handled = false;
        }

        /// <summary>
        /// Create color from ahsb.
        /// </summary>
        /// <param name="Alpha">Alpha ranges 0 to 255.</param>
        /// <param name="Hue">Hue ranges 0 to 360.</param>
        /// <param name="Saturation">Saturation ranges 0 to 1.</param>
        /// <param name="Brightness">Brightness ranges 0 to 1.</param>
        public static Color ColorFromAHSB(int Alpha, float Hue, float Saturation, float Brightness)
        {
            // Each input must be in range or a plain Exception is thrown. Hue must lie in [0,
            // 360], and saturation and brightness in [0, 1].
            if (0 > Alpha || 255 < Alpha)
            {
                throw new Exception("Alpha is out of range.");
            }
            if (0f > Hue || 360f < Hue)
            {
                throw new Exception("Hue is out of range.");
            }
            if (0f > Saturation || 1f < Saturation)
            {
                throw new Exception("Saturation is out of range.");
            }
            if (0f > Brightness || 1f < Brightness)
            {
                throw new Exception("Brightness is out of range.");
            }
            // With zero saturation the color is gray. Brightness 0.5 gives 127.5 for each channel,
            // which Convert.ToInt32 rounds to the even 128.
            if (0 == Saturation)
            {
                return Color.FromArgb(Alpha, Convert.ToInt32(Brightness * 255),
                                              Convert.ToInt32(Brightness * 255),
                                              Convert.ToInt32(Brightness * 255));
            }
            float middle;
            // middle is the largest channel: B(1 + S) when B ≤ 0.5, otherwise B + S − B·S. For H =
            // 90, S = 1, B = 0.5 that is 1.0.
            if (0.5 < Brightness)
            {
                middle = Brightness - (Brightness * Saturation) + Saturation;
            }
            else
            {
                middle = Brightness + (Brightness * Saturation);
            }
            float decremental;
            // decremental is the smallest channel, 2B − middle. In the example it is 0.
            decremental = Brightness + Brightness - middle;
            // index is the 60-degree sector, so 90 degrees gives index 1. Hue 360 gives 6, which
            // falls to the default case.
            int index = (int)Math.Floor(Hue / 60);
            // Hues from 300 up are moved below zero, so sector 5 is measured from red. For
            // example, 330 becomes −30.
            if (300 <= Hue)
            {
                Hue -= 360;
            }
            Hue /= 60;
            // Moves Hue into the range [−1, 1] around that sector's primary color. For 90 degrees:
            // 1.5 − 2·floor(2 / 2) = −0.5. For 330 degrees: −0.5 − 0 = −0.5.
            Hue -= 2 * (float)Math.Floor((index + 1) % 6 / 2f);
            float mediumish;
            // Even sectors raise the middle channel with Hue and odd sectors lower it. In the
            // example: 0 − (−0.5)·(1 − 0) = 0.5, which gives g = 128.
            if (index % 2 == 0)
            {
                mediumish = Hue * (middle - decremental) + decremental;
            }
            else
            {
                mediumish = decremental - Hue * (middle - decremental);
            }
            int r;
            int g;
            int b;
            // r, g and b hold the high, middle and low values here. They are not yet the red,
            // green and blue channels; the switch below assigns them.
            r = Convert.ToInt32(middle * 255);
            g = Convert.ToInt32(mediumish * 255);
            b = Convert.ToInt32(decremental * 255);
            // Puts the high, middle and low values into the right channels for each sector. Sector
            // 1 of the example returns (128, 255, 0).
            switch (index)
            {
                case 1:
                    return Color.FromArgb(Alpha, g, r, b);
                case 2:
                    return Color.FromArgb(Alpha, b, r, g);
                case 3:
                    return Color.FromArgb(Alpha, b, g, r);
                case 4:
                    return Color.FromArgb(Alpha, g, b, r);
                case 5:
                    return Color.FromArgb(Alpha, r, b, g);
                default:
                    return Color.FromArgb(Alpha, r, g, b);
            }
        }

        /// <summary>
        /// Convert a color to hsv. 
        /// </summary>
        /// <param name="color">Color</param>
        /// <param name="hue">Output hue degree</param>
        /// <param name="saturation">Output saturation(0, 1)</param>
        /// <param name="value">Output value(brightness), in (0, 1)</param>
        public static void ColorToHSV(Color color, out double hue, out double saturation, out double value)
        {
            // Hue comes from GetHue, which uses the same angle in HSL and HSV. For (255, 128, 0):
            // hue ≈ 30.1, saturation = 1 − 0/255 = 1, value = 1.
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));
            hue = color.GetHue();
            // Black (max 0) gets saturation 0, which avoids dividing by zero.
            saturation = (max == 0) ? 0 : 1d - (1d * min / max);
            value = max / 255d;
        }

        /// <summary>
        /// Convert the Hue Saturation and Value (HSV) to RGB color
        /// </summary>
        /// <param name="hue">Hue degree</param>
        /// <param name="saturation">Saturation (0, 1)</param>
        /// <param name="value">Value (brightness), in (0, 1)</param>
        /// <returns>Color</returns>
        public static Color ColorFromHSV(double hue, double saturation, double value)
        {
            // hi is the 60-degree sector, taken mod 6 so that 360 gives 0. f is the fraction
            // within that sector.
            int hi = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            double f = hue / 60 - Math.Floor(hue / 60);

            // For hue 30, S = 1, V = 1: v = 255, p = 0, q = 127.5 → 128, t = 127.5 → 128. Sector 0
            // returns (255, 128, 0). Convert.ToInt32 rounds halves to even.
            value *= 255;
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1 - saturation));
            int q = Convert.ToInt32(value * (1 - f * saturation));
            int t = Convert.ToInt32(value * (1 - (1 - f) * saturation));

            // Alpha is 255 here, so the result is opaque whatever the input.
            if (hi == 0)
                return Color.FromArgb(255, v, t, p);
            else if (hi == 1)
                return Color.FromArgb(255, q, v, p);
            else if (hi == 2)
                return Color.FromArgb(255, p, v, t);
            else if (hi == 3)
                return Color.FromArgb(255, p, q, v);
            else if (hi == 4)
                return Color.FromArgb(255, t, p, v);
            else
                return Color.FromArgb(255, v, p, q);
        }

        /// <summary>
        /// Initialize QColorWheelControl.
        /// </summary>
        private void InitializeQColorWheelControl()
        {
            // The menu is built with the wheel control as owner. The timer later fills its
            // commands' Tags and swaps it in or out.
            colorWheelPopMenu = ContextMenuFactory.Create(qColorWheelControl, ContextMenuTypes.QColorContextMenu);
            qColorWheelControl.ContextMenuStrip = colorWheelPopMenu;
            qColorWheelControl.MouseMove += qColorWheelControl_MouseMove;
        }

        /// <summary>
        /// On ContextMenuStrip Opening event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of CancelEventArgs.</param>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Stops the menu from opening when pick-color mode is on.
            if (qColorWheelControl.PickColorMode) e.Cancel = true;
        }

        /// <summary>
        /// On qColorWheelControl MouseMove event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of MouseEventArgs.</param>
        private void qColorWheelControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Keeps the most recent cursor position for the Add command, which the timer passes on
            // through Tag.
            colorWheelMousePosition = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Initialize QColorTakeTurnControl.
        /// </summary>
        private void InitializeQColorTakeTurnControl()
        {
            // Links the take-turn control to the wheel control. Mark selections there and the
            // wheel's color points are read together in the handlers below.
            qColorTakeTurnControl.Member = qColorWheelControl;
            qColorTakeTurnControl.SelectedItemChanged += qColorTakeTurnControl_SelectedItemChanged;
            qColorTakeTurnControl.ContentChanged += qColorTakeTurnControl_ContentChanged;
        }

        /// <summary>
        /// On qColorTakeTurnControl SelectedItemChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of QColorTakeTurnControlEventArgs.</param>
        private void qColorTakeTurnControl_SelectedItemChanged(object sender, QColorTakeTurnControlEventArgs e)
        {
            // Loads the newly selected mark into the time, type, HSB, RGB and preview inputs. A
            // null item leaves them as they are.
            if (e.CurrentItem != null)
            {
                var selectedCount = (from colorMark in qColorWheelControl.ColorPoints where colorMark.Selected select colorMark).Count();
                // The time input is only enabled when at most one point is selected, since one
                // time value cannot serve several marks.
                timeGroupBox.Enabled = selectedCount <= 1;

                currentMark = e.CurrentItem;

                // A TimeBase of 1 rounds to the nearest millisecond, with ties going down: 12.5 →
                // 12, 12.6 → 13.
                var value = AlignToTimeBase(currentMark.Offset, 1);

                // Clamps into the range. Below Start the value becomes Start + 1, cut to an
                // integer (Start 0 gives 1). Above End it becomes End, cut to an integer.
                if (value < qColorSettings.SelectedRange.Start) value = (int)(qColorSettings.SelectedRange.Start + 1);
                else if (value > qColorSettings.SelectedRange.End) value = (int)qColorSettings.SelectedRange.End;

                // The guard keeps timeNumericUpDown_ValueChanged from moving the mark when the
                // value is shown.
                condition = RefreCondition.TimeChanged;
                timeNumericUpDown.Value = (decimal)value;
                condition = RefreCondition.None;

                timeNumericUpDown.Refresh();
                if (qColorWheelControl?.CurrentColorPoint != null)
                {
                    // The first point, at index 0, cannot have its time edited.
                    timeNumericUpDown.Enabled = qColorWheelControl.CurrentColorPoint.Index != 0;
                }

                // Setting Checked in code raises no MouseDown, so markType_Changed does not write
                // the type back.
                switch (currentMark.Type)
                {
                    case ColorMarkType.NoChange:
                        noChangeRadioButton.Checked = true;
                        break;
                    case ColorMarkType.GradualChange:
                        gradualChangeRadioButton.Checked = true;
                        break;
                    case ColorMarkType.OnRoute:
                        onRouteRadioButton.Checked = true;
                        break;
                }

                // HSBChanged and then RGBChanged make both ValueChanged handlers return early
                // while the inputs are filled.
                condition = RefreCondition.HSBChanged;
                var colorPoint = qColorWheelControl.CurrentColorPoint;
                hueNumericUpDown.Value = (decimal)colorPoint.Color.Hue;
                saturationNumericUpDown.Value = (decimal)colorPoint.Color.Saturation;
                brightnessNumericUpDown.Value = (decimal)colorPoint.Color.Value;
                hueNumericUpDown.Refresh();
                saturationNumericUpDown.Refresh();
                brightnessNumericUpDown.Refresh();
                condition = RefreCondition.RGBChanged;
                rNumericUpDown.Value = colorPoint.Color.R;
                gNumericUpDown.Value = colorPoint.Color.G;
                bNumericUpDown.Value = colorPoint.Color.B;
                rNumericUpDown.Refresh();
                gNumericUpDown.Refresh();
                bNumericUpDown.Refresh();
                condition = RefreCondition.None;

                // The preview shows the mark's stored color, which can differ from the wheel point
                // values shown in the inputs.
                colorPreviewColor = currentMark.Color;
                colorPreviewPictureBoxBrush = new SolidBrush(colorPreviewColor);
                colorPreviewPictureBox.Refresh();
            }
        }

        /// <summary>
        /// On qColorTakeTurnControl ContentChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of QColorTakeTurnControlEventArgs.</param>
        private void qColorTakeTurnControl_ContentChanged(object sender, QColorTakeTurnControlEventArgs e)
        {
            // Each status is turned into undo records. MarkDraged pushes nothing here, because
            // drags are recorded through MarkOffsetChanged.
            switch (e.Status)
            {
                case Status.ColorPointAdded:
                    DoAddColorPointUndo(e.ColorMarks, e.ChangedMarks);
                    break;
                case Status.MarkAdded:
                    DoAddColorMarkUndo(e.ColorMarks);
                    break;
                case Status.MarkRemoved:
                    DoDeleteColorMarkUndo(e.ColorMarks);
                    break;
                case Status.MarkDraged:
                    break;
                case Status.MarkColorChanged:
                    DoMarkColorChanged(e.ChangedMarks);
                    break;
                case Status.MarkTypeChanged:
                    DoMarkTypeChanged(e.ChangedMarks);
                    break;
                case Status.MarkOffsetChanged:
                    DoDragColorMarkUndo(e.ChangedMarks);
                    break;
            }
        }

        /// <summary>
        /// Initialize PinSettings.
        /// </summary>
        private void InitializePinSettings()
        {
            // Attached only in the constructor. RefreshPins sets SelectedIndex afterwards, so
            // these handlers copy the starting selection into settings.
            redPinComboBox.SelectedIndexChanged += redPinComboBox_SelectedIndexChanged;
            greenPinComboBox.SelectedIndexChanged += greenPinComboBox_SelectedIndexChanged;
            bluePinComboBox.SelectedIndexChanged += bluePinComboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// On redPinComboBox SelectedIndexChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void redPinComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the item text, not its index, so a saved pin is matched by name in
            // RefreshPins.
            if (qColorSettings != null) qColorSettings.Pins.RedPin =
                redPinComboBox.Items[redPinComboBox.SelectedIndex].ToString();
        }

        /// <summary>
        /// On greenPinComboBox SelectedIndexChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void greenPinComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (qColorSettings != null) qColorSettings.Pins.GreenPin =
                greenPinComboBox.Items[greenPinComboBox.SelectedIndex].ToString();
        }

        /// <summary>
        /// On bluePinComboBox SelectedIndexChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void bluePinComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (qColorSettings != null) qColorSettings.Pins.BluePin =
                bluePinComboBox.Items[bluePinComboBox.SelectedIndex].ToString();
        }

        /// <summary>
        /// Initialize RatioSettings.
        /// </summary>
        private void InitializeRatioSettings()
        {
            // Ratios keep the default NumericUpDown range of 0 to 100 and use the filter that
            // allows a decimal point.
            redRatioNumericUpDown.ValueChanged += redRatioNumericUpDown_ValueChanged;
            greenRatioNumericUpDown.ValueChanged += greenRatioNumericUpDown_ValueChanged;
            blueRatioNumericUpDown.ValueChanged += blueRatioNumericUpDown_ValueChanged;
            redRatioNumericUpDown.KeyPress += NumericUpDown_KeyPress;
            greenRatioNumericUpDown.KeyPress += NumericUpDown_KeyPress;
            blueRatioNumericUpDown.KeyPress += NumericUpDown_KeyPress;
        }

        /// <summary>
        /// Initialize OffsetSettings.
        /// </summary>
        private void InitializeOffsetSettings()
        {
            // Offsets go from −100 to 100, and their key filter allows a minus sign instead of a
            // decimal point.
            redOffsetNumericUpDown.Minimum = -100;
            redOffsetNumericUpDown.Maximum = 100;
            redOffsetNumericUpDown.KeyPress += NumericUpDown_KeyPress2;
            redOffsetNumericUpDown.ValueChanged += redOffsetNumericUpDown_ValueChanged;
            greenOffsetNumericUpDown.Minimum = -100;
            greenOffsetNumericUpDown.Maximum = 100;
            greenOffsetNumericUpDown.KeyPress += NumericUpDown_KeyPress2;
            greenOffsetNumericUpDown.ValueChanged += greenOffsetNumericUpDown_ValueChanged;
            blueOffsetNumericUpDown.Minimum = -100;
            blueOffsetNumericUpDown.Maximum = 100;
            blueOffsetNumericUpDown.KeyPress += NumericUpDown_KeyPress2;
            blueOffsetNumericUpDown.ValueChanged += blueOffsetNumericUpDown_ValueChanged;
        }

        /// <summary>
        /// On Numeric KeyPress event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of KeyPressEventArgs.</param>
        private void NumericUpDown_KeyPress2(object sender, KeyPressEventArgs e)
        {
            // Allows digits, Backspace (8), Enter (13) and '-', and drops any other character.
            if (!(char.IsNumber(e.KeyChar) || e.KeyChar == (char)8 || e.KeyChar == (char)13 || e.KeyChar == '-')) e.Handled = true;
            else e.Handled = false;
        }

        /// <summary>
        /// On Numeric KeyPress event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of KeyPressEventArgs.</param>
        private void NumericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same rules as numericUpDown_KeyPress. Controls that have both filters attached get
            // the same result from each.
            if (!(char.IsNumber(e.KeyChar) || e.KeyChar == (char)8 || e.KeyChar == (char)13 || e.KeyChar == '.')) e.Handled = true;
            else e.Handled = false;
        }

        /// <summary>
        /// On blueRatioNumeric ValueChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void blueRatioNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Changes the shared settings right away and repaints the take-turn control, so the
            // preview follows before OK is pressed.
            if (qColorSettings != null)
            {
                qColorSettings.Ratios.BlueRatio = Convert.ToDouble(blueRatioNumericUpDown.Value);
                qColorTakeTurnControl.Refresh();
            }
        }

        /// <summary>
        /// On greenRatioNumeric ValueChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void greenRatioNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (qColorSettings != null)
            {
                qColorSettings.Ratios.GreenRatio = Convert.ToDouble(greenRatioNumericUpDown.Value);
                qColorTakeTurnControl.Refresh();
            }
        }

        /// <summary>
        /// On redRatioNumeric ValueChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void redRatioNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (qColorSettings != null)
            {
                qColorSettings.Ratios.RedRatio = Convert.ToDouble(redRatioNumericUpDown.Value);
                qColorTakeTurnControl.Refresh();
            }
        }

        /// <summary>
        /// On blueOffsetNumeric ValueChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void blueOffsetNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Like the ratio handlers, this writes into qColorSettings at once and repaints the
            // take-turn control.
            if (qColorSettings != null)
            {
                qColorSettings.Offsets.BlueOffset = Convert.ToDouble(blueOffsetNumericUpDown.Value);
                qColorTakeTurnControl.Refresh();
            }
        }

        /// <summary>
        /// On greenOffsetNumeric ValueChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void greenOffsetNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (qColorSettings != null)
            {
                qColorSettings.Offsets.GreenOffset = Convert.ToDouble(greenOffsetNumericUpDown.Value);
                qColorTakeTurnControl.Refresh();
            }
        }

        /// <summary>
        /// On redOffsetNumeric ValueChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void redOffsetNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (qColorSettings != null)
            {
                qColorSettings.Offsets.RedOffset = Convert.ToDouble(redOffsetNumericUpDown.Value);
                qColorTakeTurnControl.Refresh();
            }
        }

        /// <summary>
        /// Initialize toolbar
        /// </summary>
        private void InitializeToolBar()
        {
            // Builds four groups divided by separators: file, mark order and loop, view and zoom,
            // then the color wheel mode.
            qColorToolBar.Dock = DockStyle.Top;
            qColorToolBar.GripStyle = ToolStripGripStyle.Hidden;
            var toolStripItems = new List<ToolStripItem>();
            CreateToolStripItem(MenuCommandType.Import, ref toolStripItems);
            CreateToolStripItem(MenuCommandType.Export, ref toolStripItems);
            AdjustToolStripItem(toolStripItems);
            toolStripItems.Clear();
            qColorToolBar.Items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.Reverse, ref toolStripItems);
            CreateToolStripItem(MenuCommandType.Reset, ref toolStripItems);
            CreateToolStripItem(MenuCommandType.Loop, ref toolStripItems);
            AdjustToolStripItem(toolStripItems);
            toolStripItems.Clear();
            qColorToolBar.Items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.EqualInterval, ref toolStripItems);
            CreateToolStripItem(MenuCommandType.MarkView, ref toolStripItems);
            CreateToolStripItem(MenuCommandType.ZoomIn, ref toolStripItems);
            CreateToolStripItem(MenuCommandType.ZoomOut, ref toolStripItems);
            AdjustToolStripItem(toolStripItems);
            toolStripItems.Clear();
            qColorToolBar.Items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.ColorWheelMode, ref toolStripItems);
            AdjustToolStripItem(toolStripItems);
            toolStripItems.Clear();
        }

        /// <summary>
        /// Create ToolStripItem.
        /// </summary>
        /// <param name="menuCommandType">Menu command type.</param>
        /// <param name="toolStripItems">Collection of ToolStripItem</param>
        private void CreateToolStripItem(MenuCommandType menuCommandType, ref List<ToolStripItem> toolStripItems)
        {
            // The factory gets this form so each item can call the public methods and read the
            // Can* properties.
            var item = ToolBarItemFactory.Create(this, menuCommandType);
            // The item is named after its command type, so it can be found by that name in the
            // toolbar's Items.
            item.Name = menuCommandType.ToString();
            toolStripItems.Add(item);
        }

        /// <summary>
        /// Adjust ToolStripItem
        /// </summary>
        /// <param name="toolStripItems">Collection of ToolStripItem</param>
        private void AdjustToolStripItem(List<ToolStripItem> toolStripItems)
        {
            // Gives every item an image-only look at 23 × 27 with fixed margins. White in the
            // images is drawn as transparent.
            foreach (var item in toolStripItems)
            {
                item.ImageTransparentColor = Color.White;
                item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                item.Margin = new Padding(2, 1, 2, 2);
                item.Padding = new Padding(0, 3, 0, 3);
                item.Size = new Size(23, 27);
                qColorToolBar.Items.Add(item);
            }
        }

        /// <summary>
        /// Initialize ActionPreviewRegion.
        /// </summary>
        private void InitializeActionPreviewRegion()
        {
            // The boxes are checked before the handler is attached, so the start-up state does not
            // change PreviewDisplay.
            redLineCheckBox.Checked = true;
            greenLinCheckBox.Checked = true;
            blueLineCheckBox.Checked = true;
            redLineCheckBox.CheckedChanged += RGBSwitch_Changed;
            greenLinCheckBox.CheckedChanged += RGBSwitch_Changed;
            blueLineCheckBox.CheckedChanged += RGBSwitch_Changed;
        }

        /// <summary>
        /// On RGBSwitch CheckedChanged event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void RGBSwitch_Changed(object sender, EventArgs e)
        {
            // Builds a channel string in R, G, B order. For example, only red and blue checked
            // gives "RB".
            if (qColorTakeTurnControl != null)
            {
                var previewDisplay = "";
                if (redLineCheckBox.Checked) previewDisplay += "R";
                if (greenLinCheckBox.Checked) previewDisplay += "G";
                if (blueLineCheckBox.Checked) previewDisplay += "B";
                // Unchecking the last box checks it again. That raises this handler again with one
                // letter, and the nested call sets PreviewDisplay while the outer switch matches
                // nothing.
                if (previewDisplay == string.Empty)
                {
                    var checkBox = sender as CheckBox;
                    if (checkBox != null)
                    {
                        var field = checkBox;
                        field.Checked = true;
                    }
                }
                switch (previewDisplay)
                {
                    case "RGB":
                        qColorTakeTurnControl.PreviewDisplay = PreviewRGB.RGB;
                        break;
                    case "RG":
                        qColorTakeTurnControl.PreviewDisplay = PreviewRGB.RG;
                        break;
                    case "GB":
                        qColorTakeTurnControl.PreviewDisplay = PreviewRGB.GB;
                        break;
                    case "RB":
                        qColorTakeTurnControl.PreviewDisplay = PreviewRGB.RB;
                        break;
                    case "R":
                        qColorTakeTurnControl.PreviewDisplay = PreviewRGB.R;
                        break;
                    case "G":
                        qColorTakeTurnControl.PreviewDisplay = PreviewRGB.G;
                        break;
                    case "B":
                        qColorTakeTurnControl.PreviewDisplay = PreviewRGB.B;
                        break;
                }
            }
        }

        /// <summary>
        /// On exchangeMarkView Button Click event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void exchangeMarkViewButton_Click(object sender, EventArgs e)
        {
            // Switches between text view and color view of the marks. Any other view mode is left
            // as it is.
            if (qColorTakeTurnControl.ViewMode == ViewMode.Text)
                qColorTakeTurnControl.ViewMode = ViewMode.Color;
            else if (qColorTakeTurnControl.ViewMode == ViewMode.Color)
                qColorTakeTurnControl.ViewMode = ViewMode.Text;
        }

        /// <summary>
        /// On okButton Click event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void okButton_Click(object sender, EventArgs e)
        {
            // A missing or repeated pin stops OK, and the dialog stays open.
            if (!CheckRGBChannelSetting())
            {
                if (MessageBox.Show(@"Pin settings of R, G, B can not be the same.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
                    return;
            }
            // Builds the same snapshot as Export: inputs for ratios, offsets and pins, the rest
            // from qColorSettings.
            CurrentSettings = new QColorDialogSettings
            {
                ProductName = qColorSettings.ProductName,
                ProductVersion = qColorSettings.ProductVersion,
                Name = qColorSettings.Name,
                TimeBase = qColorSettings.TimeBase,
                SelectedRange = new Range(qColorSettings.SelectedRange.Start, qColorSettings.SelectedRange.End),
                Length = qColorSettings.SelectedRange.End - qColorSettings.SelectedRange.Start,
                Loop = qColorSettings.Loop,
                Ratios = GetCurrentRatios(),
                Offsets = GetCurrentOffsets(),
                Pins = GetSelectedChannels(),
                ChannelNames = qColorSettings.ChannelNames,
                ColorMarks = qColorSettings.ColorMarks
            };
            CurrentSettings.CustomColors.Clear();
            foreach (ColorBlock block in customColorPlate.ColorBlocks)
            {
                CurrentSettings.CustomColors.Add(block.Color);
            }
            // ReplaceChannels is only filled when the pins pass the check. A failure shows a
            // message and keeps the dialog open.
            if (CheckRGBChannelSetting())
            {
                CurrentSettings.ReplaceChannels = qColorTakeTurnControl.GetRGBChannels();
            }
            else
            {
                MessageBox.Show(@"RGB channel can not be blank!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The result is set before Close, so ShowDialog returns OK to the caller.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// On cancelButton Click event handler.
        /// </summary>
        /// <param name="sender">Object that send out this event.</param>
        /// <param name="e">Event arguments of EventArgs.</param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // CurrentSettings is left as it was. Changes that the handlers already wrote into
            // qColorSettings are not undone here.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Get current offsets.
        /// </summary>
        private OffsetSettings GetCurrentOffsets()
        {
            // Reads the inputs rather than qColorSettings, so the snapshot holds what the user
            // sees.
            var offsets = new OffsetSettings
            {
                RedOffset = Convert.ToDouble(redOffsetNumericUpDown.Value),
                GreenOffset = Convert.ToDouble(greenOffsetNumericUpDown.Value),
                BlueOffset = Convert.ToDouble(blueOffsetNumericUpDown.Value)
            };
            return offsets;
        }

        /// <summary>
        /// Get current ratios.
        /// </summary>
        private RatioSettings GetCurrentRatios()
        {
            var ratios = new RatioSettings
            {
                RedRatio = Convert.ToDouble(redRatioNumericUpDown.Value),
                GreenRatio = Convert.ToDouble(greenRatioNumericUpDown.Value),
                BlueRatio = Convert.ToDouble(blueRatioNumericUpDown.Value)
            };
            return ratios;
        }

        /// <summary>
        /// Get selected channels.
        /// </summary>
        private PinSettings GetSelectedChannels()
        {
            // A combo box with no selection leaves that pin at the PinSettings default.
            var pinSettings = new PinSettings();
            if (redPinComboBox.SelectedItem != null)
            {
                pinSettings.RedPin = redPinComboBox.SelectedItem.ToString();
            }
            if (greenPinComboBox.SelectedItem != null)
            {
                pinSettings.GreenPin = greenPinComboBox.SelectedItem.ToString();
            }
            if (bluePinComboBox.SelectedItem != null)
            {
                pinSettings.BluePin = bluePinComboBox.SelectedItem.ToString();
            }
            return pinSettings;
        }

        /// <summary>
        /// Restore the current color dialog.
        /// </summary> 
        private void RestoreQColorDialog()
        {
            // Resets loop, type, offsets (1) and ratios (99). Setting the inputs below raises
            // their ValueChanged handlers, which write the same values back and repaint.
            qColorSettings.Loop = false;
            qColorSettings.MarkType = ColorMarkType.NoChange;
            qColorSettings.Offsets.RedOffset = 1;
            qColorSettings.Offsets.GreenOffset = 1;
            qColorSettings.Offsets.BlueOffset = 1;
            qColorSettings.Ratios.RedRatio = 99;
            qColorSettings.Ratios.GreenRatio = 99;
            qColorSettings.Ratios.BlueRatio = 99;
            redOffsetNumericUpDown.Value = (decimal)qColorSettings.Offsets.RedOffset;
            greenOffsetNumericUpDown.Value = (decimal)qColorSettings.Offsets.GreenOffset;
            blueOffsetNumericUpDown.Value = (decimal)qColorSettings.Offsets.BlueOffset;
            redRatioNumericUpDown.Value = (decimal)qColorSettings.Ratios.RedRatio;
            greenRatioNumericUpDown.Value = (decimal)qColorSettings.Ratios.GreenRatio;
            blueRatioNumericUpDown.Value = (decimal)qColorSettings.Ratios.BlueRatio;
            // IDs are 1-based text and are turned into 0-based indices. They are sorted high to
            // low, so the delete records are pushed from the highest index down.
            var indices = new List<int>();
            foreach (var colorMark in qColorSettings.ColorMarks)
            {
                indices.Add(Convert.ToInt32(colorMark.ID) - 1);
            }
            indices.Sort(CompareIndex);
            indices.Reverse();
            foreach (var index in indices)
            {
                foreach (var colorMark in qColorSettings.ColorMarks)
                {
                    if (Convert.ToInt32(colorMark.ID) - 1 == index)
                    {
                        // The selection index handed over is one before the deleted mark. For
                        // index 0 that is −1.
                        var deleteColorMarkUndo = new DeleteColorMarkUndo(this, index, colorMark, index - 1);
                        actionRecorder.Push(deleteColorMarkUndo);
                        break;
                    }
                }
            }
            // After a reset the timeline holds one white gradual-change mark with ID "1" at the
            // start of the range.
            var colorMarkValue = new HexagonColorMark
            {
                Color = Color.White,
                ID = "1",
                Mode = ViewMode.Text,
                Offset = qColorSettings.SelectedRange.Start,
                Type = ColorMarkType.GradualChange
            };
            var addColorMarkUndo = new AddColorMarkUndo(this, 0, colorMarkValue, 0);
            actionRecorder.Push(addColorMarkUndo);
            // Groups all delete records and the add into one undo step. With 3 marks that is 4
            // records.
            actionRecorder.CombineLast(indices.Count + 1);
            qColorTakeTurnControl?.Restore();
        }

        /// <summary>
        /// Reverse the color marks.
        /// </summary>
        private void ReverseColorMarks()
        {
            // Saves a copy of each mark for the delete records, highest index first. Colors are
            // copied through FromArgb(R, G, B), which makes them opaque.
            var indices = new List<int>();
            foreach (var colorMark in qColorSettings.ColorMarks)
            {
                indices.Add(Convert.ToInt32(colorMark.ID) - 1);
            }
            indices.Sort(CompareIndex);
            indices.Reverse();
            foreach (var index in indices)
            {
                foreach (var colorMark in qColorSettings.ColorMarks)
                {
                    if (Convert.ToInt32(colorMark.ID) - 1 == index)
                    {
                        IColorMark markValue = new HexagonColorMark();
                        markValue.Color = Color.FromArgb(colorMark.Color.R, colorMark.Color.G, colorMark.Color.B);
                        markValue.ID = colorMark.ID;
                        markValue.IsSelected = colorMark.IsSelected;
                        markValue.Location = colorMark.Location;
                        markValue.Mode = colorMark.Mode;
                        markValue.Offset = colorMark.Offset;
                        markValue.Size = colorMark.Size;
                        markValue.Type = colorMark.Type;
                        var deleteColorMarkUndo = new DeleteColorMarkUndo(this, index, markValue, index - 1);
                        actionRecorder.Push(deleteColorMarkUndo);
                        break;
                    }
                }
            }
            var colorMarks = new List<IColorMark>();
            // Makes a mirrored list of colors. Marks A, B, C keep their offsets, IDs and types,
            // but take the colors of C, B, A in that order.
            var colors = qColorSettings.ColorMarks.Select(
                    colorMark => Color.FromArgb(colorMark.Color.R, colorMark.Color.G, colorMark.Color.B))
                    .ToList();
            colors.Reverse();
            foreach (var mark in qColorSettings.ColorMarks)
            {
                // The mark's current position is used both as its insert index and as the color
                // index in the mirrored list.
                var newIndex = qColorSettings.ColorMarks.IndexOf(mark);
                IColorMark markValue = new HexagonColorMark();
                markValue.Color = colors[newIndex];
                markValue.ID = mark.ID;
                markValue.IsSelected = mark.IsSelected;
                markValue.Location = mark.Location;
                markValue.Mode = mark.Mode;
                markValue.Offset = mark.Offset;
                markValue.Size = mark.Size;
                markValue.Type = mark.Type;
                var addColorMarkUndo = new AddColorMarkUndo(this, newIndex, markValue, newIndex - 1);
                actionRecorder.Push(addColorMarkUndo);
            }
            // One delete and one add per mark, so 2n records become a single undo step. Five marks
            // give 10.
            actionRecorder.CombineLast((qColorSettings.ColorMarks.Count) * 2);
            // The take-turn control then reverses the marks on screen.
            qColorTakeTurnControl.Reverse();
        }

        /// <summary>
        /// Make the color marks' interval to be equal.
        /// </summary>
        private void EqualIntervalColorMarks()
        {
            qColorTakeTurnControl.EqualInterval();
        }

        /// <summary>
        /// Set the loop setting of the take turn control.
        /// </summary>
        private void SetLoopSetting(bool Enable)
        {
            // Copies qColorSettings.Loop into the take-turn control. Before the control exists
            // nothing happens.
            if (qColorTakeTurnControl != null) qColorTakeTurnControl.Loop = qColorSettings.Loop;
        }

        /// <summary>
        /// Round the value to an integer.
        /// </summary>
        /// <param name="Value">Value.</param>
        /// <returns>Returns a aligned value. </returns>
        private int GetAlignValue(double Value)
        {
            // Rounds halves away from zero through a text round trip: 12.5 → 13, −12.5 → −13. A
            // failed parse gives 0.
            return !double.TryParse(Value.ToString("G"), out var value)
                ? 0
                : int.Parse(Math.Round(value, MidpointRounding.AwayFromZero).ToString());
        }

        /// <summary>
        /// Refresh the preview information.
        /// </summary>
        /// <param name="Settings">Initialize settings of qColorDialog.</param>
        private void RefreshPreviewInformation(QColorDialogSettings Settings)
        {
            // Shows the range in whole milliseconds. For example, Start 0.4 and End 1000.5 appear
            // as "Preview : 0 ms ~ 1001 ms".
            var startTime = GetAlignValue(Settings.SelectedRange.Start);
            var endTime = GetAlignValue(Settings.SelectedRange.End);
            previewInformationLabel.Text = @"Preview : " + startTime.ToString() + @" ms ~ " + endTime.ToString() + @" ms";
            previewInformationLabel.Refresh();
        }

        /// <summary>
        /// Refresh the Pins setting information.
        /// </summary>
        /// <param name="Settings">Initialize settings of qColorDialog.</param>
        private void RefreshPins(QColorDialogSettings Settings)
        {
            // All three combo boxes get the same channel names in the same order, so one index
            // means the same channel in each.
            redPinComboBox.Items.Clear();
            foreach (var item in Settings.ChannelNames)
            {
                redPinComboBox.Items.Add(item);
            }
            greenPinComboBox.Items.Clear();
            foreach (var item in Settings.ChannelNames)
            {
                greenPinComboBox.Items.Add(item);
            }
            bluePinComboBox.Items.Clear();
            foreach (var item in Settings.ChannelNames)
            {
                bluePinComboBox.Items.Add(item);
            }
            if (Settings.Pins != null)
            {
                // A saved name that is found is selected again. Otherwise red falls back to the
                // first entry, if there is one.
                var index = Settings.ChannelNames.IndexOf(Settings.Pins.RedPin);
                if (index != -1) redPinComboBox.SelectedIndex = index;
                else
                {
                    if (redPinComboBox.Items.Count > 0)
                        redPinComboBox.SelectedIndex = 0;
                }
                index = Settings.ChannelNames.IndexOf(Settings.Pins.GreenPin);
                if (index != -1) greenPinComboBox.SelectedIndex = index;
                else
                {
                    // Green falls back to index 1, or to the last entry if there are fewer than
                    // two. With only one channel, green and red end up the same.
                    if (greenPinComboBox.Items.Count > 1)
                        greenPinComboBox.SelectedIndex = 1;
                    else if (greenPinComboBox.Items.Count > 0)
                        greenPinComboBox.SelectedIndex = greenPinComboBox.Items.Count - 1;
                }
                index = Settings.ChannelNames.IndexOf(Settings.Pins.BluePin);
                if (index != -1) bluePinComboBox.SelectedIndex = index;
                else
                {
                    // Blue falls back to index 2, or to the last entry. With two channels blue
                    // gets index 1, the same as green, and CheckRGBChannelSetting will then reject
                    // it.
                    if (bluePinComboBox.Items.Count > 2)
                        bluePinComboBox.SelectedIndex = 2;
                    else if (bluePinComboBox.Items.Count > 0)
                        bluePinComboBox.SelectedIndex = bluePinComboBox.Items.Count - 1;
                }
            }
            else
            {
                // With no saved pins, new PinSettings are created and indices 0, 1 and 2 are
                // chosen. This needs at least three channel names, or setting SelectedIndex throws
                // ArgumentOutOfRangeException.
                Settings.Pins = new PinSettings();
                redPinComboBox.SelectedIndex = 0;
                greenPinComboBox.SelectedIndex = 1;
                bluePinComboBox.SelectedIndex = 2;
            }
            // When the list holds this particular channel name, all three combo boxes are widened
            // to 66 pixels.
            if (Settings.ChannelNames.Contains("OKY/TG"))
            {
                redPinComboBox.Size = new Size(66, redPinComboBox.Height);
                greenPinComboBox.Size = new Size(66, redPinComboBox.Height);
                bluePinComboBox.Size = new Size(66, redPinComboBox.Height);
            }
            //disable combobox selection while readonly
            if (Settings.Pins.ReadOnly)
            {
                // Read-only pins disable the combo boxes. The selections made above still stand.
                redPinComboBox.Enabled = false;
                greenPinComboBox.Enabled = false;
                bluePinComboBox.Enabled = false;
            }
        }

        /// <summary>
        /// Refresh the Offsets setting information.
        /// </summary>
        /// <param name="Settings">Initialize settings of qColorDialog.</param>
        private void RefreshOffsets(QColorDialogSettings Settings)
        {
            // Values must fit the range of −100 to 100 set in InitializeOffsetSettings, or
            // NumericUpDown throws ArgumentOutOfRangeException.
            redOffsetNumericUpDown.Value = (decimal)Settings.Offsets.RedOffset;
            greenOffsetNumericUpDown.Value = (decimal)Settings.Offsets.GreenOffset;
            blueOffsetNumericUpDown.Value = (decimal)Settings.Offsets.BlueOffset;
        }

        /// <summary>
        /// Refresh the Ratios setting information.
        /// </summary>
        /// <param name="Settings">Initialize settings of qColorDialog.</param>
        private void RefreshRatios(QColorDialogSettings Settings)
        {
            // The ratio inputs keep the default range of 0 to 100, so stored ratios must lie
            // inside it.
            redRatioNumericUpDown.Value = (decimal)Settings.Ratios.RedRatio;
            greenRatioNumericUpDown.Value = (decimal)Settings.Ratios.GreenRatio;
            blueRatioNumericUpDown.Value = (decimal)Settings.Ratios.BlueRatio;
        }

        /// <summary>
        /// Refresh the color wheel setting information.
        /// </summary>
        /// <param name="Settings">Initialize settings of qColorDialog.</param>
        private void RefreshColorWheel(QColorDialogSettings Settings)
        {
            // Copies the loop flag to the wheel control.
            qColorWheelControl.Loop = Settings.Loop;
        }

        /// <summary>
        /// Refresh the custom colors information.
        /// </summary>
        /// <param name="Settings">Initialize settings of qColorDialog.</param>
        private void RefreshCustomColors(QColorDialogSettings Settings)
        {
            if (customColorPlate != null)
            {
                // Copies at most as many colors as there are blocks and drops the rest. Blocks
                // past the list's end keep their current color.
                for (var i = 0; i < Settings.CustomColors.Count; i++)
                {
                    if (i < customColorPlate.ColorBlocks.Count)
                        customColorPlate.ColorBlocks[i].Color = Settings.CustomColors[i];
                }
                if (customColorPlate.ColorBlocks.Count > 0)
                {
                    // Selects the first slot so that Insert and the Add button have a target from
                    // the start.
                    currentCustomColorBlockIndex = 0;
                    customColorPlate.ColorBlocks[0].IsSelected = true;
                }
                customColorPlate.Paint();
            }
        }

        /// <summary>
        /// Refresh the QColor take turn control informations.
        /// </summary>
        /// <param name="Settings">Initialize settings of qColorDialog.</param>
        private void RefreshQColorTakeTurn(QColorDialogSettings Settings)
        {
            // Hands the whole settings object to the take-turn control, which builds the marks
            // from it.
            qColorTakeTurnControl.Initialize(Settings);
        }

        /// <summary>
        /// Refresh property group box informations.
        /// </summary>
        /// <param name="Settings">Initialize settings of qColorDialog.</param>
        private void RefreshProperties(QColorDialogSettings Settings)
        {
            // Limits the time input to the selected range and sets its step to TimeBase, replacing
            // the 7.8125 step from InitializeProperties.
            timeNumericUpDown.Maximum = (decimal)Settings.SelectedRange.End;
            timeNumericUpDown.Minimum = (decimal)Settings.SelectedRange.Start;
            timeNumericUpDown.Increment = (decimal)Settings.TimeBase;
        }

        /// <summary>
        /// Get valid level.
        /// </summary>
        /// <param name="Level">Old level.</param>
        /// <param name="Offset">Offset.</param>
        /// <param name="Ratio">Ratio</param>
        /// <returns>New Level.</returns>
        private int GetValidLevel(byte Level, float Offset, float Ratio)
        {
            // Maps a 0–255 level to a percentage between Offset and Ratio, rounded half up. With
            // Offset 0.1, Ratio 0.9 and Level 128: (25.5 + 102.4) / 255 × 100 + 0.5 ≈ 50.66, which
            // gives 50.
            return (int)((255 * Offset + (Ratio - Offset) * Level) / 255 * 100 + 0.5f);
        }

        /// <summary>
        /// Return a integer value.
        /// </summary>
        /// <param name="Value">The value of target.</param>
        /// <returns>Returns a integer value.</returns>
        private int GetIntValue(double Value)
        {
            // Adding 0.5 and cutting rounds halves up for positive values (2.5 → 3). For negatives
            // the cut goes toward zero, so −2.5 becomes −2.
            return (int)(Value + 0.5);
        }

        /// <summary>
        /// Refresh all color settings information.
        /// </summary>
        private void RefreshQColorSettings()
        {
            // Writes the inputs and the wheel's loop flag back into qColorSettings. Each combo box
            // needs a selection, or SelectedItem.ToString() throws.
            qColorSettings.Loop = qColorWheelControl.Loop;
            qColorSettings.Offsets.RedOffset = Convert.ToDouble(redOffsetNumericUpDown.Value);
            qColorSettings.Offsets.GreenOffset = Convert.ToDouble(greenOffsetNumericUpDown.Value);
            qColorSettings.Offsets.BlueOffset = Convert.ToDouble(blueOffsetNumericUpDown.Value);
            qColorSettings.Ratios.RedRatio = Convert.ToDouble(redRatioNumericUpDown.Value);
            qColorSettings.Ratios.GreenRatio = Convert.ToDouble(greenRatioNumericUpDown.Value);
            qColorSettings.Ratios.BlueRatio = Convert.ToDouble(blueRatioNumericUpDown.Value);
            IChannel red = new DefaultChannel();
            red.Label = redPinComboBox.SelectedItem.ToString();
            qColorSettings.Pins.RedPin = redPinComboBox.SelectedItem.ToString();
            IChannel green = new DefaultChannel();
            green.Label = greenPinComboBox.SelectedItem.ToString();
            qColorSettings.Pins.GreenPin = greenPinComboBox.SelectedItem.ToString();
            IChannel blue = new DefaultChannel();
            blue.Label = bluePinComboBox.SelectedItem.ToString();
            qColorSettings.Pins.BluePin = bluePinComboBox.SelectedItem.ToString();
            // Rebuilds the mark list only from the selected wheel points. Each new mark gets ID
            // Index + 1 and the point's ARGB color.
            qColorSettings.ColorMarks.Clear();
            foreach (QColorWheelControlColorPoint colorPoint in qColorWheelControl.SelectedColorPoints)
            {
                IColorMark colorMark = new HexagonColorMark();
                colorMark.ID = Convert.ToString(colorPoint.Index + 1);
                colorMark.Color = colorPoint.Color.Argb;
                qColorSettings.ColorMarks.Add(colorMark);
            }
        }

        /// <summary>
        /// Set current context menu strip mark type.
        /// </summary>
        /// <param name="MarkType">Mark type.</param>
        private void SetContextMenuStripMarkType(ColorMarkType MarkType)
        {
            // Stores the type that the context menu will use for marks.
            qColorSettings.MarkType = MarkType;
        }

        /// <summary>
        /// Align the value to time base value.
        /// </summary>
        /// <param name="Value">Value.</param>
        /// <param name="TimeBase">Time base value.</param>
        /// <returns>New value.</returns>
        private double AlignToTimeBase(double Value, double TimeBase)
        {
            // Finds the multiples of TimeBase on either side of the value; ties go to the lower
            // one. With TimeBase 10: 25 → 20, 26 → 30.
            var downAlignValue = (int)(Value / TimeBase) * TimeBase;
            var upAlignValue = downAlignValue + TimeBase;
            return (Value - downAlignValue) <= (upAlignValue - Value) ? downAlignValue : upAlignValue;
        }

        /// <summary>
        /// Check RGB channel settings, make sure they are different one with another.
        /// </summary>
        /// <returns>Return true while RGB channels are different one with another.</returns>
        private bool CheckRGBChannelSetting()
        {
            // Returns false when any combo box is missing or has no selection.
            var result = true;
            var redChannel = "";
            var greenChannel = "";
            var blueChannel = "";
            if (redPinComboBox != null)
            {
                if (redPinComboBox.SelectedItem != null)
                {
                    redChannel = redPinComboBox.SelectedItem.ToString();
                }
                else result = false;
            }
            else result = false;
            if (greenPinComboBox != null)
            {
                if (greenPinComboBox.SelectedItem != null)
                {
                    greenChannel = greenPinComboBox.SelectedItem.ToString();
                }
                else result = false;
            }
            else result = false;
            if (bluePinComboBox != null)
            {
                if (bluePinComboBox.SelectedItem != null)
                {
                    blueChannel = bluePinComboBox.SelectedItem.ToString();
                }
                else result = false;
            }
            else result = false;
            if (result)
            {
                // Ordinal comparison of each pair. Every pair is tested twice, and any equal pair
                // makes the result false.
                if (String.CompareOrdinal(redChannel, greenChannel) == 0) result = false;
                if (String.CompareOrdinal(redChannel, blueChannel) == 0) result = false;
                if (String.CompareOrdinal(greenChannel, redChannel) == 0) result = false;
                if (String.CompareOrdinal(greenChannel, blueChannel) == 0) result = false;
                if (String.CompareOrdinal(blueChannel, redChannel) == 0) result = false;
                if (String.CompareOrdinal(blueChannel, greenChannel) == 0) result = false;
            }
            return result;
        }

        /// <summary>
        /// Compare two index.
        /// </summary>
        /// <param name="Index1">Index1.</param>
        /// <param name="Index2">Index2.</param>
        private static int CompareIndex(int Index1, int Index2)
        {
            // Sorts in ascending order. Callers then reverse the list to walk indices from high to
            // low.
            if (Index1 == Index2) return 0;
            if (Index1 > Index2) return 1;
            return Index1 < Index2 ? -1 : 1;
        }

        /// <summary>
        /// Do add color point undo.
        /// </summary>
        /// <param name="addColorMarks">Color marks</param>
        /// <param name="ChangedMarks">Marks whose offsets changed.</param>
        private void DoAddColorPointUndo(ICollection<IColorMark> addColorMarks, Dictionary<IColorMark, IColorMark> ChangedMarks)
        {
            // Records each added mark as a copy at its current list position, then one offset
            // record for each mark the insert moved.
            foreach (var colorMark in addColorMarks)
            {
                var newCurrentIndex = qColorSettings.ColorMarks.IndexOf(colorMark);
                IColorMark markValue = new HexagonColorMark();
                markValue.Offset = colorMark.Offset;
                markValue.Location = colorMark.Location;
                markValue.Color = colorMark.Color;
                markValue.ID = colorMark.ID;
                markValue.Type = colorMark.Type;
                if (newCurrentIndex >= qColorSettings.ColorMarks.Count) newCurrentIndex--;
                var addColorMarkUndo = new AddColorMarkUndo(this, newCurrentIndex, markValue, newCurrentIndex);
                actionRecorder.Push(addColorMarkUndo);
            }
            foreach (var mark in ChangedMarks)
            {
                // Each entry's Key is the mark, and both the Key's and the Value's offsets go into
                // the record.
                var markOffsetChangedUndo = new MarkOffsetChangedUndo(this, mark.Key, mark.Key.Offset, mark.Value.Offset);
                actionRecorder.Push(markOffsetChangedUndo);
            }
            // Adds and offset changes become one undo step, so undoing the new point also puts the
            // moved marks back.
            actionRecorder.CombineLast(ChangedMarks.Count + addColorMarks.Count);
        }

        /// <summary>
        /// Do add color mark undo.
        /// </summary>
        /// <param name="addColorMarks">Color marks.</param>
        private void DoAddColorMarkUndo(List<IColorMark> addColorMarks)
        {
            // Read once before the loop, and it needs a current color point. Every add record gets
            // this index to select afterwards.
            var selectedMarkIndex = qColorWheelControl.CurrentColorPoint.Index;
            foreach (var colorMark in addColorMarks)
            {
                var newCurrentIndex = qColorSettings.ColorMarks.IndexOf(colorMark);
                IColorMark markValue = new HexagonColorMark();
                markValue.Offset = colorMark.Offset;
                markValue.Location = colorMark.Location;
                markValue.Color = colorMark.Color;
                markValue.ID = colorMark.ID;
                markValue.Type = colorMark.Type;
                var addColorMarkUndo = new AddColorMarkUndo(this, newCurrentIndex, markValue, selectedMarkIndex);
                actionRecorder.Push(addColorMarkUndo);
            }
            // All marks added in one event become one undo step.
            actionRecorder.CombineLast(addColorMarks.Count);
        }

        /// <summary>
        /// Do delete color mark undo.
        /// </summary>
        /// <param name="deleteColorMarks">Color marks.</param>
        private void DoDeleteColorMarkUndo(List<IColorMark> deleteColorMarks)
        {
            // Turns the 1-based IDs into indices and pushes them from high to low, so each removal
            // index stays valid while the rest are removed.
            var indices = deleteColorMarks.Select(colorMark => Convert.ToInt32(colorMark.ID) - 1).ToList();
            indices.Sort(CompareIndex);
            indices.Reverse();
            var currentIndex = qColorWheelControl.CurrentColorPoint.Index;
            foreach (var index in indices)
            {
                foreach (var colorMark in deleteColorMarks)
                {
                    if (Convert.ToInt32(colorMark.ID) - 1 == index)
                    {
                        var deleteColorMarkUndo = new DeleteColorMarkUndo(this, index, colorMark, currentIndex);
                        actionRecorder.Push(deleteColorMarkUndo);
                        break;
                    }
                }
            }
            // A single deletion is left as one record. Several deletions are grouped into one
            // step.
            if (indices.Count > 1) actionRecorder.CombineLast(indices.Count);
        }

        /// <summary>
        /// Do drag color mark undo.
        /// </summary>
        /// <param name="OffsetChangedMarks">Marks whose offsets changed.</param>
        private void DoDragColorMarkUndo(Dictionary<IColorMark, IColorMark> OffsetChangedMarks)
        {
            // One record covers every mark moved in the drag. The dictionary goes to the record as
            // it stands.
            var dragColorMarkUndo = new DragColorMarkUndo(this, OffsetChangedMarks);
            actionRecorder.Push(dragColorMarkUndo);
        }

        /// <summary>
        /// Do mark color changed undo.
        /// </summary>
        /// <param name="ColorChangedMarks">Marks whose colors changed.</param>
        private void DoMarkColorChanged(Dictionary<IColorMark, IColorMark> ColorChangedMarks)
        {
            // Records the mark's Key color and its Value color, together with the current point's
            // index to select again. Needs a current point.
            foreach (var mark in ColorChangedMarks)
            {
                var markColorChangedUndo = new MarkColorChangedUndo(this, mark.Key, mark.Key.Color, mark.Value.Color, qColorWheelControl.CurrentColorPoint.Index);
                actionRecorder.Push(markColorChangedUndo);
            }
            // Several color changes from one event are grouped into one undo step.
            if (ColorChangedMarks.Count > 1) actionRecorder.CombineLast(ColorChangedMarks.Count);
        }

        /// <summary>
        /// Do mark type changed undo.
        /// </summary>
        /// <param name="TypeChangedMarks">Marks whose types changed.</param>
        private void DoMarkTypeChanged(Dictionary<IColorMark, IColorMark> TypeChangedMarks)
        {
            foreach (var mark in TypeChangedMarks)
            {
                // Records the mark's Key type and its Value type, together with the current
                // point's index.
                var markTypeChangedUndo = new MarkTypeChangedUndo(this, mark.Key, mark.Key.Type, mark.Value.Type, qColorWheelControl.CurrentColorPoint.Index);
                actionRecorder.Push(markTypeChangedUndo);
            }
            if (TypeChangedMarks.Count > 1) actionRecorder.CombineLast(TypeChangedMarks.Count);
        }

        /// <summary>
        /// Refresh color group.
        /// </summary>
        /// <param name="CurrentColor">Current color value.</param>
        private void RefreshColorGroup(Color CurrentColor)
        {
            // Fills HSB and then RGB from the current wheel point with the guard set, so their
            // handlers do not apply the values again. The preview uses the color passed in.
            var selectedColorMark = qColorWheelControl.CurrentColorPoint;
            condition = RefreCondition.HSBChanged;
            hueNumericUpDown.Value = (decimal)selectedColorMark.Color.Hue;
            saturationNumericUpDown.Value = (decimal)selectedColorMark.Color.Saturation;
            brightnessNumericUpDown.Value = (decimal)selectedColorMark.Color.Value;
            hueNumericUpDown.Refresh();
            saturationNumericUpDown.Refresh();
            brightnessNumericUpDown.Refresh();
            condition = RefreCondition.RGBChanged;
            rNumericUpDown.Value = selectedColorMark.Color.R;
            rNumericUpDown.Refresh();
            gNumericUpDown.Value = selectedColorMark.Color.G;
            gNumericUpDown.Refresh();
            bNumericUpDown.Value = selectedColorMark.Color.B;
            bNumericUpDown.Refresh();
            condition = RefreCondition.None;
            colorPreviewPictureBoxBrush = new SolidBrush(CurrentColor);
            colorPreviewPictureBox.Refresh();
        }

        /// <summary>
        /// Refresh mark type group.
        /// </summary>
        private void RefreshMarkTypeGroup()
        {
            // Looks up the mark at the current point's index and checks the matching type radio
            // button.
            if (qColorWheelControl?.CurrentColorPoint != null)
            {
                currentMark = qColorSettings.ColorMarks[qColorWheelControl.CurrentColorPoint.Index];
                switch (currentMark.Type)
                {
                    case ColorMarkType.NoChange:
                        noChangeRadioButton.Checked = true;
                        break;
                    case ColorMarkType.GradualChange:
                        gradualChangeRadioButton.Checked = true;
                        break;
                    case ColorMarkType.OnRoute:
                        onRouteRadioButton.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Refresh color mark properties group.
        /// </summary>
        private void RefreshPropertiesGroup()
        {
            // Fills every input from the current mark and point without setting condition. If it
            // is None, the time, HSB and RGB ValueChanged handlers run and write the values to the
            // selected mark and points.
            if (qColorWheelControl?.CurrentColorPoint != null)
            {
                currentMark = qColorSettings.ColorMarks[qColorWheelControl.CurrentColorPoint.Index];
                // Same rounding and clamping to the range as in the SelectedItemChanged handler.
                var value = AlignToTimeBase(currentMark.Offset, 1);

                if (value < qColorSettings.SelectedRange.Start) value = (int)(qColorSettings.SelectedRange.Start + 1);
                else if (value > qColorSettings.SelectedRange.End) value = (int)qColorSettings.SelectedRange.End;

                timeNumericUpDown.Value = (decimal)value;
                timeNumericUpDown.Refresh();
                timeNumericUpDown.Enabled = qColorWheelControl.CurrentColorPoint.Index != 0;
                switch (currentMark.Type)
                {
                    case ColorMarkType.NoChange:
                        noChangeRadioButton.Checked = true;
                        break;
                    case ColorMarkType.GradualChange:
                        gradualChangeRadioButton.Checked = true;
                        break;
                    case ColorMarkType.OnRoute:
                        onRouteRadioButton.Checked = true;
                        break;
                }
                var colorPoint = qColorWheelControl.CurrentColorPoint;
                hueNumericUpDown.Value = (decimal)colorPoint.Color.Hue;
                saturationNumericUpDown.Value = (decimal)colorPoint.Color.Saturation;
                brightnessNumericUpDown.Value = (decimal)colorPoint.Color.Value;
                hueNumericUpDown.Refresh();
                saturationNumericUpDown.Refresh();
                brightnessNumericUpDown.Refresh();
                rNumericUpDown.Value = colorPoint.Color.R;
                rNumericUpDown.Refresh();
                gNumericUpDown.Value = colorPoint.Color.G;
                gNumericUpDown.Refresh();
                bNumericUpDown.Value = colorPoint.Color.B;
                bNumericUpDown.Refresh();
                colorPreviewPictureBoxBrush = new SolidBrush(currentMark.Color);
                colorPreviewPictureBox.Refresh();
            }
        }

        /// <summary>
        /// Undo add mark mark.
        /// </summary>
        /// <param name="Index">Index of the added mark.</param>
        /// <param name="SelectedMarkIndex">Index of the mark to select.</param>
        internal void UndoAddColorMark(int Index, int SelectedMarkIndex)
        {
            // Removes the mark that was added, selects the given index, and reloads the inputs.
            qColorTakeTurnControl.RemoveColorMarkAt(Index);
            qColorTakeTurnControl.SetSelectedColorMark(SelectedMarkIndex);
            RefreshPropertiesGroup();
        }

        /// <summary>
        /// Redo add mark mark.
        /// </summary>
        /// <param name="Index">Index of the added mark.</param>
        /// <param name="AddedMark">Added mark.</param>
        /// <param name="SelectedMarkIndex">Index of the mark to select.</param>
        internal void RedoAddColorMark(int Index, IColorMark AddedMark, int SelectedMarkIndex)
        {
            // Inserts the stored copy again at the same index and reselects the given mark.
            qColorTakeTurnControl.InsertColorMarkAt(Index, AddedMark);
            qColorTakeTurnControl.SetSelectedColorMark(SelectedMarkIndex);
            RefreshPropertiesGroup();
        }

        /// <summary>
        /// Undo delete color mark.
        /// </summary>
        /// <param name="Index">Index of the removed mark.</param>
        /// <param name="RemovedMark">Removed mark.</param>
        /// <param name="SelectedMarkIndex">Index of the selected mark.</param>
        internal void UndoDeleteColorMark(int Index, IColorMark RemovedMark, int SelectedMarkIndex)
        {
            // Puts the removed mark back at its old index. SelectedMarkIndex is accepted but
            // selection is left to the take-turn control.
            qColorTakeTurnControl.InsertColorMarkAt(Index, RemovedMark);
            RefreshPropertiesGroup();
        }

        /// <summary>
        /// Redo delete color mark.
        /// </summary>
        /// <param name="Index">Index of the removed mark.</param>
        /// <param name="SelectedMarkIndex">Index of the selected mark.</param>
        internal void RedoDeleteColorMark(int Index, int SelectedMarkIndex)
        {
            // Removes the mark again and reloads the inputs from whatever point is current now.
            qColorTakeTurnControl.RemoveColorMarkAt(Index);
            RefreshPropertiesGroup();
        }

        /// <summary>
        /// Undo drag color mark.
        /// </summary>
        /// <param name="DragedMarks">Dragged marks.</param>
        internal void UndoDragColorMark(Dictionary<IColorMark, IColorMark> DragedMarks)
        {
            // Gives each Value mark the offset stored in its Key, then re-sorts with true.
            if (DragedMarks != null)
            {
                foreach (var mark in DragedMarks)
                {
                    qColorTakeTurnControl.SetMarkOffset(mark.Value, mark.Key.Offset);
                }
                qColorTakeTurnControl.SortColorMarks(true);
            }
        }

        /// <summary>
        /// Redo drag color mark.
        /// </summary>
        /// <param name="DragedMarks">Dragged marks.</param>
        internal void RedoDragColorMark(Dictionary<IColorMark, IColorMark> DragedMarks)
        {
            // Moves each Value mark to its own stored Location, then re-sorts with false.
            if (DragedMarks != null)
            {
                foreach (var mark in DragedMarks)
                {
                    qColorTakeTurnControl.SetMarkLocation(mark.Value, mark.Value.Location);
                }
                qColorTakeTurnControl.SortColorMarks(false);
            }
        }

        /// <summary>
        /// Undo mark Color change.
        /// </summary>
        /// <param name="ChangedMark">Changed mark.</param>
        /// <param name="OldColor">Old color.</param>
        /// <param name="SelectedMarkIndex">Index of the mark to select.</param>
        internal void UndoMarkColorChanged(IColorMark ChangedMark, Color OldColor, int SelectedMarkIndex)
        {
            // Applies the old color, reselects the mark, and fills the color inputs and the
            // preview with that color.
            if (ChangedMark != null)
            {
                qColorTakeTurnControl.SetMarkColor(ChangedMark, OldColor);
                qColorTakeTurnControl.SetSelectedColorMark(SelectedMarkIndex);
                RefreshColorGroup(OldColor);
            }
        }

        /// <summary>
        /// Redo mark Color change.
        /// </summary>
        /// <param name="ChangedMark">Changed mark.</param>
        /// <param name="NewColor">New color.</param>
        /// <param name="SelectedMarkIndex">Index of the mark to select.</param>
        internal void RedoMarkColorChanged(IColorMark ChangedMark, Color NewColor, int SelectedMarkIndex)
        {
            // Applies the new color, reselects the mark, and fills the color inputs and the
            // preview with that color.
            if (ChangedMark != null)
            {
                qColorTakeTurnControl.SetMarkColor(ChangedMark, NewColor);
                qColorTakeTurnControl.SetSelectedColorMark(SelectedMarkIndex);
                RefreshColorGroup(NewColor);
            }
        }

        /// <summary>
        /// Undo mark offset changed.
        /// </summary>
        /// <param name="ChangedMark">Changed mark.</param>
        /// <param name="OldOffset">Old offset.</param>
        internal void UndoMarkOffsetChanged(IColorMark ChangedMark, double OldOffset)
        {
            // A null mark is ignored. The inputs are not refreshed here.
            if (ChangedMark != null) qColorTakeTurnControl.SetMarkOffset(ChangedMark, OldOffset);
        }

        /// <summary>
        /// Redo mark offset changed.
        /// </summary>
        /// <param name="ChangedMark">Changed mark.</param>
        /// <param name="NewOffset">New offset.</param>
        internal void RedoMarkOffsetChanged(IColorMark ChangedMark, double NewOffset)
        {
            // A null mark is ignored. The inputs are not refreshed here.
            if (ChangedMark != null) qColorTakeTurnControl.SetMarkOffset(ChangedMark, NewOffset);
        }

        /// <summary>
        /// Undo mark type changed,
        /// </summary>
        /// <param name="ChangedMark">Changed mark.</param>
        /// <param name="OldType">Old type.</param>
        /// <param name="SelectedMarkIndex">Index of the selected mark.</param>
        internal void UndoMarkTypeChanged(IColorMark ChangedMark, ColorMarkType OldType, int SelectedMarkIndex)
        {
            // SelectedMarkIndex is not used. The radio buttons follow the mark at the current
            // point's index.
            qColorTakeTurnControl.SetMarkType(ChangedMark, OldType);
            RefreshMarkTypeGroup();
        }

        /// <summary>
        /// Redo mark type changed,
        /// </summary>
        /// <param name="ChangedMark">Changed mark.</param>
        /// <param name="NewType">New type.</param>
        /// <param name="SelectedMarkIndex">Index of the selected mark.</param>
        internal void RedoMarkTypeChanged(IColorMark ChangedMark, ColorMarkType NewType, int SelectedMarkIndex)
        {
            // Sets the new type and updates the radio buttons from the current point's mark.
            qColorTakeTurnControl.SetMarkType(ChangedMark, NewType);
            RefreshMarkTypeGroup();
        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container only when it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The timer is stopped before it is disposed, so no Tick reaches controls that are
            // being disposed.
            if (disposing && updateTimer != null)
            {
                updateTimer.Stop();
                updateTimer.Dispose();
            }
            // Base disposal runs last and releases the form and its child controls.
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QColorDialog));
            qColorToolBar = new ToolStrip();
            previewInformationLabel = new Label();
            okButton = new Button();
            cancelButton = new Button();
            redLineCheckBox = new NoFocusCheckBox();
            greenLinCheckBox = new NoFocusCheckBox();
            blueLineCheckBox = new NoFocusCheckBox();
            propertiesGroupBox = new GroupBox();
            colorGroupBox = new GroupBox();
            bNumericUpDown = new NumericUpDown();
            label7 = new Label();
            gNumericUpDown = new NumericUpDown();
            label6 = new Label();
            rNumericUpDown = new NumericUpDown();
            label5 = new Label();
            brightnessNumericUpDown = new NumericUpDown();
            saturationNumericUpDown = new NumericUpDown();
            hueNumericUpDown = new NumericUpDown();
            label4 = new Label();
            label3 = new Label();
            label2 = new Label();
            colorPreviewPictureBox = new PictureBox();
            timeGroupBox = new GroupBox();
            timeUnitLabel = new Label();
            timeNumericUpDown = new NumericUpDown();
            typeGroupBox = new GroupBox();
            onRouteRadioButton = new RadioButton();
            gradualChangeRadioButton = new RadioButton();
            noChangeRadioButton = new RadioButton();
            redRatioLabel = new Label();
            redRatioNumericUpDown = new NumericUpDown();
            redRatioUnitLabel = new Label();
            greenRationLabel = new Label();
            greenRatioNumericUpDown = new NumericUpDown();
            greenRatioUnitLabel = new Label();
            blueRatioLabel = new Label();
            blueRatioNumericUpDown = new NumericUpDown();
            blueRatioUnitLabel = new Label();
            ratioGroupBox = new GroupBox();
            redOffsetLabel = new Label();
            redOffsetNumericUpDown = new NumericUpDown();
            redOffsetUnitLabel = new Label();
            greenOffsetLabel = new Label();
            greenOffsetNumericUpDown = new NumericUpDown();
            greenOffsetUnitLabel = new Label();
            blueOffsetLabel = new Label();
            blueOffsetNumericUpDown = new NumericUpDown();
            blueOffsetUnitLabel = new Label();
            offsetGroupBox = new GroupBox();
            redPinLabel = new Label();
            redPinComboBox = new ComboBox();
            greenPinLabel = new Label();
            greenPinComboBox = new ComboBox();
            bluePinLabel = new Label();
            bluePinComboBox = new ComboBox();
            pinGroupBox = new GroupBox();
            basicColorsLabel = new Label();
            customColorsLabel = new Label();
            addCustomColorButton = new Button();
            qColorTakeTurnControl = new QColorTakeTurnControl();
            qColorWheelControl = new QColorWheelControl();
            basicColorPlate = new ColorPlateControl();
            customColorPlate = new ColorPlateControl();
            propertiesGroupBox.SuspendLayout();
            colorGroupBox.SuspendLayout();
            ((ISupportInitialize)bNumericUpDown).BeginInit();
            ((ISupportInitialize)gNumericUpDown).BeginInit();
            ((ISupportInitialize)rNumericUpDown).BeginInit();
            ((ISupportInitialize)brightnessNumericUpDown).BeginInit();
            ((ISupportInitialize)saturationNumericUpDown).BeginInit();
            ((ISupportInitialize)hueNumericUpDown).BeginInit();
            ((ISupportInitialize)colorPreviewPictureBox).BeginInit();
            timeGroupBox.SuspendLayout();
            ((ISupportInitialize)timeNumericUpDown).BeginInit();
            typeGroupBox.SuspendLayout();
            ((ISupportInitialize)redRatioNumericUpDown).BeginInit();
            ((ISupportInitialize)greenRatioNumericUpDown).BeginInit();
            ((ISupportInitialize)blueRatioNumericUpDown).BeginInit();
            ratioGroupBox.SuspendLayout();
            ((ISupportInitialize)redOffsetNumericUpDown).BeginInit();
            ((ISupportInitialize)greenOffsetNumericUpDown).BeginInit();
            ((ISupportInitialize)blueOffsetNumericUpDown).BeginInit();
            offsetGroupBox.SuspendLayout();
            pinGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // qColorToolBar
            // 
            qColorToolBar.Dock = DockStyle.None;
            qColorToolBar.Location = new Point(0, 0);
            qColorToolBar.Name = "qColorToolBar";
            qColorToolBar.Size = new Size(111, 25);
            qColorToolBar.TabIndex = 0;
            qColorToolBar.Text = "toolStrip1";
            // 
            // previewInformationLabel
            // 
            previewInformationLabel.AutoSize = true;
            previewInformationLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            previewInformationLabel.Location = new Point(10, 34);
            previewInformationLabel.Name = "previewInformationLabel";
            previewInformationLabel.Size = new Size(167, 16);
            previewInformationLabel.TabIndex = 1;
            previewInformationLabel.Text = "Preview : 0 ms ~ 1000 ms";
            // 
            // okButton
            // 
            okButton.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            okButton.Location = new Point(827, 655);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 11;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += okButton_Click;
            // 
            // cancelButton
            // 
            cancelButton.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cancelButton.Location = new Point(917, 655);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 12;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += cancelButton_Click;
            // 
            // redLineCheckBox
            // 
            redLineCheckBox.Appearance = Appearance.Button;
            redLineCheckBox.FlatAppearance.CheckedBackColor = Color.Red;
            redLineCheckBox.FlatStyle = FlatStyle.Flat;
            redLineCheckBox.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            redLineCheckBox.Location = new Point(918, 30);
            redLineCheckBox.Name = "redLineCheckBox";
            redLineCheckBox.Size = new Size(22, 22);
            redLineCheckBox.TabIndex = 14;
            redLineCheckBox.Text = "R";
            redLineCheckBox.TextAlign = ContentAlignment.MiddleCenter;
            redLineCheckBox.UseVisualStyleBackColor = true;
            // 
            // greenLinCheckBox
            // 
            greenLinCheckBox.Appearance = Appearance.Button;
            greenLinCheckBox.FlatAppearance.CheckedBackColor = Color.Lime;
            greenLinCheckBox.FlatStyle = FlatStyle.Flat;
            greenLinCheckBox.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            greenLinCheckBox.Location = new Point(945, 30);
            greenLinCheckBox.Name = "greenLinCheckBox";
            greenLinCheckBox.Size = new Size(22, 22);
            greenLinCheckBox.TabIndex = 15;
            greenLinCheckBox.Text = "G";
            greenLinCheckBox.TextAlign = ContentAlignment.MiddleCenter;
            greenLinCheckBox.UseVisualStyleBackColor = true;
            // 
            // blueLineCheckBox
            // 
            blueLineCheckBox.Appearance = Appearance.Button;
            blueLineCheckBox.FlatAppearance.CheckedBackColor = Color.RoyalBlue;
            blueLineCheckBox.FlatStyle = FlatStyle.Flat;
            blueLineCheckBox.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            blueLineCheckBox.Location = new Point(972, 30);
            blueLineCheckBox.Name = "blueLineCheckBox";
            blueLineCheckBox.Size = new Size(22, 22);
            blueLineCheckBox.TabIndex = 16;
            blueLineCheckBox.Text = "B";
            blueLineCheckBox.TextAlign = ContentAlignment.MiddleCenter;
            blueLineCheckBox.UseVisualStyleBackColor = true;
            // 
            // propertiesGroupBox
            // 
            propertiesGroupBox.Controls.Add(colorGroupBox);
            propertiesGroupBox.Controls.Add(timeGroupBox);
            propertiesGroupBox.Controls.Add(typeGroupBox);
            propertiesGroupBox.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            propertiesGroupBox.Location = new Point(11, 245);
            propertiesGroupBox.Name = "propertiesGroupBox";
            propertiesGroupBox.Size = new Size(436, 206);
            propertiesGroupBox.TabIndex = 17;
            propertiesGroupBox.TabStop = false;
            propertiesGroupBox.Text = "Properties";
            // 
            // colorGroupBox
            // 
            colorGroupBox.Controls.Add(bNumericUpDown);
            colorGroupBox.Controls.Add(label7);
            colorGroupBox.Controls.Add(gNumericUpDown);
            colorGroupBox.Controls.Add(label6);
            colorGroupBox.Controls.Add(rNumericUpDown);
            colorGroupBox.Controls.Add(label5);
            colorGroupBox.Controls.Add(brightnessNumericUpDown);
            colorGroupBox.Controls.Add(saturationNumericUpDown);
            colorGroupBox.Controls.Add(hueNumericUpDown);
            colorGroupBox.Controls.Add(label4);
            colorGroupBox.Controls.Add(label3);
            colorGroupBox.Controls.Add(label2);
            colorGroupBox.Controls.Add(colorPreviewPictureBox);
            colorGroupBox.Location = new Point(9, 78);
            colorGroupBox.Name = "colorGroupBox";
            colorGroupBox.Size = new Size(417, 119);
            colorGroupBox.TabIndex = 2;
            colorGroupBox.TabStop = false;
            colorGroupBox.Text = "Color";
            // 
            // bNumericUpDown
            // 
            bNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            bNumericUpDown.Location = new Point(364, 84);
            bNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            bNumericUpDown.Name = "bNumericUpDown";
            bNumericUpDown.Size = new Size(44, 21);
            bNumericUpDown.TabIndex = 13;
            bNumericUpDown.KeyPress += NumericUpDown_KeyPress;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label7.Location = new Point(328, 86);
            label7.Name = "label7";
            label7.Size = new Size(27, 15);
            label7.TabIndex = 12;
            label7.Text = "B：";
            // 
            // gNumericUpDown
            // 
            gNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            gNumericUpDown.Location = new Point(364, 53);
            gNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            gNumericUpDown.Name = "gNumericUpDown";
            gNumericUpDown.Size = new Size(44, 21);
            gNumericUpDown.TabIndex = 11;
            gNumericUpDown.KeyPress += NumericUpDown_KeyPress;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label6.Location = new Point(328, 55);
            label6.Name = "label6";
            label6.Size = new Size(28, 15);
            label6.TabIndex = 10;
            label6.Text = "G：";
            // 
            // rNumericUpDown
            // 
            rNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rNumericUpDown.Location = new Point(364, 22);
            rNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            rNumericUpDown.Name = "rNumericUpDown";
            rNumericUpDown.Size = new Size(44, 21);
            rNumericUpDown.TabIndex = 9;
            rNumericUpDown.KeyPress += NumericUpDown_KeyPress;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label5.Location = new Point(328, 24);
            label5.Name = "label5";
            label5.Size = new Size(28, 15);
            label5.TabIndex = 8;
            label5.Text = "R：";
            // 
            // brightnessNumericUpDown
            // 
            brightnessNumericUpDown.DecimalPlaces = 0;
            brightnessNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            brightnessNumericUpDown.Location = new Point(247, 84);
            brightnessNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            brightnessNumericUpDown.Name = "brightnessNumericUpDown";
            brightnessNumericUpDown.Size = new Size(58, 21);
            brightnessNumericUpDown.TabIndex = 7;
            brightnessNumericUpDown.KeyPress += NumericUpDown_KeyPress;
            // 
            // saturationNumericUpDown
            // 
            saturationNumericUpDown.DecimalPlaces = 0;
            saturationNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            saturationNumericUpDown.Location = new Point(247, 53);
            saturationNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            saturationNumericUpDown.Name = "saturationNumericUpDown";
            saturationNumericUpDown.Size = new Size(58, 21);
            saturationNumericUpDown.TabIndex = 6;
            saturationNumericUpDown.KeyPress += NumericUpDown_KeyPress;
            // 
            // hueNumericUpDown
            // 
            hueNumericUpDown.DecimalPlaces = 0;
            hueNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            hueNumericUpDown.Location = new Point(247, 22);
            hueNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            hueNumericUpDown.Name = "hueNumericUpDown";
            hueNumericUpDown.Size = new Size(58, 21);
            hueNumericUpDown.TabIndex = 5;
            hueNumericUpDown.KeyPress += NumericUpDown_KeyPress;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label4.Location = new Point(159, 86);
            label4.Name = "label4";
            label4.Size = new Size(79, 15);
            label4.TabIndex = 4;
            label4.Text = "Brightness：";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label3.Location = new Point(163, 55);
            label3.Name = "label3";
            label3.Size = new Size(75, 15);
            label3.TabIndex = 3;
            label3.Text = "Saturation：";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.Location = new Point(196, 24);
            label2.Name = "label2";
            label2.Size = new Size(42, 15);
            label2.TabIndex = 2;
            label2.Text = "Hue：";
            // 
            // colorPreviewPictureBox
            // 
            colorPreviewPictureBox.Location = new Point(10, 22);
            colorPreviewPictureBox.Name = "colorPreviewPictureBox";
            colorPreviewPictureBox.Size = new Size(138, 83);
            colorPreviewPictureBox.TabIndex = 0;
            colorPreviewPictureBox.TabStop = false;
            // 
            // timeGroupBox
            // 
            timeGroupBox.Controls.Add(timeUnitLabel);
            timeGroupBox.Controls.Add(timeNumericUpDown);
            timeGroupBox.Location = new Point(314, 20);
            timeGroupBox.Name = "timeGroupBox";
            timeGroupBox.Size = new Size(112, 52);
            timeGroupBox.TabIndex = 1;
            timeGroupBox.TabStop = false;
            timeGroupBox.Text = "Time";
            // 
            // timeUnitLabel
            // 
            timeUnitLabel.AutoSize = true;
            timeUnitLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            timeUnitLabel.Location = new Point(82, 22);
            timeUnitLabel.Name = "timeUnitLabel";
            timeUnitLabel.Size = new Size(25, 15);
            timeUnitLabel.TabIndex = 1;
            timeUnitLabel.Text = "ms";
            // 
            // timeNumericUpDown
            // 
            timeNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            timeNumericUpDown.Location = new Point(9, 20);
            timeNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            timeNumericUpDown.Name = "timeNumericUpDown";
            timeNumericUpDown.Size = new Size(70, 21);
            timeNumericUpDown.TabIndex = 0;
            timeNumericUpDown.KeyPress += NumericUpDown_KeyPress;
            // 
            // typeGroupBox
            // 
            typeGroupBox.Controls.Add(onRouteRadioButton);
            typeGroupBox.Controls.Add(gradualChangeRadioButton);
            typeGroupBox.Controls.Add(noChangeRadioButton);
            typeGroupBox.Location = new Point(9, 20);
            typeGroupBox.Name = "typeGroupBox";
            typeGroupBox.Size = new Size(299, 52);
            typeGroupBox.TabIndex = 0;
            typeGroupBox.TabStop = false;
            typeGroupBox.Text = "Type";
            // 
            // onRouteRadioButton
            // 
            onRouteRadioButton.AutoSize = true;
            onRouteRadioButton.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            onRouteRadioButton.Location = new Point(221, 20);
            onRouteRadioButton.Name = "onRouteRadioButton";
            onRouteRadioButton.Size = new Size(77, 19);
            onRouteRadioButton.TabIndex = 2;
            onRouteRadioButton.Text = "On Route";
            onRouteRadioButton.UseVisualStyleBackColor = true;
            // 
            // gradualChangeRadioButton
            // 
            gradualChangeRadioButton.AutoSize = true;
            gradualChangeRadioButton.Checked = true;
            gradualChangeRadioButton.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            gradualChangeRadioButton.Location = new Point(100, 20);
            gradualChangeRadioButton.Name = "gradualChangeRadioButton";
            gradualChangeRadioButton.Size = new Size(116, 19);
            gradualChangeRadioButton.TabIndex = 1;
            gradualChangeRadioButton.TabStop = true;
            gradualChangeRadioButton.Text = "Gradual Change";
            gradualChangeRadioButton.UseVisualStyleBackColor = true;
            // 
            // noChangeRadioButton
            // 
            noChangeRadioButton.AutoSize = true;
            noChangeRadioButton.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            noChangeRadioButton.Location = new Point(8, 20);
            noChangeRadioButton.Name = "noChangeRadioButton";
            noChangeRadioButton.Size = new Size(88, 19);
            noChangeRadioButton.TabIndex = 0;
            noChangeRadioButton.Text = "No Change";
            noChangeRadioButton.UseVisualStyleBackColor = true;
            // 
            // redRatioLabel
            // 
            redRatioLabel.AutoSize = true;
            redRatioLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            redRatioLabel.Location = new Point(6, 28);
            redRatioLabel.Name = "redRatioLabel";
            redRatioLabel.Size = new Size(16, 15);
            redRatioLabel.TabIndex = 0;
            redRatioLabel.Text = "R";
            // 
            // redRatioNumericUpDown
            // 
            redRatioNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            redRatioNumericUpDown.Location = new Point(20, 26);
            redRatioNumericUpDown.Name = "redRatioNumericUpDown";
            redRatioNumericUpDown.Size = new Size(48, 21);
            redRatioNumericUpDown.TabIndex = 1;
            // 
            // redRatioUnitLabel
            // 
            redRatioUnitLabel.AutoSize = true;
            redRatioUnitLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            redRatioUnitLabel.Location = new Point(69, 28);
            redRatioUnitLabel.Name = "redRatioUnitLabel";
            redRatioUnitLabel.Size = new Size(18, 15);
            redRatioUnitLabel.TabIndex = 2;
            redRatioUnitLabel.Text = "%";
            // 
            // greenRationLabel
            // 
            greenRationLabel.AutoSize = true;
            greenRationLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            greenRationLabel.Location = new Point(6, 58);
            greenRationLabel.Name = "greenRationLabel";
            greenRationLabel.Size = new Size(16, 15);
            greenRationLabel.TabIndex = 3;
            greenRationLabel.Text = "G";
            // 
            // greenRatioNumericUpDown
            // 
            greenRatioNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            greenRatioNumericUpDown.Location = new Point(20, 56);
            greenRatioNumericUpDown.Name = "greenRatioNumericUpDown";
            greenRatioNumericUpDown.Size = new Size(48, 21);
            greenRatioNumericUpDown.TabIndex = 4;
            // 
            // greenRatioUnitLabel
            // 
            greenRatioUnitLabel.AutoSize = true;
            greenRatioUnitLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            greenRatioUnitLabel.Location = new Point(69, 58);
            greenRatioUnitLabel.Name = "greenRatioUnitLabel";
            greenRatioUnitLabel.Size = new Size(18, 15);
            greenRatioUnitLabel.TabIndex = 5;
            greenRatioUnitLabel.Text = "%";
            // 
            // blueRatioLabel
            // 
            blueRatioLabel.AutoSize = true;
            blueRatioLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            blueRatioLabel.Location = new Point(6, 88);
            blueRatioLabel.Name = "blueRatioLabel";
            blueRatioLabel.Size = new Size(15, 15);
            blueRatioLabel.TabIndex = 6;
            blueRatioLabel.Text = "B";
            // 
            // blueRatioNumericUpDown
            // 
            blueRatioNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            blueRatioNumericUpDown.Location = new Point(20, 86);
            blueRatioNumericUpDown.Name = "blueRatioNumericUpDown";
            blueRatioNumericUpDown.Size = new Size(48, 21);
            blueRatioNumericUpDown.TabIndex = 7;
            // 
            // blueRatioUnitLabel
            // 
            blueRatioUnitLabel.AutoSize = true;
            blueRatioUnitLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            blueRatioUnitLabel.Location = new Point(68, 88);
            blueRatioUnitLabel.Name = "blueRatioUnitLabel";
            blueRatioUnitLabel.Size = new Size(18, 15);
            blueRatioUnitLabel.TabIndex = 8;
            blueRatioUnitLabel.Text = "%";
            // 
            // ratioGroupBox
            // 
            ratioGroupBox.Controls.Add(blueRatioUnitLabel);
            ratioGroupBox.Controls.Add(blueRatioNumericUpDown);
            ratioGroupBox.Controls.Add(blueRatioLabel);
            ratioGroupBox.Controls.Add(greenRatioUnitLabel);
            ratioGroupBox.Controls.Add(greenRatioNumericUpDown);
            ratioGroupBox.Controls.Add(greenRationLabel);
            ratioGroupBox.Controls.Add(redRatioUnitLabel);
            ratioGroupBox.Controls.Add(redRatioNumericUpDown);
            ratioGroupBox.Controls.Add(redRatioLabel);
            ratioGroupBox.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ratioGroupBox.Location = new Point(900, 388);
            ratioGroupBox.Name = "ratioGroupBox";
            ratioGroupBox.Size = new Size(92, 119);
            ratioGroupBox.TabIndex = 10;
            ratioGroupBox.TabStop = false;
            ratioGroupBox.Text = "Ratio";
            // 
            // redOffsetLabel
            // 
            redOffsetLabel.AutoSize = true;
            redOffsetLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            redOffsetLabel.Location = new Point(6, 28);
            redOffsetLabel.Name = "redOffsetLabel";
            redOffsetLabel.Size = new Size(16, 15);
            redOffsetLabel.TabIndex = 0;
            redOffsetLabel.Text = "R";
            // 
            // redOffsetNumericUpDown
            // 
            redOffsetNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            redOffsetNumericUpDown.Location = new Point(20, 26);
            redOffsetNumericUpDown.Name = "redOffsetNumericUpDown";
            redOffsetNumericUpDown.Size = new Size(48, 21);
            redOffsetNumericUpDown.TabIndex = 1;
            // 
            // redOffsetUnitLabel
            // 
            redOffsetUnitLabel.AutoSize = true;
            redOffsetUnitLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            redOffsetUnitLabel.Location = new Point(69, 28);
            redOffsetUnitLabel.Name = "redOffsetUnitLabel";
            redOffsetUnitLabel.Size = new Size(18, 15);
            redOffsetUnitLabel.TabIndex = 2;
            redOffsetUnitLabel.Text = "%";
            // 
            // greenOffsetLabel
            // 
            greenOffsetLabel.AutoSize = true;
            greenOffsetLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            greenOffsetLabel.Location = new Point(6, 60);
            greenOffsetLabel.Name = "greenOffsetLabel";
            greenOffsetLabel.Size = new Size(16, 15);
            greenOffsetLabel.TabIndex = 3;
            greenOffsetLabel.Text = "G";
            // 
            // greenOffsetNumericUpDown
            // 
            greenOffsetNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            greenOffsetNumericUpDown.Location = new Point(20, 58);
            greenOffsetNumericUpDown.Name = "greenOffsetNumericUpDown";
            greenOffsetNumericUpDown.Size = new Size(48, 21);
            greenOffsetNumericUpDown.TabIndex = 4;
            // 
            // greenOffsetUnitLabel
            // 
            greenOffsetUnitLabel.AutoSize = true;
            greenOffsetUnitLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            greenOffsetUnitLabel.Location = new Point(69, 60);
            greenOffsetUnitLabel.Name = "greenOffsetUnitLabel";
            greenOffsetUnitLabel.Size = new Size(18, 15);
            greenOffsetUnitLabel.TabIndex = 5;
            greenOffsetUnitLabel.Text = "%";
            // 
            // blueOffsetLabel
            // 
            blueOffsetLabel.AutoSize = true;
            blueOffsetLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            blueOffsetLabel.Location = new Point(6, 92);
            blueOffsetLabel.Name = "blueOffsetLabel";
            blueOffsetLabel.Size = new Size(15, 15);
            blueOffsetLabel.TabIndex = 6;
            blueOffsetLabel.Text = "B";
            // 
            // blueOffsetNumericUpDown
            // 
            blueOffsetNumericUpDown.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            blueOffsetNumericUpDown.Location = new Point(20, 90);
            blueOffsetNumericUpDown.Name = "blueOffsetNumericUpDown";
            blueOffsetNumericUpDown.Size = new Size(48, 21);
            blueOffsetNumericUpDown.TabIndex = 7;
            // 
            // blueOffsetUnitLabel
            // 
            blueOffsetUnitLabel.AutoSize = true;
            blueOffsetUnitLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            blueOffsetUnitLabel.Location = new Point(68, 92);
            blueOffsetUnitLabel.Name = "blueOffsetUnitLabel";
            blueOffsetUnitLabel.Size = new Size(18, 15);
            blueOffsetUnitLabel.TabIndex = 8;
            blueOffsetUnitLabel.Text = "%";
            // 
            // offsetGroupBox
            // 
            offsetGroupBox.Controls.Add(blueOffsetUnitLabel);
            offsetGroupBox.Controls.Add(blueOffsetNumericUpDown);
            offsetGroupBox.Controls.Add(blueOffsetLabel);
            offsetGroupBox.Controls.Add(greenOffsetUnitLabel);
            offsetGroupBox.Controls.Add(greenOffsetNumericUpDown);
            offsetGroupBox.Controls.Add(greenOffsetLabel);
            offsetGroupBox.Controls.Add(redOffsetUnitLabel);
            offsetGroupBox.Controls.Add(redOffsetNumericUpDown);
            offsetGroupBox.Controls.Add(redOffsetLabel);
            offsetGroupBox.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            offsetGroupBox.Location = new Point(900, 245);
            offsetGroupBox.Name = "offsetGroupBox";
            offsetGroupBox.Size = new Size(92, 124);
            offsetGroupBox.TabIndex = 9;
            offsetGroupBox.TabStop = false;
            offsetGroupBox.Text = "Offset";
            // 
            // redPinLabel
            // 
            redPinLabel.AutoSize = true;
            redPinLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            redPinLabel.Location = new Point(6, 21);
            redPinLabel.Name = "redPinLabel";
            redPinLabel.Size = new Size(16, 15);
            redPinLabel.TabIndex = 0;
            redPinLabel.Text = "R";
            // 
            // redPinComboBox
            // 
            redPinComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            redPinComboBox.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            redPinComboBox.FormattingEnabled = true;
            redPinComboBox.Location = new Point(20, 17);
            redPinComboBox.Name = "redPinComboBox";
            redPinComboBox.Size = new Size(48, 23);
            redPinComboBox.TabIndex = 1;
            // 
            // greenPinLabel
            // 
            greenPinLabel.AutoSize = true;
            greenPinLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            greenPinLabel.Location = new Point(6, 51);
            greenPinLabel.Name = "greenPinLabel";
            greenPinLabel.Size = new Size(16, 15);
            greenPinLabel.TabIndex = 2;
            greenPinLabel.Text = "G";
            // 
            // greenPinComboBox
            // 
            greenPinComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            greenPinComboBox.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            greenPinComboBox.FormattingEnabled = true;
            greenPinComboBox.Location = new Point(20, 47);
            greenPinComboBox.Name = "greenPinComboBox";
            greenPinComboBox.Size = new Size(48, 23);
            greenPinComboBox.TabIndex = 3;
            // 
            // bluePinLabel
            // 
            bluePinLabel.AutoSize = true;
            bluePinLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            bluePinLabel.Location = new Point(6, 81);
            bluePinLabel.Name = "bluePinLabel";
            bluePinLabel.Size = new Size(15, 15);
            bluePinLabel.TabIndex = 4;
            bluePinLabel.Text = "B";
            // 
            // bluePinComboBox
            // 
            bluePinComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            bluePinComboBox.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            bluePinComboBox.FormattingEnabled = true;
            bluePinComboBox.Location = new Point(19, 77);
            bluePinComboBox.Name = "bluePinComboBox";
            bluePinComboBox.Size = new Size(48, 23);
            bluePinComboBox.TabIndex = 5;
            // 
            // pinGroupBox
            // 
            pinGroupBox.Controls.Add(bluePinComboBox);
            pinGroupBox.Controls.Add(bluePinLabel);
            pinGroupBox.Controls.Add(greenPinComboBox);
            pinGroupBox.Controls.Add(greenPinLabel);
            pinGroupBox.Controls.Add(redPinComboBox);
            pinGroupBox.Controls.Add(redPinLabel);
            pinGroupBox.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            pinGroupBox.Location = new Point(900, 524);
            pinGroupBox.Name = "pinGroupBox";
            pinGroupBox.Size = new Size(92, 114);
            pinGroupBox.TabIndex = 8;
            pinGroupBox.TabStop = false;
            pinGroupBox.Text = "Pin";
            // 
            // basicColorsLabel
            // 
            basicColorsLabel.AutoSize = true;
            basicColorsLabel.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            basicColorsLabel.Location = new Point(10, 456);
            basicColorsLabel.Name = "basicColorsLabel";
            basicColorsLabel.Size = new Size(92, 15);
            basicColorsLabel.TabIndex = 22;
            basicColorsLabel.Text = "Basic Colors：";
            // 
            // customColorsLabel
            // 
            customColorsLabel.AutoSize = true;
            customColorsLabel.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            customColorsLabel.Location = new Point(9, 553);
            customColorsLabel.Name = "customColorsLabel";
            customColorsLabel.Size = new Size(104, 15);
            customColorsLabel.TabIndex = 23;
            customColorsLabel.Text = "Custom Colors：";
            // 
            // addCustomColorButton
            // 
            addCustomColorButton.Font = new Font("Arial", 9F);
            addCustomColorButton.Location = new Point(331, 547);
            addCustomColorButton.Name = "addCustomColorButton";
            addCustomColorButton.Size = new Size(116, 23);
            addCustomColorButton.TabIndex = 24;
            addCustomColorButton.Text = "Add Custom Color";
            addCustomColorButton.UseVisualStyleBackColor = true;
            // 
            // qColorTakeTurnControl
            // 
            qColorTakeTurnControl.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 136);
            qColorTakeTurnControl.Location = new Point(12, 52);
            qColorTakeTurnControl.Loop = false;
            qColorTakeTurnControl.Member = null;
            qColorTakeTurnControl.Name = "qColorTakeTurnControl";
            qColorTakeTurnControl.PreviewDisplay = PreviewRGB.RGB;
            qColorTakeTurnControl.Size = new Size(989, 190);
            qColorTakeTurnControl.TabIndex = 13;
            qColorTakeTurnControl.ViewMode = ViewMode.Text;
            // 
            // qColorWheelControl
            // 
            qColorWheelControl.BackColor = SystemColors.Control;
            qColorWheelControl.CurrentColorPoint = null;
            qColorWheelControl.Location = new Point(460, 245);
            qColorWheelControl.Loop = false;
            qColorWheelControl.MultiSelect = false;
            qColorWheelControl.Name = "qColorWheelControl";
            qColorWheelControl.PickColorMode = false;
            qColorWheelControl.ShowCurrentColorPoint = false;
            qColorWheelControl.ShowMouseTip = true;
            qColorWheelControl.Size = new Size(436, 394);
            qColorWheelControl.SuppressUpdate = false;
            qColorWheelControl.TabIndex = 7;
            // 
            // basicColorPlate
            // 
            basicColorPlate.ColorBlocks = null;
            basicColorPlate.Colors = (List<Color>)resources.GetObject("basicColorPlate.Colors");
            basicColorPlate.ColumnsCount = 0;
            basicColorPlate.Location = new Point(12, 474);
            basicColorPlate.Mode = ColorPlateMode.Normal;
            basicColorPlate.Name = "basicColorPlate";
            basicColorPlate.RowsCount = 0;
            basicColorPlate.Size = new Size(436, 66);
            basicColorPlate.TabIndex = 25;
            // 
            // customColorPlate
            // 
            customColorPlate.ColorBlocks = null;
            customColorPlate.Colors = (List<Color>)resources.GetObject("customColorPlate.Colors");
            customColorPlate.ColumnsCount = 0;
            customColorPlate.Location = new Point(12, 572);
            customColorPlate.Mode = ColorPlateMode.Normal;
            customColorPlate.Name = "customColorPlate";
            customColorPlate.RowsCount = 0;
            customColorPlate.Size = new Size(436, 66);
            customColorPlate.TabIndex = 26;
            // 
            // QColorDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1004, 688);
            Controls.Add(customColorPlate);
            Controls.Add(basicColorPlate);
            Controls.Add(addCustomColorButton);
            Controls.Add(customColorsLabel);
            Controls.Add(basicColorsLabel);
            Controls.Add(propertiesGroupBox);
            Controls.Add(blueLineCheckBox);
            Controls.Add(greenLinCheckBox);
            Controls.Add(redLineCheckBox);
            Controls.Add(qColorTakeTurnControl);
            Controls.Add(cancelButton);
            Controls.Add(ratioGroupBox);
            Controls.Add(okButton);
            Controls.Add(offsetGroupBox);
            Controls.Add(pinGroupBox);
            Controls.Add(qColorWheelControl);
            Controls.Add(previewInformationLabel);
            Controls.Add(qColorToolBar);
            Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 136);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "QColorDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Q-Color";
            propertiesGroupBox.ResumeLayout(false);
            colorGroupBox.ResumeLayout(false);
            colorGroupBox.PerformLayout();
            ((ISupportInitialize)bNumericUpDown).EndInit();
            ((ISupportInitialize)gNumericUpDown).EndInit();
            ((ISupportInitialize)rNumericUpDown).EndInit();
            ((ISupportInitialize)brightnessNumericUpDown).EndInit();
            ((ISupportInitialize)saturationNumericUpDown).EndInit();
            ((ISupportInitialize)hueNumericUpDown).EndInit();
            ((ISupportInitialize)colorPreviewPictureBox).EndInit();
            timeGroupBox.ResumeLayout(false);
            timeGroupBox.PerformLayout();
            ((ISupportInitialize)timeNumericUpDown).EndInit();
            typeGroupBox.ResumeLayout(false);
            typeGroupBox.PerformLayout();
            ((ISupportInitialize)redRatioNumericUpDown).EndInit();
            ((ISupportInitialize)greenRatioNumericUpDown).EndInit();
            ((ISupportInitialize)blueRatioNumericUpDown).EndInit();
            ratioGroupBox.ResumeLayout(false);
            ratioGroupBox.PerformLayout();
            ((ISupportInitialize)redOffsetNumericUpDown).EndInit();
            ((ISupportInitialize)greenOffsetNumericUpDown).EndInit();
            ((ISupportInitialize)blueOffsetNumericUpDown).EndInit();
            offsetGroupBox.ResumeLayout(false);
            offsetGroupBox.PerformLayout();
            pinGroupBox.ResumeLayout(false);
            pinGroupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The condition of refresh.
        /// </summary>
        internal enum RefreCondition
        {
            /// <summary>
            /// Inputs respond to user edits.
            /// </summary>
            None = 0,
            /// <summary>
            /// HSB inputs are being set in code, so the HSB and RGB ValueChanged handlers return
            /// early.
            /// </summary>
            HSBChanged = 1,
            /// <summary>
            /// RGB inputs are being set in code, so the RGB and HSB handlers return early.
            /// </summary>
            RGBChanged = 2,
            /// <summary>
            /// The time input is being set in code, so the time ValueChanged handler does nothing.
            /// </summary>
            TimeChanged = 3
        }

        #endregion
    }
}
