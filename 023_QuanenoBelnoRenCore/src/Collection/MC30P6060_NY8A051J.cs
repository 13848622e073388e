/*
 * Defines the rule table for a variant that matches MC30P6060_NY8A051F except at address 0x48,
 * where Rule_Sinomcu_R48_Fourth replaces Rule_Sinomcu_R48_First. It keeps the parent's
 * Rule_Sinomcu_R8_Third entry at 0x08. The constructor hands the move-register table, the status
 * map and the config to the base chain. The RegisterR getter builds its rule objects from those
 * stored members on every read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Inherits through MC30P6060_NY8A051F and MC30P6060_NY8A051A down to MC30P6060_NY8A050D. Only
    /// RegisterR is replaced.
    /// </summary>
    internal class MC30P6060_NY8A051J : MC30P6060_NY8A051F
    {
        /// <summary>
        /// Adds no logic. Its arguments reach MC30P6060_NY8A050D unchanged through two intermediate
        /// constructors.
        /// </summary>
        internal MC30P6060_NY8A051J(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// A full override that ignores the parent's table. Any change to MC30P6060_NY8A051F's
        /// entries must be repeated here to take effect for this variant.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Holds 32 entries at 0x00 to 0x0F and 0x40 to 0x4F, recreated with new rule
                // objects on every read. A duplicate key would throw ArgumentException from Add.
                // Rule_UnMove, Rule_Sinomcu_R3, Rule_Sinomcu_RC to RF and Rule_Sinomcu_R46 take a
                // third byte argument. The others take only the status map and the config, and
                // Rule_Move_R also takes MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0x7F) },
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                    { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Sinomcu_R8_Third(RegisterStatus, Config) },
                    { 0x09, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0x70) },
                    { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0x3F) },
                    { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0x3F) },
                    { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x37) },
                    { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config, 0xB7) },
                    { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                    { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0xFF) },
                    { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x48, new Rule_Sinomcu_R48_Fourth(RegisterStatus, Config) },
                    { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4B, new Rule_Sinomcu_R4B(RegisterStatus, Config) },
                    { 0x4C, new Rule_Sinomcu_R4C(RegisterStatus, Config) },
                    { 0x4D, new Rule_Sinomcu_R4D(RegisterStatus, Config) },
                    { 0x4E, new Rule_Sinomcu_R4E(RegisterStatus, Config) },
                    { 0x4F, new Rule_Sinomcu_R4F(RegisterStatus, Config) },
                };
            }
        }
    }
}
