/*
 * Reuses the R table of AM8EB151X_NY8A054D and replaces only its F table. That table matches the
 * parent's entry for entry except at key 0x0E, where Rule_Alpha_FE receives 0xA8 instead of 0xF8.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Derives from AM8EB151X_NY8A054D so that class's RegisterR override is inherited unchanged.
    /// </summary>
    internal class AM8EB151X_NY8A054E : AM8EB151X_NY8A054D
    {
        /// <summary>
        /// Adds no state; the arguments pass straight through to AM8EB151X_NY8A054D's constructor.
        /// </summary>
        public AM8EB151X_NY8A054E(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }
        /// <summary>
        /// The whole dictionary is redefined here rather than adjusted, so a later change to the
        /// parent's F table does not reach this class. Like the parent's table, it builds a new
        /// dictionary and new rules on each read.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
        {
            {0x00,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x01,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x02,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x03,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x04,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x05,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x06,new Rule_UnMove(RegisterStatus,Config,0x3F)},
            {0x07,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x08,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x09,new Rule_Alpha_F9(RegisterStatus,Config,0x3F,false)},
            {0x0A,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x0B,new Rule_Alpha_FB(RegisterStatus,Config,0xFF,false)},
            {0x0C,new Rule_UnMove(RegisterStatus,Config,0x3F)},
            {0x0D,new Rule_Alpha_FD(RegisterStatus,Config,0x3F,false)},
            {0x0E,new Rule_Alpha_FE(RegisterStatus,Config,0xA8,false)},
            {0x0F,new Rule_Alpha_FF(RegisterStatus,Config,0xE7,false)},
        };
    }
}
