/*
 * Defines the NY8A053A conversion definition as three rule tables, R, F and S, each mapping a
 * register index 0-15 to an IConvertRule. The constructor only forwards the move register table,
 * register status map and config to AbstractConversionDefinition. Every rule is built from those
 * base members each time a table getter runs. EM78P156K_NY8A052E derives from this class and
 * overrides R and F but not S. Any change to the S table or to the constructor here therefore also
 * applies to it, while changes to R or F do not.
 */
namespace Quaneno.BelnoRen.Core.Collection
{
    using Quaneno.BelnoRen.Core.Rule;
    using System.Collections.Generic;

    /// <summary>
    /// NY8A053A 對照關係
    /// </summary>
    internal class EM78P156K_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EM78P156K_NY8A053A" /> class.
        /// </summary>
        /// <param name="moveRegisterTable">The move register table.</param>
        /// <param name="registerStatus">The register status.</param>
        /// <param name="config">The config.</param>
        internal EM78P156K_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// R Rule table
        /// </summary>
        /// <value>R Rule table</value>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read constructs a new dictionary and new rule objects, so a caller can change
            // the result without affecting later reads. All the rules still receive the same
            // RegisterStatus and Config references.
            get
            {
                // Keys 0-15 must each occur once, since a duplicate makes the initializer throw
                // ArgumentException at read time. Indices 0-2, 5 and 6 use Rule_UnMove, indices 3,
                // 4 and 15 use Elan rules, and only 7-14 use Rule_Move_R with MoveRegisterTable.
                // Index 5 takes 15 (0x0F) rather than 0xFF. Index 15 takes 0xB7, the value
                // EM78P156K_NY8A052E replaces with 0xA7.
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
                    { 15, new Rule_Elan_RF(this.RegisterStatus, this.Config, 0xB7, false) }
                };
            }
        }

        /// <summary>
        /// F Rule table
        /// </summary>
        /// <value>F Rule table</value>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // This is rebuilt on every access like RegisterR, so repeated reads yield distinct
            // dictionaries and rule instances.
            get
            {
                // Rule_Move_F, which also receives MoveRegisterTable, covers indices 0-4 and 7-9.
                // Indices 5, 6, 10 and 12 use Rule_UnMove with 0xFF. Indices 11, 13, 14 and 15 use
                // Elan rules with their own byte and flag arguments, except index 15, which takes
                // only status and config. EM78P156K_NY8A052E changes index 5 to 0xCF and keeps the
                // rest.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 1, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 2, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 3, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 4, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 5, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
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

        /// <summary>
        /// S Rule table
        /// </summary>
        /// <value>S Rule table</value>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // EM78P156K_NY8A052E inherits this table unchanged because it has no RegisterS
            // override, so editing this table changes both definitions.
            get
            {
                // All sixteen indices map to Rule_Move_S, so every S entry is built with
                // MoveRegisterTable. The entries are separate instances, one per key, built with
                // identical arguments rather than sharing one object.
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
