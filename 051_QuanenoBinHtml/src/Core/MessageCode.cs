/*
 * Message identifiers. Their numeric values follow declaration order, starting from zero.
 */
namespace Quaneno.Bin.Html.Core
{
    enum MessageCode
    {
        M0001,
        M0002,
        M0003,
        M0004
    }
}
