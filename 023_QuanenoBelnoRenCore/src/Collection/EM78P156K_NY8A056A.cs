/*
 * Defines a full conversion from AbstractConversionDefinition by overriding all three register
 * tables, R, F and S. Each table maps every address from 0x00 to 0x0F to one rule, and every rule
 * is built from the instance's RegisterStatus and Config. The Move rules also receive
 * MoveRegisterTable. In the S table, all 16 addresses use Rule_Move_S. The R table matches
 * EM78P156K_NY8A054D except at two addresses: 0x03 gets 0x00FF instead of 0x003F, and 0x0F gets
 * 0x0087 instead of 0x0027. Compared with EM78P156K_NY8A054E's F table, 0x06, 0x0C and 0x0D carry
 * 0x00FF instead of 0x003F, and 0x0E uses Rule_Elan_FE_First(0x002F, true) instead of
 * Rule_Elan_FE_Fourth.
 */
using System.Collections.Generic;

using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// EM78P156K_NY8A056A的轉換定義
    /// </summary>
    internal class EM78P156K_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Hands the three arguments straight to AbstractConversionDefinition, and the table
        /// properties read them back from there. Because RegisterR, RegisterF and RegisterS are
        /// expression-bodied, each access constructs a new dictionary with new rule objects. Two
        /// reads of the same property therefore never return the same instance. A byte outside 0x00
        /// to 0x0F has no entry in any of the tables.
        /// </summary>
        internal EM78P156K_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// R暫存器規則
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_UnMove( this.RegisterStatus, this.Config, 0x00FF) },
            { 0x01, new Rule_UnMove( this.RegisterStatus, this.Config, 0x00FF) },
            { 0x02, new Rule_UnMove( this.RegisterStatus, this.Config, 0x00FF) },
            { 0x03, new Rule_Elan_R3( this.RegisterStatus, this.Config, 0x00FF, false) },
            { 0x04, new Rule_Elan_R4( this.RegisterStatus, this.Config, 0x00C0, true) },
            { 0x05, new Rule_UnMove( this.RegisterStatus, this.Config, 0x000F) },
            { 0x06, new Rule_UnMove( this.RegisterStatus, this.Config, 0x00FF) },
            { 0x07, new Rule_Move_R( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x08, new Rule_Move_R( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x09, new Rule_Move_R( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0a, new Rule_Move_R( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0b, new Rule_Move_R( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0c, new Rule_Move_R( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0d, new Rule_Move_R( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0e, new Rule_Move_R( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0f, new Rule_Elan_RF( this.RegisterStatus, this.Config, 0x0087, false) }
        };

        /// <summary>
        /// F暫存器規則
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x01, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x02, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x03, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x04, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x05, new Rule_UnMove( this.RegisterStatus, this.Config, 0x000F) },
            { 0x06, new Rule_UnMove( this.RegisterStatus, this.Config, 0x00FF) },
            { 0x07, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x08, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x09, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0a, new Rule_UnMove( this.RegisterStatus, this.Config, 0x00FF) },
            { 0x0b, new Rule_Elan_FB_Second( this.RegisterStatus, this.Config, 0x0008, true) },
            { 0x0c, new Rule_UnMove( this.RegisterStatus, this.Config, 0x00FF) },
            { 0x0d, new Rule_Elan_FD_Second( this.RegisterStatus, this.Config, 0x00FF, false) },
            { 0x0e, new Rule_Elan_FE_First( this.RegisterStatus, this.Config, 0x002F, true) },
            { 0x0f, new Rule_Elan_FF_First( this.RegisterStatus, this.Config) }
        };

        /// <summary>
        /// S暫存器規則
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x01, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x02, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x03, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x04, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x05, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x06, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x07, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x08, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x09, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0a, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0b, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0c, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0d, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0e, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0f, new Rule_Move_S( this.MoveRegisterTable, this.RegisterStatus, this.Config) }
        };
    }
}
