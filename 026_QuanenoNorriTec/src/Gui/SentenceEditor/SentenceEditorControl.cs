/*
 * Shows a sentence's steps as a row or column of SectionItem tiles and lets the user edit them
 * with the mouse. PaintItemView lays the tiles out and draws them, with step counts and lengths,
 * into an off-screen buffer that OnPaint copies to the screen, so a change becomes visible only
 * after PaintItemView runs. Mouse down selects a tile or removes it through its remove button,
 * dragging a tile reorders it, and dropping a DefaultSection inserts a new step. Each edit raises
 * ContentChanged with snapshots of the sentence taken before and after it. Loop counters and
 * scratch values are fields shared by all methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.NorriTec.Core;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;
using Quaneno.NorriTec.Services.ActionWave;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Gui.SentenceEditor
{
    /// <summary>
    /// Carries an edit kind with the scripts before and after it; the panel's own events use
    /// SentenceEditPanelEventArgs instead.
    /// </summary>
    public class SentenceEditorEventArgs : EventArgs
    { 
        public EditType EditAction { get; set; }

        public IScript OriginalScript { get; set; }

        public IScript ChangedScript { get; set; }
    }

    /// <summary>
    /// The tile list is the base class's items collection, and SentenceContent is the sentence
    /// those tiles mirror; adds insert into both at the same index and drag reorders rebuild the
    /// sentence from the tiles.
    /// </summary>
    public class SentenceEditPanel : ItemViewControl
    {
        public event EventHandler SelectedItemChanged;
        /// <summary>
        /// Raised from the items collection's count-change handler whenever a tile is removed, with
        /// the removed tile in Item.
        /// </summary>
        public event EventHandler<SentenceEditPanelEventArgs> ItemRemoved;
        /// <summary>
        /// Raised with null arguments after a tile has been moved by drag and drop.
        /// </summary>
        public event EventHandler SenetenceContentChanged;
        /// <summary>
        /// Raised after each remove, reorder and add, carrying EditAction and the OldContent and
        /// NewContent snapshots.
        /// </summary>
        public event EventHandler<SentenceEditPanelEventArgs> ContentChanged;
        /// <summary>
        /// Raised on every mouse down, with null arguments, after the panel takes focus.
        /// </summary>
        public event EventHandler FocusChanged;

        #region Properties

        public string SentenceName
        {
            get { return SentenceContent.Name; }
            set { SentenceContent.Name = value; }
        }

        /// <summary>
        /// Exposes the base items collection directly; the constructor subscribed to the collection
        /// present at that time, so removals from a collection assigned here are not reported
        /// through ItemRemoved by that subscription.
        /// </summary>
        public ViewItemCollection Sections
        {
            get { return items; }
            set { items = value; }
        }

        public ISentence SentenceContent { get; set; }

        #endregion

        #region Declarations

        private BufferedGraphicsContext sectionsViewPanelBufferedGraphicsContext;
        private BufferedGraphics sectionsViewPanelBufferedGraphics;
        private readonly Brush informationColor = new SolidBrush(Color.Black);
        /// <summary>
        /// Scratch fields: loop counters, running offsets, measured text and results live here
        /// rather than in locals and are overwritten by whichever method runs next.
        /// </summary>
        private int i;
        private float tempFloat = 0;
        private readonly Brush backgroundColor;
        private readonly Pen borderColor;
        private float tempFloat1;
        private SizeF strSize;
        private string tempStr = "";
        private int index;
        private int j;
        private bool rev = false;
        private Graphics tempGraphic;
        /// <summary>
        /// One dialog instance is reused for every right click; LoadData points it at the selected
        /// step each time.
        /// </summary>
        private readonly StepSettingsDialog stepSettingsDialog = new StepSettingsDialog();
        #endregion

        #region Constructor
        public SentenceEditPanel(ISentence Sentence)
        {
            // The brush takes BackColor once here, so a later BackColor change does not recolour
            // the panel.
            backgroundColor = new SolidBrush(BackColor);
            borderColor = new Pen(SystemColors.ControlDark);
            SentenceContent = Sentence;
            AllowDrop = true;
            // Keeps the inherited font size and only switches the face to Arial.
            Font = new Font("Arial", Font.Size);
            // Subscribes to the collection present now; only Remove notifications lead to an
            // event.
            items.ViewItemsCountChanged += new EventHandler<ViewItemCollectionEventArgs>(items_ViewItemsCountChanged);
        }
        #endregion

        #region Events Handling

        /// <summary>
        /// Only a Remove status is forwarded, as ItemRemoved with the affected tile; add, clear and
        /// insert notifications are ignored here.
        /// </summary>
        private void items_ViewItemsCountChanged(object sender, ViewItemCollectionEventArgs e)
        {
            switch (e.Status)
            {
                case EventStatus.Add:
                    break;
                case EventStatus.Clear:
                    break;
                case EventStatus.Insert:
                    break;
                case EventStatus.Remove:
                    {
                        SentenceEditPanelEventArgs args = new SentenceEditPanelEventArgs();
                        args.Item = e.Item;
                        if (ItemRemoved != null)
                        {
                            ItemRemoved(this, args);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a separate sentence object with the same name and the current steps in their
        /// current order, so a snapshot taken before an edit is not the object that the edit clears
        /// or reorders.
        /// </summary>
        private ISentence GetCurrentSentenceContent()
        {
            ISentence CurrentSentence = new DefaultSentence(SentenceContent.Name);
            foreach (IStep step in SentenceContent.Steps)
            {
                CurrentSentence.AddStep(step);
            }
            return CurrentSentence;
        }

        /// <summary>
        /// Sums the rounded length of every tile's section, labelled as ms by PaintStepInformation;
        /// an empty list gives 0.
        /// </summary>
        private float GetStepsTotalLength()
        {
            tempFloat1 = 0.0f;
            foreach (SectionItem item in items)
            {
                tempFloat1 += GetStepLength(item);
            }
            return tempFloat1;
        }

        /// <summary>
        /// Looks the section up by name in the project and rounds its Length with
        /// ChipSpecification.GetRoundValue.
        /// </summary>
        private float GetStepLength(SectionItem Item)
        {
            ProjectServices.GetSection(Item.SectionContent.SectionName);
            return ChipSpecification.GetRoundValue(ProjectServices.GetSection(Item.SectionContent.SectionName).Length);
        }

        private void PaintStepInformation(Graphics g)
        {
            if (SentenceContent == null)
            {
                return;
            }
            // Only the horizontal layout gets labels; in vertical layout nothing is drawn here.
            switch (layoutStyle)
            {
                case ItemViewLayoutType.Horizontal:
                    {                        
                        // Top-left label: tiles used out of the chip's maximum step count, e.g. 3
                        // / 16 when three tiles are shown and StepNumber is 16.
                        tempStr = items.Count.ToString() + " / " + ChipSpecification.ChipInfo.Table.StepNumber.ToString();
                        strSize = g.MeasureString(tempStr, Font);
                        g.DrawString(tempStr, Font, informationColor, 6, 5);

                        tempStr = GetStepsTotalLength().ToString() + " ms";
                        strSize = g.MeasureString(tempStr, Font);
                        // Right-aligned with a 5 pixel margin by subtracting the measured text
                        // width from the panel width.
                        g.DrawString(tempStr, Font, informationColor, Width - strSize.Width - 5, 5);

                        foreach (SectionItem item in items)
                        {
                            // Each tile's length is written 2 pixels under it, starting 20 pixels
                            // left of the tile's horizontal centre.
                            g.DrawString(GetStepLength(item).ToString() + " ms", Font, informationColor, item.Location.X + item.Size.Width / 2 - 20, item.Location.Y + item.Size.Height + 2);
                        }
                        break;
                    }

            }
        }

        #endregion

        #region Paint Implementation

        /// <summary>
        /// Left empty so the background is not erased before OnPaint, which fills it itself;
        /// erasing first would show as flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) { }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The fill and border cover the panel even before any buffer exists; the buffer, when
            // present, is then drawn over them at full size.
            e.Graphics.FillRectangle(backgroundColor, 0, 0, Width, Height);
            e.Graphics.DrawRectangle(borderColor, 0, 0, Width - 1, Height - 1);
            if (sectionsViewPanelBufferedGraphics != null)
            {
                sectionsViewPanelBufferedGraphics.Render(e.Graphics);
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            // The buffer is sized to the panel, so it is rebuilt on every resize.
            PaintItemView();
            base.OnResize(eventargs);
        }

        public override void PaintItemView()
        {
            // Nothing is drawn while the panel has no area, so a zero-size buffer is never
            // allocated.
            if ((Width <= 0) || (Height <= 0))
            {
                return;
            }
            // Uses the application's shared buffering context and raises its maximum buffer size
            // to one pixel more than the panel in each direction.
            sectionsViewPanelBufferedGraphicsContext = BufferedGraphicsManager.Current;
            sectionsViewPanelBufferedGraphicsContext.MaximumBuffer = new Size(Width + 1, Height + 1);
            // This Graphics only serves as the surface the buffer is made compatible with and is
            // disposed after Refresh has painted.
            tempGraphic = CreateGraphics();
            // A new buffer is allocated on every call and the previous one is disposed first.
            if (sectionsViewPanelBufferedGraphics != null)
            {
                sectionsViewPanelBufferedGraphics.Dispose();
            }
            sectionsViewPanelBufferedGraphics = sectionsViewPanelBufferedGraphicsContext.Allocate(tempGraphic, new Rectangle(0, 0, Width, Height));
            DrawSectionsViewPanelToBuffer(sectionsViewPanelBufferedGraphics.Graphics);
            // Refresh paints synchronously, so OnPaint copies the new buffer before tempGraphic is
            // disposed below.
            Refresh();
            tempGraphic.Dispose();
        }

        /// <summary>
        /// Draws tiles from viewItemStartIndex onward, each offset from the previous by its padding
        /// plus its own width (horizontal) or height (vertical); the position on the other axis is
        /// just the padding.
        /// </summary>
        private void DrawSectionsViewPanelToBuffer(Graphics g)
        {            
            g.FillRectangle(backgroundColor, 0, 0, Width, Height);
            tempFloat = 0;
            switch (layoutStyle)
            {
                case ItemViewLayoutType.Horizontal:

                    // With Pads.All 5 and width 100, tiles get X 5, 110 and 215, since each pass
                    // adds 5 before placing the tile and 100 after.
                    for (i = viewItemStartIndex; i < items.Count; i++)
                    {
                        // Items that are not SectionItem are skipped and take no space.
                        if (items[i] is SectionItem)
                        {
                            tempFloat += items[i].Pads.All;
                            (items[i] as SectionItem).StringFormat = Font;
                            (items[i] as SectionItem).Size = new SizeF(itemSize.Width, itemSize.Height);
                            (items[i] as SectionItem).Location = new PointF(tempFloat, items[i].Pads.All);
                            (items[i] as SectionItem).Graphic = g;
                            (items[i] as SectionItem).Paint();
                            tempFloat += (items[i] as SectionItem).Size.Width;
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
                            tempFloat += (items[i] as SectionItem).Size.Height;
                        }
                    }
                    break;
            }
            g.DrawRectangle(borderColor, 0, 0, Width - 1, Height - 1);
            if (items.Count >= 0)
            {
                PaintStepInformation(g);
            }
        }        

        #endregion

        #region Mouse Operation

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Takes focus before FocusChanged is raised, so handlers see this panel focused.
            Focus();
            if (FocusChanged != null)
            {
                FocusChanged(this, null);
            }
            // Selection is cleared and rebuilt from the hit test: the tile under the cursor
            // becomes selected and every other tile is unselected.
            selectedItem = null;
            foreach (IViewItem item in items)
            {
                if (item is SectionItem)
                {
                    if ((item as SectionItem).Contains(e.Location))
                    {
                        (item as SectionItem).IsSelected = true;
                        selectedItem = item as SectionItem;
                        // add action
                        if ((item as SectionItem).RemoveButtonClick(e.Location))
                        {
                            // A hit on the tile's remove button removes it instead of keeping it
                            // selected; OldContent is taken before the removal.
                            SentenceEditPanelEventArgs args = new SentenceEditPanelEventArgs();
                            args.EditAction = EditType.Remove;
                            args.OldContent = GetCurrentSentenceContent();
                            selectedItem = null;
                            // Removing from items raises ItemRemoved through the count-change
                            // handler; the loop breaks right after because the collection being
                            // enumerated has changed.
                            items.Remove(item as SectionItem);
                            // add action
                            args.NewContent = GetCurrentSentenceContent();
                            if (ContentChanged != null)
                            {
                                ContentChanged(this, args);
                            }
                            // add action
                            break;
                        }
                        else
                        {
                            // A plain hit on a tile, not on its remove button, reports a selection
                            // change.
                            if (SelectedItemChanged != null)
                            {
                                SelectedItemChanged(this, null);
                            }
                        }
                    }
                    else
                    {
                        (item as SectionItem).IsSelected = false;
                    }
                }
            }           
            // Repaints so selection highlights and removals show.
            PaintItemView();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // A right click opens the settings dialog for the tile chosen by the preceding mouse
            // down; edits made there go straight into that tile's step.
            if (e.Button == MouseButtons.Right)
            {
                if ((selectedItem != null))
                {
                    stepSettingsDialog.LoadData((selectedItem as SectionItem).SectionContent);
                    stepSettingsDialog.ShowDialog();
                }
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moving with the left button held and a tile selected starts dragging the SectionItem
            // itself, which OnDragEnter and OnDragDrop recognise by type; DoDragDrop does not
            // return until the drag ends.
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
            Cursor = Cursors.Default;
            base.OnMouseUp(e);
        }

        #endregion

        #region Drag&Drop

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            Focus();
            // A dragged tile is accepted as a move only when it is this panel's selected tile;
            // other tiles get no effect set.
            if (drgevent.Data.GetDataPresent(typeof(SectionItem)))
            {
                if ((SectionItem)drgevent.Data.GetData(typeof(SectionItem)) == selectedItem)
                {
                    drgevent.Effect = DragDropEffects.Move;
                }
            }
            else if (drgevent.Data.GetDataPresent(typeof(Action.Core.DefaultSection)))
            {
                // A section from outside is accepted as a copy unless the sentence already holds
                // the chip's maximum number of steps.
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

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(typeof(SectionItem)))
            {
                if ((SectionItem)drgevent.Data.GetData(typeof(SectionItem)) == selectedItem)
                {
                    drgevent.Effect = DragDropEffects.Move;
                    // Reordering copies the tile to its new slot first and then deletes the old
                    // entry; where the old entry sits after the insert depends on which side of it
                    // the new slot lies.
                    index = items.IndexOf(selectedItem);
                    switch (layoutStyle)
                    {
                        case ItemViewLayoutType.Horizontal:
                            {
                                // add action
                                SentenceEditPanelEventArgs args = new SentenceEditPanelEventArgs();
                                args.EditAction = EditType.Drag;
                                args.OldContent = GetCurrentSentenceContent();

                                // Dropped left of the first tile: insert at 0, which pushes the
                                // original to index + 1, where it is removed.
                                if (PointToClient(Control.MousePosition).X < items[0].Location.X)
                                {
                                    items.Insert(0, items[index]);
                                    items.RemoveAt(index + 1);
                                }
                                else
                                {
                                    // Otherwise the tile goes after the rightmost tile whose left
                                    // edge is left of the cursor. E.g. [A,B,C] moving A (index 0)
                                    // past C: j = 2, insert at 3 gives [A,B,C,A], j > index so
                                    // index 0 is removed, giving [B,C,A]. Moving C (index 2) just
                                    // past A: j = 0, insert at 1 gives [A,C,B,C], so index + 1 = 3
                                    // is removed, giving [A,C,B].
                                    for (j = items.Count - 1; j >= 0; j--)
                                    {
                                        if (PointToClient(Control.MousePosition).X > items[j].Location.X)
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
                                // add action
                                RefreshSentenceContent();
                                args.NewContent = GetCurrentSentenceContent();
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, args);
                                }
                                // add action
                                break;
                            }

                        case ItemViewLayoutType.Vertical:
                            {
                                // add action
                                SentenceEditPanelEventArgs args = new SentenceEditPanelEventArgs();
                                args.EditAction = EditType.Drag;
                                args.OldContent = GetCurrentSentenceContent();
                                // Same reordering as the horizontal case, using Y coordinates and
                                // tile top edges.
                                if (PointToClient(Control.MousePosition).Y < items[0].Location.Y)
                                {
                                    items.Insert(0, items[index]);
                                    items.RemoveAt(index + 1);
                                }
                                else
                                {
                                    for (j = items.Count - 1; j >= 0; j--)
                                    {
                                        if (PointToClient(Control.MousePosition).Y > items[j].Location.Y)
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
                                // add action
                                RefreshSentenceContent();
                                args.NewContent = GetCurrentSentenceContent();
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, args);
                                }
                                // add action
                                break;
                            }
                    }
                    // The sentence was rebuilt from the tiles' steps in display order inside each
                    // layout case, before its new content was taken.
                    if (SenetenceContentChanged != null)
                    {
                        SenetenceContentChanged(this, null);
                    }
                }
            }
            else if (drgevent.Data.GetDataPresent(typeof(Action.Core.DefaultSection)))
            {
                // The capacity check is repeated here and rejects the drop with an error message
                // before anything changes.
                if (items.Count == ChipSpecification.ChipInfo.Table.StepNumber)
                {
                    MessageBoxEx.Show(FormSingleton.MainForm, "Step count reaches maximum“" + ChipSpecification.ChipInfo.Table.StepNumber.ToString() + "”.",
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                drgevent.Effect = DragDropEffects.Copy;
                SectionItem item1 = new SectionItem();
                SectionItem item = new SectionItem();
                // The new tile wraps a new DefaultStep named after the dropped section.
                item.SectionContent = new DefaultStep((drgevent.Data.GetData(typeof(Action.Core.DefaultSection)) as Action.Core.DefaultSection).Name);
                switch (layoutStyle)
                {
                    case ItemViewLayoutType.Horizontal:
                        {
                            // An empty list or a drop left of the first tile inserts at the front;
                            // the tile and the sentence step go in at the same index so both stay
                            // in the same order.
                            if (items.Count == 0 || PointToClient(Control.MousePosition).X < items[0].Location.X)
                            {
                                // add action
                                SentenceEditPanelEventArgs args = new SentenceEditPanelEventArgs();
                                args.EditAction = EditType.Add;
                                args.OldContent = GetCurrentSentenceContent();
                                items.Insert(0, item);
                                SentenceContent.InsertStep(0, item.SectionContent);
                                // add action
                                args.NewContent = GetCurrentSentenceContent();
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, args);
                                }
                                // add action                                
                            }
                            else
                            {
                                // Otherwise insertion is after the rightmost tile whose left edge
                                // is left of the cursor, scanning from the last tile backwards.
                                for (j = items.Count - 1; j >= 0; j--)
                                {
                                    if (PointToClient(Control.MousePosition).X > items[j].Location.X)
                                    {
                                        // add action
                                        SentenceEditPanelEventArgs args = new SentenceEditPanelEventArgs();
                                        args.EditAction = EditType.Add;
                                        args.OldContent = GetCurrentSentenceContent();
                                        items.Insert(j + 1, item);
                                        SentenceContent.InsertStep(j + 1, item.SectionContent);
                                        // add action
                                        args.NewContent = GetCurrentSentenceContent();
                                        if (ContentChanged != null)
                                        {
                                            ContentChanged(this, args);
                                        }
                                        // add action
                                        break;
                                    }
                                }
                            }
                            break;
                        }

                    case ItemViewLayoutType.Vertical:
                        {
                            // Vertical layout applies the same rules using Y coordinates.
                            if (items.Count == 0 || PointToClient(Control.MousePosition).Y < items[0].Location.Y)
                            {
                                // add action
                                SentenceEditPanelEventArgs args = new SentenceEditPanelEventArgs();
                                args.EditAction = EditType.Add;
                                args.OldContent = GetCurrentSentenceContent();
                                items.Insert(0, item);
                                SentenceContent.InsertStep(0, item.SectionContent);
                                // add action
                                args.NewContent = GetCurrentSentenceContent();
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, args);
                                }
                                // add action
                            }
                            else
                            {
                                for (j = items.Count - 1; j >= 0; j--)
                                {
                                    if (PointToClient(Control.MousePosition).Y > items[j].Location.Y)
                                    {
                                        // add action
                                        SentenceEditPanelEventArgs args = new SentenceEditPanelEventArgs();
                                        args.EditAction = EditType.Add;
                                        args.OldContent = GetCurrentSentenceContent();
                                        items.Insert(j + 1, item);
                                        SentenceContent.InsertStep(j + 1, item.SectionContent);
                                        // add action
                                        args.NewContent = GetCurrentSentenceContent();
                                        if (ContentChanged != null)
                                        {
                                            ContentChanged(this, args);
                                        }
                                        // add action
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                }
                // The preview bitmap is generated after insertion, sized from the tile's Size, and
                // then the whole view is redrawn.
                ActionWaveGraphicProperty property = new ActionWaveGraphicProperty(item.Size);
                item.PreviewImage = ActionWaveService.GetPreviewSectionBitmap(property, ProjectServices.GetSection(item.SectionContent.SectionName));
                PaintItemView();
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
            base.OnDragDrop(drgevent);
        }

        #endregion

        /// <summary>
        /// Returns true on the first tile whose Name equals CheckName; ContainsSection performs the
        /// same test.
        /// </summary>
        private bool CheckDuplicateName(string CheckName)
        {
            rev = false;
            foreach (SectionItem item in items)
            {
                if (item.Name == CheckName)
                {
                    rev = true;
                    break;
                }
            }
            return rev;
        }

        /// <summary>
        /// Replaces the sentence's steps with the tiles' steps, in display order.
        /// </summary>
        private void RefreshSentenceContent()
        {
            SentenceContent.ClearSteps();
            // Steps are appended in tile order, so index k in the sentence matches tile k.
            foreach (SectionItem item in items)
            {
                SentenceContent.AddStep(item.SectionContent);
            }
        }

        /// <summary>
        /// Compares against each tile's Name and stops at the first match; an empty panel gives
        /// false.
        /// </summary>
        public bool ContainsSection(string SectionName)
        {
            rev = false;
            foreach (SectionItem item in items)
            {
                if (item.Name == SectionName)
                {
                    rev = true;
                    break;
                }
            }
            return rev;
        }

        /// <summary>
        /// Replaces the model and discards the existing tiles, then builds one tile per step in
        /// step order, each with its preview, before a single repaint.
        /// </summary>
        public void ReloadContent(ISentence SentenceData)
        {
            SentenceContent = SentenceData;
            items.Clear();
            foreach (IStep step in SentenceContent.Steps)
            {
                SectionItem item = new SectionItem();
                item.SectionContent = step;
                items.Add(item);
                ActionWaveGraphicProperty property = new ActionWaveGraphicProperty(item.Size);
                item.PreviewImage = ActionWaveService.GetPreviewSectionBitmap(property, ProjectServices.GetSection(item.SectionContent.SectionName));
            }
            PaintItemView();
        }

        /// <summary>
        /// Regenerates every tile's preview from the current project section data, then repaints
        /// once.
        /// </summary>
        public void RefreshPreview()
        {
            foreach (SectionItem item in this.Sections)
            {
                ActionWaveGraphicProperty property = new ActionWaveGraphicProperty(item.Size);
                item.PreviewImage = ActionWaveService.GetPreviewSectionBitmap(property, ProjectServices.GetSection(item.SectionContent.SectionName));
            }
            PaintItemView();
        }
    }

    /// <summary>
    /// Item is filled for ItemRemoved; EditAction, OldContent and NewContent are filled for
    /// ContentChanged.
    /// </summary>
    public class SentenceEditPanelEventArgs : EventArgs
    {
        public IViewItem Item { get; set; }
        public EditType EditAction { get; set; }

        public ISentence OldContent { get; set; }

        public ISentence NewContent { get; set; }
    }
}
