/*
 * Supplies the register rule tables for MC30P6070_NY8A050D by overriding the RegisterR, RegisterF
 * and RegisterS lookups of AbstractConversionDefinition, each keyed by a register address byte and
 * returning an IConvertRule. The F and S tables match those of MC30P6060_NY8A056A exactly; the two
 * classes differ only in RegisterR, where this one routes more addresses through Rule_Move_R.
 * Every rule shares the RegisterStatus and Config given to the constructor, and the move rules
 * also share MoveRegisterTable. Each property read creates a fresh dictionary and fresh rule
 * instances.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// MC30P6070和NY8A050D的寄存器规则
    /// </summary>
    class MC30P6070_NY8A050D: AbstractConversionDefinition
    {
        /// <summary>
        /// Passes the three arguments straight to the base with no checks or changes; the tables
        /// read them back only as MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        internal MC30P6070_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Holds 32 entries, 0x00 to 0x0F and 0x40 to 0x4F, leaving 0x10 to 0x3F without a key.
        /// Sixteen addresses use Rule_Move_R: 0x05, 0x07, 0x40, 0x42 to 0x45 and 0x47 to 0x4F,
        /// whereas MC30P6060_NY8A056A gives 0x45, 0x48 and 0x4B to 0x4F chip-specific rules. Other
        /// entries differ only in their byte argument or rule type; for instance 0x0C passes 0xFF
        /// here but 0xF7 there, and 0x08 becomes Rule_UnMove with 0xF7 in place of
        /// Rule_Sinomcu_R8_Fourth. Only 0x41 and 0x46 keep Rule_Sinomcu_ rules in the upper block.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>() {
            { 0x00, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x01, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x02, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x03, new Rule_Sinomcu_R3(RegisterStatus,Config,0x7F) },
            { 0x04, new Rule_Sinomcu_R4(RegisterStatus,Config) },
            { 0x05, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x06, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x07, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x08, new Rule_UnMove(RegisterStatus,Config,0xF7) },
            { 0x09, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x0A, new Rule_UnMove(RegisterStatus,Config,0xFF) },
            { 0x0B, new Rule_UnMove(RegisterStatus,Config,0x7F) },
            { 0x0C, new Rule_Sinomcu_RC(RegisterStatus,Config,0xFF) },
            { 0x0D, new Rule_Sinomcu_RD(RegisterStatus,Config,0xFF) },
            { 0x0E, new Rule_Sinomcu_RE(RegisterStatus,Config,0x7F) },
            { 0x0F, new Rule_Sinomcu_RF(RegisterStatus,Config,0xFF) },

            { 0x40, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x41, new Rule_Sinomcu_R41(RegisterStatus,Config) },
            { 0x42, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x43, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x44, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x45, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x46, new Rule_Sinomcu_R46(RegisterStatus,Config,0xFF) },
            { 0x47, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x48, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x49, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x4A, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x4B, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x4C, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x4D, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x4E, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            { 0x4F, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
        };

        /// <summary>
        /// Gives each address 0x00 to 0x0F a new Rule_Move_F built from the shared move table,
        /// status and config; no F address uses any other rule type, so a change here alters F
        /// handling for this chip pair only.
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
        /// Like RegisterF, but each of the 16 addresses 0x00 to 0x0F gets a Rule_Move_S; since the
        /// getter runs on every access, two reads return separate dictionaries whose rule objects
        /// are not the same instances.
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
