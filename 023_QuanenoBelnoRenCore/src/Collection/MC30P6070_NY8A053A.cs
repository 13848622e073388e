/*
 * Supplies a conversion definition by overriding the byte-keyed rule tables RegisterR, RegisterF
 * and RegisterS of the AbstractConversionDefinition base. Each table maps a register code to the
 * IConvertRule that handles it. The constructor hands the move table, register status map and
 * config to the base. Every rule built in the tables is given the same RegisterStatus and Config,
 * so all rules share that state. Only the move rules (Rule_Move_R, Rule_Move_F, Rule_Move_S) also
 * receive MoveRegisterTable.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Other definitions derive from this class: MC30P6070_NY8A053E extends it and replaces only
    /// the R table. The constructor only forwards its three arguments, so whatever storing or
    /// checking of them happens is done by the base constructor.
    /// </summary>
    internal class MC30P6070_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal MC30P6070_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {

        }

        /// <summary>
        /// The R table covers codes 0x00–0x0F and 0x40–0x4F, and codes 0x10–0x3F or above 0x4F have
        /// no entry. Because the getter is expression-bodied, each read builds a fresh dictionary
        /// with fresh rule objects, so rule instances are never shared between reads. Only the
        /// Rule_Move_R codes (0x07, 0x40, 0x42–0x45 and 0x47–0x4A) get MoveRegisterTable.
        /// Rule_UnMove entries carry a per-code byte, for example 0xFF for 0x00–0x02 and 0x3F for
        /// 0x06 and 0x09, and several Sinomcu rules take a byte plus a false flag.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0x7F, false) },
            { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
            { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x06, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
            { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xF7) },
            { 0x09, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
            { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0x70) },
            { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0x3F, false) },
            { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0x3F, false) },
            { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x37) },
            { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config, 0xB7, false) },

            { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
            { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0x3F, false) },
            { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0x4B, new Rule_Sinomcu_R4B(RegisterStatus, Config) },
            { 0x4C, new Rule_Sinomcu_R4C(RegisterStatus, Config) },
            { 0x4D, new Rule_Sinomcu_R4D(RegisterStatus, Config) },
            { 0x4E, new Rule_Sinomcu_R4E(RegisterStatus, Config) },
            { 0x4F, new Rule_Sinomcu_R4F(RegisterStatus, Config) },
        };

        /// <summary>
        /// In the F table, each of the sixteen codes 0x00–0x0F gets its own Rule_Move_F built from
        /// MoveRegisterTable, RegisterStatus and Config, and nothing varies per code. As with R,
        /// every read rebuilds the dictionary and all sixteen rules.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x06, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0B, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0F, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        };

        /// <summary>
        /// The S table mirrors F: codes 0x00–0x0F each get a new Rule_Move_S with the same three
        /// arguments, and any code outside that range has no entry in this dictionary.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
