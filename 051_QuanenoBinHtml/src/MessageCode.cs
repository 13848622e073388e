/*
 * Four message codes; the names carry no further meaning in this code.
 */
namespace Quaneno.Bin.Html
{
    enum MessageCode
    {
        M0001,
        M0002,
        M0003,
        M0004,
    }
}
