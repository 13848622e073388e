/*
 * Derives from EM78P156K_NY8A054D and replaces only its F register table, so the R rules come from
 * EM78P156K_NY8A054D and the S rules from further up the chain. The F table has one entry per
 * address, 0x00 through 0x0F. Addresses 0x00 to 0x04 and 0x07 to 0x09 use Rule_Move_F with
 * MoveRegisterTable. Addresses 0x05, 0x06, 0x0A and 0x0C use Rule_UnMove. Addresses 0x0B, 0x0D,
 * 0x0E and 0x0F use Rule_Elan_ rules, and the 0x0E and 0x0F rules take no value or flag.
 */
using System.Collections.Generic;

using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// EM78P156K_NY8A054E的轉換定義
    /// </summary>
    internal class EM78P156K_NY8A054E : EM78P156K_NY8A054D
    {
        /// <summary>
        /// Forwards the move table, register status and config to EM78P156K_NY8A054D without
        /// changing them. RegisterF is re-evaluated on each access, so every read returns a fresh
        /// dictionary of fresh rule instances.
        /// </summary>
        internal EM78P156K_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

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
            { 0x06, new Rule_UnMove( this.RegisterStatus, this.Config, 0x003F) },
            { 0x07, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x08, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x09, new Rule_Move_F( this.MoveRegisterTable, this.RegisterStatus, this.Config) },
            { 0x0a, new Rule_UnMove( this.RegisterStatus, this.Config, 0x00FF) },
            { 0x0b, new Rule_Elan_FB_Second( this.RegisterStatus, this.Config, 0x0008, true) },
            { 0x0c, new Rule_UnMove( this.RegisterStatus, this.Config, 0x003F) },
            { 0x0d, new Rule_Elan_FD_Second( this.RegisterStatus, this.Config, 0x003F, false) },
            { 0x0e, new Rule_Elan_FE_Fourth( this.RegisterStatus, this.Config) },
            { 0x0f, new Rule_Elan_FF_First( this.RegisterStatus, this.Config) }
        };
    }
}
