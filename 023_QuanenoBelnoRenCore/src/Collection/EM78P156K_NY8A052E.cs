/*
 * Defines a conversion definition that reuses the NY8A053A definition through inheritance and
 * replaces only its R and F rule tables, so the S table comes from the base class. Each table maps
 * a register index 0-15 to an IConvertRule. Every rule is built from the move register table,
 * register status map and config that the constructor hands unchanged to the base. Compared with
 * EM78P156K_NY8A053A, the two replaced tables differ in just two entries: R index 15 is built with
 * 0xA7 instead of 0xB7, and F index 5 with 0xCF instead of 0xFF.
 */
namespace Quaneno.BelnoRen.Core.Collection
{
    using System.Collections.Generic;
    using Quaneno.BelnoRen.Core.Rule;

    /// <summary>
    /// NY8A052E 對照關係
    /// </summary>
    internal class EM78P156K_NY8A052E : EM78P156K_NY8A053A
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EM78P156K_NY8A052E"/> class.
        /// </summary>
        /// <param name="moveRegisterTable">The move register table.</param>
        /// <param name="registerStatus">The register status.</param>
        /// <param name="config">The config.</param>
        internal EM78P156K_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// R Rule table
        /// </summary>
        /// <value>R Rule table</value>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read builds a new dictionary with new rule instances, so a caller that edits
            // the result changes only its own copy. All the rules are still handed the same
            // RegisterStatus, Config and MoveRegisterTable objects held by the base.
            get
            {
                // Keys 0-15 each appear once; a repeated key would make the collection initializer
                // throw ArgumentException when the getter runs. Only index 15 differs from the
                // base R table, taking 0xA7 here. Indices 7-14 are the only entries that receive
                // MoveRegisterTable. The rest get the status map, config and a byte, and the Elan
                // rules also take a flag.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 1, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 2, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 3, new Rule_Elan_R3(this.RegisterStatus, this.Config, 0xFF, false) },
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
                    { 15, new Rule_Elan_RF(this.RegisterStatus, this.Config, 0xA7, false) }
                };
            }
        }

        /// <summary>
        /// F Rule table
        /// </summary>
        /// <value>F Rule table</value>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Like RegisterR, this returns a newly built table on every access, so edits to one
            // result never reach later reads.
            get
            {
                // Identical to the base F table except index 5, which passes 0xCF instead of 0xFF.
                // Indices 0-4 and 7-9 are built with MoveRegisterTable. The rule at index 15 is
                // built from status and config only, with no byte or flag.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_UnMove(this.RegisterStatus, this.Config, 0xCF) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 7, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 8, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 9, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 10, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 11, new Rule_Elan_FB_Second(this.RegisterStatus, this.Config, 8, true) },
                    { 12, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 13, new Rule_Elan_FD_Second(this.RegisterStatus, this.Config, 0xFF, false) },
                    { 14, new Rule_Elan_FE_First(this.RegisterStatus, this.Config, 0x2F, true) },
                    { 15, new Rule_Elan_FF_First(this.RegisterStatus, this.Config) }
                };
            }
        }
    }
}
