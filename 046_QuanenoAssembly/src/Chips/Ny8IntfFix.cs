/*
 * Reports E00201 when a qualifying instruction addresses register 0xF, or 0x1F on chips with
 * INTE2. The constructor decides once, from the opcode, whether the check applies at all. The
 * message never makes Validate fail.
 */
using System;
using System.Reflection;
using QUT;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Chips;
using Quaneno.Tools;
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly.Chips
{
    class Ny8IntfFix : AbstractRiscInstructionFix
    {
        readonly bool _check_intf_reg;
        bool? _hasINTE2;
        public Ny8IntfFix(IRiscInstImpl inst) : base(inst)
        {
            if (NY8RegisterDefinition.IsOpcodeCanMov_R_To_R((int)Opcode) || Opcode == 0x1c00 || Opcode == 0x1800)
            {
                _check_intf_reg = true;
            }
        }
        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if(!base.Validate(ec, loc, parameters, hasRelocation))
            {
                return false;
            }

            if(!hasRelocation && AccessINTF(parameters))
            {
                ec.AddMessage(loc, MessageCode.E00201, Mnemonic.ToUpper());
            }

            return true;
        }

        private bool AccessINTF(int[] parameters)
        {
            if(!_check_intf_reg)
            {
                return false;
            }

            // With two operands, the check applies only when the second operand is 1.
            if(parameters.Length == 2 && parameters[1] != 1)
            {
                return false;
            }

            if(parameters[0] == 0xf)
            {
                return true;
            }


            // The INTE2 lookup runs at most once per instance, only when first needed, and reads
            // Ic.Body, so Ic must be set by then.
            if(!_hasINTE2.HasValue)
            {
                NY8RegisterXmlSource source = new NY8RegisterXmlSource();
                _hasINTE2 = source.HasINTE2(Ic.Body);
            }

            if(_hasINTE2.Value && parameters[0] == 0x1f)
            {
                return true;
            }

            return false;
        }
    }
}
