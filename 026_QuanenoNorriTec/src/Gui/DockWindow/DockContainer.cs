/*
 * Builds the dock layout. AddControl records each panel as a DockContent in a static list and
 * wraps it in a CenterControl for Fill or a DockControl for an edge. It also widens the tag strips
 * when needed. SetControl then rebuilds mainControl from that list: fill panels first, then each
 * edge panel with its own splitter, then the drop-indicator picture boxes. Almost all fields are
 * static, so every DockContainer instance shares one content list, one set of tag strips and
 * sensors, and one mainControl. Call AddControl for every panel before SetControl, because
 * SetControl reads only DockContents.
 */
namespace Quaneno.NorriTec.Gui.DockWindow {
    #region Using directives
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Drawing;

    using Quaneno.NorriTec.Commands.Menu;
    #endregion

    public class DockContainer : UserControl {
        /// <summary>
        /// Shared across all instances; OnSizeChanged repositions it every time this container
        /// resizes.
        /// </summary>
        public static Flicker flicker = new Flicker();
        public static List<DockContent> DockContents = new List<DockContent>();
        /// <summary>
        /// Thickness of the four tag strips. It stays 20 until a content with an image is added,
        /// then becomes 34 and never goes back.
        /// </summary>
        public static int defaultWidth = 20;
        /// <summary>
        /// Next ID to hand out. It starts at 0 and increases by one on each AddControl call on this
        /// instance.
        /// </summary>
        private int id;
        /// <summary>
        /// Estimated pixel length of the longest tag label: 8 per character, plus 25 when the
        /// content has an image. The value only ever grows.
        /// </summary>
        public static int defaultLenght;
        private readonly Form defaultForm;

        private UserControl centerControl = new UserControl();
        public static TagControl tagTop = new TagControl(DockStyle.Top);
        public static TagControl tagBotton = new TagControl(DockStyle.Bottom);
        public static TagControl tagLeft = new TagControl(DockStyle.Left);
        public static TagControl tagRight = new TagControl(DockStyle.Right);

        /// <summary>
        /// Edge drop indicators. MainControl_SizeChanged places them relative to mainControl.
        /// </summary>
        public static PictureBox topSensor = new PictureBox();
        public static PictureBox bottomSensor = new PictureBox();
        public static PictureBox leftSensor = new PictureBox();
        public static PictureBox rightSensor = new PictureBox();

        /// <summary>
        /// These indicators are sized, given images, hidden, tinted red and brought to front here,
        /// but this class does not place them.
        /// </summary>
        public static PictureBox localTopSensor = new PictureBox();
        public static PictureBox localBottomSensor = new PictureBox();
        public static PictureBox localLeftSensor = new PictureBox();
        public static PictureBox localRightSensor = new PictureBox();
        public static PictureBox localCenterSensor = new PictureBox();

        public static UserControl mainControl = new UserControl();

        /// <summary>
        /// WinForms lays out docked children from the last-added to the first-added. The tag strips
        /// are added after mainControl, so they claim the four edges first and mainControl fills
        /// what remains.
        /// </summary>
        public DockContainer(Form form) {
            defaultForm = form;
            Dock = DockStyle.Fill;

            Controls.Add(flicker);

            mainControl.Dock = DockStyle.Fill;
            mainControl.SizeChanged += MainControl_SizeChanged;

            Controls.Add(mainControl);

            Controls.Add(tagTop);
            Controls.Add(tagBotton);
            Controls.Add(tagLeft);
            Controls.Add(tagRight);


            // Top and bottom indicators are 29x32 and left and right are 32x29, so each is taller
            // along the axis it points to.
            topSensor.Size = new Size(29, 32);
            bottomSensor.Size = new Size(29, 32);
            leftSensor.Size = new Size(32, 29);
            rightSensor.Size = new Size(32, 29);

            // Images load from manifest resources in the assembly that contains
            // MenuSubItemFactory. A missing resource name gives a null stream, and constructing
            // the Bitmap fails.
            topSensor.Image = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.QPlayer.Resources.TestPhoto.top.png"));
            bottomSensor.Image = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.QPlayer.Resources.TestPhoto.bottom.png"));
            leftSensor.Image = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.QPlayer.Resources.TestPhoto.left.png"));
            rightSensor.Image = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.QPlayer.Resources.TestPhoto.right.png"));

            // Every indicator starts hidden.
            topSensor.Visible = false;
            bottomSensor.Visible = false;
            leftSensor.Visible = false;
            rightSensor.Visible = false;

            localTopSensor.Size = new Size(29, 32);
            localBottomSensor.Size = new Size(29, 32);
            localLeftSensor.Size = new Size(32, 29);
            localRightSensor.Size = new Size(32, 29);
            localCenterSensor.Size = new Size(24, 24);

            localTopSensor.Image = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.QPlayer.Resources.TestPhoto.top.png"));
            localBottomSensor.Image = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.QPlayer.Resources.TestPhoto.bottom.png"));
            localLeftSensor.Image = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.QPlayer.Resources.TestPhoto.left.png"));
            localRightSensor.Image = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.QPlayer.Resources.TestPhoto.right.png"));
            localCenterSensor.Image = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.QPlayer.Resources.TestPhoto.center.png"));

            localTopSensor.Visible = false;
            localBottomSensor.Visible = false;
            localLeftSensor.Visible = false;
            localRightSensor.Visible = false;
            localCenterSensor.Visible = false;

            localTopSensor.BackColor = Color.Red;
            localBottomSensor.BackColor = Color.Red;
            localLeftSensor.BackColor = Color.Red;
            localRightSensor.BackColor = Color.Red;
            localCenterSensor.BackColor = Color.Red;
        }

