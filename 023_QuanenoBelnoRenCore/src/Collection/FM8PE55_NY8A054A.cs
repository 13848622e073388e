/*
 * Defines its own set of R, F and S conversion tables directly on AbstractConversionDefinition,
 * with the same rule kind at each code as FM8PE55_NY8A053A but different byte arguments for
 * several entries. Against that class, R codes 0x03, 0x04, 0x09 and 0x0C take 0x3F instead of
 * 0xFF, and R code 0x0F takes 0x05 instead of 0xB5. F code 0x05 takes 0xFF instead of 0x0F, and F
 * code 0x06 takes 0x3F instead of 0xFF. The S table, all Rule_Move_S, is identical. Because this
 * class does not inherit from FM8PE55_NY8A053A, edits there never reach these tables, and each
 * must be updated on its own.
 */
using System.Collections.Generic;

using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection {

  /// <summary>
  /// 浄水器用の変換定義
  /// </summary>
  internal class FM8PE55_NY8A054A : AbstractConversionDefinition {

    /// <summary>
    /// Forwards the move table, status dictionary and configuration to AbstractConversionDefinition
    /// without keeping copies. Every rule built in the getters below reads them through the
    /// inherited MoveRegisterTable, RegisterStatus and Config members at the moment that getter
    /// runs. Since the properties are expression-bodied, each read returns a new dictionary of new
    /// rule objects, so a caller that reads a table twice gets two independent sets. All three
    /// tables list keys 0x00 through 0x0F once each; repeating a key would make the initializer's
    /// Dictionary.Add throw ArgumentException when that property is read.
    /// </summary>
    internal FM8PE55_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
      : base(moveRegisterTable, registerStatus, config) {
    }

    // Rレジスタの変換定義
    protected override Dictionary<byte, IConvertRule> RegisterR
      => new() {
        { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x03, new Rule_Feeling_R3(RegisterStatus, Config, 0x3F) },
        { 0x04, new Rule_Feeling_R4(RegisterStatus, Config, 0x3F) },
        { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
        { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
        { 0x08, new Rule_Feeling_R8_Third(RegisterStatus, Config) },
        { 0x09, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
        { 0x0A, new Rule_Feeling_RA(RegisterStatus, Config) },
        { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x0C, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
        { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0E, new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x05) },
        { 0x0F, new Rule_Feeling_RF(RegisterStatus, Config, 0x05) }
      };

    // Fレジスタの変換定義
    protected override Dictionary<byte, IConvertRule> RegisterF
      => new() {
        { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x03, new Rule_Feeling_F3(RegisterStatus, Config) },
        { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x06, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
        { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0B, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0E, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0F, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }
      };

    // Sレジスタの変換定義
    protected override Dictionary<byte, IConvertRule> RegisterS
      => new() {
        { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
      };

  }
}
