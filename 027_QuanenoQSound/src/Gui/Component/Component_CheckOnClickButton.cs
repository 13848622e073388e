/*
 * A flat button that flips its Clicked flag on each click and is drawn in popup style while the
 * flag is on; the flag changes before base.OnClick, so Click handlers read the new state.
 */
using System;
using System.Windows.Forms;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{
    internal class Component_CheckOnClickButton : Button
    {
        public Component_CheckOnClickButton()
        {
            Font = PropertyService.RegularFont;
            FlatStyle = FlatStyle.Flat;
        }

        public bool Clicked { get; private set; }

        protected override void OnClick(EventArgs e)
        {
            Clicked = !Clicked;
            FlatStyle = Clicked ? FlatStyle.Popup : FlatStyle.Flat;
            base.OnClick(e);
        }
    }
}
