/*
 * Inherits the AM8EB156X_NY8A054D tables but replaces RegisterF, so RegisterR comes from the
 * parent and RegisterF is this class's own. The new RegisterF matches the parent's table entry for
 * entry except at key 0x0E, where Rule_Alpha_FE gets 0x8C instead of 0xFC.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB156X_NY8A054E :
        AM8EB156X_NY8A054D
    {
        /// <summary>
        /// Forwards its arguments unchanged through AM8EB156X_NY8A054D to the base.
        /// </summary>
        internal AM8EB156X_NY8A054E(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {

        }
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // The whole sixteen-entry table is restated here rather than taken from the
                // parent's, so later edits to the parent's RegisterF do not reach this class. As
                // in the parent, each read returns a fresh dictionary with fresh rule instances.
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
                    { 0x0E, new Rule_Alpha_FE(RegisterStatus, this.Config, 0x8C, false) },
                    { 0x0F, new Rule_Alpha_FF(RegisterStatus, this.Config, 0xE7, false) },
                };
            }
        }
    }
}
