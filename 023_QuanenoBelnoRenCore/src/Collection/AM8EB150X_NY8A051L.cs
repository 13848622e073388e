/*
 * Replaces the S register rule table a second time on top of AM8EB150X_NY8A051J, so the R and F
 * tables still come from AM8EB150X_NY8A051H through that chain. Each S slot from 0 to 15 gets a
 * new rule on every read, sharing the instance's RegisterStatus and Config.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    class AM8EB150X_NY8A051L : AM8EB150X_NY8A051J
    {
        /// <summary>
        /// Adds no state; the arguments pass unchanged to AM8EB150X_NY8A051J.
        /// </summary>
        internal AM8EB150X_NY8A051L(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }
        /// <summary>
        /// Sレジスタ変換規定
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Hides the S table of AM8EB150X_NY8A051J entirely, since this override never calls
            // the base getter.
            get
            {
                // Slots 6, 7 and 8 are Rule_UnMove with 0xff each, and the rest are Rule_Move_S.
                // This matches the S table of AM8EB150X_NY8A053A except at slot 7, where that
                // class passes 0xfb.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config,0xff) },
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
