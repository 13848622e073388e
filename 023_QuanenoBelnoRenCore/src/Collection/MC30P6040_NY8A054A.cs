/*
 * Supplies one conversion definition's three lookup tables, RegisterR, RegisterF and RegisterS,
 * each mapping a register number to the IConvertRule that handles it. The class extends
 * AbstractConversionDefinition and hands every rule the MoveRegisterTable, RegisterStatus and
 * Config given to its constructor, so all rules built by one instance share that state. Each
 * getter builds a fresh dictionary holding fresh rule objects on every read. MC30P6040_NY8A054D
 * derives from this class, and MC30P6040_NY8A054E derives from that one; each replaces only the
 * RegisterR table.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// RegisterF and RegisterS are inherited unchanged by MC30P6040_NY8A054D and
    /// MC30P6040_NY8A054E, so editing either table here changes those definitions as well.
    /// </summary>
    internal class MC30P6040_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Adds no state of its own; the three arguments go straight to the base and are read back
        /// through MoveRegisterTable, RegisterStatus and Config each time a table getter runs.
        /// </summary>
        internal MC30P6040_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, 
                                    Dictionary<RegisterTypes, List<bool>> registerStatus, 
                                    ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }


        /// <summary>
        /// Keys 0 to 15 and 64 to 79 have entries, and 16 to 63 have none. Only the Rule_Move_R
        /// entries receive MoveRegisterTable (keys 7, 64, 66 to 69 and 71 to 79). The Rule_UnMove
        /// and Rule_Sinomcu_* entries get only RegisterStatus and Config, and some of them also
        /// take a byte argument and a flag.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // The collection initializer calls Add for each entry, so a repeated key throws
                // ArgumentException when this getter runs, not at compile time. Because the
                // dictionary and its rules are rebuilt on every read, a caller holding one
                // returned table owns those rule objects, and changes made to them do not appear
                // in the next read.
                return new Dictionary<byte, IConvertRule>(){
                    { 0, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 1, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 2, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 3, new Rule_Sinomcu_R3(this.RegisterStatus, this.Config, 0x3F, false) },
                    { 4, new Rule_Sinomcu_R4(this.RegisterStatus, this.Config) },
                    { 5, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3F) },
                    { 7, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },

                    { 8, new Rule_Sinomcu_R8_Second(this.RegisterStatus, this.Config) },
                    { 9, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3F) },
                    { 10, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3F) },
                    { 11, new Rule_UnMove(this.RegisterStatus, this.Config, 0x70) },
                    { 12, new Rule_Sinomcu_RC(this.RegisterStatus, this.Config, 0xF7, false) },
                    { 13, new Rule_Sinomcu_RD(this.RegisterStatus, this.Config, 0xFF, false) },
                    { 14, new Rule_Sinomcu_RE(this.RegisterStatus, this.Config, 0x7) },
                    { 15, new Rule_Sinomcu_RF(this.RegisterStatus, this.Config, 0x7, false) },

                    { 64, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 65, new Rule_Sinomcu_R41(this.RegisterStatus, this.Config) },
                    { 66, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 67, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 68, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 69, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 70, new Rule_Sinomcu_R46(this.RegisterStatus, this.Config, 0x3F, false) },
                    { 71, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },

                    { 72, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 73, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 74, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 75, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 76, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 77, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 78, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 79, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                };
            }
        }

        /// <summary>
        /// All sixteen keys, 0 to 15, map to Rule_Move_F, so every entry in this table goes through
        /// MoveRegisterTable and none is a special case.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Like RegisterR, this creates new Rule_Move_F objects on every read. The table
                // stops at key 15, so a higher register number needs a new entry here.
                return new Dictionary<byte, IConvertRule>(){
                    { 0, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 6, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 7, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },

                    { 8, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 11, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 12, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 13, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 14, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 15, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                };
            }
        }

        /// <summary>
        /// Same shape as RegisterF: keys 0 to 15, each a Rule_Move_S built from MoveRegisterTable,
        /// RegisterStatus and Config.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Rebuilt on each read. The derived definitions inherit this table as it stands,
                // so edits here reach them too.
                return new Dictionary<byte, IConvertRule>(){
                    { 0, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 6, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 7, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },

                    { 8, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 11, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 12, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 13, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 14, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 15, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                };
            }
        }
    }
}
