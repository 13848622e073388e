using System.CodeDom.Compiler;

#pragma warning disable 1591                            // Disable missing comment warnings

namespace Quaneno.Assembly.Asm.TELTENIX.Parse
{
    [GeneratedCodeAttribute("Gardens Point Parser Generator", "1.5.2")]
    internal class ScanObj
    {
        public int token;
        public Quaneno.Assembly.Asm.Parser.IElement yylval;
        public ParsingLocation yylloc;

        public ScanObj(int t, Quaneno.Assembly.Asm.Parser.IElement val, ParsingLocation loc) {
            token = t; yylval = val; yylloc = loc;
        }
    }
}
