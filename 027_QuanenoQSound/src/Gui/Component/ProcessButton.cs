/*
 * A 90 by 28 button tied to an ICommand looked up by name. It shows the command's text and runs
 * the command on click. Its visibility follows the command's Visible when it paints. RefreshEnable
 * copies Enable and the current text from the command, and only runs when called.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Quaneno.QSound.Gui;
using System.Drawing;
using Quaneno.QSound.Command;
using Quaneno.QSound.Service;
using Quaneno.QSound.Factory;

namespace Quaneno.QSound.Gui.Component
{
    class ProcessButton : Button
    {
        public ProcessButton()
        {
            this.Size = new Size(90, 28);
            this.Font = PropertyService.RegularFont;
        }

        public ProcessButton(string command) : this()
        {
            this.Command = CommandFactory.GetCommand(command);
        }
        private ICommand _command;
        public ICommand Command
        {
            get { return _command; }
            set
            {
                if (_command != value)
                {
                    _command = value;
                }
                // The text is refreshed even when the same command is assigned again.
                if (_command != null)
                {
                    this.Text = _command.Text;
                }
            }
        }

        public void RefreshEnable()
        {
            if (this.Command != null)
            {
                this.Enabled = this.Command.Enable;
                // An empty command text keeps the current caption.
                if (this.Command.Text != string.Empty)
                    this.Text = this.Command.Text;
            }
        }
        public override string Text
        {
            get
            {
                // Text is taken from the command with '&' mnemonic markers removed, so "&Open"
                // reads as "Open".
                if (this.Command is MenuCommand)
                    return this.Command.Text.Replace("&", "");
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        protected override void OnClick(EventArgs e)
        {
            if (this.Command != null)
            {
                this.Command.Run();
            }
            base.OnClick(e);
        }
        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (this.Command != null)
            {
                // Only a visible button gets painted, so this check can hide it; showing it again
                // depends on Visible being set elsewhere.
                if (this.Visible != this.Command.Visible)
                {
                    this.Visible = this.Command.Visible;
                }
            }
            base.OnPaint(pevent);
        }
    }
}
