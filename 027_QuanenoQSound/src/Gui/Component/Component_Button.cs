/*
 * Two flat, borderless button styles that use the application's regular font, each owning a
 * ToolTip that shows the text assigned through its Tooltip property. Component_Button2 does its
 * setup in an overridable InitialComponent called from every constructor, so subclasses can extend
 * it. Component_Button keeps a flat look at rest. While the pointer is over it, it switches to a
 * popup look and, if one is set, a hover image, and it restores the earlier image when the pointer
 * leaves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{
    internal class Component_Button2 : Button
    {
        private ToolTip Tootip1;
        private string _Tooltip;

        public Component_Button2()
        {
            InitialComponent();
        }
        public Component_Button2(string text)
        {
            InitialComponent();
            Text = text;
        }
        public Component_Button2(string text, string toolTip)
            : this(text)
        {
            Tootip1.SetToolTip(this, toolTip);
        }
        /// <summary>
        /// Virtual and called first by each constructor, so an override must call this base version
        /// before anything else, or the ToolTip used by the Tooltip setter is never created.
        /// </summary>
        protected virtual void InitialComponent()
        {
            this.Tootip1 = new System.Windows.Forms.ToolTip();
            this.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.FlatAppearance.BorderSize = 0;
            this.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.Font = PropertyService.RegularFont;
        }
        public string Tooltip
        {
            get
            {
                return _Tooltip;
            }
            set
            {
                _Tooltip = value;
                Tootip1.SetToolTip(this, this._Tooltip);
            }
        }
    }
    internal class Component_Button : Button
    {
        private ToolTip Tootip1;
        private Image _MouseLeaveImage;
        private string _tooltip;

        public Component_Button()
        {
            InitialComponent();
        }

        public string Tooltip
        {
            get { return _tooltip; }
            set
            {
                // Assigning the same text again skips the ToolTip call.
                if (_tooltip != value)
                {
                    _tooltip = value;
                    Tootip1.SetToolTip(this, _tooltip);
                }
            }
        }
        public Image MouseEnterImage { get; set; }

        private void InitialComponent()
        {
            Tootip1 = new ToolTip();
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            ImageAlign = ContentAlignment.MiddleCenter;
            Margin = new Padding(0, 0, 0, 0);
            Font = PropertyService.RegularFont;
        }

        /// <summary>
        /// Saves the image shown before the hover so OnMouseLeave can put it back; with no
        /// MouseEnterImage set, only the flat style changes.
        /// </summary>
        protected override void OnMouseEnter(System.EventArgs e)
        {
            _MouseLeaveImage = Image;
            if (MouseEnterImage != null)
                Image = MouseEnterImage;
            FlatStyle = FlatStyle.Popup;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            Image = _MouseLeaveImage;
            FlatStyle = FlatStyle.Flat;
            base.OnMouseLeave(e);
        }
    }
}
