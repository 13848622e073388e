using Quaneno.Core;

namespace Quaneno.QCode.Compiler.CodeGen
{
    /// <summary>
    /// Passes each output on to the wrapped output; subclasses change the text or record it on
    /// the way.
    /// </summary>
    internal abstract class CodeOutputDecorator : ICodeOutput
    {
        private readonly ICodeOutput target;

        protected CodeOutputDecorator(ICodeOutput target)
        {
            this.target = target;
        }

        public virtual void Output(string text, ITextLocation location = null)
        {
            this.target.Output(text, location);
        }
    }
}
