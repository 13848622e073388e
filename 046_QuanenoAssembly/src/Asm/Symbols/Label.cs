/*
 * Symbol naming a ROM address within a section. Numeric evaluation returns the address's
 * RomAddress together with the label itself, and string evaluation is refused with E11007. The
 * protected constructor passes a null address, so a subclass must set Address before Evaluate is
 * called.
 */
using Quaneno.Assembly.Asm.Expressions;
namespace Quaneno.Assembly.Asm.Symbols
{
    internal class Label : AbstractSymbol
    {
        protected Label(ISrcLoc srcLoc, string name, int sectionIndex)
            : this(srcLoc, name, null, sectionIndex)
        {
        }
        
        public Label(ISrcLoc srcLoc, string name, IAddress addr, int sectionIndex):
            base(srcLoc, name)
        {
            Address = addr;
            SectionIndex = sectionIndex;
        }
        
        public int SectionIndex { get; private set; }
        public IAddress Address { get; protected set; }

        public override string ToString()
        {
            return string.Format("Label {0} = 0x{1}", Name, Address);
        }

        public override EvalResult Evaluate()
        {
            return new EvalResult(Address.RomAddress, this);
        }
        public override EvalResult EvalString()
        {
            var ret = new EvalResult();
            ret.SetMessage(MessageCode.E11007, Name);
            return ret;
        }
    }
}
