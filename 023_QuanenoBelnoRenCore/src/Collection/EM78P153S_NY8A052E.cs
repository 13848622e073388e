/*
 * Supplies the rule tables for EM78P153S_NY8A052E: each of RegisterR and RegisterF maps the byte
 * keys 0x00 to 0x0F to the IConvertRule that handles that key. Every rule is built from the same
 * three values the constructor hands to the base class, so all rules share one move table, one
 * status map and one config. Keys mapped to Rule_Move_R or Rule_Move_F also receive the move
 * table. Most other keys receive a fixed number instead, and Rule_Elan_FF_First receives neither.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class EM78P153S_NY8A052E : EM78P153S_NY8A053E
    {
        /// <summary>
        /// Passes the move table, the per-type status lists and the config straight to the base.
        /// The getters below read them back through MoveRegisterTable, RegisterStatus and Config
        /// each time a table is built.
        /// </summary>
        internal EM78P153S_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable
            , Dictionary<RegisterTypes, List<bool>> registerStatus
            , ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Builds a new dictionary and new rule objects on every read, so edits a caller
                // makes to one returned table never reach the next. Keys 0x07 to 0x0E go to
                // Rule_Move_R and 0x00 to 0x06 carry fixed numbers. Key 0x03 gets 127 and 0x0F
                // gets 167, where EM78P153S_NY8A054A passes 63 and 7.
                return new
                    Dictionary<byte, IConvertRule>
                    {
                        {0x00, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x01, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x02, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x03, new Rule_Elan_R3(RegisterStatus, Config, 127)},
                        {0x04, new Rule_Elan_R4(RegisterStatus, Config, 255)},
                        {0x05, new Rule_UnMove(RegisterStatus, Config, 15)},
                        {0x06, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0F, new Rule_Elan_RF(RegisterStatus, Config, 167)}
                    };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // In this table most keys (0x00–0x04 and 0x07–0x0A) go to Rule_Move_F. Keys 0x05,
                // 0x06, 0x0C and 0x0D carry 207, 255, 255 and 247. A repeated key in this
                // initializer would make Dictionary.Add throw ArgumentException on every read.
                return new
                    Dictionary<byte, IConvertRule>
                    {
                        {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x05, new Rule_UnMove(RegisterStatus, Config, 207)},
                        {0x06, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0B, new Rule_Elan_FB_Second(RegisterStatus, Config, 119)},
                        {0x0C, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x0D, new Rule_Elan_FD_Second(RegisterStatus, Config, 247)},
                        {0x0E, new Rule_Elan_FE_First(RegisterStatus, Config, 211)},
                        {0x0F, new Rule_Elan_FF_First(RegisterStatus, Config)}
                    };
            }
        }
    }
}
