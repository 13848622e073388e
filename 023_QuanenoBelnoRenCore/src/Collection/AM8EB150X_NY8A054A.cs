/*
 * Defines three lookup tables, RegisterR, RegisterF and RegisterS, each mapping every byte key
 * from 0x00 to 0x0F to a rule built from the constructor's MoveRegisterTable, RegisterStatus and
 * Config. AM8EB150X_NY8A054D derives from this class and replaces only RegisterR and RegisterF.
 * The RegisterS table here is therefore also the one that AM8EB150X_NY8A054D and
 * AM8EB150X_NY8A054E use. Every getter builds new rule objects on each read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// NY8A054A
    /// </summary>
    internal class AM8EB150X_NY8A054A : AbstractConversionDefinition
    {
        #region Constructor
        /// <summary>
        /// Passes the three arguments straight to AbstractConversionDefinition and keeps no state
        /// of its own.
        /// </summary>
        internal AM8EB150X_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }
        #endregion

        #region Override
        /// <summary>
        /// Compared with AM8EB150X_NY8A053E, key 0x05 becomes Rule_Move_R instead of Rule_UnMove,
        /// and 0x06 takes 0xFF instead of 0x3F. Key 0x03 takes 0x3F instead of 0x7F, and 0x0D uses
        /// Rule_Alpha_RD_Third in place of Rule_Alpha_RD_Second. That leaves eight Move_R keys and
        /// four UnMove keys.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Rule_Alpha_RD_Third is the only non-move rule in this table built without a byte
                // argument.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x01,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x02,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x03,new Rule_Alpha_R3(RegisterStatus,Config, 0x3F,false)},
                    { 0x04,new Rule_Alpha_R4(RegisterStatus,Config, 0xC0,true)},
                    { 0x05,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x06,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x08,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x09,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0B,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0C,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0D,new Rule_Alpha_RD_Third(RegisterStatus,Config)},
                    { 0x0E,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0F,new Rule_Alpha_RF(RegisterStatus,Config, 0x47,false)},
                };
            }
        }

        /// <summary>
        /// Uses the same rule type per key as AM8EB150X_NY8A053E's F table; only byte arguments
        /// differ. Keys 0x09, 0x0C and 0x0D take 0x3F rather than 0xFF, and 0x0F takes 0xC7 rather
        /// than 0xE7.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x01,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x02,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x03,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x04,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x05,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x06,new Rule_UnMove(RegisterStatus,Config, 0x3F)},
                    { 0x07,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x08,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x09,new Rule_Alpha_F9(RegisterStatus,Config, 0x3F,false)},
                    { 0x0A,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x0B,new Rule_Alpha_FB(RegisterStatus,Config, 0xFF,false)},
                    { 0x0C,new Rule_UnMove(RegisterStatus,Config, 0x3F)},
                    { 0x0D,new Rule_Alpha_FD(RegisterStatus,Config, 0x3F,false)},
                    { 0x0E,new Rule_Alpha_FE(RegisterStatus,Config, 0xF8,false)},
                    { 0x0F,new Rule_Alpha_FF(RegisterStatus,Config, 0xC7,false)},
                };
            }
        }


        /// <summary>
        /// S table, inherited unchanged by AM8EB150X_NY8A054D and AM8EB150X_NY8A054E since neither
        /// overrides it. Thirteen keys (0x00 to 0x05 and 0x09 to 0x0F) get Rule_Move_S, leaving the
        /// run 0x06 to 0x08 as Rule_UnMove, where 0x07 alone takes 0xFB.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // As with the other tables, a duplicate key here would make Add throw when the
                // getter is read, and each read returns separate rule instances.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x01,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x02,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x03,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x04,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x05,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x06,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x07,new Rule_UnMove(RegisterStatus,Config, 0xFB)},
                    { 0x08,new Rule_UnMove(RegisterStatus,Config, 0xFF)},
                    { 0x09,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0A,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0B,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0C,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0D,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0E,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0F,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                };
            }
        }
        #endregion
    }
}
