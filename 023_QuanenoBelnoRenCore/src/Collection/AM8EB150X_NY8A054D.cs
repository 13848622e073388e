/*
 * Reuses AM8EB150X_NY8A054A's setup but substitutes its own R and F tables, keeping the inherited
 * RegisterS table. Both tables match the parent's entry for entry except at key 0x0F, where only
 * the byte argument changes. AM8EB150X_NY8A054E in turn derives from this class.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// NY8A054D
    /// </summary>
    internal class AM8EB150X_NY8A054D : AM8EB150X_NY8A054A
    {
        #region Constructor
        /// <summary>
        /// Hands the arguments through AM8EB150X_NY8A054A, whose constructor passes them unchanged
        /// to AbstractConversionDefinition.
        /// </summary>
        internal AM8EB150X_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }
        #endregion

        #region Override
        /// <summary>
        /// Identical to AM8EB150X_NY8A054A.RegisterR except that Rule_Alpha_RF at 0x0F gets 0x67
        /// instead of 0x47; AM8EB150X_NY8A054E inherits this table as is.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Each class builds its own full dictionary, so editing a key here leaves the
                // parent's table untouched; a value meant to be shared must be changed in both
                // places.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x01,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x02,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x03,new Rule_Alpha_R3(RegisterStatus,Config, 0x3F,false)},
                    { 0x04,new Rule_Alpha_R4(RegisterStatus,Config, 0xC0,true)},
                    { 0x05,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x06,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x08,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x09,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0B,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0C,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0D,new Rule_Alpha_RD_Third(RegisterStatus,Config)},
                    { 0x0E,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0F,new Rule_Alpha_RF(RegisterStatus,Config, 0x67,false)},
                };
            }
        }

        /// <summary>
        /// Identical to AM8EB150X_NY8A054A.RegisterF except that Rule_Alpha_FF at 0x0F gets 0xE7
        /// instead of 0xC7, the same value AM8EB150X_NY8A053E uses there.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // AM8EB150X_NY8A054E overrides this table, so changes here do not reach that
                // class.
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
                    { 0x0E,new Rule_Alpha_FE(RegisterStatus,Config, 0xF8,false)},
                    { 0x0F,new Rule_Alpha_FF(RegisterStatus,Config, 0xE7,false)},
                };
            }
        }
        #endregion
    }
}
