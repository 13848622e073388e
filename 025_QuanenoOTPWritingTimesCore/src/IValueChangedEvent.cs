/*
 * Callback carrying a value's previous and new state; it is contravariant in T.
 */
namespace Quaneno.OTP_Writing_Times.Core
{
    public delegate void ValueChangedEventHandle<in T>(T oldValue, T newValue);

}
