/*
 * Defines a variant of MC30P6070_NY8A053A that reuses its constructor path, F table and S table,
 * and supplies its own R table. The only rule choice that differs from the parent is code 0x08,
 * which here goes to Rule_Sinomcu_R8_Fourth instead of a Rule_UnMove with argument 0xF7.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// This class inherits from the concrete parent rather than the abstract base, so any change to
    /// the parent's RegisterF or RegisterS also applies here. The constructor only forwards its
    /// arguments to the parent.
    /// </summary>
    internal class MC30P6070_NY8A053E : MC30P6070_NY8A053A
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal MC30P6070_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {

        }

        /// <summary>
        /// This table fully replaces the parent's R table rather than patching it. Every entry is
        /// listed again, so an edit to the parent's R table does not reach this class unless it is
        /// repeated here. Rule_Sinomcu_R8_Fourth at 0x08 takes only RegisterStatus and Config, with
        /// no byte argument. As in the parent, each read builds new dictionary and rule instances.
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
            { 0x08, new Rule_Sinomcu_R8_Fourth(RegisterStatus, Config) },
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
    }
}
