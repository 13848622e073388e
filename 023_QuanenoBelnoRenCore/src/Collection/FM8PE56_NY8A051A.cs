/*
 * Gives another chip variant its own R, F and S direct-addressing tables by overriding the three
 * table properties of AbstractConversionDefinition. The constructor only passes the move-register
 * table, register status and config to the base class, and each rule below is built from those.
 * The F and S tables match FM8PE56_NY8A050D entry for entry. In the R table only the constants
 * passed to the R12 and R15 rules differ from that class. Every read of a property returns a
 * freshly built dictionary.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE56_NY8A051A controller code, all following code use the same rule.
    /// Chip type:D. OTP No.:3. Rev. Code:0524. Mask Code:051A
    /// </summary>
    internal class FM8PE56_NY8A051A : AbstractConversionDefinition
    {
        #region Internal Constructors

        /// <summary> Initializes an instance of <see cref="FM8PE56_NY8A051A" />. </summary>
        internal FM8PE56_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        #endregion Internal Constructors

        #region Protected Properties

        /// <summary> 直接寻址 R </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // A new dictionary with sixteen new rule objects is returned on every access, so rule
            // instances are not reused across reads.
            get
            {
                // Compared with FM8PE56_NY8A050D, R12 passes 63 instead of 55 and R15 passes 183
                // instead of 255; all other R entries and arguments are the same. The keys must
                // stay unique, because a repeated key makes the initializer's Add throw
                // ArgumentException.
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
                    { 12, new Rule_Feeling_RC(RegisterStatus, Config,63,false) },
                    { 13, new Rule_Feeling_RD(RegisterStatus, Config,55,false) },
                    { 14, new Rule_Feeling_RE_Second(RegisterStatus, Config,7,false) },
                    { 15, new Rule_Feeling_RF(RegisterStatus, Config,183,false) },
                };
            }
        }

        /// <summary> 直接寻址 F </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Built anew on each read, like RegisterR.
            get
            {
                // F3 gets its own rule and F6 uses Rule_UnMove. The remaining fourteen addresses
                // use Rule_Move_F, the only F entries given MoveRegisterTable.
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
            // Rebuilt on each read, like the other two tables.
            get
            {
                // All sixteen S addresses use Rule_Move_S with the same three inputs, so the
                // address never changes which rule is chosen.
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
