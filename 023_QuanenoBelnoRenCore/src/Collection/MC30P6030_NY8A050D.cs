using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// class
    /// </summary>
    internal class MC30P6030_NY8A050D : AbstractConversionDefinition
    {
        #region Initializer

        /// <summary>
        /// constructor
        /// </summary>
        internal MC30P6030_NY8A050D( //
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, //
            Dictionary<RegisterTypes, List<bool>> registerStatus, //
            ConvertConfig config //
        ) : base(moveRegisterTable, registerStatus, config) { }
        #endregion

        /// <summary>
        /// Returns the register R processing list 
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR { get => new Dictionary<byte, IConvertRule> { //
              { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) }, //
              { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) }, //
              { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) }, //
              { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0x7F, false) }, //
              { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) }, //
              { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xF7) }, //
              { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xF7) }, //
              { 0x09, new Rule_UnMove(RegisterStatus, Config, 0x3F) }, //
              { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF) }, //
              { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0x70) }, //
              { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0x3F, false) }, //
              { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0x37, false) }, //
              { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x7F) }, //
              { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config, 0xFF, false) }, //
              { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) }, //
              { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0xF7, false) }, //
              { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x4B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x4C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x4D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x4E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
              { 0x4F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
        };
        }

        /// <summary>
        /// Returns the register F processing list 
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF { get => new Dictionary<byte, IConvertRule> { //
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x06, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0B, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0E, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0F, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }, //
        };
        }

        /// <summary>
        /// Returns the register S processing list 
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS { get => new Dictionary<byte, IConvertRule> { //
                    { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }, //
        };
        }
    }
}
