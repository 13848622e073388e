/*
 * Maps each byte key 0x00 through 0x0F of the R, F and S registers to the IConvertRule that
 * handles it, by overriding three table properties of AbstractConversionDefinition. R codes mix
 * Rule_UnMove, Rule_Move_R and several Rule_Feeling rules. F codes are Rule_Move_F except 0x03,
 * 0x05 and 0x06, and every S code is Rule_Move_S. Each getter is expression-bodied, so every
 * access constructs a fresh dictionary and fresh rule instances, and no rule object is shared
 * between two reads. FM8PE55_NY8A052E inherits from this class and keeps its S table.
 */
using System.Collections.Generic;

using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection {

  /// <summary>
  /// 変換定義
  /// </summary>
  internal class FM8PE55_NY8A053A : AbstractConversionDefinition {

    /// <summary>
    /// Passes the move table, the per-register status lists and the configuration straight to the
    /// base constructor and stores nothing itself. The tables read them back through the inherited
    /// members each time a getter runs. Only the move rules take MoveRegisterTable; Rule_UnMove and
    /// the Rule_Feeling rules get just RegisterStatus, Config and, for some, a byte argument. Each
    /// table uses a collection initializer, which calls Dictionary.Add, so repeating a key throws
    /// ArgumentException on the first read of that property rather than at construction. Editing
    /// RegisterS here also changes FM8PE55_NY8A052E, which does not override it.
    /// </summary>
    internal FM8PE55_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
      : base(moveRegisterTable, registerStatus, config) {
    }

    // Rレジスタの変換定義
    protected override Dictionary<byte, IConvertRule> RegisterR
      => new() {
        { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
        { 0x03, new Rule_Feeling_R3(RegisterStatus, Config, 0xFF) },
        { 0x04, new Rule_Feeling_R4(RegisterStatus, Config, 0xFF) },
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
        { 0x0F, new Rule_Feeling_RF(RegisterStatus, Config, 0xB5) }
      };

    // Fレジスタの変換定義
    protected override Dictionary<byte, IConvertRule> RegisterF
      => new() {
        { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x03, new Rule_Feeling_F3(RegisterStatus, Config) },
        { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        // Note: ここでは、通常のUnMoveとなることを期待している。
        { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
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
