/*
 * Defines the register rule table for a variant whose RegisterR matches MC30P6060_NY8A051A's
 * except at address 0x08, where Rule_UnMove gets 0xFF instead of 0xF7. Everything else is
 * inherited from MC30P6060_NY8A051A. That includes the constructor chain that stores the
 * move-register table, the status map and the config used when the rules are built.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// MC30P6060_NY8A051F also extends MC30P6060_NY8A051A rather than this class, so the 0x08
    /// change here is not seen there.
    /// </summary>
    internal class MC30P6060_NY8A051C : MC30P6060_NY8A051A
    {
        /// <summary>
        /// Forwards the three arguments without change through MC30P6060_NY8A051A to
        /// MC30P6060_NY8A050D.
        /// </summary>
        internal MC30P6060_NY8A051C(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Replaces the parent table as a whole and does not call base.RegisterR. Entries must
        /// therefore be restated in full here, and an address added to the parent's table is not
        /// picked up.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Built anew on each property read, with 32 keys from 0x00 to 0x0F and 0x40 to
                // 0x4F. A duplicate key would make the initializer's Add throw ArgumentException.
                // The Rule_Move_R entries at 0x05, 0x07, 0x40, 0x42 to 0x45, 0x47, 0x49 and 0x4A
                // are the only ones handed MoveRegisterTable.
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
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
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
                    { 0x48, new Rule_Sinomcu_R48_First(RegisterStatus, Config) },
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
