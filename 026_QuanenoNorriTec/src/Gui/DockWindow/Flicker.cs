/*
 * Shows one docked content for a while as a pop-up panel over the dock area, and lets the user pin
 * it back into its docked layout or close it. TagControl calls SetFlicker when the mouse rests on
 * a tag. SetFlicker places the panel against the edge named by InitialDock and hosts the content's
 * control under a 20-pixel title bar. All instances share the static content and focusButton. The
 * panel counts as open while its size is non-zero: when the button loses focus, a one-second timer
 * shrinks the panel to 0×0 unless focus has come back.
 */
namespace Quaneno.NorriTec.Gui.DockWindow
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class Flicker : UserControl
    {
        /// <summary>
        /// Shared by every Flicker. Its Focused state picks the title bar fill in OnPaint and keeps
        /// the panel open in Timer_Tick, and TagControl finds it by the name FocusButton.
        /// </summary>
        public static Button focusButton = new Button();
        /// <summary>
        /// The content currently shown, shared by all instances. ID -1 means none, and the lock,
        /// close and timer paths reset it to a fresh DockContent with ID -1 after closing the
        /// panel.
        /// </summary>
        public static DockContent content = new DockContent();
        /// <summary>
        /// Hit areas of the title bar icons, rebuilt on every paint from the current width. Before
        /// the first paint they are empty, so no click hits them.
        /// </summary>
        private Rectangle closeRectangle;
        private Rectangle downRectangle;
        private Rectangle lockRectangle;
        /// <summary>
        /// Target bounds from SetFlicker or SetLocation. When InitialDock is not one of the four
        /// edges, the value from the last call is kept.
        /// </summary>
        private Rectangle rectangle = new Rectangle(0, 0, 0, 0);

        public Flicker()
        {
            base.Name = "Flicker";
            base.BringToFront();
            // Because content is static, constructing any Flicker also resets the shared entry to
            // "none".
            content.ID = -1;
            focusButton.Name = "FocusButton";
            // Places the button at (9999, 9999), far past any size SetFlicker or SetLocation gives
            // the panel, so it sits outside the visible area.
            focusButton.Location = new Point(0x270f, 0x270f);
            // Each Flicker adds its own handler to the one shared button, so with several
            // instances a single focus loss runs all their handlers.
            focusButton.LostFocus += new EventHandler(this.FocusButton_LostFocus);
            base.Controls.Add(focusButton);
        }

        /// <summary>
        /// Starts the auto-hide for an open panel (non-zero size). It repaints so the title bar
        /// takes the unfocused fill, then checks again after one second.
        /// </summary>
        private void FocusButton_LostFocus(object sender, EventArgs e)
        {
            if ((base.Width != 0) && (base.Height != 0))
            {
                base.Refresh();
                // A new timer for each focus loss; Timer_Tick disposes it on its first tick, so it
                // fires once.
                Timer timer = new Timer
                {
                    Interval = 0x3e8
                };
                timer.Tick += new EventHandler(this.Timer_Tick);
                timer.Start();
            }
        }

        /// <summary>
        /// Sets a split container from whether the first control in each panel is visible. Both
        /// hidden hides the whole container, one hidden collapses that panel, and both visible
        /// expands both. Each panel must hold at least one control, or Controls[0] throws.
        /// </summary>
        private static void UpdateSplitContainer(SplitContainer container)
        {
            if (!container.Panel1.Controls[0].Visible && !container.Panel2.Controls[0].Visible)
            {
                container.Visible = false;
            }
            else if (!container.Panel1.Controls[0].Visible)
            {
                container.Panel1Collapsed = true;
                container.Visible = true;
            }
            else if (!container.Panel2.Controls[0].Visible)
            {
                container.Panel2Collapsed = true;
                container.Visible = true;
            }
            else
            {
                container.Panel1Collapsed = false;
                container.Panel2Collapsed = false;
                container.Visible = true;
            }
        }

        /// <summary>
        /// Routes a click by the title bar icon it hits, using the rectangles from the last paint.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (this.downRectangle.Contains(e.Location))
            {
                return;
            }
            // Lock icon: puts the content back into the docked layout, marks it displayed, then
            // closes the panel.
            if (this.lockRectangle.Contains(e.Location))
            {
                // Nested case: the DockControl sits in a split container panel, either directly or
                // in a TabPage whose DockTabControl lies in such a panel. Tab controls or
                // DockControls placed straight on mainControl are handled further down.
                if ((DockContainer.DockContents[content.ID].DockControl.Parent != DockContainer.mainControl) && ((DockContainer.DockContents[content.ID].DockControl.Parent.GetType().Name != "TabPage") || (DockContainer.DockContents[content.ID].DockControl.Parent.Parent.Parent != DockContainer.mainControl)))
                {
                    SplitContainer container = null;
                    // A direct child reaches its SplitContainer through its SplitterPanel, two
                    // Parent steps. A tabbed one goes through TabPage, DockTabControl and
                    // SplitterPanel, four steps.
                    if (DockContainer.DockContents[content.ID].DockControl.Parent.GetType().Name != "TabPage")
                    {
                        container = (SplitContainer) DockContainer.DockContents[content.ID].DockControl.Parent.Parent;
                        if (container.Panel1.Controls.Contains(DockContainer.DockContents[content.ID].DockControl))
                        {
                            container.Panel1Collapsed = false;
                        }
                        else
                        {
                            container.Panel2Collapsed = false;
                        }
                    }
                    else
                    {
                        container = (SplitContainer) DockContainer.DockContents[content.ID].DockControl.Parent.Parent.Parent.Parent;
                        if (container.Panel1.Controls.Contains(DockContainer.DockContents[content.ID].DockControl.Parent.Parent))
                        {
                            container.Panel1Collapsed = false;
                        }
                        else
                        {
                            container.Panel2Collapsed = false;
                        }
                    }
                    // First pass: climbs to mainControl, expanding on each level the panel that
                    // leads down to the content. Every ancestor below mainControl must be a
                    // SplitContainer, or the cast throws.
                    while (container.Parent != DockContainer.mainControl)
                    {
                        SplitContainer parentContainer = (SplitContainer) container.Parent.Parent;
                        if (parentContainer.Panel1.Controls.Contains(container))
                        {
                            parentContainer.Panel1Collapsed = false;
                        }
                        else
                        {
                            parentContainer.Panel2Collapsed = false;
                        }
                        container = parentContainer;
                    }
                    // Second pass starts again at the innermost container and makes each level
                    // visible, up to the outermost one.
                    if (DockContainer.DockContents[content.ID].DockControl.Parent.GetType().Name != "TabPage")
                    {
                        container = (SplitContainer) DockContainer.DockContents[content.ID].DockControl.Parent.Parent;
                    }
                    else
                    {
                        container = (SplitContainer) DockContainer.DockContents[content.ID].DockControl.Parent.Parent.Parent.Parent;
                        container.Visible = true;
                        DockContainer.DockContents[content.ID].DockControl.Parent.Parent.Visible = true;
                    }
                    while (container.Parent != DockContainer.mainControl)
                    {
                        container.Visible = true;
                        container = (SplitContainer) container.Parent.Parent;
                    }
                    container.Visible = true;
                    DockContainer.DockContents[content.ID].DockControl.Visible = true;
                    // Third pass runs UpdateSplitContainer from the innermost container outwards.
                    // Sibling panels whose content is still hidden collapse again, and a container
                    // with both sides hidden is hidden.
                    if (DockContainer.DockContents[content.ID].DockControl.Parent.GetType().Name != "TabPage")
                    {
                        container = (SplitContainer) DockContainer.DockContents[content.ID].DockControl.Parent.Parent;
                    }
                    else
                    {
                        container = (SplitContainer) DockContainer.DockContents[content.ID].DockControl.Parent.Parent.Parent.Parent;
                    }
                    while (container.Parent != DockContainer.mainControl)
                    {
                        UpdateSplitContainer(container);
                        container = (SplitContainer) container.Parent.Parent;
                    }
                    UpdateSplitContainer(container);
                    if (DockContainer.DockContents[content.ID].DockControl.Parent.GetType().Name == "TabPage")
                    {
                        // Marks every page's content displayed, selecting each page in turn. It
                        // sizes each page's inner control to its DockControl height minus 20.
                        for (int i = 0; i < ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).TabPages.Count; i++)
                        {
                            int tabContentId = ((DockControl) ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).TabPages[i].Controls[0]).content.ID;
                            DockContainer.DockContents[tabContentId].Displayed = true;
                            ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).SelectedIndex = i;
                            DockContainer.DockContents[tabContentId].DockControl.Visible = true;
                            DockContainer.DockContents[tabContentId].DockControl.Controls[0].Height = DockContainer.DockContents[tabContentId].DockControl.Height - 20;
                        }
                        // The loop above leaves the last page selected, so this moves the
                        // selection to the page holding this content.
                        for (int j = 0; j < ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).TabPages.Count; j++)
                        {
                            if (content.ID == ((DockControl) ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).TabPages[j].Controls[0]).content.ID)
                            {
                                ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).SelectedIndex = j;
                            }
                        }
                    }
                }
                else if ((DockContainer.DockContents[content.ID].DockControl.Parent.GetType().Name == "TabPage") && (DockContainer.DockContents[content.ID].DockControl.Parent.Parent.Parent == DockContainer.mainControl))
                {
                    // Tab control placed straight on mainControl: shows it and its splitter, named
                    // "Splitter" plus the tab control's Name. If no control has that name, the
                    // indexer returns null and setting Visible throws.
                    DockContainer.DockContents[content.ID].DockControl.Parent.Parent.Visible = true;
                    DockContainer.mainControl.Controls["Splitter" + DockContainer.DockContents[content.ID].DockControl.Parent.Parent.Name].Visible = true;
                    for (int k = 0; k < ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).TabPages.Count; k++)
                    {
                        int tabContentId = ((DockControl) ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).TabPages[k].Controls[0]).content.ID;
                        DockContainer.DockContents[tabContentId].Displayed = true;
                        ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).SelectedIndex = k;
                        DockContainer.DockContents[tabContentId].DockControl.Visible = true;
                        DockContainer.DockContents[tabContentId].DockControl.Controls[0].Height = DockContainer.DockContents[tabContentId].DockControl.Height - 20;
                    }
                    for (int m = 0; m < ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).TabPages.Count; m++)
                    {
                        if (content.ID == ((DockControl) ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).TabPages[m].Controls[0]).content.ID)
                        {
                            ((DockTabControl) DockContainer.DockContents[content.ID].DockControl.Parent.Parent).SelectedIndex = m;
                        }
                    }
                }
                else if (DockContainer.DockContents[content.ID].DockControl.Parent == DockContainer.mainControl)
                {
                    // DockControl placed straight on mainControl: its splitter is named "Splitter"
                    // plus the content ID, e.g. Splitter3 for ID 3.
                    DockContainer.mainControl.Controls["Splitter" + content.ID.ToString()].Visible = true;
                }
                DockContainer.DockContents[content.ID].DockControl.Visible = true;
                DockContainer.DockContents[content.ID].DockControl.Controls[0].Height = DockContainer.DockContents[content.ID].DockControl.Height - 20;
                // When set from TagControl, content is the DockContents entry itself. Displayed
                // true drops its tag from TagHorizontal and TagVertical, and the empty
                // TagRectangle stops the mouse test in TagControl from hitting it.
                content.Displayed = true;
                content.TagRectangle = new Rectangle(0, 0, 0, 0);
                // Repainting all four strips lays their tags out again, and a strip with no tags
                // left shrinks to 1 pixel.
                DockContainer.tagTop.Refresh();
                DockContainer.tagBotton.Refresh();
                DockContainer.tagLeft.Refresh();
                DockContainer.tagRight.Refresh();
                // Zero size closes the panel; FocusButton_LostFocus and SetLocation treat a zero
                // width or height as closed.
                base.Size = new Size(0, 0);
                content = new DockContent();
                content.ID = -1;
                return;
            }
            // Close icon: only marks the content unavailable, which removes its tag from the
            // strips, and closes the panel. The docked layout is left as it is.
            if (this.closeRectangle.Contains(e.Location))
            {
                DockContainer.DockContents[content.ID].Availability = false;
                base.Size = new Size(0, 0);
                content = new DockContent();
                content.ID = -1;
                DockContainer.tagTop.Refresh();
                DockContainer.tagBotton.Refresh();
                DockContainer.tagLeft.Refresh();
                DockContainer.tagRight.Refresh();
            }
            else
            {
                // A click on the title bar outside the icons keeps focus in the panel and repaints
                // with the focused fill.
                focusButton.Focus();
                base.Refresh();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Icons are 16×16, 2 pixels from the top and 18 pixels apart from the right edge. For
            // a width of 300, close starts at x 282, lock at 264 and down at 246.
            this.closeRectangle = new Rectangle(base.Width - 18, 2, 0x10, 0x10);
            this.lockRectangle = new Rectangle(base.Width - 36, 2, 0x10, 0x10);
            this.downRectangle = new Rectangle(base.Width - 0x36, 2, 0x10, 0x10);
            // The fill is 20 pixels high, the same height SetFlicker reserves above the hosted
            // control.
            if (focusButton.Focused)
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(50, 0x6d, 0xca)), 0, 0, base.Width, 20);
            }
            else
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(0xcc, 0xc7, 0xba)), 0, 0, base.Width, 20);
            }
            e.Graphics.DrawString(content.Text, this.Font, new SolidBrush(Color.White), 2f, 4f);
            DockControl.DrawResourceImage(e.Graphics, "Quaneno.QPlayer.Resources.TestPhoto.down.png", this.downRectangle);
            DockControl.DrawResourceImage(e.Graphics, "Quaneno.QPlayer.Resources.TestPhoto.unlocked.png", this.lockRectangle);
            DockControl.DrawResourceImage(e.Graphics, "Quaneno.QPlayer.Resources.TestPhoto.close.png", this.closeRectangle);
            base.OnPaint(e);
        }

        /// <summary>
        /// Opens the panel for a content: it stores the content, places a 200-pixel-deep rectangle
        /// against the InitialDock edge, swaps in the content's control and takes focus. Top and
        /// Bottom span between the side tag strips; Left and Right span between the top and bottom
        /// strips.
        /// </summary>
        public void SetFlicker(DockContent dockContent)
        {
            content = dockContent;
            switch (content.InitialDock)
            {
                case DockStyle.Bottom:
                    // Example with a parent of 800×600, defaultWidth 30 and side strips 30 wide: X
                    // 30, Y 600 − 30 − 200 = 370, width 740, height 200.
                    this.rectangle = new Rectangle(DockContainer.tagLeft.Width, (base.Parent.Height - DockContainer.defaultWidth) - 200, (base.Parent.Width - DockContainer.tagLeft.Width) - DockContainer.tagRight.Width, 200);
                    break;

                case DockStyle.Left:
                    this.rectangle = new Rectangle(DockContainer.defaultWidth, DockContainer.tagTop.Height, 200, (base.Parent.Height - DockContainer.tagTop.Height) - DockContainer.tagBotton.Height);
                    break;

                case DockStyle.Right:
                    this.rectangle = new Rectangle((base.Parent.Width - DockContainer.defaultWidth) - 200, DockContainer.tagTop.Height, 200, (base.Parent.Height - DockContainer.tagTop.Height) - DockContainer.tagBotton.Height);
                    break;

                case DockStyle.Top:
                    this.rectangle = new Rectangle(DockContainer.tagLeft.Width, DockContainer.defaultWidth, (base.Parent.Width - DockContainer.tagLeft.Width) - DockContainer.tagRight.Width, 200);
                    break;
            }
            base.Location = new Point(this.rectangle.X, this.rectangle.Y);
            base.Size = new Size(this.rectangle.Width, this.rectangle.Height);
            // Controls[0] is focusButton, so index 1 holds the previous content's control.
            // Removing it keeps at most one hosted control.
            if (base.Controls.Count > 1)
            {
                base.Controls.RemoveAt(1);
            }
            // Docked to the bottom and 20 pixels shorter than the panel, which leaves the top 20
            // pixels for the painted title bar.
            content.Control.Dock = DockStyle.Bottom;
            content.Control.Size = new Size(base.Width, base.Height - 20);
            base.Controls.Add(content.Control);
            base.Name = content.ID.ToString();
            // With focus on the button, a later focus loss starts the auto-hide timer.
            focusButton.Focus();
            base.Refresh();
        }

        /// <summary>
        /// Repositions an open panel; a closed one (zero size) is only repainted. Unlike
        /// SetFlicker, it measures every margin with defaultWidth rather than the tag strip sizes.
        /// With defaultWidth 30 and a parent 800 wide, a Top panel starts at X 30 with width 740.
        /// </summary>
        public void SetLocation()
        {
            if ((this.Width > 0) && (this.Height > 0))
            {
                switch (content.InitialDock)
                {
                    case DockStyle.Bottom:
                        this.rectangle = new Rectangle(DockContainer.defaultWidth, (base.Parent.Height - DockContainer.defaultWidth) - 200, (base.Parent.Width - (DockContainer.defaultWidth * 2)), 200);
                        break;

                    case DockStyle.Left:
                        this.rectangle = new Rectangle(DockContainer.defaultWidth, DockContainer.defaultWidth, 200, base.Parent.Height - (DockContainer.defaultWidth * 2));
                        break;

                    case DockStyle.Right:
                        this.rectangle = new Rectangle((base.Parent.Width - DockContainer.defaultWidth) - 200, DockContainer.defaultWidth, 200, base.Parent.Height - (DockContainer.defaultWidth * 2));
                        break;

                    case DockStyle.Top:
                        this.rectangle = new Rectangle(DockContainer.defaultWidth, DockContainer.defaultWidth, base.Parent.Width - (DockContainer.defaultWidth * 2), 200);
                        break;
                }
                base.Location = new Point(this.rectangle.X, this.rectangle.Y);
                base.Size = new Size(this.rectangle.Width, this.rectangle.Height);
                if (base.Controls.Count > 1)
                {
                    // Keeps the hosted control 20 pixels shorter than the panel, so the title bar
                    // stays free.
                    base.Controls[1].Size = new Size(base.Width, base.Height - 20);
                }
                focusButton.Focus();
            }
            base.Refresh();
        }

        /// <summary>
        /// Runs once, one second after focus left. If focus is back on the button or any child of
        /// the panel, the panel stays; otherwise it closes and content is cleared. The timer is
        /// disposed either way.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (focusButton.Focused || base.ContainsFocus)
            {
                ((Timer) sender).Dispose();
            }
            else
            {
                base.Size = new Size(0, 0);
                content = new DockContent {
                    ID = -1
                };
                ((Timer) sender).Dispose();
            }
        }
    }
}
