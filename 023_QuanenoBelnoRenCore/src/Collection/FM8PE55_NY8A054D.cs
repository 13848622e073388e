/*
 * Supplies the R rule tables for two closely related conversion definitions. Each table maps the
 * sixteen byte keys 0x00 to 0x0F to a rule object built from the register status map and the
 * config. FM8PE55_NY8A054E derives from FM8PE55_NY8A054D and repeats its table, so the two match
 * everywhere except at key 0x08. Only RegisterR is overridden in these classes. Everything else
 * comes from FM8PE55_NY8A054A.
 */
namespace Quaneno.BelnoRen.Core.Collection {
    internal class FM8PE55_NY8A054D : FM8PE55_NY8A054A {
        /// <summary>
        /// Passes the move table, the per-register status map and the config to the base
        /// constructor unchanged and without checks. The rule tables below read them back through
        /// MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        internal FM8PE55_NY8A054D(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<RegisterTypes, System.Collections.Generic.List<byte>>> moveRegisterTable, System.Collections.Generic.Dictionary<RegisterTypes, System.Collections.Generic.List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) {
        }

        /// <summary>
        /// This is an expression-bodied property that uses new(), so every read builds a new
        /// dictionary and new rule instances. Changes made to a returned table are therefore not
        /// seen by later reads. Keys 0x07 and 0x0D get Rule_Move_R, the only rules in this table
        /// given MoveRegisterTable. Every other key except 0x0A takes a literal byte mask as its
        /// third argument. There is no entry for any key above 0x0F.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, Rule.IConvertRule> RegisterR => new() {
            { 0x00, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x01, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x02, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x03, new Rule.Rule_Feeling_R3(RegisterStatus, Config,0b00111111) },
            { 0x04, new Rule.Rule_Feeling_R4(RegisterStatus, Config,0b00111111) },
            { 0x05, new Rule.Rule_UnMove(RegisterStatus, Config,0b00001111) },
            { 0x06, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x07, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule.Rule_Feeling_R8_Third(RegisterStatus, Config,0b11010011) },
            { 0x09, new Rule.Rule_UnMove(RegisterStatus, Config,0b00111111) },
            { 0x0A, new Rule.Rule_Feeling_RA(RegisterStatus, Config) },
            { 0x0B, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x0C, new Rule.Rule_UnMove(RegisterStatus, Config,0b00111111) },
            { 0x0D, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule.Rule_Feeling_RE_Second(RegisterStatus, Config,0b00000101) },
            { 0x0F, new Rule.Rule_Feeling_RF(RegisterStatus, Config,0b00100101) },
        };
    }

    internal class FM8PE55_NY8A054E : FM8PE55_NY8A054D {
        internal FM8PE55_NY8A054E(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<RegisterTypes, System.Collections.Generic.List<byte>>> moveRegisterTable, System.Collections.Generic.Dictionary<RegisterTypes, System.Collections.Generic.List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) {
        }

        /// <summary>
        /// Matches the FM8PE55_NY8A054D table except at key 0x08, where Rule_Feeling_R8_Third
        /// receives 0b10000011 instead of 0b11010011. That change clears bits 6 and 4 and keeps
        /// bits 7, 1 and 0.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, Rule.IConvertRule> RegisterR => new() {
            { 0x00, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x01, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x02, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x03, new Rule.Rule_Feeling_R3(RegisterStatus, Config,0b00111111) },
            { 0x04, new Rule.Rule_Feeling_R4(RegisterStatus, Config,0b00111111) },
            { 0x05, new Rule.Rule_UnMove(RegisterStatus, Config,0b00001111) },
            { 0x06, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x07, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule.Rule_Feeling_R8_Third(RegisterStatus, Config,0b10000011) },
            { 0x09, new Rule.Rule_UnMove(RegisterStatus, Config,0b00111111) },
            { 0x0A, new Rule.Rule_Feeling_RA(RegisterStatus, Config) },
            { 0x0B, new Rule.Rule_UnMove(RegisterStatus, Config,0b11111111) },
            { 0x0C, new Rule.Rule_UnMove(RegisterStatus, Config,0b00111111) },
            { 0x0D, new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule.Rule_Feeling_RE_Second(RegisterStatus, Config,0b00000101) },
            { 0x0F, new Rule.Rule_Feeling_RF(RegisterStatus, Config,0b00100101) },
        };
    }
}
