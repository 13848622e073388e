/*
 * Inherits the R and S tables of EM78P447S_NY8A053A and replaces its F table with one that differs
 * only at 0x0E. There, Rule_Elan_FE_Third is used in place of Rule_Elan_FE_Second, while 0x05
 * keeps Rule_UnMove with 0x0F.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// extend of <see cref="EM78P447S_NY8A053A"/>
    /// </summary>
    class EM78P447S_NY8A053E : EM78P447S_NY8A053A
    {
        /// <summary>
        /// No state of its own; the arguments reach AbstractConversionDefinition through the parent
        /// constructor.
        /// </summary>
        internal EM78P447S_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Restates all sixteen F entries because the override replaces the parent getter, so a
        /// change to an F entry in EM78P447S_NY8A053A has to be repeated here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Built anew on each read, so no rule instance is shared between reads.
                return new Dictionary<byte, IConvertRule>()
            {
                { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0B, new Rule_Elan_FB_Second(RegisterStatus, Config, 0xF0) },
                { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0E, new Rule_Elan_FE_Third(RegisterStatus, Config) },
                { 0x0F, new Rule_Elan_FF_Second(RegisterStatus, Config) }
            };
            }
        }
    }
}
