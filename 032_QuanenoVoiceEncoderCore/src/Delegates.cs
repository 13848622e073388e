/*
 * Event signatures for value changes (old, new) and option enable changes.
 */
namespace Quaneno.VoiceEncoder.Core
{
    public delegate void ValueChangedEventHandle<in T>(T oldValue, T newValue);
    public delegate void EnabledChangedEventHandle<T>(BaseOption<T> sender);
}
