/*
 * Edits a list of sentences, each an ordered list of steps, through two grids, and draws a header
 * band above them with the title, step count, free slots and sentence count against its limit. The
 * combo grid's handlers renumber its Sentence and Order columns row by row and mirror each change
 * into sentencesList through private helpers. The public add, insert and remove calls also forward
 * to the edit grid, whose data is what callers get back. Shared counters are recomputed by
 * RefreshInformation and read by the menu and key handlers. The Changing status marks writes made
 * by code, so the dirty-state handler ignores them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaneno.Action.Core;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Core.Data;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Utility;

using Quaneno.NorriTec.Gui.SentencesTable;
using Quaneno.Undo;

namespace Quaneno.NorriTec.Gui.SentencesTable
{
    /// <summary>
    /// Acts as the sentence editor, the sentence table and the undoable surface at once. The layout
    /// is a 32-pixel header band drawn by hand, with the grids placed below it by Positioner.
    /// Handlers share the counter fields below, so a counter that one handler changes is exactly
    /// what the next handler reads.
    /// </summary>
    public class SentencesTableControl : UserControl, ISentencesEditor, ISentencesTable, IUndoable
    {
        /// <summary>
        /// The brushes and the pen are created once in InitializeComponent and reused both by the
        /// buffered header drawing and by the OnPaint fallback. The background brush fills the
        /// whole control and the string brush draws most header text. The magenta brush is kept for
        /// the remaining-empty-step figure so that it stands out.
        /// </summary>
        private Brush backGroundColor = null;
        private Brush stringBrush = null;
        private Brush remainEmptyStepCountBrush = null;
        private Pen marginColor = null;
        /// <summary>
        /// The context is BufferedGraphicsManager.Current, which the whole process shares, so its
        /// MaximumBuffer is set again on every resize. The buffer it allocates holds the drawn
        /// header until OnPaint copies it to the screen. A buffer kept from before a resize would
        /// no longer match the control's size.
        /// </summary>
        private BufferedGraphicsContext sentencesTableBufferedGraphicsContext = null;
        private BufferedGraphics sentencesTableBufferedGraphics = null;

        /// <summary>
        /// Holds the names of the project's sections in project order. LoadData refills it from the
        /// current project, and AddSectionName and RemoveSectionName keep it in step. It is the
        /// only source of items for Section combo cells, so a section missing here cannot be picked
        /// in a row. InsertStep also uses its first entry as the default section of a new row.
        /// </summary>
        private readonly List<string> sectionNameList = new List<string>();
        /// <summary>
        /// Holds the model that the grid mirrors: one entry per sentence, each with its steps in
        /// play order. LoadData stores the caller's list reference here, so additions, removals and
        /// the Clear in RemoveAll change the caller's list directly. Handlers find a sentence by
        /// Name. CellFormatting instead indexes by sentence number minus one, which matches while
        /// names equal position plus one, as SentencesRename sets them.
        /// </summary>
        private List<ISentence> sentencesList = null;
        /// <summary>
        /// Output pins whose columns InitializeExtraItem added after the six fixed columns.
        /// LoadData walks this list to fill each pin's cell with On or -, so the list must be set
        /// before LoadData runs, which the two-argument LoadData does.
        /// </summary>
        private List<Pin> pinList = null;
        /// <summary>
        /// Combo-box step grid. Its columns are Step, Sentence, Order, Section, Extension and
        /// Length at indexes 0 to 5, then one column per output pin. Each row is one step and the
        /// last row is the blank entry row. That is why loops stop at RowCount - 1 and why the
        /// newest step sits at RowCount - 2.
        /// </summary>
        private SentencesDataGridview dataGridView = null;
        /// <summary>
        /// Second step grid, created last in InitializeComponent and placed at the same spot as the
        /// combo grid. Public edit operations forward to it after they update the combo grid.
        /// RefreshInformation takes the final counters from it, and GetCurrentSentences and
        /// CheckMuteMaxLength read its Sentences, so its content is what callers get back.
        /// </summary>
        private EditSentenceDataGridView editSentenceDataGridView = null;

        /// <summary>
        /// Result flag shared by several methods. The public edit methods set it to true and return
        /// it. ContainSentence and ContainOutputPin also use it as scratch space, so its value only
        /// means something straight after the method that last assigned it.
        /// </summary>
        private bool rev = false;
        private int sentenceCount = 0;

        /// <summary>
        /// Sizes of the header strings, measured on each draw. Their heights centre the text
        /// vertically in the 32-pixel band as (32 - height) / 2, so a string 14 pixels high is
        /// drawn at y = 9. The width of the step-count string is also used to right-align it.
        /// </summary>
        private SizeF stringSize1;
        private SizeF stringSize2;
        private SizeF stringSize3;
        private SizeF stringSize4;

        /// <summary>
        /// Number of step rows. AddStep, InsertStep and RemoveStep change it by one, and LoadData
        /// counts it up while adding rows, using it as the row index as it goes. RefreshInformation
        /// finally overwrites it with the edit grid's total. It also seeds the zero-padded Step
        /// label of a new row.
        /// </summary>
        private int totalStepCount = 0;
        /// <summary>
        /// Number of the last sentence. CellMouseDown offers it in the Sentence combo of the blank
        /// row, together with the next number when SentencesLimit allows, so a new step can either
        /// extend the last sentence or start a new one. Zero means there is no sentence yet, and
        /// then only 1 is offered.
        /// </summary>
        private int sentenceCountNumber = 0;

        /// <summary>
        /// Order that the next step appended to the last sentence gets; it starts at 1. After loads
        /// and removals it is recomputed as the last step row's Order plus one, so a last sentence
        /// with three steps gives 4.
        /// </summary>
        private int stepCountNumber = 1;
        /// <summary>
        /// Set to Changing around every cell write made by code and reset to None afterwards. While
        /// it is Changing, CurrentCellDirtyStateChanged returns early and CellFormatting skips mute
        /// colouring, so writes made by code are not taken as user edits.
        /// </summary>
        private TableStatus dataGridViewStatus = TableStatus.None;

        /// <summary>
        /// Scratch counter shared by GetStepNumber and GetSentenceNumber. Both reset it before use,
        /// so its value outside those calls means nothing.
        /// </summary>
        private int undoInt = 0;

        /// <summary>
        /// Undo history created with int.MaxValue as its capacity argument. InsertStep pushes an
        /// AddDataUndo record for each inserted row that has both a Sentence and an Order value.
        /// </summary>
        private readonly UndoManager undoManager = new UndoManager(int.MaxValue);

        /// <summary>
        /// State of a Sentence-column change in a row that has no extension yet. The handler resets
        /// all eight fields first. It then fills the old values from the stored cell value and the
        /// new values from the pending selection. Step indexes are zero-based, and -1 means not yet
        /// known. The Exist flags tell whether the model already has a step at those positions,
        /// which decides between appending and moving.
        /// </summary>
        private bool newExist = false;
        private bool oldExist = false;
        private string newSentenceName = "";
        private string oldSentenceName = "";
        private int newSentenceNum = 0;
        private int oldSentenceNum = 0;
        private int newStepIndex = -1;
        private int oldStepIndex = -1;

        /// <summary>
        /// Context menu whose items are addressed by index in popMenu_Opening and by text in
        /// popMenu_ItemClicked: 0 Add Step, 1 Insert Step, 2 Remove Step, 3 Remove Sentence, 4
        /// Remove All. Reordering or renaming the items in InitializeComponent requires changing
        /// both handlers.
        /// </summary>
        private ContextMenuStrip popMenu = null;

        /// <summary>
        /// Smallest mute length. It is the spinner's Minimum and the same figure as its Increment,
        /// and GetAlignmentValue never returns less than it.
        /// </summary>
        private readonly float muteMinLength = 62.5f;
        /// <summary>
        /// Largest allowed mute length. Only CheckMuteMaxLength sets it, and it starts at 0. The
        /// spinner handlers clamp to it, and length cells and mute steps are coloured red when they
        /// are above it.
        /// </summary>
        private double muteMaxLength = 0f;
        /// <summary>
        /// Mute length most recently committed from the spinner. SetMuteStep receives this value,
        /// and the length cell shows it after rounding.
        /// </summary>
        private double muteEditingLength = 0f;
        /// <summary>
        /// Spinner overlay for mute lengths, added as the topmost child and kept hidden and
        /// disabled until shown. It commits on Enter, on losing focus to a point outside itself,
        /// and when the grid's current cell moves. Each path hides it first, clamps the value,
        /// writes the rounded text into the cell and replaces the model step.
        /// </summary>
        private NumericUpDown muteLengthEditor = null;
        /// <summary>
        /// Cell the spinner was opened for. X holds the row index and Y the column index, the
        /// reverse of Point's usual meaning. CurrentCellChanged writes back through it because by
        /// then the grid's current cell has already moved.
        /// </summary>
        private Point currentCellLoc;

        /// <summary>
        /// Free step slots: StepsLimit minus the step count. The getter and the header drawing
        /// recompute it, while the edit paths adjust it by one. popMenu_Opening, CellBeginEdit,
        /// CellMouseDown and the Insert key read the stored value, so it must be current before
        /// those run.
        /// </summary>
        private int emptyStepCount = 0;

        /// <summary>
        /// Raised with null event data after changes to steps or sentences; a single edit can raise
        /// it more than once.
        /// </summary>
        public event EventHandler ContentChanged;
        /// <summary>
        /// Carries the new free-slot count in its event arguments; RefreshInformation raises it.
        /// </summary>
        public event EventHandler<SentencesTableEventArgs> EmptyStepCountChanged;
        /// <summary>
        /// Raised with null event data after a spinner commit has replaced a step with a mute step.
        /// </summary>
        public event EventHandler MuteStepLengthChanged;

        private int stepsLimit = 0;
        private int sentencesLimit = 0;

        private string tableName = "";
        /// <summary>
        /// Header title. Setting it repaints the header, which uses the name both as the title
        /// prefix and in the sentence-count caption. An empty name gives the plain title Step
        /// Table.
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set 
            {
                tableName = value;
                PaintSentencesTable();
            }
        }

        /// <summary>
        /// Recomputes the free-slot count and stores it on every read. With StepsLimit 64 and 10
        /// steps reported by GetStepNumber, it returns 54. The result goes negative when there are
        /// more steps than the limit.
        /// </summary>
        public int EmptyStepCount
        {
            get
            {
                emptyStepCount = StepsLimit - GetStepNumber();
                return emptyStepCount;
            }
        }

        /// <summary>
        /// Setting the limit forwards it to the edit grid. Both constructors create that grid in
        /// InitializeComponent, so the setter works as soon as the control exists. The stored
        /// emptyStepCount is not recomputed here; it changes on the next RefreshInformation or
        /// header draw.
        /// </summary>
        public int StepsLimit
        {
            get
            {
                return stepsLimit;
            }
            set
            {
                stepsLimit = value;
                editSentenceDataGridView.StepsLimit = value;
            }
        }

        /// <summary>
        /// Setting the limit repaints the header, whose caption shows count / limit, then forwards
        /// the limit to the edit grid. The same value caps which next sentence numbers the combo
        /// grid offers: n + 1 is added only when it is at most this limit.
        /// </summary>
        public int SentencesLimit
        {
            get
            {
                return sentencesLimit;
            }
            set
            {
                sentencesLimit = value;
                PaintSentencesTable();
                editSentenceDataGridView.SentencesLimit = value;
            }
        }

        /// <summary>
        /// Enabling restores dark-red text on both grids and reloads the combo grid from
        /// sentencesList, so every row is rebuilt. Disabling greys the text. The getter reports
        /// only the edit grid's state.
        /// </summary>
        public bool Editable
        {
            set
            {
                if (dataGridView != null)
                {
                    dataGridView.Enabled = value;
                    if (dataGridView.Enabled)
                    {
                        dataGridView.ForeColor = Color.DarkRed;
                        LoadData(sentencesList);
                    }
                    else
                    {
                        dataGridView.ForeColor = SystemColors.ControlDark;
                    }
                }
                editSentenceDataGridView.Enabled = value;
                if (editSentenceDataGridView.Enabled)
                {
                    editSentenceDataGridView.ForeColor = Color.DarkRed;
                }
                else
                {
                    editSentenceDataGridView.ForeColor = SystemColors.ControlDark;
                }
            }
            get
            {
                return editSentenceDataGridView.Enabled;
            }
        }

        /// <summary>
        /// Both properties check the manager for null before asking it.
        /// </summary>
        public bool CanUndo
        {
            get { return undoManager != null && undoManager.CanUndo; }
        }

        public bool CanRedo
        {
            get { return undoManager != null && undoManager.CanRedo; }
        }

        /// <summary>
        /// Owner-drawn, double-buffered painting with redraw on resize, together with an empty
        /// OnPaintBackground, stops the background erase from flashing between buffered frames.
        /// InitializeComponent must come after the styles because it allocates the buffer and
        /// builds the child controls.
        /// </summary>
        public SentencesTableControl()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            InitializeComponent();
        }

        /// <summary>
        /// Same setup with a title. The title goes into the field rather than the TableName
        /// property, so no repaint is attempted before InitializeComponent has created the brushes
        /// and the buffer.
        /// </summary>
        public SentencesTableControl(string TableName)
        {
            tableName = TableName;

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            InitializeComponent();
        }

        /// <summary>
        /// OnPaint covers every pixel, either from the buffer or with the fallback fill, so
        /// skipping the erase avoids a visible flash between the two.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        /// <summary>
        /// Copies the prepared header buffer to the screen; PaintSentencesTable fills that buffer
        /// beforehand. Without a buffer it draws only the background and the one-pixel border, the
        /// same frame DrawSentencesTableToBuffer starts from.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (sentencesTableBufferedGraphics != null)
            {
                sentencesTableBufferedGraphics.Render(e.Graphics);
            }
            else
            {
                e.Graphics.FillRectangle(backGroundColor, 0, 0, this.Width, this.Height);
                e.Graphics.DrawRectangle(marginColor, 0, 0, this.Width - 1, this.Height - 1);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Resizes the drawing surface before anything is drawn. MaximumBuffer is raised to one
        /// pixel beyond the new size so Allocate can serve the request from the shared buffer
        /// rather than a temporary one. The old buffer is disposed first. A zero width or height,
        /// as when the form is minimized, keeps the previous buffer.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (this.Width > 0 && this.Height > 0)
            {
                sentencesTableBufferedGraphicsContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
                if (sentencesTableBufferedGraphics != null)
                    sentencesTableBufferedGraphics.Dispose();
                sentencesTableBufferedGraphics = sentencesTableBufferedGraphicsContext.Allocate(this.CreateGraphics(),
                    new Rectangle(0, 0, this.Width, this.Height));
            }
            // The grids are laid out before the header is redrawn into the new buffer.
            Positioner();
            PaintSentencesTable();
            base.OnResize(e);
        }

        /// <summary>
        /// Builds the control in an order the later steps rely on. First come the bold font, the
        /// brushes, an empty sentencesList and the shared buffered-graphics context with a first
        /// buffer. Next come the combo grid's fixed columns when that grid exists, then the context
        /// menu wired to its Opening and ItemClicked handlers. The hidden mute spinner follows,
        /// wired for key, wheel, value and focus events. The edit grid comes last, and its
        /// ContentChanged is relayed. Because the edit grid is created last, the earlier Positioner
        /// call cannot place it; it is placed on the next resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.Font = new Font("Arial", this.Font.Size, FontStyle.Bold);
            backGroundColor = new SolidBrush(SystemColors.Control);
            stringBrush = new SolidBrush(Color.Black);
            remainEmptyStepCountBrush = new SolidBrush(Color.Magenta);
            marginColor = new Pen(SystemColors.ControlDark);


            sentencesList = new List<ISentence>();

            sentencesTableBufferedGraphicsContext = BufferedGraphicsManager.Current;
            sentencesTableBufferedGraphicsContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
            sentencesTableBufferedGraphics = sentencesTableBufferedGraphicsContext.Allocate(this.CreateGraphics(),
                new Rectangle(0, 0, this.Width, this.Height));

            Positioner();
            InitializeDataGridViewContent();

            popMenu = new ContextMenuStrip();
            popMenu.Font = new Font("Arial", this.Font.Size, FontStyle.Bold);
            popMenu.Items.Add("Add Step");
            popMenu.Items.Add("Insert Step");
            popMenu.Items.Add("Remove Step");
            popMenu.Items.Add("Remove Sentence");
            popMenu.Items.Add("Remove All");
            popMenu.ItemClicked += new ToolStripItemClickedEventHandler(popMenu_ItemClicked);
            popMenu.Opening += new CancelEventHandler(popMenu_Opening);
            if (dataGridView != null)
            {
                dataGridView.ContextMenuStrip = popMenu;
            }

            muteLengthEditor = new NumericUpDown();
            muteLengthEditor.Maximum = 10000;
            muteLengthEditor.Minimum = (decimal)muteMinLength;
            muteLengthEditor.Increment = (decimal)62.5;
            muteLengthEditor.KeyDown += new KeyEventHandler(muteLengthEditor_KeyDown);
            muteLengthEditor.KeyPress += new KeyPressEventHandler(muteLengthEditor_KeyPress);
            muteLengthEditor.MouseWheel += new MouseEventHandler(muteLengthEditor_MouseWheel);
            muteLengthEditor.ValueChanged += new EventHandler(muteLengthEditor_ValueChanged);
            muteLengthEditor.LostFocus += new EventHandler(muteLengthEditor_LostFocus);
            this.Controls.Add(muteLengthEditor);
            muteLengthEditor.AutoSize = false;
            muteLengthEditor.Enabled = false;
            muteLengthEditor.Visible = false;
            this.Controls.SetChildIndex(muteLengthEditor, 0);

            editSentenceDataGridView = new EditSentenceDataGridView();
            editSentenceDataGridView.ContentChanged += new EventHandler(EditSentenceDataGridView_ContentChanged);
            this.Controls.Add(editSentenceDataGridView);
            if (dataGridView != null)
            {
                editSentenceDataGridView.Location = dataGridView.Location;
                dataGridView.Visible = false;
            }
        }

        /// <summary>
        /// Relays edits made in the edit grid. Counters are recomputed from it first, so the header
        /// redraw shows the new totals, and then listeners of this control are told.
        /// </summary>
        private void EditSentenceDataGridView_ContentChanged(object sender, EventArgs e)
        {
            RefreshInformation();
            PaintSentencesTable();
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// Commits the spinner when it loses focus, unless the pointer is still inside its bounds.
        /// That happens when a click on its own spin buttons moves focus, and then it stays open.
        /// Otherwise the value is checked against the range. Above muteMaxLength it is clamped, an
        /// error naming the rounded maximum is shown, and the handler returns once the dialog
        /// reports OK, leaving the cell and the model unchanged.
        /// </summary>
        private void muteLengthEditor_LostFocus(object sender, EventArgs e)
        {
            Point p = this.PointToClient(Control.MousePosition);
            if (p.Y >= muteLengthEditor.Location.Y)
            {
                if (p.Y <= muteLengthEditor.Location.Y + muteLengthEditor.Height)
                {
                    if (p.X >= muteLengthEditor.Location.X)
                    {
                        if (p.X <= muteLengthEditor.Location.X + muteLengthEditor.Width)
                        {
                            return;
                        }
                    }
                }
            }
            muteLengthEditor.Visible = false;
            muteLengthEditor.Enabled = false;

            if (muteLengthEditor.Value > (decimal)muteMaxLength)
            {
                muteLengthEditor.Value = (decimal)muteMaxLength;
                muteEditingLength = muteMaxLength;
                if (MessageBoxEx.Show(
                    FormSingleton.MainForm,
                    "Mute Length is out of the valid range. (Max = " + GetAlignmentTextValue(muteMaxLength).ToString() + ")",
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error) == DialogResult.OK)
                {
                    return;
                }
            }
            else if (muteLengthEditor.Value < 63)
            {
                // Values from 62.5 up to but not including 63 store 63 and reset the spinner to
                // 62.5, so the cell then shows 63.
                muteEditingLength = 63;
                muteLengthEditor.Value = (decimal)62.5;
            }
            else
            {
                // In range: the decimal is converted to a double through its string form.
                muteEditingLength = Convert.ToDouble(muteLengthEditor.Value.ToString());
            }

            // The current cell is the length cell being edited, and its text becomes the rounded
            // length. The sentence name comes from the Sentence column. The Order column is
            // one-based, so Order 3 gives step index 2, and a missing Order leaves -1. SetMuteStep
            // then replaces that step with a mute step of the committed length.
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell != null)
                {
                    dataGridView.CurrentCell.Style.ForeColor = Color.DarkRed;
                    dataGridView.CurrentCell.Value = GetAlignmentTextValue(muteEditingLength).ToString();

                    int sentenceNameColumnIndex = GetSentenceColumnIndex();
                    int realStepOrderColumnIndex = GetOrderColumnIndex();
                    string sentenceName = "";
                    if (dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[sentenceNameColumnIndex].Value != null)
                    {
                        sentenceName = dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[sentenceNameColumnIndex].Value.ToString();
                    }
                    int stepIndex = -1;
                    if (dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[realStepOrderColumnIndex].Value != null)
                    {
                        stepIndex = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[realStepOrderColumnIndex].Value.ToString()) - 1;
                    }
                    SetMuteStep(sentenceName, stepIndex, muteEditingLength);
                    if (MuteStepLengthChanged != null)
                    {
                        MuteStepLengthChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the spinner at or below muteMaxLength while the user types or spins. The commit
        /// paths repeat the check because they also show the error.
        /// </summary>
        private void muteLengthEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Convert.ToDouble(muteLengthEditor.Value) > muteMaxLength)
            {
                muteLengthEditor.Value = (decimal)muteMaxLength;
            }
        }

        private void muteLengthEditor_MouseWheel(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Commits an open spinner when the grid moves to another cell. It uses the same range
        /// rules as the focus path except for its lower bound of 7.8125. Because the current cell
        /// has already changed, the write goes to the remembered currentCellLoc row and column.
        /// That row's Sentence and Order values pick the model step that is replaced with a mute
        /// step.
        /// </summary>
        private void dataGridView_CurrentCellChanged(object sender, EventArgs e)
        {
            if (muteLengthEditor.Visible)
            {
                muteLengthEditor.Visible = false;
                muteLengthEditor.Enabled = false;

                if (muteLengthEditor.Value > (decimal)muteMaxLength)
                {
                    muteLengthEditor.Value = (decimal)muteMaxLength;
                    muteEditingLength = muteMaxLength;
                    if (MessageBoxEx.Show(
                        FormSingleton.MainForm,
                        "Mute Length is out of the valid range. (Max = " + GetAlignmentTextValue(muteMaxLength).ToString() + ")",
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error) == DialogResult.OK)
                    {
                        return;
                    }
                }
                else if (muteLengthEditor.Value < (decimal)7.8125)
                {
                    muteEditingLength = 7.8125;
                    muteLengthEditor.Value = (decimal)muteMaxLength;
                }
                else
                {
                    muteEditingLength = Convert.ToDouble(muteLengthEditor.Value.ToString());
                }

                // Here currentCellLoc.X is the row and currentCellLoc.Y is the column.
                dataGridView.Rows[currentCellLoc.X].Cells[currentCellLoc.Y].Style.ForeColor = Color.DarkRed;
                dataGridView.Rows[currentCellLoc.X].Cells[currentCellLoc.Y].Value = GetAlignmentTextValue(muteEditingLength).ToString();

                int sentenceNameColumnIndex = GetSentenceColumnIndex();
                int realStepOrderColumnIndex = GetOrderColumnIndex();
                string sentenceName = "";
                if (dataGridView.Rows[currentCellLoc.X].Cells[sentenceNameColumnIndex].Value != null)
                {
                    sentenceName = dataGridView.Rows[currentCellLoc.X].Cells[sentenceNameColumnIndex].Value.ToString();
                }
                int stepIndex = -1;
                if (dataGridView.Rows[currentCellLoc.X].Cells[realStepOrderColumnIndex].Value != null)
                {
                    stepIndex = Convert.ToInt32(dataGridView.Rows[currentCellLoc.X].Cells[realStepOrderColumnIndex].Value.ToString()) - 1;
                }

                SetMuteStep(sentenceName, stepIndex, muteEditingLength);
                if (MuteStepLengthChanged != null)
                {
                    MuteStepLengthChanged(this, null);
                }

                // Repaints the grid so the written length text appears at once.
                dataGridView.Refresh();
            }
        }

        /// <summary>
        /// Enter commits the spinner with the same rules as losing focus. It hides the spinner,
        /// clamps values above muteMaxLength and shows an error, and raises values below 63 to 63.
        /// It then writes the rounded text into the current cell and replaces the model step with a
        /// mute step of that length.
        /// </summary>
        private void muteLengthEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                muteLengthEditor.Visible = false;
                muteLengthEditor.Enabled = false;

                if (muteLengthEditor.Value > (decimal)muteMaxLength)
                {
                    muteLengthEditor.Value = (decimal)muteMaxLength;
                    muteEditingLength = muteMaxLength;
                    if (MessageBoxEx.Show(
                        FormSingleton.MainForm,
                        "Mute Length is out of the valid range. (Max = " + GetAlignmentTextValue(muteMaxLength).ToString() + ")",
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error) == DialogResult.OK)
                    {
                        return;
                    }
                }
                else if (muteLengthEditor.Value < 63)
                {
                    muteEditingLength = 63;
                    muteLengthEditor.Value = (decimal)62.5;
                }
                else
                {
                    muteEditingLength = Convert.ToDouble(muteLengthEditor.Value.ToString());
                }

                if (dataGridView != null)
                {
                    if (dataGridView.CurrentCell != null)
                    {
                        dataGridView.CurrentCell.Style.ForeColor = Color.DarkRed;
                        dataGridView.CurrentCell.Value = GetAlignmentTextValue(muteEditingLength).ToString();

                        int sentenceNameColumnIndex = GetSentenceColumnIndex();
                        int realStepOrderColumnIndex = GetOrderColumnIndex();
                        string sentenceName = "";
                        if (dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[sentenceNameColumnIndex].Value != null)
                        {
                            sentenceName = dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[sentenceNameColumnIndex].Value.ToString();
                        }
                        int stepIndex = -1;
                        if (dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[realStepOrderColumnIndex].Value != null)
                        {
                            stepIndex = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[realStepOrderColumnIndex].Value.ToString()) - 1;
                        }
                        SetMuteStep(sentenceName, stepIndex, muteEditingLength);
                        if (MuteStepLengthChanged != null)
                        {
                            MuteStepLengthChanged(this, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only numeric characters, Backspace and Enter, so a decimal point or a minus sign
        /// cannot be typed. Fractional values such as 62.5 can only be reached by spinning or by
        /// code.
        /// </summary>
        private void muteLengthEditor_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsNumber(e.KeyChar) && e.KeyChar != (char)Keys.Back && e.KeyChar != (char)Keys.Enter)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell != null)
                {
                    int length_col_loc = GetLengthColumnIndex();
                    if (dataGridView.CurrentCell.ColumnIndex == length_col_loc)
                    {
                        int section_col_loc = GetSectionColumnIndex();
                        object section_name = dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[section_col_loc].Value;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the menu each time it opens. EndEdit first commits any pending cell edit so the
        /// recount below includes it. totalStepCount is recomputed here, but emptyStepCount is the
        /// last stored value, taken from the most recent draw or edit.
        /// </summary>
        private void popMenu_Opening(object sender, CancelEventArgs e)
        {
            if (dataGridView != null)
            {
                dataGridView.EndEdit();
            }

            totalStepCount = GetStepNumber();

            // Add Step needs at least one free slot.
            if (emptyStepCount <= 0)
            {
                popMenu.Items[0].Enabled = false;
            }
            else
            {
                popMenu.Items[0].Enabled = true;
            }

            // Insert Step also needs a current cell to insert above.
            if (emptyStepCount <= 0)
            {
                popMenu.Items[1].Enabled = false;
            }
            else if (dataGridView != null && dataGridView.CurrentCell == null)
            {
                popMenu.Items[1].Enabled = false;
            }
            else if (emptyStepCount > 0)
            {
                popMenu.Items[1].Enabled = true;
            }
            else
            {
                popMenu.Items[1].Enabled = false;
            }

            // The remove items need a current cell, at least one step, and a current row that is
            // not the blank entry row. With three steps RowCount is 4, so a current row index of 3
            // disables them.
            if ((dataGridView != null && dataGridView.CurrentCell == null) || totalStepCount == 0)
            {
                popMenu.Items[2].Enabled = false;
                popMenu.Items[3].Enabled = false;
                popMenu.Items[4].Enabled = false;
            }
            else
            {
                if (dataGridView != null && dataGridView.CurrentCell != null)
                {
                    if (dataGridView.CurrentCellAddress.Y != dataGridView.RowCount - 1)
                    {
                        popMenu.Items[2].Enabled = true;
                        popMenu.Items[3].Enabled = true;
                        popMenu.Items[4].Enabled = true;
                        return;
                    }
                }
                popMenu.Items[2].Enabled = false;
                popMenu.Items[3].Enabled = false;
                popMenu.Items[4].Enabled = false;
            }
        }

        /// <summary>
        /// Rounds a length to the nearest multiple of ChipSpecification.TimeBase, with ties going
        /// down because of the &lt;= test. It then clamps the result to at most the chip's section
        /// length and at least muteMinLength. A result above muteMaxLength is lowered by one time
        /// base and floored again. With a time base of 10, 74 gives quotient 7 and distances 4 and
        /// 6, so 70. 75 gives distances 5 and 5, so also 70.
        /// </summary>
        private double GetAlignmentValue(double Value)
        {
            double result = 0;
            if (Value < muteMinLength)
            {
                result = muteMinLength;
            }
            else
            {
                int quotie = 0;
                quotie = (int)(Value / ChipSpecification.TimeBase);
                if ((Value - quotie * ChipSpecification.TimeBase) <= ((quotie + 1) * ChipSpecification.TimeBase - Value))
                {
                    result = quotie * ChipSpecification.TimeBase;
                }
                else
                {
                    result = (quotie + 1) * ChipSpecification.TimeBase;
                }
            }
            if (result > ChipSpecification.ChipInfo.Memory.SectionLength)
            {
                result = ChipSpecification.ChipInfo.Memory.SectionLength;
            }
            if (result < muteMinLength)
            {
                result = muteMinLength;
            }
            if (result > muteMaxLength)
            {
                result = result - ChipSpecification.TimeBase;
                if (result < muteMinLength)
                {
                    result = muteMinLength;
                }
            }
            return result;
        }

        /// <summary>
        /// Rounds half up to a whole number for display by adding 0.5 and truncating: 62.5 becomes
        /// 63 and 1000.4 becomes 1000.
        /// </summary>
        private int GetAlignmentTextValue(double Value)
        {
            return (int)(Value + 0.5);
        }

        /// <summary>
        /// Renames every sentence to its position, 1 to n, after a sentence has been removed, so
        /// names keep matching the numbers shown. It then rebuilds the Sentence combo of each step
        /// row, skipping the blank last row. A row with Order 1 opens sentence t and offers t - 1
        /// (when above zero) and t; any other row offers t and t + 1. For Orders 1, 2, 1 the rows
        /// show 1 (items 1), 1 (items 1, 2) and 2 (items 1, 2).
        /// </summary>
        private void SentencesRename()
        {
            sentenceCount = sentencesList.Count;
            for (int i = 0; i < sentencesList.Count; i++)
            {
                sentencesList[i].Name = (i + 1).ToString();
            }

            // Changing keeps the dirty-state handler from treating these writes as user edits.
            dataGridViewStatus = TableStatus.Changing;
            if (dataGridView != null)
            {
                int t = 0;
                int sentenceColumnIndex = GetSentenceColumnIndex();
                int orderColumnIndex = GetOrderColumnIndex();
                for (int i = 0; i < dataGridView.RowCount - 1; i++)
                {
                    DataGridViewComboBoxCell cell = dataGridView.Rows[i].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell;
                    // The value is cleared before the items, so the combo cell never holds a value
                    // that is missing from its list.
                    cell.Value = null;
                    cell.Items.Clear();
                    if (((DataGridViewTextBoxCell)dataGridView.Rows[i].Cells[orderColumnIndex]).Value.ToString() == "1")
                    {
                        t++;
                        if (t - 1 > 0)
                        {
                            cell.Items.Add((t - 1).ToString());
                        }
                        cell.Items.Add(t.ToString());
                    }
                    else
                    {
                        cell.Items.Add(t.ToString());
                        cell.Items.Add((t + 1).ToString());
                    }
                    cell.Value = t.ToString();
                }
            }
            dataGridViewStatus = TableStatus.None;
        }

        /// <summary>
        /// Drops the last step of the first sentence with the given name. If that leaves the
        /// sentence empty, the sentence is removed without renumbering the others. The break right
        /// after the removal matters, because removing from sentencesList inside the foreach would
        /// make the next iteration throw.
        /// </summary>
        private void RemoveStep(string SentenceName)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    if (sentence.Steps.Count > 0)
                    {
                        sentence.RemoveStepAt(sentence.Steps.Count - 1);
                        if (sentence.Steps.Count == 0)
                        {
                            sentencesList.Remove(sentence);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the step at Index from the named sentence when Index is in range. Removing the
        /// only step at index 0 empties the sentence; the sentence is then removed and the rest are
        /// renamed so the numbers stay contiguous.
        /// </summary>
        private void RemoveStep(string SentenceName, int Index)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    if (Index < sentence.Steps.Count)
                    {
                        sentence.RemoveStepAt(Index);
                        if (Index == 0 && sentence.Steps.Count == 0)
                        {
                            sentencesList.Remove(sentence);
                            SentencesRename();
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the step at Index and every step after it: with five steps and Index 2 it
        /// removes three, leaving two. An emptied sentence is removed and the rest are renamed.
        /// </summary>
        private void RemoveRangeStep(string SentenceName, int Index)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    if (Index < sentence.Steps.Count)
                    {
                        sentence.RemoveRangeSteps(Index, sentence.Steps.Count - Index);
                        if (sentence.Steps.Count == 0)
                        {
                            sentencesList.Remove(sentence);
                            SentencesRename();
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the named sentence, returns its steps to emptyStepCount and renames the
        /// remaining sentences, so every later sentence's number drops by one.
        /// </summary>
        private void RemoveSentence(string SentenceName)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    emptyStepCount = emptyStepCount + sentence.Steps.Count;
                    sentencesList.Remove(sentence);
                    SentencesRename();
                    break;
                }
            }
        }

        /// <summary>
        /// Appends Step to the named sentence. A name that is not found creates a new sentence,
        /// added at the end of sentencesList whatever its number, so list order follows creation
        /// order. An empty name adds nothing.
        /// </summary>
        private void AddStep(string SentenceName, IStep Step)
        {
            bool sentenceExist = false;
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    sentenceExist = true;
                    sentence.AddStep(Step);
                    break;
                }
            }
            if (!sentenceExist)
            {
                if (SentenceName != string.Empty && SentenceName != "")
                {
                    ISentence sentence = new DefaultSentence(SentenceName);
                    sentencesList.Add(sentence);
                    sentence.AddStep(Step);
                }
            }
        }

        /// <summary>
        /// Inserts Step at Index in the named sentence. When no sentence has that name, it first
        /// creates one at the end of sentencesList. An empty name adds nothing.
        /// </summary>
        private void InsertStep(string SentenceName, int Index, IStep Step)
        {
            bool sentenceExist = false;
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    sentenceExist = true;
                    sentence.InsertStep(Index, Step);
                    break;
                }
            }
            if (!sentenceExist)
            {
                if (SentenceName != string.Empty && SentenceName != "")
                {
                    ISentence sentence = new DefaultSentence(SentenceName);
                    sentencesList.Add(sentence);
                    sentence.InsertStep(Index, Step);
                }
            }
        }

        /// <summary>
        /// Replaces the step at Index by inserting the new step in front of it and deleting the old
        /// step, which has moved to Index + 1. For steps A, B, C and Index 1 with X, this gives A,
        /// X, B, C and then A, X, C. When Index equals the step count, nothing follows the insert,
        /// so the call acts as an append. An unknown name changes nothing.
        /// </summary>
        private void ReplaceStep(string SentenceName, int Index, IStep Step)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    sentence.InsertStep(Index, Step);
                    if (Index + 1 < sentence.Steps.Count)
                    {
                        sentence.RemoveStepAt(Index + 1);
                        break;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Reports whether any sentence has the name, using the shared rev field as its result.
        /// </summary>
        private bool ContainSentence(string SentenceName)
        {
            rev = false;
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    rev = true;
                    break;
                }
            }
            return rev;
        }

        /// <summary>
        /// Reports whether PinName names a column past the six fixed ones. The combo grid is
        /// scanned first, then the edit grid, and whenever the edit grid exists its result replaces
        /// the first one.
        /// </summary>
        private bool ContainOutputPin(string PinName)
        {
            rev = false;
            if (dataGridView != null)
            {
                for (int i = 6; i < dataGridView.ColumnCount; i++)
                {
                    if (dataGridView.Columns[i].Name == PinName)
                    {
                        rev = true;
                        break;
                    }
                }
            }
            if (editSentenceDataGridView != null)
            {
                rev = false;
                for (int i = 6; i < editSentenceDataGridView.ColumnCount; i++)
                {
                    if (editSentenceDataGridView.Columns[i].Name == PinName)
                    {
                        rev = true;
                        break;
                    }
                }
            }
            return rev;
        }

        /// <summary>
        /// Counts steps. The model's steps are summed first, but when the edit grid exists its row
        /// count is returned instead. That makes the edit grid the source for the header,
        /// EmptyStepCount and popMenu_Opening.
        /// </summary>
        private int GetStepNumber()
        {
            undoInt = 0;
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Steps.Count > 0)
                    {
                        undoInt = undoInt + sentence.Steps.Count;
                    }
            }
            if (editSentenceDataGridView != null)
            {
                undoInt = 0;
                undoInt = editSentenceDataGridView.RowCount;
            }
            return undoInt;
        }

        /// <summary>
        /// Returns the last sentence number. This is the model's sentence count, or, when the edit
        /// grid exists, the integer in column 1 of its last row, and 0 when that grid has no rows.
        /// </summary>
        private int GetSentenceNumber()
        {
            undoInt = 0;
            undoInt = sentencesList.Count;
            if (editSentenceDataGridView != null)
            {
                undoInt = 0;
                if (editSentenceDataGridView.RowCount > 0)
                {
                    undoInt = Convert.ToInt32(editSentenceDataGridView.Rows[editSentenceDataGridView.RowCount - 1].Cells[1].Value.ToString());
                }
            }
            return undoInt;
        }

        /// <summary>
        /// Gives the next Order for the last sentence: its step count plus one. It is 1 when the
        /// list is null or empty or ends with an empty sentence. A last sentence with three steps
        /// gives 4.
        /// </summary>
        private int GetStepCountNum()
        {
            int undoInt = 1;
            if (sentencesList != null)
            {
                if (sentencesList.Count > 0)
                {
                    if (sentencesList[sentencesList.Count - 1].Steps.Count == 0)
                    {
                        undoInt = 1;
                    }
                    else
                    {
                        undoInt = sentencesList[sentencesList.Count - 1].Steps.Count + 1;
                    }
                }
            }
            return undoInt;
        }

        /// <summary>
        /// Total steps, summed from the model, or the edit grid's row count when that grid exists.
        /// </summary>
        private int GetTotalStep()
        {
            int undoInt = 0;
            if (sentencesList != null)
            {
                if (sentencesList.Count > 0)
                {
                    foreach (ISentence sentence in sentencesList)
                    {
                        undoInt = undoInt + sentence.Steps.Count;
                    }
                }
            }
            if (editSentenceDataGridView != null)
            {
                undoInt = editSentenceDataGridView.RowCount;
            }
            return undoInt;
        }

        /// <summary>
        /// Sets one output pin of one step on or off. An Index past the end of the sentence is
        /// ignored.
        /// </summary>
        private void SetChannelOnOff(string SentenceName, int Index, string PinName, bool OnOff)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    if (Index < sentence.Steps.Count)
                    {
                        sentence.Steps[Index].EnableOutputs[PinName] = OnOff;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the extension of one step. Index must lie inside the sentence's steps, because it
        /// is used without a range check.
        /// </summary>
        private void SetPlayTime(string SentenceName, int Index, Extensions PlayTime)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    sentence.Steps[Index].Extension = PlayTime;
                    break;
                }
            }
        }

        /// <summary>
        /// Changes a step's length only when that step is mute. Index must lie inside the
        /// sentence's steps.
        /// </summary>
        private void SetStepLength(string SentenceName, int Index, double MuteLength)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    if (sentence.Steps[Index].IsMute)
                    {
                        sentence.Steps[Index].MuteLength = MuteLength;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Turns the step at Index into a mute step. The first sentence with the name that has that
        /// index loses the step there. A new mute step with section name Mute and the given length
        /// is then inserted at the same index, and the sentence is created if it does not exist.
        /// </summary>
        private void SetMuteStep(string SentenceName, int Index, double MuteLength)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    if (Index < sentence.Steps.Count)
                    {
                        sentence.RemoveStepAt(Index);
                        break;
                    }
                }
            }

            IStep editedStep = new DefaultStep(true);
            editedStep.SectionName = "Mute";
            editedStep.MuteLength = MuteLength;
            InsertStep(SentenceName, Index, editedStep);
        }

        /// <summary>
        /// Does the same removal and insert as SetMuteStep, but the caller supplies the replacement
        /// step.
        /// </summary>
        private void SetDefaultStep(string SentenceName, int Index, IStep Step)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    if (Index < sentence.Steps.Count)
                    {
                        sentence.RemoveStepAt(Index);
                        break;
                    }
                }
            }
            InsertStep(SentenceName, Index, Step);
        }

        /// <summary>
        /// Moves a step to the end of the previous sentence. Removing index 0 of the current
        /// sentence first may delete and rename that sentence when it had only one step. The
        /// previous sentence comes earlier in the list, so while names match positions that
        /// renaming leaves its name unchanged and the AddStep that follows still finds it.
        /// </summary>
        private void SetStepToPreviousSentence(string CurrentSentenceName, string PreviousSentenceName, IStep Step)
        {
            RemoveStep(CurrentSentenceName, 0);
            AddStep(PreviousSentenceName, Step);
        }

        /// <summary>
        /// Moves the steps from Index to the end of the current sentence into the next sentence. If
        /// the next sentence exists, they are inserted at its front, walking backwards to keep
        /// their order: moving C and D from A, B, C, D in front of X gives C, D, X. Otherwise a new
        /// sentence with the next name is built from them and appended. RemoveRangeStep then cuts
        /// them from the current sentence, which may remove and rename it.
        /// </summary>
        private void SetStepToNextSentence(string CurrentSentenceName, int Index, string NextSentenceName)
        {
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == CurrentSentenceName)
                {
                    if (ContainSentence(NextSentenceName))
                    {
                        foreach (ISentence sentenceNext in sentencesList)
                        {
                            if (sentenceNext.Name == NextSentenceName)
                            {
                                for (int i = sentence.Steps.Count - 1; i >= Index; i--)
                                {
                                    sentenceNext.InsertStep(0, sentence.Steps[i]);
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (NextSentenceName != string.Empty && NextSentenceName != "")
                        {
                            ISentence sentenceNext = new DefaultSentence(NextSentenceName);
                            for (int i = Index; i < sentence.Steps.Count; i++)
                            {
                                sentenceNext.AddStep(sentence.Steps[i]);
                            }
                            sentencesList.Add(sentenceNext);
                        }
                        break;
                    }
                    break;
                }
            }
            RemoveRangeStep(CurrentSentenceName, Index);
        }

        /// <summary>
        /// Empties every cell of the blank entry row so no half-filled row is left behind. If that
        /// row is being edited, the edit is ended first so the pending edit does not overwrite the
        /// clear.
        /// </summary>
        private void ClearLastRow()
        {
            dataGridViewStatus = TableStatus.Changing;
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell != null)
                {
                    if (dataGridView.CurrentCellAddress.Y == dataGridView.RowCount - 1)
                    {
                        dataGridView.EndEdit();
                    }
                }
                for (int i = 0; i < dataGridView.ColumnCount; i++)
                {
                    dataGridView.Rows[dataGridView.RowCount - 1].Cells[i].Value = null;
                }
            }
            dataGridViewStatus = TableStatus.None;
        }

        /// <summary>
        /// Reports whether the named sentence has a step at Index. Any Index below the step count
        /// matches, including -1 from an empty Order cell.
        /// </summary>
        private bool ContainStep(string SentenceName, int Index)
        {
            bool exist = false;
            foreach (ISentence sentence in sentencesList)
            {
                if (sentence.Name == SentenceName)
                {
                    if (Index < sentence.Steps.Count)
                    {
                        exist = true;
                        break;
                    }
                }
            }
            return exist;
        }

        private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        /// <summary>
        /// Runs after an edit. If focus has left the grid, the entry row is cleared. A row that has
        /// a Section but no Length loses its Section, so a section choice is kept only once the
        /// length is filled in.
        /// </summary>
        private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (dataGridView != null)
            {
                if (!dataGridView.Focused)
                {
                    ClearLastRow();
                }
            }

            int section_col_loc = GetSectionColumnIndex();
            int length_col_loc = GetLengthColumnIndex();
            if (dataGridView != null)
            {
                if (dataGridView.Rows[e.RowIndex].Cells[section_col_loc].Value != null)
                {
                    if (dataGridView.Rows[e.RowIndex].Cells[length_col_loc].Value == null)
                    {
                        dataGridViewStatus = TableStatus.Changing;
                        dataGridView.Rows[e.RowIndex].Cells[section_col_loc].Value = null;
                        dataGridViewStatus = TableStatus.None;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks edits that would break the row model, relying on the fixed column order in which
        /// index 3 is Section. On the blank entry row, columns past Section cannot be edited, and
        /// nothing can be edited when no free slot is left. On a step row without a section, the
        /// Extension, Length and output columns stay locked until a section is chosen.
        /// </summary>
        private void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell != null)
                {
                    if (dataGridView.CurrentCellAddress.Y == dataGridView.RowCount - 1)
                    {
                        if (dataGridView.CurrentCellAddress.X > 3)
                        {
                            e.Cancel = true;
                        }
                    }

                    if (dataGridView.CurrentCellAddress.Y == dataGridView.RowCount - 1)
                    {
                        if (emptyStepCount == 0)
                        {
                            e.Cancel = true;
                        }
                    }

                    int section_col_loc = GetSectionColumnIndex();
                    if ((dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[section_col_loc].Value == null) &&
                        (e.RowIndex != dataGridView.RowCount - 1) &&
                        (e.ColumnIndex > 3))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Makes a left click open editing at once. On the blank row with no free slot, Sentence
        /// and Section clicks do nothing. Clicking an empty Section cell fills its items from
        /// sectionNameList and selects the first, under Changing. Rows with a section start
        /// editing, except in columns past Section on the entry row, and Sentence cells start
        /// editing too. BeginEdit(false) opens the editor without selecting its text.
        /// </summary>
        private void dataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (dataGridView.CurrentCellAddress.Y == dataGridView.Rows.Count - 1)
                {
                    if (dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Sentence" || dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Section")
                    {
                        if (emptyStepCount == 0)
                        {
                            return;
                        }
                    }
                }
                int sectionColumnIndex = GetSectionColumnIndex();
                DataGridViewComboBoxCell cell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex] as DataGridViewComboBoxCell;
                if (dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Section" && cell.Value == null)
                {
                    dataGridViewStatus = TableStatus.Changing;
                    cell.Items.Clear();
                    foreach (string sectionName in sectionNameList)
                    {
                        cell.Items.Add(sectionName);
                    }
                    if (cell.Items.Count > 0)
                    {
                        cell.Value = cell.Items[0];
                    }
                    dataGridViewStatus = TableStatus.None;
                }
                if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].Value != null)
                {
                    if (dataGridView.CurrentCellAddress.Y == dataGridView.RowCount - 1)
                    {
                        if (dataGridView.CurrentCellAddress.X > 3)
                        {
                            return;
                        }
                    }
                    dataGridView.BeginEdit(false);
                }
                if (dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Sentence")
                {
                    dataGridView.BeginEdit(false);
                }
            }
        }

        /// <summary>
        /// Applies a pending combo change to the model as soon as the user picks a value, without
        /// waiting for the cell to lose focus. Only the Sentence, Section and Extension columns and
        /// the pin columns from index 6 are handled, and nothing happens while the status is
        /// Changing. Each branch rebuilds or moves a step. Afterwards the counters are refreshed,
        /// the header is repainted and the edit is committed under Changing.
        /// </summary>
        private void dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell == null)
                {
                    return;
                }
            }
            else
            {
                return;
            }
            if ((dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Sentence" ||
                dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Section" ||
                dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Extension") ||
                dataGridView.CurrentCellAddress.X >= 6)
            {
                if (dataGridViewStatus == TableStatus.Changing)
                {
                    return;
                }

                // A section was picked. A step is built from the pending selection, read from
                // EditedFormattedValue because Value still holds the old choice. An unknown
                // section stops the handler.
                if (dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Section")
                {
                    dataGridViewStatus = TableStatus.Changing;
                    string selectedValue = "";
                    IStep undoStep = new DefaultStep();
                    int sectionColumnIndex = GetSectionColumnIndex();
                    undoStep.SectionName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].EditedFormattedValue.ToString();

                    ISection section = Quaneno.NorriTec.Services.Project.ProjectServices.GetSection(undoStep.SectionName);
                    if (section == null)
                    {
                        return;
                    }

                    // A mute section produces a mute step whose length is the section's length.
                    if (section.IsMute)
                    {
                        undoStep.IsMute = true;
                        undoStep.MuteLength = section.Length;


                    }
                    int lengthColumnIndex = GetLengthColumnIndex();
                    int extensionColumnIndex = GetExtensionColumnIndex();
                    DataGridViewComboBoxCell extensionCell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[extensionColumnIndex] as DataGridViewComboBoxCell;
                    // An empty Extension cell means the row never had a section. The row gets the
                    // four extension choices with the step's default selected, a read-only Length
                    // showing the section length (red when above muteMaxLength) and fresh output
                    // choices.
                    if (extensionCell.Value == null)
                    {
                        extensionCell.Items.Clear();
                        extensionCell.Items.Add("x1");
                        extensionCell.Items.Add("x2");
                        extensionCell.Items.Add("x4");
                        extensionCell.Items.Add("x8");
                        switch (undoStep.Extension)
                        {
                            case Extensions.Extension1:
                                extensionCell.Value = extensionCell.Items[0];
                                break;
                            case Extensions.Extension2:
                                extensionCell.Value = extensionCell.Items[1];
                                break;
                            case Extensions.Extension4:
                                extensionCell.Value = extensionCell.Items[2];
                                break;
                            case Extensions.Extension8:
                                extensionCell.Value = extensionCell.Items[3];
                                break;
                        }
                        #region 产生音乐时间
                        DataGridViewTextBoxCell timeCell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[lengthColumnIndex] as DataGridViewTextBoxCell;
                        timeCell.ReadOnly = true;

                        if (ProjectServices.GetSection(undoStep.SectionName) == null) return;
                        timeCell.Value = GetAlignmentTextValue(ProjectServices.GetSection(undoStep.SectionName).Length).ToString();

                        if (Convert.ToDouble(timeCell.Value.ToString()) > muteMaxLength)
                        {
                            timeCell.Style.ForeColor = Color.Red;
                        }
                        else
                        {
                            timeCell.Style.ForeColor = Color.DarkRed;
                        }

                        #endregion
                        #region 产生输出为默认状态
                        // Mute steps can show only - on output pins; other steps get On and -,
                        // with On selected.
                        List<int> columnList = GetOutputSettingColumnIndexes();

                        if (undoStep.IsMute)
                        {
                            foreach (int i in columnList)
                            {
                                DataGridViewComboBoxCell cell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i] as DataGridViewComboBoxCell;

                                cell.Value = null;
                                cell.Items.Clear();
                                cell.Items.Add("-");
                                cell.Value = cell.Items[0];
                            }
                        }
                        else
                        {
                            foreach (int i in columnList)
                            {
                                DataGridViewComboBoxCell cell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i] as DataGridViewComboBoxCell;
                                if (cell.Value != null)
                                {
                                    selectedValue = cell.Value.ToString();
                                }
                                cell.Value = null;
                                cell.Items.Clear();
                                cell.Items.Add("On");
                                cell.Items.Add("-");
                                if (cell.Value != null)
                                {
                                    cell.Value = selectedValue;
                                }
                                else
                                {
                                    cell.Value = cell.Items[0];
                                }
                            }
                        }
                        #endregion
                        // Locates the model step from the row. The Sentence value is the name, and
                        // the one-based Order minus one is the index, or -1 when Order is empty.
                        int sentenceColumnIndex = GetSentenceColumnIndex();
                        int orderColumnIndex = GetOrderColumnIndex();
                        string sentenceName = "";
                        if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value != null)
                        {
                            sentenceName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString();
                        }
                        int stepOrder = -1;
                        if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value != null)
                        {
                            stepOrder = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString()) - 1;
                        }
                        // When the model has no step there yet, the row is new: the step is
                        // appended and one free slot is used. Otherwise the existing step is
                        // replaced in place.
                        if (!ContainStep(sentenceName, stepOrder))
                        {
                            AddStep(sentenceName, undoStep);
                            emptyStepCount--;
                        }
                        else
                        {
                            ReplaceStep(sentenceName, stepOrder, undoStep);
                        }
                    }
                    else
                    {
                        // The row already had a section. The step keeps the extension shown in the
                        // row and the outputs are reset to their defaults. The values now in the
                        // output cells are read back into EnableOutputs before SetDefaultStep
                        // swaps the model step.
                        undoStep.SectionName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].EditedFormattedValue.ToString();
                        switch (extensionCell.Value.ToString())
                        {
                            case "x1":
                                undoStep.Extension = Extensions.Extension1;
                                break;
                            case "x2":
                                undoStep.Extension = Extensions.Extension2;
                                break;
                            case "x4":
                                undoStep.Extension = Extensions.Extension4;
                                break;
                            case "x8":
                                undoStep.Extension = Extensions.Extension8;
                                break;
                        }
                        #region 产生音乐时间
                        DataGridViewTextBoxCell timeCell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[lengthColumnIndex] as DataGridViewTextBoxCell;
                        timeCell.ReadOnly = true;

                        if (ProjectServices.GetSection(undoStep.SectionName) == null) return;
                        timeCell.Value = GetAlignmentTextValue(ProjectServices.GetSection(undoStep.SectionName).Length).ToString();
                        #endregion
                        #region 产生输出为默认状态
                        List<int> columnList = GetOutputSettingColumnIndexes();

                        if (undoStep.IsMute)
                        {
                            foreach (int i in columnList)
                            {
                                DataGridViewComboBoxCell cell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i] as DataGridViewComboBoxCell;
                                cell.Value = null;
                                cell.Items.Clear();
                                cell.Items.Add("-");
                                cell.Value = cell.Items[0];
                            }
                        }
                        else
                        {
                            foreach (int i in columnList)
                            {
                                DataGridViewComboBoxCell cell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i] as DataGridViewComboBoxCell;
                                cell.Value = null;
                                cell.Items.Clear();
                                cell.Items.Add("On");
                                cell.Items.Add("-");
                                cell.Value = cell.Items[0];
                            }
                        }
                        #endregion
                        // Output cells show On or -, and On enables the pin named by the column.
                        foreach (int i in columnList)
                        {
                            DataGridViewComboBoxCell cell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i] as DataGridViewComboBoxCell;
                            if (cell.Value.ToString() == "On")
                            {
                                undoStep.EnableOutputs[dataGridView.Columns[i].Name] = true;
                            }
                            else
                            {
                                undoStep.EnableOutputs[dataGridView.Columns[i].Name] = false;
                            }
                        }
                        int sentenceColumnIndex = GetSentenceColumnIndex();
                        int orderColumnIndex = GetOrderColumnIndex();
                        string sentenceName = "";
                        if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value != null)
                        {
                            sentenceName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString();
                        }
                        int stepOrder = -1;
                        if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value != null)
                        {
                            stepOrder = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value) - 1;
                        }
                        SetDefaultStep(sentenceName, stepOrder, undoStep);
                    }
                    // 产生音乐时间文本格式
                    if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[lengthColumnIndex].Value != null)
                    {
                        dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[lengthColumnIndex].Style.ForeColor = Color.DarkRed;
                    }
                    if (ContentChanged != null)
                    {
                        ContentChanged(this, null);
                    }
                    dataGridViewStatus = TableStatus.None;
                }
                // The sentence number changed. The Extension cell separates the cases. Empty means
                // the row has no section yet, which includes a step just created on the entry row.
                // Set means a fully configured step, which the else branch further down handles.
                if (dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Sentence")
                {
                    int sentenceColumnIndex = GetSentenceColumnIndex();
                    int orderColumnIndex = GetOrderColumnIndex();
                    int sectionColumnIndex = GetSectionColumnIndex();
                    int extensionColumnIndex = GetExtensionColumnIndex();
                    int lengthColumnIndex = GetLengthColumnIndex();
                    List<int> columnList = GetOutputSettingColumnIndexes();

                    if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[extensionColumnIndex].Value == null)
                    {
                        newExist = false;
                        oldExist = false;
                        newSentenceName = "";
                        oldSentenceName = "";
                        newSentenceNum = 0;
                        oldSentenceNum = 0;
                        newStepIndex = -1;
                        oldStepIndex = -1;
                        // The pending number differs from the stored one, so the row is moving. A
                        // larger number means the row starts the next sentence at index 0. A
                        // smaller number means it joins the previous sentence right after the row
                        // above, whose one-based Order is the zero-based index to use: Order 3
                        // above gives index 3.
                        if (dataGridView.CurrentCell.EditedFormattedValue.ToString() != dataGridView.CurrentCell.Value.ToString())
                        {//输出改变的情况，如果变大向上移，反之则反之
                            newSentenceName = dataGridView.CurrentCell.EditedFormattedValue.ToString();
                            oldSentenceName = dataGridView.CurrentCell.Value.ToString();
                            newSentenceNum = Convert.ToInt32(newSentenceName);
                            oldSentenceNum = Convert.ToInt32(dataGridView.CurrentCell.Value.ToString());
                            oldStepIndex = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString()) - 1;
                            newStepIndex = -1;
                            if (newSentenceNum > oldSentenceNum)
                            {

                                newStepIndex = 0;
                            }
                            else
                            {
                                newStepIndex = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y - 1].Cells[orderColumnIndex].Value.ToString());

                            }
                            // The Exist flags record whether the model already holds a step at the
                            // new and old positions.
                            newExist = ContainStep(newSentenceName, newStepIndex);
                            oldExist = ContainStep(oldSentenceNum.ToString(), oldStepIndex);

                        }
                        else
                        {
                            newSentenceName = dataGridView.CurrentCell.EditedFormattedValue.ToString();
                            newStepIndex = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString()) - 1;
                            newExist = ContainStep(newSentenceName, newStepIndex);
                        }


                        // Only the last step row, directly above the entry row, with no step at
                        // the new position is handled as an append here. Other rows fall through
                        // to the move logic below.
                        if (dataGridView.CurrentCellAddress.Y + 1 == dataGridView.RowCount - 1 && newExist == false)
                        {
                            // The row was already in the model. Its Order is recomputed for the
                            // new sentence: the previous row's Order plus one when moving back, or
                            // 1 when starting a new sentence, and stepCountNumber follows. The old
                            // step, the last of its sentence, is then dropped so it can be
                            // re-added under the new name.
                            if (oldExist)
                            {
                                dataGridViewStatus = TableStatus.Changing;
                                if (newSentenceNum < oldSentenceNum)
                                {
                                    dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value =
                                        (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y - 1].Cells[orderColumnIndex].Value) + 1).ToString();
                                    stepCountNumber = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value) + 1;

                                }
                                else if (newSentenceNum > oldSentenceNum)
                                {
                                    dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value = "1";
                                    stepCountNumber = 2;
                                }
                                dataGridViewStatus = TableStatus.None;
                                RemoveStep(oldSentenceName);
                            }
                            // The replacement step carries only the section name, or an empty name
                            // when no section is chosen.
                            IStep step = null;
                            if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].Value != null)
                            {
                                step = new DefaultStep();
                                step.SectionName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].Value.ToString();
                            }
                            else
                            {
                                step = new DefaultStep();
                                step.SectionName = "";
                            }

                            // Column 1 is Sentence. A larger pending number starts a new sentence,
                            // so Order becomes 1 and sentenceCountNumber grows by one. The pending
                            // value is then written as the cell's value.
                            DataGridViewComboBoxCell sentenceCell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[1] as DataGridViewComboBoxCell;
                            if (sentenceCell.EditedFormattedValue.ToString() != sentenceCell.Value.ToString())
                            {
                                if (Convert.ToInt32(sentenceCell.EditedFormattedValue.ToString()) > Convert.ToInt32(sentenceCell.Value.ToString()))
                                {
                                    dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value = "1";
                                    stepCountNumber = 1;
                                    sentenceCountNumber++;
                                }
                                sentenceCell.Value = sentenceCell.EditedFormattedValue.ToString();
                            }
                            DataGridViewComboBoxCell extensionCell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[extensionColumnIndex] as DataGridViewComboBoxCell;

                            // A row with a section gets the four extension choices with the
                            // default selected.
                            if (step.SectionName != "")
                            {
                                extensionCell.Items.Clear();
                                extensionCell.Items.Add("x1");
                                extensionCell.Items.Add("x2");
                                extensionCell.Items.Add("x4");
                                extensionCell.Items.Add("x8");
                                switch (step.Extension)
                                {
                                    case Extensions.Extension1:
                                        extensionCell.Value = extensionCell.Items[0];
                                        break;
                                    case Extensions.Extension2:
                                        extensionCell.Value = extensionCell.Items[1];
                                        break;
                                    case Extensions.Extension4:
                                        extensionCell.Value = extensionCell.Items[2];
                                        break;
                                    case Extensions.Extension8:
                                        extensionCell.Value = extensionCell.Items[3];
                                        break;
                                }
                            }

                            // Mute steps start at muteMinLength and their Length stays editable.
                            // Other steps show the section's rounded length read-only, or nothing
                            // when there is no section.
                            DataGridViewTextBoxCell lengthCell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[lengthColumnIndex] as DataGridViewTextBoxCell;
                            if (step.IsMute)
                            {
                                step.MuteLength = muteMinLength;
                                lengthCell.ReadOnly = false;
                                lengthCell.Value = GetAlignmentTextValue(step.MuteLength).ToString();
                            }
                            else
                            {
                                lengthCell.ReadOnly = true;
                                if (step.SectionName != "")
                                {
                                    if (ProjectServices.GetSection(step.SectionName) == null) return;
                                    lengthCell.Value = GetAlignmentTextValue(ProjectServices.GetSection(step.SectionName).Length).ToString();
                                }
                                else
                                {
                                    lengthCell.Value = null;
                                }
                            }
                            // Pin cells are rebuilt only for rows with a section: mute steps get
                            // just -, other steps get On and - with On selected.
                            if (step.SectionName != "")
                            {
                                foreach (int i in columnList)
                                {
                                    DataGridViewComboBoxCell cell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i] as DataGridViewComboBoxCell;

                                    cell.Value = null;
                                    cell.Items.Clear();
                                    if (step.IsMute == false)
                                    {
                                        cell.Items.Add("On");
                                    }
                                    cell.Items.Add("-");
                                    cell.Value = cell.Items[0];
                                }
                            }

                            string sentenceName = "";
                            if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value != null)
                            {
                                sentenceName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString();
                            }

                            #region 增加Step
                            // The step joins the sentence now shown in the row. A free slot is
                            // used only when the row was not already a model step.
                            AddStep(sentenceName, step);

                            if (oldExist == false)
                            {
                                emptyStepCount--;
                            }
                            if (ContentChanged != null)
                            {
                                ContentChanged(this, null);
                            }
                            #endregion

                        }
                        else
                        {
                            // Any other row moved to a different sentence. Order 1 on a row below
                            // the first means the row joins the previous sentence. Any other Order
                            // means the row and everything after it in its sentence move to the
                            // next sentence.
                            if (dataGridView.CurrentCell.EditedFormattedValue.ToString() != dataGridView.CurrentCell.Value.ToString())
                            {
                                if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString() == "1")
                                {
                                    if (dataGridView.CurrentCellAddress.Y - 1 >= 0)
                                    {
                                        #region 输出改变
                                        // The row takes the pending number and the Order after the
                                        // previous row's. sentenceName is set to the pending
                                        // number plus one, which is the sentence the row is
                                        // leaving.
                                        dataGridViewStatus = TableStatus.Changing;
                                        dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value = dataGridView.CurrentCell.EditedFormattedValue.ToString();
                                        dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value =
                                            (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y - 1].Cells[orderColumnIndex].Value.ToString()) + 1).ToString();
                                        string sentenceName = "";
                                        if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value != null)
                                        {
                                            sentenceName = (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString()) + 1).ToString();
                                        }
                                        // When the next row still belongs to the sentence being
                                        // left, its rows each lose one from Order until the
                                        // sentence changes or the entry row is reached. The row
                                        // that reaches Order 1 becomes that sentence's first row
                                        // and offers the number below and its own. Rows of
                                        // sentence 4 with Orders 2 and 3 become Orders 1 and 2.
                                        int CurRowNumber = dataGridView.CurrentCellAddress.Y + 1;
                                        if (dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value != null)
                                        {
                                            string tempValue = dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value.ToString();
                                            if (tempValue == (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString()) + 1).ToString())
                                            {
                                                int currentCellValue = 0;
                                                do
                                                {
                                                    dataGridView.Rows[CurRowNumber].Cells[orderColumnIndex].Value = (Convert.ToInt32(dataGridView.Rows[CurRowNumber].Cells[orderColumnIndex].Value.ToString()) - 1).ToString();
                                                    if (dataGridView.Rows[CurRowNumber].Cells[orderColumnIndex].Value.ToString() == "1")
                                                    {
                                                        currentCellValue = Convert.ToInt32(dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value.ToString());
                                                        DataGridViewComboBoxCell nextRowSentenceCell = dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell;
                                                        nextRowSentenceCell.Value = null;
                                                        nextRowSentenceCell.Items.Clear();
                                                        nextRowSentenceCell.Items.Add((currentCellValue - 1).ToString());
                                                        nextRowSentenceCell.Items.Add((currentCellValue).ToString());
                                                        nextRowSentenceCell.Value = nextRowSentenceCell.Items[1];
                                                    }
                                                    CurRowNumber++;
                                                    if (dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value == null)
                                                    {
                                                        break;
                                                    }
                                                } while (dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value.ToString()
                                                    == (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString()) + 1).ToString());
                                            }
                                            else
                                            {
                                                // When the row was the only step of its sentence,
                                                // that sentence disappears, so every later row's
                                                // Sentence combo drops by one. An Order 1 row
                                                // showing 5 gets items 3 and 4 and shows 4; any
                                                // other row showing 5 gets items 4 and 5 and shows
                                                // 4.
                                                if (dataGridView.CurrentCellAddress.Y + 1 < dataGridView.RowCount)
                                                {
                                                    int currentCellValue = 0;
                                                    for (int i = dataGridView.CurrentCellAddress.Y + 1; i < dataGridView.RowCount; i++)
                                                    {
                                                        DataGridViewComboBoxCell nextCell = dataGridView.Rows[i].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell;
                                                        currentCellValue = Convert.ToInt32(nextCell.Value);
                                                        if (dataGridView.Rows[i].Cells[orderColumnIndex].Value != null)
                                                        {
                                                            nextCell.Value = null;
                                                            nextCell.Items.Clear();
                                                            if (dataGridView.Rows[i].Cells[orderColumnIndex].Value.ToString() == "1")
                                                            {
                                                                nextCell.Items.Add((currentCellValue - 2).ToString());
                                                                nextCell.Items.Add((currentCellValue - 1).ToString());
                                                                nextCell.Value = nextCell.Items[1];
                                                            }
                                                            else
                                                            {
                                                                nextCell.Items.Add((currentCellValue - 1).ToString());
                                                                nextCell.Items.Add(currentCellValue.ToString());
                                                                nextCell.Value = nextCell.Items[0];
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // A copy of the row's step is built from its cells. Mute
                                        // sections keep the length shown, other steps read the
                                        // Extension text, and each pin cell's On or - becomes an
                                        // EnableOutputs entry. A row with no section moves as an
                                        // empty default step.
                                        IStep undoStep;
                                        if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].Value != null)
                                        {
                                            ISection newSection = Quaneno.NorriTec.Services.Project.ProjectServices.GetSection(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].Value.ToString());
                                            if (newSection == null) return;
                                            if (newSection.IsMute)
                                            {
                                                undoStep = new DefaultStep(true);
                                                undoStep.MuteLength = Convert.ToDouble(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[lengthColumnIndex].Value.ToString());
                                                undoStep.SectionName = newSection.Name;
                                            }
                                            else
                                            {
                                                undoStep = new DefaultStep();
                                                undoStep.SectionName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].Value.ToString();
                                                switch (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[extensionColumnIndex].Value.ToString())
                                                {
                                                    case "x1":
                                                        undoStep.Extension = Extensions.Extension1;
                                                        break;
                                                    case "x2":
                                                        undoStep.Extension = Extensions.Extension2;
                                                        break;
                                                    case "x4":
                                                        undoStep.Extension = Extensions.Extension4;
                                                        break;
                                                    case "x8":
                                                        undoStep.Extension = Extensions.Extension8;
                                                        break;
                                                }
                                            }
                                            foreach (int i in columnList)
                                            {
                                                if (((DataGridViewComboBoxCell)dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i]).Value.ToString() == "On")
                                                {
                                                    undoStep.EnableOutputs[dataGridView.Columns[i].Name] = true;
                                                }
                                                else
                                                {
                                                    undoStep.EnableOutputs[dataGridView.Columns[i].Name] = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            undoStep = new DefaultStep();
                                        }

                                        // The model step then moves from the end of the sentence
                                        // the row left to the end of the sentence it joined.
                                        SetStepToPreviousSentence(sentenceName, dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString(), undoStep);

                                        if (ContentChanged != null)
                                        {
                                            ContentChanged(this, null);
                                        }
                                        dataGridViewStatus = TableStatus.None;
                                        #endregion
                                    }
                                }
                                else
                                {
                                    #region 输出不改变
                                    // Splitting: the row becomes Order 1 of the next sentence, and
                                    // stepCountNumber numbers the rows after it. undoInt keeps the
                                    // row's old zero-based index for the model move. Example:
                                    // sentence 2 has Orders 1, 2, 3 and sentence 3 has Orders 1,
                                    // 2. Changing the second row to 3 leaves sentence 2 with one
                                    // row and gives sentence 3 four rows with Orders 1 to 4.
                                    dataGridViewStatus = TableStatus.Changing;
                                    int undoInt = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString()) - 1;
                                    stepCountNumber = 1;
                                    dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value = stepCountNumber.ToString();
                                    stepCountNumber++;
                                    int undoInt6 = dataGridView.CurrentCellAddress.Y + 1;

                                    string sentencenameValue4, sentencenameValue5;

                                    // Rows below that still carry the old number (the pending
                                    // number minus one) join the new sentence with consecutive
                                    // Orders. The first row after them belongs to the sentence
                                    // that already had the pending number; it keeps that number,
                                    // and its rows continue the same Order sequence. This matches
                                    // the model, where the moved steps go to the front of that
                                    // sentence.
                                    if (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value != null)
                                    {
                                        int undoInt7 = 0;
                                        while (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value.ToString()
                                            == (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString()) - 1).ToString())
                                        {
                                            dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString();
                                            undoInt7 = Convert.ToInt32(dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value.ToString());
                                            ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Value = null;
                                            ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Clear();
                                            ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Add(undoInt7.ToString());
                                            if (undoInt7 + 1 <= sentencesLimit)
                                            {
                                                ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Add((undoInt7 + 1).ToString());
                                            }
                                            ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Value = undoInt7.ToString();

                                            dataGridView.Rows[undoInt6].Cells[orderColumnIndex].Value = stepCountNumber.ToString();
                                            stepCountNumber++;
                                            undoInt6++;
                                            if (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value == null)
                                            {
                                                break;
                                            }
                                        }

                                        if (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value != null)
                                        {
                                            undoInt7 = Convert.ToInt32(dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value.ToString());
                                            ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Value = null;
                                            ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Clear();
                                            ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Add(undoInt7.ToString());
                                            if (undoInt7 + 1 <= sentencesLimit)
                                            {
                                                ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Add((undoInt7 + 1).ToString());
                                            }
                                            ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Value =
                                                ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items[0];

                                            while (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value.ToString()
                                                == dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString())
                                            {
                                                dataGridView.Rows[undoInt6].Cells[orderColumnIndex].Value = stepCountNumber.ToString();
                                                stepCountNumber++;
                                                undoInt6++;
                                                if (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value == null)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // The row above still shows the sentence being split, and the
                                    // pending value names the sentence that receives the tail.
                                    sentencenameValue4 = "";
                                    if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y - 1].Cells[sentenceColumnIndex].Value != null)
                                    {
                                        sentencenameValue4 = dataGridView.Rows[dataGridView.CurrentCellAddress.Y - 1].Cells[sentenceColumnIndex].Value.ToString();
                                    }

                                    sentencenameValue5 = "";
                                    if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue != null)
                                    {
                                        sentencenameValue5 = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString();
                                    }

                                    // In the model, the steps from undoInt to the end of the split
                                    // sentence move to the front of the receiving sentence.
                                    SetStepToNextSentence(sentencenameValue4, undoInt, sentencenameValue5);
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                    dataGridViewStatus = TableStatus.None;
                                    #endregion
                                }
                            }
                        }
                    }
                    else
                    {
                        #region 参数改变
                        // Configured row: an unchanged number means there is nothing to do.
                        if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString() == dataGridView.CurrentCell.EditedFormattedValue.ToString())
                        {
                            return;
                        }

                        // Order 1 on a row below the first joins the previous sentence. The
                        // sentence left behind is renumbered the same way as in the branch above.
                        if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString() == "1")
                        {
                            if (dataGridView.CurrentCellAddress.Y - 1 >= 0)
                            {
                                #region 输出改变
                                dataGridViewStatus = TableStatus.Changing;
                                dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value = dataGridView.CurrentCell.EditedFormattedValue.ToString();
                                dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value =
                                    (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y - 1].Cells[orderColumnIndex].Value) + 1).ToString();
                                string sentenceName = "";
                                if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value != null)
                                {
                                    sentenceName = (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString()) + 1).ToString();
                                }
                                int CurRowNumber = dataGridView.CurrentCellAddress.Y + 1;
                                if (dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value != null)
                                {
                                    string tempValue = dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value.ToString();
                                    if (tempValue == (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString()) + 1).ToString())
                                    {
                                        int currentCellValue = 0;
                                        do
                                        {
                                            dataGridView.Rows[CurRowNumber].Cells[orderColumnIndex].Value = (Convert.ToInt32(dataGridView.Rows[CurRowNumber].Cells[orderColumnIndex].Value.ToString()) - 1).ToString();
                                            if (dataGridView.Rows[CurRowNumber].Cells[orderColumnIndex].Value.ToString() == "1")
                                            {
                                                currentCellValue = Convert.ToInt32(dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value.ToString());
                                                DataGridViewComboBoxCell nextRowSentenceCell = dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell;
                                                nextRowSentenceCell.Value = null;
                                                nextRowSentenceCell.Items.Clear();
                                                nextRowSentenceCell.Items.Add((currentCellValue - 1).ToString());
                                                nextRowSentenceCell.Items.Add((currentCellValue).ToString());
                                                nextRowSentenceCell.Value = nextRowSentenceCell.Items[1];
                                            }
                                            CurRowNumber++;
                                            if (dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value == null)
                                            {
                                                break;
                                            }
                                        } while (dataGridView.Rows[CurRowNumber].Cells[sentenceColumnIndex].Value.ToString()
                                            == (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString()) + 1).ToString());
                                    }
                                    else
                                    {
                                        // When the sentence left behind vanishes, later rows'
                                        // Sentence numbers drop by one. Order 1 rows offer n - 2
                                        // and n - 1, other rows offer n - 1 and n, and each shows
                                        // n - 1.
                                        if (dataGridView.CurrentCellAddress.Y + 1 < dataGridView.RowCount)
                                        {
                                            int currentCellValue = 0;
                                            for (int i = dataGridView.CurrentCellAddress.Y + 1; i < dataGridView.RowCount; i++)
                                            {
                                                currentCellValue = Convert.ToInt32(dataGridView.Rows[i].Cells[sentenceColumnIndex].Value);
                                                if (dataGridView.Rows[i].Cells[orderColumnIndex].Value != null)
                                                {
                                                    ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Value = null;
                                                    ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Items.Clear();
                                                    if (dataGridView.Rows[i].Cells[orderColumnIndex].Value.ToString() == "1")
                                                    {
                                                        ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Items.Add((currentCellValue - 2).ToString());
                                                        ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Items.Add((currentCellValue - 1).ToString());
                                                        ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Value = ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Items[1];
                                                    }
                                                    else
                                                    {
                                                        ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Items.Add((currentCellValue - 1).ToString());
                                                        ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Items.Add(currentCellValue.ToString());
                                                        ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Value = ((DataGridViewComboBoxCell)dataGridView.Rows[i].Cells[sentenceColumnIndex]).Items[0];
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // The copy takes the section, the shown length for mute sections,
                                // the Extension text and each pin cell; an empty pin cell counts
                                // as On.
                                IStep undoStep;
                                ISection newSection = Quaneno.NorriTec.Services.Project.ProjectServices.GetSection(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].Value.ToString());
                                if (newSection == null) return;
                                if (newSection.IsMute)
                                {
                                    undoStep = new DefaultStep(true);
                                    undoStep.MuteLength = Convert.ToDouble(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[lengthColumnIndex].Value.ToString());
                                    undoStep.SectionName = newSection.Name;
                                }
                                else
                                {
                                    undoStep = new DefaultStep();
                                    undoStep.SectionName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].Value.ToString();
                                }
                                switch (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[extensionColumnIndex].Value.ToString())
                                {
                                    case "x1":
                                        undoStep.Extension = Extensions.Extension1;
                                        break;
                                    case "x2":
                                        undoStep.Extension = Extensions.Extension2;
                                        break;
                                    case "x4":
                                        undoStep.Extension = Extensions.Extension4;
                                        break;
                                    case "x8":
                                        undoStep.Extension = Extensions.Extension8;
                                        break;
                                }
                                foreach (int i in columnList)
                                {
                                    string outputValue = "On";
                                    if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i].Value != null)
                                    {
                                        outputValue = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i].Value.ToString();
                                    }
                                    if (outputValue == "On")
                                    {
                                        undoStep.EnableOutputs[dataGridView.Columns[i].Name] = true;
                                    }
                                    else
                                    {
                                        undoStep.EnableOutputs[dataGridView.Columns[i].Name] = false;
                                    }
                                }

                                SetStepToPreviousSentence(sentenceName, dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString(), undoStep);

                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                                dataGridViewStatus = TableStatus.None;
                                #endregion
                            }
                        }
                        else
                        {
                            #region 输出不改变
                            // Splitting a configured row works like the branch above, except that
                            // the pending number is written into the row's Sentence cell before
                            // the rows below are renumbered.
                            dataGridViewStatus = TableStatus.Changing;
                            int undoInt = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString()) - 1;
                            stepCountNumber = 1;
                            dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value = stepCountNumber.ToString();
                            stepCountNumber++;
                            int undoInt6 = dataGridView.CurrentCellAddress.Y + 1;
                            dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString();

                            // Rows still carrying the old number join the new sentence, with items
                            // for the new number and, within SentencesLimit, the next one. The
                            // following sentence's rows then continue the Order sequence.
                            if (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value != null)
                            {
                                int undoInt7 = 0;
                                while (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value.ToString()
                                    == (Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString()) - 1).ToString())
                                {
                                    string editedSentenceName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString();
                                    ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Value = null;
                                    ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Clear();
                                    ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Add(editedSentenceName);
                                    int nextSentenceNumber = Convert.ToInt32(editedSentenceName) + 1;
                                    if (nextSentenceNumber <= sentencesLimit)
                                    {
                                        ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Add(nextSentenceNumber.ToString());
                                    }
                                    ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Value = editedSentenceName;

                                    dataGridView.Rows[undoInt6].Cells[orderColumnIndex].Value = stepCountNumber.ToString();
                                    stepCountNumber++;
                                    undoInt6++;
                                    if (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value == null)
                                    {
                                        break;
                                    }
                                }

                                if (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value != null)
                                {
                                    undoInt7 = Convert.ToInt32(dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value.ToString());
                                    ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Value = null;
                                    ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Clear();
                                    ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Add(undoInt7.ToString());
                                    if (undoInt7 + 1 <= sentencesLimit)
                                    {
                                        ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items.Add((undoInt7 + 1).ToString());
                                    }
                                    ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Value =
                                        ((DataGridViewComboBoxCell)dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex]).Items[0];

                                    while (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value.ToString()
                                        == dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString())
                                    {
                                        dataGridView.Rows[undoInt6].Cells[orderColumnIndex].Value = stepCountNumber.ToString();
                                        stepCountNumber++;
                                        undoInt6++;
                                        if (dataGridView.Rows[undoInt6].Cells[sentenceColumnIndex].Value == null)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            // The row above names the split sentence; undoInt5 is the moved row's
                            // old zero-based index.
                            string sentencenameValue4 = dataGridView.Rows[dataGridView.CurrentCellAddress.Y - 1].Cells[sentenceColumnIndex].Value.ToString();
                            int undoInt5 = undoInt;
                            SetStepToNextSentence(sentencenameValue4, undoInt5, dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].EditedFormattedValue.ToString());
                            // The last sentence number is read back, from the edit grid when it
                            // exists.
                            sentenceCountNumber = GetSentenceNumber();
                            if (ContentChanged != null)
                            {
                                ContentChanged(this, null);
                            }
                            dataGridViewStatus = TableStatus.None;
                            #endregion
                        }
                        #endregion
                    }
                }
                // The extension changed. The pending text maps to the enum, x1 to Extension1
                // through x8 to Extension8, and any other text falls back to Extension8. Rows
                // without an Order are ignored.
                if (dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Extension")
                {
                    int sentenceColumnIndex = GetSentenceColumnIndex();
                    int orderColumnIndex = GetOrderColumnIndex();
                    int sectionColumnIndex = GetSectionColumnIndex();
                    int extensionColumnIndex = GetExtensionColumnIndex();
                    int lengthColumnIndex = GetLengthColumnIndex();
                    List<int> columnList = GetOutputSettingColumnIndexes();

                    if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value != null)
                    {
                        int undoInt = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString()) - 1;
                        string sentenceName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString();
                        Extensions playTime = Extensions.Extension8;
                        switch (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[extensionColumnIndex].EditedFormattedValue.ToString())
                        {
                            case "x1":
                                playTime = Extensions.Extension1;
                                break;
                            case "x2":
                                playTime = Extensions.Extension2;
                                break;
                            case "x4":
                                playTime = Extensions.Extension4;
                                break;
                            case "x8":
                                playTime = Extensions.Extension8;
                                break;
                        }
                        SetPlayTime(sentenceName, undoInt, playTime);
                        if (ContentChanged != null)
                        {
                            ContentChanged(this, null);
                        }
                    }
                }
                // A pin column changed. If the pending text is On, the pin named by the column is
                // enabled for that row's step; anything else disables it.
                if (ContainOutputPin(dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name))
                {
                    #region 输出状态改变
                    int sentenceColumnIndex = GetSentenceColumnIndex();
                    int orderColumnIndex = GetOrderColumnIndex();
                    int sectionColumnIndex = GetSectionColumnIndex();
                    int extensionColumnIndex = GetExtensionColumnIndex();
                    int lengthColumnIndex = GetLengthColumnIndex();
                    List<int> columnList = GetOutputSettingColumnIndexes();
                    string sentenceName = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString();
                    int undoInt = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString()) - 1;
                    string undoString3 = dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name;
                    bool OnOff = false;
                    if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[dataGridView.CurrentCellAddress.X].EditedFormattedValue.ToString() == "On")
                    {
                        OnOff = true;
                    }
                    else
                    {
                        OnOff = false;
                    }
                    SetChannelOnOff(sentenceName, undoInt, undoString3, OnOff);
                    if (ContentChanged != null)
                    {
                        ContentChanged(this, null);
                    }
                    #endregion
                }

                // Counters and the header are updated after every handled change.
                RefreshInformation();
                PaintSentencesTable();

                // EndEdit commits the pending value, and Changing keeps this handler from reacting
                // to the commit it causes.
                dataGridViewStatus = TableStatus.Changing;
                dataGridView.EndEdit();
                dataGridViewStatus = TableStatus.None;
                dataGridView.Refresh();

                if (ContentChanged != null)
                {
                    ContentChanged(this, null);
                }
            }
        }

        /// <summary>
        /// A left press on the blank entry row starts a new step there, provided a free slot
        /// remains. The Step label is totalStepCount padded to three digits, so 7 gives 007. The
        /// Sentence combo offers sentenceCountNumber, or 1 when there is none yet, plus the next
        /// number when the row is not the first and the limit allows. Order is stepCountNumber. A
        /// press on any other row clears the entry row instead.
        /// </summary>
        private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            int stepColumnIndex = GetStepColumnIndex();
            int sentenceColumnIndex = GetSentenceColumnIndex();
            int orderColumnIndex = GetOrderColumnIndex();
            int sectionColumnIndex = GetSectionColumnIndex();
            int extensionColumnIndex = GetExtensionColumnIndex();
            int lengthColumnIndex = GetLengthColumnIndex();
            List<int> columnList = GetOutputSettingColumnIndexes();

            if (e.Button == MouseButtons.Left)
            {
                if (dataGridView.CurrentCellAddress.X != -1)
                {
                    if (dataGridView.CurrentCellAddress.Y != -1)
                    {
                        if (dataGridView.Columns[dataGridView.CurrentCellAddress.X].Name == "Length")
                        {
                            object secValue = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sectionColumnIndex].Value;
                        }
                    }
                }

                if (e.RowIndex == dataGridView.RowCount - 1)
                {
                    if (emptyStepCount == 0) return;
                    dataGridViewStatus = TableStatus.Changing;
                    dataGridView.Rows[e.RowIndex].Cells[stepColumnIndex].Value = totalStepCount.ToString("D3");
                    (dataGridView.Rows[e.RowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Clear();
                    if (sentenceCountNumber == 0)
                    {
                        (dataGridView.Rows[e.RowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add("1");
                    }
                    else
                    {
                        (dataGridView.Rows[e.RowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add(sentenceCountNumber.ToString());
                        if (e.RowIndex > 0 && (sentenceCountNumber + 1 <= sentencesLimit))
                        {
                            (dataGridView.Rows[e.RowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((sentenceCountNumber + 1).ToString());
                        }
                    }
                    (dataGridView.Rows[e.RowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value =
                        (dataGridView.Rows[e.RowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[0];
                    dataGridView.Rows[e.RowIndex].Cells[orderColumnIndex].Value = stepCountNumber.ToString();
                    // A press on Section also fills the section list and selects the first name,
                    // so the entry row gets a section with one click.
                    if (dataGridView.Columns[e.ColumnIndex].Name == "Section")
                    {
                        (dataGridView.Rows[e.RowIndex].Cells[sectionColumnIndex] as DataGridViewComboBoxCell).Items.Clear();
                        foreach (string sectionName in sectionNameList)
                        {
                            (dataGridView.Rows[e.RowIndex].Cells[sectionColumnIndex] as DataGridViewComboBoxCell).Items.Add(sectionName);
                        }
                        if ((dataGridView.Rows[e.RowIndex].Cells[sectionColumnIndex] as DataGridViewComboBoxCell).Items.Count > 0)
                        {
                            (dataGridView.Rows[e.RowIndex].Cells[sectionColumnIndex] as DataGridViewComboBoxCell).Value =
                                (dataGridView.Rows[e.RowIndex].Cells[3] as DataGridViewComboBoxCell).Items[0];
                        }
                    }
                    dataGridViewStatus = TableStatus.None;
                    return;
                }
                ClearLastRow();
            }
        }

        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Insert adds a step on the entry row or inserts one above the current row, or shows an
        /// error when no free slot is left. Delete removes the current step. Ctrl+C and Ctrl+V take
        /// no action here.
        /// </summary>
        private void dataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Insert:
                    if (emptyStepCount - 1 < 0)
                    {
                        MessageBoxEx.Show(FormSingleton.MainForm, "Step count reaches maximum“" + Convert.ToString(StepsLimit) + "”.", Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (dataGridView.CurrentCellAddress.Y == dataGridView.RowCount - 1)
                    {
                        AddStep();
                    }
                    else
                    {
                        InsertStep();
                    }
                    ClearLastRow();
                    break;
                case Keys.Delete:
                    RemoveStep();
                    break;
                case Keys.Control | Keys.C:
                case Keys.Control | Keys.V:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Colours a mute step's Length red when the model's mute length exceeds muteMaxLength, and
        /// dark red otherwise. Cells of rows whose model step is not mute are coloured dark red.
        /// Column positions are looked up by name on each call, and nothing is done while the
        /// status is Changing.
        /// </summary>
        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            int length_col_loc = -1;
            int section_col_loc = -1;
            int sentenceNameColumnIndex = GetSentenceColumnIndex();
            int realStepOrderColumnIndex = GetOrderColumnIndex();
            foreach (DataGridViewColumn dgvC in dataGridView.Columns)
            {
                if (dgvC.Name == "Length")
                {
                    length_col_loc = dataGridView.Columns.IndexOf(dgvC);
                    break;
                }
            }
            foreach (DataGridViewColumn dgvC in dataGridView.Columns)
            {
                if (dgvC.Name == "Section")
                {
                    section_col_loc = dataGridView.Columns.IndexOf(dgvC);
                    break;
                }
            }
            if (section_col_loc != -1)
            {
                if (length_col_loc != -1)
                {
                    if (dataGridView.Rows[e.RowIndex].Cells[section_col_loc].Value != null)
                    {
                        ISection tempSection = Quaneno.NorriTec.Services.Project.ProjectServices.GetSection(dataGridView.Rows[e.RowIndex].Cells[section_col_loc].Value.ToString());
                        if (tempSection != null)
                        {
                            if (dataGridView.Rows[e.RowIndex].Cells[section_col_loc].Value != null)
                            {
                                if (tempSection.IsMute)
                                {
                                    if (dataGridView.Rows[e.RowIndex].Cells[length_col_loc].Value != null)
                                    {
                                        if (dataGridViewStatus == TableStatus.Changing)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            if (dataGridView.Rows[e.RowIndex].Cells[sentenceNameColumnIndex].Value != null && dataGridView.Rows[e.RowIndex].Cells[realStepOrderColumnIndex].Value != null)
                                            {
                                                // The model step is found by position rather than by
                                                // name: Sentence 2 and Order 3 give
                                                // sentencesList[1].Steps[2]. The bounds check stops
                                                // a row that is ahead of the model from indexing
                                                // past the end.
                                                int sectionIndex = Convert.ToInt32(dataGridView.Rows[e.RowIndex].Cells[sentenceNameColumnIndex].Value.ToString()) - 1;
                                                int stepValue = Convert.ToInt32(dataGridView.Rows[e.RowIndex].Cells[realStepOrderColumnIndex].Value.ToString()) - 1;
                                                if (sectionIndex < sentencesList.Count && stepValue < sentencesList[sectionIndex].Steps.Count)
                                                {
                                                    if (sentencesList[sectionIndex].Steps[stepValue].IsMute)
                                                    {
                                                        if (e.ColumnIndex == length_col_loc)
                                                        {
                                                            if (sentencesList[sectionIndex].Steps[stepValue].MuteLength > muteMaxLength)
                                                            {
                                                                e.CellStyle.ForeColor = Color.Red;
                                                            }
                                                            else
                                                            {
                                                                e.CellStyle.ForeColor = Color.DarkRed;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        e.CellStyle.ForeColor = Color.DarkRed;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void testButton_Click(object sender, EventArgs e)
        {
            Undo();
        }

        /// <summary>
        /// Runs the clicked command by its text, which must match the item texts added in
        /// InitializeComponent. Add and Insert check the free-slot count and show an error at the
        /// limit, and Insert on the entry row appends instead. Every command except Remove All then
        /// clears the entry row.
        /// </summary>
        private void popMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string menuCommand = e.ClickedItem.Text;
            switch (menuCommand)
            {
                case "Add Step":
                    if (emptyStepCount - 1 < 0)
                    {
                        MessageBoxEx.Show(FormSingleton.MainForm, "Step count reaches maximum“" + Convert.ToString(StepsLimit) + "”.", Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        AddStep();
                    }
                    ClearLastRow();
                    break;
                case "Insert Step":
                    if (emptyStepCount - 1 < 0)
                    {
                        MessageBoxEx.Show(FormSingleton.MainForm, "Step count reaches maximum“" + Convert.ToString(StepsLimit) + "”.", Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (dataGridView != null)
                    {
                        if (dataGridView.CurrentCellAddress.Y == dataGridView.RowCount - 1)
                        {
                            AddStep();
                        }
                        else
                        {
                            InsertStep();
                        }
                    }
                    ClearLastRow();
                    break;
                case "Remove Step":
                    // Remove Step is refused when totalStepCount is zero.
                    if (totalStepCount - 1 < 0)
                    {
                        MessageBoxEx.Show(FormSingleton.MainForm, "No step can be removed.", Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        RemoveStep();
                    }
                    ClearLastRow();
                    break;
                case "Remove Sentence":
                    RemoveSentence();
                    ClearLastRow();
                    break;
                case "Remove All":
                    RemoveAll();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Both grids fill the area below the 32-pixel header, inside the one-pixel border. A 400
        /// by 300 control puts them at (1, 32) with a size of 398 by 266.
        /// </summary>
        private void Positioner()
        {
            if (dataGridView != null)
            {
                dataGridView.Location = new Point(1, 32);
                dataGridView.Size = new Size(this.Width - 2, this.Height - 34);
            }
            if (editSentenceDataGridView != null)
            {
                editSentenceDataGridView.Location = new Point(1, 32);
                editSentenceDataGridView.Size = new Size(this.Width - 2, this.Height - 34);
            }
        }

        /// <summary>
        /// Drops every column after the six fixed ones so the output pin columns can be rebuilt for
        /// a new pin set.
        /// </summary>
        private void Restore()
        {
            if (dataGridView == null)
            {
                return;
            }
            if (dataGridView.ColumnCount > 6)
            {
                while (dataGridView.ColumnCount > 6)
                {
                    dataGridView.Columns.RemoveAt(dataGridView.ColumnCount - 1);
                }
            }
        }

        /// <summary>
        /// Deletes step rows from the bottom up by removing the row at RowCount - 2, just above the
        /// blank entry row, until only the entry row is left.
        /// </summary>
        private void ClearAll()
        {
            if (dataGridView == null)
            {
                return;
            }
            while (dataGridView.RowCount > 1)
            {
                dataGridView.Rows.RemoveAt(dataGridView.RowCount - 2);
            }
        }

        /// <summary>
        /// Replaces the pin columns. Older ones are removed and the list is kept for LoadData. One
        /// combo column is added per pin, named by the pin's Name, which is also the EnableOutputs
        /// key, and titled with the pin's Text.
        /// </summary>
        private void InitializeExtraItem(List<Pin> PinList)
        {
            Restore();

            pinList = PinList;
            if (dataGridView != null)
            {
                foreach (Pin pin in PinList)
                {
                    DataGridViewComboBoxColumn dataGridViewComboBoxCol = new DataGridViewComboBoxColumn();
                    dataGridViewComboBoxCol.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                    dataGridViewComboBoxCol.Name = pin.Name;
                    dataGridViewComboBoxCol.HeaderText = pin.Text;
                    dataGridViewComboBoxCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    dataGridViewComboBoxCol.Width = 49;
                    dataGridViewComboBoxCol.Resizable = DataGridViewTriState.False;
                    dataGridView.Columns.Add(dataGridViewComboBoxCol);
                }
            }
        }

        /// <summary>
        /// Creates the six fixed columns in this order: Step, Sentence, Order, Section, Extension,
        /// Length, at indexes 0 to 5. Restore, ContainOutputPin, CellBeginEdit and the handlers
        /// that use index 1 or 3 directly depend on that order. Step, Order and Length are
        /// read-only text columns, so only code writes them; Length is opened per row for mute
        /// steps.
        /// </summary>
        private void InitializeDataGridViewContent()
        {
            if (dataGridView == null)
            {
                return;
            }

            /*******Step*******/
            DataGridViewTextBoxColumn dataGridViewTextBoxCol1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxCol1.Name = "Step";
            dataGridViewTextBoxCol1.HeaderText = "Step";
            dataGridViewTextBoxCol1.ReadOnly = true;
            dataGridViewTextBoxCol1.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxCol1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewTextBoxCol1.Width = 40;
            dataGridViewTextBoxCol1.Resizable = DataGridViewTriState.False;
            dataGridView.Columns.Add(dataGridViewTextBoxCol1);
            /*******Sentence*******/
            DataGridViewComboBoxColumn dataGridViewComboBoxCol1 = new DataGridViewComboBoxColumn();
            dataGridViewComboBoxCol1.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            dataGridViewComboBoxCol1.Name = "Sentence";
            dataGridViewComboBoxCol1.HeaderText = "Sentence";
            dataGridViewComboBoxCol1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewComboBoxCol1.Width = 67;
            dataGridViewComboBoxCol1.Resizable = DataGridViewTriState.False;
            dataGridView.Columns.Add(dataGridViewComboBoxCol1);
            /*******Step Order in Sentence*******/
            DataGridViewTextBoxColumn dataGridViewTextBoxCol2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxCol2.Name = "Order";
            dataGridViewTextBoxCol2.HeaderText = "Order";
            dataGridViewTextBoxCol2.ReadOnly = true;
            dataGridViewTextBoxCol2.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxCol2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewTextBoxCol2.Width = 44;
            dataGridViewTextBoxCol2.Resizable = DataGridViewTriState.False;
            dataGridView.Columns.Add(dataGridViewTextBoxCol2);
            /*******Section*******/
            DataGridViewComboBoxColumn dataGridViewComboBoxCol2 = new DataGridViewComboBoxColumn();
            dataGridViewComboBoxCol2.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            dataGridViewComboBoxCol2.Name = "Section";
            dataGridViewComboBoxCol2.HeaderText = "Section";
            dataGridViewComboBoxCol2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewComboBoxCol2.MinimumWidth = 56;
            dataGridView.Columns.Add(dataGridViewComboBoxCol2);
            /*******Play speed*******/
            DataGridViewComboBoxColumn dataGridViewComboBoxCol3 = new DataGridViewComboBoxColumn();
            dataGridViewComboBoxCol3.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            dataGridViewComboBoxCol3.Name = "Extension";
            dataGridViewComboBoxCol3.HeaderText = "Extension";
            dataGridViewComboBoxCol3.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewComboBoxCol3.Width = 68;
            dataGridViewComboBoxCol3.Resizable = DataGridViewTriState.False;
            dataGridView.Columns.Add(dataGridViewComboBoxCol3);
            /*******Length*******/
            DataGridViewTextBoxColumn dataGridViewTextBoxCol3 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxCol3.Name = "Length";
            dataGridViewTextBoxCol3.HeaderText = "Length (ms)";
            dataGridViewTextBoxCol3.ReadOnly = true;
            dataGridViewTextBoxCol3.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxCol3.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewTextBoxCol3.MaxInputLength = 11;
            dataGridViewTextBoxCol3.MinimumWidth = 60;
            dataGridView.Columns.Add(dataGridViewTextBoxCol3);

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        }

        /// <summary>
        /// The column lookups by name return the first matching index, or -1 when the grid is
        /// absent or the column is missing. All six lookups share this shape.
        /// </summary>
        private int GetSectionColumnIndex()
        {
            int index = -1;
            if (dataGridView == null)
            {
                return index;
            }
            foreach (DataGridViewColumn dgvC in dataGridView.Columns)
            {
                if (dgvC.Name == "Section")
                {
                    index = dataGridView.Columns.IndexOf(dgvC);
                    break;
                }
            }
            return index;
        }

        private int GetSentenceColumnIndex()
        {
            int index = -1;
            if (dataGridView == null)
            {
                return index;
            }
            foreach (DataGridViewColumn dgvC in dataGridView.Columns)
            {
                if (dgvC.Name == "Sentence")
                {
                    index = dataGridView.Columns.IndexOf(dgvC);
                    break;
                }
            }
            return index;
        }

        private int GetExtensionColumnIndex()
        {
            int index = -1;
            if (dataGridView == null)
            {
                return index;
            }
            foreach (DataGridViewColumn dgvC in dataGridView.Columns)
            {
                if (dgvC.Name == "Extension")
                {
                    index = dataGridView.Columns.IndexOf(dgvC);
                    break;
                }
            }
            return index;
        }

        private int GetLengthColumnIndex()
        {
            int index = -1;
            if (dataGridView == null)
            {
                return index;
            }
            foreach (DataGridViewColumn dgvC in dataGridView.Columns)
            {
                if (dgvC.Name == "Length")
                {
                    index = dataGridView.Columns.IndexOf(dgvC);
                    break;
                }
            }
            return index;
        }

        private int GetStepColumnIndex()
        {
            int index = -1;
            if (dataGridView == null)
            {
                return index;
            }
            foreach (DataGridViewColumn dgvC in dataGridView.Columns)
            {
                if (dgvC.Name == "Step")
                {
                    index = dataGridView.Columns.IndexOf(dgvC);
                    break;
                }
            }
            return index;
        }

        private int GetOrderColumnIndex()
        {
            int index = -1;
            if (dataGridView == null)
            {
                return index;
            }
            foreach (DataGridViewColumn dgvC in dataGridView.Columns)
            {
                if (dgvC.Name == "Order")
                {
                    index = dataGridView.Columns.IndexOf(dgvC);
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Output pin columns are every column whose name is not one of the six fixed names,
        /// returned in column order. The list is empty until InitializeExtraItem adds pins.
        /// </summary>
        private List<int> GetOutputSettingColumnIndexes()
        {
            List<int> list = new List<int>();
            if (dataGridView == null)
            {
                return list;
            }
            foreach (DataGridViewColumn dgvC in dataGridView.Columns)
            {
                if (dgvC.Name != "Step" && dgvC.Name != "Sentence" && dgvC.Name != "Order" && dgvC.Name != "Section" && dgvC.Name != "Extension" && dgvC.Name != "Length")
                {
                    list.Add(dataGridView.Columns.IndexOf(dgvC));
                }
            }
            return list;
        }

        /// <summary>
        /// Recomputes the shared counters in two passes. When the combo grid exists, the total
        /// rows, free slots, last sentence and next Order come from it and EmptyStepCountChanged is
        /// raised. The edit grid's values then replace the total, free slots and last sentence
        /// number, and the event is raised with those. With StepsLimit 64 and 12 steps in the edit
        /// grid, emptyStepCount ends at 52.
        /// </summary>
        private void RefreshInformation()
        {
            if (dataGridView != null)
            {
                if (dataGridView.RowCount >= 1)
                {
                    // RowCount includes the blank entry row, hence the minus one.
                    totalStepCount = dataGridView.RowCount - 1;
                    emptyStepCount = StepsLimit - GetStepNumber();

                    sentenceCountNumber = GetSentenceNumber();
                    if (dataGridView.RowCount - 2 >= 0)
                    {
                        int stepColumnIndex = GetStepColumnIndex();
                        int orderColumnIndex = GetOrderColumnIndex();
                        if (dataGridView.Rows[dataGridView.RowCount - 2].Cells[stepColumnIndex].Value != null)
                        {
                            // The next Order is the last step row's Order plus one; that row sits
                            // at RowCount - 2.
                            stepCountNumber = Convert.ToInt32(dataGridView.Rows[dataGridView.RowCount - 2].Cells[orderColumnIndex].Value.ToString()) + 1;
                        }
                    }
                }
                else
                {
                    emptyStepCount = StepsLimit;
                    totalStepCount = 0;
                    sentenceCountNumber = 0;
                    stepCountNumber = 1;
                }
                if (EmptyStepCountChanged != null)
                {
                    SentencesTableEventArgs args = new SentencesTableEventArgs();
                    args.EmptyStepCount = emptyStepCount;
                    EmptyStepCountChanged(this, args);
                }
            }

            totalStepCount = editSentenceDataGridView.GetTotalStepCount();
            emptyStepCount = StepsLimit - totalStepCount;
            if (editSentenceDataGridView.Rows.Count > 0)
            {
                // Column 1 of the edit grid's last row holds the last sentence number.
                sentenceCountNumber = Convert.ToInt32(editSentenceDataGridView.Rows[editSentenceDataGridView.Rows.Count - 1].Cells[1].Value.ToString());
            }
            else
            {
                sentenceCountNumber = 0;
            }

            SentencesTableEventArgs _e = new SentencesTableEventArgs();
            _e.EmptyStepCount = emptyStepCount;
            if (EmptyStepCountChanged != null)
            {
                EmptyStepCountChanged(this, _e);
            }
        }

        /// <summary>
        /// Builds a detached copy of the model step under the current row, found by the row's
        /// Sentence name and one-based Order. Mute copies keep the length, extension and section.
        /// Other copies take the extension and section from the model and the pin states from the
        /// row's On or - cells. Null means there is no current cell, no matching sentence, or an
        /// Order past the sentence's steps.
        /// </summary>
        private IStep GetCurrentStep()
        {
            IStep rev = null;
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell != null)
                {
                    int sentenceColumnIndex = GetSentenceColumnIndex();
                    int orderColumnIndex = GetOrderColumnIndex();
                    List<int> columnList = GetOutputSettingColumnIndexes();

                    foreach (ISentence sentence in sentencesList)
                    {
                        if (sentence.Name == dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString())
                        {
                            int stepOrder = -1;
                            stepOrder = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString()) - 1;
                            if (stepOrder >= sentence.Steps.Count)
                            {
                                break;
                            }
                            else
                            {
                                if (sentence.Steps[stepOrder].IsMute)
                                {
                                    rev = new DefaultStep(true);
                                    rev.MuteLength = sentence.Steps[stepOrder].MuteLength;
                                    rev.Extension = sentence.Steps[stepOrder].Extension;
                                    rev.SectionName = sentence.Steps[stepOrder].SectionName;
                                }
                                else
                                {
                                    rev = new DefaultStep();
                                    rev.Extension = sentence.Steps[stepOrder].Extension;
                                    rev.SectionName = sentence.Steps[stepOrder].SectionName;
                                    foreach (int i in columnList)
                                    {
                                        if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i].Value.ToString() == "On")
                                        {
                                            rev.EnableOutputs[dataGridView.Columns[i].Name] = true;
                                        }
                                        else
                                        {
                                            rev.EnableOutputs[dataGridView.Columns[i].Name] = false;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            return rev;
        }

        /// <summary>
        /// Draws the header band into the buffer: background and border, the title at x = 6, and
        /// the remaining empty steps in magenta at a quarter of the width. The sentence count with
        /// its limit goes at 57.5 percent of the width, and the step count is right-aligned one
        /// pixel from the edge. For a width of 400 those start at 6, 100, 230 and 399 minus the
        /// text width. It also stores the recomputed emptyStepCount as it draws.
        /// </summary>
        private void DrawSentencesTableToBuffer(Graphics g)
        {
            g.FillRectangle(backGroundColor, 0, 0, this.Width, this.Height);
            g.DrawRectangle(marginColor, 0, 0, this.Width - 1, this.Height - 1);
            if (tableName != "")
            {
                stringSize1 = g.MeasureString(tableName, this.Font);
                g.DrawString(tableName + " Step Table", this.Font, stringBrush, 6, (32 - stringSize1.Height) / 2);
            }
            else
            {
                stringSize1 = g.MeasureString("Step Table", this.Font);
                g.DrawString("Step Table", this.Font, stringBrush, 6, (32 - stringSize1.Height) / 2);
            }

            stringSize2 = g.MeasureString("Step Count : " + GetStepNumber().ToString(), this.Font);
            g.DrawString("Step Count : " + GetStepNumber().ToString(), this.Font, stringBrush, this.Width - 1 - stringSize2.Width, (32 - stringSize2.Height) / 2);
            emptyStepCount = StepsLimit - GetStepNumber();
            stringSize3 = g.MeasureString("Remain Empty Step : " + emptyStepCount.ToString(), this.Font);
            g.DrawString("Remain Empty Step : " + emptyStepCount.ToString(), this.Font, remainEmptyStepCountBrush, this.Width / 4f * 1f, (32 - stringSize3.Height) / 2);

            int SentenceCount = GetSentenceNumber();

            // The measured string leaves out the limit suffix; only its height is used.
            stringSize4 = g.MeasureString(tableName + " Sentence Count : " + SentenceCount.ToString(), this.Font);
            g.DrawString(tableName + " Sentence Count : " + SentenceCount.ToString() + " / " + sentencesLimit.ToString(), this.Font, stringBrush,
                this.Width / 4f * 2.3f, (32 - stringSize4.Height) / 2);
        }

        /// <summary>
        /// Draws the header into the buffer and forces a repaint so OnPaint copies it to the
        /// screen. A zero-sized control is skipped.
        /// </summary>
        public void PaintSentencesTable()
        {
            if (this.Width <= 0 || this.Height <= 0)
            {
                return;
            }
            DrawSentencesTableToBuffer(sentencesTableBufferedGraphics.Graphics);
            this.Refresh();
        }

        /// <summary>
        /// Repaints the combo grid when it exists, then the header.
        /// </summary>
        public void RefreshContent()
        {
            if (dataGridView != null)
            {
                dataGridView.Refresh();
            }
            PaintSentencesTable();
            this.Refresh();
        }

        /// <summary>
        /// Rebuilds the combo grid from Sentences, which becomes sentencesList by reference. Rows
        /// are cleared, section names are reloaded from the current project, and one row per step
        /// is added under Changing; the counters are derived from the rows at the end. Returns
        /// false only when the combo grid is absent, and true otherwise.
        /// </summary>
        public bool LoadData(List<ISentence> Sentences)
        {
            if (dataGridView == null)
            {
                return false;
            }

            int Num_i = 1;
            int Num_j = 1;
            totalStepCount = 0;
            rev = true;

            sentencesList = Sentences;
            ClearAll();
            sectionNameList.Clear();
            foreach (ISection section in Quaneno.NorriTec.Services.Project.ProjectServices.CurrentProject.Sections)
            {
                sectionNameList.Add(section.Name);
            }
            dataGridViewStatus = TableStatus.Changing;
            int stepColumnIndex = GetStepColumnIndex();
            int sentenceColumnIndex = GetSentenceColumnIndex();
            int orderColumnIndex = GetOrderColumnIndex();
            int sectionColumnIndex = GetSectionColumnIndex();
            int extensionColumnIndex = GetExtensionColumnIndex();
            int lengthColumnIndex = GetLengthColumnIndex();
            List<int> columnList = GetOutputSettingColumnIndexes();


            foreach (ISentence sentence in sentencesList)
            {
                foreach (IStep step in sentence.Steps)
                {
                    dataGridView.Rows.Add();
                    // Each row's Tag keeps a copy of its step, including the pin state for every
                    // name in PinNames, so the row holds its own snapshot apart from the model
                    // step.
                    IStep dataGridStepValue = new DefaultStep();
                    dataGridStepValue.IsMute = step.IsMute;
                    dataGridStepValue.IsEnd = step.IsEnd;
                    dataGridStepValue.MuteLength = step.MuteLength;
                    dataGridStepValue.Extension = step.Extension;
                    dataGridStepValue.SectionName = step.SectionName;
                    foreach (string pinName in Enum.GetNames(typeof(PinNames)))
                    {
                        dataGridStepValue.EnableOutputs[pinName] = step.EnableOutputs[pinName];
                    }
                    dataGridView.Rows[dataGridView.RowCount - 1].Tag = dataGridStepValue;
                    // totalStepCount doubles as the index of the row just added, because rows are
                    // appended in order to an emptied grid.
                    dataGridView.Rows[totalStepCount].Cells[stepColumnIndex].Value = totalStepCount.ToString("D3");
                    // Sentence items work as follows. The very first row offers only 1. The first
                    // step of a later sentence offers the previous number and its own and shows
                    // its own. Other steps offer their own and, within SentencesLimit, the next,
                    // and show their own. For the first step of the third sentence the items are 2
                    // and 3, and it shows 3.
                    if (totalStepCount == 0)
                    {
                        (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add("1");
                        (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value =
                            (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[0];
                    }
                    else
                    {
                        if (sentence.Steps.IndexOf(step) == 0)
                        {
                            (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((sentencesList.IndexOf(sentence)).ToString());
                            (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((sentencesList.IndexOf(sentence) + 1).ToString());
                            (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value =
                              (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[1];
                        }
                        else
                        {
                            (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((sentencesList.IndexOf(sentence) + 1).ToString());
                            if (sentencesList.IndexOf(sentence) + 2 <= sentencesLimit)
                            {
                                (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((sentencesList.IndexOf(sentence) + 2).ToString());
                            }
                            (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value =
                              (dataGridView.Rows[totalStepCount].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[0];
                        }
                    }

                    // Num_j is the one-based Order within the current sentence and restarts at 1
                    // for each sentence.
                    dataGridView.Rows[totalStepCount].Cells[orderColumnIndex].Value = Num_j.ToString();
                    Num_j = Num_j + 1;
                    // Steps without a section leave the Section, Extension, Length and pin cells
                    // empty.
                    if (step.SectionName != "")
                    {
                        foreach (string sectionName in sectionNameList)
                        {
                            (dataGridView.Rows[totalStepCount].Cells[sectionColumnIndex] as DataGridViewComboBoxCell).Items.Add(sectionName);
                        }
                        (dataGridView.Rows[totalStepCount].Cells[sectionColumnIndex] as DataGridViewComboBoxCell).Value = step.SectionName;
                        dataGridView.Rows[totalStepCount].Cells[lengthColumnIndex].ReadOnly = true;
                        DataGridViewComboBoxCell extensionCell = dataGridView.Rows[totalStepCount].Cells[extensionColumnIndex] as DataGridViewComboBoxCell;
                        extensionCell.Items.Add("x1");
                        extensionCell.Items.Add("x2");
                        extensionCell.Items.Add("x4");
                        extensionCell.Items.Add("x8");
                        switch (step.Extension)
                        {
                            case Extensions.Extension1:
                                extensionCell.Value = extensionCell.Items[0];
                                break;
                            case Extensions.Extension2:
                                extensionCell.Value = extensionCell.Items[1];
                                break;
                            case Extensions.Extension4:
                                extensionCell.Value = extensionCell.Items[2];
                                break;
                            case Extensions.Extension8:
                                extensionCell.Value = extensionCell.Items[3];
                                break;
                        }


                        // Length shows the section's rounded length, taken from the project rather
                        // than from the step.
                        if (step.SectionName != "" && ProjectServices.GetSection(step.SectionName) != null)
                        {
                            dataGridView.Rows[totalStepCount].Cells[lengthColumnIndex].Value = GetAlignmentTextValue(ProjectServices.GetSection(step.SectionName).Length).ToString();
                        }

                        // Each pin gets a cell offering On (for non-mute steps) and -, with the
                        // step's stored state selected.
                        if (pinList != null)
                        {
                            foreach (Pin pin in pinList)
                            {
                                foreach (DataGridViewColumn dgvC in dataGridView.Columns)
                                {
                                    if (dgvC.Name == pin.Name)
                                    {
                                        int index = dataGridView.Columns.IndexOf(dgvC);
                                        if (step.IsMute == false)
                                        {
                                            (dataGridView.Rows[totalStepCount].Cells[index] as DataGridViewComboBoxCell).Items.Add("On");
                                        }
                                        (dataGridView.Rows[totalStepCount].Cells[index] as DataGridViewComboBoxCell).Items.Add("-");
                                        if (step.EnableOutputs[pin.Name] == true)
                                        {
                                            (dataGridView.Rows[totalStepCount].Cells[index] as DataGridViewComboBoxCell).Value = "On";
                                        }
                                        else
                                        {
                                            (dataGridView.Rows[totalStepCount].Cells[index] as DataGridViewComboBoxCell).Value = "-";
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    totalStepCount++;
                    sentenceCountNumber = Num_i;
                    stepCountNumber = Num_j - 1;
                }
                Num_i = Num_i + 1;
                Num_j = 1;
            }
            dataGridView.Refresh();
            dataGridViewStatus = TableStatus.None;
            // The next Order and the last sentence number come from the last step row. With no
            // steps both are 1, and an empty Sentences list then sets the sentence number to 0.
            if (dataGridView.RowCount >= 2)
            {
                if (dataGridView.Rows[dataGridView.RowCount - 2].Cells[stepColumnIndex].Value != null)
                {
                    stepCountNumber = Convert.ToInt32(dataGridView.Rows[dataGridView.RowCount - 2].Cells[orderColumnIndex].Value.ToString()) + 1;
                }
                if (dataGridView.Rows[dataGridView.RowCount - 2].Cells[stepColumnIndex].Value != null)
                {
                    sentenceCountNumber = Convert.ToInt32(dataGridView.Rows[dataGridView.RowCount - 2].Cells[sentenceColumnIndex].Value.ToString());
                }

            }
            else
            {
                stepCountNumber = 1;
                sentenceCountNumber = 1;
            }

            if (Sentences.Count == 0)
            {
                sentenceCountNumber = 0;
            }

            // The counters are recomputed, the header is repainted and the entry row is cleared of
            // anything the load left in it.
            RefreshInformation();
            PaintSentencesTable();
            ClearLastRow();
            return rev;
        }

        /// <summary>
        /// Pin columns are built before the rows so LoadData can fill their cells. The edit grid
        /// then loads the same sentences and pins with a snapshot of the project's sections. The
        /// result is the result of the combo grid load.
        /// </summary>
        public bool LoadData(List<ISentence> Sentences, List<Pin> OutputPins)
        {
            bool undoBool = false;
            InitializeExtraItem(OutputPins);
            undoBool = LoadData(Sentences);

            if (editSentenceDataGridView != null)
            {
                List<ISection> secList = new List<ISection>();
                foreach (ISection currentSec in Quaneno.NorriTec.Services.Project.ProjectServices.CurrentProject.Sections)
                {
                    secList.Add(currentSec);
                }
                editSentenceDataGridView.LoadSentences(Sentences, OutputPins, secList);
            }
            return undoBool;
        }

        /// <summary>
        /// Appends a default step at the end. It returns false when the stored free-slot count is
        /// below one. Otherwise it adds a combo grid row (when that grid exists) and a model step,
        /// forwards to the edit grid, refreshes the counters, raises ContentChanged and returns
        /// true.
        /// </summary>
        public bool AddStep()
        {
            rev = true;
            if (emptyStepCount - 1 < 0)
            {
                return false;
            }
            if (dataGridView != null)
            {
                dataGridViewStatus = TableStatus.Changing;
                IStep undoDefaultStep = new DefaultStep();
                // With the grid's new-row slot at the bottom, Rows.Add inserts above it, so the
                // new step is at RowCount - 2 and the step before it is at RowCount - 3.
                dataGridView.Rows.Add();
                int stepColumnIndex = GetStepColumnIndex();
                int sentenceColumnIndex = GetSentenceColumnIndex();
                int orderColumnIndex = GetOrderColumnIndex();
                dataGridView.Rows[dataGridView.RowCount - 2].Cells[stepColumnIndex].Value = totalStepCount.ToString("D3");
                totalStepCount++;
                emptyStepCount--;
                // The first step offers only sentence 1. Later steps offer the previous row's
                // sentence and, within SentencesLimit, the next one, with the previous row's
                // sentence selected.
                if (totalStepCount == 1)
                {
                    (dataGridView.Rows[dataGridView.RowCount - 2].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add("1");
                    (dataGridView.Rows[dataGridView.RowCount - 2].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value =
                        (dataGridView.Rows[dataGridView.RowCount - 2].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[0];
                }
                else
                {
                    // 增加最后一个sentence项
                    (dataGridView.Rows[dataGridView.RowCount - 2].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add(
                        (dataGridView.Rows[dataGridView.RowCount - 3].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value.ToString());
                    // 增加新一个sentence项
                    if (Convert.ToInt32((dataGridView.Rows[dataGridView.RowCount - 3].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value.ToString()) + 1 <= sentencesLimit)
                    {
                        (dataGridView.Rows[dataGridView.RowCount - 2].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add(
                            (Convert.ToInt32((dataGridView.Rows[dataGridView.RowCount - 3].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value.ToString()) + 1).ToString());
                    }
                    (dataGridView.Rows[dataGridView.RowCount - 2].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value =
                        (dataGridView.Rows[dataGridView.RowCount - 2].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[0];
                }
                // The new row takes the last sentence's next Order, and the model step is added
                // under the sentence shown in the row.
                dataGridView.Rows[dataGridView.RowCount - 2].Cells[orderColumnIndex].Value = stepCountNumber.ToString();
                stepCountNumber++;

                dataGridViewStatus = TableStatus.None;
                // The model update runs after Changing is reset, and it uses the row's sentence
                // value just written.
                AddStep(dataGridView.Rows[dataGridView.RowCount - 2].Cells[sentenceColumnIndex].Value.ToString(), undoDefaultStep);

            }
            // The edit grid appends its own step whether or not the combo grid exists.
            editSentenceDataGridView.AddStep();
            RefreshInformation();
            PaintSentencesTable();

            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
            return rev;
        }

        /// <summary>
        /// Inserts a default step above the current row, returning false when no free slot is left.
        /// With a current cell it inserts a combo grid row, renumbers the Step column and sets
        /// Sentence and Order. It also renumbers the rest of that sentence, gives the row the first
        /// section, inserts the model step and records an undo entry. It then forwards to the edit
        /// grid and refreshes.
        /// </summary>
        public bool InsertStep()
        {
            rev = true;
            if (emptyStepCount - 1 < 0)
            {
                return false;
            }

            dataGridViewStatus = TableStatus.Changing;
            int stepColumnIndex = GetStepColumnIndex();
            int sentenceColumnIndex = GetSentenceColumnIndex();
            int orderColumnIndex = GetOrderColumnIndex();
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell != null)
                {
                    int currentRowIndex = dataGridView.CurrentCellAddress.Y;
                    // Rows.Insert puts the new row at the current index and pushes the current row
                    // down to currentRowIndex + 1.
                    dataGridView.Rows.Insert(dataGridView.CurrentCellAddress.Y, 1);
                    IStep undoStep = new DefaultStep();

                    if (currentRowIndex - 1 >= 0)
                    {
                        dataGridView.Rows[currentRowIndex].Cells[stepColumnIndex].Value = Convert.ToInt32(dataGridView.Rows[currentRowIndex - 1].Cells[stepColumnIndex].Value.ToString()).ToString("D3");
                    }
                    else
                    {
                        dataGridView.Rows[currentRowIndex].Cells[stepColumnIndex].Value = "000";
                    }
                    totalStepCount++;
                    emptyStepCount--;

                    // Every step row is renumbered 000, 001 and so on, since all rows from the
                    // insert point have shifted.
                    for (int i = 0; i < totalStepCount; i++)
                    {
                        dataGridView.Rows[i].Cells[stepColumnIndex].Value = i.ToString("D3");
                    }

                    // At the top, the new row is sentence 1. The row pushed down gets items 1 and
                    // 2, with 1 selected when it had a value, so it stays in sentence 1 after the
                    // new step.
                    if (currentRowIndex - 1 < 0)
                    {
                        (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add("1");
                        (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value =
                            (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[0];
                        if (currentRowIndex + 1 < dataGridView.Rows.Count - 1)
                        {
                            string sentenceValue = "";
                            if ((dataGridView.Rows[currentRowIndex + 1].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value != null)
                            {
                                sentenceValue = (dataGridView.Rows[currentRowIndex + 1].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value.ToString();
                            }
                            (dataGridView.Rows[currentRowIndex + 1].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value = null;
                            (dataGridView.Rows[currentRowIndex + 1].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Clear();
                            (dataGridView.Rows[currentRowIndex + 1].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add("1");
                            (dataGridView.Rows[currentRowIndex + 1].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add("2");
                            if (sentenceValue != "")
                            {
                                (dataGridView.Rows[currentRowIndex + 1].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value =
                                    (dataGridView.Rows[currentRowIndex + 1].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[0];
                            }
                        }
                    }
                    else
                    {
                        // Lower down, the new row offers the sentence of the row above and, within
                        // SentencesLimit, the next one, and shows the row above's sentence.
                        if (dataGridView.Rows[currentRowIndex + 1].Cells[stepColumnIndex].Value != null)
                        {
                            if (dataGridView.Rows[currentRowIndex - 1].Cells[stepColumnIndex].Value.ToString() != dataGridView.Rows[currentRowIndex + 1].Cells[stepColumnIndex].Value.ToString())
                            {
                                (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add(dataGridView.Rows[currentRowIndex - 1].Cells[sentenceColumnIndex].Value.ToString());
                                if (Convert.ToInt32(dataGridView.Rows[currentRowIndex - 1].Cells[sentenceColumnIndex].Value.ToString()) + 1 <= sentencesLimit)
                                {
                                    (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((Convert.ToInt32(dataGridView.Rows[currentRowIndex - 1].Cells[sentenceColumnIndex].Value.ToString()) + 1).ToString());
                                }
                                (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value = (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[0];
                            }
                        }
                        else
                        {
                            (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add(dataGridView.Rows[currentRowIndex - 1].Cells[sentenceColumnIndex].Value.ToString());
                            if (Convert.ToInt32(dataGridView.Rows[currentRowIndex - 1].Cells[sentenceColumnIndex].Value.ToString()) + 1 <= sentencesLimit)
                            {
                                (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((Convert.ToInt32(dataGridView.Rows[currentRowIndex - 1].Cells[sentenceColumnIndex].Value.ToString()) + 1).ToString());
                            }
                            (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value = (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[0];
                        }
                    }

                    // Order is 1 at the top; otherwise it is the row above's Order plus one.
                    if (currentRowIndex - 1 < 0)
                    {
                        dataGridView.Rows[currentRowIndex].Cells[orderColumnIndex].Value = "1";
                    }
                    else
                    {
                        dataGridView.Rows[currentRowIndex].Cells[orderColumnIndex].Value = (Convert.ToInt32(dataGridView.Rows[currentRowIndex - 1].Cells[orderColumnIndex].Value.ToString()) + 1).ToString();
                    }



                    // Rows below that share the sentence of the row above get Orders that follow
                    // on, so inserting before the second of Orders 1, 2, 3 yields 1, 2, 3, 4. The
                    // walk stops at a change of sentence or at the entry row. Reaching the entry
                    // row means the last sentence grew, so stepCountNumber goes up by one.
                    int currentRow = currentRowIndex + 1;
                    while (dataGridView.Rows[currentRow].Cells[stepColumnIndex].Value != null)
                    {
                        if (dataGridView.Rows[currentRow - 1].Cells[sentenceColumnIndex].Value != null && dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value.ToString() == dataGridView.Rows[currentRow - 1].Cells[sentenceColumnIndex].Value.ToString())
                        {
                            dataGridView.Rows[currentRow].Cells[orderColumnIndex].Value = (Convert.ToInt32(dataGridView.Rows[currentRow - 1].Cells[orderColumnIndex].Value.ToString()) + 1).ToString();
                            currentRow++;
                            if (currentRow >= dataGridView.RowCount
                                || dataGridView.Rows[currentRow].Cells[stepColumnIndex].Value == null
                                || dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value == null)
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (dataGridView.Rows[currentRow].Cells[stepColumnIndex].Value == null)
                    {
                        stepCountNumber++;
                    }

                    // With at least one section, the new step and its row take the first section
                    // name and the four extension choices with the default selected. They also get
                    // the section's rounded length, in red above muteMaxLength, and On for every
                    // pin.
                    if (sectionNameList.Count > 0)
                    {
                        undoStep.SectionName = sectionNameList[0];

                        int sectionColumnIndex = GetSectionColumnIndex();
                        DataGridViewComboBoxCell cell = dataGridView.Rows[currentRowIndex].Cells[sectionColumnIndex] as DataGridViewComboBoxCell;
                        cell.Items.Clear();
                        foreach (string sectionName in sectionNameList)
                        {
                            cell.Items.Add(sectionName);
                        }
                        cell.Value = cell.Items[0];

                        int extensionColumnIndex = GetExtensionColumnIndex();
                        DataGridViewComboBoxCell extensionCell = dataGridView.Rows[currentRowIndex].Cells[extensionColumnIndex] as DataGridViewComboBoxCell;
                        if (extensionCell.Value == null)
                        {
                            extensionCell.Items.Clear();
                            extensionCell.Items.Add("x1");
                            extensionCell.Items.Add("x2");
                            extensionCell.Items.Add("x4");
                            extensionCell.Items.Add("x8");
                            switch (undoStep.Extension)
                            {
                                case Extensions.Extension1:
                                    extensionCell.Value = extensionCell.Items[0];
                                    break;
                                case Extensions.Extension2:
                                    extensionCell.Value = extensionCell.Items[1];
                                    break;
                                case Extensions.Extension4:
                                    extensionCell.Value = extensionCell.Items[2];
                                    break;
                                case Extensions.Extension8:
                                    extensionCell.Value = extensionCell.Items[3];
                                    break;
                            }
                        }

                        int lengthColumnIndex = GetLengthColumnIndex();
                        DataGridViewTextBoxCell timeCell = dataGridView.Rows[currentRowIndex].Cells[lengthColumnIndex] as DataGridViewTextBoxCell;
                        timeCell.ReadOnly = true;

                        ISection section = ProjectServices.GetSection(undoStep.SectionName);
                        timeCell.Value = GetAlignmentTextValue(section.Length).ToString();

                        if (Convert.ToDouble(timeCell.Value.ToString()) > muteMaxLength)
                        {
                            timeCell.Style.ForeColor = Color.Red;
                        }
                        else
                        {
                            timeCell.Style.ForeColor = Color.DarkRed;
                        }

                        List<int> columnList = GetOutputSettingColumnIndexes();

                        if (undoStep.IsMute)
                        {
                            foreach (int i in columnList)
                            {
                                DataGridViewComboBoxCell outputValue_dataGridComboBoxCell = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[i] as DataGridViewComboBoxCell;

                                outputValue_dataGridComboBoxCell.Value = null;
                                outputValue_dataGridComboBoxCell.Items.Clear();
                                outputValue_dataGridComboBoxCell.Items.Add("-");
                                outputValue_dataGridComboBoxCell.Value = outputValue_dataGridComboBoxCell.Items[0];
                            }
                        }
                        else
                        {
                            foreach (int i in columnList)
                            {
                                DataGridViewComboBoxCell outputValue_dataGridComboBoxCell = dataGridView.Rows[currentRowIndex].Cells[i] as DataGridViewComboBoxCell;
                                string previousValue = string.Empty;
                                if (outputValue_dataGridComboBoxCell.Value != null)
                                {
                                    previousValue = outputValue_dataGridComboBoxCell.Value.ToString();
                                }
                                outputValue_dataGridComboBoxCell.Value = null;
                                outputValue_dataGridComboBoxCell.Items.Clear();
                                outputValue_dataGridComboBoxCell.Items.Add("On");
                                outputValue_dataGridComboBoxCell.Items.Add("-");
                                if (outputValue_dataGridComboBoxCell.Value != null)
                                {
                                    outputValue_dataGridComboBoxCell.Value = previousValue;
                                }
                                else
                                {
                                    outputValue_dataGridComboBoxCell.Value = outputValue_dataGridComboBoxCell.Items[0];
                                }
                            }
                        }
                    }

                    // The model gets the step at the row's sentence and zero-based Order, and an
                    // AddDataUndo entry records the same position and step.
                    if (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex].Value != null
                        && dataGridView.Rows[currentRowIndex].Cells[orderColumnIndex].Value != null)
                    {
                        InsertStep(dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex].Value.ToString(),
                                   Convert.ToInt32(dataGridView.Rows[currentRowIndex].Cells[orderColumnIndex].Value.ToString()) - 1,
                                   undoStep);
                    }

                    if (dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex].Value != null
                        && dataGridView.Rows[currentRowIndex].Cells[orderColumnIndex].Value != null)
                    {
                        AddDataUndo undo = new AddDataUndo(this, dataGridView.Rows[currentRowIndex].Cells[sentenceColumnIndex].Value.ToString(),
                            Convert.ToInt32(dataGridView.Rows[currentRowIndex].Cells[orderColumnIndex].Value.ToString()) - 1, undoStep);
                        undoManager.Push(undo);
                    }

                    if (ContentChanged != null)
                    {
                        ContentChanged(this, null);
                    }
                }
            }
            dataGridViewStatus = TableStatus.None;

            // The edit grid inserts its own step whether or not the combo grid changed.
            editSentenceDataGridView.InsertStep();
            RefreshInformation();
            PaintSentencesTable();
            return rev;
        }

        /// <summary>
        /// Deletes the current step. It is refused when there are no steps, the row has no
        /// sentence, or nothing lies below the row. Rows after it in the same sentence lose one
        /// from Order; a row reaching 1 becomes its sentence's first row, with items n - 1 (unless
        /// zero) and n, showing n. Then the row is removed, the Step labels are renumbered, the
        /// model step is removed and the edit grid is told.
        /// </summary>
        public bool RemoveStep()
        {
            rev = true;
            if (totalStepCount - 1 < 0)
            {
                return false;
            }
            dataGridViewStatus = TableStatus.Changing;
            int stepColumnIndex = GetStepColumnIndex();
            int sentenceColumnIndex = GetSentenceColumnIndex();
            int orderColumnIndex = GetOrderColumnIndex();
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell != null)
                {
                    if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value == null)
                    {
                        return false;
                    }
                    string sentenceNameValue = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString();

                    int stepOrder = Convert.ToInt32(dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[orderColumnIndex].Value.ToString()) - 1;
                    int currentRowIndex = dataGridView.CurrentCellAddress.Y;

                    int currentRow = currentRowIndex + 1;
                    if (currentRowIndex + 1 >= dataGridView.RowCount) return false;
                    // Walks down while each row shares the sentence of the row above it, stopping
                    // at the entry row.
                    while (dataGridView.Rows[currentRow].Cells[stepColumnIndex].Value != null
                            && dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value != null
                                && dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value.ToString() == dataGridView.Rows[currentRow - 1].Cells[sentenceColumnIndex].Value.ToString())
                    {
                        dataGridView.Rows[currentRow].Cells[orderColumnIndex].Value = (Convert.ToInt32(dataGridView.Rows[currentRow].Cells[orderColumnIndex].Value.ToString()) - 1).ToString();
                        if (dataGridView.Rows[currentRow].Cells[orderColumnIndex].Value.ToString() == "1")
                        {
                            int undoInt6 = Convert.ToInt32(dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value.ToString());
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value = null;
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Clear();
                            if (undoInt6 - 1 != 0)
                            {
                                (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((undoInt6 - 1).ToString());
                            }
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add(undoInt6.ToString());
                            int nextIndex = (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Count - 1;
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value = (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items[nextIndex];
                        }
                        currentRow++;
                        if (dataGridView.Rows[currentRow].Cells[stepColumnIndex].Value == null || dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value == null)
                        {
                            break;
                        }
                    }
                    // The counts change only after the row is gone: one step fewer and one free
                    // slot more.
                    dataGridView.Rows.RemoveAt(currentRowIndex);
                    totalStepCount--;
                    emptyStepCount++;
                    for (int i = 0; i < totalStepCount; i++)
                    {
                        dataGridView.Rows[i].Cells[stepColumnIndex].Value = i.ToString("D3");
                    }

                    RemoveStep(sentenceNameValue, stepOrder);

                    if (ContentChanged != null)
                    {
                        ContentChanged(this, null);
                    }
                }
            }
            dataGridViewStatus = TableStatus.None;
            // The edit grid removes its own current step whether or not the combo grid changed.
            editSentenceDataGridView.RemoveStep();
            RefreshInformation();
            PaintSentencesTable();
            return rev;
        }

        /// <summary>
        /// Deletes the whole sentence of the current row. Its last row is found by walking down
        /// while the Sentence value repeats. Subtracting that row's Order from its index gives the
        /// row just before the sentence. For a sentence on rows 3 to 5 with Orders 1 to 3, step is
        /// 2 and three rows are removed at index 3.
        /// </summary>
        public bool RemoveSentence()
        {
            rev = true;
            dataGridViewStatus = TableStatus.Changing;
            int stepColumnIndex = GetStepColumnIndex();
            int sentenceColumnIndex = GetSentenceColumnIndex();
            int orderColumnIndex = GetOrderColumnIndex();
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell != null)
                {
                    if (dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value == null)
                    {
                        return false;
                    }
                    string sentenceNameValue = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value.ToString();

                    int currentRow = dataGridView.CurrentCellAddress.Y + 1;
                    while (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value != null
                            && dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value.ToString() == dataGridView.Rows[currentRow - 1].Cells[sentenceColumnIndex].Value.ToString())
                    {
                        currentRow++;
                    }

                    int currentRowIndex = currentRow - 1;
                    int step = currentRowIndex - Convert.ToInt32(dataGridView.Rows[currentRowIndex].Cells[orderColumnIndex].Value.ToString());

                    for (int i = 0; i < currentRowIndex - step; i++)
                    {
                        dataGridView.Rows.RemoveAt(step + 1);
                    }

                    // Every later row now belongs to a sentence one lower. Order 1 rows offer n -
                    // 2 (when above zero) and n - 1, other rows offer n - 1 and n, and all show n
                    // - 1. Counters and Step labels are refreshed on each pass so the labels
                    // follow the shortened table.
                    currentRow = step + 1;
                    int undoInt = 0;
                    while (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value != null)
                    {
                        if (dataGridView.Rows[currentRow].Cells[orderColumnIndex].Value.ToString() == "1")
                        {
                            undoInt = Convert.ToInt32(dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value.ToString());
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value = null;
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Clear();
                            if (undoInt - 2 > 0)
                            {
                                (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((undoInt - 2).ToString());
                            }
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((undoInt - 1).ToString());
                        }
                        else
                        {
                            undoInt = Convert.ToInt32(dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value.ToString());
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Value = null;
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Clear();
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add((undoInt - 1).ToString());
                            (dataGridView.Rows[currentRow].Cells[sentenceColumnIndex] as DataGridViewComboBoxCell).Items.Add(undoInt.ToString());
                        }
                        dataGridView.Rows[currentRow].Cells[sentenceColumnIndex].Value = (undoInt - 1).ToString();
                        currentRow++;
                        RefreshInformation();
                        for (int i = 0; i < totalStepCount; i++)
                        {
                            dataGridView.Rows[i].Cells[stepColumnIndex].Value = i.ToString("D3");
                        }
                    }

                    // The next Order is read from the last step row, or is 1 when no step rows are
                    // left.
                    if (dataGridView.RowCount - 2 >= 0)
                    {
                        stepCountNumber = Convert.ToInt32(dataGridView.Rows[dataGridView.RowCount - 2].Cells[orderColumnIndex].Value.ToString()) + 1;
                    }
                    else
                    {
                        stepCountNumber = 1;
                    }

                    // The model loses the sentence and renumbers, and totalStepCount is recounted.
                    RemoveSentence(sentenceNameValue);
                    totalStepCount = GetTotalStep();
                    if (ContentChanged != null)
                    {
                        ContentChanged(this, null);
                    }
                }
            }
            dataGridViewStatus = TableStatus.None;
            editSentenceDataGridView.RemoveSentence();
            RefreshInformation();
            PaintSentencesTable();
            return rev;
        }

        /// <summary>
        /// Clears the combo grid rows and empties sentencesList, which is the list last passed to
        /// LoadData. It then clears the edit grid, refreshes the counters and header, raises
        /// ContentChanged and returns true.
        /// </summary>
        public bool RemoveAll()
        {
            rev = true;
            dataGridViewStatus = TableStatus.Changing;
            ClearAll();
            dataGridViewStatus = TableStatus.None;
            sentencesList.Clear();

            editSentenceDataGridView.Clear();
            RefreshInformation();
            PaintSentencesTable();

            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
            return rev;
        }

        /// <summary>
        /// Returns the edit grid's sentences, not sentencesList, so callers see what the edit grid
        /// holds.
        /// </summary>
        public List<ISentence> GetCurrentSentences()
        {
            return editSentenceDataGridView.Sentences;
        }

        public void Undo()
        {

        }

        public void Redo()
        {

        }

        public void DeleteStep(string SentenceName, int Index)
        {

        }

        /// <summary>
        /// Deletes the last step of the named sentence. The combo grid row removed is at
        /// GetStepNumber() - 1, which is the last step row when the step count matches the grid.
        /// stepCountNumber goes down by one but not below 1, and the counters and header follow.
        /// </summary>
        public void DeleteStep(string SentenceName)
        {
            if (dataGridView != null)
            {
                dataGridView.Rows.RemoveAt(GetStepNumber() - 1);
            }
            RemoveStep(SentenceName);
            if (stepCountNumber - 1 >= 1)
            {
                stepCountNumber--;
            }
            else
            {
                stepCountNumber = 1;
            }
            totalStepCount = GetStepNumber();
            sentenceCountNumber = GetSentenceNumber();
            emptyStepCount++;
            PaintSentencesTable();
        }

        public void CheckDataInvalid()
        {
            if (dataGridView != null)
            {
                if (dataGridView.CurrentCell != null)
                {
                    if (dataGridView.CurrentCellAddress.Y == dataGridView.RowCount - 1)
                    {
                        int sentenceColumnIndex = GetSentenceColumnIndex();
                        object sentenceValue = dataGridView.Rows[dataGridView.CurrentCellAddress.Y].Cells[sentenceColumnIndex].Value;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new project section everywhere a section can be chosen. It goes into
        /// sectionNameList and into the items of every Section cell, including the entry row, under
        /// Changing. The edit grid receives a fresh snapshot of the project's sections.
        /// </summary>
        public void AddSectionName(ISection Section)
        {
            if (sectionNameList != null)
            {
                sectionNameList.Add(Section.Name);
            }

            dataGridViewStatus = TableStatus.Changing;
            if (dataGridView != null)
            {
                for (int i = 0; i < dataGridView.Columns.Count; i++)
                {
                    if (dataGridView.Columns[i].Name == "Section")
                    {
                        foreach (DataGridViewRow dgvR in dataGridView.Rows)
                        {
                            if (dgvR.Cells[i] is DataGridViewComboBoxCell)
                            {
                                (dgvR.Cells[i] as DataGridViewComboBoxCell).Items.Add(Section.Name);
                            }
                        }
                        break;
                    }
                }
            }
            dataGridViewStatus = TableStatus.None;

            List<ISection> secList = new List<ISection>();
            foreach (ISection currentSec in Quaneno.NorriTec.Services.Project.ProjectServices.CurrentProject.Sections)
            {
                secList.Add(currentSec);
            }
            editSentenceDataGridView.RefreshSections(secList);
        }

        /// <summary>
        /// Removes a section everywhere, first from sectionNameList and then from every Section
        /// cell's items. A row that used it loses its Section and every cell to the right:
        /// Extension, Length and pins. Its model step is replaced by an empty default step at the
        /// same position. The edit grid then gets the project's current sections.
        /// </summary>
        public void RemoveSectionName(ISection Section)
        {
            foreach (string sectionName in sectionNameList)
            {
                if (sectionName == Section.Name)
                {
                    // The break right after Remove matters, because changing a List<T> during
                    // foreach makes the next iteration throw.
                    sectionNameList.Remove(sectionName);
                    break;
                }
            }

            dataGridViewStatus = TableStatus.Changing;
            if (dataGridView != null)
            {
                for (int i = 0; i < dataGridView.Columns.Count; i++)
                {
                    if (dataGridView.Columns[i].Name == "Section")
                    {
                        foreach (DataGridViewRow dgvR in dataGridView.Rows)
                        {
                            if (dgvR.Cells[i] is DataGridViewComboBoxCell)
                            {
                                // The selection is cleared before the item is removed, so no cell
                                // is left showing a name that is no longer in its list.
                                if ((dgvR.Cells[i] as DataGridViewComboBoxCell).Value != null && (dgvR.Cells[i] as DataGridViewComboBoxCell).Value.ToString() == Section.Name)
                                {
                                    for (int j = i + 1; j < dgvR.Cells.Count; j++)
                                    {
                                        dgvR.Cells[j].Value = null;
                                    }
                                    (dgvR.Cells[i] as DataGridViewComboBoxCell).Value = null;
                                    int sentenceColumnIndex = GetSentenceColumnIndex();
                                    int orderColumnIndex = GetOrderColumnIndex();
                                    ReplaceStep(dgvR.Cells[sentenceColumnIndex].Value.ToString(),
                                                Convert.ToInt32(dgvR.Cells[orderColumnIndex].Value.ToString()) - 1,
                                                new DefaultStep());
                                }
                                (dgvR.Cells[i] as DataGridViewComboBoxCell).Items.Remove(Section.Name);
                            }
                        }
                        break;
                    }
                }
            }
            dataGridViewStatus = TableStatus.None;

            List<ISection> secList = new List<ISection>();
            foreach (ISection currentSec in Quaneno.NorriTec.Services.Project.ProjectServices.CurrentProject.Sections)
            {
                secList.Add(currentSec);
            }
            editSentenceDataGridView.RefreshSections(secList);
        }

        /// <summary>
        /// Stores MuteMaxLength for the spinner and the red colouring, and resets each mute step's
        /// MuteLength in sentencesList to its section's length. The returned answer comes from the
        /// edit grid's sentences: false when any mute step there is longer than MuteMaxLength, and
        /// true otherwise, including when there are no steps.
        /// </summary>
        public bool CheckMuteMaxLength(double MuteMaxLength)
        {
            muteMaxLength = MuteMaxLength;
            bool rev = true;

            int undoInt = 0;
            foreach (ISentence sentence in sentencesList)
            {
                foreach (IStep step in sentence.Steps)
                {
                    undoInt = undoInt + 1;
                    if (step.IsMute)
                    {
                        ISection section = ProjectServices.GetSection(step.SectionName);
                        if (section != null)
                        {
                            if (section.Length != step.MuteLength)
                            {
                                step.MuteLength = section.Length;
                            }
                            if (step.MuteLength > MuteMaxLength)
                            {
                                rev = false;
                            }
                        }
                    }
                }
            }

            rev = true;
            #region 判断
            foreach (ISentence sentence in editSentenceDataGridView.Sentences)
            {
                foreach (IStep step in sentence.Steps)
                {
                    if (step.IsMute && step.MuteLength > MuteMaxLength)
                    {
                        rev = false;
                        // The break leaves only the inner loop, but the result is already false
                        // and nothing sets it back.
                        break;
                    }
                }
            }
            #endregion

            return rev;
        }
    }
}
