/*
 * Contract for a per-type text provider that CollectionText consults before its enum lookup.
 */
namespace Quaneno.OTP_Writing_Times.Core.Collection
{
    internal interface iTextTree
    {
        string GetText<T>(T value);
    }
}
