/*
 * Base contract for parsed elements, each carrying a settable source location.
 */
namespace Quaneno.Assembly.Asm.Parser
{
    internal interface IElement
    {
        ISrcLoc Location { get; set; }
    }
}
