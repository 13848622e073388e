/*
 * Defines three rule tables, RegisterR, RegisterF and RegisterS, directly on
 * AbstractConversionDefinition. It is the base of AM8EB153X_NY8A053E and, through that class, of
 * AM8EB153X_NY8A052E. Each table maps the keys 0x0 to 0xF to one rule object. Rule_Move_R,
 * Rule_Move_F and Rule_Move_S entries receive the move-register table along with status and
 * config. Rule_UnMove and Rule_Alpha entries receive only status, config and a byte argument.
 * Every getter builds a fresh dictionary and fresh rules on each access, so nothing is cached
 * between reads.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB153X_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Stores nothing itself. The three arguments go to AbstractConversionDefinition unchanged,
        /// and the getters below read them back through MoveRegisterTable, RegisterStatus and
        /// Config.
        /// </summary>
        internal AM8EB153X_NY8A053A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// RegisterR has the fewest move entries of the three tables. Only keys 0x7 to 0xE, eight
        /// in all, use Rule_Move_R.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Key 0x4 is the only entry in these three tables whose rule takes a fourth
                // argument, true, alongside 0xC0. Key 0x3 uses Rule_Alpha_R3 with 0x7F, key 0x5
                // uses Rule_UnMove with 0x0F, and key 0xF uses Rule_Alpha_RF with 0x47.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x1, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x2, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x3, new Rule_Alpha_R3(this.RegisterStatus, this.Config, 0x7F) },
                    { 0x4, new Rule_Alpha_R4(this.RegisterStatus, this.Config, 0xC0, true) },
                    { 0x5, new Rule_UnMove(this.RegisterStatus, this.Config, 0x0F) },
                    { 0x6, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x7, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x8, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x9, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xA, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xB, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xC, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xD, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xE, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xF, new Rule_Alpha_RF(this.RegisterStatus, this.Config, 0x47) }
                };
            }
        }

        /// <summary>
        /// AM8EB153X_NY8A053E overrides this table and keeps every entry except keys 0xE and 0xF.
        /// It uses 0xF8 and 0xE7 there in place of the 0xFC and 0xF7 set here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Keys 0x0–0x4, 0x7 and 0x8 use Rule_Move_F. Keys 0x5, 0x6, 0xA and 0xC are
                // Rule_UnMove with 0xFF. Keys 0x9, 0xB, 0xD, 0xE and 0xF each have a dedicated
                // Rule_Alpha_F type.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x1, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x2, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x3, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x4, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x5, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x6, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x7, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x8, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x9, new Rule_Alpha_F9(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xA, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xB, new Rule_Alpha_FB(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xC, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xD, new Rule_Alpha_FD(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xE, new Rule_Alpha_FE(this.RegisterStatus, this.Config, 0xFC) },
                    { 0xF, new Rule_Alpha_FF(this.RegisterStatus, this.Config, 0xF7) }
                };
            }
        }

        /// <summary>
        /// AM8EB153X_NY8A053E and AM8EB153X_NY8A052E inherit this table unchanged, since neither
        /// overrides RegisterS.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Thirteen keys use Rule_Move_S. Keys 0x6 to 0x8 are Rule_UnMove, with 0xFB at 0x7
                // and 0xFF at the other two. The RegisterS tables of AM8EB153X_NY8A051J and
                // AM8EB153X_NY8A051L keep the same layout of rule types. The former uses 0x7F at
                // 0x6 and 0xFF at 0x7; the latter differs from this table only by 0xFF at 0x7.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x1, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x2, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x3, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x4, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x5, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x6, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x7, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFB) },
                    { 0x8, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x9, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xA, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xB, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xC, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xD, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xE, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xF, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }
                };
            }
        }
    }
}
