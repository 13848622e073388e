/*
 * Concrete base for toolbar commands. It keeps the same state defaults as menu commands (enabled,
 * visible, unchecked, empty text) and adds overridable hooks for key presses and text changes.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    /// <summary>
    /// Because it implements IMenuCommand, MenuCommand reads its IsEnabled and IsChecked like any
    /// menu command's.
    /// </summary>
    public class AbstractToolBarCommand : AbstractCommand, IMenuCommand, ICommand
    {
        public AbstractToolBarCommand(object owner) : base(owner)
        {
        }

        public AbstractToolBarCommand()
        {
        }

        public override void Paint(PaintEventArgs e)
        {
        }

        public override void Run()
        {
        }

        /// <summary>
        /// The base version ignores the key and returns false; subclasses override it to react.
        /// </summary>
        public virtual bool OnKeyPress(KeyPressEventArgs e)
        {
            return false;
        }

        public virtual void TextChanged(string text)
        {
        }

        public virtual bool IsChecked { get; set; }

        public virtual bool IsEnabled { get; set; } = true;

        public virtual bool IsVisible { get; set; } = true;

        public virtual string Text { get; set; } = string.Empty;
    }
}
