/*
 * Maps each of the sixteen addresses 0x00 to 0x0F in three register groups, R, F and S, to a
 * conversion rule for the EM78P153S to NY8A050D pair. Each group is a property override that
 * builds a new dictionary on every read. The rule objects are therefore fresh each time and share
 * only the table, status and config handed in through the constructor. Addresses given a
 * Rule_Move_* rule also get the move-register table. The others get only the status and the
 * config, and most of them also get a byte constant. Every S address uses Rule_Move_S.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The conversion definition of EM78P153S to NY8A050D (404pin package).
    /// </summary>
    class EM78P153S_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// The three arguments go to the base constructor unchanged. The getters below read them
        /// back through the MoveRegisterTable, RegisterStatus and Config properties whenever they
        /// build rules.
        /// </summary>
        internal EM78P153S_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
                Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }

        /// <summary>
        /// In the R group, addresses 0x05 and 0x07 to 0x0E use the move rule, and 0x00 to 0x02 and
        /// 0x06 use Rule_UnMove with 0xFF. Addresses 0x03, 0x04 and 0x0F each have their own rule
        /// with a constant of 0x7F, 0xFF and 0xFF. The NY8A051A table differs only at 0x0F, where
        /// it passes 0xB7.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // A repeated key in this collection initializer throws ArgumentException when the
                // getter runs, so each address must appear exactly once. An address outside 0x00
                // to 0x0F has no entry at all.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x03, new Rule_Elan_R3(RegisterStatus, Config, 0x7F, complementSet: false) },
                    {0x04, new Rule_Elan_R4(RegisterStatus, Config, 0xFF, complementSet: false) },
                    {0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0F, new Rule_Elan_RF(RegisterStatus, Config, 0xFF, complementSet: false) }
                };
            }
        }

        /// <summary>
        /// In the F group, 0x06 is the only address below 0x0B left as Rule_UnMove, and it takes
        /// 0xFF. Addresses 0x0B to 0x0F each get their own rule, and 0x0C is an unmoved entry that
        /// takes 0x3F rather than 0xFF. Rule_Elan_FF_First is the one rule in this file built from
        /// only the status and the config.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // The constants 0x78, 0x3F, 0x37 and 0xF7 are repeated exactly by the NY8A051E
                // override. NY8A051A passes 0x3F at 0x0D instead of 0x37.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0B, new Rule_Elan_FB_Second(RegisterStatus, Config, 0x78, complementSet: false) },
                    {0x0C, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                    {0x0D, new Rule_Elan_FD_Second(RegisterStatus, Config, 0x37, complementSet: false) },
                    {0x0E, new Rule_Elan_FE_First(RegisterStatus, Config, 0xF7, complementSet: false) },
                    {0x0F, new Rule_Elan_FF_First(RegisterStatus, Config)}
                };
            }
        }

        /// <summary>
        /// The S group has no special cases. All sixteen addresses map to Rule_Move_S, so each of
        /// them receives the move-register table.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Each read allocates sixteen new Rule_Move_S objects. Callers that need the same
                // instances across lookups must keep the returned dictionary.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
                };
            }
        }
        
    }
}
