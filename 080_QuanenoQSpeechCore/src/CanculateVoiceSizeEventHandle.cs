/*
 * Public callback type that takes one NY3Section and returns nothing.
 */
namespace Quaneno.QSpeech.Core
{
    public delegate void CanculateVoiceROMSizeEventHandle(NY3Section section);
}
