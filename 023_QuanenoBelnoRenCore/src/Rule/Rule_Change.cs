/*
 * Converts an instruction through a per-chip register table, with each subclass fixing the
 * register kind (R, F or S). If the instruction's register is a function register, the base class
 * hands the instruction to the rule stored for that register under TargetBody and the kind. Any
 * other register is copied through, with NewIrType and NewBit taking the place of IrType and Bit
 * when they are set.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Change_R : Rule_Change
    {
        public Rule_Change_R(IcBody body, MaskRomId targetBody)
            : base(body, RegisterTypes.R, targetBody)
        {
        }
    }

    internal class Rule_Change_F : Rule_Change
    {
        public Rule_Change_F(IcBody body, MaskRomId targetBody)
            : base(body, RegisterTypes.F, targetBody)
        {
        }
    }

    internal class Rule_Change_S : Rule_Change
    {
        public Rule_Change_S(IcBody body, MaskRomId targetBody)
            : base(body, RegisterTypes.S, targetBody)
        {
        }
    }

    /// <summary>
    /// Body, Type and TargetBody are set once in the constructor, and only Type differs between the
    /// three subclasses.
    /// </summary>
    internal abstract class Rule_Change : IConvertRule
    {
        protected IcBody Body { get; }
        protected RegisterTypes Type { get; }
        protected MaskRomId TargetBody { get; }

        protected Rule_Change(IcBody body, RegisterTypes type, MaskRomId targetBody)
        {
            Body = body;
            Type = type;
            TargetBody = targetBody;
        }

        public virtual bool Excuse(Instruction instruction)
        {
            return RegisterChange(instruction, Type);
        }

        private bool RegisterChange(Instruction instruction, RegisterTypes type)//变址寻址转换
        {
            try
            {
                // An instruction with no register can't be converted here and gives false.
                if (instruction.Register != null)
                {
                    if (Body.IsFunctionRegister(instruction.Register.Value))
                    {
                        // A function register that has no entry for TargetBody and Type gives
                        // false instead of falling back to a plain copy.
                        return Body.RegisterCollection[TargetBody][type].ContainsKey(instruction.Register.Value)
                            ? Body.RegisterCollection[TargetBody][type][instruction.Register.Value].Excuse(instruction)
                            : false;
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.NewBit ?? instruction.Bit);
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                // An exception from the lookups or from the delegated rule becomes false.
                return false;
            }
        }
    }
}
