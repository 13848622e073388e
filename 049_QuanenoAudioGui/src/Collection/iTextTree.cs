/*
 * Contract for turning a value of any type into text.
 */
namespace Quaneno.Audio.Gui.Collection
{
    internal interface iTextTree
    {
        string GetText<T>(T value);
    }
}
