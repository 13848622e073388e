/*
 * Supplies the register rule tables for MC30P6060_NY8A056A by overriding three lookup properties
 * of AbstractConversionDefinition, each mapping a register address byte to an IConvertRule.
 * RegisterR covers addresses 0x00 to 0x0F and 0x40 to 0x4F with a mix of Rule_UnMove, Rule_Move_R
 * and Rule_Sinomcu_ rules, while RegisterF and RegisterS give each address 0x00 to 0x0F a
 * Rule_Move_F or Rule_Move_S. Every rule is built from the same RegisterStatus and Config, and the
 * move rules also receive MoveRegisterTable, so all entries work against one set of shared
 * objects. Because the properties are expression-bodied, each read builds a new dictionary with
 * new rule objects.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// MC30P6060和NY8A056A的寄存器规则
    /// </summary>
    class MC30P6060_NY8A056A: AbstractConversionDefinition
    {
        /// <summary>
        /// Hands the move table, the per-type status lists and the config to the base unchanged and
        /// does nothing else; the tables below reach these values only through the
        /// MoveRegisterTable, RegisterStatus and Config members.
        /// </summary>
        internal MC30P6060_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Holds 32 entries: 0x00 to 0x0F and 0x40 to 0x4F, with no key for 0x10 to 0x3F. Only
        /// 0x07, 0x40, 0x42 to 0x44, 0x47, 0x49 and 0x4A get Rule_Move_R and the move table; the
        /// rest use Rule_UnMove or a Rule_Sinomcu_ rule built from status and config alone, most
        /// with a trailing byte, such as 0x3F for both 0x09 and 0x0A. For example, key 0x05 yields
        /// Rule_UnMove with 0x0F, while the MC30P6070_NY8A050D table maps the same key to
        /// Rule_Move_R. Each read constructs all 32 rules anew, so state held inside a rule object
        /// does not carry over between reads.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>() {
            { 0x00, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x01, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x02, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x03, new Rule_Sinomcu_R3(RegisterStatus,Config,0x7F) },
            { 0x04, new Rule_Sinomcu_R4(RegisterStatus,Config) },
            { 0x05, new Rule_UnMove(RegisterStatus,Config,0x0F) },
            { 0x06, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x07, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x08, new Rule_Sinomcu_R8_Fourth(RegisterStatus,Config) },
            { 0x09, new Rule_UnMove(RegisterStatus,Config,0x3F) },
            { 0x0A, new Rule_UnMove(RegisterStatus,Config,0x3F) },
            { 0x0B, new Rule_UnMove(RegisterStatus,Config,0x7F) },
            { 0x0C, new Rule_Sinomcu_RC(RegisterStatus,Config,0xF7) },
            { 0x0D, new Rule_Sinomcu_RD(RegisterStatus,Config,0xFF) },
            { 0x0E, new Rule_Sinomcu_RE(RegisterStatus,Config,0x07) },
            { 0x0F, new Rule_Sinomcu_RF(RegisterStatus,Config,0x87) },

            { 0x40, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x41, new Rule_Sinomcu_R41(RegisterStatus,Config) },
            { 0x42, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x43, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x44, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x45, new Rule_Sinomcu_R45(RegisterStatus,Config,0x0F) },
            { 0x46, new Rule_Sinomcu_R46(RegisterStatus,Config,0xFF) },
            { 0x47, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x48, new Rule_Sinomcu_R48_Second(RegisterStatus,Config) },
            { 0x49, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x4A, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x4B, new Rule_Sinomcu_R4B(RegisterStatus,Config) },
            { 0x4C, new Rule_Sinomcu_R4C(RegisterStatus,Config) },
            { 0x4D, new Rule_Sinomcu_R4D(RegisterStatus,Config) },
            { 0x4E, new Rule_Sinomcu_R4E(RegisterStatus,Config) },
            { 0x4F, new Rule_Sinomcu_R4F(RegisterStatus,Config) },
        };

        /// <summary>
        /// Maps each of the 16 addresses 0x00 to 0x0F to its own Rule_Move_F, all built with the
        /// same move table, status and config, so no F address here takes an unmoved or
        /// chip-specific rule; a lookup of 0x0A returns the same kind of rule as 0x00.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x01, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x02, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x03, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x04, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x05, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x06, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x07, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x08, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x09, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0A, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0B, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0C, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0D, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0E, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0F, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
        };

        /// <summary>
        /// Same shape as RegisterF but with Rule_Move_S for every address 0x00 to 0x0F, so all 16
        /// go through the move table; this table, like RegisterF, is entry for entry the same as in
        /// MC30P6070_NY8A050D.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>()
        {
            { 0x00,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x01,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x02,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x03,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x04,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x05,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x06,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x07,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x08,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x09,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0A,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0B,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0C,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0D,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0E,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            { 0x0F,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
        };
    }
}
