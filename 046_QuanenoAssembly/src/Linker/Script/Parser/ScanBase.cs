using System;
using System.CodeDom.Compiler;
using QUT.Gppg;

namespace Quaneno.Assembly.Linker.Script.Parser
{
  [GeneratedCodeAttribute("Gardens Point Parser Generator", "1.5.2")]
    internal abstract class ScanBase : AbstractScanner<ValueType,LexLocation> {
    private LexLocation __yylloc = new LexLocation();
    public override LexLocation yylloc { get { return __yylloc; } set { __yylloc = value; } }

    protected virtual bool yywrap() { return true; }
  }
}
