/*
 * Builds a tab page with a section manager on the left and a script editor filling the rest, lays
 * both out again on every resize, and paints its own background. Change notifications from either
 * child are raised again as the page's single ContentChanged event, and RefreshPreview and
 * ReloadSeneteces pass straight through to the children.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.NorriTec.Gui.ScriptEditor;
using Quaneno.NorriTec.Gui.SectionManager;
using static Quaneno.NorriTec.Core.ChipSpecification;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public class SentenceTabPage : TabPage
    {
        #region Event

        public event EventHandler ContentChanged;

        #endregion

        #region Instance Fiels
        private Brush backgroundColor;
        #endregion

        #region Properties

        public SectionManagerControl SectionManager { get; set; }

        public ScriptEditorControl ScriptEditor { get; private set; }

        #endregion

        #region Constructors and Destructor

        public SentenceTabPage()
        {
            // With AllPaintingInWmPaint and UserPaint, all drawing happens in OnPaint.
            // OptimizedDoubleBuffer draws off-screen to avoid flicker, and ResizeRedraw repaints
            // the whole page on every size change.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            InitialComponent();
        }

        #endregion

        #region InitialComponent()

        private void InitialComponent()
        {
            backgroundColor = new SolidBrush(SystemColors.Control);

            #region Controls
            SectionManager = new SectionManagerControl();
            SectionManager.Location = new System.Drawing.Point(3, 5);
            // Width and Height here are whatever the page has at construction; OnResize works out
            // the same layout again once the page gets its real size.
            SectionManager.Size = new System.Drawing.Size(200, Height - 8);
            SectionManager.ContentChanged += sectionManager_ContentChanged;
            this.Controls.Add(SectionManager);

            ScriptEditor = new ScriptEditorControl();
            // The editor starts 3 pixels right of the section manager, at x = 3 + 200 + 3 = 206,
            // and keeps a 3-pixel right margin, so a page 800 wide gives an editor 800 - 206 - 3 =
            // 591 wide.
            ScriptEditor.Location = new System.Drawing.Point(SectionManager.Location.X + SectionManager.Width + 3, SectionManager.Location.Y);
            ScriptEditor.Size = new System.Drawing.Size(Width - ScriptEditor.Location.X - 3, SectionManager.Height);
            ScriptEditor.ContentChanged += scriptEditor_ContentChanged;
            Controls.Add(ScriptEditor);
            #endregion

            // Only the font family changes; the current size is kept.
            Font = new Font("Arial", Font.Size);
            Text = "Sentences";
        }

        #endregion

        #region OnPaintBackground()

        /// <summary>
        /// Left empty so no separate background erase runs; OnPaint fills the whole page instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Empty
        }
 

        #endregion

        #region OnPaint()

        protected override void OnPaint(PaintEventArgs e)
        {
            // Filled before base.OnPaint so anything the base class draws lands on top of the
            // background.
            e.Graphics.FillRectangle(backgroundColor, 0, 0, Width, Height);

            base.OnPaint(e);
        }

        #endregion

        #region OnResize()

        protected override void OnResize(EventArgs eventargs)
        {
            // Same formulas as InitialComponent, so both places must change together.
            SectionManager.Location = new System.Drawing.Point(3, 5);
            SectionManager.Size = new System.Drawing.Size(200, Height - 8);

            ScriptEditor.Location = new System.Drawing.Point(SectionManager.Location.X + SectionManager.Width + 3, SectionManager.Location.Y);
            ScriptEditor.Size = new System.Drawing.Size(Width - ScriptEditor.Location.X - 3, SectionManager.Height);
            
            base.OnResize(eventargs);
        }

        #endregion

        #region sectionManager_ContentChanged()

        private void sectionManager_ContentChanged(object sender, EventArgs e)
        {
            // Raised with the page as sender and null event data, so listeners cannot tell which
            // child changed.
            if (ContentChanged != null)
                ContentChanged.Invoke(this, null);
        }

        #endregion

        #region scriptEditor_ContentChanged()

        private void scriptEditor_ContentChanged(object sender, EventArgs e)
        {
            if (ContentChanged != null)
                ContentChanged.Invoke(this, null);
        }

        #endregion

        #region RefreshPreview()

        public void RefreshPreview()
        {
            SectionManager.RefreshPreview();
            ScriptEditor.RefreshPreview();
        }

        #endregion

        #region Methods

        public void ReloadSeneteces()
        {
            ScriptEditor.ReloadSeneteces();
        }

        #endregion
    }
}
