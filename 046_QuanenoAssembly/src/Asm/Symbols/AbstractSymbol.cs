/*
 * Base for assembler symbols. It holds the name, the defining location and a defined flag, which
 * is set true at construction. Numeric and string evaluation are left to subclasses.
 */
using Quaneno.Assembly.Asm.Expressions;
namespace Quaneno.Assembly.Asm.Symbols
{
    internal abstract class AbstractSymbol : ISymbol
    {
        protected AbstractSymbol(ISrcLoc srcLoc, string name)
        {
            DefineLocation = srcLoc;
            Name = name;
            IsDefined = true;
        }

        public string Name { get; set; }
        public bool IsDefined { get; set; }
        public ISrcLoc DefineLocation { get; private set; }

        public abstract EvalResult Evaluate();
        public abstract EvalResult EvalString();
    }
}
