/*
 * Keeps AM8EB150X_NY8A054D's RegisterR and AM8EB150X_NY8A054A's RegisterS, replacing only the F
 * table, which differs from its parent's at a single key.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// NY8A054E
    /// </summary>
    internal class AM8EB150X_NY8A054E : AM8EB150X_NY8A054D
    {
        #region Constructor
        /// <summary>
        /// Forwards the arguments unchanged through AM8EB150X_NY8A054D and AM8EB150X_NY8A054A.
        /// </summary>
        internal AM8EB150X_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }
        #endregion

        #region Override
        /// <summary>
        /// Same as AM8EB150X_NY8A054D.RegisterF except that Rule_Alpha_FE at 0x0E gets 0xA8 instead
        /// of 0xF8; every other key and argument, including 0xE7 at 0x0F, matches.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Because the whole table is restated, a later change to the parent's F table will
                // not reach this class unless it is copied here too.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x01,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x02,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x03,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x04,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x05,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x06,new Rule_UnMove(RegisterStatus,Config, 0x3F)},
                    { 0x07,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x08,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x09,new Rule_Alpha_F9(RegisterStatus,Config, 0x3F,false)},
                    { 0x0A,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x0B,new Rule_Alpha_FB(RegisterStatus,Config, 0xFF,false)},
                    { 0x0C,new Rule_UnMove(RegisterStatus,Config, 0x3F)},
                    { 0x0D,new Rule_Alpha_FD(RegisterStatus,Config, 0x3F,false)},
                    { 0x0E,new Rule_Alpha_FE(RegisterStatus,Config, 0xA8,false)},
                    { 0x0F,new Rule_Alpha_FF(RegisterStatus,Config, 0xE7,false)},
                };
            }
        }
        #endregion
    }
}
