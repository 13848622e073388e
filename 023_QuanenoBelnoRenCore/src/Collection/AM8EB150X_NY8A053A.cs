/*
 * Defines the R, F and S register rule tables in full, each a dictionary keyed 0 to 15 and rebuilt
 * with fresh rule objects on every property read, so a key above 15 has no entry and nothing
 * carries between reads except the references the rules are given. Move rules receive
 * MoveRegisterTable along with RegisterStatus and Config, while Rule_UnMove gets a byte argument
 * and each Alpha rule gets a byte and a flag instead of the move table. The getters only read
 * inherited fields and never call one another, so they can be read in any order.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Derives straight from AbstractConversionDefinition, so each of R, F and S below is the whole
    /// rule set for this definition.
    /// </summary>
    class AM8EB150X_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Adds no state; the arguments go unchanged to AbstractConversionDefinition, from which
        /// the getters read MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        internal AM8EB150X_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }
        /// <summary>
        /// Rレジスタ変換規定
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Returns a new dictionary each time, so rule objects are never reused across reads.
            get
            {
                // Slots 0 to 2, 5 and 6 are Rule_UnMove, slots 7 to 14 are Rule_Move_R, and slots
                // 3, 4 and 15 take dedicated rules. Rule_Alpha_R4 is the only one here passed true
                // as its flag.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 1, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 2, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 3, new Rule_Alpha_R3(this.RegisterStatus, this.Config, 0x7F, false) },
                    { 4, new Rule_Alpha_R4(this.RegisterStatus, this.Config, 0xC0, true) },
                    { 5, new Rule_UnMove(this.RegisterStatus, this.Config,0xFF) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config,0x3F) },
                    { 7, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 8, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 11, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 12, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 13, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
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
            // Rebuilt on each read like the R table.
            get
            {
                // Slots 0 to 5, 7 and 8 are Rule_Move_F, slots 6, 10 and 12 are Rule_UnMove, and
                // slots 9, 11, 13, 14 and 15 take dedicated rules, each passed false as its flag.
                // Among the byte arguments, only slots 6, 14 and 15 pass something other than
                // 0xff.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config,0x3f) },
                    { 7, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 8, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Alpha_F9(this.RegisterStatus, this.Config, 0xff, false) },
                    { 10, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 11, new Rule_Alpha_FB(this.RegisterStatus, this.Config, 0xff, false) },
                    { 12, new Rule_UnMove(this.RegisterStatus, this.Config,0xFF) },
                    { 13, new Rule_Alpha_FD(this.RegisterStatus, this.Config, 0xff, false) },
                    { 14, new Rule_Alpha_FE(this.RegisterStatus, this.Config, 0xFC, false) },
                    { 15, new Rule_Alpha_FF(this.RegisterStatus, this.Config, 0xF7, false) },
                };
            }
        }
        /// <summary>
        /// Sレジスタ変換規定
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Rebuilt on each read; AM8EB150X_NY8A051L carries the same table except at slot 7.
            get
            {
                // Slots 6, 7 and 8 are Rule_UnMove, passing 0xff, 0xfb and 0xff. Every other slot
                // is Rule_Move_S, the only kind in this table given MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 7, new Rule_UnMove(this.RegisterStatus, this.Config,0xfb) },
                    { 8, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 9, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 11, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 12, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 13, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 14, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 15, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                };
            }
        }
    }
}
