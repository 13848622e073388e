/*
 * Hosts one docked content control under a 20-pixel painted title bar and lets the user hide it,
 * close it, or drag it to a new place. A mouse down arms a drag. A mouse move inside the title
 * strip lifts the control, or its whole DockTabControl, out of the layout into a borderless
 * floating form, shows the drop sensors held as statics on DockContainer, and moves the floating
 * form with the cursor. A mouse up reads which sensor is under the cursor and puts the unit back
 * into DockContainer.mainControl in one of three ways: docked to an edge with a splitter, merged
 * into tabs, or placed as one half of a new SplitContainer around the target. The handlers share
 * moveForm, local, tempForm and the static defaultForm. Every removal walks up the enclosing
 * SplitContainers so that panels whose child is hidden are collapsed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Quaneno.NorriTec.Commands.Menu;

namespace Quaneno.NorriTec.Gui.DockWindow
{
    /// <summary>
    /// Finds its place in the layout by walking Parent chains of fixed depth and comparing type
    /// names. A parent of mainControl means it is docked at the top level, a SplitterPanel means it
    /// is one half of a SplitContainer, a TabPage means it is a tab inside a DockTabControl, and a
    /// Form means it is floating. If controls are nested any other way, the casts below will fail.
    /// </summary>
    public class DockControl : UserControl
    {
        /// <summary>
        /// Static, so all instances share one value, and each constructor overwrites it with the
        /// form it receives. It becomes the owner of floating forms and is used to test whether the
        /// cursor is inside the main window.
        /// </summary>
        public static Form defaultForm=null;
        /// <summary>
        /// The content's ID is used directly as an index into DockContainer.DockContents. It also
        /// builds splitter names of the form "Splitter"+ID.
        /// </summary>
        public DockContent content;
        public DockTabControl tabControl;
        /// <summary>
        /// The three button rectangles are recomputed on every paint from the current Width.
        /// OnMouseClick hit-tests against whatever was painted last. Until the first paint they are
        /// empty, so no click matches them.
        /// </summary>
        private Rectangle closeRectangle;
        private Rectangle lockRectangle;
        private Rectangle downRectangle;
        /// <summary>
        /// Set on any mouse down and cleared at the end of OnMouseUp. OnMouseMove does nothing
        /// unless this is set.
        /// </summary>
        public bool moveForm = false;
        /// <summary>
        /// Non-null while this control is floating in its own borderless form. A check of Parent ==
        /// tempForm is how the painting and click code recognise the floating state.
        /// </summary>
        public Form tempForm = null;
        /// <summary>
        /// Size that OnVisibleChanged restores when the control is shown again. The lock and close
        /// handlers save the current size here before hiding.
        /// </summary>
        public Size DefaultSize { get; set; } = new Size( 200,200);
        /// <summary>
        /// Cursor offset inside the control at mouse down. The floating form is placed at the
        /// cursor minus this offset, so the grabbed point stays under the pointer while dragging.
        /// </summary>
        public Point local = new Point(0, 0);

        /// <summary>
        /// The content control becomes child 0, which OnSizeChanged and OnVisibleChanged rely on.
        /// The control's Name is set to the content ID as text.
        /// </summary>
        public DockControl( DockContent dockContent,Form form )
        {
            content = dockContent;
            defaultForm = form;
            // Bottom docking together with the height reduced by 20 in OnSizeChanged leaves the
            // top 20 pixels free for the painted title bar.
            content.Control.Dock = DockStyle.Bottom;
            this.Controls.Add( content.Control);
            this.Name = content.ID.ToString();
        }
        protected override void OnSizeChanged( EventArgs e)
        {
            if (this.Controls.Count > 0)
            {
                // Example: at a size of 200x200 the content becomes 200x180 and, docked at the
                // bottom, starts at y = 20, just under the title strip.
                Controls[0].Size = new Size(this.Width, this.Height - 20);
            }
            // Repainting here keeps the right-aligned button rectangles in step with the new
            // width.
            Refresh();
            base.OnSizeChanged(e);
        }
        protected override void OnVisibleChanged( EventArgs e)
        {
            if (this.Visible)
            {
                // Showing restores the saved size. It also re-adds the content control if the
                // control collection was emptied while hidden.
                Size = DefaultSize;
                if (this.Controls.Count == 0)
                {
                    this.Controls.Add(content.Control);
                }
            }
            else
            {
                // A hidden control is shrunk to 0x0 so it takes no room in a docked layout. This
                // is why callers save DefaultSize before setting Visible to false.
                Size = new Size(0, 0);
            }
            base.OnVisibleChanged(e);
        }
        protected override void OnPaint( PaintEventArgs e )
        {
            LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 20), new Point(Width, 0), Color.FromArgb(50, 109, 202), Color.White);
            // The 20-pixel strip painted here is the same band that OnSizeChanged keeps free and
            // that OnMouseMove treats as the drag handle (e.Y < 20).
            e.Graphics.FillRectangle(new SolidBrush(Color.RoyalBlue), 0, 0, Width, 20);
            e.Graphics.DrawString(content.Text, Font, Brushes.White, 2, 4);
            // Button slots are 16x16 and placed 18, 36 and 54 pixels in from the right edge.
            // Example: at Width 200, close starts at x = 182, lock at x = 164 and down at x = 146.
            closeRectangle = new Rectangle(Width - 18, 2, 16, 16);
            lockRectangle = new Rectangle(Width - 36, 2, 16, 16);
            downRectangle = new Rectangle(Width - 54, 2, 16, 16);
            // A floating control, or a tab of a tab group whose DockTabControl sits directly in a
            // Form, shows only the close image. Docked controls show all three.
            if (this.Parent == tempForm)
            {
                // A Bitmap and resource stream are opened on every paint and disposed after drawing.
                DrawResourceImage(e.Graphics, "Quaneno.QPlayer.Resources.TestPhoto.close.png", closeRectangle);
            }
            else if (this.Parent.GetType().Name == "TabPage" && this.Parent.Parent.Parent.GetType().Name == "Form")
            {
                DrawResourceImage(e.Graphics, "Quaneno.QPlayer.Resources.TestPhoto.close.png", closeRectangle);
            }
            else
            {
                // Docked case: the down, lock and close images are drawn right to left at their
                // three slots.
                DrawResourceImage(e.Graphics, "Quaneno.QPlayer.Resources.TestPhoto.down.png", downRectangle);
                DrawResourceImage(e.Graphics, "Quaneno.QPlayer.Resources.TestPhoto.locked.png", lockRectangle);
                DrawResourceImage(e.Graphics, "Quaneno.QPlayer.Resources.TestPhoto.close.png", closeRectangle);
            }
        }
        /// <summary>
        /// Reads the named manifest resource from the assembly that defines MenuSubItemFactory and
        /// decodes it as a bitmap. It draws the bitmap scaled into rect and disposes both the
        /// stream and the bitmap when done. The resource must be embedded in that assembly.
        /// </summary>
        internal static void DrawResourceImage(Graphics g, string resourceName, Rectangle rect)
        {
            using (System.IO.Stream stream = typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream(resourceName))
            using (Bitmap bitmap = new Bitmap(stream))
            {
                g.DrawImage(bitmap, rect);
            }
        }
        /// <summary>
        /// Background erasing is skipped. The title strip is filled in OnPaint and the rest of the
        /// area is covered by the content control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
         
        }
        /// <summary>
        /// A click on lock marks the content as not Displayed, and a click on close marks it not
        /// Available; both then hide it and tidy the layout around it. A click on down is ignored.
        /// Both actions do nothing while floating or while the control is in a floating tab group.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {

            // A click inside the down slot falls straight through with no effect.
            if (!downRectangle.Contains(e.Location ))
            {
                if (lockRectangle.Contains(e.Location))
                {
                    // tabTag means the parent is a TabPage whose DockTabControl sits directly in a
                    // Form, which is the floating tab group case.
                    bool tabTag = false;
                    if (this.Parent.GetType().Name == "TabPage" && this.Parent.Parent.Parent.GetType().Name == "Form")
                    {
                        tabTag = true;
                    }
                    // Only docked controls can be hidden this way. Floating ones are skipped by
                    // this guard.
                    if (this.Parent != tempForm && !tabTag)
                    {
                        // The registry flag is set first. DefaultSize is then saved before Visible
                        // is set to false, because OnVisibleChanged shrinks the control to 0x0 and
                        // the saved size would otherwise be lost.
                        DockContainer.DockContents[content.ID].Displayed = false;
                         DefaultSize = this.Size;
                        Visible = false;
                        // Directly in mainControl: the splitter paired with this control, found by
                        // the name "Splitter"+ID, is hidden as well.
                        if (this.Parent == DockContainer.mainControl)
                        {
                            DockContainer.mainControl.Controls["Splitter" + content.ID].Visible = false;
                        }                         
                        else if (this.Parent.Parent.Parent == DockContainer.mainControl && this.Parent.GetType().Name == "TabPage")
                        {
                            // In a tab control docked in mainControl, the lock hides the whole
                            // group. It hides the group's splitter (named after the tab control),
                            // the tab control itself, and every tab's content.
                            if (DockContainer.mainControl.Controls.ContainsKey("Splitter" + this.Parent.Parent.Name))
                            {
                                DockContainer.mainControl.Controls["Splitter" + this.Parent.Parent.Name].Visible = false;
                            }
                            this.Parent.Parent.Visible = false ;
                        
                                for (int i = 0; i < ((DockTabControl)this.Parent.Parent).TabPages.Count; i++)
                                 {
                                   // Each tab page's child 0 is expected to be a DockControl. Its
                                   // content ID gives the registry entry to update.
                                   DockContainer.DockContents[((DockControl)((DockTabControl)this.Parent.Parent).TabPages[i].Controls[0]).content.ID].Displayed = false;
                                   DockContainer.DockContents[((DockControl)((DockTabControl)this.Parent.Parent).TabPages[i].Controls[0]).content.ID].DockControl.Visible = false;
                                 }
                        }
                        else if (this.Parent != DockContainer.mainControl)
                        {
                            // This branch handles a control nested inside SplitContainers. It
                            // finds the immediate SplitContainer, then fixes visibility and
                            // collapse state from there up to mainControl.
                            SplitContainer sp = null;
                            if (this.Parent.GetType().Name == "TabPage")
                            {
                                // Path for a tab: TabPage, then DockTabControl, then
                                // SplitterPanel, then SplitContainer. The whole tab group is
                                // hidden here as in the top-level tab case.
                                sp = (SplitContainer)DockContainer.DockContents[content.ID].DockControl.Parent.Parent.Parent.Parent;
                                this.Parent.Parent.Visible = false;
                                for (int i = 0; i < ((DockTabControl)this.Parent.Parent).TabPages.Count; i++)
                                {
                                    DockContainer.DockContents[((DockControl)((DockTabControl)this.Parent.Parent).TabPages[i].Controls[0]).content.ID].Displayed = false;
                                    DockContainer.DockContents[((DockControl)((DockTabControl)this.Parent.Parent).TabPages[i].Controls[0]).content.ID].DockControl.Visible = false;
                                }
                            }
                            else
                            {
                                // Path for a plain control: SplitterPanel, then SplitContainer.
                                sp = (SplitContainer)DockContainer.DockContents[content.ID].DockControl.Parent.Parent;
                            }
                            // At each level, the state of child 0 in each panel decides the
                            // outcome. Both hidden hides the container, one hidden collapses that
                            // panel, and both visible expands both. sp.Parent.Parent steps from a
                            // SplitterPanel to the enclosing SplitContainer. The loop stops at the
                            // container whose parent is mainControl.
                            while (sp.Parent != DockContainer.mainControl)
                            {
                                // Each panel must hold at least one control, because child 0 is
                                // read unguarded. Example: if the inner Panel1 child was just
                                // hidden and Panel2 is visible, Panel1 collapses and the container
                                // stays visible, so the next level up sees a visible child.
                                if (!sp.Panel1.Controls[0].Visible && !sp.Panel2.Controls[0].Visible)
                                { sp.Visible = false; }
                                else if (!sp.Panel1.Controls[0].Visible)
                                {
                                    sp.Panel1Collapsed = true;
                                    sp.Visible = true;
                                }
                                else if (!sp.Panel2.Controls[0].Visible)
                                {
                                    sp.Panel2Collapsed = true;
                                    sp.Visible = true;
                                }
                                else
                                {
                                    sp.Panel1Collapsed = false;
                                    sp.Panel2Collapsed = false;
                                    sp.Visible = true;
                                }
                                sp = (SplitContainer)sp.Parent.Parent;
                            }
                            // The outermost container, the one sitting directly in mainControl, is
                            // excluded by the loop condition, so it gets the same check here.
                            if (!sp.Panel1.Controls[0].Visible && !sp.Panel2.Controls[0].Visible)
                            { sp.Visible = false; }
                            else if (!sp.Panel1.Controls[0].Visible)
                            {
                                sp.Panel1Collapsed = true;
                                sp.Visible = true;
                            }
                            else if (!sp.Panel2.Controls[0].Visible)
                            {
                                sp.Panel2Collapsed = true;
                                sp.Visible = true;
                            }
                            else
                            {
                                sp.Panel1Collapsed = false;
                                sp.Panel2Collapsed = false;
                                sp.Visible = true;
                            }
                        }
                        // The four edge tag controls are repainted so they reflect the changed
                        // content state.
                        DockContainer.tagTop.Refresh();
                        DockContainer.tagBotton.Refresh();
                        DockContainer.tagLeft.Refresh();
                        DockContainer.tagRight.Refresh();
                        // Returning here keeps the lock branch from falling through into the close
                        // test.
                        return;
                    }
                }
                else if (closeRectangle.Contains(e.Location))
                {
                    // Close uses the same floating guard as lock.
                    bool tabTag = false;
                    if (this.Parent.GetType().Name == "TabPage" && this.Parent.Parent.Parent.GetType().Name == "Form")
                    {
                        tabTag = true;
                    }
                    if (this.Parent != tempForm && !tabTag)
                    {
                        // Close clears Availability, where lock clears Displayed. The size is
                        // saved before hiding for the same reason as above.
                        DockContainer.DockContents[content.ID].Availability = false;
                        DefaultSize = this.Size;
                        this.Visible = false;
                        if (this.Parent == DockContainer.mainControl)
                        { 
                            DockContainer.mainControl.Controls["Splitter" + content.ID].Visible = false;
                        }
                        else if (this.Parent.Parent.Parent == DockContainer.mainControl && this.Parent.GetType().Name == "TabPage")
                        {
                         // In a tab control docked in mainControl, only this tab is passed to
                         // DockTabControl.HideControl, by its page index. The rest of the group
                         // stays in place.
                         int index=((DockTabControl)this.Parent.Parent).TabPages.IndexOf((TabPage)this.Parent);
                         ((DockTabControl)this.Parent.Parent).HideControl(index);
                        }
                        else if (this.Parent != DockContainer.mainControl)
                        {
                            SplitContainer sp = null;
                            if (this.Parent.GetType().Name == "TabPage")
                            {
                                // A tab nested in a SplitContainer is likewise passed to
                                // HideControl. The method then returns at once, so the
                                // split-container walk and the tag refresh below are skipped for
                                // this case.
                                int index = ((DockTabControl)this.Parent.Parent).TabPages.IndexOf((TabPage)this.Parent);
                                ((DockTabControl)this.Parent.Parent).HideControl(index);
                                return;
                            }
                            else
                            {
                                sp = (SplitContainer)DockContainer.DockContents[content.ID].DockControl.Parent.Parent;
                            }
                            // Same upward walk as in the lock branch. It starts from the
                            // SplitContainer that holds this control directly.
                            while (sp.Parent != DockContainer.mainControl)
                            {
                                if (!sp.Panel1.Controls[0].Visible && !sp.Panel2.Controls[0].Visible)
                                { sp.Visible = false; }
                                else if (!sp.Panel1.Controls[0].Visible)
                                {
                                    sp.Panel1Collapsed = true;
                                    sp.Visible = true;
                                }
                                else if (!sp.Panel2.Controls[0].Visible)
                                {
                                    sp.Panel2Collapsed = true;
                                    sp.Visible = true;
                                }
                                else
                                {
                                    sp.Panel1Collapsed = false;
                                    sp.Panel2Collapsed = false;
                                    sp.Visible = true;
                                }
                                sp = (SplitContainer)sp.Parent.Parent;
                            }
                            if (!sp.Panel1.Controls[0].Visible && !sp.Panel2.Controls[0].Visible)
                            { sp.Visible = false; }
                            else if (!sp.Panel1.Controls[0].Visible)
                            {
                                sp.Panel1Collapsed = true;
                                sp.Visible = true;
                            }
                            else if (!sp.Panel2.Controls[0].Visible)
                            {
                                sp.Panel2Collapsed  = true;
                                sp.Visible = true;
                            }
                            else
                            {
                                sp.Panel1Collapsed = false;
                                sp.Panel2Collapsed = false;
                                sp.Visible = true;
                            }
                        }
                        // Tag controls are refreshed only on the paths that reach this point, not
                        // after the early return above.
                        DockContainer.tagTop.Refresh();
                        DockContainer.tagBotton.Refresh();
                        DockContainer.tagLeft.Refresh();
                        DockContainer.tagRight.Refresh();
                    }
                }
            }

        }
        /// <summary>
        /// Any mouse button arms the drag. The grab point in control coordinates is kept for
        /// positioning the floating form.
        /// </summary>
        protected override void OnMouseDown( MouseEventArgs e)
        {
             moveForm = true;
             local.X = e.X;
             local.Y = e.Y;
        }
        /// <summary>
        /// Drop handling runs in two phases. First, if the cursor is over a main-window edge
        /// sensor, the dragged unit is docked to that edge. Second, if the cursor is over another
        /// content's control, the local sensor under the cursor decides between merging into tabs
        /// and splitting next to that control. In every case all sensors are hidden and moveForm is
        /// cleared at the end.
        /// </summary>
        protected override void OnMouseUp( MouseEventArgs e)
        {
          bool tabTag=false;  
          // Unlike the other tabTag checks, this one also guards against a null Parent.Parent
          // before reading its parent.
          if (this.Parent.GetType().Name == "TabPage" && this.Parent.Parent!=null && this.Parent.Parent.Parent.GetType().Name == "Form")
          {
              tabTag = true;
          }
          // Because && binds tighter than |, this reads as tempForm != null | (tabTag &&
          // moveForm).
          if (tempForm != null | tabTag && moveForm)
          {
              // Edge docking is only considered when the cursor is inside the main form's client
              // area.
              if (defaultForm.ClientRectangle.Contains(defaultForm.PointToClient(MousePosition)))
              {
                  DockStyle ds = DockStyle.None;
                  // The sensors are tested in the order top, bottom, left, right, and the first
                  // one under the cursor wins. None of them gives DockStyle.None and skips edge
                  // docking.
                  if (DockContainer.topSensor.ClientRectangle.Contains(DockContainer.topSensor.PointToClient(Control.MousePosition)))
                  {
                      ds = DockStyle.Top;
                  }
                  else if (DockContainer.bottomSensor.ClientRectangle.Contains(DockContainer.bottomSensor.PointToClient(Control.MousePosition)))
                  {
                      ds = DockStyle.Bottom;
                  }
                  else if (DockContainer.leftSensor.ClientRectangle.Contains(DockContainer.leftSensor.PointToClient(Control.MousePosition)))
                  {
                      ds = DockStyle.Left;
                  }
                  else if (DockContainer.rightSensor.ClientRectangle.Contains(DockContainer.rightSensor.PointToClient(Control.MousePosition)))
                  {
                      ds = DockStyle.Right;
                  }
                  else
                  {
                      ds = DockStyle.None;
                  }
                  if (ds != DockStyle.None)
                  {
                      // A new splitter is docked to the chosen edge. Its name, "Splitter" plus the
                      // unit's name, is how the hide and tear-off code finds it later.
                      DockSplitter ps = new DockSplitter();                    
                      ps.Dock = ds;
                     if (tabTag)
                      {
                          // Floating tab group: the DockTabControl itself moves into mainControl
                          // at 200x200. Every tab page's content and every ElementList entry
                          // (indexed by its ID) records the new edge as its InitialDock.
                          ps.Name = "Splitter"+this.Parent.Parent.Name;                    
                          this.Parent.Parent.Dock = ds;
                          this.Parent.Parent.Size = new Size(200, 200);
                          // The splitter is added before the panel. WinForms docks children in
                          // reverse z-order, so the panel takes the outer edge and the splitter
                          // sits just inside it.
                          DockContainer.mainControl.Controls.Add(ps);
                          for (int i=0;i<((DockTabControl)this.Parent.Parent).TabPages.Count;i++)
                          {
                          int index=((DockControl)((DockTabControl)this.Parent.Parent).TabPages[i].Controls[0]).content.ID;
                          DockContainer.DockContents[index].InitialDock = ds;
                          }
                          for (int i = 0; i < ((DockTabControl)this.Parent.Parent).ElementList.Count; i++)
                          {
                              int index = ((DockTabControl)this.Parent.Parent).ElementList[i].ID;
                              DockContainer.DockContents[index].InitialDock = ds;
                          }
                          DockContainer.mainControl.Controls.Add(this.Parent.Parent);
                          // After the move, each tab's floating form is closed and its drag flag
                          // cleared, so no page keeps a stale floating state.
                          for (int i = 0; i < ((DockTabControl)this.Parent.Parent).TabPages.Count; i++)
                          {
                              if (((DockControl)((DockTabControl)this.Parent.Parent).TabPages[i].Controls[0]).tempForm!=null)
                              {
                              ((DockControl)((DockTabControl)this.Parent.Parent).TabPages[i].Controls[0]).tempForm.Close();
                              ((DockControl)((DockTabControl)this.Parent.Parent).TabPages[i].Controls[0]).tempForm = null;
                              }
                              ((DockControl)((DockTabControl)this.Parent.Parent).TabPages[i].Controls[0]).moveForm = false;
                          }
                      }
                      else
                      {
                          // Single floating control: tempForm's child 0 is this control. It is
                          // moved into mainControl on the chosen edge, resized to 200x200, and its
                          // empty floating form is closed.
                          ps.Name = "Splitter" + content.ID;
                          tempForm.Controls[0].Dock = ds;
                          DockContainer.mainControl.Controls.Add(ps);
                          DockContainer.mainControl.Controls.Add(tempForm.Controls[0]);
                          Size = new Size(200, 200);
                          DockContainer.DockContents[content.ID].InitialDock = ds;
                          tempForm.Close();
                          tempForm = null;
                      }
                  }
              }
          }
          // Second phase: look for the first other content whose control's client area contains
          // the cursor. The check i != content.ID assumes the list index equals the content ID.
          for (int i = 0; i < DockContainer.DockContents.Count; i++)
          {
              if ((tempForm != null | tabTag) && moveForm)
              {
                  if (DockContainer.DockContents[i].DockControl.ClientRectangle.Contains(DockContainer.DockContents[i].DockControl.PointToClient(Control.MousePosition)) && i != content.ID)
                  {
                      // When dragging a tab group, targets that are tabs of that same group are
                      // skipped.
                      if (tabTag)
                      {
                          bool tabTagFirst = false;
                          for (int k=0;k<((DockTabControl)this.Parent.Parent).TabPages.Count;k++)
                          {
                              if(((DockTabControl)this.Parent.Parent).TabPages[k].Controls[0]==DockContainer.DockContents[i].DockControl)
                              {
                              tabTagFirst=true;
                              }
                          }
                          if(tabTagFirst)
                          {
                          continue;
                          }
                      }
                      DockStyle ds1 = DockStyle.None;
                      // The local sensors are tested in the order top, bottom, left, right,
                      // center. Center maps to Fill, which means merge into tabs.
                      if (DockContainer.localTopSensor.ClientRectangle.Contains(DockContainer.localTopSensor.PointToClient(Control.MousePosition)))
                      {
                          ds1 = DockStyle.Top;
                      }
                      else if (DockContainer.localBottomSensor.ClientRectangle.Contains(DockContainer.localBottomSensor.PointToClient(Control.MousePosition)))
                      {
                          ds1 = DockStyle.Bottom;
                      }
                      else if (DockContainer.localLeftSensor.ClientRectangle.Contains(DockContainer.localLeftSensor.PointToClient(Control.MousePosition)))
                      {
                          ds1 = DockStyle.Left;
                      }
                      else if (DockContainer.localRightSensor.ClientRectangle.Contains(DockContainer.localRightSensor.PointToClient(Control.MousePosition)))
                      {
                          ds1 = DockStyle.Right;
                      }
                      else if (DockContainer.localCenterSensor.ClientRectangle.Contains(DockContainer.localCenterSensor.PointToClient(Control.MousePosition)))
                      {
                          ds1 = DockStyle.Fill;
                      }
                      else
                      {
                          ds1 = DockStyle.None;
                      }
                      // Fill merges the dragged unit and the target into one DockTabControl. There
                      // are four cases, depending on whether the target and the dragged unit are
                      // each already inside a TabPage.
                      if (ds1 == DockStyle.Fill)
                      {
                          // The target's InitialDock is captured before the rearranging. Below, it
                          // is copied to every tab of the merged group.
                          DockStyle tempds=DockContainer.DockContents[i].InitialDock ;
                          DockTabControl dtc=null;
                          // Target already tabbed, dragged control single: the floating control
                          // gets a new TabPage in the target's tab control, and its floating form
                          // is closed. dtc stays null in this case.
                          if (DockContainer.DockContents[i].DockControl.Parent.GetType().Name == "TabPage" && this.Parent.GetType().Name != "TabPage")                         
                          {
                              TabPage tp = new TabPage();
                              tp.Text = ((DockControl)tempForm.Controls[0]).content.Text;
                              tp.Controls.Add(tempForm.Controls[0]);
                              ((DockTabControl)DockContainer.DockContents[i].DockControl.Parent.Parent).TabPages.Add(tp);
                              tempForm.Close();
                              tempForm = null;
                          }
                          else if (DockContainer.DockContents[i].DockControl.Parent.GetType().Name != "TabPage" && this.Parent.GetType().Name != "TabPage")
                          {
                              // Neither side tabbed: a new bottom-aligned DockTabControl, named
                              // with the target's ID, takes the target's place.
                              DockTabControl tabControl = new DockTabControl();
                              tabControl.Alignment = TabAlignment.Bottom ;
                              tabControl.Name = DockContainer.DockContents[i].ID.ToString();
                              if (DockContainer.DockContents[i].DockControl.Parent == DockContainer.mainControl)
                              {
                              // At top level the tab control takes the target's z-order index,
                              // dock and size, so the docking layout keeps its shape.
                              int childIndex=DockContainer.mainControl.Controls.GetChildIndex(DockContainer.DockContents[i].DockControl);
              
                                  DockContainer.mainControl.Controls.Add(tabControl);
                                  tabControl.Dock = DockContainer.DockContents[i].DockControl.Dock;
                                  tabControl.Size = DockContainer.DockContents[i].DockControl.Size;
                                  tabControl.Name = DockContainer.DockContents[i].ID.ToString();
                                  DockContainer.DockContents[i].DockControl.Parent = null;
                                  tempForm.Controls[0].Dock = DockStyle.Fill;
                                  DockContainer.DockContents[i].DockControl.Dock = DockStyle.Fill;
                                  DockContainer.mainControl.Controls.SetChildIndex(tabControl, childIndex);
                                  // The target's splitter is renamed to the tab control's name so
                                  // that lookups by "Splitter" plus the parent's name still find
                                  // it.
                                  if (DockContainer.mainControl.Controls.ContainsKey("Splitter" + DockContainer.DockContents[i].ID.ToString()))
                                  {
                                      DockContainer.mainControl.Controls["Splitter" + DockContainer.DockContents[i].ID.ToString()].Name = "Splitter" + tabControl.Name;
                                  }
                              }
                              else
                              {
                                  // Nested target: the new tab control fills the panel the target
                                  // occupied, and the target is detached from it.
                                  tabControl.Dock = DockStyle.Fill;
                                  tabControl.Parent = DockContainer.DockContents[i].DockControl.Parent;
                                  DockContainer.DockContents[i].DockControl.Parent = null;
                              }
                              // The dragged control becomes the first tab and the target the
                              // second.
                              TabPage tempt1 = new TabPage();
                              tempt1.Text = ((DockControl)tempForm.Controls[0]).content.Text;
                              tempt1.Controls.Add(this);
                              tabControl.TabPages.Add(tempt1);
                              TabPage tempt = new TabPage();
                              tempt.Text = DockContainer.DockContents[i].Text;
                              tempt.Controls.Add(DockContainer.DockContents[i].DockControl);
                              tabControl.TabPages.Add(tempt);
                              tempForm.Close();
                              tempForm = null;
                              dtc = tabControl;
                          }
                          else if (DockContainer.DockContents[i].DockControl.Parent.GetType().Name != "TabPage" && this.Parent.GetType().Name == "TabPage")
                          {
                              // Dragged group onto a standalone target: the dragged DockTabControl
                              // itself takes the target's place. The target is inserted as tab 0.
                              DockTabControl tabControl = (DockTabControl)this.Parent.Parent;
                              if (DockContainer.DockContents[i].DockControl.Parent == DockContainer.mainControl)
                              {
                              int childIndex=DockContainer.mainControl.Controls.GetChildIndex(DockContainer.DockContents[i].DockControl);
                              
                                  DockContainer.mainControl.Controls.Add(tabControl);
                                  tabControl.Dock = DockContainer.DockContents[i].DockControl.Dock;
                                  tabControl.Size = DockContainer.DockContents[i].DockControl.Size;
                                  tabControl.Name = DockContainer.DockContents[i].ID.ToString();
                                  DockContainer.DockContents[i].DockControl.Parent = null;
                                  DockContainer.DockContents[i].DockControl.Dock = DockStyle.Fill;
                                  DockContainer.mainControl.Controls.SetChildIndex(tabControl, childIndex);
                                  if (DockContainer.mainControl.Controls.ContainsKey("Splitter" + DockContainer.DockContents[i].ID.ToString()))
                                  {
                                      DockContainer.mainControl.Controls["Splitter" + DockContainer.DockContents[i].ID.ToString()].Name = "Splitter" + tabControl.Name;
                                  }
                              }
                              else
                              {
                                  tabControl.Name = DockContainer.DockContents[i].ID.ToString();
                                  tabControl.Dock = DockStyle.Fill;
                                  tabControl.Parent = DockContainer.DockContents[i].DockControl.Parent;
                                  DockContainer.DockContents[i].DockControl.Parent = null;
                              }
                              TabPage tempt = new TabPage();
                              tempt.Text = DockContainer.DockContents[i].DockControl.content.Text;
                              tempt.Controls.Add(DockContainer.DockContents[i].DockControl);
                              tabControl.TabPages.Insert(0, tempt);
                              // Each tab's floating form is closed and its drag flag cleared now
                              // that the whole group is docked.
                              for (int l = 0; l < tabControl.TabPages.Count ; l++)
                              {
                                  if (((DockControl)tabControl.TabPages[l].Controls[0]).tempForm !=null)
                                  {
                                  ((DockControl)tabControl.TabPages[l].Controls[0]).tempForm.Close();
                                  ((DockControl)tabControl.TabPages[l].Controls[0]).tempForm = null;
                                  }
                                  ((DockControl)tabControl.TabPages[l].Controls[0]).moveForm = false;
                              }
                              dtc = tabControl;
                          }
                          else
                          {
                              // Both tabbed: pages are moved one at a time from the dragged group
                              // into the target's tab control. Each Add takes the page out of the
                              // source collection, so index 0 is read every time and the count is
                              // captured first. Example: with 3 pages, three iterations each move
                              // TabPages[0].
                              DockTabControl tabControl = (DockTabControl)this.Parent.Parent;
                              int count = tabControl.TabPages.Count;
                              for (int k = 0; k < count; k++)
                              {
                                  ((DockTabControl)DockContainer.DockContents[i].DockControl.Parent.Parent).TabPages.Add(tabControl.TabPages[0]);
                              }
                               // Re-read after the move: this control's page now lives in the
                               // target's tab control. The cleanup loop and dtc therefore refer to
                               // the merged group.
                               tabControl = (DockTabControl)this.Parent.Parent;
                              for (int l = 0; l < tabControl.TabPages.Count; l++)
                              {
                                  if (((DockControl)tabControl.TabPages[l].Controls[0]).tempForm != null)
                                  {
                                      ((DockControl)tabControl.TabPages[l].Controls[0]).tempForm.Close();
                                      ((DockControl)tabControl.TabPages[l].Controls[0]).tempForm = null;
                                  }
                                  ((DockControl)tabControl.TabPages[l].Controls[0]).moveForm = false;
                              }
                              dtc = tabControl;
                          }
                          // In every case this control now sits in a TabPage of the merged tab
                          // control. Each of its tabs takes the target's former InitialDock.
                          for (int l = 0; l < ((DockTabControl)this.Parent.Parent).TabPages.Count; l++)
                          {
                              int index = ((DockControl)((DockTabControl)this.Parent.Parent).TabPages[l].Controls[0]).content.ID;
                              DockContainer.DockContents[index].InitialDock =tempds;
                          }
                          // Merging into the content whose control is named "Center" puts the tabs
                          // on top and fills each page's content control. That content then covers
                          // the whole DockControl, including the painted title strip. The case
                          // above where dtc stays null is skipped.
                          if (DockContainer.DockContents[i].DockControl.Name == "Center" && dtc != null)
                          {
                              dtc.Alignment = TabAlignment.Top;
                              for (int k = 0; k < dtc.TabPages.Count; k++)
                              {     
                                  dtc.TabPages[k].Controls[0].Controls[0].Dock = DockStyle.Fill;
                              }
                          }
                      }           
                      // None leaves the floating form where it is, and Fill has already been
                      // handled above. Either way the search ends.
                      if (ds1 == DockStyle.None || ds1 == DockStyle.Fill)
                      {
                          break;
                      }
                      // c1 is the target's outermost unit, either its DockTabControl or its
                      // DockControl. control is the dragged unit that will share a new
                      // SplitContainer with c1.
                      Control c1 = null;
                      Control control = null;
                      if(DockContainer.DockContents[i].DockControl.Parent.GetType().Name=="TabPage")
                      {
                        c1 = DockContainer.DockContents[i].DockControl.Parent.Parent;
                      }
                      else
                      {
                        c1=DockContainer.DockContents[i].DockControl;
                      }
                            if (!tabTag)
                            {
                                // If the target is the center (Fill), the dragged control records
                                // the chosen side. Otherwise it inherits the target's side.
                                // Example: dropping on the top sensor of a target docked Left
                                // records Left.
                                if (DockContainer.DockContents[i].InitialDock == DockStyle.Fill) {
                                    content.InitialDock = ds1;
                                }else {
                                    content.InitialDock = DockContainer.DockContents[i].InitialDock;
                                }
                                control = this;
                            }
                           else{ 
                                // Same rule applied to every tab page's content and every
                                // ElementList entry of the dragged group.
                                if (DockContainer.DockContents[i].InitialDock != DockStyle.Fill)  {
                                for (int l = 0; l < ((DockTabControl)this.Parent.Parent).TabPages.Count; l++)
                                {
                                    ((DockControl)((DockTabControl)this.Parent.Parent).TabPages[l].Controls[0]).content.InitialDock = DockContainer.DockContents[i].InitialDock;
                                }
                                for (int l = 0; l < ((DockTabControl)this.Parent.Parent).ElementList.Count; l++)
                                {
                                    int index = ((DockTabControl)this.Parent.Parent).ElementList[l].ID;
                                    DockContainer.DockContents[index].InitialDock = DockContainer.DockContents[i].InitialDock;
                                }
                                }else{
                                for (int l = 0; l < ((DockTabControl)this.Parent.Parent).TabPages.Count; l++)
                                {
                                    ((DockControl)((DockTabControl)this.Parent.Parent).TabPages[l].Controls[0]).content.InitialDock = ds1;
                                }
                                for (int l = 0; l < ((DockTabControl)this.Parent.Parent).ElementList.Count; l++)
                                {
                                    int index = ((DockTabControl)this.Parent.Parent).ElementList[l].ID;
                                    DockContainer.DockContents[index].InitialDock = ds1;
                                }
                                }
                                control = (DockTabControl)this.Parent.Parent;
                           }
                          
                          // Zero minimum sizes let either pane shrink fully, which the collapse
                          // logic and the half-way split below rely on.
                          SplitContainer sp = new SplitContainer();
                          sp.Panel1MinSize = 0;
                          sp.Panel2MinSize = 0;
                          // At top level the SplitContainer takes c1's z-order, dock, size and
                          // name. The copied name keeps the "Splitter" plus name lookup working.
                          if (c1.Parent == DockContainer.mainControl)
                          {
                              int childIndex =DockContainer.mainControl.Controls.GetChildIndex(c1);
                              DockContainer.mainControl.Controls.Add(sp);
                              sp.Dock = c1.Dock;
                              sp.Size = c1.Size; 
                              sp.Name = c1.Name;
                              c1.Parent = null;
                              control.Dock = DockStyle.Fill;
                              c1.Dock = DockStyle.Fill;
                              DockContainer.mainControl.Controls.SetChildIndex(sp, childIndex);
                          }
                          else
                          {
                              // Nested: the SplitContainer fills the panel c1 occupied.
                              sp.Dock = DockStyle.Fill;
                              sp.Parent = c1.Parent;
                              c1.Parent = null;
                          }

                          // Top and Left put the dragged unit in Panel1; Bottom and Right put it
                          // in Panel2. Top and Bottom stack the panes horizontally, while Left and
                          // Right keep the default side-by-side orientation. The splitter starts
                          // half way, for example at 200 in a container 400 pixels high.
                          switch (ds1)
                          {
                              case DockStyle.Top: sp.Panel1.Controls.Add(control);
                                  sp.Panel2.Controls.Add(c1);
                                  sp.Orientation = Orientation.Horizontal;
                                  sp.SplitterDistance = sp.Height /2;
                                  break;
                              case DockStyle.Bottom: sp.Panel2.Controls.Add(control);
                                  sp.Panel1.Controls.Add(c1);
                                  sp.Orientation = Orientation.Horizontal;
                                  sp.SplitterDistance = sp.Height /2;
                                  break;
                              case DockStyle.Left: sp.Panel1.Controls.Add(control);
                                  sp.Panel2.Controls.Add(c1);
                                  sp.SplitterDistance = sp.Width/2;
                                  break;
                              case DockStyle.Right: sp.Panel2.Controls.Add(control);
                                  sp.Panel1.Controls.Add(c1);
                                  sp.SplitterDistance = sp.Width/2; 
                                  break;
                          }
                          // A docked tab group clears every tab's floating form and drag flag. A
                          // single control closes its own floating form.
                          if (tabTag)
                          {
                          DockTabControl dtc=(DockTabControl)control;
                          for (int k = 0; k < dtc.TabPages.Count; k++)
                          {
                              if (((DockControl)dtc.TabPages[k].Controls[0]).tempForm != null)
                              {
                                  ((DockControl)dtc.TabPages[k].Controls[0]).tempForm.Close();
                                  ((DockControl)dtc.TabPages[k].Controls[0]).tempForm = null;
                              }
                              ((DockControl)dtc.TabPages[k].Controls[0]).moveForm = false;
                          }
                          }else{
                          tempForm.Close();
                          tempForm = null;
                          }
                          // Only the first matching target is used.
                          break;
                  }
              }
          }          
          // All edge and local sensors are hidden whether or not a drop happened.
          DockContainer.topSensor.Visible = false;
          DockContainer.bottomSensor.Visible = false;
          DockContainer.leftSensor.Visible = false;
          DockContainer.rightSensor.Visible = false;
          DockContainer.localTopSensor.Visible = false;
          DockContainer.localBottomSensor.Visible = false;
          DockContainer.localLeftSensor.Visible = false;
          DockContainer.localRightSensor.Visible = false;
          DockContainer.localCenterSensor.Visible = false; 
          moveForm = false;
        }
        /// <summary>
        /// Runs only while a drag is armed. It tears the unit off on the first qualifying move,
        /// updates which sensors are visible and where they sit, dims the floating form over a
        /// sensor, and moves it with the cursor.
        /// </summary>
        protected override void OnMouseMove( MouseEventArgs e)
        {
            if (moveForm)
            {
                bool tabTag = false;
                if (this.Parent.GetType().Name == "TabPage" && this.Parent.Parent.Parent.GetType().Name=="Form")
                {
                    tabTag = true;
                }
                // Tear-off needs the left button, the pointer inside the 20-pixel title strip, and
                // a unit that is neither floating already nor a floating tab group.
                if (e.Button == MouseButtons.Left && e.Y < 20 && this.Parent.GetType().Name != "Form" && tabTag==false)
                {
                    // t means the unit sits directly in mainControl. t1 means its enclosing
                    // SplitContainer sits directly in mainControl, and cIndex records that
                    // container's z-order index.
                    bool t = false;
                    bool t1 = false;
                    int cIndex = 0;
                    
                    SplitContainer sp = new SplitContainer();
                    if (this.Parent == DockContainer.mainControl || (this.Parent.Parent.Parent == DockContainer.mainControl && this.Parent.GetType().Name=="TabPage") )
                    {
                        t = true;
                    }
                    else if(this.Parent.GetType().Name=="SplitterPanel")
                    {
                        // For a nested control, sp is the SplitContainer that holds it. For a
                        // nested tab, it is the container four levels up.
                        sp = (SplitContainer)this.Parent.Parent;
                    }
                    else if (this.Parent.GetType().Name == "TabPage")
                    {
                        sp = (SplitContainer)this.Parent.Parent.Parent.Parent ;
                    }
                    if (this.Parent.Parent.Parent == DockContainer.mainControl && this.Parent.GetType().Name == "SplitterPanel")
                    {
                        t1 = true;
                        cIndex = DockContainer.mainControl.Controls.GetChildIndex(this.Parent.Parent);
                    }
                    else if (this.Parent.Parent.Parent.Parent.Parent == DockContainer.mainControl && this.Parent.GetType().Name == "TabPage")
                    {
                        t1 = true;
                        cIndex = DockContainer.mainControl.Controls.GetChildIndex(this.Parent.Parent.Parent.Parent);
                    }
                    // The floating form is borderless and hidden from the taskbar. Its owner is
                    // the main form, so it stays above that form.
                    tempForm = new Form();
                    tempForm.ShowInTaskbar = false;
                    tempForm.Owner = defaultForm;
                    tempForm.FormBorderStyle = FormBorderStyle.None;
                    Dock = DockStyle.Fill;
                    tempForm.Size = new Size(300, 500);
                    // The 300-pixel-wide form would not keep a far-right grab point under the
                    // cursor, so local.X is capped. Example: a grab at x = 350 becomes 270, and
                    // the form is placed 270 pixels left of the cursor.
                    if (local.X > 280)
                    {
                        local.X = 270;
                    }
                    // A tab drags its whole DockTabControl. A plain control drags just itself.
                    if (this.Parent.GetType().Name == "TabPage")
                    {
                        this.Parent.Parent.Dock = DockStyle.Fill;
                        tempForm.Controls.Add(this.Parent.Parent);
                    }
                    else
                    {
                        this.Dock = DockStyle.Fill;
                        tempForm.Controls.Add(this);
                    }
                    tempForm.Show();
                    // At top level, tearing off removes the paired splitter from mainControl.
                    if (t)
                    {
                        if (this.Parent.GetType().Name == "TabPage")
                        {
                            DockContainer.mainControl.Controls.Remove(DockContainer.mainControl.Controls["Splitter" + this.Parent.Parent.Name]);
                        }
                        else
                        {
                            DockContainer.mainControl.Controls.Remove(DockContainer.mainControl.Controls["Splitter" + content.ID]);
                        }
                    
                    }
                    else
                    {
                        // Nested: once the dragged unit has left its panel, the sibling in the
                        // other panel takes over the container's dock, size and slot.
                        SplitContainer sp1 = null;
                        if (sp.Panel1.Controls.Count > 0)
                        {
                            sp.Panel1.Controls[0].Dock = sp.Dock;
                            sp.Panel1.Controls[0].Size = sp.Size;
                            // If the container sat in mainControl, the sibling takes its z-order
                            // index and the container's splitter is renamed after the sibling.
                            if (t1)
                            {
                              Control ct=sp.Panel1.Controls[0];  
                            DockContainer.mainControl.Controls.Add(ct );
                            DockContainer.mainControl.Controls.SetChildIndex(ct, cIndex);
                              ct.Size = sp.Size;
                              if (DockContainer.mainControl.Controls.ContainsKey("Splitter" + sp.Name))
                              {
                              DockContainer.mainControl.Controls["Splitter" + sp.Name].Name = "Splitter" + ct.Name;
                              }
                            }
                            else
                            {
                                // Otherwise the sibling moves into the container's parent panel,
                                // and sp1 becomes the next SplitContainer up, for the visibility
                                // walk below.
                                Control ct = sp.Panel1.Controls[0];
                                ct.Parent = sp.Parent;
                                sp1 = (SplitContainer)ct.Parent.Parent;
                            }
                        }
                        else if (sp.Panel2.Controls.Count > 0)
                        {
                            sp.Panel2.Controls[0].Dock = sp.Dock;
                            sp.Panel2.Controls[0].Size = sp.Size;
                            if (t1)
                            {
                                Control ct = sp.Panel2.Controls[0];
                                DockContainer.mainControl.Controls.Add(ct);
                                DockContainer.mainControl.Controls.SetChildIndex(ct, cIndex);
                                ct.Size = sp.Size;
                                if (DockContainer.mainControl.Controls.ContainsKey("Splitter" + sp.Name))
                                {
                                    DockContainer.mainControl.Controls["Splitter" + sp.Name].Name = "Splitter" + ct.Name;
                                }
                            }
                            else
                            {
                                Control ct = sp.Panel2.Controls[0];
                                ct.Parent = sp.Parent;
                                sp1 = (SplitContainer)ct.Parent.Parent;
                            }
                        }
                        // The emptied SplitContainer is disposed once its child has been moved
                        // out.
                        sp.Dispose();
                        if (sp1 != null)
                        {
                            // Same upward collapse walk as in the click handler, starting from the
                            // container that now holds the promoted sibling.
                            while (sp1.Parent != DockContainer.mainControl)
                            {
                                if (!sp1.Panel1.Controls[0].Visible && !sp1.Panel2.Controls[0].Visible)
                                { sp1.Visible = false; }
                                else if (!sp1.Panel1.Controls[0].Visible)
                                {
                                    sp1.Panel1Collapsed = true;
                                    sp1.Visible = true;
                                }
                                else if (!sp1.Panel2.Controls[0].Visible)
                                {
                                    sp1.Panel2Collapsed = true;
                                    sp1.Visible = true;
                                }
                                else
                                {
                                    sp1.Panel1Collapsed = false;
                                    sp1.Panel2Collapsed = false;
                                    sp1.Visible = true;
                                }
                                sp1 = (SplitContainer)sp1.Parent.Parent;
                            }
                            if (!sp1.Panel1.Controls[0].Visible && !sp1.Panel2.Controls[0].Visible)
                            { sp1.Visible = false; }
                            else if (!sp1.Panel1.Controls[0].Visible)
                            {
                                sp1.Panel1Collapsed = true;
                                sp1.Visible = true;
                            }
                            else if (!sp1.Panel2.Controls[0].Visible)
                            {
                                sp1.Panel2Collapsed = true;
                                sp1.Visible = true;
                            }
                            else
                            {
                                sp1.Panel1Collapsed = false;
                                sp1.Panel2Collapsed = false;
                                sp1.Visible = true;
                            }
                        }
                    }
                }
                // Because && binds before |, this reads as (cursor inside the main form &&
                // floating single control) | tabTag.
                if (defaultForm.ClientRectangle.Contains(defaultForm.PointToClient(MousePosition)) && this.Parent.GetType().Name == "Form" | tabTag)
                {
                    DockContainer.topSensor.Visible = true;
                    DockContainer.bottomSensor.Visible = true;
                    DockContainer.leftSensor.Visible = true;
                    DockContainer.rightSensor.Visible = true;

                }
                else
                {
                    DockContainer.topSensor.Visible = false;
                    DockContainer.bottomSensor.Visible = false;
                    DockContainer.leftSensor.Visible = false;
                    DockContainer.rightSensor.Visible = false;
                }
                bool targetFound = false;
                // The local sensors go around the first other docked content under the cursor.
                // Floating controls and tabs of the dragged group are excluded.
                for (int i = 0; i < DockContainer.DockContents.Count; i++)
                {
                    if (DockContainer.DockContents[i].DockControl.ClientRectangle.Contains(DockContainer.DockContents[i].DockControl.PointToClient(Control.MousePosition)) && i != content.ID && DockContainer.DockContents[i].DockControl.Parent.GetType().Name != "Form")
                    {

                        if (tabTag)   
                        {
                            bool tabTagFirst = false;
                            for (int k=0;k<((DockTabControl)this.Parent.Parent).TabPages.Count;k++)
                            {
                                if(((DockTabControl)this.Parent.Parent).TabPages[k].Controls[0]==DockContainer.DockContents[i].DockControl)
                                {
                                tabTagFirst=true;
                                }
                            }
                            if(tabTagFirst)
                            {
                            continue;
                            }
                        }
                        
                        targetFound = true;
                          DockContainer.localTopSensor.Visible = true;
                          DockContainer.localBottomSensor.Visible = true;
                          DockContainer.localLeftSensor.Visible = true;
                          DockContainer.localRightSensor.Visible = true;
                          DockContainer.localCenterSensor.Visible = true;
                          int width = DockContainer.DockContents[i].DockControl.Width;
                          int height = DockContainer.DockContents[i].DockControl.Height;
                          Point mainAbsolutePos = DockContainer.DockContents[i].DockControl.PointToScreen(new Point(0, 0));
                          Point mianControlPos = DockContainer.mainControl.PointToClient(mainAbsolutePos);
                          // Sensors are laid out around the target's center in mainControl
                          // coordinates. Example: a target at (100,50) of size 200x100 has its
                          // center at (200,100). That puts the top sensor at (185,53), bottom at
                          // (185,115), left at (153,85), right at (215,85) and center at (188,88).
                          DockContainer.localTopSensor.Location = new Point(mianControlPos.X + width / 2 - 15, mianControlPos.Y + height / 2 - 47);
                          DockContainer.localBottomSensor.Location = new Point(mianControlPos.X + width / 2 - 15, mianControlPos.Y + height / 2 + 15);
                          DockContainer.localLeftSensor.Location = new Point(mianControlPos.X + width / 2 - 47, mianControlPos.Y + height / 2 - 15);
                          DockContainer.localRightSensor.Location = new Point(mianControlPos.X + width / 2 + 15, mianControlPos.Y + height / 2 - 15);
                          DockContainer.localCenterSensor.Location = new Point(mianControlPos.X + width / 2 - 12, mianControlPos.Y + height / 2 - 12);
                          break;
                    }                   
                }
                // With no target under the cursor, all local sensors are hidden.
                if (targetFound == false)
                {
                    DockContainer.localTopSensor.Visible = false;
                    DockContainer.localBottomSensor.Visible = false;
                    DockContainer.localLeftSensor.Visible = false;
                    DockContainer.localRightSensor.Visible = false;
                    DockContainer.localCenterSensor.Visible = false;
                }
                // While the cursor is over any edge or local sensor, the floating window is drawn
                // at half opacity. Otherwise it is fully opaque.
                if (DockContainer.topSensor.ClientRectangle.Contains(DockContainer.topSensor.PointToClient(Control.MousePosition)) || DockContainer.bottomSensor.ClientRectangle.Contains(DockContainer.bottomSensor.PointToClient(Control.MousePosition)) || DockContainer.leftSensor.ClientRectangle.Contains(DockContainer.leftSensor.PointToClient(Control.MousePosition)) || DockContainer.rightSensor.ClientRectangle.Contains(DockContainer.rightSensor.PointToClient(Control.MousePosition)) || DockContainer.localTopSensor.ClientRectangle.Contains(DockContainer.localTopSensor.PointToClient(Control.MousePosition)) || DockContainer.localBottomSensor.ClientRectangle.Contains(DockContainer.localBottomSensor.PointToClient(Control.MousePosition)) || DockContainer.localLeftSensor.ClientRectangle.Contains(DockContainer.localLeftSensor.PointToClient(Control.MousePosition)) || DockContainer.localCenterSensor.ClientRectangle.Contains(DockContainer.localCenterSensor.PointToClient(Control.MousePosition)) || DockContainer.localRightSensor.ClientRectangle.Contains( DockContainer.localRightSensor .PointToClient(Control.MousePosition)))
                {
                    if (tempForm != null | tabTag == true)
                    {
                        if (tabTag)
                        {
                            ((Form)this.Parent.Parent.Parent).Opacity = 0.5;
                        }
                        else{
                            tempForm.Opacity = 0.5;
                            }
                    }
                }
                else
                {
                    if (tempForm != null | tabTag == true)
                    {
                        if (tabTag)
                        {
                        ((Form)this.Parent.Parent.Parent).Opacity = 1;
                        }
                        else
                        {
                        tempForm.Opacity = 1;
                        }
                    }
                }
                if (tabTag)
                {
                   // The floating window follows the cursor, offset by the grab point recorded at
                   // mouse down.
                   this.Parent.Parent.Parent.Location = new Point(Cursor.Position.X - local.X, Cursor.Position.Y - local.Y);
                }else{
                    if (tempForm != null)
                   {
                       tempForm.Location = new Point(Cursor.Position.X - local.X, Cursor.Position.Y - local.Y);
                   }
                }
            }
         }     
    }
}
