/*
 * Public callback type with no parameters and no return value.
 */
namespace Quaneno.QSpeech.Core
{
    public delegate void CanculateROMSizeEventHandle();
}
