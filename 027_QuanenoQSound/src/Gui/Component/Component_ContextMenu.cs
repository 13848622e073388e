/*
 * A system-rendered context menu whose items come from the StripItems array. Setting a different
 * array appends its items to those already in the menu, and reassigning the same array instance
 * adds nothing.
 */
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.Component
{
    class Component_ContextMenu: ContextMenuStrip
    {
        public Component_ContextMenu(object owner)
        {
            this.owner = owner;
            this.RenderMode = ToolStripRenderMode.System;
        }
        private System.Windows.Forms.ToolStripItem[] _stripItems;
        public System.Windows.Forms.ToolStripItem[] StripItems
        {
            get
            {
                return _stripItems;
            }
            set
            {
                if (!ReferenceEquals(_stripItems, value))
                {
                    _stripItems = value;
                    this.Items.AddRange(_stripItems);
                }
            }
        }
        object owner;
    }
}
