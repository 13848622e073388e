/*
 * The DefaultValue attributes are metadata only; each enum's zero value is already None, so
 * default(T) gives None anyway.
 */
using System.ComponentModel;

namespace Quaneno.QSound.Service
{
    [DefaultValue(NameCase.None)]
    internal enum NameCase { None, Remove, Replace, InsertBefore, InsertAfter }
    [DefaultValue(NumberCase.None)]
    internal enum NumberCase { None, After, Before }
    [DefaultValue(LetterCase.None)]
    internal enum LetterCase { None, Upper, Lower, First }
}
