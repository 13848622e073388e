/*
 * Defines the FM8PE54 to NY8A054E conversion by deriving from the NY8A054D definition and
 * replacing only its R table. It keeps the F and S tables that NY8A054D itself inherits from
 * NY8A054A. The R table here matches NY8A054D's except at 0x08, where Rule_Feeling_R8_Third gets
 * 0x80 instead of 0xD0; 0x0F keeps the 0x27 value from NY8A054D.
 */
using Quaneno.BelnoRen.Core.Rule;

using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE54 -> NY8A054E
    /// </summary>
    internal class FM8PE54_NY8A054E : FM8PE54_NY8A054D
    {
        /// <summary>
        /// Forwards all arguments through NY8A054D and NY8A054A to the abstract base without
        /// storing anything here.
        /// </summary>
        internal FM8PE54_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }


        /// <summary>
        /// Does not call base.RegisterR, so this list fully replaces NY8A054D's. A change to any R
        /// entry there has to be copied here by hand for this target to follow it.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Because this override is virtual, reading RegisterR on an NY8A054E instance
                // always runs this getter, even through a reference typed as NY8A054D, NY8A054A or
                // the abstract base.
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
                    {0x08, new Rule_Feeling_R8_Third(this.RegisterStatus, this.Config, 0x80) },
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
