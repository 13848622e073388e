/*
 * Reuses the R and S tables of EM78P447S_NY8A051A and supplies its own F table. That table matches
 * the parent's entry for entry except at 0x0E, where Rule_Elan_FE_Third, which takes no byte
 * argument, replaces Rule_Elan_FE_First with 0xF3.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// extend of <see cref="EM78P447S_NY8A051A"/>
    /// </summary>
    class EM78P447S_NY8A051H : EM78P447S_NY8A051A
    {
        /// <summary>
        /// Adds no state; the arguments pass through the parent constructor to the base.
        /// </summary>
        internal EM78P447S_NY8A051H(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Replaces the parent's F table wholesale, so a later edit to any other F entry in
        /// EM78P447S_NY8A051A is not seen here and must be copied over by hand.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Built anew on each read, like the parent's tables.
                return new Dictionary<byte, IConvertRule>()
            {
                { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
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