        /// <summary>
        /// Centres each edge indicator on its side, 10 px in from the edge. Example for an 800x600
        /// mainControl: top at (390,10), bottom at (390,570), left at (10,290), right at (770,290).
        /// It then brings every indicator above the docked panels.
        /// </summary>
        private void MainControl_SizeChanged(object sender, EventArgs e) {
            topSensor.Location = new Point(mainControl.Width / 2 - 10, 10);
            bottomSensor.Location = new Point(mainControl.Width / 2 - 10, mainControl.Height - 30);
            leftSensor.Location = new Point(10, mainControl.Height / 2 - 10);
            rightSensor.Location = new Point(mainControl.Width - 30, mainControl.Height / 2 - 10);

            topSensor.BringToFront();
            bottomSensor.BringToFront();
            leftSensor.BringToFront();
            rightSensor.BringToFront();

            localTopSensor.BringToFront();
            localBottomSensor.BringToFront();
            localLeftSensor.BringToFront();
            localRightSensor.BringToFront();
            localCenterSensor.BringToFront();
        }

        /// <summary>
        /// Registers one panel in the shared list; the panel only appears after SetControl. The
        /// text must be non-null, because its Length is read.
        /// </summary>
        public void AddControl(string text, Image image, Control control, DockStyle initialDock, bool initialDisplay) {
            var dockContent = new DockContent();
            DockContents.Add(dockContent);
            dockContent.ID = id;
            id++;
            dockContent.Text = text;
            dockContent.Image = image;
            dockContent.Control = control;
            dockContent.InitialDock = initialDock;
            dockContent.Availability = true;
            dockContent.Displayed = initialDisplay;
            // Fill content gets a CenterControl and every other dock style gets a plain
            // DockControl. SetControl places only Fill, Top, Bottom, Left and Right.
            if (initialDock == DockStyle.Fill) {
                dockContent.DockControl = new CenterControl(dockContent, defaultForm);
                dockContent.DockControl.Name = "Center";
            }
            else
                dockContent.DockControl = new DockControl(dockContent, defaultForm);

            // Example: "Files" without an image needs 5*8 = 40 px. With an image it needs 40+25 =
            // 65 px, and the strip thickness switches to 34.
            if (dockContent.Image == null) {
                if (dockContent.Text.Length * 8 > defaultLenght)
                    defaultLenght = dockContent.Text.Length * 8;
            }
            else {
                if ((dockContent.Text.Length * 8) + 25 > defaultLenght)
                    defaultLenght = (dockContent.Text.Length * 8) + 25;
                defaultWidth = 34;
            }
            // Top and bottom strips take the thickness as height, and left and right strips take
            // it as width.
            tagTop.Height = defaultWidth;
            tagBotton.Height = defaultWidth;
            tagLeft.Width = defaultWidth;
            tagRight.Width = defaultWidth;
        }

        /// <summary>
        /// Repositions the shared flicker control before base raises SizeChanged.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) {
            flicker.SetLocation();
            base.OnSizeChanged(e);
        }

        public void AddCenterControl(UserControl center) {
            centerControl = center;
        }

