/*
 * Derives from PIC16C54_NY8A053A and swaps in its own RegisterR table, inheriting everything else;
 * the constructor only forwards the move table, register status and config.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection {
  class PIC16C56_NY8A053A : PIC16C54_NY8A053A {
    internal PIC16C56_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }
    protected override Dictionary<byte, IConvertRule> RegisterR {
      get {
        // The entries match PIC16C56_NY8A052E's table: 0 to 2 and 6 are fixed with 0xFF, 3 takes
        // Rule_Microchip_R3_Second with 0xDF, 4 takes Rule_Microchip_R4_First, and 5 is fixed with
        // 0xF. Only keys 7 through 15 receive MoveRegisterTable.
        return new Dictionary<byte, IConvertRule>() {
          {0,new Rule_UnMove(RegisterStatus,Config,0xFF)},
          {1,new Rule_UnMove(RegisterStatus,Config,0xFF)},
          {2,new Rule_UnMove(RegisterStatus,Config,0xFF)},
          {3,new Rule_Microchip_R3_Second(RegisterStatus,Config,0xDF)},
          {4,new Rule_Microchip_R4_First(RegisterStatus,Config)},
          {5,new Rule_UnMove(RegisterStatus,Config,0xF)},
          {6,new Rule_UnMove(RegisterStatus,Config,0xFF)},
          {7,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
          {8,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
          {9,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
          {10,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
          {11,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
          {12,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
          {13,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
          {14,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
          {15,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)}
        };
      }
    }
  }
}
