/*
 * Supplies three 16-entry tables, RegisterR, RegisterF and RegisterS, that map a byte key from 0
 * to 15 to an IConvertRule object. The move table, status map and config given to the constructor
 * go to the base class, and every rule built here receives the status map and config from there.
 * Only the Rule_Move_R, Rule_Move_F and Rule_Move_S rules also receive the move table. Rule_UnMove
 * and the Rule_Elan_* rules instead take a numeric argument, and some also take a flag. Each
 * property getter builds a new dictionary and new rule objects every time it is read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Both EM78P153K_NY8A054D and, through it, EM78P153K_NY8A054E derive from this class, so they
    /// inherit every table they do not override. A change to a table here reaches those classes
    /// unless they override that table.
    /// </summary>
    internal class EM78P153K_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes all three arguments to the base class unchanged. The MoveRegisterTable,
        /// RegisterStatus and Config members used in the tables below are not declared in this file
        /// and come from the base class.
        /// </summary>
        internal EM78P153K_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<Boolean>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Keys 0, 1, 2 and 6 map to Rule_UnMove with 255, and key 5 maps to Rule_UnMove with 15.
        /// Keys 3, 4 and 15 use dedicated rules with their own numbers and flags, and keys 7 to 14
        /// map to Rule_Move_R. EM78P153K_NY8A054D replaces this whole table, so an edit here does
        /// not reach that class or EM78P153K_NY8A054E.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Each read of the property creates new rule instances, so any state one rule
                // instance holds is not seen through a later read.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 1, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 2, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 3, new Rule_Elan_R3(RegisterStatus, Config, 63, false) },
                    { 4, new Rule_Elan_R4(RegisterStatus, Config, 192, true) },
                    { 5, new Rule_UnMove(RegisterStatus, Config, 15) },
                    { 6, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 9, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 12, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 14, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 15, new Rule_Elan_RF(RegisterStatus, Config, 7, false) }
                };
            }
        }

        /// <summary>
        /// Keys 0 to 4 and 7 to 10 map to Rule_Move_F, and keys 5, 6 and 12 map to Rule_UnMove with
        /// 15, 63 and 55. Keys 11, 13, 14 and 15 use dedicated rules. EM78P153K_NY8A054E overrides
        /// this table and changes only the number given for key 14.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // The collection initializer calls Add for each entry, so a repeated key would
                // throw an ArgumentException when the property is first read, not when the class
                // is compiled.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 5, new Rule_UnMove(RegisterStatus, Config, 15) },
                    { 6, new Rule_UnMove(RegisterStatus, Config, 63) },
                    { 7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Elan_FB_Second(RegisterStatus, Config, 136, true) },
                    { 12, new Rule_UnMove(RegisterStatus, Config, 55) },
                    { 13, new Rule_Elan_FD_First(RegisterStatus, Config) },
                    { 14, new Rule_Elan_FE_First(RegisterStatus, Config, 192, false) },
                    { 15, new Rule_Elan_FF_First(RegisterStatus, Config) }
                };
            }
        }

        /// <summary>
        /// All sixteen keys map to Rule_Move_S. Neither EM78P153K_NY8A054D nor EM78P153K_NY8A054E
        /// overrides this table, so both use it as defined here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }                    
                };
            }
        }
    }
}
