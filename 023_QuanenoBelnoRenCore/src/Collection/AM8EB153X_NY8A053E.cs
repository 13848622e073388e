/*
 * Gives AM8EB153X_NY8A053A a different RegisterF table while inheriting its RegisterR and
 * RegisterS tables as they are. The constructor forwards its arguments unchanged. The getter
 * rebuilds the rule dictionary from the base's MoveRegisterTable, RegisterStatus and Config on
 * every read.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB153X_NY8A053E : AM8EB153X_NY8A053A
    {
        /// <summary>
        /// Adds no fields. The rules below see the same register status and config that
        /// AM8EB153X_NY8A053A and AbstractConversionDefinition hold.
        /// </summary>
        internal AM8EB153X_NY8A053E(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Differs from the AM8EB153X_NY8A053A table only at the last two keys. Key 0xE gets
        /// Rule_Alpha_FE with 0xF8 instead of 0xFC, and key 0xF gets Rule_Alpha_FF with 0xE7
        /// instead of 0xF7. AM8EB153X_NY8A052E overrides this table again and changes only key 0x5.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // All sixteen keys must stay distinct, since a repeated key makes the
                // initializer's Add throw each time the property is read.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x1, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x2, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x3, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x4, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x5, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x6, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x7, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x8, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x9, new Rule_Alpha_F9(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xA, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xB, new Rule_Alpha_FB(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xC, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xD, new Rule_Alpha_FD(this.RegisterStatus, this.Config, 0xFF) },
                    { 0xE, new Rule_Alpha_FE(this.RegisterStatus, this.Config, 0xF8) },
                    { 0xF, new Rule_Alpha_FF(this.RegisterStatus, this.Config, 0xE7) }
                };
            }
        }
    }
}
