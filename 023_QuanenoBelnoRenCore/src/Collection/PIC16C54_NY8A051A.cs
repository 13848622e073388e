/*
 * Supplies per-register conversion rules by overriding three tables, RegisterR, RegisterF and
 * RegisterS, each mapping register numbers 0 through 15 to an IConvertRule. The constructor passes
 * the move table, register status and config straight to AbstractConversionDefinition, and every
 * rule in the tables is built from those inherited objects. Most entries relocate a register
 * through MoveRegisterTable. The few fixed exceptions use rules that are not given the move table.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection {
  /// <summary>
  /// Apart from the constructor, this class only overrides the three rule tables; any other
  /// behaviour comes from AbstractConversionDefinition.
  /// </summary>
  class PIC16C54_NY8A051A : AbstractConversionDefinition {
    /// <summary>
    /// Adds no state of its own, so the table getters read the same MoveRegisterTable,
    /// RegisterStatus and Config that the base receives here.
    /// </summary>
    internal PIC16C54_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

    /// <summary>
    /// Each read builds a new dictionary of new rule objects, so two reads give separate instances,
    /// while every rule is handed the same shared RegisterStatus and Config.
    /// </summary>
    protected override Dictionary<byte, IConvertRule> RegisterR {
      get {
        // Keys must stay unique, because a repeated key in this initializer throws
        // ArgumentException when the property is read. Registers 0, 1, 2 and 6 get Rule_UnMove
        // with 0xFF, 3 and 4 get the Microchip first rules, and only 5 and 7 through 15 get
        // Rule_Move_R and with it MoveRegisterTable.
        return new Dictionary<byte, IConvertRule>() {
          {0,new Rule_UnMove(RegisterStatus,Config,0xFF)},
          {1,new Rule_UnMove(RegisterStatus,Config,0xFF)},
          {2,new Rule_UnMove(RegisterStatus,Config,0xFF)},
          {3,new Rule_Microchip_R3_First(RegisterStatus,Config,0xFF,false)},
          {4,new Rule_Microchip_R4_First(RegisterStatus,Config)},
          {5,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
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
    protected override Dictionary<byte, IConvertRule> RegisterF {
      get {
        // All sixteen F entries use Rule_Move_F, so every F register number from 0 to 15 is
        // resolved through MoveRegisterTable with no fixed exceptions.
        return new Dictionary<byte, IConvertRule>() {
          {0,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {1,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {2,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {3,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {4,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {5,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {6,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {7,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {8,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {9,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {10,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {11,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {12,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {13,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {14,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
          {15,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)}
        };
      }
    }

    protected override Dictionary<byte, IConvertRule> RegisterS {
      get {
        // Same pattern as RegisterF except key 6, which uses Rule_Microchip_S6 with 0xFF and false
        // and is the only S entry not given MoveRegisterTable.
        return new Dictionary<byte, IConvertRule>(){
          {0,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {1,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {2,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {3,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {4,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {5,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {6,new Rule_Microchip_S6(RegisterStatus,Config,0xFF,false)},
          {7,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {8,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {9,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {10,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {11,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {12,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {13,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {14,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
          {15,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)}
        };
      }
    }
  }
}
