/*
 * Maps each of the sixteen direct-addressing slots in the R, F and S register groups to a
 * conversion rule by overriding the three table properties of AbstractConversionDefinition. The
 * constructor only forwards the move-register table, the register-status dictionary and the config
 * to the base class. Every rule built here gets those same base-held values, and the three getters
 * read no other state. Each table is rebuilt on every read, so two reads of one property never
 * hand back the same rule objects.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE56_NY8A050D controller code, all following code use the same rule.
    /// Chip type:D. OTP No.:0. Rev. Code:0524. Mask Code:050D
    /// </summary>
    internal class FM8PE56_NY8A050D : AbstractConversionDefinition
    {
        #region Internal Constructors

        /// <summary> Initializes an instance of <see cref="FM8PE56_NY8A050D" />. </summary>
        internal FM8PE56_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        #endregion Internal Constructors

        #region Protected Properties

        /// <summary> 直接寻址 R </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each access builds a new dictionary with sixteen new rule instances, so any state a
            // rule instance holds lives only as long as the dictionary that created it.
            get
            {
                // Keys run 0 to 15 with none repeated, since a repeated key in this collection
                // initializer makes Add throw ArgumentException on the first read. R0–R2 and R6
                // get Rule_UnMove without an extra argument. R5 and R7 are the only R entries
                // given MoveRegisterTable. R4, R8 and R9–R15 pass one more constant through to
                // their rule unchanged.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_UnMove(RegisterStatus, Config) },
                    { 1, new Rule_UnMove(RegisterStatus, Config) },
                    { 2, new Rule_UnMove(RegisterStatus, Config) },
                    { 3, new Rule_Feeling_R3(RegisterStatus, Config) },
                    { 4, new Rule_Feeling_R4(RegisterStatus, Config,192,true) },
                    { 5, new Rule_Move_R(MoveRegisterTable, RegisterStatus ,Config) },
                    { 6, new Rule_UnMove(RegisterStatus, Config) },
                    { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Feeling_R8_Third(RegisterStatus, Config,208) },
                    { 9, new Rule_UnMove(RegisterStatus, Config,63) },
                    { 10, new Rule_UnMove(RegisterStatus, Config,3) },
                    { 11, new Rule_UnMove(RegisterStatus, Config,240) },
                    { 12, new Rule_Feeling_RC(RegisterStatus, Config,55,false) },
                    { 13, new Rule_Feeling_RD(RegisterStatus, Config,55,false) },
                    { 14, new Rule_Feeling_RE_Second(RegisterStatus, Config,7,false) },
                    { 15, new Rule_Feeling_RF(RegisterStatus, Config,255,false) },
                };
            }
        }

        /// <summary> 直接寻址 F </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Like RegisterR, this table is created anew on every read.
            get
            {
                // Only F3 and F6 depart from the pattern: F3 has its own rule and F6 uses
                // Rule_UnMove. The other fourteen addresses use Rule_Move_F, and these are the
                // only F entries that receive MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 3, new Rule_Feeling_F3(RegisterStatus, Config) },
                    { 4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 6, new Rule_UnMove(RegisterStatus, Config) },
                    { 7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 12, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 13, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 14, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 15, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }

        /// <summary> 直接寻址 S </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Rebuilt on each read, like the R and F tables.
            get
            {
                // No entry varies by address: each of the sixteen S slots gets its own Rule_Move_S
                // built from the same MoveRegisterTable, RegisterStatus and Config.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }

        #endregion Protected Properties
    }
}
