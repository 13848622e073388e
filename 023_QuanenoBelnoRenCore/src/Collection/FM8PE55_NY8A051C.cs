/*
 * Reuses FM8PE55_NY8A051A's F and S rule tables and its constructor chain, replacing only the
 * register R table. Because the override is a virtual expression-bodied property, reading
 * RegisterR through a base reference still yields this table, with new rule objects on each read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 変換定義(NY8A051C:F:FM8PE55)
    /// </summary>
    internal class FM8PE55_NY8A051C : FM8PE55_NY8A051A
    {
        /// <summary>
        /// This table matches the inherited R table except at key 8, which gets Rule_UnMove with
        /// 211 instead of Rule_Feeling_R8_Third with 211. Key 15 keeps 181 for Rule_Feeling_RF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>()
        {
            { 0, new Rule_UnMove(RegisterStatus,   this.Config, 255)},
            { 1, new Rule_UnMove(RegisterStatus,   this.Config, 255)},
            { 2, new Rule_UnMove(RegisterStatus,   this.Config, 255)},
            { 3, new Rule_Feeling_R3(RegisterStatus, this.Config, 255, false)},
            { 4, new Rule_Feeling_R4(RegisterStatus, this.Config, 255, false)},
            { 5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config)},
            { 6, new Rule_UnMove(RegisterStatus,   this.Config, 255)},
            { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config)},
            { 8, new Rule_UnMove(RegisterStatus,   this.Config, 211)},
            { 9, new Rule_UnMove(RegisterStatus,   this.Config, 63)},
            {10, new Rule_Feeling_RA(RegisterStatus, this.Config)},
            {11, new Rule_UnMove(RegisterStatus,   this.Config, 240)},
            {12, new Rule_UnMove(RegisterStatus,   this.Config, 63)},
            {13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config)},
            {14, new Rule_Feeling_RE_Second(RegisterStatus, this.Config, 5, false)},
            {15, new Rule_Feeling_RF(RegisterStatus, this.Config, 181, false)},
        };

        /// <summary>
        /// Passes its arguments through FM8PE55_NY8A051A's constructor to
        /// AbstractConversionDefinition, so the base receives the same three values either way.
        /// </summary>
        internal FM8PE55_NY8A051C(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config
        ) : base(moveRegisterTable, registerStatus, config)
        { }
    }
}
