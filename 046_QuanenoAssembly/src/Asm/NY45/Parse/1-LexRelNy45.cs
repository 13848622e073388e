namespace Quaneno.Assembly.Asm.NY45.Parse {
    using System;
    using QUT.Gppg;
    using System.CodeDom.Compiler;

    [GeneratedCode("Gardens Point Parser Generator", "1.5.2")]
    internal abstract class ScanBase : AbstractScanner<ValueType, ParsingLocation> {
        private ParsingLocation __yylloc = new ParsingLocation();
        public override ParsingLocation yylloc { get { return __yylloc; } set { __yylloc = value; } }
        protected virtual bool yywrap() { return true; }
    }

    [GeneratedCode("Gardens Point Parser Generator", "1.5.2")]
    internal class ScanObj {
        public int token;
        public ValueType yylval;
        public ParsingLocation yylloc;
        public ScanObj(int t, ValueType val, ParsingLocation loc) {
            this.token = t; this.yylval = val; this.yylloc = loc;
        }
    }
}
