/*
 * Variant of MC30P6030_NY8A054A that replaces only the R register table and inherits RegisterF and
 * RegisterS unchanged. Its RegisterR keeps the parent's 32 addresses and the same rule class at
 * every address, differing only in three byte arguments: 0x0A passes 0xbf instead of 0x3f, and
 * 0x0E and 0x0F pass 0x27 instead of 0x07.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Derives from MC30P6030_NY8A054A rather than the abstract base so the F and S tables come
    /// from there; MC30P6030_NY8A054E in turn derives from this class.
    /// </summary>
    class MC30P6030_NY8A054D : MC30P6030_NY8A054A
    {
        /// <summary>
        /// Forwards all three arguments through MC30P6030_NY8A054A to AbstractConversionDefinition
        /// without change.
        /// </summary>
        internal MC30P6030_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// The whole table is restated rather than patched, so an edit to the parent's RegisterR
        /// does not reach this class; addresses meant to match must be updated in both places.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Like the parent getter, this builds a new dictionary and new rule instances on
                // every read, and a duplicated key would throw at that point.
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
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xd3) },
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
