/*
 * Defines the FM8PE54 to NY8A054D conversion by deriving from the NY8A054A definition and
 * replacing only its R table, so the F and S tables come from the base unchanged. The new R table
 * matches the base entry for entry, except at 0x0F, where Rule_Feeling_RF gets 0x27 instead of
 * 0x07.
 */
using Quaneno.BelnoRen.Core.Rule;

using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE54 -> NY8A054D
    /// </summary>
    internal class FM8PE54_NY8A054D : FM8PE54_NY8A054A
    {
        /// <summary>
        /// Passes the arguments straight up through FM8PE54_NY8A054A to the abstract base;
        /// FM8PE54_NY8A054E in turn calls this constructor.
        /// </summary>
        internal FM8PE54_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }


        /// <summary>
        /// The getter does not call base.RegisterR, so this full list replaces the base table. An
        /// edit to any R entry in NY8A054A does not carry over here and must be repeated if both
        /// targets need it.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Index 0x0F is the only entry that differs from NY8A054A, and NY8A054E overrides
                // this property once more.
                return new Dictionary<byte, IConvertRule>
                {
                    {0x00, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    {0x01, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    {0x02, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    {0x03, new Rule_Feeling_R3(this.RegisterStatus, this.Config, 0x3F) },
                    {0x04, new Rule_Feeling_R4(this.RegisterStatus, this.Config, 0xC0, true) },
                    {0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    {0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    {0x07, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x08, new Rule_Feeling_R8_Third(this.RegisterStatus, this.Config, 0xD0) },
                    {0x09, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3F) },
                    {0x0A, new Rule_UnMove(this.RegisterStatus, this.Config, 0x01) },
                    {0x0B, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    {0x0C, new Rule_Feeling_RC(this.RegisterStatus, this.Config, 0x3F) },
                    {0x0D, new Rule_Feeling_RD(this.RegisterStatus, this.Config, 0x3F) },
                    {0x0E, new Rule_Feeling_RE_Second(this.RegisterStatus, this.Config, 0x07) },
                    {0x0F, new Rule_Feeling_RF(this.RegisterStatus, this.Config, 0x27) }
                };
            }
        }
    }   // End of Class Definition
}   // End of Namespace
