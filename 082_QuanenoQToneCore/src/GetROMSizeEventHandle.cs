/*
 * Delegate that returns an int ROM size for a given IC body.
 */
namespace Quaneno.QTone.Core
{
    internal delegate int GetROMSizeEventHandle(ICBody body);
}
