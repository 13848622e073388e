/*
 * Defines the R, F and S register tables for a second variant, built the same way as
 * EM78P447S_NY8A051A: each getter returns a new address-to-IConvertRule dictionary assembled from
 * the inherited MoveRegisterTable, RegisterStatus and Config. Compared with that class, R address
 * 0x05 is Rule_UnMove instead of Rule_Move_R, F address 0x05 becomes Rule_UnMove with 0x0F, and F
 * address 0x0E uses Rule_Elan_FE_Second; the S table is identical. EM78P447S_NY8A053E derives from
 * this class and overrides only RegisterF.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// extend of <see cref="AbstractConversionDefinition"/>
    /// </summary>
    class EM78P447S_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Forwards all three arguments to AbstractConversionDefinition and keeps nothing itself.
        /// </summary>
        internal EM78P447S_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// R table: addresses 0x00–0x06 other than 0x03 are Rule_UnMove with 0xFF, 0x03 and 0x3F
        /// get dedicated rules, and only 0x07–0x0F go through Rule_Move_R with the move table.
        /// Addresses 0x10–0x3E have no entry.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Each read creates new rule instances. Because the initializer uses Add, a second
                // entry for an existing key would make this getter throw ArgumentException.
                return new Dictionary<byte, IConvertRule>()
            {
                { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x03, new Rule_Elan_R3(RegisterStatus, Config, 0xFF) },
                { 0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },

                { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                
                { 0x3F, new Rule_Elan_R3F(RegisterStatus, Config) }
            };
            }
        }

        /// <summary>
        /// F table for 0x00–0x0F. Addresses 0x05 and 0x06 both use Rule_UnMove, but with byte
        /// arguments 0x0F and 0xFF respectively; 0x0B, 0x0E and 0x0F have dedicated rules, and
        /// every other address uses Rule_Move_F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // EM78P447S_NY8A053E overrides this whole getter, so entries here are not merged
                // into its F table.
                return new Dictionary<byte, IConvertRule>()
            {
                { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0B, new Rule_Elan_FB_Second(RegisterStatus, Config, 0xF0) },
                { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0E, new Rule_Elan_FE_Second(RegisterStatus, Config) },
                { 0x0F, new Rule_Elan_FF_Second(RegisterStatus, Config) }
            };
            }
        }

        /// <summary>
        /// S table: all sixteen addresses 0x00–0x0F map to Rule_Move_S, the same layout as in
        /// EM78P447S_NY8A051A.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // A fresh dictionary is built per read, like the other two tables.
                return new Dictionary<byte, IConvertRule>()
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
                { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
            };
            }
        }
    }
}
