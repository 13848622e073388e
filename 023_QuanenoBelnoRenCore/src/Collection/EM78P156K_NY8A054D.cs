/*
 * Supplies a replacement table of R register rules for a conversion definition derived from
 * EM78P156K_NY8A054A, keyed by address 0x00 through 0x0F, with exactly 16 entries. The F and S
 * tables are not overridden here, so they are inherited from the base class. Addresses 0x07 to
 * 0x0E use Rule_Move_R, the only R rule given MoveRegisterTable. Addresses 0x00 to 0x02, 0x05 and
 * 0x06 use Rule_UnMove with a per-address value, and 0x03, 0x04 and 0x0F get their own Rule_Elan_
 * types.
 */
using System.Collections.Generic;

using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// EM78P156K_NY8A054D的轉換定義
    /// </summary>
    internal class EM78P156K_NY8A054D : EM78P156K_NY8A054A
    {
        /// <summary>
        /// Passes all three arguments unchanged to the base constructor. RegisterR reads them back
        /// through this.MoveRegisterTable, this.RegisterStatus and this.Config. Because RegisterR
        /// is expression-bodied, every read builds a new dictionary and new rule objects, so edits
        /// made to a returned table are lost on the next read.
        /// </summary>
        internal EM78P156K_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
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
            { 0x03, new Rule_Elan_R3( this.RegisterStatus, this.Config, 0x003F, false) },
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
            { 0x0f, new Rule_Elan_RF( this.RegisterStatus, this.Config, 0x0027, false) }
        };
    }
}
