/*
 * Gives the variant whose table equals MC30P6030_NY8A051F's except at 0x08, where Rule_UnMove
 * takes 0b11010011 (0xD3) instead of 0b11010111 (0xD7), clearing bit 2 (0x04) as well. Counting
 * from MC30P6030_NY8A051A's 0xF7, bits 5 and 2 are now both cleared. It derives from
 * MC30P6030_NY8A051F but repeats the whole 32-entry table, since RegisterR replaces rather than
 * merges.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Sits at the end of the chain MC30P6030_NY8A050D → MC30P6030_NY8A051A → MC30P6030_NY8A051F →
    /// this class.
    /// </summary>
    class MC30P6030_NY8A051H : MC30P6030_NY8A051F
    {
        /// <summary>
        /// Forwards its arguments through MC30P6030_NY8A051F and MC30P6030_NY8A051A to
        /// MC30P6030_NY8A050D unchanged.
        /// </summary>
        internal MC30P6030_NY8A051H(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Recomputed on each read like the other variants, yielding a new dictionary with 16
        /// entries in 0x00–0x0F and 16 in 0x40–0x4F. Nothing from MC30P6030_NY8A051F's table is
        /// inherited, so edits there do not reach this class. A duplicated key would throw
        /// ArgumentException on access.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            // 0x3
            { 0x00, new Rule_UnMove(RegisterStatus, Config, 0b11111111) },
            { 0x01, new Rule_UnMove(RegisterStatus, Config, 0b11111111) },
            { 0x02, new Rule_UnMove(RegisterStatus, Config, 0b11111111) },
            { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0b01111111, false) },
            // 0x4
            { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
            { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x06, new Rule_UnMove(RegisterStatus, Config, 0b11110111) },
            { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule_UnMove(RegisterStatus, Config, 0b11010011) },
            { 0x09, new Rule_UnMove(RegisterStatus, Config, 0b00111111) },
            { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0b11111111) },
            { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0b01110000) },
            { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0b00111111, false) },
            { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0b00111111, false) },
            { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config, 0b00110111) },
            { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config, 0b10110111, false) },
            // 0x41
            { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
            { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0b11110111, false) },
            { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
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
