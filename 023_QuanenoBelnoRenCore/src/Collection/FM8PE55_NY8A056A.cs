/*
 * Defines a conversion definition that fills three sixteen-entry rule tables, R, F and S, each
 * keyed by the bytes 0x00 to 0x0F. All three are built from the move table, register status map
 * and config given to the constructor. The R table follows the layout of FM8PE55_NY8A054D but uses
 * wider masks at several keys. The F and S tables are made mostly or wholly of move rules. Each
 * property read builds fresh dictionaries and fresh rule instances.
 */
namespace Quaneno.BelnoRen.Core.Collection {
    /// <summary>
    /// Derives directly from AbstractConversionDefinition rather than from FM8PE55_NY8A054A, so all
    /// three tables are supplied here.
    /// </summary>
    internal class FM8PE55_NY8A056A : AbstractConversionDefinition {
        internal FM8PE55_NY8A056A(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<RegisterTypes, System.Collections.Generic.List<byte>>> moveRegisterTable, System.Collections.Generic.Dictionary<RegisterTypes, System.Collections.Generic.List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) {
        }

        /// <summary>
        /// Compared with the FM8PE55_NY8A054D table, keys 0x03, 0x04, 0x09 and 0x0C use 0b11111111
        /// in place of 0b00111111. Key 0x0F uses 0b10000101 in place of 0b00100101, which sets bit
        /// 7 and clears bit 5. Keys 0x07 and 0x0D still map to Rule_Move_R, the only R rules given
        /// MoveRegisterTable.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, Rule.IConvertRule> RegisterR => new() {
            { 0x00, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x01, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x02, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x03, new Rule.Rule_Feeling_R3(RegisterStatus, Config,0b11111111) },
            { 0x04, new Rule.Rule_Feeling_R4(RegisterStatus, Config,0b11111111) },
            { 0x05, new Rule.Rule_UnMove(RegisterStatus, Config,0b00001111) },
            { 0x06, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x07, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule.Rule_Feeling_R8_Third(RegisterStatus, Config,0b11010011) },
            { 0x09, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x0A, new Rule.Rule_Feeling_RA(RegisterStatus, Config) },
            { 0x0B, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x0C, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x0D, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule.Rule_Feeling_RE_Second(RegisterStatus, Config,0b00000101) },
            { 0x0F, new Rule.Rule_Feeling_RF(RegisterStatus, Config,0b10000101) },
        };
        /// <summary>
        /// Every key maps to Rule_Move_F except three. Key 0x03 uses Rule_Feeling_F3 with no mask,
        /// and keys 0x05 and 0x06 use Rule_UnMove with mask 0b11111111. Those three are the only F
        /// entries not given MoveRegisterTable.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, Rule.IConvertRule> RegisterF => new() {
            { 0x00, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x01, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x02, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x03, new Rule.Rule_Feeling_F3(RegisterStatus, Config) },
            { 0x04, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x05, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x06, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x07, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x09, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0A, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0B, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0C, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0D, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0F, new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        };
        /// <summary>
        /// Each of the sixteen keys gets its own Rule_Move_S instance. An S lookup for any byte
        /// from 0x00 to 0x0F therefore yields a move rule, and no key here takes a mask or a
        /// different rule type.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, Rule.IConvertRule> RegisterS => new() {
            { 0x00, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x01, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x02, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x03, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x04, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x05, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x06, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x07, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x09, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0A, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0B, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0C, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0D, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0F, new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
