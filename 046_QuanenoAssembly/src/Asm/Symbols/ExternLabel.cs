/*
 * Label for an external name. It starts with a placeholder address that reads as ROM address 0,
 * prints as "external" and throws NotSupportedException from Advance. SetAddress replaces the
 * placeholder with a real address and marks the label as locally defined. The section index is
 * always 0.
 */
namespace Quaneno.Assembly.Asm.Symbols
{
    internal class ExternLabel : Label
    {
        public ExternLabel(ISrcLoc srcLoc, string name) : base(srcLoc, name, 0)
        {
            IsLocalDefine = false;
            Address = new Addr();
        }

        public bool IsLocalDefine { get; private set; }

        public void SetAddress(IAddress addr)
        {
            IsLocalDefine = true;
            Address = addr;
        }

        private class Addr : IAddress
        {
            public Addr() { RomAddress = 0; }
            public int RomAddress { get; private set; }
            public IAddress Advance(int step)
            {
                throw new System.NotSupportedException();
            }

            public string GetText()
            {
                return "external";
            }
        };

    }
}
