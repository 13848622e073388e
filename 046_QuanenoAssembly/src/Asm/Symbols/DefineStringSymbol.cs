/*
 * Symbol holding a string value. String evaluation returns the stored text, while numeric
 * evaluation always yields an E11260 message. GetBuffer encodes the text with BufferEncoding,
 * which is UTF-8 unless changed.
 */
using System.Text;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.Symbols
{
    internal class DefineStringSymbol : AbstractSymbol
    {
        public DefineStringSymbol(ISrcLoc srcLoc, string name) : base(srcLoc, name)
        {
            BufferEncoding = Encoding.UTF8;
        }

        public Encoding BufferEncoding { get; set; }
        public string DefineString { get; set; }

        public byte[] GetBuffer()
        {
            return BufferEncoding.GetBytes(DefineString);
        }

        public override EvalResult Evaluate()
        {
            var ret = new EvalResult();
            ret.SetMessage(MessageCode.E11260,new string[0]);
            return ret;
        }

        public override EvalResult EvalString()
        {
            return new EvalResult(DefineString);
        }
    }
}
