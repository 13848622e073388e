/*
 * Derives from FM8PE57_NY8A054D and again replaces only RegisterR. Its table matches the parent's
 * except at key 0x08, where Rule_Feeling_R8_Third receives 0x83 instead of 0xD3. RegisterF and
 * RegisterS come from FM8PE57_NY8A054A through the inheritance chain.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Sits two levels below FM8PE57_NY8A054A, so its RegisterF and RegisterS change whenever that
    /// class's tables change.
    /// </summary>
    internal class FM8PE57_NY8A054E : FM8PE57_NY8A054D
    {
        /// <summary>
        /// Passes its arguments through the FM8PE57_NY8A054D constructor to FM8PE57_NY8A054A and
        /// then to the base.
        /// </summary>
        internal FM8PE57_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        /// <summary>
        /// Replaces the parent's table entirely, with no call to base.RegisterR.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Key 0x0F keeps the parent's 0x25, not the 0x05 used in FM8PE57_NY8A054A. The
                // full table is written out, so edits to any ancestor's RegisterR entries do not
                // reach this class.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x01, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x02, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x03, new Rule_Feeling_R3(this.RegisterStatus, this.Config, 0x3f) },
                    { 0x04, new Rule_Feeling_R4(this.RegisterStatus, this.Config, 0x3f) },
                    { 0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0x0f) },
                    { 0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x07, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x08, new Rule_Feeling_R8_Third(this.RegisterStatus, this.Config, 0x83) },
                    { 0x09, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3f) },
                    { 0x0A, new Rule_UnMove(this.RegisterStatus, this.Config, 0x03) },
                    { 0x0B, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x0C, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3f) },
                    { 0x0D, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x0E, new Rule_Feeling_RE_Second(this.RegisterStatus, this.Config, 0x05) },
                    { 0x0F, new Rule_Feeling_RF(this.RegisterStatus, this.Config, 0x25)}
                };
            }
        }
    }
}
