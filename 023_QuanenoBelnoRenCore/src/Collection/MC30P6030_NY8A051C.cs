/*
 * Gives a variant whose register table matches MC30P6030_NY8A051A entry for entry except at 0x08,
 * where Rule_UnMove gets 0b11111111 (0xFF) instead of 0b11110111 (0xF7), a difference of bit 3
 * alone. The class inherits from MC30P6030_NY8A051A yet restates all 32 entries, because
 * overriding RegisterR swaps out the whole dictionary rather than patching a single key.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Reaches RegisterStatus, Config and MoveRegisterTable through MC30P6030_NY8A051A; RegisterR
    /// is its only override.
    /// </summary>
    class MC30P6030_NY8A051C : MC30P6030_NY8A051A
    {
        /// <summary>
        /// Forwards all three arguments up the chain, through MC30P6030_NY8A051A to
        /// MC30P6030_NY8A050D, without storing anything here.
        /// </summary>
        internal MC30P6030_NY8A051C(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Rebuilt on every read, with 32 entries spread over 0x00–0x0F and 0x40–0x4F. None of the
        /// overrides defers to base.RegisterR, so a change meant for all the related variants has
        /// to be copied into each one. A duplicate key here throws ArgumentException when the
        /// property is read, not when the class is constructed.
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
            { 0x08, new Rule_UnMove(RegisterStatus, Config, 0b11111111) },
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
