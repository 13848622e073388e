/*
 * Shows the sections of one sentence as a row or column of items, draws them off-screen and lets
 * the user select, rename, reorder, copy and sort them. PaintItemView allocates a buffer,
 * DrawSectionsViewPanelToBuffer lays out and paints the items starting at viewItemStartIndex, and
 * OnPaint copies that buffer to the screen. A left-button drag carries the selected item's
 * SectionContent; dropping it back here reorders the list, while any other DefaultSection dropped
 * here is inserted as a new item. Renaming goes through one hidden TextBox: SelectedItemRename
 * opens it, and its KeyDown and LostFocus handlers check the name and commit it. Removals, moves,
 * renames and hotkeys are reported to the owner through events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms; 
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.Action.Gui.ItemViewComponent;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;
using static Quaneno.NorriTec.Core.ChipSpecification;  
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Gui.SectionManager
{
    /// <summary>
    /// Relies on its ItemViewControl base for the items collection, selectedItem, layoutStyle,
    /// viewItemStartIndex, itemSize and the scroll bars; every method here reads or changes that
    /// shared state.
    /// </summary>
    public class SectionsViewPanel : ItemViewControl
    { 
        /// <summary>
        /// Replaced on every PaintItemView call; the buffer is disposed before a new one is
        /// allocated, and OnPaint draws only when it is not null.
        /// </summary>
        private BufferedGraphicsContext sectionsViewPanelBufferedGraphicsContext;
        private BufferedGraphics sectionsViewPanelBufferedGraphics;
        /// <summary>
        /// Loop index and running offset kept as fields; DrawSectionsViewPanelToBuffer resets
        /// tempFloat to 0 and then to a start offset on each pass.
        /// </summary>
        private int i; 
        private float tempFloat; 
        
        /// <summary>
        /// Brush created once from BackColor in the constructor, so a later BackColor change does
        /// not reach the painted background.
        /// </summary>
        readonly Brush backgroundColor;
        Pen borderColor;

        readonly Brush stringFormat = new SolidBrush(Color.Black);
        readonly Brush errorStringFormat = new SolidBrush(Color.Red);
        /// <summary>
        /// index holds the dragged item's position and j the scan position during OnDragDrop.
        /// </summary>
        int index;
        int j;
        /// <summary>
        /// Result flag shared by CheckDuplicateName and ContainsSection; each resets it to false
        /// before searching.
        /// </summary>
        bool rev = false;
        /// <summary>
        /// Name the selected item had when renaming began; LostFocus puts it back into the box
        /// after a rejected name.
        /// </summary>
        string tempStr = "";
        /// <summary>
        /// Names of every item except the one being renamed, filled by SelectedItemRename and
        /// searched by ContainsSection.
        /// </summary>
        List<string> tempStrList = new List<string>(); 
        /// <summary>
        /// Set while an invalid-name message box is open, so that renameTextBox_LostFocus returns
        /// at once instead of checking the name a second time.
        /// </summary>
        bool tmpbool = false;

        /// <summary>
        /// Gap in pixels before the first item, along the X axis in horizontal layout and the Y
        /// axis in vertical layout.
        /// </summary>
        readonly int horizontalStartOffset = 15;
        readonly int verticalStartOffset = 15;

        public List<ISection> SectionsData { get;set; } = new List<ISection>();

        /// <summary>
        /// Point of the last mouse press; OnMouseMove starts a drag only once the pointer has left
        /// it.
        /// </summary>
        Point mouseDownLocation;
        bool tipIsVisible;

        readonly ToolTip tip = new ToolTip();
        /// <summary>
        /// Screen Graphics that PaintItemView creates only to allocate the buffer, disposing it
        /// once the buffer has been drawn.
        /// </summary>
        Graphics tempGraphic;

        readonly TextBox renameTextBox;
        /// <summary>
        /// Reads true while the rename box is shown.
        /// </summary>
        public bool IsRenaming
        {
            get
            {
                return renameTextBox.Visible;
            }

            set
            {
                if (value)
                {
                    renameTextBox.Visible = false;
                    renameTextBox.Enabled = false;
                    PaintItemView();
                }
            }
        }

        /// <summary>
        /// Index of the item whose rejected rename put the box back on screen; -1 means no such
        /// item, and SelectedItemRename resets it to -1.
        /// </summary>
        int editingSectionIndex = -1;
        public event System.EventHandler SelectedItemChanged;
        public event EventHandler<SectionsViewEventArgs> ItemRemoved;
        public event EventHandler<SectionsViewEventArgs> HotkeyEdited;
        public event EventHandler<SectionsViewEventArgs> SectionNameChanged;
        public event EventHandler<SectionsViewEventArgs> ItemIndexChanged;

        /// <summary>
        /// Forwards to SentenceContent.Name, so SentenceContent must be set before it is used.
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

        public ViewItemCollection Sections
        {
            get { return items; }
            set { items = value; }
        }
        public ISentence SentenceContent
        {
            get;
            set;
        }
        public SortOrder SortTing
        {
            get;
            private set;
        }

        #region 建構
        /**
         *<summary>建構子</summary>
         */
        public SectionsViewPanel(ISentence Sentence)
            : base()
        {
            // Builds the brushes and font, wires the collection, wheel and scroll events, and
            // creates the hidden 70-pixel rename box as a child control; items default to a height
            // of 100.
            backgroundColor = new SolidBrush(this.BackColor);
            borderColor = new Pen(SystemColors.ControlDark);
            this.SentenceContent = Sentence;
            this.AllowDrop = true;
            this.Font = new Font("Arial", this.Font.Size);

            this.items.ViewItemsCountChanged += 
                new EventHandler<ViewItemCollectionEventArgs>(items_ViewItemsCountChanged);

            this.MouseWheel += 
                new MouseEventHandler(SectionsViewPanel_MouseWheel);

            this.ScrollBarScroll += 
                new EventHandler<ItemViewEventArgs>(SectionsViewPanel_ScrollBarScroll);

            this.ItemSize = new SizeF(itemSize.Width, 100f);
            renameTextBox = new TextBox();
            renameTextBox.Size = new Size(70, renameTextBox.Height);
            renameTextBox.Visible = false;
            renameTextBox.KeyDown +=
                new KeyEventHandler(renameTextBox_KeyDown);
            renameTextBox.KeyPress +=
                new KeyPressEventHandler(renameTextBox_KeyPress);
            renameTextBox.LostFocus +=
                new EventHandler(renameTextBox_LostFocus);
            this.Controls.Add(renameTextBox);
            
        }

        /// <summary>
        /// Moves the open rename box to the selected item's current Location plus 3 pixels on each
        /// axis, the same offset SelectedItemRename uses.
        /// </summary>
        void SectionsViewPanel_ScrollBarScroll(object sender, ItemViewEventArgs e)
        {
            if(renameTextBox.Visible)
            {
                renameTextBox.Location = new Point((int)selectedItem.Location.X + 3, (int)selectedItem.Location.Y + 3);
            }
        }

        void SectionsViewPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            if(renameTextBox.Visible)
            {
                renameTextBox.Location = new Point((int)selectedItem.Location.X + 3, (int)selectedItem.Location.Y + 3);
            }
        }

        /// <summary>
        /// Lets through only letters, digits, backspace (char 8) and underscore; marking any other
        /// key as handled keeps it out of the box.
        /// </summary>
        void renameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsLetterOrDigit(e.KeyChar) && e.KeyChar != (char)8 && e.KeyChar != '_')
            {
                e.Handled = true; 
            }
        }

        /// <summary>
        /// Enter commits the rename unless the trimmed text is empty or matches another item's
        /// name, ignoring case and surrounding spaces.
        /// </summary>
        void renameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                if (ContainsSection(renameTextBox.Text) || renameTextBox.Text.Trim() == "")
                {
                    // Raised before the message box so the LostFocus handler skips its own check
                    // while the box is open.
                    tmpbool = true; 
                     string tempW = string.Empty;  
                    if (renameTextBox.Text.Trim() == "")
                    {                        
                        tempW = "Please enter section name."; 
                    }
                    else
                    {                        
                        tempW = "“ " +renameTextBox.Text + " ” already exists! Please rename it.";
                    }

                    if (MessageBoxEx.Show(FormSingleton.MainForm,
                                           tempW,
                                           Application.ProductName,
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Hand) == DialogResult.OK)
                    {
                        // After the message the box keeps focus with its text selected, so the
                        // user can retype; nothing is committed.
                        renameTextBox.Focus();  
                        renameTextBox.SelectAll();
                        tmpbool = false;  
                        return;
                    } 
                }
                else
                {
                    // The event is raised before the name is assigned, so handlers still find the
                    // old name on the item and also get it in OldName.
                    if (SectionNameChanged != null)
                    {
                        SectionsViewEventArgs e1 = new SectionsViewEventArgs();
                        e1.OldName = (selectedItem as SectionItem).SectionContent.Name;
                        e1.NewName = renameTextBox.Text;
                        SectionNameChanged(this,e1);
                    }
                    (selectedItem as SectionItem).SectionContent.Name = renameTextBox.Text;
                    renameTextBox.Visible = false;
                    renameTextBox.Enabled = false;   
                    PaintItemView();
                }
                
            }
        }

        /// <summary>
        /// Checks and commits the rename when the box loses focus, with the same rules as Enter; it
        /// does nothing while tmpbool is set.
        /// </summary>
        void renameTextBox_LostFocus(object sender, EventArgs e)
        {
            if (tmpbool)
            {
                return; 
            }
            if (ContainsSection(renameTextBox.Text) || renameTextBox.Text.Trim() == "")
            {
                tmpbool = true; 
                string tempW = string.Empty;  
                if (renameTextBox.Text.Trim() == "")
                {                        
                    tempW = "Please enter section name."; 
                }
                else
                {                        
                    tempW = "“ " +renameTextBox.Text + " ” already exists! Please rename it.";
                }

                if (MessageBoxEx.Show(FormSingleton.MainForm,
                                       tempW,
                                       Application.ProductName,
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Hand) == DialogResult.OK)
                {
                    // A rejected name is replaced by the original one and the box stays open;
                    // editingSectionIndex remembers which item it belongs to.
                    renameTextBox.Text = tempStr;  
                    renameTextBox.Focus();  
                    renameTextBox.SelectAll();
                    renameTextBox.Show();
                    tmpbool = false;  
                    editingSectionIndex = items.IndexOf(selectedItem); 
                    return;
                } 
            }
            else
            {
                if (SectionNameChanged != null && selectedItem!=null)
                {
                    SectionsViewEventArgs e1 = new SectionsViewEventArgs();
                    // If a different item is selected by the time an edit that was put back after
                    // a rejection loses focus again, the box closes and no name is changed.
                    if(items.IndexOf(selectedItem) != editingSectionIndex && editingSectionIndex != -1)
                    {
                        renameTextBox.Visible = false;
                        renameTextBox.Enabled = false;
                        PaintItemView(); 
                        this.Focus(); 
                        return; 
                    }
                    e1.OldName = (selectedItem as SectionItem).SectionContent.Name;
                    e1.NewName = renameTextBox.Text;
                    SectionNameChanged(this, e1);
                }
                (selectedItem as SectionItem).SectionContent.Name = renameTextBox.Text;
                renameTextBox.Visible = false;
                renameTextBox.Enabled = false;   
                PaintItemView();
                this.Focus(); 
            } 
        }
        #endregion

        /// <summary>
        /// Only removals are forwarded, as ItemRemoved carrying the removed item; adds, inserts and
        /// clears are ignored.
        /// </summary>
        void items_ViewItemsCountChanged(object sender, ViewItemCollectionEventArgs e)
        {
            switch (e.Status)
            {
                case EventStatus.Add:
                case EventStatus.Insert:
                case EventStatus.Clear:
                    break;
                case EventStatus.Remove:
                    SectionsViewEventArgs e1 = new SectionsViewEventArgs();
                    e1.Item = e.Item;
                    if (ItemRemoved != null)
                    {
                        ItemRemoved(this, e1);
                    }
                    break;        
            }
        }

        #region 描繪
        /// <summary>
        /// Background painting is left empty because OnPaint fills the whole client area itself
        /// before copying the buffer.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            

        }

        /// <summary>
        /// Fills the background, then copies the last buffer drawn by PaintItemView; before the
        /// first buffer exists only the background is shown.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(backgroundColor, 0, 0, Width, Height);
            if (sectionsViewPanelBufferedGraphics != null)
            {
                sectionsViewPanelBufferedGraphics.Render(e.Graphics);
            }
        }

        /// <summary>
        /// Rebuilds the buffer at the new size before the base class handles the resize.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            PaintItemView();
            base.OnResize(eventargs);
        }

        /// <summary>
        /// 描繪
        /// </summary>
        public override void PaintItemView()
        {
            // A zero or negative size would make the buffer allocation fail, so nothing is drawn
            // until the control has area.
            if (Width <= 0 || Height <= 0)
                return;       
            //視覺緩衝描繪器 
            sectionsViewPanelBufferedGraphicsContext = BufferedGraphicsManager.Current;

            //分配描繪器緩衝區
            sectionsViewPanelBufferedGraphicsContext.MaximumBuffer = new Size(Width + 1, Height + 1);

            // Screen Graphics used only to allocate a buffer that matches this control; it is
            // disposed after Refresh.
            tempGraphic = CreateGraphics();
            sectionsViewPanelBufferedGraphics?.Dispose();
            //緩衝實際可視區的描繪器
            sectionsViewPanelBufferedGraphics = sectionsViewPanelBufferedGraphicsContext.
                Allocate(tempGraphic, new Rectangle(0, 0, Width, Height));

            //描繪圖像
            DrawSectionsViewPanelToBuffer(sectionsViewPanelBufferedGraphics.Graphics);
            
            // Refresh triggers OnPaint, which copies the freshly drawn buffer to the screen.
            this.Refresh();
            tempGraphic.Dispose(); 
        }

        /// <summary>
        /// 判斷是否點中重新命名區域
        /// </summary>
        bool HitRenameRegion(PointF ItemLocation, Point HitLocation)
        {
            bool result = false;
            // True only when the point lies strictly inside the rename box's area at the item's
            // top-left: from X+3 to X+3+box width, and from Y to Y+box height.
            if (HitLocation.Y > ItemLocation.Y && HitLocation.Y < ItemLocation.Y + renameTextBox.Height
                && HitLocation.X > ItemLocation.X + 3 && HitLocation.X < ItemLocation.X + 3 + renameTextBox.Width)
            {
                result = true;
            }
            return result; 
        }

        /// <summary>
        /// 判斷物件是否可見
        /// </summary>
        private bool IsVisible(IViewItem Item)
        {
            // Builds a rectangle from this control's Location and Size and returns true if any
            // part of the item's rectangle falls inside it.
            Region r = new Region(new RectangleF(this.Location, this.Size)); 
            return r.IsVisible(new RectangleF(Item.Location, Item.Size));  
        }

        /// <summary>
        /// 將SectionsViewPanel的內容，描繪到BufferedGraphics
        /// </summary>
        /// <param name="g"></param>
        private void DrawSectionsViewPanelToBuffer(Graphics g)
        {
            // Clears the whole buffer, then lays items out one after another from
            // viewItemStartIndex, adding each item's leading pad and then its size to the running
            // offset.
            g.FillRectangle(backgroundColor, 0, 0, Width, Height);
            //從繪製起始索引值的左邊開始繪製 
            tempFloat = 0;//將tempFloat的初始值設為0  
            switch (layoutStyle)
            {
                case ItemViewLayoutType.HorizontalLayout:
                   
                    //清除起始索引值之前項目的描繪器
                    int preIndex = viewItemStartIndex - 1;
                    // Items scrolled past the start index drop their Graphics and preview image so
                    // they are not drawn into this buffer.
                    if (0 <= preIndex && preIndex < items.Count)
                    {
                        for (int j = preIndex; j >= 0; j--)
                        {
                            (items[j] as SectionItem).Graphic = null;
                            (items[j] as SectionItem).PreviewImage = null; //清除預覽影像          
                        } 
                    } 
                    // Example: with Pads.Left of 5 and a width of 100, the first item starts at X
                    // = 20 and the second at X = 125.
                    tempFloat = horizontalStartOffset;
                     
                    if (0 <= viewItemStartIndex && viewItemStartIndex < items.Count)
                    {
                        for (i = viewItemStartIndex; i < items.Count; i++)
                        {
                            if (items[i] is SectionItem)
                            {
                                SectionItem item = items[i] as SectionItem;
                                tempFloat += item.Pads.Left;
                                item.StringFormat = Font;
                                //設定項目長度
                                if (item.Size.Width * items.Count + items[0].Pads.Left * items.Count > Width)
                                    itemSize = new SizeF(itemSize.Width, Height - items[0].Pads.Top - items[0].Pads.Bottom - horizontalScrollBar.Height); 
                                else
                                    itemSize = new SizeF(itemSize.Width, Height - items[0].Pads.Top - items[0].Pads.Bottom - 1); 
                                // Every item gets the same size, worked out from items[0]'s pads.
                                item.Size = new SizeF(itemSize.Width, itemSize.Height);//使Items大小相等
                                item.Location = new PointF(tempFloat, item.Pads.Top);//指定每個Note的起始點
                                //偵測Items是否可見，偵測到才描繪
                                if (IsVisible(item))
                                {
                                    // Items outside the visible rectangle get no Graphics and lose
                                    // their preview image; only visible items paint into the
                                    // buffer.
                                    item.Graphic = g;  
                                    item.Paint(); //呼叫各個item物件的Paint()方法，描繪其圖像 
                                }
                                else
                                {
                                    item.Graphic = null; 
                                    item.PreviewImage = null;    
                                }  
                                tempFloat += item.Size.Width; //將tempFloat累加 
                            }
                        }
                    }
                    break;
                case ItemViewLayoutType.VerticalLayout:
                    
                    int preIndex1 = viewItemStartIndex - 1;
                    if (0 <= preIndex1 && preIndex1 < items.Count)
                    {
                        for (int j = preIndex1; j >= 0; j--)
                        {
                            (items[j] as SectionItem).Graphic = null;
                            (items[j] as SectionItem).PreviewImage = null; //清除預覽影像          
                        }
                    }                    
                    tempFloat = verticalStartOffset;
                    if (0 <= viewItemStartIndex && viewItemStartIndex < items.Count)
                    {
                        for (i = viewItemStartIndex; i < items.Count; i++)
                        {
                            if (items[i] is SectionItem)
                            {
                                SectionItem item = items[i] as SectionItem;
                                tempFloat += item.Pads.Top;
                                item.StringFormat = Font; 
                                //設定項目長度
                                if (item.Size.Height * items.Count + items[0].Pads.Top * items.Count > Height)
                                    itemSize = new SizeF(Width - items[0].Pads.Left - items[0].Pads.Right - verticalScrollBar.Width, itemSize.Height);
                                else
                                    itemSize = new SizeF(Width - items[0].Pads.Left - items[0].Pads.Right - 1, itemSize.Height); 
                                item.Size = new SizeF(itemSize.Width, itemSize.Height);//使Items大小相等
                                item.Location = new PointF(item.Pads.Left, tempFloat);//指定每個Note的起始點 
                                //偵測Items是否可見，偵測到才描繪
                              
                                if (IsVisible(item))
                                {
                                    item.Graphic = g;   
                                    item.Paint(); //呼叫各個item物件的Paint()方法，描繪其圖像 
                                }
                                else
                                {
                                    item.Graphic = null;
                                    item.PreviewImage = null;  
                                }
                              
                                tempFloat += item.Size.Height;  
                            }
                        }
                    }
                    // Draws the "count / limit" label at (10, 5), in red when there are more items
                    // than ChipInfo.Table.SectionNumber, e.g. "9 / 8".
                    if(items.Count > ChipInfo.Table.SectionNumber)
                    g.DrawString(items.Count.ToString() + " / " + ChipInfo.Table.SectionNumber.ToString(), this.Font, errorStringFormat, 10, 5);
                    else
                    g.DrawString(items.Count.ToString() + " / " + ChipInfo.Table.SectionNumber.ToString(), this.Font, stringFormat, 10, 5);
                    break;
            }

        }
        #endregion

        #region 滑鼠事件 
        /// <summary>
        /// Selects each item that contains the pointer and clears the others, raising
        /// SelectedItemChanged with null arguments for each hit; a click on empty space keeps the
        /// previous selection.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus(); 
           
            foreach (IViewItem item in items)
            {
                if (item is SectionItem)
                {
                    if ((item as SectionItem).Contains(e.Location))//如果點中Item，則將Item.IsSelected設為true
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

            // Marks the selection again after the loop, so an earlier selection stays highlighted
            // when no item was hit.
            if (selectedItem != null)
            {
                selectedItem.IsSelected = true; 
            }
            PaintItemView(); 
            // Recorded so OnMouseMove does not take the press itself as the start of a drag.
            mouseDownLocation = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Starts a drag carrying the selected item's SectionContent; OnDragEnter and
            // OnDragDrop compare the dropped data with that object to choose between move and
            // copy.
            if (e.Button == MouseButtons.Left && selectedItem!=null && e.Location != mouseDownLocation)
            {
                this.DoDragDrop((selectedItem as SectionItem).SectionContent, DragDropEffects.All);
            }
            // The tooltip is updated only while neither the left nor the right button is held.
            if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
            {
                ShowItemTip(e.Location);
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// A left-button release over any item's rename area opens the rename box for the selected
        /// item, which OnMouseDown has just set to the item under the pointer.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.Cursor = Cursors.Default;
            if (e.Button == MouseButtons.Left)
            { 
                foreach (IViewItem item in items)
                {
                    if (HitRenameRegion(item.Location, e.Location))
                    {
                        SelectedItemRename();
                        return;
                    }
                }
            } 
            base.OnMouseUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        { 
            // A raises HotkeyEdited with Add, and D raises it with Remove only when an item is
            // selected; the owner carries out the edit.
            switch (e.KeyData)
            {
                case Keys.A:
                    if (HotkeyEdited != null)
                    {
                        SectionsViewEventArgs e1 = new SectionsViewEventArgs();
                        e1.HotkeyEditStatus = HotkeyEdit.Add;
                        HotkeyEdited(this, e1);
                    }
                    break;
                case Keys.D:
                    if (selectedItem != null && HotkeyEdited != null)
                    {
                        SectionsViewEventArgs e1 = new SectionsViewEventArgs();
                        e1.HotkeyEditStatus = HotkeyEdit.Remove;
                        HotkeyEdited(this,e1);
                    }
                    break;
                // Up and Down move the selection one step within the list bounds and repaint,
                // without raising SelectedItemChanged.
                case Keys.Up:
                    if (selectedItem != null)
                    {
                        int SelectedIndex = items.IndexOf(selectedItem);
                        if (SelectedIndex != -1 && SelectedIndex - 1 >= 0)
                        {
                            selectedItem.IsSelected = false;
                            items[SelectedIndex - 1].IsSelected = true;
                            selectedItem = items[SelectedIndex - 1];
                            PaintItemView();
                        }
                    }
                    break;
                case Keys.Down:
                    if (selectedItem != null)
                    {
                        int SelectedIndex = items.IndexOf(selectedItem);
                        if (SelectedIndex != -1 && SelectedIndex + 1 < items.Count)
                        {
                            selectedItem.IsSelected = false;
                            items[SelectedIndex + 1].IsSelected = true;
                            selectedItem = items[SelectedIndex+1];
                            PaintItemView();
                        }
                    } 
                    break; 
                case Keys.Left:
                    break;
                case Keys.Right:
                    break;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Arrow keys are reported as input keys so they reach OnKeyDown instead of moving focus to
        /// another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true; 
            }

            return base.IsInputKey(keyData);
        }
         
        /// <summary>
        /// Move is offered when the dragged DefaultSection is the selected item's own
        /// SectionContent (compared with ==), Copy for any other DefaultSection, and None for any
        /// other data.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        { 
            this.Focus(); 

            if (drgevent.Data.GetDataPresent(typeof(DefaultSection)))
            {
                if (selectedItem != null && (DefaultSection)drgevent.Data.GetData(typeof(DefaultSection)) == (selectedItem as SectionItem).SectionContent)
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

        /// <summary>
        /// Reorders the list when the dropped section is the selected item's own content; otherwise
        /// inserts a new item built from the dropped section.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {  
            if (drgevent.Data.GetDataPresent(typeof(DefaultSection)))
            {
                if (selectedItem != null && (DefaultSection)drgevent.Data.GetData(typeof(DefaultSection)) == (selectedItem as SectionItem).SectionContent)
                {
                    drgevent.Effect = DragDropEffects.Move;

                    // The item's position before the move; the item is inserted at its new place
                    // first and the old entry is removed afterwards.
                    index = items.IndexOf(selectedItem);
                    int newIndex = 0;
                    IViewItem moveItem = items[items.IndexOf(selectedItem)];
                    switch (layoutStyle)
                    {
                        case ItemViewLayoutType.HorizontalLayout:
                            // Dropping left of the first item's right edge moves the item to the
                            // front; the old entry has shifted to index + 1, so that is the one
                            // removed.
                            if (PointToClient(MousePosition).X < items[0].Location.X || PointToClient(MousePosition).X < items[0].Location.X + items[0].Size.Width)//若將section拖移到第一個位置
                            {
                                newIndex = 0;
                                items.Insert(0, items[index]);
                                items.RemoveAt(index + 1);  
                                break;
                            }
                            // Scans from the end for the last item whose left edge is left of the
                            // pointer, and moves the dragged item to just after it.
                            for (j = items.Count - 1; j >= 0; j--)//若將section拖移到其他位置
                            {
                                if (PointToClient(MousePosition).X > items[j].Location.X)
                                {  
                                    // Dropping onto the item's own slot leaves the list unchanged
                                    // and returns without raising ItemIndexChanged.
                                    if (j == index)//判斷是否移動到原本的位置 
                                    {
                                        return;
                                    }
                                    newIndex = j + 1;
                                    items.Insert(j + 1, items[index]);//item先插入到指定位置
                                    // Example: in A,B,C,D, moving B (index 1) after D (j = 3)
                                    // inserts at 4, giving A,B,C,D,B; removing index 1 leaves
                                    // A,C,D,B and newIndex becomes 3.
                                    if (j > index)//插入位置的序號大於原本位置的序號，刪除原本的位置
                                    {
                                        items.RemoveAt(index); 
                                        newIndex--;
                                    }
                                    else//若插入位置小於原本位置的序號，則刪除複製的那個位置 
                                        items.RemoveAt(index + 1); 
                                    break;
                                } 
                            }
                            break;
                        case ItemViewLayoutType.VerticalLayout:
                            // The same move rules as the horizontal case, tested on Y against item
                            // tops and heights.
                            if (PointToClient(MousePosition).Y < items[0].Location.Y || PointToClient(MousePosition).Y < items[0].Location.Y + items[0].Size.Height)//若將section拖移到第一個位置
                            {
                                newIndex = 0;
                                items.Insert(0, items[index]);
                                items.RemoveAt(index + 1);
                                break;
                            }
                            for (j = items.Count - 1; j >= 0; j--)//若將section拖移到其他位置
                            {
                                if (PointToClient(MousePosition).Y > items[j].Location.Y)
                                {  
                                    if (j == index)//判斷是否移動到原本的位置
                                    {
                                        return;
                                    } 
                                    newIndex = j + 1;
                                    items.Insert(j + 1, items[index]);//item先插入到指定位置
                                    if (j > index)//插入位置的序號大於原本位置的序號，刪除原本的位置
                                    {
                                        items.RemoveAt(index);
                                        newIndex--;
                                    }
                                    else//若插入位置小於原本位置的序號，則刪除複製的那個位置 
                                        items.RemoveAt(index + 1); 
                                    break; 
                                } 
                            }
                            break;
                    }
                    
                    // Reports the moved item and its final index, then rebuilds the sentence steps
                    // in the new order.
                    if (ItemIndexChanged != null)
                    {
                        SectionsViewEventArgs e1 = new SectionsViewEventArgs();
                        e1.Item = moveItem;
                        e1.ItemIndex = newIndex;
                        ItemIndexChanged(this, e1);
                    }
                    RefreshSentenceContent();  
                    base.OnDragDrop(drgevent);
                    return;
                }
                // Copy path. It reads the data as the DefaultSection the checks above tested for.
                drgevent.Effect = DragDropEffects.Copy;
                DefaultSection itemCopy = (DefaultSection)drgevent.Data.GetData(typeof(DefaultSection));
                // Builds a new section with the dropped section's name and a new channel for each
                // source channel, adding each node as read from the source channel.
                ISection sectionTemp = new DefaultSection(itemCopy.Name);
                foreach (IChannel sourceChannel in itemCopy.Channels)
                {
                    IChannel NewChannel = new DefaultChannel(sourceChannel.Name);
                    for (int i = 0; i < sourceChannel.Nodes.Count; i++)
                    {
                        NewChannel.Nodes.Add(sourceChannel.Nodes[i]); 
                    }
                    sectionTemp.Channels.Add(NewChannel);
                } 

                SectionItem sectionItemTemp = new SectionItem(); 
                sectionItemTemp.SectionContent = sectionTemp; 
                switch (layoutStyle)
                {
                    case ItemViewLayoutType.HorizontalLayout:
                        // An empty list or a drop left of the first item puts the copy at the
                        // front; otherwise it goes after the last item whose left edge is left of
                        // the pointer.
                        if (items.Count == 0 || PointToClient(MousePosition).X < items[0].Location.X)//若將section拖移到第一個位置
                        {
                            items.Insert(0, sectionItemTemp); 
                            break;
                        }
                        for (j = items.Count - 1; j >= 0; j--)//若將section拖移到其他位置 
                        {
                            if (PointToClient(MousePosition).X > items[j].Location.X)
                            { 
                                items.Insert(j + 1, sectionItemTemp);
                                break;
                            }
                        }
                        break;
                    case ItemViewLayoutType.VerticalLayout:
                        // Vertical counterpart: the copy goes to the front when the list is empty
                        // or the pointer is above the first item, otherwise after the last item
                        // whose top is above the pointer.
                        if (items.Count == 0 || PointToClient(MousePosition).Y < items[0].Location.Y)//若將section拖移到第一個位置
                        { 
                            items.Insert(0, sectionItemTemp); 
                            break;
                        }
                        for (j = items.Count - 1; j >= 0; j--)//若將section拖移到其他位置
                        {
                            if (PointToClient(MousePosition).Y > items[j].Location.Y)
                            { 
                                items.Insert(j + 1, sectionItemTemp); 
                                break;
                            }
                        } 
                        break;
                }
            }
            else
                drgevent.Effect = DragDropEffects.None; 
            base.OnDragDrop(drgevent); 
        }

        /// <summary>
        /// Shows "name : length ms" for the item under the pointer, with the length formatted with
        /// group separators (e.g. "Sec1 : 12,500 ms"), and hides the tip when the pointer is over
        /// no item.
        /// </summary>
        void ShowItemTip(Point MouseLocation)
        {
            tipIsVisible = false;
            foreach (IViewItem item in items)
            {
                if (item.Contains(MouseLocation))
                {
                    tipIsVisible = true;
                    SectionItem sectionItem = item as SectionItem;
                    tip.SetToolTip(this, item.Name + " : " + sectionItem.SectionContent.Length.ToString("N0") +" ms");
                    break;
                }
            } 
            if (!tipIsVisible && tip.Active)
                tip.Hide(this);
        }
        #endregion

        #region Utility
        /// <summary>
        /// 檢查Section名稱是否重複
        /// </summary>
        bool CheckDuplicateName(string CheckName)
        {
            // Compares trimmed, lowercased names with every item, so "Sec1" and " sec1 " count as
            // the same name.
            rev = false;
            string checkTempStr = CheckName;
            checkTempStr = checkTempStr.Trim();
            checkTempStr = checkTempStr.ToLower();
            foreach (SectionItem secItem in items)
            {
                if (secItem.Name.Trim().ToLower() == checkTempStr)
                {
                    rev = true;
                    break;
                }
            } 
            return rev; 
        }

        /// <summary>
        /// Clears the sentence's steps and adds one step per item name in the current list order;
        /// it does nothing when SentenceContent is null.
        /// </summary>
        void RefreshSentenceContent()
        {
            if (SentenceContent != null)
            {
                SentenceContent.ClearSteps();
                foreach (SectionItem item in items)
                {
                    SentenceContent.AddStep(new DefaultStep(item.Name));
                }
            }
        }

        /// <summary>
        /// Searches only tempStrList, which holds the other items' names, so an item keeping its
        /// own name is not a duplicate; e.g. with Sec1 and Sec2, renaming Sec1 to " sec2 " returns
        /// true.
        /// </summary>
        public bool ContainsSection(string SectionName)
        {
            rev = false;
            string CheckName = SectionName;
            CheckName = CheckName.Trim();
            CheckName = CheckName.ToLower(); 
            foreach (string item in tempStrList)
            {
                if (item.Trim().ToLower() == CheckName)
                {
                    rev = true;
                    break;                     
                }
            }
            return rev; 
        }
        #endregion

        #region HANDLE EVENTS
        public bool Undo()
        {
            return true;
        }
        public bool Redo()
        {
            return true;
        }
        #endregion

        #region public methods
        public void SetContextMenuStrip(ContextMenuStrip PopMenu)
        {
            this.ContextMenuStrip = PopMenu;
            this.ContextMenuStrip.Opening +=
                new CancelEventHandler(ContextMenuStrip_Opening);
        }
        #endregion

        #region internal event handling methods
        void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {

        }
        #endregion
        
        /// <summary>
        /// Saves the original name, lists the other items' names for duplicate checks, then places
        /// the box 3 pixels inside the selected item, 6 pixels narrower than it, and focuses it.
        /// </summary>
        public void SelectedItemRename()
        { 
            if (selectedItem != null)
            { 
                tempStr = selectedItem.Name; 
                tempStrList.Clear(); 
                foreach (IViewItem item in items)
                {
                    if (item != selectedItem)
                    {
                        tempStrList.Add(item.Name);
                    }
                }
                editingSectionIndex = -1;
                renameTextBox.Enabled = true;
                renameTextBox.Text = selectedItem.Name; 
                renameTextBox.Location = new Point((int)selectedItem.Location.X + 3, (int)selectedItem.Location.Y + 3);
                renameTextBox.Visible = true;
                renameTextBox.Size = new Size((int)(ItemSize.Width - 6), renameTextBox.Height);
                renameTextBox.Focus(); 
            }
        }

        /// <summary>
        /// Names that both start with "sec" (any case) and continue with an integer compare by that
        /// integer, so "sec2" comes before "Sec10"; any other pair uses string.Compare.
        /// </summary>
        private static int CompareSectionName(string sec1, string sec2)
        {  
            int result = 0;
            if (sec1.ToLower().StartsWith("sec") && sec2.ToLower().StartsWith("sec"))
            {                
                int temp1 = -1;
                int temp2 = -1;
                // The text after the first three characters is parsed; an empty rest, as in "sec",
                // fails to parse and falls back to string.Compare.
                string subString1 = sec1.ToLower().Substring(3, sec1.Length - 3);
                string subString2 = sec2.ToLower().Substring(3, sec2.Length - 3);
                bool isInt1 = int.TryParse(subString1, out temp1);
                bool isInt2 = int.TryParse(subString2, out temp2); 
                if (isInt1 && isInt2)
                {
                    if (temp1 == temp2)
                    {
                        result = 0;
                    }
                    else if (temp1 < temp2)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else
                {
                    result = string.Compare(sec1, sec2);
                }
            }
            else
            {
                result = string.Compare(sec1, sec2);
            }
            return result; 
        } 

        /// <summary>
        /// Sorts names, not items, and then picks for each name the first item with that exact
        /// name that has not been picked yet. None only records the order and leaves the items
        /// as they are.
        /// </summary>
        public void Sort(SortOrder Order)
        {
            // The chosen order is stored in SortTing before the method returns, even for None.
            SortTing = Order;  
            if (SortTing == SortOrder.None)
                return;
            List<string> names = null; 
            switch (SortTing)
            {
                case SortOrder.Ascending:
                    names = new List<string>(); 
                    foreach (SectionItem item in items)
                    {
                        names.Add(item.Name);
                    } 
                    // Example: Sec10, sec2, Intro sort to Intro, sec2, Sec10 when string.Compare
                    // puts Intro first, since sec2 and Sec10 compare as 2 < 10.
                    names.Sort(new Comparison<string>(CompareSectionName));  
                    break;
                case SortOrder.Descending:
                    names = new List<string>();
                    foreach (SectionItem item in items)
                    {
                        names.Add(item.Name);
                    } 
                    names.Sort(new Comparison<string>(CompareSectionName));
                    // Descending reuses the ascending sort and reverses the result.
                    names.Reverse(); 
                    break;
                case SortOrder.None:
                    break;
            }
            // The items are copied out first because the collection is cleared and refilled in
            // name order.
            List<SectionItem> tempSectionItems = new List<SectionItem>(); 
            foreach (SectionItem item in items)
            {
                tempSectionItems.Add(item); 
            }
            items.Clear(); 
            foreach (string item in names)
            {
                foreach (SectionItem sectionItem in tempSectionItems)
                {
                    if (sectionItem.Name == item)
                    {
                        // Removing from the list being looped over is followed at once by break,
                        // so the loop never continues over the changed list.
                        tempSectionItems.Remove(sectionItem);
                        items.Add(sectionItem); 
                        break; 
                    }
                }
            } 
            	
			// Repaints so the new order is shown; SentenceContent is not rebuilt here.
			PaintItemView(); 
        }

    }
}
