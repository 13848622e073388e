/*
 * Provides two fixed lookup tables, RegisterR and RegisterF, on top of AM8EB150X_NY8A053A. Each
 * maps every byte key from 0x00 to 0x0F to a rule object built from the MoveRegisterTable,
 * RegisterStatus and Config given to the constructor. Only the Rule_Move_R and Rule_Move_F entries
 * also receive MoveRegisterTable. Any member not overridden here is inherited unchanged.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// NY8A053E
    /// </summary>
    internal class AM8EB150X_NY8A053E : AM8EB150X_NY8A053A
    {
        #region Constructor
        /// <summary>
        /// Forwards all three arguments unchanged to AM8EB150X_NY8A053A; the table getters below
        /// read them back through the inherited MoveRegisterTable, RegisterStatus and Config
        /// members.
        /// </summary>
        internal AM8EB150X_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }
        #endregion

        #region Override
        /// <summary>
        /// R table with seven Rule_Move_R keys (0x07 to 0x0C and 0x0E) and five Rule_UnMove keys.
        /// Keys 0x03, 0x04, 0x0D and 0x0F each get their own Alpha rule, and only Rule_Alpha_R4 is
        /// passed true.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // The collection initializer calls Add for each entry, so a repeated key would
                // throw ArgumentException every time the getter runs rather than overwrite the
                // earlier entry.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x01,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x02,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x03,new Rule_Alpha_R3(RegisterStatus,Config, 0x7F,false)},
                    { 0x04,new Rule_Alpha_R4(RegisterStatus,Config, 0xC0,true)},
                    { 0x05,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x06,new Rule_UnMove(RegisterStatus,Config, 0x3F)},
                    { 0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x08,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x09,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0B,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0C,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0D,new Rule_Alpha_RD_Second(RegisterStatus,Config)},
                    { 0x0E,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0F,new Rule_Alpha_RF(RegisterStatus,Config, 0x47,false)},
                };
            }
        }
        /// <summary>
        /// F table: Rule_Move_F at 0x00 to 0x05, 0x07 and 0x08, Rule_UnMove at 0x06, 0x0A and 0x0C,
        /// and a key-specific Alpha rule at 0x09, 0x0B, 0x0D, 0x0E and 0x0F, all passed false.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // A new dictionary with new rule instances is returned on every read, so changes a
                // caller makes to it are not seen by the next read.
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
                    { 0x09,new Rule_Alpha_F9(RegisterStatus,Config, 0xFF,false)},
                    { 0x0A,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x0B,new Rule_Alpha_FB(RegisterStatus,Config, 0xFF,false)},
                    { 0x0C,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x0D,new Rule_Alpha_FD(RegisterStatus,Config, 0xFF,false)},
                    { 0x0E,new Rule_Alpha_FE(RegisterStatus,Config, 0xF8,false)},
                    { 0x0F,new Rule_Alpha_FF(RegisterStatus,Config, 0xE7,false)},
                };
            }
        }
        #endregion
    }
}
