/*
 * Output target for code generation, taking directives, name-value aliases, blank lines and raw
 * text.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen
{
    internal interface IRenderBridge
    {
        void OutputDirective(string value);
        void OutputAlias(string name, object value);
        void OutputBlankLine();
        void Output(string text);
    }
}
