/*
 * Specializes the FM8PE55_NY8A053A tables by replacing its R and F lookups but not RegisterS, so
 * S-register codes still resolve through the parent's table of Rule_Move_S entries. Against the
 * parent, only three entries change: R code 0x04 passes 0x3F instead of 0xFF to Rule_Feeling_R4, R
 * code 0x0F passes 0xA5 instead of 0xB5 to Rule_Feeling_RF, and F code 0x05 passes 0x3F instead of
 * 0x0F to Rule_UnMove. Both getters are expression-bodied, so each read builds a new dictionary
 * holding new rule objects.
 */
using System.Collections.Generic;

using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection {

  /// <summary>
  /// 掃除機用の変換定義
  /// </summary>
  internal class FM8PE55_NY8A052E : FM8PE55_NY8A053A {

    /// <summary>
    /// Forwards all three arguments unchanged through FM8PE55_NY8A053A to
    /// AbstractConversionDefinition and keeps nothing itself. The tables below read them back
    /// through the inherited MoveRegisterTable, RegisterStatus and Config members, and only the
    /// Rule_Move_R and Rule_Move_F entries receive the move table. Because RegisterS is inherited,
    /// any edit to the parent's S table also changes this class.
    /// </summary>
    internal FM8PE55_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
      : base(moveRegisterTable, registerStatus, config) {
    }

    // Rレジスタの変換定義
    protected override Dictionary<byte, IConvertRule> RegisterR
      => new() {
        { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x03, new Rule_Feeling_R3(RegisterStatus, Config, 0xFF) },
        { 0x04, new Rule_Feeling_R4(RegisterStatus, Config, 0x3F) },
        { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
        { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
        { 0x08, new Rule_Feeling_R8_Third(RegisterStatus, Config) },
        { 0x09, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x0A, new Rule_Feeling_RA(RegisterStatus, Config) },
        { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x0C, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
        { 0x0E, new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x05) },
        { 0x0F, new Rule_Feeling_RF(RegisterStatus, Config, 0xA5) }
      };

    // Fレジスタの変換定義
    protected override Dictionary<byte, IConvertRule> RegisterF
      => new() {
        { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x03, new Rule_Feeling_F3(RegisterStatus, Config) },
        { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
        { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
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

  }
}
