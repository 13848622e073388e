/*
 * Defines the rule tables for this conversion definition by overriding RegisterR, RegisterF and
 * RegisterS of AbstractConversionDefinition, holding nothing beyond what the base stores.
 * Construction passes the move-register table, the status map and the config to the base
 * unchanged. Each table property builds its rules from the RegisterStatus and Config exposed by
 * the base, and the move rules also receive MoveRegisterTable. In RegisterR most keys are
 * table-driven, with only eight register-specific rules, while the F and S tables treat all
 * sixteen keys alike.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Has no members of its own apart from the constructor and the three table overrides.
    /// </summary>
    class MC30P6080_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// Only callable from within the assembly. Because the move table is a List of
        /// KeyValuePair, duplicate RegisterTypes entries are allowed and their order is kept. The
        /// empty body leaves all three arguments to the base, from which the tables below read
        /// them.
        /// </summary>
        internal MC30P6080_NY8A050D(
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
        /// Each read builds a new dictionary with 32 freshly constructed rules, so callers that
        /// read twice get distinct rule objects. Keys cover 0x00–0x0F and 0x40–0x4F. Eight keys
        /// (0x00–0x02, 0x06, 0x08–0x0B) use Rule_UnMove with a per-key byte argument. Sixteen
        /// (0x05, 0x07, 0x40, 0x42–0x45, 0x47–0x4F) use Rule_Move_R with the move table. The
        /// remaining eight (0x03, 0x04, 0x0C–0x0F, 0x41, 0x46) use register-specific classes. For
        /// example, 0x08 yields Rule_UnMove built with 0xF7, and 0x4B yields Rule_Move_R.
        /// Duplicating a key here would throw ArgumentException when the property is read.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterR => new Dictionary<byte, Rule.IConvertRule>
        {
            { 0x0, new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x01, new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x02, new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x03, new Rule.Rule_Sinomcu_R3(RegisterStatus, Config, 0x7F, false) },
            { 0x04, new Rule.Rule_Sinomcu_R4(RegisterStatus, Config) },
            { 0x05, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x06, new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x07, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule.Rule_UnMove(RegisterStatus, Config, 0xF7) },
            { 0x09, new Rule.Rule_UnMove(RegisterStatus, Config, 0x3F) },
            { 0x0A, new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x0B, new Rule.Rule_UnMove(RegisterStatus, Config, 0x70) },
            { 0x0C, new Rule.Rule_Sinomcu_RC(RegisterStatus, Config, 0x3F, false) },
            { 0x0D, new Rule.Rule_Sinomcu_RD(RegisterStatus, Config, 0x3F, false) },
            { 0x0E, new Rule.Rule_Sinomcu_RE(RegisterStatus, Config, 0x7F) },
            { 0x0F, new Rule.Rule_Sinomcu_RF(RegisterStatus, Config, 0xFF, false) },
            { 0x40, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x41, new Rule.Rule_Sinomcu_R41(RegisterStatus, Config) },
            { 0x42, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x43, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x44, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x45, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x46, new Rule.Rule_Sinomcu_R46(RegisterStatus, Config, 0xFF, false) },
            { 0x47, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x48, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x49, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4A, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4B, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4C, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4D, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4E, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4F, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
        };

        /// <summary>
        /// Every key from 0x00 to 0x0F maps to a separate Rule_Move_F taking the move table, status
        /// map and config, so this table has no fixed or register-specific entries. It is rebuilt
        /// on each read, and any key outside that range has no entry.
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
        /// Mirrors RegisterF with Rule_Move_S for each of the sixteen keys 0x00–0x0F, again
        /// creating a new dictionary and new rule objects on every read.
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
