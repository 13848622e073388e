/*
 * Generic callback type that takes one BaseOption<T> of the same type argument.
 */
namespace Quaneno.QSpeech.Core
{
    public delegate void EnabledChangedEventHandle<T>(BaseOption<T> sender);
}
