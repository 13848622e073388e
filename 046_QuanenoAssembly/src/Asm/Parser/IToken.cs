/*
 * Leaf parse element exposing its read-only source text alongside its location.
 */
namespace Quaneno.Assembly.Asm.Parser
{
    internal interface IToken : IElement
    {
        string Text { get; }
    }
}
