/*
 * Supplies the R and F register rule tables, each a dictionary from keys 0 to 15 to rule objects,
 * and takes the S table and all other behaviour from AM8EB150X_NY8A051B. Every rule is handed the
 * RegisterStatus and Config held by this instance, and each move rule also gets MoveRegisterTable,
 * so all rules built from one instance share those references.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB150X_NY8A051J derives from this class, keeping these R and F tables and replacing only
    /// the S table.
    /// </summary>
    class AM8EB150X_NY8A051H : AM8EB150X_NY8A051B
    {
        /// <summary>
        /// Adds no state; the arguments go unchanged to the base, and the getters below read
        /// MoveRegisterTable, RegisterStatus and Config from it.
        /// </summary>
        internal AM8EB150X_NY8A051H(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }
        /// <summary>
        /// Rレジスタ変換規定
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // A new dictionary and new rules are built on each read, so a caller's edits to the
            // returned dictionary do not reach the next read; a key above 15 has no entry.
            get
            {
                // Slots 5, 7 to 12 and 14 use Rule_Move_R. Compared with the R table of
                // AM8EB150X_NY8A053A, slot 5 is a move rule rather than Rule_UnMove, slot 6 passes
                // 0xFF rather than 0x3F, and slot 13 uses Rule_Alpha_RD_Third rather than a move
                // rule.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 1, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 2, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 3, new Rule_Alpha_R3(this.RegisterStatus, this.Config, 0x7F, false) },
                    { 4, new Rule_Alpha_R4(this.RegisterStatus, this.Config, 0xC0, true) },
                    { 5, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config,0xFF) },
                    { 7, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 8, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 11, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 12, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 13, new Rule_Alpha_RD_Third(this.RegisterStatus, this.Config) },
                    { 14, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 15, new Rule_Alpha_RF(this.RegisterStatus, this.Config, 0x47, false) },
                };
            }
        }
        /// <summary>
        /// Fレジスタ変換規定
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Rebuilt on each read like the R table; slots 0 to 5, 7 and 8 use Rule_Move_F.
            get
            {
                // Compared with AM8EB150X_NY8A053A, the byte arguments differ at slots 6, 9 and 11
                // to 15, and slot 11 passes true as its flag where that class passes false.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 7, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 8, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Alpha_F9(this.RegisterStatus, this.Config, 0x3F, false) },
                    { 10, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 11, new Rule_Alpha_FB(this.RegisterStatus, this.Config, 0x0F, true) },
                    { 12, new Rule_UnMove(this.RegisterStatus, this.Config,0x3F) },
                    { 13, new Rule_Alpha_FD(this.RegisterStatus, this.Config, 0x3F, false) },
                    { 14, new Rule_Alpha_FE(this.RegisterStatus, this.Config, 0xF8, false) },
                    { 15, new Rule_Alpha_FF(this.RegisterStatus, this.Config, 0xE7, false) },
                };
            }
        }
    }
}
