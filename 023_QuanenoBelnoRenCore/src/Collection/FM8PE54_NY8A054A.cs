/*
 * Supplies the rule tables for converting FM8PE54 to NY8A054A, laid out like the NY8A053A
 * definition: 16 indexes per R, F and S group, each mapped to an IConvertRule built from the
 * base's move table, register status and config. Only byte arguments differ from NY8A053A. In R,
 * indexes 0x03, 0x09, 0x0C and 0x0D take 0x3F instead of 0xFF, and 0x0F takes 0x07 instead of
 * 0xB7. In F, 0x05 takes 0xFF instead of 0x0F, and 0x06 takes 0x3F instead of 0xFF.
 * FM8PE54_NY8A054D derives from this class and keeps its F and S tables.
 */
using Quaneno.BelnoRen.Core.Rule;

using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE54 -> NY8A054A
    /// </summary>
    internal class FM8PE54_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// FM8PE54_NY8A054D reaches the abstract base through this constructor, so a change to its
        /// parameters must be mirrored in that class and in FM8PE54_NY8A054E below it.
        /// </summary>
        internal FM8PE54_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }


        /// <summary>
        /// NY8A054D overrides this property again, so changes to the R entries here do not reach
        /// that target or NY8A054E. Index 0x07 is the only Move_R entry. The Feeling rules sit at
        /// 0x03, 0x04, 0x08 and 0x0C to 0x0F, and the remaining indexes use Rule_UnMove.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Built anew on each read, as in the other tables, so the rule objects returned by
                // one read are never the ones returned by the next.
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
                    {0x0F, new Rule_Feeling_RF(this.RegisterStatus, this.Config, 0x07) }
                };
            }
        }

        /// <summary>
        /// NY8A054D inherits this table unchanged, and NY8A054E inherits it through NY8A054D, so an
        /// edit here changes all three targets at once. Move_F covers 13 indexes; 0x03 is
        /// Rule_Feeling_F3, and 0x05 and 0x06 are Rule_UnMove.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                return new Dictionary<byte, IConvertRule>
                {
                    {0x00, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x01, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x02, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x03, new Rule_Feeling_F3(this.RegisterStatus, this.Config) },
                    {0x04, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    {0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3F) },
                    {0x07, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x08, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x09, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x0A, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x0B, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x0C, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x0D, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x0E, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    {0x0F, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) }
                };
            }
        }

        /// <summary>
        /// Also inherited unchanged by both derived definitions. Every index maps to Rule_Move_S,
        /// so all S registers for these targets go through MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                return new Dictionary<byte, IConvertRule>
                {
                {0x00, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x01, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x02, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x03, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x04, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x05, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x06, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x07, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x08, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x09, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x0A, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x0B, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x0C, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x0D, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x0E, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x0F, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }
                };
            }
        }
    }
}
