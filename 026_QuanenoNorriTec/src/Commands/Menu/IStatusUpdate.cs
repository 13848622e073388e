/*
 * Contract for objects that refresh their status and their displayed text.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    public interface IStatusUpdate
    {
        void UpdateStatus();

        void UpdateText();
    }
}
