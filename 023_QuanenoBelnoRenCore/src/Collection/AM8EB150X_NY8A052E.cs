/*
 * Overrides only the R register rule table of AM8EB150X_NY8A053E, so the F and S tables and all
 * other behaviour come from that base. The R table maps each key 0 to 15 to a rule built fresh on
 * every read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    class AM8EB150X_NY8A052E : AM8EB150X_NY8A053E
    {
        /// <summary>
        /// Adds no state; the arguments pass unchanged to the base.
        /// </summary>
        internal AM8EB150X_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }
        /// <summary>
        /// Rレジスタ変換規定
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // A key above 15 has no entry, and a caller's edits to the returned dictionary do not
            // carry into the next read.
            get
            {
                // Matches the R table of AM8EB150X_NY8A053A slot for slot except slot 13, which
                // uses Rule_Alpha_RD_Second here where that class uses Rule_Move_R. Slots 7 to 12
                // and 14 are the only ones given the move table.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 1, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 2, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 3, new Rule_Alpha_R3(this.RegisterStatus, this.Config, 0x7F, false) },
                    { 4, new Rule_Alpha_R4(this.RegisterStatus, this.Config, 0xC0, true) },
                    { 5, new Rule_UnMove(this.RegisterStatus, this.Config,0xFF) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config,0x3F) },
                    { 7, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 8, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 11, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 12, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 13, new Rule_Alpha_RD_Second(this.RegisterStatus, this.Config) },
                    { 14, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 15, new Rule_Alpha_RF(this.RegisterStatus, this.Config, 0x47, false) },
                };
            }
        }
    }
}
