/*
 * Internal callback type returning an int for an ICBody and a bool alignment flag.
 */
namespace Quaneno.QSpeech.Core
{
    internal delegate int GetROMSizeEventHandle(ICBody body, bool sizeAlignment);
}