        /// <summary>
        /// Rebuilds mainControl from scratch. Fill panels are added first, so they are laid out
        /// last and take the leftover space. Each edge panel is added after its splitter, so the
        /// panel takes the edge and the splitter sits just inside it. Iterating in reverse makes
        /// the earliest-added content outermost. Example: Top panels A then B are added as
        /// splitterB, B, splitterA, A, which lays out A at the very top and B below it.
        /// </summary>
        public void SetControl() {
            mainControl.Controls.Clear();
            for (int i = DockContents.Count - 1; i >= 0; i--) {
                if (DockContents[i].InitialDock == DockStyle.Fill) {
                    DockContents[i].DockControl.Dock = DockStyle.Fill;
                    mainControl.Controls.Add(DockContents[i].DockControl);
                }
            }
            for (int i = DockContents.Count - 1; i >= 0; i--) {
                switch (DockContents[i].InitialDock) {
                    case DockStyle.Top:
                        DockContents[i].DockControl.Dock = DockStyle.Top;
                       // The name encodes the content ID, so the splitter can be found by name for
                       // its panel.
                       var splitterTop = new Splitter();
                       splitterTop.Name = "Splitter" + Convert.ToString(DockContents[i].ID);
                        // A hidden panel keeps its size in DefaultSize, read while it is briefly
                        // shown. It is then hidden along with its splitter.
                        if (DockContents[i].Displayed)
                            splitterTop.Visible = true;
                        else {
                            splitterTop.Visible = false;
                            DockContents[i].DockControl.Visible = true;
                            DockContents[i].DockControl.DefaultSize = DockContents[i].DockControl.Size;
                            DockContents[i].DockControl.Visible = false;
                        }
                        splitterTop.Dock = DockStyle.Top;
                        mainControl.Controls.Add(splitterTop);
                        mainControl.Controls.Add(DockContents[i].DockControl);
                        break;
                    case DockStyle.Bottom:
                        DockContents[i].DockControl.Dock = DockStyle.Bottom;
                        var splitterBottom = new Splitter();
                        splitterBottom.Name = "Splitter" + Convert.ToString(DockContents[i].ID);
                        if (DockContents[i].Displayed)
                            splitterBottom.Visible = true;
                        else {
                            splitterBottom.Visible = false;
                            DockContents[i].DockControl.Visible = true;
                            DockContents[i].DockControl.DefaultSize = DockContents[i].DockControl.Size;
                            DockContents[i].DockControl.Visible = false;
                        }
                        splitterBottom.Dock = DockStyle.Bottom;
                        mainControl.Controls.Add(splitterBottom);
                        mainControl.Controls.Add(DockContents[i].DockControl);
                        break;
                    case DockStyle.Left:
                        DockContents[i].DockControl.Dock = DockStyle.Left;
                        var splitterLeft = new Splitter();
                        // Zero minimums let the left panel and the remaining area both be dragged
                        // down to nothing.
                        splitterLeft.MinExtra = 0;
                        splitterLeft.MinSize = 0;
                        splitterLeft.Name = "Splitter" + Convert.ToString(DockContents[i].ID);
                        if (DockContents[i].Displayed)
                            splitterLeft.Visible = true;
                        else {
                            splitterLeft.Visible = false;
                            DockContents[i].DockControl.Visible = true;
                            DockContents[i].DockControl.DefaultSize = DockContents[i].DockControl.Size;
                            DockContents[i].DockControl.Visible = false;
                        }
                        splitterLeft.Dock = DockStyle.Left;
                        mainControl.Controls.Add(splitterLeft);
                        mainControl.Controls.Add(DockContents[i].DockControl);
                        break;
                    case DockStyle.Right:
                        DockContents[i].DockControl.Dock = DockStyle.Right;
                        var splitterRight = new Splitter();
                        splitterRight.Name = "Splitter" + Convert.ToString(DockContents[i].ID);
                        if (DockContents[i].Displayed)
                            splitterRight.Visible = true;
                        else {
                            splitterRight.Visible = false;
                            DockContents[i].DockControl.Visible = true;
                            DockContents[i].DockControl.DefaultSize = DockContents[i].DockControl.Size;
                            DockContents[i].DockControl.Visible = false;
                        }
                        splitterRight.Dock = DockStyle.Right;
                        mainControl.Controls.Add(splitterRight);
                        mainControl.Controls.Add(DockContents[i].DockControl);
                        break;
                }
                // The sensors are added inside the loop, once per content, so they are added only
                // when DockContents is not empty.
                mainControl.Controls.Add(topSensor);
                mainControl.Controls.Add(bottomSensor);
                mainControl.Controls.Add(leftSensor);
                mainControl.Controls.Add(rightSensor);

                mainControl.Controls.Add(localTopSensor);
                mainControl.Controls.Add(localBottomSensor);
                mainControl.Controls.Add(localLeftSensor);
                mainControl.Controls.Add(localRightSensor);
                mainControl.Controls.Add(localCenterSensor);
            }
        }
    }
}
