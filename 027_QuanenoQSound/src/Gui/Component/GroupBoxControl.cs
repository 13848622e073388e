/*
 * A GroupBox that places a ContextPanel below its caption and sizes its client area to the panel
 * plus the caption height.
 */
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{
    class GroupBoxControl : GroupBox
    {
        protected ContextPanel content;

        public GroupBoxControl(ContextPanel Panel)
        {
            this.Font = PropertyService.RegularFont;
            this.content = Panel;
            Initialize();
        }
        /// <summary>
        /// This constructor leaves content unset and does not call Initialize.
        /// </summary>
        public GroupBoxControl(string Text)
        {
            this.Font = PropertyService.RegularFont;
            this.Text = Text;
        }
        public GroupBoxControl(ContextPanel Panel, string Text) : this(Panel)
        {
            this.Text = Text;
        }
        /// <summary>
        /// The caption height is measured from "_" in the box font, and the content is placed just
        /// under it. The client size adds the panel's own Padding plus 6 pixels in width, and the
        /// caption height plus 9 pixels in height. The panel should already have its final size,
        /// e.g. after Initailization.
        /// </summary>
        public void Initialize()
        {
            var contentsize = new Size(content.Size.Width, content.Size.Height);
            var fontHeight = TextRenderer.MeasureText("_", this.Font).Height;

            content.Location = new Point(content.Padding.Left + 3, fontHeight + content.Padding.Top + 1);

            this.SuspendLayout();
            this.ClientSize = new Size(content.Width + content.Padding.Left +
                content.Padding.Right + 6, contentsize.Height + content.Padding.Top + content.Padding.Bottom + fontHeight + 9);
            this.Controls.Add(content);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
