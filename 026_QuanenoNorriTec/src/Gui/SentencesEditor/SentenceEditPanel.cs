/*
 * Shows a sentence's steps as a row or column of section items. The user can select items, reorder
 * them by dragging, add steps by dropping a project section or through the context menu, and
 * remove them. Throughout, the sentence's step list is kept in the same order as the item list.
 * Every edit that changes the steps takes a snapshot of the sentence before and after, and raises
 * ContentChanged with both so a listener can record the change. Drawing goes through an off-screen
 * buffer: PaintItemView lays out and draws the items and their length labels into it, and OnPaint
 * copies it to the screen. Several methods share scratch fields for counters and running sums, and
 * each one resets them before use.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;
using Quaneno.NorriTec.Core;

using Quaneno.NorriTec.Services.ActionWave;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Core.Data;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    /// <summary>
    /// Edits one ISentence through the inherited item view. The inherited items collection holds
    /// one SectionItem per step, and the inherited selectedItem, layoutStyle, itemSize and
    /// viewItemStartIndex drive selection and layout.
    /// </summary>
    public class SentenceEditPanel : ItemViewControl
    {
        /// <summary>
        /// Buffer context taken from BufferedGraphicsManager.Current on every repaint, with its
        /// maximum buffer size set to one pixel more than the control in each direction.
        /// </summary>
        private BufferedGraphicsContext sectionsViewPanelBufferedGraphicsContext;

        /// <summary>
        /// Buffer that PaintItemView draws into and OnPaint copies to the screen. It is disposed
        /// and replaced on each repaint, and stays null until the first repaint with a non-zero
        /// size.
        /// </summary>
        private BufferedGraphics sectionsViewPanelBufferedGraphics;

        /// <summary>
        /// Loop counter for the layout loops in DrawSectionsViewPanelToBuffer.
        /// </summary>
        private int i;

        /// <summary>
        /// Running position along the layout axis while items are placed; it is reset to zero at
        /// the start of each draw.
        /// </summary>
        private float tempFloat;

        private readonly Brush informationColor = new SolidBrush(Color.Black);

        private readonly Brush backgroundColor;

        private readonly Pen borderColor;

        /// <summary>
        /// Total-length label text; together with strSize it lets PaintStepInformation right-align
        /// the label against the panel's edge.
        /// </summary>
        private string tempStr = "";

        /// <summary>
        /// Accumulator for GetStepsTotalLength, reset to zero on each call.
        /// </summary>
        private double tempFloat1;

        private SizeF strSize;

        /// <summary>
        /// Position of the dragged item in items, captured when a reorder drop lands and before the
        /// list is changed.
        /// </summary>
        private int index;

        /// <summary>
        /// Counter for the backward scans in the drop handlers that look for the last item left of,
        /// or above, the pointer.
        /// </summary>
        private int j;

        /// <summary>
        /// Result scratch shared by CheckDuplicateName and ContainsSection; each resets it to false
        /// before scanning.
        /// </summary>
        private bool rev;

        /// <summary>
        /// Passes straight through to SentenceContent, so SentenceContent must be set before this
        /// property is read or written.
        /// </summary>
        public string SentenceName
        {
            get
            {
                return SentenceContent.Name;
            }
            set
            {
                SentenceContent.Name = value;
            }
        }

        /// <summary>
        /// Exposes the inherited item collection; RefreshPreview iterates it as SectionItem values.
        /// </summary>
        public ViewItemCollection Sections
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

        private Graphics tempGraphic;

        /// <summary>
        /// A new dialog is created for each Step Settings command.
        /// </summary>
        private StepSettingsDialog stepSettingsDialog;

        /// <summary>
        /// Its three entries are referenced by position in ContextMenu_Opening and by text in
        /// ContextMenu_ItemClicked, so reordering or renaming them means updating both handlers.
        /// </summary>
        private readonly ContextMenuStrip contextMenu;

        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Forwarded from the item collection's removal notification, carrying the removed item and
        /// its index.
        /// </summary>
        public event EventHandler<SentenceEditPanelEventArgs> ItemRemoved;

        /// <summary>
        /// Raised after a drag reorder, once ContentChanged has been raised for the same move.
        /// </summary>
        public event EventHandler SenetenceContentChanged;

        /// <summary>
        /// Raised for each settings change, add, remove or reorder made here, with snapshots of the
        /// sentence before and after.
        /// </summary>
        public event EventHandler<SentenceEditPanelEventArgs> ContentChanged;

        /// <summary>
        /// Raised with null arguments on mouse-down and when a project section is dropped.
        /// </summary>
        public event EventHandler FocusChanged;

        /// <summary>
        /// Raised for the A, D, Up and Down keys so the owner can act on them; this panel does not
        /// change any steps for those keys.
        /// </summary>
        public event EventHandler<SentenceEditPanelEventArgs> HotkeyEdit;

        #region Additional Information

        /// <summary>
        /// Queried before a dropped section is accepted. The drop is refused with a message when
        /// the returned Point's X is at least its Y.
        /// </summary>
        public event GetStepInformationEventHandler GetStepInformation;

        public ISentence SentenceContent { get; set; }

        #endregion

        /// <summary>
        /// Reads BackColor once into the background brush; Color is a value type, so later
        /// BackColor changes do not alter the painted background. The font switches to Arial but
        /// keeps the inherited size. The context menu is installed here, and its handlers decide
        /// what each entry may do.
        /// </summary>
        public SentenceEditPanel(ISentence Sentence)
        {
            backgroundColor = new SolidBrush(BackColor);
            borderColor = new Pen(SystemColors.ControlDark);

            SentenceContent = Sentence;

            AllowDrop = true;

            Font = new Font("Arial", Font.Size);

            items.ViewItemsCountChanged +=
                new EventHandler<ViewItemCollectionEventArgs>(items_ViewItemsCountChanged);

            contextMenu = new ContextMenuStrip();
            contextMenu.Items.Add("Step Settings");
            contextMenu.Items.Add("Add Mute Step");
            contextMenu.Items.Add("Remove Step");
            contextMenu.Opening += ContextMenu_Opening;
            contextMenu.ItemClicked += ContextMenu_ItemClicked;

            ContextMenuStrip = contextMenu;
        }

        /// <summary>
        /// Enables only what ItemClicked can act on. With a selection, all three entries apply.
        /// Without one, settings and removal have no target, and a mute step can only be added to
        /// an empty sentence, because the add path inserts either after the selection or at
        /// position zero of an empty list.
        /// </summary>
        private void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (selectedItem != null)
            {
                contextMenu.Items[0].Enabled = true;
                contextMenu.Items[1].Enabled = true;
                contextMenu.Items[2].Enabled = true;
            }
            else
            {
                contextMenu.Items[0].Enabled = false;
                if (items.Count == 0)
                {
                    contextMenu.Items[1].Enabled = true;
                }
                else
                {
                    contextMenu.Items[1].Enabled = false;
                }
                contextMenu.Items[2].Enabled = false;
            }
        }

        /// <summary>
        /// Dispatches on each entry's text, so these case strings must match the texts added in the
        /// constructor.
        /// </summary>
        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Text)
            {
                case "Step Settings":
                    if (selectedItem != null)
                    {
                        SentenceEditPanelEventArgs editItemEvent
                            = new SentenceEditPanelEventArgs();
                        editItemEvent.EditAction = EditType.SettingsChanged;

                        stepSettingsDialog = new StepSettingsDialog();
                        // The dialog receives the step itself and the project section that the
                        // step names, looked up by section name.
                        stepSettingsDialog.LoadData((selectedItem as SectionItem).SectionContent,
                            ProjectServices.GetSection((selectedItem as SectionItem).SectionContent.SectionName));

                        if (stepSettingsDialog.ShowDialog() == DialogResult.OK)
                        {
                            // The old state is captured from rebuilt steps before the item is changed, so
                            // it does not share the changed step; cancelling raises no event.
                            RefreshSentenceContent();
                            editItemEvent.OldContent = GetCurrentSentenceContent();
                            // Only the settings that fit the step's kind are copied back from the
                            // dialog: extension and mute length for a mute step, extension and the
                            // per-pin output enables otherwise.
                            if ((selectedItem as SectionItem).SectionContent.IsMute)
                            {
                                (selectedItem as SectionItem).SectionContent.Extension = stepSettingsDialog.StepContent.Extension;
                                (selectedItem as SectionItem).SectionContent.MuteLength =
                                    stepSettingsDialog.StepContent.MuteLength;
                            }
                            else
                            {
                                (selectedItem as SectionItem).SectionContent.Extension = stepSettingsDialog.StepContent.Extension;
                                // Pins come from the chip description, so each chip pin's enable
                                // flag is copied by pin name from the dialog's step into the
                                // item's step.
                                foreach (Pin pin in ChipSpecification.ChipInfo.Io.Pins)
                                {
                                    (selectedItem as SectionItem).SectionContent.EnableOutputs[pin.Name]
                                        = stepSettingsDialog.StepContent.EnableOutputs[pin.Name];
                                }
                            }
                            // Rebuilding a second time pushes the edited item settings into fresh
                            // steps in SentenceContent before the new snapshot is taken.
                            RefreshSentenceContent();
                            PaintItemView();

                            editItemEvent.NewContent = GetCurrentSentenceContent();
                            if (ContentChanged != null)
                            {
                                ContentChanged(this, editItemEvent);
                            }
                        }
                    }
                    break;
                case "Add Mute Step":
                    MuteStepDialog muteStepDialog = new MuteStepDialog();
                    if (muteStepDialog.ShowDialog() == DialogResult.OK)
                    {
                        // The name "Mute" matters: RefreshSentenceContent treats items with that
                        // name as mute steps when it rebuilds the list.
                        IStep muteStep = new DefaultStep("Mute");
                        muteStep.IsMute = true;
                        muteStep.MuteLength = muteStepDialog.MuteLength;

                        SectionItem muteItem = new SectionItem();
                        muteItem.SectionContent = muteStep;

                        SentenceEditPanelEventArgs editItemEvent
                            = new SentenceEditPanelEventArgs();
                        editItemEvent.EditAction = EditType.Add;
                        editItemEvent.OldContent = GetCurrentSentenceContent();
                        // The step goes into the item list and the sentence at the same index so
                        // the two stay aligned. Example: with the selection at index 2, the mute
                        // step lands at index 3 in both.
                        if (selectedItem != null)
                        {
                            int insertIndex = items.IndexOf(selectedItem) + 1;
                            items.Insert(insertIndex, muteItem);
                            SentenceContent.InsertStep(insertIndex, muteItem.SectionContent);
                        }
                        else if (items.Count == 0)
                        {
                            items.Insert(0, muteItem);
                            SentenceContent.InsertStep(0, muteItem.SectionContent);
                        }
                        else
                        {
                            // Items exist but none is selected, so there is no insert point. The
                            // menu disables this case; this return leaves without raising an event
                            // or repainting.
                            return;
                        }
                        editItemEvent.NewContent = GetCurrentSentenceContent();
                        if (ContentChanged != null)
                        {
                            ContentChanged(this, editItemEvent);
                        }
                        PaintItemView();
                    }
                    break;
                case "Remove Step":
                    if (selectedItem != null)
                    {
                        SentenceEditPanelEventArgs editItemEvent
                            = new SentenceEditPanelEventArgs();
                        editItemEvent.EditAction = EditType.Remove;
                        editItemEvent.OldContent = GetCurrentSentenceContent();

                        // The step is removed from the sentence first, so the new snapshot is
                        // taken and ContentChanged is raised while the item is still in the item
                        // list.
                        SentenceContent.RemoveStepAt(items.IndexOf(selectedItem));
                        editItemEvent.NewContent = GetCurrentSentenceContent();
                        if (ContentChanged != null)
                        {
                            ContentChanged(this, editItemEvent);
                        }
                        int sIIndex = items.IndexOf(selectedItem);
                        items.RemoveAt(sIIndex);
                        // Selection moves to the preceding item, or to the new first item when the
                        // first one was removed. Example: removing index 0 from [A, B] leaves [B]
                        // with B selected.
                        if (sIIndex - 1 >= 0)
                        {
                            items[sIIndex - 1].IsSelected = true;
                            selectedItem = items[sIIndex - 1];
                        }
                        else if (items.Count > 0)
                        {
                            items[0].IsSelected = true;
                            selectedItem = items[0];
                        }
                        else
                        {
                            selectedItem = null;
                        }
                        PaintItemView();
                    }
                    break;
            }
        }

        #region Items

        /// <summary>
        /// Only removal notifications are forwarded, as ItemRemoved with the item and index from
        /// the collection's event; adds and clears are ignored.
        /// </summary>
        private void items_ViewItemsCountChanged(object sender, ViewItemCollectionEventArgs e)
        {
            switch (e.Status)
            {
                case EventStatus.Add:
                    break;
                case EventStatus.Remove:
                    SentenceEditPanelEventArgs itemStatusEvent = new SentenceEditPanelEventArgs();
                    itemStatusEvent.Item = e.Item;
                    itemStatusEvent.ItemIndex = e.Index;
                    if (ItemRemoved != null)
                    {
                        ItemRemoved(this, itemStatusEvent);
                    }

                    break;
                case EventStatus.Clear:
                    break;
            }
        }

        /// <summary>
        /// Builds a separate sentence with the same name, holding the steps SentenceContent has at
        /// the moment of the call. The settings path rebuilds the steps before calling this, so its
        /// old snapshot does not hold the step that is about to change.
        /// </summary>
        private ISentence GetCurrentSentenceContent()
        {
            ISentence sentence = new DefaultSentence(SentenceContent.Name);
            foreach (IStep step in SentenceContent.Steps)
            {
                sentence.AddStep(step);
            }

            return sentence;
        }

        /// <summary>
        /// Sums the rounded length of each item, so the total equals the sum of the values shown
        /// under the items rather than a rounded sum of raw lengths. The foreach casts each
        /// element, so every item must be a SectionItem.
        /// </summary>
        private double GetStepsTotalLength()
        {
            tempFloat1 = 0;
            foreach (SectionItem sectionItem in items)
            {
                tempFloat1 += GetStepLength(sectionItem);
            }

            return tempFloat1;
        }

        /// <summary>
        /// A mute step uses its own MuteLength. Any other step looks up its project section by name
        /// and uses that section's Length. Both are passed through ChipSpecification.GetRoundValue.
        /// </summary>
        private double GetStepLength(SectionItem Item)
        {
            if (Item.SectionContent.IsMute)
            {
                return ChipSpecification.GetRoundValue(Item.SectionContent.MuteLength);
            }
            else
            {
                Quaneno.Action.Core.ISection section = ProjectServices.GetSection(Item.SectionContent.SectionName);
                return ChipSpecification.GetRoundValue(section.Length);
            }
        }

        /// <summary>
        /// Formats a number's text for the length labels, adding group separators only when the
        /// integer part has more than three digits.
        /// </summary>
        private string AdjustScaleValue(string Value)
        {
            string resultValue = "";
            int point = -1;

            // Decimal text with a zero fraction: short values stay as given, and long ones drop
            // the fraction and get grouped. Example: "12.0" stays "12.0", while "1234.0" has
            // integer part "1234" and becomes "1,234" with the current culture's group separator.
            if (Value.Contains("."))
            {
                point = Value.IndexOf('.');
                resultValue = Value.Substring(point + 1, Value.Length - (point + 1));
                if (Convert.ToInt32(resultValue) == 0)
                {
                    resultValue = Value.Substring(0, point);

                    if (resultValue.Length > 3)
                    {
                        double tempVal = Convert.ToDouble(resultValue);
                        resultValue = tempVal.ToString("N0");
                    }
                    else
                    {
                        resultValue = Value;
                    }
                }
                else
                {
                    // A non-zero fraction with at least four integer digits is regrouped with the
                    // same count of fraction digits. Example: "1234.56" has point 4 and two
                    // fraction digits, so format N2 gives "1,234.56". "123.5" has point 3 and
                    // stays unchanged.
                    if (point >= 4)
                    {
                        double tempVal = Convert.ToDouble(Value);
                        resultValue = tempVal.ToString("N" + (Value.Length - (point + 1)).ToString());
                    }
                    else
                    {
                        resultValue = Value;
                    }
                }
            }
            else if (Value.Length > 3)
            {
                // Integer text longer than three digits is grouped: "12345" becomes "12,345",
                // while "999" is returned as is.
                double tempVal = Convert.ToDouble(Value);
                resultValue = tempVal.ToString("N0");
            }
            else
            {
                resultValue = Value;
            }

            return resultValue;
        }

        /// <summary>
        /// Only the horizontal layout gets labels. The total length is drawn right-aligned, 5
        /// pixels in from the top-right corner. Each item's length is drawn 20 pixels left of the
        /// item's midpoint and 2 pixels below its bottom edge. The labels rely on the Location and
        /// Size set by the layout pass that runs just before.
        /// </summary>
        private void PaintStepInformation(Graphics g)
        {
            if (SentenceContent == null)
            {
                return;
            }

            switch (layoutStyle)
            {
                case ItemViewLayoutType.Horizontal:
                    tempStr = AdjustScaleValue(GetStepsTotalLength().ToString()) + " ms";

                    strSize = g.MeasureString(tempStr, Font);
                    g.DrawString(tempStr, Font, informationColor,
                        Width - strSize.Width - 5, 5);

                    foreach (SectionItem sectionItem in items)
                    {
                        if (sectionItem.SectionContent.IsMute)
                        {
                            g.DrawString(AdjustScaleValue(ChipSpecification.GetRoundValue(
                                sectionItem.SectionContent.MuteLength).ToString()) + " ms", Font,
                                informationColor,
                                sectionItem.Location.X + (sectionItem.Size.Width / 2) - 20,
                                sectionItem.Location.Y + sectionItem.Size.Height + 2);
                        }
                        else
                        {
                            g.DrawString(AdjustScaleValue(GetStepLength(sectionItem).ToString()) + " ms", Font,
                                informationColor,
                                sectionItem.Location.X + (sectionItem.Size.Width / 2) - 20,
                                sectionItem.Location.Y + sectionItem.Size.Height + 2);
                        }
                    }

                    break;
            }
        }

        #endregion

        /// <summary>
        /// OnPaint fills the whole client area itself, so skipping the default background erase
        /// avoids painting the area twice on each repaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do nothing
        }

        /// <summary>
        /// The background and border are drawn first, so the panel still looks right before any
        /// buffer exists. Once the buffer exists, it covers them with its own full background and
        /// border.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(backgroundColor, 0, 0, Width, Height);
            e.Graphics.DrawRectangle(borderColor, 0, 0, Width - 1, Height - 1);

            if (sectionsViewPanelBufferedGraphics != null)
            {
                sectionsViewPanelBufferedGraphics.Render(e.Graphics);
            }
        }

        /// <summary>
        /// Redraws the buffer at the new size before the base handling runs, so the next OnPaint
        /// renders a buffer that matches the control.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            PaintItemView();

            base.OnResize(eventargs);
        }

        /// <summary>
        /// Rebuilds the off-screen image from scratch and shows it at once. Any change to items,
        /// selection or sizes needs this call before it appears on screen.
        /// </summary>
        public override void PaintItemView()
        {
            // A control with no area, such as one minimized or not yet laid out, gets no buffer;
            // the existing buffer, if any, is kept.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            sectionsViewPanelBufferedGraphicsContext = BufferedGraphicsManager.Current;
            sectionsViewPanelBufferedGraphicsContext.MaximumBuffer
                = new Size(Width + 1, Height + 1);

            tempGraphic = CreateGraphics();

            // The previous buffer is disposed before it is replaced, so each repaint holds only
            // one buffer.
            if (sectionsViewPanelBufferedGraphics != null)
            {
                sectionsViewPanelBufferedGraphics.Dispose();
            }

            sectionsViewPanelBufferedGraphics
                = sectionsViewPanelBufferedGraphicsContext.Allocate(tempGraphic,
                new Rectangle(0, 0, Width, Height));

            DrawSectionsViewPanelToBuffer(sectionsViewPanelBufferedGraphics.Graphics);
            // Refresh invalidates and repaints synchronously, so OnPaint copies the new buffer to
            // the screen before the temporary Graphics is disposed.
            Refresh();

            tempGraphic.Dispose();
        }

        /// <summary>
        /// Lays items out from viewItemStartIndex onward, placing each one after its padding.
        /// Example: with Pads.All of 5 and an item width of 80, the first item sits at 5 and the
        /// second at 5+80+5=90. Each item gets its size, position, font and the buffer's Graphics,
        /// then paints itself. Items before the start index are neither placed nor painted in this
        /// pass.
        /// </summary>
        private void DrawSectionsViewPanelToBuffer(Graphics g)
        {
            g.FillRectangle(backgroundColor, 0, 0, Width, Height);

            tempFloat = 0;
            switch (layoutStyle)
            {
                case ItemViewLayoutType.Horizontal:
                    for (i = viewItemStartIndex; i < items.Count; i++)
                    {
                        if (items[i] is SectionItem)
                        {
                            tempFloat += items[i].Pads.All;
                            (items[i] as SectionItem).StringFormat = Font;
                            (items[i] as SectionItem).Size = new SizeF(itemSize.Width, itemSize.Height);
                            (items[i] as SectionItem).Location = new PointF(tempFloat, items[i].Pads.All);
                            (items[i] as SectionItem).Graphic = g;

                            (items[i] as SectionItem).Paint();
                            tempFloat += (items[i] as SectionItem).Size.Width + 0;
                        }
                    }

                    break;
                case ItemViewLayoutType.Vertical:
                    for (i = viewItemStartIndex; i < items.Count; i++)
                    {
                        if (items[i] is SectionItem)
                        {
                            tempFloat += items[i].Pads.All;
                            (items[i] as SectionItem).StringFormat = Font;
                            (items[i] as SectionItem).Size = new SizeF(itemSize.Width, itemSize.Height);
                            (items[i] as SectionItem).Location = new PointF(items[i].Pads.All, tempFloat);
                            (items[i] as SectionItem).Graphic = g;

                            (items[i] as SectionItem).Paint();
                            tempFloat += (items[i] as SectionItem).Size.Height + 0;
                        }
                    }

                    break;
            }

            g.DrawRectangle(borderColor, 0, 0, Width - 1, Height - 1);
            if (items.Count >= 0)
            {
                // Labels are drawn after the items and border so they appear on top of them.
                PaintStepInformation(g);
            }
        }

        /// <summary>
        /// Hit-tests every item afresh. The item under the pointer becomes selected and raises
        /// SelectedItemChanged, and all other items are deselected. A click on empty space leaves
        /// no selection and raises no selection event.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            if (FocusChanged != null)
            {
                FocusChanged(this, null);
            }

            selectedItem = null;
            foreach (IViewItem item in items)
            {
                if (item is SectionItem)
                {
                    if ((item as SectionItem).Contains(e.Location))
                    {
                        (item as SectionItem).IsSelected = true;
                        selectedItem = item as SectionItem;
                        if (SelectedItemChanged != null)
                        {
                            SelectedItemChanged(this, null);
                        }
                    }
                    else
                    {
                        (item as SectionItem).IsSelected = false;
                    }
                }
            }
            PaintItemView();
        }

        /// <summary>
        /// Moving with the left button held over a selection starts a drag that carries the
        /// SectionItem itself. DoDragDrop returns only when the drag ends. OnDragEnter and
        /// OnDragDrop recognise this payload by comparing it with selectedItem.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (selectedItem != null)
                {
                    DoDragDrop(selectedItem, DragDropEffects.All);
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Restores the default pointer when the button is released.
            this.Cursor = Cursors.Default;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Accepts two payloads: this panel's own selected item as a move, and a project section as
        /// a copy unless the item count already equals the chip table's step number. Anything else
        /// is refused.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            Focus();

            if (drgevent.Data.GetDataPresent(typeof(SectionItem)))
            {
                if ((SectionItem)drgevent.Data.GetData(typeof(SectionItem)) == selectedItem)
                {
                    drgevent.Effect = DragDropEffects.Move;
                }
            }
            else if (drgevent.Data.GetDataPresent(typeof(Quaneno.Action.Core.DefaultSection)))
            {
                if (items.Count == ChipSpecification.ChipInfo.Table.StepNumber)
                {
                    drgevent.Effect = DragDropEffects.None;
                }
                else
                {
                    drgevent.Effect = DragDropEffects.Copy;
                }
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }

            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// A dropped selected item is moved within the list. A dropped project section becomes a
        /// new step at the pointer position. Each path records before and after snapshots.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(typeof(SectionItem)))
            {
                if ((SectionItem)drgevent.Data.GetData(typeof(SectionItem)) == selectedItem)
                {
                    drgevent.Effect = DragDropEffects.Move;
                    // The item's position is read before any insert or remove shifts the list.
                    index = items.IndexOf(selectedItem);
                    switch (layoutStyle)
                    {
                        case ItemViewLayoutType.Horizontal:
                            SentenceEditPanelEventArgs dragEvent = new SentenceEditPanelEventArgs();
                            dragEvent.EditAction = EditType.Drag;
                            dragEvent.OldContent = GetCurrentSentenceContent();

                            // The pointer is read from the screen cursor and converted to client
                            // coordinates. Left of the first item, the item is inserted at the
                            // front, and its old entry, now one place further on, is removed.
                            if (PointToClient(MousePosition).X < items[0].Location.X)
                            {
                                items.Insert(0, items[index]);
                                items.RemoveAt(index + 1);
                            }
                            else
                            {
                                // The scan runs backward to the last item whose position is left
                                // of the pointer, and inserts a second reference to the moved item
                                // after it. Then the stale entry is removed: it has not shifted if
                                // the insert point was after it. Example: moving B from [A,B,C,D]
                                // past C gives [A,B,C,B,D], and RemoveAt(1) leaves [A,C,B,D].
                                for (j = items.Count - 1; j >= 0; j--)
                                {
                                    if (PointToClient(MousePosition).X > items[j].Location.X)
                                    {
                                        items.Insert(j + 1, items[index]);
                                        if (j > index)
                                        {
                                            items.RemoveAt(index);
                                        }
                                        else
                                        {
                                            items.RemoveAt(index + 1);
                                        }
                                        break;
                                    }
                                }
                            }

                            // After a reorder the item order is authoritative, so the sentence's
                            // steps are rebuilt from it before the new snapshot is taken.
                            RefreshSentenceContent();
                            dragEvent.NewContent = GetCurrentSentenceContent();
                            if (ContentChanged != null)
                            {
                                ContentChanged(this, dragEvent);
                            }


                            break;
                        case ItemViewLayoutType.Vertical:
                            SentenceEditPanelEventArgs vdragEvent = new SentenceEditPanelEventArgs();
                            vdragEvent.EditAction = EditType.Drag;
                            vdragEvent.OldContent = GetCurrentSentenceContent();

                            if (PointToClient(MousePosition).Y < items[0].Location.Y)
                            {
                                items.Insert(0, items[index]);
                                items.RemoveAt(index + 1);
                            }
                            else
                            {
                                for (j = items.Count - 1; j >= 0; j--)
                                {
                                    if (PointToClient(MousePosition).Y > items[j].Location.Y)
                                    {
                                        items.Insert(j + 1, items[index]);
                                        if (j > index)
                                        {
                                            items.RemoveAt(index);
                                        }
                                        else
                                        {
                                            items.RemoveAt(index + 1);
                                        }
                                        break;
                                    }
                                }
                            }

                            RefreshSentenceContent();
                            vdragEvent.NewContent = GetCurrentSentenceContent();
                            if (ContentChanged != null)
                            {
                                ContentChanged(this, vdragEvent);
                            }
                            break;
                    }

                    if (SenetenceContentChanged != null)
                    {
                        SenetenceContentChanged(this, null);
                    }
                }
            }
            else if (drgevent.Data.GetDataPresent(typeof(Quaneno.Action.Core.DefaultSection)))
            {
                if (GetStepInformation != null)
                {
                    // The owner's step count is compared with its limit. When the limit is
                    // reached, an error is shown and the drop is abandoned before any item is
                    // created.
                    Point steCountValue = GetStepInformation(this, null);
                    if (steCountValue.X >= steCountValue.Y)
                    {
                        MessageBoxEx.Show(FormSingleton.MainForm,
                            "Step count reaches maximum“"
                            + steCountValue.Y .ToString() + "”.",
                            Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                drgevent.Effect = DragDropEffects.Copy;
                Focus();
                if (FocusChanged != null)
                {
                    FocusChanged(this, null);
                }

                SectionItem droppedSection = new SectionItem();
                // The step is created from the section's name only; its other settings start at
                // whatever DefaultStep gives.
                droppedSection.SectionContent = new DefaultStep(((Quaneno.Action.Core.DefaultSection)
                    drgevent.Data.GetData(typeof(Quaneno.Action.Core.DefaultSection))).Name);

                switch (layoutStyle)
                {
                    case ItemViewLayoutType.Horizontal:
                        // An empty list, or a pointer left of the first item, puts the new step at
                        // the front. Otherwise it goes after the last item left of the pointer.
                        // Example: with items at x 5, 90 and 175 and the pointer at 120, the new
                        // step lands at index 2.
                        if (items.Count == 0 ||
                            PointToClient(MousePosition).X < items[0].Location.X)
                        {
                            SentenceEditPanelEventArgs editItemEvent
                                = new SentenceEditPanelEventArgs();
                            editItemEvent.EditAction = EditType.Add;
                            editItemEvent.OldContent = GetCurrentSentenceContent();

                            items.Insert(0, droppedSection);
                            SentenceContent.InsertStep(0, droppedSection.SectionContent);

                            editItemEvent.NewContent = GetCurrentSentenceContent();
                            if (ContentChanged != null)
                            {
                                ContentChanged(this, editItemEvent);
                            }
                        }
                        else
                        {
                            for (j = items.Count - 1; j >= 0; j--)
                            {
                                if (PointToClient(MousePosition).X > items[j].Location.X)
                                {
                                    SentenceEditPanelEventArgs editItemEvent
                                        = new SentenceEditPanelEventArgs();
                                    editItemEvent.EditAction = EditType.Add;
                                    editItemEvent.OldContent = GetCurrentSentenceContent();

                                    items.Insert(j + 1, droppedSection);
                                    // Item and step are inserted at the same index to keep the
                                    // item list and the sentence aligned.
                                    SentenceContent.InsertStep(j + 1, droppedSection.SectionContent);

                                    editItemEvent.NewContent = GetCurrentSentenceContent();
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, editItemEvent);
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                    case ItemViewLayoutType.Vertical:
                        if (items.Count == 0 ||
                            PointToClient(MousePosition).Y < items[0].Location.Y)
                        {
                            SentenceEditPanelEventArgs editItemEvent
                                = new SentenceEditPanelEventArgs();
                            editItemEvent.EditAction = EditType.Add;
                            editItemEvent.OldContent = GetCurrentSentenceContent();

                            items.Insert(0, droppedSection);
                            SentenceContent.InsertStep(0, droppedSection.SectionContent);

                            editItemEvent.NewContent = GetCurrentSentenceContent();
                            if (ContentChanged != null)
                            {
                                ContentChanged(this, editItemEvent);
                            }
                        }
                        else
                        {
                            for (j = items.Count - 1; j >= 0; j--)
                            {
                                if (PointToClient(MousePosition).Y > items[j].Location.Y)
                                {
                                    SentenceEditPanelEventArgs editItemEvent
                                        = new SentenceEditPanelEventArgs();
                                    editItemEvent.EditAction = EditType.Add;
                                    editItemEvent.OldContent = GetCurrentSentenceContent();

                                    items.Insert(j + 1, droppedSection);
                                    SentenceContent.InsertStep(j + 1, droppedSection.SectionContent);

                                    editItemEvent.NewContent = GetCurrentSentenceContent();
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, editItemEvent);
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                }

                // The preview bitmap is built from the project section that the new step names,
                // sized from the item's current Size.
                if (!droppedSection.SectionContent.IsMute)
                {
                    ActionWaveGraphicProperty actionWaveSetting = new ActionWaveGraphicProperty(droppedSection.Size);

                    droppedSection.PreviewImage
                        = ActionWaveService.GetPreviewSectionBitmap(actionWaveSetting
                        , ProjectServices.GetSection(droppedSection.SectionContent.SectionName));
                }


                // The repaint also lays out the new item, setting its Size and Location for later
                // drops.
                PaintItemView();
            }
            else
            {
                // Unknown payloads end the drop with no effect.
                drgevent.Effect = DragDropEffects.None;
            }

            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// Linear scan that stops at the first item whose name matches exactly; the cast requires
        /// every item to be a SectionItem.
        /// </summary>
        private bool CheckDuplicateName(string CheckName)
        {
            rev = false;
            foreach (IViewItem item in items)
            {
                if (((SectionItem)item).Name == CheckName)
                {
                    rev = true;
                    break;
                }
            }

            return rev;
        }

        /// <summary>
        /// Replaces every step in SentenceContent with a fresh DefaultStep built from the matching
        /// item. Afterward the sentence holds new step objects, while each item keeps its own
        /// SectionContent. A mute step gets the item's mute length, and any other step gets each
        /// chip pin's output enable copied by pin name. Every step gets the item's extension.
        /// </summary>
        private void RefreshSentenceContent()
        {
            SentenceContent.ClearSteps();
            foreach (IViewItem item in items)
            {
                IStep step = new DefaultStep(item.Name);
                // Mute is decided by the item name, matching the "Mute" name given to steps
                // created by the Add Mute Step command.
                if (item.Name == "Mute")
                {
                    step.IsMute = true;
                    step.MuteLength = (item as SectionItem).SectionContent.MuteLength;
                }
                else
                {
                    foreach (Pin pin in ChipSpecification.ChipInfo.Io.Pins)
                    {
                        step.EnableOutputs[pin.Name] = (item as SectionItem).SectionContent.EnableOutputs[pin.Name];
                    }
                }
                step.Extension = (item as SectionItem).SectionContent.Extension;

                SentenceContent.AddStep(step);
            }
        }

        /// <summary>
        /// 判断Item列表中是否存在指定的Item
        /// </summary>
        /// <param name="SectionName">待判断的Item</param>
        /// <returns>Item存在，返回true；否则返回false</returns>
        public bool ContainsSection(string SectionName)
        {
            rev = false;
            foreach (IViewItem item in items)
            {
                // The comparison uses C# string equality, so it is exact and case-sensitive.
                if (((SectionItem)item).Name == SectionName)
                {
                    rev = true;
                    break;
                }
            }

            return rev;
        }

        /// <summary>
        /// Replaces the edited sentence and rebuilds the item list from its steps in order, one
        /// SectionItem per step. Mute steps get no preview; every other step gets a bitmap of the
        /// project section it names. No ContentChanged event is raised.
        /// </summary>
        public void ReloadContent(ISentence SentenceData)
        {
            SentenceContent = SentenceData;

            items.Clear();

            foreach (IStep step in SentenceContent.Steps)
            {
                SectionItem newItem = new SectionItem();

                newItem.SectionContent = step;
                items.Add(newItem);
                if (!step.IsMute)
                {
                    ActionWaveGraphicProperty actionWaveSetting
                        = new ActionWaveGraphicProperty(newItem.Size);

                    newItem.PreviewImage
                        = ActionWaveService.GetPreviewSectionBitmap(actionWaveSetting,
                        ProjectServices.GetSection(newItem.SectionContent.SectionName));
                }
            }

            PaintItemView();
        }

        /// <summary>
        /// Regenerates the preview bitmap of every non-mute item from its project section, then
        /// repaints the panel.
        /// </summary>
        public void RefreshPreview()
        {
            foreach (SectionItem sectionItem in Sections)
            {
                if (!sectionItem.SectionContent.IsMute)
                {
                    ActionWaveGraphicProperty actionWaveSetting
                        = new ActionWaveGraphicProperty(sectionItem.Size);

                    sectionItem.PreviewImage
                        = ActionWaveService.GetPreviewSectionBitmap(actionWaveSetting,
                        ProjectServices.GetSection(sectionItem.SectionContent.SectionName));
                }
            }
            PaintItemView();
        }

        /// <summary>
        /// Inserts the section after the current selection, or appends it when nothing is selected,
        /// in both the item list and the sentence. The new item then becomes the only selected item
        /// and is scrolled into view. Example: with the selection at index 2, the new step goes to
        /// index 3. No ContentChanged event is raised here.
        /// </summary>
        public void AddStep(Quaneno.Action.Core.ISection NewSection)
        {
            SectionItem droppedSection = new SectionItem();
            droppedSection.SectionContent = new DefaultStep(NewSection.Name);

            int selectedIndex = -1;
            if (selectedItem != null)
            {
                selectedItem.IsSelected = false;
                selectedIndex = items.IndexOf(selectedItem) + 1;
                items.Insert(selectedIndex, droppedSection);
                SentenceContent.InsertStep(selectedIndex, droppedSection.SectionContent);
            }
            else
            {
                items.Add(droppedSection);
                SentenceContent.AddStep(droppedSection.SectionContent);
                selectedIndex = items.Count - 1;
            }

            ActionWaveGraphicProperty actionWaveSetting = new ActionWaveGraphicProperty(droppedSection.Size);

            droppedSection.PreviewImage
                = ActionWaveService.GetPreviewSectionBitmap(actionWaveSetting, NewSection);
            droppedSection.IsSelected = true;
            selectedItem = droppedSection;

            EnsureItemVisible(selectedIndex);
        }

        /// <summary>
        /// Expects a selected item. The item at the same index, the one that followed, becomes
        /// selected. If the last item was removed, the new last item is selected, and an emptied
        /// list leaves nothing selected. Example: removing index 3 of four items selects index 2.
        /// </summary>
        public void RemoveStep()
        {
            int sIIndex = items.IndexOf(selectedItem);
            SentenceContent.RemoveStepAt(sIIndex);
            items.RemoveAt(sIIndex);
            if (sIIndex < SentenceContent.Steps.Count)
            {
                items[sIIndex].IsSelected = true;
                selectedItem = items[sIIndex];
            }
            else if (SentenceContent.Steps.Count - 1 >= 0)
            {
                sIIndex = SentenceContent.Steps.Count - 1;
                items[sIIndex].IsSelected = true;
                selectedItem = items[sIIndex];
            }
            else
            {
                SelectedItem = null;
            }

            EnsureItemVisible(sIIndex);
        }

        /// <summary>
        /// KeyData includes modifier keys, so only the bare keys match these cases.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                // A, D, Up and Down only raise HotkeyEdit for the owner to handle. D sends the
                // selected item's index and does nothing without a selection.
                case Keys.A:
                    if (HotkeyEdit != null)
                    {
                        SentenceEditPanelEventArgs sentenceEvent
                            = new SentenceEditPanelEventArgs();
                        sentenceEvent.EditAction = EditType.Add;
                        HotkeyEdit(this, sentenceEvent);
                    }
                    break;

                case Keys.D:
                    if (selectedItem != null && HotkeyEdit != null)
                    {
                        SentenceEditPanelEventArgs sentenceEvent
                            = new SentenceEditPanelEventArgs();
                        sentenceEvent.EditAction = EditType.Remove;
                        sentenceEvent.ItemIndex = items.IndexOf(selectedItem);
                        HotkeyEdit(this, sentenceEvent);
                    }
                    break;

                case Keys.Up:
                    if (HotkeyEdit != null)
                    {
                        SentenceEditPanelEventArgs sentenceEvent
                            = new SentenceEditPanelEventArgs();
                        sentenceEvent.EditAction = EditType.Previous;
                        HotkeyEdit(this, sentenceEvent);
                    }
                    break;

                case Keys.Down:
                    if (HotkeyEdit != null)
                    {
                        SentenceEditPanelEventArgs sentenceEvent
                            = new SentenceEditPanelEventArgs();
                        sentenceEvent.EditAction = EditType.Next;
                        HotkeyEdit(this, sentenceEvent);
                    }
                    break;

                // Left and Right move the selection one item and scroll it into view. The first
                // and last items stop the move. With no selection, either key selects the first
                // visible item.
                case Keys.Left:
                    if (selectedItem != null)
                    {
                        int sIIndex = items.IndexOf(selectedItem);
                        if (sIIndex - 1 >= 0)
                        {
                            selectedItem.IsSelected = false;
                            items[sIIndex - 1].IsSelected = true;
                            selectedItem = items[sIIndex - 1];

                            EnsureItemVisible(sIIndex - 1);
                        }
                    }
                    else
                    {
                        if (items.Count > 0)
                        {
                            items[viewItemStartIndex].IsSelected = true;
                            selectedItem = items[viewItemStartIndex];
                            PaintItemView();
                        }
                    }
                    break;

                case Keys.Right:
                    if (selectedItem != null)
                    {
                        int sIIndex = items.IndexOf(selectedItem);
                        if ((sIIndex + 1) < items.Count)
                        {
                            selectedItem.IsSelected = false;
                            items[sIIndex + 1].IsSelected = true;
                            selectedItem = items[sIIndex + 1];

                            EnsureItemVisible(sIIndex + 1);
                        }
                    }
                    else
                    {
                        if (items.Count > 0)
                        {
                            items[viewItemStartIndex].IsSelected = true;
                            selectedItem = items[viewItemStartIndex];
                            PaintItemView();
                        }
                    }
                    break;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Arrow keys normally move focus between controls; marking them as input keys sends them
        /// to OnKeyDown instead.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
    }

}
