/*
 * Supplies a do-nothing implementation of IMenuCommand for toolbar commands to subclass. By
 * default it is enabled, visible and unchecked with empty text, and Run, Paint, OnKeyPress and
 * TextChanged do nothing until overridden.
 */
using Quaneno.Action.Commands.Menu;
using System;
using System.Windows.Forms;

namespace Quaneno.Action.Commands.ToolBar
{
    public class AbstractToolBarCommand : AbstractCommand, IMenuCommand
    {
        public AbstractToolBarCommand(object owner) : base(owner)
        {
        }
        public AbstractToolBarCommand() : base()
        {
        }

        /// <summary>
        /// The toolbar wrappers read IsEnabled, IsChecked and IsVisible through IMenuCommand when
        /// they refresh their state.
        /// </summary>
        public virtual bool IsEnabled { get; set; } = true;

        public virtual bool IsChecked { get; set; } = false;

        public virtual bool IsVisible { get; set; } = true;

        public virtual string Text { get; set;} = string.Empty;

        public override void Run()
        {            
        }

        public override void Paint(PaintEventArgs e)
        {
        }

        public virtual bool OnKeyPress(KeyPressEventArgs e)
        {
            return false;
        }

        public virtual void TextChanged(string text)
        {
        }
    }
}
