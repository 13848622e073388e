/*
 * Callback signature receiving the old and new value, with contravariant T.
 */
namespace Quaneno.Audio.Gui.Core
{
    internal delegate void ValueChangedEventHandle<in T>(T oldValue, T newValue);
}
