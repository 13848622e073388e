/*
 * Callback signature that receives the BaseOption<T> raising it.
 */
namespace Quaneno.Audio.Gui.Core
{
    internal delegate void EnabledChangedEventHandle<T>(BaseOption<T> sender);
}
