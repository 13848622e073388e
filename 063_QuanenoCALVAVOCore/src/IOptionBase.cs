/*
 * Minimal option contract: an enabled flag plus editable display text.
 */
namespace Quaneno.CALVAVO.Core
{
    public interface IOptionBase
    {
        bool Enabled { get; set; }
        string Text { get; set; }
    }
}
