using System.CodeDom.Compiler;

#pragma warning disable 1591

namespace Quaneno.Assembly.Asm.TELTENIX.Parse
{
    [GeneratedCodeAttribute("Gardens Point Parser Generator", "1.5.2")]
    internal abstract class ScanBase : QUT.Gppg.AbstractScanner<Quaneno.Assembly.Asm.Parser.IElement, ParsingLocation>
    {
        private ParsingLocation __yylloc = new ParsingLocation();
        public override ParsingLocation yylloc { get { return this.__yylloc; } set { this.__yylloc = value; } }

        protected virtual bool yywrap() { return true; }
    }

}
