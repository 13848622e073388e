/*
 * Contract for an option with a read-write enabled flag and text.
 */
namespace Quaneno.Audio.Gui.Core
{
    public interface IOptionBase
    {
        bool Enabled { get; set; }
        string Text { get; set; }
    }
}
