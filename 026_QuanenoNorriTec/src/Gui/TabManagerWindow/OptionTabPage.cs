/*
 * Hosts one OptionPanel in a tab page, inset 3 pixels on each side, and passes the panel's
 * ContentChanged notifications on to this page's subscribers. The panel is created inside the
 * constructor, and the page paints its whole area with the system control color. Resizing and
 * OpenInternalPage act on the panel only once it exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.Tools;
using Quaneno.Gui;
using Quaneno.NorriTec.Gui;


namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public class OptionTabPage : TabPage
    {
        #region ==================== Properties ====================

        private OptionPanel optionPanel;

        #endregion

        public event EventHandler ContentChanged;

        #region ==================== Constructor ====================

        public OptionTabPage()
        {
            InitializeComponent();
        }

        internal void OpenInternalPage()
        {
            if (optionPanel != null)
            {
                optionPanel.OpenInternalPage();
            }
        }

        #endregion

        void CreateOptionPanel()
        {
            this.optionPanel = new OptionPanel();
            this.optionPanel.AutoScroll = true;
            this.optionPanel.Location = new System.Drawing.Point(3, 3);
            // Panel changes reach this page's subscribers through DoContentChanged.
            this.optionPanel.ContentChanged += new System.EventHandler(DoContentChanged);
            this.Controls.Add(this.optionPanel);
        }

        #region ==================== Component Designer generated code ====================
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            this.SuspendLayout();

            this.CreateOptionPanel();

            this.Text = "Option";
            this.ResumeLayout(false);
        }

        #endregion

        #region ==================== Events ====================
        void DoContentChanged(object sender, EventArgs e)
        {
            // Keeps the panel as sender but sends empty event arguments.
            if (ContentChanged != null) ContentChanged(sender, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the full display area here because OnPaintBackground draws nothing.
            e.Graphics.FillRectangle(SystemBrushes.Control, this.DisplayRectangle);
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty so the background is painted only by OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnResize(EventArgs eventargs)
        {
            // Subtracting 6 gives an equal 3-pixel margin on every side. For example, a 400x300
            // area gives a 394x294 panel.
            if (optionPanel != null)
                optionPanel.Size = new System.Drawing.Size(this.DisplayRectangle.Width - 6, this.DisplayRectangle.Height - 6);

            base.OnResize(eventargs);
        }

        #endregion
    }
}
