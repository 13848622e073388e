/*
 * Maps each of the 16 register indexes 0x00 to 0x0F in the R, F and S groups to the IConvertRule
 * that handles it when converting FM8PE54 to NY8A053A. The class keeps no state of its own. The
 * constructor hands the move table, status map and config to AbstractConversionDefinition, and the
 * rules built here read them back through the base's MoveRegisterTable, RegisterStatus and Config
 * members. Each property getter builds a fresh dictionary of fresh rule objects on every read, so
 * editing a returned dictionary changes nothing that a later read sees.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE54 -> NY8A053A
    /// </summary>
    internal class FM8PE54_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Forwards all three arguments to the base unchanged; nothing is stored in this class, so
        /// the tables below reach these values only through the base members.
        /// </summary>
        internal FM8PE54_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// R-group table. Only index 0x07 gets a move rule, and it is the only R entry given
        /// MoveRegisterTable. Indexes 0x03, 0x04, 0x08 and 0x0C to 0x0F each get their own Feeling
        /// rule type, and the rest use Rule_UnMove. Every non-move rule here takes a byte argument,
        /// which is 0xFF for most indexes and differs at 0x04 (0xC0), 0x08 (0xD0), 0x0A (0x01),
        /// 0x0E (0x07) and 0x0F (0xB7). Rule_Feeling_R4 alone also takes a true flag.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // A new dictionary with new rule instances is built on every read, so two reads
                // never share a rule object and there is no cached table to refresh after editing
                // this list.
                return new Dictionary<byte, IConvertRule>
            {
                {0x00, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                {0x01, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                {0x02, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                {0x03, new Rule_Feeling_R3(this.RegisterStatus, this.Config, 0xFF) },
                {0x04, new Rule_Feeling_R4(this.RegisterStatus, this.Config, 0xC0, true) },
                {0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                {0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                {0x07, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                {0x08, new Rule_Feeling_R8_Third(this.RegisterStatus, this.Config, 0xD0) },
                {0x09, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                {0x0A, new Rule_UnMove(this.RegisterStatus, this.Config, 0x01) },
                {0x0B, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                {0x0C, new Rule_Feeling_RC(this.RegisterStatus, this.Config, 0xFF) },
                {0x0D, new Rule_Feeling_RD(this.RegisterStatus, this.Config, 0xFF) },
                {0x0E, new Rule_Feeling_RE_Second(this.RegisterStatus, this.Config, 0x07) },
                {0x0F, new Rule_Feeling_RF(this.RegisterStatus, this.Config, 0xB7) }
            };
            }
        }
        /// <summary>
        /// F-group table. Rule_Move_F is the default and receives MoveRegisterTable at 13 of the 16
        /// indexes. Index 0x03 uses Rule_Feeling_F3, which unlike the other non-move rules takes no
        /// byte argument. Indexes 0x05 and 0x06 are Rule_UnMove with 0x0F and 0xFF.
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
                {0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0x0F) },
                {0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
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
        /// S-group table: all 16 indexes map to Rule_Move_S with identical arguments, so no S
        /// register uses an UnMove or Feeling rule for this target, yet each index still gets its
        /// own instance.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // The collection initializer calls Add for each entry, so listing an index twice
                // throws ArgumentException on the first read of this property instead of
                // overriding the earlier entry.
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
    }   // End of Class Definition
}   // End of Namespace
