/*
 * Changes only the S register rule table of AM8EB150X_NY8A051H; the R and F tables are inherited
 * from it unchanged. Each S slot from 0 to 15 gets a rule sharing this instance's RegisterStatus
 * and Config, and the move rules also get MoveRegisterTable.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB150X_NY8A051L derives from this class and replaces this S table in turn, so the table
    /// below applies only to direct instances of this class.
    /// </summary>
    class AM8EB150X_NY8A051J : AM8EB150X_NY8A051H
    {
        internal AM8EB150X_NY8A051J(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }
        /// <summary>
        /// Sレジスタ変換規定
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Rebuilt with new rule objects on each read, like the inherited tables.
            get
            {
                // Slots 6, 7 and 8 are Rule_UnMove and all others are Rule_Move_S. Slot 6 passing
                // 0x7f is the only difference from the S table of AM8EB150X_NY8A051L, which passes
                // 0xff there.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config,0x7f) },
                    { 7, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 8, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
                    { 9, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 11, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 12, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 13, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 14, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 15, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                };
            }
        }
    }
}
