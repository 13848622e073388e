/*
 * A CheckBox bound to an ICommand that CommandFactory looks up by name. Assigning the command
 * copies its checked state and text to the box, and every later change of Checked writes back to
 * the command and runs it.
 */
using System;
using System.Windows.Forms;
using Quaneno.QSound.Service;
using Quaneno.QSound.Command;
using Quaneno.QSound.Factory;

namespace Quaneno.QSound.Gui.Component
{
    class Component_CheckBox : CheckBox
    {
        public Component_CheckBox()
        {
            this.SuspendLayout();
            this.Font = PropertyService.RegularFont;
            this.AutoSize = true;
            this.ResumeLayout();
        }

        public Component_CheckBox(string com) : this()
        {
           this.Command =  CommandFactory.GetCommand(com);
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
                    if (_command != null)
                    {
                        // Changing Checked here raises OnCheckedChanged, which already sees the
                        // new command, so the command runs if its state differs from the box's.
                        this.Checked = _command?.Checked ?? false;
                        this.Text = _command.Text;
                    }
                }
            }
        }
        protected override void OnCheckedChanged(EventArgs e)
        {
            if (this.Command != null)
            {
                this.Command.Checked = this.Checked;
                this.Command.Run();
            }
            base.OnCheckedChanged(e);
        }
    }
}
