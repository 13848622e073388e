/*
 * Supplies its own RegisterF rule table on top of AM8EB153X_NY8A053E. It keeps the RegisterR and
 * RegisterS tables that AM8EB153X_NY8A053E inherits from AM8EB153X_NY8A053A. The constructor
 * forwards its arguments unchanged, and the getter builds a new rule dictionary from the base's
 * values on each read.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB153X_NY8A052E : AM8EB153X_NY8A053E
    {
        internal AM8EB153X_NY8A052E(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Matches the RegisterF table of AM8EB153X_NY8A053E entry for entry except at key 0x5.
        /// There, reading the key yields Rule_UnMove built with 0xCF, while the base yields one
        /// built with 0xFF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Keys 0x9, 0xB, 0xD, 0xE and 0xF each use their own Rule_Alpha_F type, with 0xF8
                // at 0xE and 0xE7 at 0xF. The sixteen keys must stay distinct, or Dictionary.Add
                // throws when the getter runs.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x1, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x2, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x3, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x4, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x5, new Rule_UnMove(this.RegisterStatus, this.Config, 0xCF) },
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
