/*
 * ScanBase gives scanners a location property backed by its own LexLocation and a yywrap that
 * returns true; ScanObj bundles one token code with its semantic value and location.
 */
using QUT.Gppg;
using System;

namespace Quaneno.CommandLine.Parser
{
    internal abstract class ScanBase : AbstractScanner<ValueType,LexLocation> {
        private LexLocation __yylloc = new LexLocation();
        public override LexLocation yylloc { get { return __yylloc; } set { __yylloc = value; } }
        protected virtual bool yywrap() { return true; }
    }

    internal class ScanObj {
        public int token;
        public ValueType yylval;
        public LexLocation yylloc;
        public ScanObj( int t, ValueType val, LexLocation loc ) {
            this.token = t; this.yylval = val; this.yylloc = loc;
        }
    }
}
