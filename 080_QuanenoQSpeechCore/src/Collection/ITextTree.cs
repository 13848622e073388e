/*
 * Looks up text for a value of any type through one generic method.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    internal interface ITextTree
    {
        string GetText<T>(T value);
    }
}
