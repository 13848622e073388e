/*
 * Two-state checker that requires a nop right after sleep, or after a single-argument movar to
 * OSCCR (0x09). S0 waits for one of those triggers and then moves to S1. S1 checks the very next
 * instruction, warns W32814 at its location if it is not nop, and always returns to S0. Mnemonic
 * matching here is exact and case-sensitive. The state persists across Validate calls, so
 * instructions must arrive in program order.
 */
namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    internal class NY8SleepNopRule : IAbsInstValidateRule
    {
        IErrorCollect ec;

        public NY8SleepNopRule(IErrorCollect ec)
        {
            this.ec = ec;
            this.S0 = new S0AcceptSleep(this);
            this.S1 = new S1AcceptNop(this);
            this.state = S0;
        }
        State state;
        abstract class State
        {
            public abstract State Next(ISrcLoc srcLoc, Chips.IRiscInstruction inst, int[] args);
        }
        S0AcceptSleep S0;
        class S0AcceptSleep : State
        {
            NY8SleepNopRule me;
            public S0AcceptSleep(NY8SleepNopRule me)
            {
                this.me = me;
            }
            public override State Next(ISrcLoc srcLoc, Chips.IRiscInstruction inst, int[] args)
            {
                if (inst.Mnemonic.Equals("sleep"))
                    return me.S1;
                else if (inst.Mnemonic.Equals("movar") && args != null && args.Length == 1 && args[0] == OSCCR)
                    return me.S1;
                else
                    return this;
            }
        }
        S1AcceptNop S1;
        class S1AcceptNop : State
        {
            NY8SleepNopRule me;
            public S1AcceptNop(NY8SleepNopRule me)
            {
                this.me = me;
            }
            public override State Next(ISrcLoc srcLoc, Chips.IRiscInstruction inst, int[] args)
            {
                if (!inst.Mnemonic.Equals("nop"))
                    me.ec.AddMessage(srcLoc, MessageCode.W32814);
                // The rule returns to S0 even after a non-nop. As a result, a sleep that directly
                // follows sleep is warned but does not start a new check of its own.
                return me.S0;
            }
        }

        const int OSCCR = 0x09; //R9

        public void Finish()
        {
        }

        public void Validate(ISrcLoc srcLoc, Chips.IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            this.state = this.state.Next(srcLoc, inst, args);
        }
    }
}
