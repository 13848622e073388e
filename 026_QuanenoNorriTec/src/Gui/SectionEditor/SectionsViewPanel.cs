/*
 * Shows a sentence's sections as a row or a column of SectionItem cards, and lets the user select,
 * remove, reorder and drop in sections. It keeps the sentence's step list matching the card order.
 * Drawing is double-buffered: PaintItemView lays out and paints every card into a
 * BufferedGraphics, and OnPaint fills the frame and renders that buffer. Mouse-down selects or
 * removes a card, and mouse-move with the left button drags the selected card. A drop either moves
 * that card within this panel or copies any other dragged card in. After each move or copy, the
 * sentence is rebuilt from the item names, while removals are reported through ItemRemoved.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// SectionViewPanel
/// 這個類是用來做ActionComponent的概念視窗功能，包含新增Item、移除Item
/// Create Date : 2011.12.05
/// </summary>
namespace Quaneno.NorriTec.Gui.SectionEditor
{
    public class SectionsViewPanel : Quaneno.Action.Gui.ItemViewComponent.ItemView.ItemViewControl
    {
        // 繪圖兩個Object
        private BufferedGraphicsContext sectionsViewPanelBufferedGraphicsContext;
        /// <summary>
        /// Off-screen image of the whole panel, replaced on every PaintItemView and copied to the
        /// screen by OnPaint.
        /// </summary>
        private BufferedGraphics sectionsViewPanelBufferedGraphics;

        /// <summary>
        /// Loop counters and scratch values kept as fields and shared by layout, drop handling and
        /// name lookup; tempFloat is the running layout offset.
        /// </summary>
        private int i;
        private float tempFloat;

        // 設定表單背景顏色
        private readonly Brush backgroundColor;
        private readonly Pen borderColor;
        /// <summary>
        /// Position of the dragged card in the collection when a move drop starts.
        /// </summary>
        private int index;
        private int j;
        private bool rev;

        // 使用者繪圖工具
        private Graphics tempGraphic;

        // 2012.01.12
        //SectionsViewEventHandler,當選定item改變時，觸發該事件
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Raised with the removed item whenever the collection reports a Remove, including
        /// removals through a card's remove button.
        /// </summary>
        public event EventHandler<SectionsViewEventArgs> ItemRemoved;

        #region Public Properties

        /// <summary>
        /// Reads and writes the name of SentenceContent, so a sentence must have been supplied.
        /// </summary>
        public string SentenceName
        { get { return this.SentenceContent.Name; } set { this.SentenceContent.Name = value; } }

        /// <summary>
        /// Exposes the base control's item collection, the list that layout, hit testing and
        /// RefreshSentenceContent walk.
        /// </summary>
        public Quaneno.Action.Gui.ItemViewComponent.ItemView.ViewItemCollection Sections
        { get { return items; } set { this.items = value; } }

        public NorriTec.Core.ISentence SentenceContent { get; set; }

        #endregion

        #region Constructor

        // 建構子
        public SectionsViewPanel(NorriTec.Core.ISentence Sentence)
        {
            // Captures BackColor at construction; the same brush fills the panel both in OnPaint
            // and in the buffer.
            backgroundColor = new SolidBrush(this.BackColor);
            borderColor = new Pen(SystemColors.ControlDark);

            this.SentenceContent = Sentence;

            // Without AllowDrop the DragEnter and DragDrop overrides are not called.
            this.AllowDrop = true;
            // Keeps the inherited size but switches to Arial; PaintItemView hands this font to
            // every card for its name.
            this.Font = new Font("Arial", this.Font.Size);
            // Subscribes to the collection's count changes so that removals surface as
            // ItemRemoved.
            items.ViewItemsCountChanged += new EventHandler<Quaneno.Action.Gui.ItemViewComponent.ItemView.ViewItemCollectionEventArgs>(items_ViewItemsCountChanged);
        }

        // 2012.01.09
        // 事件:items.Remove觸發ItemRemoved
        void items_ViewItemsCountChanged(object sender, Quaneno.Action.Gui.ItemViewComponent.ItemView.ViewItemCollectionEventArgs e)
        {
            // Only Remove is acted on; Add, Insert and Clear raise nothing, and ItemRemoved is
            // checked for subscribers before it is raised.
            switch (e.Status)
            {
                case Quaneno.Action.Gui.ItemViewComponent.ItemView.EventStatus.Add:
                    break;
                case Quaneno.Action.Gui.ItemViewComponent.ItemView.EventStatus.Remove:
                    SectionsViewEventArgs earg = new SectionsViewEventArgs();
                    earg.Item = e.Item;

                    if (ItemRemoved != null)
                        this.ItemRemoved(this, earg);
                    break;
                case Quaneno.Action.Gui.ItemViewComponent.ItemView.EventStatus.Insert:
                    break;
                case Quaneno.Action.Gui.ItemViewComponent.ItemView.EventStatus.Clear:
                    break;
            }
        }
        #endregion
        #region Protected Override Method

        /// <summary>
        /// Left empty because OnPaint fills the whole background itself, so the default erase step
        /// is skipped.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
        /// <summary>
        /// Paints the frame directly, then copies the buffer on top when one exists; before the
        /// first PaintItemView, only the empty frame shows.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
            e.Graphics.DrawRectangle(borderColor, 0, 0, this.Width - 1, this.Height - 1);
            if (sectionsViewPanelBufferedGraphics != null)
                sectionsViewPanelBufferedGraphics.Render(e.Graphics);
        }

        /// <summary>
        /// Rebuilds the buffer at the new size before the base handler runs.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            PaintItemView();
            base.OnResize(eventargs);
        }

        public override void PaintItemView()
        {
            // With zero width or height no buffer is allocated, and the previous buffer stays in
            // place.
            if ((this.Width <= 0) || (this.Height <= 0))
            {
                return;
            }

            sectionsViewPanelBufferedGraphicsContext = BufferedGraphicsManager.Current;
            // The limit is one pixel larger than the panel in each direction, so an allocation of
            // the panel's size fits within it.
            sectionsViewPanelBufferedGraphicsContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
            // This screen Graphics only serves as the target for Allocate and is disposed at the
            // end.
            tempGraphic = this.CreateGraphics();
            // The previous buffer is released before its replacement is allocated.
            if (sectionsViewPanelBufferedGraphics != null)
                sectionsViewPanelBufferedGraphics.Dispose();
            sectionsViewPanelBufferedGraphics = sectionsViewPanelBufferedGraphicsContext.Allocate(tempGraphic, new Rectangle(0, 0, this.Width, this.Height));
            DrawSectionsViewPanelToBuffer(sectionsViewPanelBufferedGraphics.Graphics);
            // Refresh repaints synchronously, so OnPaint renders the new buffer before tempGraphic
            // is disposed below.
            this.Refresh();

            tempGraphic.Dispose();
        }

        private void DrawSectionsViewPanelToBuffer(Graphics g)
        {
            // 畫表單背景色
            g.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);

            tempFloat = 0;

            switch (layoutStyle)
            {
                case Quaneno.Action.Gui.ItemViewComponent.ItemView.ItemViewLayoutType.HorzontalRectLayout:

                    // Each card gets its padding before it, then its width: with padding 20 and
                    // cards 100 wide, cards land at x = 20, 140 and 260 with y = 20. Items that
                    // are not SectionItem are skipped and take no space, and items before
                    // viewItemStartIndex are neither placed nor drawn.
                    for (i = viewItemStartIndex; i < items.Count; i++)
                    {

                        if ((items[i]) is SectionItem)
                        {
                            // Padding is added first; the font is then set before Graphic, so the
                            // measurement triggered by the Graphic setter has a font.
                            tempFloat += items[i].Pads.All;
                            ((items[i]) as SectionItem).StringFormat = this.Font;
                            ((items[i]) as SectionItem).Size = new SizeF(itemSize.Width, itemSize.Height);
                            ((items[i]) as SectionItem).Location = new PointF(tempFloat, items[i].Pads.All);
                            ((items[i]) as SectionItem).Graphic = g;
                            ((items[i]) as SectionItem).Paint();

                            // Advances past this card, so the next one starts after it plus its
                            // own padding.
                            tempFloat += ((items[i]) as SectionItem).Size.Width;
                        }

                    }

                    break;

                case Quaneno.Action.Gui.ItemViewComponent.ItemView.ItemViewLayoutType.VerticalRectLayout:

                    // Same as the horizontal case along Y: with padding 20 and cards 50 high,
                    // cards land at y = 20, 90 and 160 with x = 20.
                    for (i = viewItemStartIndex; i < items.Count; i++)
                    {

                        if ((items[i]) is SectionItem)
                        {
                            tempFloat += items[i].Pads.All;
                            ((items[i]) as SectionItem).StringFormat = this.Font;
                            ((items[i]) as SectionItem).Size = new SizeF(itemSize.Width, itemSize.Height);
                            ((items[i]) as SectionItem).Location = new PointF(items[i].Pads.All, tempFloat);
                            ((items[i]) as SectionItem).Graphic = g;
                            ((items[i]) as SectionItem).Paint();
                            tempFloat += ((items[i]) as SectionItem).Size.Height;
                        }
                    }

                    break;
            }

            // The frame is drawn last so that no card covers it.
            g.DrawRectangle(borderColor, 0, 0, this.Width - 1, this.Height - 1);

        }

        // 覆寫MouseDown
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Focus();

            // Selection is rebuilt from scratch, so a click on empty space leaves no card selected
            // and every card deselected.
            selectedItem = null;

            foreach (Quaneno.Action.Gui.ItemViewComponent.ItemView.IViewItem item in items)
            {
                if ((item is SectionItem))
                {
                    // A card under the pointer is selected before its remove button is checked;
                    // the button area comes from the card's last selected paint.
                    if ((item as SectionItem).Contains(e.Location))
                    {
                        (item as SectionItem).IsSelected = true;
                        selectedItem = item as SectionItem;

                        if ((item as SectionItem).RemoveButtonClick(e.Location))
                        {
                            selectedItem = null;
                           
                            // Removing ends the loop, so cards after this one keep their current
                            // selection flags; a Remove reported by the collection then raises
                            // ItemRemoved.
                            items.Remove((item as SectionItem));
                            break;
                        }

                        // Fires for a card under the pointer that was not removed, even if it was
                        // already selected, and passes null EventArgs.
                        if (SelectedItemChanged != null)
                            SelectedItemChanged((object)this, null);
                    }
                    else
                    {
                        (item as SectionItem).IsSelected = false;
                    }
                }
            }

            // Redraws so the new selection, the remove button and any removal show at once.
            PaintItemView();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {

            // DoDragDrop blocks until the drop ends; the selected SectionItem itself is the drag
            // data, and OnDragEnter and OnDragDrop compare it by reference with selectedItem.
            if ((e.Button == MouseButtons.Left) && (selectedItem != null))
                this.DoDragDrop(selectedItem, DragDropEffects.All);
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.Cursor = Cursors.Default;
            base.OnMouseUp(e);
        }

        // 覆寫DragEnter
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            this.Focus();

            // Move when the dragged object is this panel's own selection, Copy for any other
            // SectionItem, and None for other data.
            if (drgevent.Data.GetDataPresent(typeof(SectionItem)))
            {
                if (((SectionItem)drgevent.Data.GetData(typeof(SectionItem))) == selectedItem)
                {
                    drgevent.Effect = DragDropEffects.Move;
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

        // 覆寫DragDrop
        protected override void OnDragDrop(DragEventArgs drgevent)
        {

            Point mousePosition;
            PointF itemLocation;

            // 拖曳內容為Section
            if (drgevent.Data.GetDataPresent(typeof(SectionItem)))
            {
                // 拖曳內容為此表單內物件
                if (((SectionItem)drgevent.Data.GetData(typeof(SectionItem))) == selectedItem)
                {
                    // Moving reorders the collection in place: a second reference is inserted at
                    // the target, then the original is removed, at an index that depends on which
                    // side of it the insert landed.
                    drgevent.Effect = DragDropEffects.Move;

                    // 取得被選定在Item List中index位置
                    index = items.IndexOf(selectedItem);

                    // 此表單內物件在List中，用拖曳方式重新安排List中位置

                    switch (layoutStyle)
                    {
                        case Quaneno.Action.Gui.ItemViewComponent.ItemView.ItemViewLayoutType.HorzontalRectLayout:

                            mousePosition = this.PointToClient(Control.MousePosition);

                            // Dropped left of the first card: inserting at 0 shifts the original
                            // one place right, hence RemoveAt(index + 1).
                            if (mousePosition.X < items[0].Location.X)
                            {
                                items.Insert(0, items[index]);
                                items.RemoveAt(index + 1);
                            }
                            else
                            {
                                // Scans from the last card back for the rightmost card whose left
                                // edge is left of the pointer, and inserts after it. With A, B, C,
                                // D and B dragged (index 1), a drop past D's left edge gives j = 3
                                // and A, B, C, D, B, then removing index 1 leaves A, C, D, B.
                                for (j = items.Count - 1; j >= 0; j--)
                                {
                                    mousePosition = this.PointToClient(Control.MousePosition);
                                    itemLocation = items[j].Location;

                                    if (mousePosition.X > itemLocation.X)
                                    {
                                        items.Insert(j + 1, items[index]);

                                        // When j > index, the insert lands after the original,
                                        // which stays at index. Otherwise index + 1 is removed:
                                        // that is the shifted original when j < index, and the
                                        // just-inserted copy when j == index. Either way one
                                        // reference remains.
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

                            break;

                        case Quaneno.Action.Gui.ItemViewComponent.ItemView.ItemViewLayoutType.VerticalRectLayout:

                            mousePosition = this.PointToClient(Control.MousePosition);

                            // The vertical layout repeats the same reordering, using Y coordinates
                            // and top edges.
                            if (mousePosition.Y < items[0].Location.Y)
                            {
                                items.Insert(0, items[index]);
                                items.RemoveAt(index + 1);
                            }
                            else
                            {
                                for (j = items.Count - 1; j >= 0; j--)
                                {
                                    mousePosition = this.PointToClient(Control.MousePosition);
                                    itemLocation = items[j].Location;

                                    if (mousePosition.Y > itemLocation.Y)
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

                            break;
                    }

                    // Rebuilds the sentence's steps to match the new card order.
                    RefreshSentenceContent();
                }
                else
                {
                    drgevent.Effect = DragDropEffects.Copy;

                    // A card from elsewhere is copied, not moved. A new section with the same name
                    // and new same-named channels holding the source channels' nodes is wrapped in
                    // a fresh SectionItem with no preview image.
                    SectionItem dragItem = (SectionItem)drgevent.Data.GetData(typeof(SectionItem));
                    
                    var tempSection = new Quaneno.Action.Core.DefaultSection(dragItem.Name);

                    foreach (var channel in dragItem.Channels)
                    {
                        var tempChannel = new Quaneno.Action.Core.DefaultChannel(channel.Name);

                        for (int i = 0; i < channel.Nodes.Count; i++)
                        {
                            tempChannel.Nodes.Add(channel.Nodes[i]);
                        }

                        tempSection.Channels.Add(tempChannel);
                    }

                    SectionItem tempItem = new SectionItem();
                    tempItem.SectionContent = tempSection;


                    switch (layoutStyle)
                    {
                        case Quaneno.Action.Gui.ItemViewComponent.ItemView.ItemViewLayoutType.HorzontalRectLayout:
                            // An empty panel, or a drop left of the first card, inserts at the
                            // front; otherwise the new card goes after the rightmost card whose
                            // left edge is left of the pointer.
                            if (items.Count == 0 || this.PointToClient(Control.MousePosition).X < items[0].Location.X)
                            {
                                items.Insert(0, tempItem);
                                break;
                            }

                            for (j = items.Count - 1; j >= 0; j--)
                            {
                                if (this.PointToClient(Control.MousePosition).X > items[j].Location.X)
                                {
                                    items.Insert(j + 1, tempItem);
                                    break;
                                }
                            }
                            break;

                        case Quaneno.Action.Gui.ItemViewComponent.ItemView.ItemViewLayoutType.VerticalRectLayout:
                            // Same insertion rule along Y, using top edges.
                            if (items.Count == 0 || this.PointToClient(Control.MousePosition).Y < items[0].Location.Y)
                            {
                                items.Insert(0, tempItem);
                                break;
                            }

                            for (j = items.Count - 1; j >= 0; j--)
                            {
                                if (this.PointToClient(Control.MousePosition).Y > items[j].Location.Y)
                                {
                                    items.Insert(j + 1, tempItem);
                                    break;
                                }
                            }
                            break;
                    }

                    RefreshSentenceContent();
                }
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
            // The base handler runs for every drop, after the collection has already been changed.
            base.OnDragDrop(drgevent);

        }
        #endregion

        #region Private Method
        private bool CheckDuplicateName(string CheckName)
        {
            rev = false;

            foreach (Quaneno.Action.Gui.ItemViewComponent.ItemView.IViewItem item in items)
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
        /// Clears the sentence and adds one DefaultStep per item name in collection order,
        /// including items before viewItemStartIndex that are not drawn.
        /// </summary>
        private void RefreshSentenceContent()
        {
            SentenceContent.ClearSteps();

            foreach (Quaneno.Action.Gui.ItemViewComponent.ItemView.IViewItem item in items)
            {
                SentenceContent.AddStep(new NorriTec.Core.DefaultStep(item.Name));
            }
        }

        #endregion

        #region Public Functions
        // 2012.01.12
        public bool ContainsSection(string SectionName)
        {
            // Returns true at the first item whose name equals SectionName with ordinal,
            // case-sensitive comparison, and false for an empty collection. The direct cast needs
            // every item to be a SectionItem, otherwise an InvalidCastException is thrown.
            rev = false;

            foreach (Quaneno.Action.Gui.ItemViewComponent.ItemView.IViewItem item in items)
            {
                if (((SectionItem)item).Name == SectionName)
                {
                    rev = true;
                    break;
                }
            }

            return rev;
        }
        #endregion
    }
}
