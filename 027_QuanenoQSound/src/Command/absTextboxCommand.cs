/*
 * Base for text-box commands: subclasses supply Text, while Enable and Visible default to true
 * unless overridden.
 */
namespace Quaneno.QSound.Command
{
    internal abstract class absTextboxCommand : ITextboxCommand
    {
        public abstract string Text { get; set; }
        public virtual bool Enable { get { return true; } }
        public virtual bool Visible { get { return true; } }
    }
}
