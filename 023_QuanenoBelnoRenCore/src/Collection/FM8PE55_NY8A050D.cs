/*
 * Supplies one conversion definition by overriding three keyed rule tables, RegisterR, RegisterF
 * and RegisterS, each mapping the byte keys 0 through 15 to an IConvertRule instance. Each rule is
 * built from members exposed by the base class: RegisterStatus and Config always, and
 * MoveRegisterTable as well for the Move rule types. The constructor only forwards its three
 * arguments to AbstractConversionDefinition, which exposes the members the rules are built from.
 * Because the tables are expression-bodied properties, each read builds a fresh dictionary with
 * fresh rule objects, so no rule instance is shared between reads.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 変換定義(NY8A050D:F:FM8PE55)
    /// </summary>
    internal class FM8PE55_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// Register R mixes rule kinds. Keys 5, 7 and 13 get Rule_Move_R, the only rules in this
        /// table that take MoveRegisterTable. The other keys get UnMove or Feeling rules with a
        /// fixed byte argument (255, 211, 63, 240, 5 or 253), except Rule_Feeling_RA, which takes
        /// none. The collection initializer calls Add, so repeating a key throws ArgumentException
        /// whenever the property is read.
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
            {15, new Rule_Feeling_RF(RegisterStatus, this.Config, 253, false)},
        };

        /// <summary>
        /// Register F uses Rule_Move_F for every key except two. Key 3 gets Rule_Feeling_F3, and
        /// key 6 gets Rule_UnMove with 255, the same entry that key 6 has in register R.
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
        /// Register S maps all sixteen keys to Rule_Move_S, so every S entry receives
        /// MoveRegisterTable along with the status and config.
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
        /// Takes the move table, the per-register-type lists of flags and the config, and passes
        /// them unchanged to the base constructor; nothing else runs here.
        /// </summary>
        internal FM8PE55_NY8A050D(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config
        ) : base(moveRegisterTable, registerStatus, config)
        { }
    }
}
