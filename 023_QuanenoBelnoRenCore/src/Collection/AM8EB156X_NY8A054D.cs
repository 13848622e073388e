/*
 * Supplies one set of conversion rule tables by overriding two of the base class's per-register
 * lookups, RegisterR and RegisterF. Each lookup maps the sixteen byte keys 0x00 through 0x0F to an
 * IConvertRule. Every read of either getter builds a new dictionary and new rule objects, passing
 * them the MoveRegisterTable, RegisterStatus and Config values from the base. RegisterS is not
 * overridden, so it is inherited unchanged from AM8EB156X_NY8A054A.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB156X_NY8A054E derives from this class and reuses this RegisterR table as it stands.
    /// </summary>
    internal class AM8EB156X_NY8A054D :
        AM8EB156X_NY8A054A
    {
        /// <summary>
        /// Does no work of its own; the tables below read MoveRegisterTable, RegisterStatus and
        /// Config back from the base.
        /// </summary>
        internal AM8EB156X_NY8A054D(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {

        }
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Keys 0x07 through 0x0E get Rule_Move_R, the only rules here that also receive
                // MoveRegisterTable. The other keys get Rule_UnMove or a key-specific Rule_Alpha_R
                // rule with a byte argument, and only 0x04 passes true as the last argument. A
                // repeated key in this initializer would throw ArgumentException each time the
                // getter runs.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x03, new Rule_Alpha_R3(RegisterStatus, this.Config, 0x3F, false) },
                    { 0x04, new Rule_Alpha_R4(RegisterStatus, this.Config, 0xC0, true) },
                    { 0x05, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0F, new Rule_Alpha_RF(RegisterStatus, this.Config, 0x67, false) },
                };
            }
        }
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Rule_Move_F covers keys 0x00 to 0x04 and 0x07. Key 0x08 uses Rule_Alpha_F8, the
                // only Alpha rule here built without a byte or bool argument. Keys 0x06 and 0x0C
                // pass 0x3F to Rule_UnMove, while 0x05 and 0x0A pass 0xFF.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, this.Config, 0x3F) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x08, new Rule_Alpha_F8(RegisterStatus, this.Config) },
                    { 0x09, new Rule_Alpha_F9(RegisterStatus, this.Config, 0x3F, false) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x0B, new Rule_Alpha_FB(RegisterStatus, this.Config, 0xFF, false) },
                    { 0x0C, new Rule_UnMove(RegisterStatus, this.Config, 0x3F) },
                    { 0x0D, new Rule_Alpha_FD(RegisterStatus, this.Config, 0x3F, false) },
                    { 0x0E, new Rule_Alpha_FE(RegisterStatus, this.Config, 0xFC, false) },
                    { 0x0F, new Rule_Alpha_FF(RegisterStatus, this.Config, 0xE7, false) },
                };
            }
        }
    }
}
