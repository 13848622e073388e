/*
 * Minimal option contract: a read-write enabled flag and display text.
 */
namespace Quaneno.QSpeech.Core
{
    public interface IOptionBase
    {
        bool Enabled { get; set; }
        string Text { get; set; }
    }
}
