/*
 * Supplies the byte-keyed conversion rule tables for this definition by overriding the three table
 * properties of AbstractConversionDefinition, and keeps no state of its own. The constructor hands
 * the move-register table, the per-register status map and the config straight to the base. Every
 * rule built in the tables is then given the RegisterStatus and Config read back from it, and the
 * table-driven rules also get MoveRegisterTable. RegisterR mixes fixed, register-specific and
 * table-driven rules over 32 keys, while RegisterF and RegisterS map 0x00 through 0x0F uniformly.
 * Each table is rebuilt every time it is read.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Declares no fields; its behaviour is entirely the contents of the three overridden tables
    /// below.
    /// </summary>
    class MC30P6070_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Internal, so only code in the same assembly can create this definition. The move table
        /// is a list of pairs rather than a dictionary, so one RegisterTypes value may appear in it
        /// more than once. The body is empty, so whatever is kept of the three arguments is kept by
        /// the base; the tables read them back through MoveRegisterTable, RegisterStatus and
        /// Config.
        /// </summary>
        internal MC30P6070_NY8A056A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config
        )
            : base(
                  moveRegisterTable,
                  registerStatus,
                  config
            )
        {
            
        }

        /// <summary>
        /// Being expression-bodied, each read allocates a new dictionary and 32 new rule objects,
        /// so no rule instance, or state it holds, carries over between reads. Keys span 0x00–0x0F
        /// and 0x40–0x4F, and 0x10–0x3F have no entry. Eight keys get Rule_UnMove with a byte
        /// argument, ten get Rule_Move_R (the only rules here that also receive MoveRegisterTable),
        /// and fourteen get register-specific rule classes. For example, key 0x06 yields
        /// Rule_UnMove built with 0x3F, while 0x07 yields Rule_Move_R. A repeated key in this
        /// initializer would make Add throw ArgumentException on every read.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterR => new Dictionary<byte, Rule.IConvertRule>
        {
            { 0x0, new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x01, new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x02, new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x03, new Rule.Rule_Sinomcu_R3(RegisterStatus, Config, 0x7F, false) },
            { 0x04, new Rule.Rule_Sinomcu_R4(RegisterStatus, Config) },
            { 0x05, new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x06, new Rule.Rule_UnMove(RegisterStatus, Config, 0x3F) },
            { 0x07, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule.Rule_Sinomcu_R8_Fourth(RegisterStatus, Config) },
            { 0x09, new Rule.Rule_UnMove(RegisterStatus, Config, 0x3F) },
            { 0x0A, new Rule.Rule_UnMove(RegisterStatus, Config, 0x3F) },
            { 0x0B, new Rule.Rule_UnMove(RegisterStatus, Config, 0x70) },
            { 0x0C, new Rule.Rule_Sinomcu_RC(RegisterStatus, Config, 0x37, false) },
            { 0x0D, new Rule.Rule_Sinomcu_RD(RegisterStatus, Config, 0x3F, false) },
            { 0x0E, new Rule.Rule_Sinomcu_RE(RegisterStatus, Config, 0x07) },
            { 0x0F, new Rule.Rule_Sinomcu_RF(RegisterStatus, Config, 0x87, false) },
            { 0x40, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x41, new Rule.Rule_Sinomcu_R41(RegisterStatus, Config) },
            { 0x42, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x43, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x44, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x45, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x46, new Rule.Rule_Sinomcu_R46(RegisterStatus, Config, 0x3F, false) },
            { 0x47, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x48, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x49, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4A, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4B, new Rule.Rule_Sinomcu_R4B(RegisterStatus, Config) },
            { 0x4C, new Rule.Rule_Sinomcu_R4C(RegisterStatus, Config) },
            { 0x4D, new Rule.Rule_Sinomcu_R4D(RegisterStatus, Config) },
            { 0x4E, new Rule.Rule_Sinomcu_R4E(RegisterStatus, Config) },
            { 0x4F, new Rule.Rule_Sinomcu_R4F(RegisterStatus, Config) },
        };

        /// <summary>
        /// Maps each of the sixteen keys 0x00–0x0F to its own new Rule_Move_F, all built from the
        /// same move table, status map and config, so no key here gets a fixed or register-specific
        /// rule. Like RegisterR it is rebuilt on every read, and keys of 0x10 or above have no
        /// entry.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterF => new Dictionary<byte, Rule.IConvertRule>
        {
            { 0x0, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x01, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x02, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x03, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x04, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x05, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x06, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x07, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x09, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0A, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0B, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0C, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0D, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0F, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        };

        /// <summary>
        /// Same shape as RegisterF for the S table: keys 0x00–0x0F each get a separate Rule_Move_S
        /// instance constructed from the move table, status map and config, inside a fresh
        /// dictionary on every read.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterS => new Dictionary<byte, Rule.IConvertRule>
        {
            { 0x0, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x01, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x02, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x03, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x04, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x05, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x06, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x07, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x09, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0A, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0B, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0C, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0D, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0F, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
