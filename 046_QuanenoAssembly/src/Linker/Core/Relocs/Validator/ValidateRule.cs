/*
 * Base of a chain of relocation checks. Check runs this rule's ExecuteRule and then passes the
 * same arguments down the chain, so every rule sees every relocated instruction. Subclasses
 * implement ExecuteRule and use the helpers here to decode instruction fields and report messages
 * into the link context.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal abstract class ValidateRule
    {
        protected readonly LinkContext context;
        private ValidateRule next;

        protected ValidateRule(LinkContext context)
        {
            this.context = context;
        }

        public void Check(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
            ExecuteRule(sectionOffset, data, offset, code, relocSymbolName);
            if (next != null)
            {
                next.Check(sectionOffset, data, offset, code, relocSymbolName);
            }
        }

        /// <summary>
        /// Appends to the end of the chain by following the next links and returns the head, so
        /// a.SetNext(b).SetNext(c) builds a, b, c.
        /// </summary>
        public ValidateRule SetNext(ValidateRule next)
        {
            if (this.next == null)
            {
                this.next = next;
            }
            else
            {
                this.next.SetNext(next);
            }

            return this;
        }

        /// <summary>
        /// An override that skips the base call stops the rules after it from getting Finish.
        /// </summary>
        public virtual void Finish()
        {
            if (next != null)
            {
                next.Finish();
            }
        }

        protected int GetOperand1(Chips.IRiscInstruction inst, int code)
        {
            // Operand 1 is read from the low bits; for example, a width of 7 gives mask 0x7F.
            int width = (1 << inst.GetOperands()[0].Width) - 1;
            return (code & width);
        }

        protected int GetOperand2(Chips.IRiscInstruction inst, int code)
        {
            int width = (1 << inst.GetOperands()[1].Width) - 1;
            // Operand 2 is shifted down by its offset before masking; for example, offset 7 and
            // width 3 read bits 7 to 9.
            int shift = inst.GetOperands()[1].Offset;
            return (code >> shift) & width;
        }

        protected bool IsInstruction(Chips.IRiscInstruction inst, int code)
        {
            var msk = (int)inst.GetOpcodeMask();
            // Matches when the code, after the instruction's opcode mask is applied, equals that
            // instruction's opcode.
            return (code & msk) == inst.Opcode;
        }

        protected void RelocError(int address, MessageCode errorcode, params string[] args)
        {
            // The message is tied to the ROM address passed by the rule, which the rules here form
            // as section offset plus instruction offset.
            context.Error.AddError(new RomLocationMessage(address, errorcode, args));
        }

        protected abstract void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName);
    }
}
