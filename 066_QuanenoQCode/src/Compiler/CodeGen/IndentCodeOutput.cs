/*
 * Decorator that puts a fixed number of spaces before every line and then forwards the line, with
 * its location, to the wrapped output.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.CodeGen
{
    internal class IndentCodeOutput : CodeOutputDecorator
    {
        private int indentSize;

        public IndentCodeOutput(ICodeOutput target, int indentSize)
            : base(target)
        {
            this.indentSize = indentSize;
        }

        public override void Output(string text, ITextLocation location)
        {
            // With indentSize 4, "nop" is forwarded as "    nop".
            text = new string(' ', indentSize) + text;
            base.Output(text, location);
        }
    }
}
