/*
 * Defines the conversion rules for this variant as three byte-keyed tables, RegisterR, RegisterF
 * and RegisterS, over keys 0 through 15. Each entry is an IConvertRule built on the base's
 * RegisterStatus and Config, plus MoveRegisterTable for the Move types. FM8PE55_NY8A051C derives
 * from this class and replaces only RegisterR, so the F and S tables here serve both types. Every
 * property read constructs new rule instances, and the constructor just forwards its arguments to
 * AbstractConversionDefinition.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 変換定義(NY8A051A:F:FM8PE55)
    /// </summary>
    internal class FM8PE55_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// This table is identical to the register R table of FM8PE55_NY8A050D except at key 15,
        /// whose Rule_Feeling_RF receives 181 here rather than 253. Keys 5, 7 and 13 are the only
        /// Move entries; the others pass fixed byte values such as 255, 211, 63 and 240. A repeated
        /// key would make the initializer's Add throw.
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
            { 8, new Rule_Feeling_R8_Third(RegisterStatus, this.Config, 211)},
            { 9, new Rule_UnMove(RegisterStatus,   this.Config, 63)},
            {10, new Rule_Feeling_RA(RegisterStatus, this.Config)},
            {11, new Rule_UnMove(RegisterStatus,   this.Config, 240)},
            {12, new Rule_UnMove(RegisterStatus,   this.Config, 63)},
            {13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config)},
            {14, new Rule_Feeling_RE_Second(RegisterStatus, this.Config, 5, false)},
            {15, new Rule_Feeling_RF(RegisterStatus, this.Config, 181, false)},
        };

        /// <summary>
        /// This table also serves the derived class, because FM8PE55_NY8A051C does not override it.
        /// Every key uses Rule_Move_F except key 3, which gets Rule_Feeling_F3, and key 6, which
        /// gets Rule_UnMove with 255.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
        {
            {  0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            {  1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            {  2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            {  3, new Rule_Feeling_F3(RegisterStatus, this.Config)},
            {  4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            {  5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            {  6, new Rule_UnMove(RegisterStatus,   this.Config, 255)},
            {  7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            {  8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            {  9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            { 10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            { 11, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            { 12, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            { 13, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            { 14, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
            { 15, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
        };

        /// <summary>
        /// All sixteen S keys map to Rule_Move_S. A change here also reaches FM8PE55_NY8A051C,
        /// which inherits this table unchanged.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>()
        {
            { 0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            { 1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            { 2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            { 3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            { 4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            { 5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            { 6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            { 7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            { 8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            { 9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            {10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            {11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            {12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            {13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            {14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
            {15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
        };

        /// <summary>
        /// Forwards the move table, the status flag lists and the config to the base unchanged.
        /// FM8PE55_NY8A051C's constructor calls this one with its own arguments.
        /// </summary>
        internal FM8PE55_NY8A051A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config
        ) : base(moveRegisterTable, registerStatus, config)
        { }
    }
}
