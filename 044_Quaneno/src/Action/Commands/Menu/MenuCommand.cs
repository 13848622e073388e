/*
 * Menu item that binds a ToolStripMenuItem to a command chosen by MenuCommandType. The constructor
 * gets the command from MenuCommandFactory and child items from MenuSubItemFactory, then pulls
 * enabled and checked state from the command. Clicks run the command against the caller, and the
 * Tag setter passes its value into the command types that take one. UpdateStatus and UpdateText
 * recurse into child MenuCommand items, so calling them on a top item refreshes its whole submenu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    public class MenuCommand : ToolStripMenuItem, IStatusUpdate
    {
        /// <summary>
        /// The object that commands act on, assigned as Owner again before each Run.
        /// </summary>
        readonly object caller = null;
        protected ICommand command;
        private object tag;

        public MenuCommand(object caller, MenuCommandType type, string label)
            : this(caller, type, label, null) { }
        public MenuCommand(object caller, MenuCommandType type, string label, Image img)
        {
            ImageTransparentColor = Color.White;
            RightToLeft = RightToLeft.Inherit;
            this.caller = caller;
            Name = MenuCommandTypeWords.GetString(type);
            Type = type;
            // The result is dereferenced on the next line, so the factory must return a command
            // for every type this item is built with.
            command = MenuCommandFactory.Create(type);
            command.Owner = caller;

            if (label?.Length > 0)
            {
                Text = label;
            }
            if (img != null)
            {
                Image = img;
            }

            // Child items must exist before UpdateStatus and UpdateText run, since both walk
            // DropDownItems.
            UpdateDropDownList();
            UpdateStatus();
            UpdateText();
        }
        #region event handlers

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            if (command != null)
            {
                command.Owner = caller;
                command.Run();
            }
        }
        /// <summary>
        /// The submenu is rebuilt from the factory before each opening, so its children reflect the
        /// caller's current state.
        /// </summary>
        protected override void OnDropDownShow(EventArgs e)
        {
            UpdateDropDownList();

            base.OnDropDownShow(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Only a checked item lets the command draw; the command paints first and the base
            // item paints afterwards.
            if (CheckState == CheckState.Checked)
            {
                command?.Paint(e);
            }
            base.OnPaint(e);
        }
        #endregion

        #region IStatusUpdate Members
        public virtual void UpdateStatus()
        {
            foreach (ToolStripItem item in DropDownItems)
            {
                (item as MenuCommand)?.UpdateStatus();
            }

            bool flagEnabled = true;
            bool flagChecked = false;

            // Commands that are not an IMenuCommand leave the item enabled and unchecked.
            if (flagEnabled && command is IMenuCommand)
            {
                flagEnabled = ((IMenuCommand)command).IsEnabled;
                flagChecked = ((IMenuCommand)command).IsChecked;
            }

            Visible = true;
            Enabled = flagEnabled; //toolStripTextBox是否可用，显示为灰色不可更改//
            Checked = flagChecked;  //表示是否显示为选中状态，如果只是一个命令按钮，可以考虑不处理//
        }
        public virtual void UpdateText()
        {
            foreach (ToolStripItem item in DropDownItems)
            {
                (item as MenuCommand)?.UpdateText();
            }

            if (command is IMenuCommand icommand)
            {
                icommand.Text = Text;
            }
        }

        /// <summary>
        /// The getter asks the command every time, so the value UpdateStatus assigns is not what
        /// callers read back.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                bool result = true;
                if (command is IMenuCommand icommand)
                {
                    result &= icommand.IsEnabled;
                }

                return result;
            }
        }
        #endregion
        #region Private utilities
        private void UpdateDropDownList()
        {
            // When the factory returns null or no items, the existing submenu is kept; otherwise
            // it is replaced. Shortcut keys are reassigned on every call.
            ToolStripItem[] items = MenuSubItemFactory.Create(caller, Type);
            ShortcutKeys = MenuShortcutKeysFactory.Create(Type);
            if (items?.Length > 0)
            {
                DropDownItems.Clear();
                DropDownItems.AddRange(items);
            }
        }
        /// <summary>
        /// The casts assume the factory built the matching class for each type. Paste ignores the
        /// tag, and types not listed skip it.
        /// </summary>
        private void SetTagContent()
        {
            switch (Type)
            {
                case MenuCommandType.Add:
                    ((AddCommand)command).Tag = tag;
                    break;
                case MenuCommandType.GradualChange:
                    ((GradualChangeCommand)command).Tag = tag;
                    break;
                case MenuCommandType.NoChange:
                    ((NoChangeCommand)command).Tag = tag;
                    break;
                case MenuCommandType.OnRoute:
                    ((OnRouteCommand)command).Tag = tag;
                    break;
                case MenuCommandType.Paste:
                    break;
                case MenuCommandType.Properties:
                    ((PropertiesCommand)command).Tag = tag;
                    break;
            }
        }
        #endregion

        public object Tag
        {
            get { return this.tag; }
            // The value reaches the command at once, so set Tag before the click that needs it.
            set
            {
                this.tag = value;
                SetTagContent();
            }
        }
        public MenuCommandType Type { get; }
    }
}
