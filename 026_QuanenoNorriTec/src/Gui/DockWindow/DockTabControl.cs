/*
 * A bottom-aligned TabControl whose pages each hold a DockControl as their first child, with
 * ElementList keeping one ordered entry per content ID and whether it is shown, so hidden pages
 * can later be reinserted at their old place. Double-clicking a tab, or dragging the selected tab
 * off the tab row, moves its DockControl into a new borderless Form owned by
 * DockControl.defaultForm; dragging over the middle of another tab reorders pages and swaps their
 * ElementList entries. When one page is left after a tear-off, its DockControl takes the tab
 * control's place in the parent. HideControl and ShowControl remove or reinsert pages, then walk
 * the SplitContainer chain up to DockContainer.mainControl, collapsing or expanding panels by
 * child visibility.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Quaneno.NorriTec.Gui.DockWindow
{
    public class DockTabControl : TabControl
    {
        #region 变量
        /// <summary>
        /// One entry per content ID added to this tab control; list order follows tab order,
        /// including entries for hidden pages.
        /// </summary>
        public class Element
        {
            /// <summary>
            /// Matches DockControl.content.ID of the page's first control.
            /// </summary>
            public int ID;
            /// <summary>
            /// HideControl sets this false and ShowControl sets it back to true; ShowControl counts
            /// only true entries when it works out the insert index.
            /// </summary>
            public bool IsShow;
        }
        /// <summary>
        /// Torn-off pages lose their entry, while hidden pages keep it with IsShow false, so their
        /// slot survives a hide and show cycle.
        /// </summary>
        public List<Element> ElementList = new List<Element>();
        /// <summary>
        /// Set by OnMouseDown and cleared by OnMouseUp or after a tear-off; OnMouseMove does
        /// nothing while it is false.
        /// </summary>
        private bool mouseDown;//鼠标拖动
        /// <summary>
        /// HideControl sets this when one page remains and ShowControl clears it once there is more
        /// than one page.
        /// </summary>
        public bool oneTabPage = false;//tabControl中是否只有一个页面
        #endregion
        #region Contructor
        public DockTabControl() : base()
        {
            // WndProc trims 20 pixels from the bottom of the page area for this alignment.
            this.Alignment = TabAlignment.Bottom;
        }
        #endregion
        #region 重载
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.Red), e.ClipRectangle);
            for (int i = 0; i < this.TabCount; i++)
            {
            }
            base.OnPaint(e);
        }
        protected void DrawItem(Graphics g, int index)
        {
        }
        /// <summary>
        /// 单击鼠标
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Tab controls whose parent's runtime type name is exactly "Form" are not torn off by
            // double-click.
            if (this.Parent.GetType().Name == "Form")
                return;
            DockTabControl now = this;
            Point mousePoint = new Point(e.X, e.Y);
            // Finds the tab whose header contains the click; a page whose first control is named
            // "Center" is never torn off.
            for (int i = 0; i < now.TabCount; i++)
            {
                //i，当前选中的tabpage的index    
                if (now.GetTabRect(i).Contains(mousePoint) && now.TabPages[i].Controls[0].Name != "Center")
                {                   
                    ((DockControl)now.TabPages[i].Controls[0]).tempForm = new Form();
                    ((DockControl)now.TabPages[i].Controls[0]).tempForm.ShowInTaskbar = false;
                    ((DockControl)now.TabPages[i].Controls[0]).tempForm.Owner = DockControl.defaultForm;
                    ((DockControl)now.TabPages[i].Controls[0]).tempForm.FormBorderStyle = FormBorderStyle.None;
                    ((DockControl)now.TabPages[i].Controls[0]).tempForm.Width = this.Width;
                    // The DockControl fills tempForm once it is moved there below; the form itself
                    // gets a fixed 300x500 size.
                    now.TabPages[i].Controls[0].Dock = DockStyle.Fill;
                    ((DockControl)now.TabPages[i].Controls[0]).tempForm.Size = new Size(300, 500);
                    ((DockControl)now.TabPages[i].Controls[0]).tempForm.Location = e.Location;
                    ((DockControl)now.TabPages[i].Controls[0]).tempForm.Show();
                    ((DockControl)now.TabPages[i].Controls[0]).moveForm = false;
                    ((DockControl)now.TabPages[i].Controls[0]).tabControl = null;
                    // The DockControl's own first child is docked to its bottom edge.
                    now.TabPages[i].Controls[0].Controls[0].Dock = DockStyle.Bottom;
                    // Removing the entry means ShowControl no longer reserves a tab slot for this
                    // content.
                    now.ElementList.RemoveAll(x => x.ID == ((DockControl)now.TabPages[i].Controls[0]).content.ID);
                    ((DockControl)now.TabPages[i].Controls[0]).tempForm.Controls.Add(now.TabPages[i].Controls[0]);
                    
                    //删除结点

                    now.TabPages.Remove(now.TabPages[i]);
                    // With one page left, the tab strip is dropped and the remaining DockControl
                    // replaces this tab control in its parent.
                    if (now.TabPages.Count == 1)
                    {
                        // Directly under mainControl, the DockControl is put at the tab control's
                        // child index with its Dock and Size, so docking order is unchanged; e.g.
                        // if this control was child 2, the DockControl is moved to index 2.
                        if (now.Parent == DockContainer.mainControl)
                        {
                            //保存控件，以防当子控件删除后找不到这个控件
                            DockControl tempControl = (DockControl)now.TabPages[0].Controls[0];
                            //保存在mainControl中的位置
                            int index = DockContainer.mainControl.Controls.GetChildIndex(now);
                            //加入
                            tempControl.Dock = now.Dock;
                            // The paired splitter is found by the name "Splitter" plus this
                            // control's Name and is renamed after the DockControl, so later
                            // lookups by name still find it.
                            if (DockContainer.mainControl.Controls.ContainsKey("Splitter" + now.Name))
                                DockContainer.mainControl.Controls["Splitter" + now.Name].Name = "Splitter" + tempControl.Name;
                            DockContainer.mainControl.Controls.Add(tempControl);
                            tempControl.Size = now.Size;
                            // Clearing Parent removes this control from mainControl's collection
                            // before it is disposed; the saved index is applied afterwards.
                            now.Parent = null;
                            now.Dispose();                            
                            //调整结点位置
                            DockContainer.mainControl.Controls.SetChildIndex(tempControl, index);
                        }
                        else
                        {
                            ((DockControl)now.TabPages[0].Controls[0]).Dock = DockStyle.Fill;
                            // Inside a nested panel, the DockControl moves from the last TabPage
                            // into this control's parent, and then this tab control is detached
                            // from it.
                            now.TabPages[0].Controls[0].Parent = now.Parent;
                            now.Parent = null;
                        }
                    }
                    // The page collection has changed, so only the first matching tab is handled.
                    break;
                }
            }
        }
        /// <summary>
        /// 鼠标单击
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only records the pressed state for the drag logic in OnMouseMove.
            this.mouseDown = true;
        }
        /// <summary>
        /// 鼠标抬起
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ends a drag, so further mouse moves neither reorder nor tear off tabs.
            this.mouseDown = false;
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            //如果拖动打开窗体
            if (mouseDown)
            {
                //鼠标点
                Point mousePoint = new Point(e.X, e.Y);
                // For reordering, each header's hit area is narrowed to its middle third; e.g. a
                // 90-pixel tab at X=0 gives m=30 and an active range of X 30 to 59.
                for (int i = 0; i < this.TabCount; i++)
                {
                    Rectangle nowRect = this.GetTabRect(i);
                    int m = nowRect.Width / 3;
                    nowRect.X += m;
                    nowRect.Width -= 2 * m;
                    if (nowRect.Contains(mousePoint) && this.SelectedIndex != i)
                    {
                        // Taken before removal: positive when the hovered tab lies left of the
                        // selected one, which picks the insert position below.
                        int dif = this.SelectedIndex - i;
                        TabPage newTab = this.TabPages[i];
                        // The selected page's content ID is read before the page list changes, for
                        // the ElementList swap.
                        int selectedID = ((DockControl)this.TabPages[this.SelectedIndex].Controls[0]).content.ID;
                        this.TabPages.RemoveAt(i);
                        // Both branches swap the two IDs in ElementList, so its order keeps
                        // following the tab order that ShowControl counts.
                        if (dif > 0)
                        {
                            this.TabPages.Insert(this.SelectedIndex + 1, newTab);

                            //由于结点显示会出错，所以移动结点
                            SwapElements(selectedID, ((DockControl)newTab.Controls[0]).content.ID);
                        }
                        else
                        {
                            this.TabPages.Insert(this.SelectedIndex, newTab);
                            SwapElements(selectedID, ((DockControl)newTab.Controls[0]).content.ID);
                        }
                        // At most one reorder is done per mouse-move event.
                        return;
                    }
                }
                // A point in a band as tall as the first header and as wide as the control counts
                // as still on the tab row, so no tear-off happens.
                Rectangle newRect = this.GetTabRect(0);
                newRect.Width = this.Width;
                if (newRect.Contains(mousePoint))
                    return;
                // Tear-off of the selected page, under the same parent-type and "Center" rules as
                // the double-click path.
                if (this.Parent.GetType().Name != "Form"
                    && this.TabPages[this.SelectedIndex].Controls[0].Name != "Center")
                {
                    int index = this.SelectedIndex;
                    Form newForm = new Form();
                    newForm.ShowInTaskbar = false;
                    newForm.Owner = DockControl.defaultForm;
                    newForm.FormBorderStyle = FormBorderStyle.None;
                    this.TabPages[index].Controls[0].Dock = DockStyle.Fill;
                    newForm.Size = new Size(300, 500);
                    newForm.Controls.Add(this.TabPages[index].Controls[0]);
                    newForm.Controls[0].Controls[0].Dock = DockStyle.Bottom;
                    // The DockControl's first child is docked to the bottom, 20 pixels shorter
                    // than the form.
                    newForm.Controls[0].Controls[0].Height = newForm.Height - 20;
                    newForm.Show();
                    ((DockControl)newForm.Controls[0]).tempForm = newForm;
                    ((DockControl)newForm.Controls[0]).moveForm = true;
                    ((DockControl)newForm.Controls[0]).tabControl = null;
                    ((DockControl)newForm.Controls[0]).local = new Point(30, 10);
                    // Screen position 50 pixels left of and 10 above the cursor; moveForm true and
                    // local (30,10) were set on the DockControl just before.
                    newForm.Location = new Point(Cursor.Position.X - 50, Cursor.Position.Y - 10);
                    //删除结点
                    ElementList.RemoveAll(x => x.ID == ((DockControl)newForm.Controls[0]).content.ID);
                    this.TabPages.Remove(this.TabPages[index]);
                    // Later mouse moves in this tab control do nothing until the next button
                    // press.
                    this.mouseDown = false;
                    // Same replacement as the double-click path, except this tab control is
                    // disposed in both branches.
                    if (this.TabPages.Count == 1)
                    {
                        if (this.Parent == DockContainer.mainControl)
                        {
                            //保存控件，以防当子控件删除后找不到这个控件
                            DockControl tempControl = (DockControl)this.TabPages[0].Controls[0];
                            //保存在mainControl中的位置
                            int tempIndex = DockContainer.mainControl.Controls.GetChildIndex(this);
                            //加入
                            tempControl.Dock = this.Dock;
                            if (DockContainer.mainControl.Controls.ContainsKey("Splitter" + this.Name))
                                DockContainer.mainControl.Controls["Splitter" + this.Name].Name = "Splitter" + tempControl.Name;
                            DockContainer.mainControl.Controls.Add(tempControl);
                            tempControl.Size = this.Size;
                            this.Parent = null;
                            this.Dispose();                                                  
                            //调整结点位置
                            DockContainer.mainControl.Controls.SetChildIndex(tempControl, tempIndex);
                        }
                        else
                        {
                            ((DockControl)this.TabPages[0].Controls[0]).Dock = DockStyle.Fill;
                            this.TabPages[0].Controls[0].Parent = this.Parent;
                            this.Parent = null;
                            this.Dispose();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 新加tab结点
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            //无重复加入
            for (int i = 0; i < this.ElementList.Count; i++)
            {
                // A page whose content ID is already listed returns here before
                // base.OnControlAdded; this covers pages reinserted by ShowControl or by a
                // reorder, which keep their old entry and position.
                if (ElementList[i].ID == ((DockControl)e.Control.Controls[0]).content.ID)
                    return;
            }
            // New IDs are appended at the end, marked as shown.
            Element newElement = new Element();
            newElement.ID = ((DockControl)e.Control.Controls[0]).content.ID;
            newElement.IsShow = true;
            ElementList.Add(newElement);
            base.OnControlAdded(e);
        }
        /// <summary>
        /// Swaps the two entries' positions in ElementList.
        /// </summary>
        private void SwapElements(int firstID, int secondID)
        {
            // Both IDs must be present: FindIndex returns -1 otherwise, and the indexer below then
            // throws.
            int firstIndex = ElementList.FindIndex(x => x.ID == firstID);
            int secondIndex = ElementList.FindIndex(x => x.ID == secondID);
            Element temp = ElementList[firstIndex];
            ElementList[firstIndex] = ElementList[secondIndex];
            ElementList[secondIndex] = temp;
        }
        #endregion
        #region 接口
        
        /// <summary>
        /// 隐藏tab结点
        /// </summary>
        public void HideControl(int index)
        {   
                 
            // index must be a valid page index; the page's content ID picks the entry to mark
            // hidden, and the tab control is stored on the DockControl.
            for (int i = 0; i < this.ElementList.Count; i++)
            {                
                //找到ID
                if (this.ElementList[i].ID == ((DockControl)this.TabPages[index].Controls[0]).content.ID)
                {
                    //原始list
                    this.ElementList[i].IsShow = false;
                    //移to hidelist
                    ((DockControl)this.TabPages[index].Controls[0]).tabControl = this;                    
                    //真正的删除结点
                    DockContainer.DockContents[((DockControl)this.TabPages[index].Controls[0]).content.ID].DockControl.Visible = false;
                    // The entry stays in ElementList with IsShow false, keeping its slot for
                    // ShowControl.
                    this.TabPages.RemoveAt(index);                    
                    break;
                }
            }
            //结点减少变为一，抖动setting中一个
            if (this.TabPages.Count == 1)
            {
                // The height goes down by one pixel and back, which triggers a resize and layout
                // without changing the final size.
                oneTabPage = true;
                this.Height -= 1;
                this.Height += 1;
            }
            #region 控制
            if (this.TabPages.Count == 0)
            {
                // Under mainControl, the empty tab control and its named splitter are hidden.
                if (this.Parent == DockContainer.mainControl)
                {
                    if (DockContainer.mainControl.Controls.ContainsKey("Splitter" + this.Name))
                        DockContainer.mainControl.Controls["Splitter" + this.Name].Visible = false;
                    this.Visible = false;
                }
                else
                {
                    if (this.Parent != DockContainer.mainControl)
                    {
                        SplitContainer mParent = null;
                        // The parent is a SplitContainer panel, so Parent.Parent is the
                        // SplitContainer; each level up is reached the same way.
                        mParent = (SplitContainer)this.Parent.Parent;
                        // Rule per level: if both panels' first controls are hidden, the
                        // SplitContainer is hidden; if one is hidden, that panel is collapsed;
                        // otherwise both are expanded. E.g. Panel1 hidden and Panel2 visible gives
                        // Panel1Collapsed true.
                        this.Visible = false;
                        //删去的是自身的对立面
                        for (; mParent.Parent != DockContainer.mainControl; mParent = (SplitContainer)(mParent.Parent.Parent))
                        {
                            //左右都已经删除
                            if (!mParent.Panel1.Controls[0].Visible && !mParent.Panel2.Controls[0].Visible)
                                mParent.Visible = false;
                            else
                            {
                                
                                if (!mParent.Panel1.Controls[0].Visible)
                                {
                                    mParent.Panel1Collapsed = true;
                                    mParent.Visible = true;
                                }
                                else if (!mParent.Panel2.Controls[0].Visible)
                                {
                                    mParent.Panel2Collapsed = true;
                                    mParent.Visible = true;
                                }
                                else
                                {
                                    mParent.Panel1Collapsed = false;
                                    mParent.Panel2Collapsed = false;
                                    mParent.Visible = true;
                                }
                            }
                        }
                        // The loop stops before the SplitContainer directly under mainControl, so
                        // the rule is applied once more to that top level.
                        if (!mParent.Panel1.Controls[0].Visible && !mParent.Panel2.Controls[0].Visible)
                            mParent.Visible = false;
                        else
                        {
                            if (!mParent.Panel1.Controls[0].Visible)
                            {
                                mParent.Panel1Collapsed = true;
                                mParent.Visible = true;
                            }
                            else if (!mParent.Panel2.Controls[0].Visible)
                            {
                                mParent.Panel2Collapsed = true;
                                mParent.Visible = true;
                            }
                            else
                            {
                                mParent.Panel1Collapsed = false;
                                mParent.Panel2Collapsed = false;
                                mParent.Visible = true;
                            }
                        }
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 展现tab结点
        /// </summary>
        public void ShowControl(int ID)
        {
            //展示本结点目录
            if (!this.Visible)
            {
                //非主目录
                if (this.Parent != DockContainer.mainControl)
                {
                    // For a hidden nested tab control, its own panel is expanded first, then at
                    // each level up the panel holding the child SplitContainer, up to the one
                    // under mainControl.
                    SplitContainer panel = null;
                    //上层panel
                    panel = (SplitContainer)this.Parent.Parent;
                    //结点在上层panel1
                    if (panel.Panel1.Controls.Contains(this))
                        panel.Panel1Collapsed = false;
                    //panel2
                    else
                        panel.Panel2Collapsed = false;
                    while (panel.Parent != DockContainer.mainControl)
                    {
                        SplitContainer panel1 = (SplitContainer)(panel.Parent.Parent);
                        //别的面板有它的结点，不显示
                        //在上层panel1，下层panel不显示
                        //第一次面板只显示一半
                        if (panel1.Panel1.Controls.Contains(panel))
                            panel1.Panel1Collapsed = false;
                        else
                            panel1.Panel2Collapsed = false;
                        panel = panel1;
                    }
                    // Then this control and every SplitContainer on the path up are made visible.
                    panel = (SplitContainer)this.Parent.Parent;
                    panel.Visible = true;
                    this.Visible = true;
                    for (; panel.Parent != DockContainer.mainControl; panel = (SplitContainer)(panel.Parent.Parent))
                        panel.Visible = true;
                    panel.Visible = true;
                    this.Visible = true;
                    // The collapse rule from HideControl runs again at each level, so a sibling
                    // that is still hidden keeps its panel collapsed.
                    panel = (SplitContainer)this.Parent.Parent;
                    for (; panel.Parent != DockContainer.mainControl; panel = (SplitContainer)(panel.Parent.Parent))
                    {
                        if (!panel.Panel1.Controls[0].Visible && !panel.Panel2.Controls[0].Visible)
                            panel.Visible = false;
                        else
                        {
                            if (!panel.Panel1.Controls[0].Visible)
                            {
                                panel.Panel1Collapsed = true;
                                panel.Visible = true;
                            }
                            else if (!panel.Panel2.Controls[0].Visible)
                            {
                                panel.Panel2Collapsed = true;
                                panel.Visible = true;
                            }
                            else
                            {
                                panel.Panel1Collapsed = false;
                                panel.Panel2Collapsed = false;
                                panel.Visible = true;
                            }
                        }
                    }
                    // The top SplitContainer, which the loop stops before.
                    if (!panel.Panel1.Controls[0].Visible && !panel.Panel2.Controls[0].Visible)
                        panel.Visible = false;
                    else
                        if (!panel.Panel1.Controls[0].Visible)
                        {
                            panel.Panel1Collapsed = true;
                            panel.Visible = true;
                        }
                        else if (!panel.Panel2.Controls[0].Visible)
                        {
                            panel.Panel2Collapsed = true;
                            panel.Visible = true;
                        }
                        else
                        {
                            panel.Panel1Collapsed = false;
                            panel.Panel2Collapsed = false;
                            panel.Visible = true;
                        }
                }
                //主目录
                else
                    if (this.Parent == DockContainer.mainControl)
                    {
                        // Main level: the tab control and its splitter named "Splitter" plus Name
                        // are shown again.
                        this.Visible = true;
                        DockContainer.mainControl.Controls["Splitter" + this.Name].Visible = true;
                    }
            }
            //add结点到tabcontrol
            int TabIndex = 0;
            // The insert position equals the number of shown entries that come before this ID in
            // ElementList, so the tab goes back to its old place. IsShow is set back to true for
            // the restored entry.
            for (int i = 0; i < ElementList.Count; i++)
            {
                // E.g. IDs 5, 7, 9 with 7 hidden and 5, 9 shown: ShowControl(7) counts 5, meets 7
                // at TabIndex 1 and inserts it between 5 and 9. An ID not in the list inserts
                // nothing.
                if (ElementList[i].ID == ID)
                {
                    // The stored DockControl from DockContainer.DockContents is reused for the new
                    // page, with the stored Text as its title.
                    TabPage page = new TabPage(DockContainer.DockContents[ID].Text);
                    DockContainer.DockContents[ID].DockControl.Visible = true;

                    ElementList[i].IsShow = true;
                    page.Controls.Add(DockContainer.DockContents[ID].DockControl);
                    this.TabPages.Insert(TabIndex, page);
                    this.SelectedIndex = TabIndex;
                }                    
                else if(ElementList[i].IsShow)
                    TabIndex++;
            }

            //结点大于1
            if(this.TabPages.Count>1)
            {
                // Back above one page: oneTabPage is cleared and the height nudged as in
                // HideControl.
                if (oneTabPage == true)
                    oneTabPage = false;
                this.Height -= 1;
                this.Height += 1;
            }
        }
        #endregion
        #region 系统处理
        /// <summary>
        /// 处理调动和拖放问题
        /// </summary>
        private struct RECT
        {
            /// <summary>
            /// Field order matches the Win32 RECT, so GetLParam and StructureToPtr map it directly.
            /// </summary>
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        /// <summary>
        /// Base of the Win32 tab control messages; TCM_ADJUSTRECT is 0x1328.
        /// </summary>
        private const int TCM_FIRST = 0x1300;              
        private const int TCM_ADJUSTRECT = (TCM_FIRST + 40);
        protected override void WndProc(ref Message m)
        {
            // Outside design mode, the rectangle in lParam is shrunk by 20 pixels on the tab side
            // instead of being passed to base.WndProc; with Bottom alignment, a Bottom of 300
            // becomes 280.
            if (m.Msg == TCM_ADJUSTRECT && !this.DesignMode)
            {
                RECT rc = (RECT)m.GetLParam(typeof(RECT));
                //Left 用于调整tabpage的上下左右四个位置。
                if (Alignment == TabAlignment.Top)
                    rc.Top += 20;
                else
                    rc.Bottom -= 20;               
                // Writes the changed rectangle back into the message's buffer.
                Marshal.StructureToPtr(rc, m.LParam, true);
                
            }
            else base.WndProc(ref m);
            return;  
        }
        //禁止Ctrl+Tab
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl+Tab returns before base.OnKeyDown, so this handler never passes that key
            // combination on.
            if (e.Control && e.KeyCode == Keys.Tab)
                return;
            base.OnKeyDown(e);
        }
        #endregion
    }
}
