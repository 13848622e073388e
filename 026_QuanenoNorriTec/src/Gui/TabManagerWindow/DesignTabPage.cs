/*
 * Shows a section list and a section editor side by side on one tab page and keeps the two in
 * step. Choosing a section or changing its properties in the list pushes the change into the
 * editor. A preview change in the editor refreshes the list's preview. Editor cursor, location and
 * range events are passed on to outside listeners, and both controls' changes are reported through
 * ContentChanged and SelectedSectionChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.NorriTec.Gui.SectionManager;
using Quaneno.NorriTec.Gui.SectionEditor;
using Quaneno.NorriTec.Commands.ContextMenu;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public class DesignTabPage : TabPage
    {
        /// <summary>
        /// Made once in InitialComponent from the system control colour; OnPaint uses it to fill
        /// the whole page.
        /// </summary>
        private Brush backgroundColor;
        /// <summary>
        /// These three events are raised with the editor as sender and the editor's own arguments,
        /// not with this page as sender.
        /// </summary>
        public event EventHandler<SectionEditorEventArgs> SelectedRangeChanged;
        public event EventHandler<SectionEditorEventArgs> CurrentLocationChanged;
        public event EventHandler<SectionEditorEventArgs> CursorLineOffsetChanged;
        public SectionManagerControl SectionManager { get; private set; }
        public SectionEditorControl SectionEditor { get; private set; }
        public event EventHandler MultiChannelBeginEdit;
        public event EventHandler SelectedSectionChanged;
        public event EventHandler ContentChanged;

        public DesignTabPage()
        {
            InitialComponent();
        }

        private void InitialComponent()
        {
            this.backgroundColor = new SolidBrush(SystemColors.Control);
            this.CreateSectionManager();
            this.CreateSectionEditor();
            this.Text = "Section";
        }

        private void CreateSectionManager()
        {
            this.SectionManager = new SectionManagerControl();
            this.SectionManager.SelectedItemChaneged += new EventHandler<SectionManagerEventArgs>(sectionManager_SelectedItemChaneged);
            this.SectionManager.ContentChanged += new EventHandler(sectionManager_ContentChanged);
            this.Controls.Add(this.SectionManager);
            // The page itself is passed to the factory along with the menu type.
            this.SectionManager.ContextMenuStrip = ContextMenuFactory.Create(this, ContextMenuTypes.SectionContextMenu);
            this.SectionManager.SectionPropertiesChanged += new EventHandler<SectionManagerEventArgs>(sectionManager_SectionPropertiesChanged);
        }

        private void CreateSectionEditor()
        {
            this.SectionEditor = new SectionEditorControl();
            this.SectionEditor.SelectedRangeChanged += new EventHandler<SectionEditorEventArgs>(DoSectionEditorSelectedRangeChanged);
            this.SectionEditor.CurrentLocationChanged += new EventHandler<SectionEditorEventArgs>(DoSectionEditorCurrentLocationChanged);
            this.SectionEditor.CursorLineOffsetChanged += new EventHandler<SectionEditorEventArgs>(DoSectionEditorCursorLineOffsetChanged);
            this.SectionEditor.PreviewGraphicChanged += new EventHandler(sectionEditor_PreviewGraphicChanged);
            this.SectionEditor.MultiChannelBeginEdit += new EventHandler<SectionEditorEventArgs>(sectionEditor_MultiChannelBeginEdit);
            this.Controls.Add(this.SectionEditor);
        }

        /// <summary>
        /// The editor's arguments are dropped: listeners get this page as sender and null
        /// arguments.
        /// </summary>
        private void sectionEditor_MultiChannelBeginEdit(object sender, SectionEditorEventArgs e)
        {
            if(this.MultiChannelBeginEdit != null)
            {
                MultiChannelBeginEdit(this, null);
            }
        }

        /// <summary>
        /// Copies the changed section, its name and its length into the editor first, so listeners
        /// told of the content change see an editor that already matches the list.
        /// </summary>
        private void sectionManager_SectionPropertiesChanged(object sender, SectionManagerEventArgs e)
        {
            this.SectionEditor.SetSectionProperties(e.ChangedSection, e.SectionName, e.Length);
            if(ContentChanged != null)
            {
                ContentChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// An edit in the editor changes the section's preview graphic, so the list's preview is
        /// redrawn and both the content and the selected-section listeners are told.
        /// </summary>
        private void sectionEditor_PreviewGraphicChanged(object sender, EventArgs e)
        {
            this.SectionManager.RefreshPreview();
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
            if (this.SelectedSectionChanged != null)
            {
                this.SelectedSectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// With no selected item the editor keeps its current section, but SelectedSectionChanged
        /// is still raised.
        /// </summary>
        private void sectionManager_SelectedItemChaneged(object sender, SectionManagerEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                this.SectionEditor.SetSelectedSection(e.SelectedItem.Name);
            }

            if (this.SelectedSectionChanged != null)
            {
                this.SelectedSectionChanged(this, EventArgs.Empty);
            }
        }

        private void DoSectionEditorCursorLineOffsetChanged(object sender, SectionEditorEventArgs e)
        {
            if (this.CursorLineOffsetChanged != null)
            {
                this.CursorLineOffsetChanged(sender, e);
            }
        }

        private void DoSectionEditorCurrentLocationChanged(object sender, SectionEditorEventArgs e)
        {
            if (this.CurrentLocationChanged != null)
            {
                this.CurrentLocationChanged(sender, e);
            }
        }

        private void DoSectionEditorSelectedRangeChanged(object sender, SectionEditorEventArgs e)
        {
            if (this.SelectedRangeChanged != null)
            {
                this.SelectedRangeChanged(sender, e);
            }
        }

        private void sectionManager_ContentChanged(object sender, EventArgs e)
        {
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
        }

        /// <summary>
        /// Example for an 800 by 600 page: the list sits at (3,5) with size 182 by 592, and the
        /// editor starts at x 188 with width 800 - 185 - 6 = 609 and the same height, leaving a 3
        /// pixel right margin.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            this.SectionManager.Location = new Point(3, 5);
            this.SectionManager.Size = new Size(182, this.Height - this.SectionManager.Location.Y - 3);
            this.SectionEditor.Location = new Point(this.SectionManager.Location.X + this.SectionManager.Width + 3, this.SectionManager.Location.Y);
            // At a page width of 191 or less no positive width is left, so the editor keeps its
            // previous size and the method returns here.
            if(this.Width - (this.SectionManager.Location.X + this.SectionManager.Width) - 6 > 0)
            {
                this.SectionEditor.Size = new Size(this.Width - (this.SectionManager.Location.X + this.SectionManager.Width) - 6, this.SectionManager.Height); 
            }
            else
            {
                return;
            }
            base.OnResize(eventargs);
        }

        /// <summary>
        /// Redraws the list's preview and then has the editor reload its content.
        /// </summary>
        public void ReloadData()
        {
            this.SectionManager.RefreshPreview();
            this.SectionEditor.RefreshContent();
        }

        public void RestoreDefault()
        {
            this.SectionManager.RestoreDefault();
            this.SectionEditor.RestoreDefault();
        }

        /// <summary>
        /// Left empty so no default background is erased; OnPaint fills the whole page with the
        /// brush instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(this.backgroundColor, 0, 0, Width, Height);
        }
    }
}
