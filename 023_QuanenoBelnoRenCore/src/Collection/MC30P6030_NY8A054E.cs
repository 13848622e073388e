/*
 * Variant one level below MC30P6030_NY8A054D that again replaces only RegisterR, inheriting
 * RegisterF and RegisterS from MC30P6030_NY8A054A. Its R table matches the D table at every
 * address except 0x08, whose Rule_UnMove gets 0x83 rather than 0xd3. The 0x0A, 0x0E and 0x0F
 * values that D changed from its parent are kept here as well.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Inherits from MC30P6030_NY8A054D, but because RegisterR is overridden again below, only the
    /// constructor chain and the F and S tables actually come from its ancestors.
    /// </summary>
    class MC30P6030_NY8A054E : MC30P6030_NY8A054D
    {
        /// <summary>
        /// Passes the move table, status lists and config up through both parent constructors
        /// unchanged.
        /// </summary>
        internal MC30P6030_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// A full copy of the D table with the single 0x08 change; as in D, changes to either
        /// parent's RegisterR are not picked up here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // A fresh dictionary and fresh rule objects are produced on each read, so rule
                // instances are never shared between two reads of this property.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0x3f) },
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0f) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xf7) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0x83) },
                    { 0x09, new Rule_UnMove(RegisterStatus, Config, 0x3f) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0xbf) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0x7f) },
                    { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0x37) },
                    { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0x37) },
                    { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x27) },
                    { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config, 0x27) },
                    { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                    { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x45, new Rule_Sinomcu_R45(RegisterStatus, Config, 0x0f) },
                    { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0x37) },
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

    }
}
