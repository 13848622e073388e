/*
 * Declares a change callback taking old and new values, and an enum of value kinds.
 */
namespace Quaneno.QSpeech.Core
{
    public delegate void ValueChangedEventHandle<in T>(T oldValue, T newValue);

    /// <summary>
    /// Inside this namespace, an unqualified ValueType names this enum rather than
    /// System.ValueType.
    /// </summary>
    public enum ValueType
    {
        Integer,
        Text,
        Enum,
    }
}
