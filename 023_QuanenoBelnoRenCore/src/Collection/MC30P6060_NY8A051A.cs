/*
 * Supplies a table that maps register byte addresses to the rule objects that convert them, by
 * overriding RegisterR from MC30P6060_NY8A050D. The constructor only forwards the move-register
 * table, the register status map and the config to the base class. The RegisterR getter then
 * builds its rule objects from those stored members. Three other classes in this document derive
 * from this one, and each replaces the whole table rather than extending it.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// MC30P6060_NY8A051C and MC30P6060_NY8A051F derive from this class but override RegisterR
    /// without calling this version, so an edit to this table does not reach theirs.
    /// </summary>
    internal class MC30P6060_NY8A051A : MC30P6060_NY8A050D
    {
        /// <summary>
        /// Does no work of its own. All three arguments go to the base constructor unchanged, and
        /// RegisterR reads them back through the MoveRegisterTable, RegisterStatus and Config
        /// members.
        /// </summary>
        internal MC30P6060_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Covers 32 addresses in two blocks, 0x00 to 0x0F and 0x40 to 0x4F. Addresses between or
        /// beyond those blocks have no entry.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Each read of the property builds a new dictionary and new rule objects, so two
                // reads never return the same instances. The collection initializer calls Add, so
                // a repeated key would throw ArgumentException when the getter runs. Only the
                // Rule_Move_R entries receive MoveRegisterTable. At 0x08 this table passes 0xF7 as
                // the third Rule_UnMove argument, where MC30P6060_NY8A051C passes 0xFF.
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
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xF7) },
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
