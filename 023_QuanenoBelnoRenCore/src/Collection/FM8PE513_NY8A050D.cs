/*
 * Supplies conversion rules to AbstractConversionDefinition through three overridden tables, R, F
 * and S, each mapping the sixteen codes 0x0 to 0xF to an IConvertRule. Every rule is built with
 * RegisterStatus and Config, and the Move rules also receive MoveRegisterTable, so all of them
 * work from the data handed to the constructor. The properties are expression-bodied, so each read
 * builds a fresh dictionary and fresh rule objects.
 */
using Quaneno.BelnoRen.Core.Feeling;
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
  class FM8PE513_NY8A050D : AbstractConversionDefinition
  {
    /// <summary>
    /// Passes its three arguments unchanged to the base and keeps nothing itself; the tables below
    /// use the base's MoveRegisterTable, RegisterStatus and Config members.
    /// </summary>
    internal FM8PE513_NY8A050D(
      List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
      Dictionary<RegisterTypes, List<bool>> registerStatus,
      ConvertConfig config
    ) : base(moveRegisterTable, registerStatus, config) { }

    /// <summary>
    /// Codes fall into five groups: plain UnMove at 0, 1, 2 and 6; UnMove with a mask at 9, A and
    /// B; Feeling rules with a mask and flag at 3, 4, C, D and F, of which only code 4 passes true;
    /// First variants without a mask at 8 and E; and Move_R at 5 and 7.
    /// </summary>
    protected override Dictionary<byte, IConvertRule> RegisterR =>
      new Dictionary<byte, IConvertRule>() {
        { 0x0, new Rule_UnMove(RegisterStatus, Config) },
        { 0x1, new Rule_UnMove(RegisterStatus, Config) },
        { 0x2, new Rule_UnMove(RegisterStatus, Config) },
        { 0x3, new Rule_Feeling_R3(RegisterStatus, Config, 0x7F, false) },
        { 0x4, new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true) },
        { 0x5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
        { 0x6, new Rule_UnMove(RegisterStatus, Config) },
        { 0x7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
        { 0x8, new Rule_Feeling_R8_First(RegisterStatus, Config) },
        { 0x9, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
        { 0xA, new Rule_UnMove(RegisterStatus, Config, 0x03) },
        { 0xB, new Rule_UnMove(RegisterStatus, Config, 0xF0) },
        { 0xC, new Rule_Feeling_RC(RegisterStatus, Config, 0x37, false) },
        { 0xD, new Rule_Feeling_RD(RegisterStatus, Config, 0x37, false) },
        { 0xE, new Rule_Feeling_RE_First(RegisterStatus, Config) },
        { 0xF, new Rule_Feeling_RF(RegisterStatus, Config, 0xFF, false) },
      };

    /// <summary>
    /// Every code uses Move_F except 3, which has its own Feeling rule, and 6, which is left
    /// unmoved with mask 0x3F, the same mask that R code 9 uses.
    /// </summary>
    protected override Dictionary<byte, IConvertRule> RegisterF =>
      new Dictionary<byte, IConvertRule>() {
        { 0x0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x3, new Rule_Feeling_F3(RegisterStatus, Config) },
        { 0x4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x6, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
        { 0x7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0x9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0xA, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0xB, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0xC, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0xD, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0xE, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
        { 0xF, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
      };

    /// <summary>
    /// All sixteen codes use Move_S, so no S code gets handling of its own.
    /// </summary>
    protected override Dictionary<byte, IConvertRule> RegisterS =>
      new Dictionary<byte, IConvertRule>() {
        { 0x0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0x9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0xA, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0xB, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0xC, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0xD, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0xE, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        { 0xF, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
      };
  }
}
