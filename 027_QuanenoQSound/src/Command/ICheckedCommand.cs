/*
 * Base for check-box commands: subclasses supply Checked, while Enable and Visible default to true
 * unless overridden.
 */
namespace Quaneno.QSound.Command
{
    internal abstract class absCheckedCommand : ICheckedCommand
    {
        public abstract bool Checked { get; set; }
        public virtual bool Enable { get { return true; } }
        public virtual bool Visible { get { return true; } }
    }
}
