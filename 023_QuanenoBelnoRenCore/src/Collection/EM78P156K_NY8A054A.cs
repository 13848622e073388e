/*
 * Defines the NY8A054A conversion definition as R, F and S rule tables that map register indices
 * 0-15 to IConvertRule instances. The rules are built from the move register table, register
 * status map and config forwarded to AbstractConversionDefinition. This class derives directly
 * from the abstract base rather than from EM78P156K_NY8A053A, so edits to that class never reach
 * this one. The rule type at each index matches EM78P156K_NY8A053A; what differs is the byte
 * argument at six entries, listed at each table.
 */
namespace Quaneno.BelnoRen.Core.Collection
{
    using System.Collections.Generic;
    using Quaneno.BelnoRen.Core.Rule;

    /// <summary>
    /// NY8A054A 對照關係
    /// </summary>
    internal class EM78P156K_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EM78P156K_NY8A054A" /> class.
        /// </summary>
        /// <param name="moveRegisterTable">The move register table.</param>
        /// <param name="registerStatus">The register status.</param>
        /// <param name="config">The config.</param>
        internal EM78P156K_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// R Rule table
        /// </summary>
        /// <value>R Rule table</value>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read builds a new dictionary and new rule instances, so changes a caller makes
            // to the result do not carry into later reads. All the rules share the base's
            // RegisterStatus, Config and MoveRegisterTable references.
            get
            {
                // This differs from the NY8A053A R table at two indices: index 3 takes 0x3F
                // instead of 0xFF, and index 15 takes 7 (0x07) instead of 0xB7. Index 5 keeps 15
                // (0x0F), and indices 7-14 remain the only entries built with MoveRegisterTable.
                // Each key 0-15 occurs once; a duplicate would throw ArgumentException when the
                // getter runs.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 1, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 2, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 3, new Rule_Elan_R3(this.RegisterStatus, this.Config, 0x3F, false) },
                    { 4, new Rule_Elan_R4(this.RegisterStatus, this.Config, 0xC0, true) },
                    { 5, new Rule_UnMove(this.RegisterStatus, this.Config, 15) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 7, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 8, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 11, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 12, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 13, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 14, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 15, new Rule_Elan_RF(this.RegisterStatus, this.Config, 7, false) }
                };
            }
        }

        /// <summary>
        /// F Rule table
        /// </summary>
        /// <value>F Rule table</value>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Like RegisterR, this returns a freshly constructed table on every access.
            get
            {
                // This differs from the NY8A053A F table at four indices: 5 takes 15 (0x0F), 6
                // takes 0x3F, 12 takes 63, and 13 takes 0x3F. The 63 at index 12 is the same value
                // as 0x3F written in decimal (3×16+15). Every other argument is unchanged,
                // including 0xFF at index 10 and 8 with true at index 11. Indices 0-4 and 7-9 stay
                // Rule_Move_F with MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_UnMove(this.RegisterStatus, this.Config, 15) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3F) },
                    { 7, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 8, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 11, new Rule_Elan_FB_Second(this.RegisterStatus, this.Config, 8, true) },
                    { 12, new Rule_UnMove(this.RegisterStatus, this.Config, 63) },
                    { 13, new Rule_Elan_FD_Second(this.RegisterStatus, this.Config, 0x3F, false) },
                    { 14, new Rule_Elan_FE_First(this.RegisterStatus, this.Config, 0x2F, true) },
                    { 15, new Rule_Elan_FF_First(this.RegisterStatus, this.Config) }
                };
            }
        }

        /// <summary>
        /// S Rule table
        /// </summary>
        /// <value>S Rule table</value>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // This is rebuilt on every read like the R and F tables, so each call yields separate
            // rule instances.
            get
            {
                // This matches the NY8A053A S table entry for entry: all sixteen indices use
                // Rule_Move_S with MoveRegisterTable. Because this class does not inherit that
                // table, a change made there must be repeated here to keep the two in step.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 6, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 7, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 8, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 11, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 12, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 13, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 14, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 15, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }
                };
            }
        }
    }
}
