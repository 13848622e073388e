/*
 * Supplies, for one device conversion definition, the tables that map register addresses in the R,
 * F and S groups to the rule objects that convert instructions touching them. The file also has
 * one standalone rule that writes with fixed arguments. The definition hands the move table,
 * register status and config it receives to the base class, and every rule it builds is
 * constructed from those same references. Each table property builds a fresh dictionary and fresh
 * rule objects on every read, so rules carry nothing from one read to the next except what lives
 * in the shared status and move table.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Declares no fields of its own; its behaviour is the three overridden table properties plus
    /// whatever the base class does with them.
    /// </summary>
    class MC30P6080_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes all three arguments straight to the base constructor and does nothing else.
        /// </summary>
        internal MC30P6080_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable
            , Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Maps R-group addresses 0x00–0x0F and 0x40–0x4F; addresses 0x10–0x3F have no key, so a
        /// lookup for them finds nothing in this table. The eight Rule_Move_R entries (0x07, 0x40,
        /// 0x42–0x44, 0x47, 0x49, 0x4A) are the only R rules given MoveRegisterTable. The rest get
        /// only status and config, some with a byte and a false flag that vary per address, for
        /// example 0x0F for 0x05 against 0xFF for 0x00.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterR
        {
            get
            {
                // A new dictionary is returned on every read, so changes a caller makes to it are
                // lost on the next read; a caller that needs one set of rule instances across a
                // run has to keep the returned object.
                return new Dictionary<byte, Rule.IConvertRule>()
                {
                    { 0x00, new Rule.Rule_UnMove(RegisterStatus,this.Config,(byte)0xFF) },
                    { 0x01, new Rule.Rule_UnMove(RegisterStatus,this.Config,(byte)0xFF) },
                    { 0x02, new Rule.Rule_UnMove(RegisterStatus,this.Config,(byte)0xFF) },
                    { 0x03, new Rule.Rule_Sinomcu_R3(RegisterStatus,this.Config,(byte)0x7F,false) },
                    { 0x04, new Rule.Rule_Sinomcu_R4(RegisterStatus,this.Config) },
                    { 0x05, new Rule.Rule_UnMove(RegisterStatus,this.Config,(byte)0x0F) },
                    { 0x06, new Rule.Rule_UnMove(RegisterStatus,this.Config,(byte)0xFF) },
                    { 0x07, new Rule.Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x08, new Rule.Rule_Sinomcu_R8_Fourth(RegisterStatus,this.Config) },
                    { 0x09, new Rule.Rule_UnMove(RegisterStatus,this.Config,(byte)0xFF) },
                    { 0x0A, new Rule.Rule_UnMove(RegisterStatus,this.Config,(byte)0x3F) },
                    { 0x0B, new Rule.Rule_UnMove(RegisterStatus,this.Config,(byte)0x7F) },
                    { 0x0C, new Rule.Rule_Sinomcu_RC(RegisterStatus,this.Config,(byte)0xF7,false) },
                    { 0x0D, new Rule.Rule_Sinomcu_RD(RegisterStatus,this.Config,(byte)0xFF,false) },
                    { 0x0E, new Rule.Rule_Sinomcu_RE(RegisterStatus,this.Config,(byte)0x07) },
                    { 0x0F, new Rule.Rule_Sinomcu_RF(RegisterStatus,this.Config,(byte)0x87,false) },
                    { 0x40, new Rule.Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x41, new Rule.Rule_Sinomcu_R41(RegisterStatus,this.Config) },
                    { 0x42, new Rule.Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x43, new Rule.Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x44, new Rule.Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x45, new Rule.Rule_Sinomcu_R45(RegisterStatus,this.Config,(byte)0x0F,false) },
                    { 0x46, new Rule.Rule_Sinomcu_R46(RegisterStatus,this.Config,(byte)0xFF,false) },
                    { 0x47, new Rule.Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x48, new Rule.Rule_Sinomcu_R48_Second(RegisterStatus,this.Config) },
                    { 0x49, new Rule.Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x4A, new Rule.Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x4B, new Rule.Rule_Sinomcu_R4B(RegisterStatus,this.Config) },
                    { 0x4C, new Rule.Rule_Sinomcu_R4C(RegisterStatus,this.Config) },
                    { 0x4D, new Rule.Rule_Sinomcu_R4D(RegisterStatus,this.Config) },
                    { 0x4E, new Rule.Rule_Sinomcu_R4E(RegisterStatus,this.Config) },
                    { 0x4F, new Rule.Rule_Sinomcu_R4F(RegisterStatus,this.Config) },
                };
            }
        }
        /// <summary>
        /// Every F-group address 0x00–0x0F maps to its own Rule_Move_F built from the move table,
        /// status and config. No address in this group gets a device-specific rule, and addresses
        /// above 0x0F have no entry.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterF
        {
            get
            {
                return new Dictionary<byte, Rule.IConvertRule>()
                {
                    { 0x00, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x01, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x02, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x03, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x04, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x05, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x06, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x07, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x08, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x09, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0A, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0B, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0C, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0D, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0E, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0F, new Rule.Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config) },
                };
            }
        }
        /// <summary>
        /// Same shape as RegisterF, but for the S group: sixteen keys, 0x00 through 0x0F, each with
        /// a separate Rule_Move_S instance built from the same move table, status and config.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterS
        {
            get
            {
                return new Dictionary<byte, Rule.IConvertRule>()
                {
                    { 0x00, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x01, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x02, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x03, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x04, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x05, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x06, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x07, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x08, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x09, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0A, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0B, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0C, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0D, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0E, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                    { 0x0F, new Rule.Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config) },
                };
            }
        }
    }

    /// <summary>
    /// Standalone rule that takes no move table, only register status and config, and passes the
    /// same fixed arguments to its write whatever instruction it is given.
    /// </summary>
    class Rule_HC18E010A_R8 : Rule.Abstract_ConvertRule
    {
        public Rule_HC18E010A_R8(Dictionary<RegisterTypes,List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config) 
        {}

        /// <summary>
        /// Returns the result of the base write helper for the instruction, or false if that call
        /// throws.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // The literals 0x06, 0xFF and false go to the base helper with the instruction
                // unchanged; these three values are the only thing that distinguishes this rule,
                // so changing what it writes means changing them here.
                return WriteMaskRFegister(instruction, 0x06, 0xFF, false);
            }
            catch 
            {
                // The bare catch swallows every exception, so a caller gets the same false whether
                // the write returned false or failed, and no exception detail leaves this method.
                return false;
            }
        }
    }
}
